/*
 * Collects output conditioning settings for one sensor zone: presence, delay and extend timings
 * with their modes, plus sequencing.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels
{
    public class OutputConditioningEntry
    {
        public int SensorZoneNumber { get; set; }

        public int SensorZoneOutputMode { get; set; }

        public int SensorZoneMaxPresenceTime { get; set; }

        public int SensorZoneOutputDelayTime { get; set; }

        public int SensorZoneOutputDelayMode { get; set; }

        /// <summary>
        /// Delay and extend enables are byte arrays, unlike the integer time and mode fields; both
        /// start null and are stored by reference.
        /// </summary>
        public byte[] SensorZoneOutputDelayEnables { get; set; }

        public int SensorZoneOutputExtendTime { get; set; }

        public int SensorZoneOutputExtendMode { get; set; }

        public byte[] SensorZoneOutputExtendEnables { get; set; }

        public int SensorZoneOutputSequenced { get; set; }
    }
}
