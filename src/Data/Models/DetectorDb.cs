/*
 * Persisted detector record, shaped like AssetDb except that Id is a string and it stores the UID
 * of a detection unit in place of an associated asset.
 */
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using System;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public class DetectorDb : IDetectorDb, IPersistenceEntity
    {
        public int DetectorKey { get; set; }
        public string Uid { get; set; }
        public string Id { get; set; }
        public string ExternalId { get; set; }
        public string Code { get; set; }
        public string SystemUid { get; set; }
        public string Description { get; set; }
        public DateTime Timestamp { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Links the detector to its detection unit by UID string.
        /// </summary>
        public string UidDetectionUnit { get; set; }
        public AssetType AssetType { get; set; }
    }
}
