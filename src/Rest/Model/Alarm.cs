/*
 * Defines the JSON shape of an alarm report: a collection wrapping a list of alarms, each carrying
 * its own parameter list. Both constructors create empty lists, so new objects serialize with
 * empty arrays rather than null and accept items at once.
 */
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Rest.Model
{
    public class AlarmCollection
    {
        public AlarmCollection()
        {
            Alarms = new List<Alarm>();
        }
        public List<Alarm> Alarms { get; set; }
    }

    public class Alarm
    {
        public Alarm()
        {
            AlarmParameters = new List<AlarmParameter>();
        }

        public string GUID { get; set; }
        public string Severity { get; set; }
        public string Type { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Times are plain strings, so their format is whatever the caller supplies and is sent
        /// unchanged.
        /// </summary>
        public string StartTime { get; set; }
        public string UpdateTime { get; set; }
        public string EndTime { get; set; }
        public string Description { get; set; }
        public List<AlarmParameter> AlarmParameters { get; set; }
        public bool Acknowledged { get; set; }
        public bool Blocked { get; set; }

    }

    public class AlarmParameter
    {
        public string Parameter { get; set; }
        public string Value { get; set; }
        public int ProgressId { get; set; }
    }
}
