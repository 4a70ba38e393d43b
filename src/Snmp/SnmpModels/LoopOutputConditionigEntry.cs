/*
 * Describes output timing settings for one loop sensor zone as integers, with the extend and delay
 * enables kept as raw octets.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels
{
    public class LoopOutputConditionigEntry
    {
        public int SensorZoneNumber { get; set; }

        public int ZoneOutputMode { get; set; }

        public int ZoneMaxPresenceTime { get; set; }

        public int ZoneOutputDelayTime { get; set; }

        public int ZoneOutputExtendTime { get; set; }

        /// <summary>
        /// Null until assigned; the setter keeps the caller's array, not a copy, so later changes
        /// to that array show here.
        /// </summary>
        public byte[] ZoneOutputExtendEnable { get; set; }

        public byte[] ZoneOutputDelayEnable { get; set; }
    }
}
