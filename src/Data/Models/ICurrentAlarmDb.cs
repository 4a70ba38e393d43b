/*
 * Read-only view of a current-alarm record that matches CurrentAlarmDb except for SentClosed, with
 * AlarmType listed first.
 */
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using System;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public interface ICurrentAlarmDb
    {
        public int AlarmType { get; }
        public int Id { get; }

        public string AssociatedAsset { get; }
        public string Uid { get; }
        public int InternalId { get; }
        public string ExternalId { get; }
        public string Code { get; }
        public string Description { get; }
        public DateTime StartTime { get; }
        /// <summary>
        /// Null when no end time has been set.
        /// </summary>
        public DateTime? EndTime { get; }
        public bool IsAcknowledged { get; }
        public bool IsBlocked { get; }
        public string Key { get; }
        public string Value { get; }
    }
}
