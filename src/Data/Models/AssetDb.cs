/*
 * Persisted asset record implementing IAssetDb. It holds two integer identifiers, AssetKey and Id,
 * plus a string ExternalId, a system UID, a timestamp, a deletion flag, an associated asset and
 * the shared AssetType.
 */
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using System;
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public class AssetDb : IAssetDb, IPersistenceEntity
    {
        public int AssetKey { get; set; }
        public string Uid { get; set; }
        public int Id { get; set; }
        public  string ExternalId { get; set; }
        public string Code { get; set; }
        public string SystemUid { get; set; }
        public string Description { get; set; }
        public DateTime Timestamp { get; set; }
        /// <summary>
        /// Deletion is recorded as a flag on the row.
        /// </summary>
        public bool IsDeleted { get; set; }
        public string AssociatedAsset { get; set; }
        public AssetType AssetType { get; set; }
    }
}
