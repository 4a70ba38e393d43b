/*
 * Answers NTCIP 1209 table reads from tables already held by SyncManager, with no SNMP traffic.
 * Each table method runs on Task.Run, stores the requested range in requestedRange, and returns,
 * as an array, the rows whose key falls within the inclusive first..last range, in the order the
 * table holds them. The single-value getters call a table method with the same zone number as both
 * bounds and read element 0 of the result.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
    using Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet;
    using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels;

    public partial class SnmpClientExtension : Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet.SnmpClient, ISnmpClientNtcip1209
    {
        /// <summary>
        /// Set by every table method to the text "first..last" of its latest call, so with calls
        /// running at the same time it holds whichever call wrote last; for example, a call with 3
        /// and 7 stores "3..7".
        /// </summary>
        string requestedRange;
        public async Task<DataCollectionEntry[]> DataCollectionGetTableAsync(int firstSensorImageZoneNum, int lastSensorImageZoneNum)
        {
            // The filtering is synchronous work on SyncManager's table, pushed to a thread-pool
            // task and awaited.
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstSensorImageZoneNum}..{lastSensorImageZoneNum}";
                var entries = this.SyncManager.DataCollectionTable;
                // Both bounds are inclusive: 2..4 returns the rows for zones 2, 3 and 4 that
                // exist. When first is greater than last, or no zone matches, the result is an
                // empty array.
                var slice = entries.Where(x =>
                    x.SensorZoneNumber
                        >= firstSensorImageZoneNum
                    && x.SensorZoneNumber
                        <= lastSensorImageZoneNum).ToArray();
                return slice;
            });
        }
        /// <summary>
        /// Asks for a one-zone range; if the zone has no row, the empty array makes entries[0]
        /// throw IndexOutOfRangeException. The same applies to every single-value getter below.
        /// </summary>
        public async Task<int> DataCollectionPercentOccupancyGetAsync(int sensorZoneNum)
        {
            var entries = await this.DataCollectionGetTableAsync(sensorZoneNum, sensorZoneNum);
            var percentOccupancy = entries[0].PercentOccupancy;
            return percentOccupancy;
        }
        /// <summary>
        /// Reads SpeedData from the only row of the one-zone slice.
        /// </summary>
        public async Task<int> DataCollectionSpeedDataGetAsync(int sensorZoneNum)
        {
            var entries = await this.DataCollectionGetTableAsync(sensorZoneNum, sensorZoneNum);
            return entries[0].SpeedData;
        }
        /// <summary>
        /// Reads VolumeData in the same way as the two getters above.
        /// </summary>
        public async Task<int> DataCollectionVolumeDataGetAsync(int sensorZoneNum)
        {
            var entries = await DataCollectionGetTableAsync(sensorZoneNum, sensorZoneNum);
            return entries[0].VolumeData;
        }
        /// <summary>
        /// Reads the Ntcip1209.detection.dataBufferTable
        /// </summary>
        /// <param name="firstSensorImageZoneNum">The id of the first sensor.</param>
        /// <param name="lastSensorImageZoneNum">The id of the last sensor.</param>
        public async Task<DataBufferEntry[]> DataBufferTableAsync(
            int firstSensorImageZoneNum,
            int lastSensorImageZoneNum)
        {
            // Uses SyncManager.DataBufferTable and selects rows by SensorZoneNumber, the same way
            // DataCollectionGetTableAsync does.
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstSensorImageZoneNum}..{lastSensorImageZoneNum}";
                var entries = this.SyncManager.DataBufferTable;
                var slice = entries.Where(x =>
                    x.SensorZoneNumber
                        >= firstSensorImageZoneNum
                    && x.SensorZoneNumber
                        <= lastSensorImageZoneNum).ToArray();

                return slice;
            });
        }
        /// <summary>
        /// Returns only the first element of ZoneFrequencyRange for the zone, which also requires
        /// that array to be non-empty.
        /// </summary>
        public async Task<int> LoopSensorSetupZoneFrequencyRangeGetAsync(int sensorZoneNum)
        {
            var entries = await this.LoopSensorSetupGetTableAsync(sensorZoneNum, sensorZoneNum);
            return entries[0].ZoneFrequencyRange[0];
        }
        /// <summary>
        /// Reads ZoneInductance from LoopSystemStatusGetTableAsync for a single zone.
        /// </summary>
        public async Task<int> LoopSystemStatusZoneInductanceGetAsync(int sensorZoneNum)
        {
            var entries = await LoopSystemStatusGetTableAsync(sensorZoneNum, sensorZoneNum);
            var inductance = entries[0].ZoneInductance;
            return inductance;
        }
        /// <summary>
        /// Ntcip1209 LoopOutputConditioning 
        /// </summary>
        public async Task<LoopOutputConditionigEntry> LoopOutputConditioningGetAsync(int sensorZoneNum)
        {
            // Returns the whole conditioning row for the zone, not a single field.
            var entries = await this.LoopOutputConditioningGetTableAsync(sensorZoneNum, sensorZoneNum);
            return entries[0];
        }
        /// <summary>
        /// This getter and the next each run their own full table lookup for the zone.
        /// </summary>
        public async Task<int> LoopOutputConditioningZoneOutputDelayTimeGetAsync(int sensorZoneNum)
        {
            var entries = await this.LoopOutputConditioningGetTableAsync(sensorZoneNum, sensorZoneNum);
            var outputDelayTime = entries[0].ZoneOutputDelayTime;
            return outputDelayTime;
        }
        public async Task<int> LoopOutputConditioningZoneOutputExtendTimeGetAsync(int sensorZoneNum)
        {
            var entries = await this.LoopOutputConditioningGetTableAsync(sensorZoneNum, sensorZoneNum);
            var outputExtendTime = entries[0].ZoneOutputExtendTime;
            return outputExtendTime;
        }
        /// <summary>
        /// Get Ntcip1209.detection.loop.sensorZoneTable
        /// </summary>
        /// <param name="firstSensorImageZoneNum">The id of the first loop that should be returned</param>
        /// <param name="lastSensorImageZoneNum"> The id of the last loop that should be returned</param>
        public async Task<LoopSensorSetupEntry[]> LoopSensorSetupGetTableAsync(int firstSensorImageZoneNum, int lastSensorImageZoneNum)
        {
            // Selects rows of SyncManager.LoopSensorSetupTable by SensorZoneNumber; the getter
            // above reads its frequency range from this result.
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstSensorImageZoneNum}..{lastSensorImageZoneNum}";
                var entries = this.SyncManager.LoopSensorSetupTable;
                var slice = entries.Where(x =>
                    x.SensorZoneNumber
                        >= firstSensorImageZoneNum
                    && x.SensorZoneNumber
                        <= lastSensorImageZoneNum).ToArray();

                return slice;
            });
        }
        /// <summary>
        /// Backs the three LoopOutputConditioning getters above.
        /// </summary>
        public async Task<LoopOutputConditionigEntry[]> LoopOutputConditioningGetTableAsync(int firstSensorImageZoneNum, int lastSensorImageZoneNum)
        {
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstSensorImageZoneNum}..{lastSensorImageZoneNum}";
                var entries = this.SyncManager.LoopOutputConditioningTable;
                var slice = entries.Where(x =>
                    x.SensorZoneNumber
                        >= firstSensorImageZoneNum
                    && x.SensorZoneNumber
                        <= lastSensorImageZoneNum).ToArray();

                return slice;
            });
        }
        /// <summary>
        /// Backs LoopSystemStatusZoneInductanceGetAsync.
        /// </summary>
        public async Task<LoopSystemStatusEntry[]> LoopSystemStatusGetTableAsync(int firstSensorImageZoneNum, int lastSensorImageZoneNum)
        {
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstSensorImageZoneNum}..{lastSensorImageZoneNum}";
                var entries = this.SyncManager.LoopSystemStatusTable;
                var slice = entries.Where(x =>
                    x.SensorZoneNumber
                        >= firstSensorImageZoneNum
                    && x.SensorZoneNumber
                        <= lastSensorImageZoneNum).ToArray();

                return slice;
            });
        }

        /// <summary>
        /// Filters SyncManager.OutputConditioningTable, the table that
        /// ConfigureSensorZoneOutputConditioning writes to the device over SNMP.
        /// </summary>
        public async Task<OutputConditioningEntry[]> OutputConditioningGetTableAsync(int firstSensorZoneNum, int lastSensorZoneNum)
        {
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstSensorZoneNum}..{lastSensorZoneNum}";
                var entries = this.SyncManager.OutputConditioningTable;
                var slice = entries.Where(x =>
                    x.SensorZoneNumber
                        >= firstSensorZoneNum
                    && x.SensorZoneNumber
                        <= lastSensorZoneNum).ToArray();

                return slice;
            });
        }

        /// <summary>
        /// The range here applies to output numbers, not sensor zones.
        /// </summary>
        public async Task<OutputConfigurationEntry[]> OutputConfigurationGetTableAsync(int firstOutputNum, int lastOutputNum)
        {
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstOutputNum}..{lastOutputNum}";
                var entries = this.SyncManager.OutputConfigurationTable;
                // Rows are matched on OutputNumber.
                var slice = entries.Where(x =>
                    x.OutputNumber
                        >= firstOutputNum
                    && x.OutputNumber
                        <= lastOutputNum).ToArray();

                return slice;
            });
        }

        /// <summary>
        /// Rows are matched on OutputGroupNumber, so the bounds are output group numbers.
        /// </summary>
        public async Task<OutputGroupEntry[]> OutputGroupGetTableAsync(int firstOutputGroup, int lastOutputGroup)
        {
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstOutputGroup}..{lastOutputGroup}";
                var entries = this.SyncManager.OutputGroupTable;
                var slice = entries.Where(x =>
                    x.OutputGroupNumber
                        >= firstOutputGroup
                    && x.OutputGroupNumber
                        <= lastOutputGroup).ToArray();

                return slice;
            });
        }

        /// <summary>
        /// Rows are matched on ImageZoneNumber instead of SensorZoneNumber.
        /// </summary>
        public async Task<ImageData[]> ImageDataGetTableAsync(int firstImageSensorZoneNum, int lastImageSensorZoneNum)
        {
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstImageSensorZoneNum}..{lastImageSensorZoneNum}";
                var entries = this.SyncManager.ImageDataTable;
                var slice = entries.Where(x =>
                    x.ImageZoneNumber
                        >= firstImageSensorZoneNum
                    && x.ImageZoneNumber
                        <= lastImageSensorZoneNum).ToArray();
                return slice;
            });
        }

        /// <summary>
        /// Filters SyncManager.SampleDataTable by inclusive sensor zone range.
        /// </summary>
        public async Task<SampleDataEntry[]> SampleDataGetTableAsync(int firstSensorImageZoneNum, int lastSensorImageZoneNum)
        {
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstSensorImageZoneNum}..{lastSensorImageZoneNum}";
                var entries = this.SyncManager.SampleDataTable;
                var slice = entries.Where(x =>
                    x.SensorZoneNumber
                        >= firstSensorImageZoneNum
                    && x.SensorZoneNumber
                        <= lastSensorImageZoneNum).ToArray();
                return slice;
            });

        }

        /// <summary>
        /// Returns the full SensorZoneEntry rows cached in SyncManager, whereas
        /// RetrieveASensorZoneConfiguration queries the device and fills in only the sample period.
        /// </summary>
        public async Task<SensorZoneEntry[]> SensorZoneGetTableAsync(
            int firstSensorZoneNum,
            int lastSensorZoneNum)
        {
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstSensorZoneNum}..{lastSensorZoneNum}";
                var entries = this.SyncManager.SensorZoneTable;
                var slice = entries.Where(x =>
                    x.SensorZoneNumber
                        >= firstSensorZoneNum
                    && x.SensorZoneNumber
                        <= lastSensorZoneNum).ToArray();

                return slice;
            });
        }

        /// <summary>
        /// Filters SyncManager.ZoneClassTable by SensorZoneNumber.
        /// </summary>
        public async Task<ZoneClassEntry[]> ZoneClassGetTableAsync(int firstSensorZoneNum, int lastSensorZoneNum)
        {
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstSensorZoneNum}..{lastSensorZoneNum}";
                var entries = this.SyncManager.ZoneClassTable;
                var slice = entries.Where(x =>
                    x.SensorZoneNumber
                        >= firstSensorZoneNum
                    && x.SensorZoneNumber
                        <= lastSensorZoneNum).ToArray();

                return slice;
            });
        }

        /// <summary>
        /// Filters SyncManager.ZoneSequenceTable by SensorZoneNumber, in the same way as the other
        /// table methods.
        /// </summary>
        public async Task<ZoneSequenceEntry[]> ZoneSequenceGetTableAsync(int firstSensorZoneNum, int lastSensorZoneNum)
        {
            return await Task.Run(() =>
            {
                this.requestedRange = $"{firstSensorZoneNum}..{lastSensorZoneNum}";
                var entries = this.SyncManager.ZoneSequenceTable;
                var slice = entries.Where(x =>
                    x.SensorZoneNumber
                        >= firstSensorZoneNum
                    && x.SensorZoneNumber
                        <= lastSensorZoneNum).ToArray();

                return slice;
            });
        }
    }
}
