/*
 * Links a zone and sample class number to a label kept as raw bytes.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels
{
    public class ZoneClassEntry
    {
        public int SensorZoneNumber { get; set; }

        public int SampleZoneClass { get; set; }

        public byte[] ZoneClassLabel { get; set; }
    }
}
