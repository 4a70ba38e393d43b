/*
 * Reports inductance, frequency and fault readings for one loop sensor zone.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels
{
    public class LoopSystemStatusEntry
    {
        public int SensorZoneNumber { get; set; }

        public int ZoneInductance { get; set; }

        public int ZoneFrequency { get; set; }

        public int ZoneInductanceChange { get; set; }

        public int ZonePercentInductanceChange { get; set; }

        /// <summary>
        /// Fault history is raw octets and null until set; ZoneFaultCount is a separate integer not
        /// derived from it.
        /// </summary>
        public byte[] ZoneFaultHistory { get; set; }

        public int ZoneFaultCount { get; set; }

    }
}
