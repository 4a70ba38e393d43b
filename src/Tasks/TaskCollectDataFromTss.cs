/*
 * Polls NTCIP 1209 detection units over SNMP on a timer and turns each sensor zone's sample data
 * into two measurements, one per class and one aggregated, which it publishes to a live broker
 * queue. OnTimerElapsed reads the detection units, detectors and connection settings.
 * GetDataFromTssAndSend then points the shared SNMP client at each unit in turn, and
 * GetDataAndSend reads every zone of that unit. Measurements the broker refuses are buffered in
 * memory. A store timer writes that buffer to the measurement repository, and a recovery timer
 * reloads the stored rows, sends them to the offline queue and deletes them. The buffer and both
 * timer callbacks share one lock, and failed reads or unmappable classes raise a CollectMeasures
 * alarm on the detection unit.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.Logging;
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Libs.Messaging;
using Braroro.Elvovia.TC.Libs.Serialization;
using Braroro.Elvovia.TC.Libs.StatusMap;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Braroro.Elvovia.TC.Libs.Abstractions.Extensions;
using Newtonsoft.Json;
using Braroro.Elvovia.TC.Libs.Abstractions;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.WorkerService;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Tasks
{
    /// <summary>
    /// Background task with three timers: the polling timer started in ExecuteAsync, plus the store
    /// and recovery timers created in InitializeTimers.
    /// </summary>
    public class TaskCollectDataFromTss : TaskBase
    {

        // Attributes.

        /// <summary>
        /// The message broker.
        /// </summary>
        private readonly IMessageBroker messageBroker;

        /// <summary>
        /// The measurement database repository.
        /// </summary>
        private readonly IMeasurementDbRepository measurementDbRepository;

        /// <summary>
        /// The TSS collector task configuration.
        /// </summary>
        private readonly ITaskCollectDataFromTssConfig config;

        /// <summary>
        /// The measurement sample to store.
        /// </summary>
        private List<Measurement> measurementToStore = new();

        /// <summary>
        /// The locker.
        /// </summary>
        private object locker = new();

        /// <summary>
        /// Period handed to the recovery timer that runs TryToSend: the configured
        /// RecoveryTimerInterval multiplied by 1000.
        /// </summary>
        private readonly int recoveryTimerInterval;

        /// <summary>
        /// Period handed to the store timer that runs StoreMeasurementSample: the configured
        /// StoreTimerInterval multiplied by 1000.
        /// </summary>
        private readonly int storeTimerInterval;

        /// <summary>
        /// Receives every alarm raised here, keyed by detection unit uid and always with
        /// AlarmType.CollectMeasures.
        /// </summary>
        private readonly IAlarmService alarmService;

        /// <summary>
        /// The timing service.
        /// </summary>
        private readonly ITimingService timingService;

        /// <summary>
        /// The last sent aggregated sample time.
        /// </summary>
        private Dictionary<string, Dictionary<int, DateTime>> lastSentAggregatedSampleTime = new();

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskCollectDataFromTss"/> class.
        /// </summary>
        /// <param name="messageBroker">The message broker toolbox object.</param>
        /// <param name="measurementDbRepository">The measurement database repository.</param>
        /// <param name="config">The configuration.</param>
        /// <param name="statusMap">The status map toolbox object.</param>
        /// <param name="snmpClient">The <see cref="ISnmpClient"/> instance.</param>
        /// <param name="alarmService">The alarm service.</param>
        /// <param name="taskBaseConnectionParameters">The task base connection parameters.</param>
        /// <param name="jsonSerializer">The JSON serializer toolbox object.</param>
        /// <param name="timingService">The timing service.</param>
        public TaskCollectDataFromTss(IMessageBroker messageBroker, IMeasurementDbRepository measurementDbRepository, ITaskCollectDataFromTssConfig config,
            IStatusMap statusMap, ISnmpClientNtcip1209 snmpClient, IAlarmService alarmService, ITaskBaseConnectionParametersConfig taskBaseConnectionParameters,
            IJsonSerializer jsonSerializer, ITimingService timingService)
            : base(statusMap, snmpClient, taskBaseConnectionParameters, jsonSerializer)
        {
            this.messageBroker = messageBroker ?? throw new ArgumentNullException(nameof(messageBroker));
            this.measurementDbRepository = measurementDbRepository ?? throw new ArgumentNullException(nameof(measurementDbRepository));
            this.config = config ?? throw new ArgumentNullException(nameof(config));
            this.alarmService = alarmService ?? throw new ArgumentNullException(nameof(alarmService));
            this.timingService = timingService ?? throw new ArgumentNullException(nameof(timingService));
            // Both intervals are scaled once, here; for example, a configured 60 becomes 60000
            // when InitializeTimers passes it to TimerFactory.CreateInstance.
            this.recoveryTimerInterval = config.RecoveryTimerInterval * 1000;
            this.storeTimerInterval = config.StoreTimerInterval * 1000;
        }

        /// <summary>
        /// Polling timer callback. Any exception, such as a detection unit or detector list missing
        /// for a connection key, ends the current tick and is only logged.
        /// lastSentAggregatedSampleTime survives into the next tick.
        /// </summary>
        protected override void OnTimerElapsed(object state)
        {
            try
            {
                Logger.Info("Work has been started...");

                Logger.Info("Retrieving Assets from StatusMap.");
                var detectionUnits = GetNtcip1209DetectionUnits();
                var detectors = GetNtcip1209Detectors(detectionUnits);
                // Counts detectors across all units; the total is used only for the log line.
                var totalDetectors = detectors.Select(x => x.Value.Count()).Sum();
                Logger.Info($"Retrieved {detectionUnits.Count()} detection units, {totalDetectors} detectors from StatusMap.");

                // The connection settings are keyed by detection unit Uid, and GetDataAndSend
                // matches those keys against both detectionUnits and the detectors dictionary.
                var tssConnections = GetAssetsConnectionValue(detectionUnits);

                Logger.Info("Retrieving and sending measurements from TSS.");
                GetDataFromTssAndSend(tssConnections, detectionUnits, detectors);

                Logger.Info($"Work done.");
            }
            catch (Exception e)
            {
                Logger.Error("Error while accomplishing the task: " + e.Message);
                Logger.Error("Details: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Executes the asynchronous.
        /// </summary>
        /// <param name="cancellationToken">The <see cref="CancellationToken" />.</param>
        /// <returns>
        /// The Task.
        /// </returns>
        protected override Task ExecuteAsync(CancellationToken cancellationToken)
        {
            // When the task is disabled, no broker connection is made and no timer starts, so the
            // task never runs any work.
            if (!this.config.Enabled)
            {
                return Task.CompletedTask;
            }

            try
            {
                // The broker is set up first, then the store and recovery timers, then the polling
                // timer at config.Timer. If a step throws, the later steps are skipped and the
                // error is logged. The returned Task completes at once because all work runs on
                // timer callbacks.
                this.SetupMessageBroker();
                this.InitializeTimers();
                this.StartTimer(this.config.Timer);
            }
            catch (Exception e)
            {
                Logger.Error($"{e}");
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Handles one connection at a time. An alarm on a unit does not stop the loop, but an
        /// exception thrown further down aborts every remaining connection for this tick.
        /// </summary>
        private void GetDataFromTssAndSend(Dictionary<string, ISnmpClientConfiguration> tssConnectionValues, List<Asset> detectionUnits, Dictionary<string, List<Asset>> detectors)
        {
            foreach (KeyValuePair<string, ISnmpClientConfiguration> sc in tssConnectionValues)
            {
                // This flag is set only just before a continue, so it is still false when the
                // check after GetDataAndSend reads it.
                var isError = false;
                // Creates the per-unit map of zone number to last sent sample time once. The map
                // is kept across ticks.
                if (!lastSentAggregatedSampleTime.ContainsKey(sc.Key))
                {
                    lastSentAggregatedSampleTime[sc.Key] = new Dictionary<int, DateTime>();
                }
                Logger.Info("Connecting to " + sc.Key + ".");

                // The SNMP client is shared state. SetConfig and CreateRequest must run before the
                // zone queries so that those queries target this unit rather than the one from the
                // previous iteration.
                this.snmpClient.SetConfig(sc.Value);
                this.snmpClient.CreateRequest();

                var sensorZoneNumbers = this.snmpClient.GetAllSensorZones();
                // A null zone list raises an alarm and skips the unit. An empty list is not null,
                // so it passes through and produces no measurements.
                if (sensorZoneNumbers == null)
                {
                    alarmService.SetAlarm(sc.Key, AlarmType.CollectMeasures, GetNewAlarm(sc.Key));
                    isError = true;
                    continue;
                }
                var sensorZoneEntry = this.snmpClient.RetrieveASensorZoneConfiguration(sensorZoneNumbers);
                if (sensorZoneEntry == null)
                {
                    alarmService.SetAlarm(sc.Key, AlarmType.CollectMeasures, GetNewAlarm(sc.Key));
                    isError = true;
                    continue;
                }

                // The returned flag is GetDataAndSend's own isError: true when any zone of the
                // unit raised an alarm.
                var dataSent = GetDataAndSend(detectionUnits, detectors, sc.Key, sensorZoneNumbers, sensorZoneEntry);

                // When no zone raised an alarm, an alarm record for the unit is sent with its
                // EndTime already set to now, unlike the open alarms raised elsewhere.
                if (!isError && !dataSent)
                {
                    var alarmDb = GetNewAlarm(sc.Key);
                    alarmDb.EndTime = Clock.Now;
                    alarmService.SetAlarm(sc.Key, AlarmType.CollectMeasures, alarmDb);
                }
            }
        }

        /// <summary>
        /// Builds measurements for every zone of one unit and sends them in one collection. Returns
        /// true if any zone raised an alarm.
        /// </summary>
        private bool GetDataAndSend(List<Asset> detectionUnits, Dictionary<string, List<Asset>> detectors, string detectionUnitUid, List<int> sensorZoneNumbers, List<SensorZoneEntry> sensorZoneEntry)
        {
            var isError = false;
            // First throws when no detection unit has this Uid. OnTimerElapsed catches the
            // exception, which ends the whole tick.
            var detectionUnit = detectionUnits.Where(d => d.Uid == detectionUnitUid).First();

            var measurements = new List<Measurement>();

            foreach (int sensorZoneNumber in sensorZoneNumbers)
            {
                // The detector is found by the ExternalId "{unit ExternalId}-{zone}"; for example,
                // unit "DU7" and zone 3 give "DU7-3". A zone with no matching detector is skipped
                // without an alarm.
                var rawMeasure = GetDetector(detectionUnitUid, detectionUnit, detectors, sensorZoneNumber);
                if (rawMeasure?.Uid == null)
                {
                    Logger.Warn($"Detector not found having ExternalId {detectionUnit.ExternalId}-{sensorZoneNumber}");
                    continue;
                }

                var sampleDataEntries = this.snmpClient.RetrieveAllSampleDataForASensorZone(sensorZoneNumber);
                // The data is logged before the null check, so a failed read logs the serialized
                // value null.
                Logger.Info($"Retrieved data from sensor zone {sensorZoneNumber} [{detectionUnit.Id}]: {JsonConvert.SerializeObject(sampleDataEntries)}");
                if (sampleDataEntries == null)
                {
                    Logger.Warn("Error in getting sensor data - sending alarm");
                    alarmService.SetAlarm(detectionUnitUid, AlarmType.CollectMeasures, GetNewAlarm(detectionUnitUid));
                    isError = true;
                    continue;
                }
                // A zone with no samples is skipped without an alarm and leaves
                // lastSentAggregatedSampleTime untouched.
                if (!sampleDataEntries.Any())
                {
                    continue;
                }
                // Distinct classes in ascending order; entries with classes 5, 2, 5, 7 give [2, 5,
                // 7].
                var measurementClasses = sampleDataEntries.Select(c => c.SampleZoneClass).Distinct().OrderBy(x=>x).ToArray();

                // The unit must list at least as many classifications as there are distinct
                // classes, and a null list counts as 0. Otherwise the indexing below would run
                // past the list.
                if ((detectionUnit.MeasurementClassifications?.Count() ?? 0) < measurementClasses.Count())
                {
                    Logger.Warn("Detection Unit has not enough classes associated to - sending alarm");
                    alarmService.SetAlarm(detectionUnitUid, AlarmType.CollectMeasures, GetNewAlarm(detectionUnitUid));
                    isError = true;
                    continue;
                }

                // Both measurements are stamped with Clock.Now and typed Raw. The aggregated one
                // repeats the detector lookup, which yields the same Uid.
                var measurementPerClass = new Measurement()
                {
                    AssociatedAsset = rawMeasure?.Uid,
                    MeasurementTime = Clock.Now,
                    Classifications = new List<MeasurementClassificationData>(),
                    Type = MeasurementType.Raw
                };
                var aggregatedMeasurement = new Measurement()
                {
                    AssociatedAsset = GetDetector(detectionUnitUid, detectionUnit, detectors, sensorZoneNumber)?.Uid,
                    MeasurementTime = Clock.Now,
                    Samples = new List<Sample>(),
                    Type = MeasurementType.Raw
                };
                // DateTime.MinValue marks "not yet set". The time is taken once per zone, from the
                // first entry processed.
                DateTime calculationSampleTime = DateTime.MinValue;
                // These collect the raw values of every class, with -1 replaced by 0, so the
                // aggregate covers the whole zone.
                List<int> volumes = new List<int>();
                List<int> speeds = new List<int>();
                List<int> occupancies = new List<int>();

                foreach (var measurementClass in measurementClasses)
                {
                    // Classes map to the unit's classifications by position in the sorted array:
                    // [2, 5, 7] uses entries 0, 1 and 2, and any extra classifications are
                    // ignored.
                    var measureClass = new MeasurementClassificationData()
                    {
                        UId = detectionUnit.MeasurementClassifications[Array.IndexOf(measurementClasses, measurementClass)],
                        Samples = new List<Sample>()
                    };

                    foreach (var classifiedMeasurement in sampleDataEntries.Where(a => a.SampleZoneClass == measurementClass).ToList())
                    {
                        // Only the first entry of the lowest class sets the time. Every later
                        // sample in the zone reuses it.
                        if (calculationSampleTime == DateTime.MinValue)
                        {
                            var sampleTime = this.timingService.GetSampleTime(detectionUnitUid, classifiedMeasurement.SampleEndTime);

                            // The time comes from the timing service and is then passed through
                            // RoundToPeriod(300). It is shared by both measurements and is the key
                            // that decides whether this zone is sent.
                            calculationSampleTime = sampleTime.RoundToPeriod(300);
                        }

                        // A value of -1 is stored as 0; for example, volumes 12 and -1 are
                        // recorded as 12 and 0.
                        volumes.Add(classifiedMeasurement.SampleVolumeData == -1 ? 0 : classifiedMeasurement.SampleVolumeData);
                        speeds.Add(classifiedMeasurement.SampleSpeedData == -1 ? 0 : classifiedMeasurement.SampleSpeedData);
                        occupancies.Add(classifiedMeasurement.SamplePercentOccupancy == -1 ? 0 : classifiedMeasurement.SamplePercentOccupancy);

                        // The sample period comes from the zone's own SensorZoneEntry. The volume
                        // is kept as received.
                        var sampleVolume = new Sample()
                        {
                            SampleTime = calculationSampleTime,
                            Value = (double)(classifiedMeasurement.SampleVolumeData == -1 ? 0 : classifiedMeasurement.SampleVolumeData),
                            Period = sensorZoneEntry.FirstOrDefault(p => p.SensorZoneNumber == sensorZoneNumber).SensorZoneSamplePeriod,
                            Type = new SampleTypeInfo
                            {
                                Type = SampleType.Volume,
                                Unit = SampleUnitType.Discrete
                            },
                            Accuracy = 100
                        };
                        // Occupancy is divided by 10 with integer division, so 457 becomes 45,
                        // while -1 becomes 0 before any division.
                        var sampleOccupancy = new Sample()
                        {
                            SampleTime = calculationSampleTime,
                            Value = classifiedMeasurement.SamplePercentOccupancy == -1 ? 0 : classifiedMeasurement.SamplePercentOccupancy / 10,
                            Period = sensorZoneEntry.FirstOrDefault(p => p.SensorZoneNumber == sensorZoneNumber).SensorZoneSamplePeriod,
                            Type = new SampleTypeInfo
                            {
                                Type = SampleType.PercentOccupancy,
                                Unit = SampleUnitType.Percentage
                            },
                            Accuracy = 100
                        };
                        // Speed is divided the same way before the cast: 873 becomes 87.
                        var sampleSpeed = new Sample()
                        {
                            SampleTime = calculationSampleTime,
                            Value = (double)(classifiedMeasurement.SampleSpeedData == -1 ? 0 : classifiedMeasurement.SampleSpeedData / 10),
                            Period = sensorZoneEntry.FirstOrDefault(p => p.SensorZoneNumber == sensorZoneNumber).SensorZoneSamplePeriod,
                            Type = new SampleTypeInfo
                            {
                                Type = SampleType.Speed,
                                Unit = SampleUnitType.KilometersPerHour
                            },
                            Accuracy = 100
                        };

                        // Each entry adds three samples in the order volume, speed, occupancy.
                        measureClass.Samples.AddRange(new List<Sample>(){ sampleVolume, sampleSpeed, sampleOccupancy });
                    }

                    measurementPerClass.Classifications.Add(measureClass);
                }

                // Total volume over every class of the zone.
                var discreteSampleVolume = new Sample()
                {
                    SampleTime = calculationSampleTime,
                    Value = volumes.Sum(),
                    Period = sensorZoneEntry.FirstOrDefault(p => p.SensorZoneNumber == sensorZoneNumber).SensorZoneSamplePeriod,
                    Type = new SampleTypeInfo
                    {
                        Type = SampleType.Volume,
                        Unit = SampleUnitType.Discrete
                    },
                    Accuracy = 100
                };
                // The list cannot be empty here because every entry belongs to one of the classes.
                // For example, [455, 460] averages 457.5, and dividing by 10 gives 45.75, which
                // rounds to 46. The per-class samples would have truncated to 45 and 46.
                var discreteSampleOccupancy = new Sample()
                {
                    SampleTime = calculationSampleTime,
                    Value = Math.Round(occupancies.Average() / 10, MidpointRounding.AwayFromZero),
                    Period = sensorZoneEntry.FirstOrDefault(p => p.SensorZoneNumber == sensorZoneNumber).SensorZoneSamplePeriod,
                    Type = new SampleTypeInfo
                    {
                        Type = SampleType.Occupancy,
                        Unit = SampleUnitType.Percentage
                    },
                    Accuracy = 100
                };
                // Speed averaged with class volumes as the weights; see GetWeightedAverageRate.
                var discreteSampleSpeed = new Sample()
                {
                    SampleTime = calculationSampleTime,
                    Value = (double)GetWeightedAverageRate(speeds, volumes),
                    Period = sensorZoneEntry.FirstOrDefault(p => p.SensorZoneNumber == sensorZoneNumber).SensorZoneSamplePeriod,
                    Type = new SampleTypeInfo()
                    {
                        Type = SampleType.Speed,
                        Unit = SampleUnitType.KilometersPerHour
                    },
                    Accuracy = 100
                };
                // The zone is sent when no time is recorded for it or the recorded time differs.
                // If the rounded time equals the last one sent, both measurements are dropped for
                // this tick.
                if ((this.lastSentAggregatedSampleTime[detectionUnitUid].ContainsKey(sensorZoneNumber) &&
                     this.lastSentAggregatedSampleTime[detectionUnitUid][sensorZoneNumber] != calculationSampleTime) ||
                     !this.lastSentAggregatedSampleTime[detectionUnitUid].ContainsKey(sensorZoneNumber))
                {
                    aggregatedMeasurement.Samples.AddRange(new List<Sample>(){ discreteSampleVolume,
                        discreteSampleOccupancy,
                        discreteSampleSpeed,});               

                    // The aggregated measurement goes into the list ahead of the per-class one.
                    measurements.Add(aggregatedMeasurement);
                    measurements.Add(measurementPerClass);

                    // The time is recorded even if the broker later rejects the send, because
                    // rejected items are buffered rather than rebuilt.
                    this.lastSentAggregatedSampleTime[detectionUnitUid][sensorZoneNumber] = calculationSampleTime;
                }
            }

            if (measurements.Any())
            {
                var sendLive = new MeasurementCollection(measurements);

                Logger.Info("Sending measures to topic " + this.config.OutcomingQueueLive);
                Logger.Debug("Sending: " + this.jsonSerializer.Serialize(sendLive));
                // When Send returns false, the whole collection is moved to the in-memory buffer
                // that StoreMeasurementSample persists.
                if (sendLive.Items.Count > 0 && !this.messageBroker.Send(this.config.OutcomingQueueLive, sendLive))
                {
                    Logger.Info("Measurement not send. Saving for future store.");
                    // This is a blocking lock, unlike the TryEnter in the timer callbacks, so
                    // buffering waits for a running store or recovery pass instead of being
                    // dropped.
                    lock (this.locker)
                    {
                        this.measurementToStore.AddRange(sendLive.Items);
                    }
                }
            }
            return isError;
        }

        /// <summary>
        /// Gets the weighted average rate.
        /// </summary>
        /// <param name="values">The list of speeds.</param>
        /// <param name="weights">The list of volumes as weights.</param>
        private double GetWeightedAverageRate(List<int> values, List<int> weights)
        {
            // Each value is divided by 10 and floored, multiplied by the weight at the same index,
            // and summed as int; the sum is then divided by the total weight. For example, speeds
            // 873 and 650 with volumes 4 and 2 give (87*4 + 65*2)/6 = 478/6, about 79.67. A total
            // weight of 0 returns 0 and avoids dividing by zero.
            var sumWeight = weights.Sum();
            if (sumWeight == 0)
            {
                return 0;
            }

            var result = 0;
            for (int i = 0; i < values.Count; i++)
            {
                result += (int)(Math.Floor((float)values[i] / 10) * weights[i]);
            }

            return (double)result / sumWeight;
        }

        /// <summary>
        /// Gets the detector.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="detectionUnit">The detection unit.</param>
        /// <param name="detectors">The detectors.</param>
        /// <param name="sensorZoneNumber">The sensor zone number.</param>
        private Asset GetDetector(string key, Asset detectionUnit, Dictionary<string, List<Asset>> detectors, int sensorZoneNumber)
        {
            // Indexing detectors with key throws KeyNotFoundException when the unit has no
            // detector list. FirstOrDefault returns null when no detector matches, and the caller
            // skips that zone.
            string duExternalId = detectionUnit.ExternalId;
            return detectors[key].Where(d => d.ExternalId == $"{duExternalId}-{sensorZoneNumber}").FirstOrDefault();
        }

        /// <summary>
        /// Each call makes a new alarm with a fresh Guid, StartTime set to now and EndTime null.
        /// GetDataFromTssAndSend sets EndTime on one of them.
        /// </summary>
        private AlarmDb GetNewAlarm(string associatedAsset)
        {
            return new AlarmDb()
            {
                AssociatedAsset = associatedAsset,
                StartTime = Clock.Now,
                EndTime = null,
                Uid = Guid.NewGuid().ToString(),
                ExternalId = string.Empty,
                Description = "Cannot get the measures from the TSS",
                Code = "MEASUREMENT"
            };
        }

        /// <summary>
        /// Loads the stored measurements.
        /// </summary>
        /// <returns>
        /// The collection of <see cref="Measurement"/>.
        /// </returns>
        private MeasurementCollection LoadStoredMeasurements()
        {
            // Rebuilds in-memory measurements from every stored row, reversing the layout written
            // by StoreMeasurementSample.
            var measurements = new MeasurementCollection
            {
                Items = new List<Measurement>()
            };
            var measurementDbs = this.measurementDbRepository.GetAll().ToList();
            foreach (var measurementDb in measurementDbs)
            {
                var measurement = new Measurement()
                {
                    AssociatedAsset = measurementDb.AssociatedAsset,
                    MeasurementTime = measurementDb.MeasurementTime,
                    Type = measurementDb.MeasurementType,
                    Classifications = new List<MeasurementClassificationData>()
                };
                foreach (var measurementCollectionDb in measurementDb.MeasurementClassificationsData)
                {
                    // Rows with a Uid become classifications. The row without a Uid holds the
                    // aggregated samples, which the loop below routes into measurement.Samples
                    // instead.
                    if (measurementCollectionDb.Uid != null)
                    {
                        measurement.Classifications.Add(new MeasurementClassificationData()
                        {
                            UId = measurementCollectionDb.Uid,
                            Samples = new List<Sample>()
                        });
                    }

                    foreach (var sampleDb in measurementCollectionDb.Samples)
                    {
                        // samples stored without a classification uid are the aggregated ones
                        (measurementCollectionDb.Uid == null ? measurement.Samples : measurement.Classifications.Where(measureClass => measureClass.UId == measurementCollectionDb.Uid).First().Samples).Add(new Sample()
                        {
                            Accuracy = sampleDb.Accuracy,
                            SampleTime = sampleDb.SampleTime,
                            Type = new SampleTypeInfo
                            {
                                Type = sampleDb.SampleType,
                                Unit = sampleDb.SampleUnitType
                            },
                            Value = sampleDb.Value,
                            Period = sampleDb.Period
                        });
                    }
                }

                measurements.Items.Add(measurement);
            }

            return measurements;
        }

        /// <summary>
        /// Tries to send the measurements stored in the database.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void TryToSend(object sender)
        {
            // TryEnter makes a busy lock skip this recovery tick rather than wait; the next tick
            // tries again.
            if (!Monitor.TryEnter(this.locker))
            {
                return;
            }

            try
            {
                var measurements = this.LoadStoredMeasurements();

                // Nothing is stored, so nothing is sent and nothing is deleted.
                if (measurements.Items.Count == 0)
                {
                    return;
                }

                // All stored measurements go as one collection to the offline queue. Rows are
                // deleted only after Send succeeds; otherwise they stay for the next tick.
                if (this.messageBroker.Send(this.config.OutcomingQueueOffline, measurements))
                {
                    // The rows to delete come from a second GetAll call made inside the lock.
                    this.measurementDbRepository.Delete(this.measurementDbRepository.GetAll().ToList());
                }
            }
            catch (Exception e)
            {
                Logger.Log(e, nameof(this.TryToSend), this.GetType().Name);
            }
            finally
            {
                // The finally block releases the lock on every path, including the early return
                // for an empty store.
                Monitor.Exit(this.locker);
            }
        }

        /// <summary>
        /// Stores the measurement sample.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void StoreMeasurementSample(object sender)
        {
            // Same skip-if-busy rule as TryToSend. The buffer stays intact until a later tick gets
            // the lock.
            if (!Monitor.TryEnter(this.locker))
            {
                return;
            }

            try
            {
                List<MeasurementDb> measurementCollectionDbs = new();
                foreach (var measurement in this.measurementToStore)
                {
                    var measureCollection = new MeasurementDb()
                    {
                        AssociatedAsset = measurement.AssociatedAsset,
                        MeasurementTime = measurement.MeasurementTime,
                        MeasurementType = measurement.Type,
                        MeasurementClassificationsData = new List<MeasurementClassificationDataDb>()
                    };

                    // the aggregated samples are kept under a classification without uid
                    foreach (var classifiedMeasurement in measurement.Classifications.Append(new MeasurementClassificationData { Samples = measurement.Samples }))
                    {
                        // Each classification gets its own row. The appended entry with no UId
                        // carries measurement.Samples, so aggregated samples are stored under a
                        // null Uid.
                        measureCollection.MeasurementClassificationsData.Add(new MeasurementClassificationDataDb
                        {
                            Uid = classifiedMeasurement.UId,
                            Samples = new List<SampleDb>()
                        });
                        foreach (var sample in classifiedMeasurement.Samples)
                        {
                            // The row is looked up again by Uid, and each value is stored as bytes
                            // from BitConverterExtensions.GetBytes.
                            measureCollection.MeasurementClassificationsData
                                .Where(measureClass => measureClass.Uid == classifiedMeasurement.UId)
                                .First().Samples.Add(new SampleDb()
                                {
                                    SampleTime = sample.SampleTime,
                                    Accuracy = sample.Accuracy,
                                    Value = BitConverterExtensions.GetBytes(sample.Value),
                                    SampleType = sample.Type.Type,
                                    SampleUnitType = sample.Type.Unit,
                                    Period = sample.Period
                                });
                        }
                    }

                    measurementCollectionDbs.Add(measureCollection);
                }

                // All rows are created in one repository call.
                this.measurementDbRepository.Create(measurementCollectionDbs);

                // The buffer is cleared only after Create returns. An exception skips the Clear,
                // so the same measurements are retried on the next store tick.
                this.measurementToStore.Clear();
            }
            catch (Exception e)
            {
                Logger.Log(e, nameof(this.StoreMeasurementSample), this.GetType().Name);
            }
            finally
            {
                Monitor.Exit(this.locker);
            }
        }

        /// <summary>
        /// The method that will be called to setup part or all the broker resources.
        /// </summary>
        protected void SetupMessageBroker()
        {
            // The handler is attached before Connect and Subscribe, and Dispose detaches the same
            // handler.
            this.messageBroker.MessageReceived += this.MessageBrokerMessageReceived;
            this.messageBroker.Connect();
            this.messageBroker.Subscribe("testSubscribe");
        }

        private void MessageBrokerMessageReceived(object sender, MessageEventArgs e)
        {
        }

        /// <summary>
        /// Both timers call methods that share locker with the buffering in GetDataAndSend. Each
        /// timer is created with its own interval and name and started at once.
        /// </summary>
        private void InitializeTimers()
        {
            this.timerStore = this.TimerFactory.CreateInstance(new TimerCallback(this.StoreMeasurementSample), this.storeTimerInterval, "StoreMeasurementSample");
            this.timerStore.Start();

            this.timerSend = this.TimerFactory.CreateInstance(new TimerCallback(this.TryToSend), this.recoveryTimerInterval, "RecoveryMeasure");
            this.timerSend.Start();
        }

        /// <summary>
        /// The base class is disposed first. Then, on a managed dispose, the broker handler is
        /// detached and the broker is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && this.messageBroker != null)
            {
                this.messageBroker.MessageReceived -= this.MessageBrokerMessageReceived;
                this.messageBroker.Dispose();
            }
        }

    }

}
