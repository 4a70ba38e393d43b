/*
 * Holds loop sensor setup for one zone; sensitivity and frequency range are raw byte arrays rather
 * than numbers and start null.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels
{
    public class LoopSensorSetupEntry
    {
        public int SensorZoneNumber { get; set; }

        public int ZoneSensitivityMode { get; set; }

        public byte[]  ZoneSensitivity { get; set; }

        public byte[]  ZoneFrequencyRange { get; set; }

        public int SensorZoneLoopLayout { get; set; }

    }
}
