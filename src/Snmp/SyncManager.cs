/*
 * Gives each SNMP client extension one SyncManager, built on first use, that reads whole device
 * tables on demand. Every table property queries the device again on each access, and nothing is
 * cached. Zone tables are read for the zone numbers from GetAllSensorZones. The two output tables
 * are read for the keys found under a fixed OID. The image table is read through one hand-built
 * Get request per zone.
 */
using System.Collections.Generic;
using System.Linq;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    public partial class SnmpClientExtension
    {
        private SyncManager syncManager;

        /// <summary>
        /// The ??= builds the manager on first access only, so later callers share the same
        /// instance.
        /// </summary>
        internal SyncManager SyncManager => syncManager ??= new SyncManager(this);
    }

    /// <summary>
    /// Reads whole NTCIP 1209 tables from the device, on each access, through the client's own
    /// Retrieve methods; the table readers of the client slice them by range.
    /// </summary>
    internal class SyncManager
    {
        private const string OutputNumberOid = "1.3.6.1.4.1.1206.4.2.4.2.2.1.1";
        private const string OutputGroupNumberOid = "1.3.6.1.4.1.1206.4.2.4.2.4.1.1";

        private readonly SnmpClientExtension client;

        public SyncManager(SnmpClientExtension client)
        {
            this.client = client;
        }

        /// <summary>
        /// Asks the device again on every use; a getter that reads it once works on one set of zone
        /// numbers.
        /// </summary>
        private int[] SensorZones => client.GetAllSensorZones().ToArray();

        public List<SensorZoneEntry> SensorZoneTable => client.RetrieveASensorZoneConfiguration(client.GetAllSensorZones());

        public List<DataCollectionEntry> DataCollectionTable => client.RetrieveConformantMostRecentDataSampleForASensorZone(SensorZones);

        public List<DataBufferEntry> DataBufferTable => client.RetrieveConformantHistoricalDataForASensorZone(SensorZones);

        public List<LoopSensorSetupEntry> LoopSensorSetupTable => client.RetrieveLoopSystemSetupParameters(SensorZones);

        public List<LoopOutputConditionigEntry> LoopOutputConditioningTable => client.RetrieveLoopOutputConditionigForASensorZone(SensorZones);

        public List<LoopSystemStatusEntry> LoopSystemStatusTable => client.RetrieveLoopSystemStatus(SensorZones);

        public List<OutputConditioningEntry> OutputConditioningTable => client.RetrieveSensorZoneOutputConditioning(SensorZones);

        /// <summary>
        /// Output rows are indexed by the keys GetKeysFromAParticularOid returns for
        /// OutputNumberOid, not by sensor zones.
        /// </summary>
        public List<OutputConfigurationEntry> OutputConfigurationTable => client.RetrieveOutputConfiguration(client.GetKeysFromAParticularOid(OutputNumberOid).ToArray());

        public List<OutputGroupEntry> OutputGroupTable => client.RetrieveOutputGroup(client.GetKeysFromAParticularOid(OutputGroupNumberOid).ToArray());

        /// <summary>
        /// Each zone yields its own rows and SelectMany joins them in zone order: zones 1 and 2
        /// with 3 rows each give 6 rows, those of zone 1 first.
        /// </summary>
        public List<SampleDataEntry> SampleDataTable => SensorZones.SelectMany(zone => client.RetrieveAllSampleDataForASensorZone(zone)).ToList();

        public List<ZoneClassEntry> ZoneClassTable => SensorZones.SelectMany(zone => client.RetrieveSensorZoneClassLabels(zone)).ToList();

        public List<ZoneSequenceEntry> ZoneSequenceTable => client.RetrieveSensorZoneSequenceParameters(SensorZones);

        /// <summary>
        /// The image settings of each sensor zone, from the OIDs that SetTheBuildImageParameter
        /// writes.
        /// </summary>
        public List<ImageData> ImageDataTable
        {
            get
            {
                var table = new List<ImageData>();
                foreach (var zone in SensorZones)
                {
                    // The request lives in the client between CreatePdu, AddVariable and Get, so
                    // these calls must stay in this order for each zone.
                    client.CreatePdu(PduType.Get);
                    // Five variables per zone; for zone 4 the OIDs end in .3.0.4 through .7.0.4.
                    for (var column = 3; column <= 7; column++)
                    {
                        client.AddVariable($"1.3.6.1.4.1.1206.4.2.4.5.{column}.0.{zone}");
                    }
                    var values = client.Get();
                    // A failed Get discards the zones already read, and the caller gets null
                    // instead of a partial list.
                    if (values == null)
                    {
                        return null;
                    }
                    table.Add(new ImageData
                    {
                        ImageZoneNumber = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.5.3.0.{zone}"),
                        ImageType = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.5.4.0.{zone}"),
                        ImageOverlayType = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.5.5.0.{zone}"),
                        ImageFormat = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.5.6.0.{zone}"),
                        ImageQuality = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.5.7.0.{zone}")
                    });
                }
                return table;
            }
        }
    }
}
