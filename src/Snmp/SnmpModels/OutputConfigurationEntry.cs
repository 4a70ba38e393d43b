/*
 * Describes one numbered output and the sensor zone it follows, its failsafe and arming modes, and
 * raw octet fields.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels
{
    using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;

    public class OutputConfigurationEntry
    {
        public int OutputNumber { get; set; }

        public int OutputSensorZoneNumber { get; set; }

        public int OutputFailsafeMode { get; set; }

        public byte[] OutputModeStatus { get; set; }

        /// <summary>
        /// The label is stored as bytes, so any text encoding is left to the code that reads or
        /// writes it.
        /// </summary>
        public byte[] OutputLabel { get; set; }

        public byte[] OutputArmingEnables { get; set; }

        public int OutputArmingMode { get; set; }
    }
}
