/*
 * Persisted current-alarm record with the same fields as AlarmDb plus an integer AlarmType,
 * reached through its own repository.
 */
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using System;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public class CurrentAlarmDb : ICurrentAlarmDb, IPersistenceEntity
    {
        public int Id { get; set; }
        public string AssociatedAsset { get; set; }
        public string Uid { get; set; }
        public int InternalId { get; set; }
        public string ExternalId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public bool IsAcknowledged { get; set; }
        public bool IsBlocked { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Not exposed by ICurrentAlarmDb, so code that holds only the interface cannot read it.
        /// </summary>
        public Boolean SentClosed { get; set; }
        /// <summary>
        /// A plain int, not the AlarmType enum, so nothing in this type limits it to the enum's
        /// values 0 to 2.
        /// </summary>
        public int AlarmType { get; set; }
    }
}
