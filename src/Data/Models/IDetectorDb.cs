/*
 * Read-only view of a detector record that matches DetectorDb. Id is a string here, while IAssetDb
 * uses an int.
 */
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using System;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public interface IDetectorDb
    {
        public int DetectorKey { get; }
        public string Uid { get; }
        public string Id { get; }
        public string ExternalId { get; }
        public string Code { get; }
        public string SystemUid { get; }
        public string Description { get; }
        public DateTime Timestamp { get; }
        public bool IsDeleted { get; }

        /// <summary>
        /// UID of the detection unit that the detector belongs to.
        /// </summary>
        public string UidDetectionUnit {get; }

        public AssetType AssetType { get; }
    }
}
