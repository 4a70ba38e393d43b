/*
 * Gathers configuration and status for one sensor zone: options, sample period, label, logic
 * operators, pairing with another zone, speed and length parameters, and fault timers.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels
{
    public class SensorZoneEntry
    {
        public int SensorZoneNumber { get; set; }

        /// <summary>
        /// Options, label, operators and paired-zone options are byte arrays of raw octets; each is
        /// null until set and kept by reference.
        /// </summary>
        public byte[] SensorZoneOptions { get; set; }

        public byte[] SensorZoneOptionsStatus { get; set; }

        public int SensorZoneSamplePeriod { get; set; }

        public byte[] SensorZoneLabel { get; set; }

        public byte[] SensorZoneAndOperator { get; set; }

        public byte[] SensorZoneOrOperator { get; set; }

        /// <summary>
        /// A plain zone number; nothing here checks that it exists or differs from
        /// SensorZoneNumber.
        /// </summary>
        public int SensorZonePairedZone { get; set; }

        public byte[] SensorZonePairedZoneOptions { get; set; }

        public int SensorZonePairedZoneSpacing { get; set; }

        public int SensorZoneSpeedCorrectionFactor { get; set; }

        public int SensorZoneAvgVehicleLength { get; set; }

        public int SensorZoneLength { get; set; }

        public int SensorZoneStatus { get; set; }

        public int SensorZoneNoActivityFaultTime { get; set; }

        public int SensorZoneMaxPresenceFaultTime { get; set; }

        public int SensorZoneErraticCountsFaultTime { get; set; }

        public int SensorZoneErraticCountsThreshold { get; set; }
    }
}
