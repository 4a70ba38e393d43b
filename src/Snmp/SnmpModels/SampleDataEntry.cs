/*
 * Holds one sample record for a zone and class, with timing, volume, occupancy, speed, status and
 * a sequence number.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels
{
    public class SampleDataEntry
    {
        public int SensorZoneNumber { get; set; }

        public int SampleEntryNum { get; set; }

        public int SampleZoneClass { get; set; }

        /// <summary>
        /// Unlike the uint EndTime fields, SampleEndTime is a signed int, so values above
        /// int.MaxValue cannot be held.
        /// </summary>
        public int SampleEndTime { get; set; }

        public int SampleVolumeData { get; set; }

        public int SamplePercentOccupancy { get; set; }

        public int SampleSpeedData { get; set; }

        public int SampleZoneStatus { get; set; }

        public int SampleSequenceNumber { get; set; }
    }
}
