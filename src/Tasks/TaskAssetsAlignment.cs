/*
 * Periodically reconciles the traffic detector assets stored in the status map with the sensor
 * zones that each detection unit reports over SNMP. When enabled, ExecuteAsync connects the
 * message broker and starts the timer. Each timer run loads the detection units and groups their
 * detector assets by unit Uid. RetrieveDataFromTssAndSend then queries each unit and sends Create
 * and Delete requests to the outgoing queue. Detectors are matched to sensor zones by parsing each
 * detector Code as an integer. One shared snmpClient is reconfigured for each unit, so every SNMP
 * call for a unit must come after that unit's SetConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Braroro.Elvovia.TC.Libs.Abstractions;
using Braroro.Elvovia.TC.Libs.Abstractions.Logging;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Libs.Abstractions.Util;
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Libs.Messaging;
using Braroro.Elvovia.TC.Libs.StatusMap;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.WorkerService;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Tasks
{
    /// <summary>
    /// This task checks in certain intervals of time if there is any alignments between
    /// the lists of Detection Units and Detectors present in Statusmap and junctionControllers
    /// </summary>
    public class TaskAssetsAlignment : TaskBase
    {
        private readonly IMessageBroker messageBroker;

        private readonly ITaskAssetsAlignmentConfig config;

        private readonly IAlarmService alarmService;

        // Sensor (detector) arrays
        private List<Asset> detectorToStore = new List<Asset>();

        private List<MeasurementClassification> measurementClassToStore = new List<MeasurementClassification>();

        private object locker = new object();

        private readonly int recoveryTimerInterval;

        private readonly int storeTimerInterval;

        public TaskAssetsAlignment(IMessageBroker messageBroker, ITaskAssetsAlignmentConfig config,
            IStatusMap statusMap, IAlarmService alarmService, ISnmpClientNtcip1209 snmpClient, Libs.Serialization.IJsonSerializer jsonSerializer,
            ITaskBaseConnectionParametersConfig taskBaseConnectionParameters)
            : base(statusMap, snmpClient, taskBaseConnectionParameters, jsonSerializer)
        {
            this.messageBroker = messageBroker ?? throw new ArgumentNullException(nameof(messageBroker));
            this.config = config ?? throw new ArgumentNullException(nameof(config));
            this.alarmService = alarmService ?? throw new ArgumentNullException(nameof(alarmService));
            // Both intervals are stored multiplied by 1000, so a configured value of 30 becomes
            // 30000.
            recoveryTimerInterval = config.RecoveryTimerInterval * 1000;
            storeTimerInterval = config.StoreTimerInterval * 1000;
        }

        /// <summary>
        /// Timer method that it will collect the Detection units from StatusMap,
        /// use them to get the detectors from SNMP devices.
        /// Done the collect ot data, it will called other method to deal with it.
        /// </summary>
        /// <param name="state">The state.</param>
        protected override void OnTimerElapsed(object state)
        {
            try
            {
                Logger.Info("Work has been started...");
                Logger.Info("Retrieving Detection Unit Assets from StatusMap.");
                // Detection units come from the base class; each unit's Uid keys the dictionary
                // built below and the connection lookup in RetrieveDataFromTssAndSend.
                var detectionUnits = GetNtcip1209DetectionUnits();
                Logger.Debug("Retrieved Detection Unit: " + this.jsonSerializer.Serialize(detectionUnits));

                var detectorAssetPerDetectionUnit = new Dictionary<string, List<Asset>>();

                foreach (var detectionUnit in detectionUnits)
                {
                    Logger.Info("Retriving Detector Assets from Detection Unit Asset");
                    var currentDetectorsAsset = GetAssociatedAssets(detectionUnit);
                    // A fresh list is assigned for each unit, so a repeated Uid replaces the
                    // earlier entry instead of merging with it.
                    detectorAssetPerDetectionUnit[detectionUnit.Uid] = new List<Asset>();
                    detectorAssetPerDetectionUnit[detectionUnit.Uid].AddRange(currentDetectorsAsset);
                    // This logs the whole dictionary built so far, not just the current unit's
                    // detectors, so output grows with each iteration.
                    Logger.Debug(
                        $"Retrieved Detectors associated to DetectionUnitId {detectionUnit.Id}: {this.jsonSerializer.Serialize(detectorAssetPerDetectionUnit)}");
                }

                Logger.Info($"Retrieved {detectionUnits.Count()} Detection Unit Assets from StatusMap.");

                //use collected data above
                RetrieveDataFromTssAndSend(detectorAssetPerDetectionUnit, detectionUnits);
                // This line is reached only if no exception escaped from the gathering or the
                // per-unit SNMP work.
                Logger.Info("Work done.");
            }
            catch (Exception ex)
            {
                // Any exception ends the current run, including units not yet processed, and is
                // logged here instead of propagating out of the timer callback.
                Logger.Error("Error while accomplishing the task: " + ex.Message);
                Logger.Debug("Details: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Set a symbiotic thread that runs while the service is not stopped
        /// </summary>
        /// <param name="cancellationToken">flag used to check if the service is running.</param>
        protected override Task ExecuteAsync(CancellationToken cancellationToken)
        {
            // When disabled, the broker is never connected and no timer starts, so the task does
            // nothing.
            if (config.Enabled)
            {
                try
                {
                    SetupMessageBroker();
                    StartTimer(config.Timer);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message ?? "");
                }
            }
            // Work happens in timer callbacks, so the method completes at once rather than
            // awaiting the loop.
            return Task.CompletedTask;
        }

        private void RetrieveDataFromTssAndSend(Dictionary<string, List<Asset>> detectorAssets, List<Asset> assets)
        {
            // Units with no entry in this map are skipped below and produce no requests.
            var junctionControllerConnectionValue = GetAssetsConnectionValue(assets);

            // These lists are reused for every unit and cleared before each unit's comparison, so
            // each request carries only one unit's changes.
            var newDetectors = new List<Asset>();
            var toRemoveDetectors = new List<Asset>();

            Logger.Info("Retrieving associated assets from each TSS.");

            //Iterate over each detection per juntionController
            foreach (var asset in assets)
            {
                Logger.Info("Connecting to " + asset.Uid + ".");
                if (!junctionControllerConnectionValue.ContainsKey(asset.Uid))
                {
                    continue;
                }
                // This must run before the SNMP reads below, because the shared client would
                // otherwise query the previously configured unit.
                snmpClient.SetConfig(junctionControllerConnectionValue.GetValueOrDefault(asset.Uid));


                // The key is always present because OnTimerElapsed builds an entry for every unit
                // in this same list.
                var detectorAsset = detectorAssets[asset.Uid];

                List<int> sensorZoneNumbers = this.snmpClient.GetAllSensorZones();

                // A null zone list skips only this unit; its detectors stay unchanged and no
                // request is sent for it.
                if (sensorZoneNumbers == null)
                {
                    Logger.Warn("Cannot get number of sensor zones");
                    continue;
                }

                //getting sensor zones
                List<Snmp.SnmpModels.SensorZoneEntry> sensorZoneEntries =
                    this.snmpClient.RetrieveASensorZoneConfiguration(sensorZoneNumbers);

                // As with the zone numbers, a null configuration skips the unit before any
                // comparison. The entries are only logged and play no part in the add or remove
                // decisions.
                if (sensorZoneEntries == null)
                {
                    Logger.Warn("Cannot get sensor zones configuration");
                    continue;
                }

                newDetectors.Clear();
                toRemoveDetectors.Clear();
                // With no known detectors, every reported zone becomes a new detector; for
                // example, zones [1, 2, 5] yield detectors with codes "1", "2" and "5".
                if (detectorAsset.Count == 0)
                {
                    Logger.Info(
                        $"No detectors found: adding {sensorZoneNumbers.Count} new detectors");
                    for (int i = 0; i < sensorZoneNumbers.Count; i++)
                    {
                        newDetectors.Add(CreateDetector(asset.ExternalId, asset,
                            sensorZoneNumbers[i]));
                    }
                }
                else
                {
                    Logger.Debug("Retrieved data from statusmap: " + this.jsonSerializer.Serialize(detectorAsset));
                    Logger.Debug(
                        "Retrieved sensorZoneNumbers: " + this.jsonSerializer.Serialize(sensorZoneNumbers));
                    Logger.Debug("Retrieved sensorZones: " + this.jsonSerializer.Serialize(sensorZoneEntries));

                    //Create to remove detector array
                    for (int i = 0; i < detectorAsset.Count; i++)
                    {
                        //remove from detectors by checking the sensor zone number that cannot be accessed
                        var serverDetector = detectorAsset[i];
                        // A stored detector whose Code is not among the reported zones is deleted.
                        // For example, codes "1" and "3" against zones [1, 2] mark "3" for
                        // removal. A non-numeric Code makes int.Parse throw, which ends the whole
                        // run.
                        if (!sensorZoneNumbers.Where(d => int.Parse(serverDetector.Code) == d).Any())
                        {
                            Logger.Info("Removing the detector with Uid " + serverDetector.Uid);
                            // The delete request carries a reduced copy with the identifying
                            // fields and a DetectionUnitId parameter, not the full stored asset.
                            var newDetector = new Asset()
                            {
                                ExternalId = serverDetector.ExternalId,
                                Uid = serverDetector.Uid,
                                SystemUid = serverDetector.SystemUid,
                                Code = serverDetector.Code,
                                Type = AssetType.Sensor,
                                Category = AssetCategoryType.Traffic,
                                Description = string.Empty
                            };
                            newDetector.AddOrUpdateParameter("DetectionUnitId", asset.Id);
                            toRemoveDetectors.Add(newDetector);
                        }
                    }

                    // This is the reverse check: each reported zone without a matching Code gets a
                    // new detector. In the example above, zone 2 is added.
                    for (int i = 0; i < sensorZoneNumbers.Count; i++)
                    {
                        //Add the new assets detected in the sensor chain for this junctionController
                        if (!detectorAsset.Where(d => int.Parse(d.Code) == sensorZoneNumbers[i]).Any())
                        {
                            Logger.Info($"Adding sensor zone {sensorZoneNumbers[i]}");
                            newDetectors.Add(CreateDetector(asset.ExternalId, asset,
                                sensorZoneNumbers[i]));
                        }
                    }
                }

                // Requests are sent per unit before the next unit is queried, with creations
                // before deletions.
                AddNewDetectors(newDetectors);
                RemoveDetectors(toRemoveDetectors);
            }
        }

        private void RemoveDetectors(List<Asset> toRemoveDetectors)
        {
            var removeDetectorRequest = new Request(new AssetCollection(toRemoveDetectors))
            {
                Uid = Guid.NewGuid().ToString(),
                Type = RequestType.Delete
            };

            // An empty collection sends nothing. A failed Send is only logged and the request is
            // not kept, so a later run rebuilds the difference from the status map.
            if ((removeDetectorRequest.Content as AssetCollection).Items.Count > 0 && !this.messageBroker.Send(config.OutComingQueue, removeDetectorRequest))
            {
                Logger.Info("Error sending assets. Storing for future send.");
            }
        }

        private void AddNewDetectors(List<Asset> newDetectors)
        {
            var addDetectorRequest = new Request(new AssetCollection(newDetectors))
            {
                Uid = Guid.NewGuid().ToString(),
                Type = RequestType.Create
            };

            // Same rule as for deletions: an empty list sends nothing, and a failed Send is only
            // logged.
            if ((addDetectorRequest.Content as AssetCollection).Items.Count > 0 && !this.messageBroker.Send(config.OutComingQueue, addDetectorRequest))
            {
                Logger.Info("Error sending assets. Storing for future send.");
            }
        }

        /// <summary>
        /// The new detector gets a fresh Uid. Its Code is the zone number as text, which is what
        /// the int.Parse matching reads back. Its ExternalId joins the unit's ExternalId and the
        /// zone number, so unit "DU7" with zone 3 gives "DU7-3".
        /// </summary>
        private Asset CreateDetector(string detectionUnitExternalId, Asset detectionUnit,  int sensorZoneNumber)
            {
                var newDetector = new Asset()
                {
                    LastUpdate = Clock.Now,
                    Uid = UidGenerator.New,
                    SystemUid = config.SystemUid,
                    Code = sensorZoneNumber.ToString(),
                    ExternalId = detectionUnitExternalId + "-" + sensorZoneNumber.ToString(),
                    Type = AssetType.Sensor,
                    Category = AssetCategoryType.Traffic,
                    Description = string.Empty,
                    DeviceTypeId = config.DetectorTypeId, 
                    Parameters = new List<AssetParameter>(){new AssetParameter(){Key = "DetectionUnitId", Value = detectionUnit.Id}}
                };
                Logger.Debug("Creating detector: " + this.jsonSerializer.Serialize(newDetector));

            return newDetector;
        }

        private List<Asset> GetAssociatedAssets(Asset detectionUnit)
        {
            // This reads all "TrafficDetector" assets on every call and keeps those whose
            // DetectionUnitId value, compared as a string, equals the unit's Id. The cost is one
            // full scan per detection unit.
            return statusMap.Asset.GetAll("TrafficDetector").Where(a => a.Parameters.Any(x => x.Key == "DetectionUnitId" && x.Value != null && x.Value.ToString() == detectionUnit.Id.ToString())).ToList();
        }
        protected void SetupMessageBroker()
        {
            // The handler is attached before Connect and Subscribe, so it is in place before any
            // subscribed message can arrive.
            this.messageBroker.MessageReceived += this.MessageBrokerMessageReceived;
            this.messageBroker.Connect();
            this.messageBroker.Subscribe("testSubscribe");
        }

        private void MessageBrokerMessageReceived(object sender, MessageEventArgs e)
        {
        }

        /// <summary>
        /// Dispose the class elements explicitly
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The handler is detached before the broker is disposed, so the broker no longer holds
            // a reference back to this task.
            if (disposing && this.messageBroker != null)
            {
                this.messageBroker.MessageReceived -= this.MessageBrokerMessageReceived;
                this.messageBroker?.Dispose();
            }
        }
    }
}
