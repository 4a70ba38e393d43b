/*
 * Polls each detection unit over SNMP for one status value and turns the answer into diagnostic
 * statuses, sent to a message broker queue, and diagnostic alarms, set through the alarm service.
 * ExecuteAsync, when enabled, connects the broker and starts the inherited timer. Each tick,
 * OnTimerElapsed builds per-unit SNMP connection settings and a map of each unit's detectors, then
 * hands both to GetDataFromTss. An unreachable unit or a fault status marks the unit and all its
 * detectors DOWN. An OK-class status marks the unit UP and then checks each detector's sample zone
 * one by one. The single snmpClient is shared across units, so its configuration, request and PDU
 * are reset before every unit's query.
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
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.WorkerService;
using Braroro.Elvovia.Libs.Serialization;
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Tasks
{
    public class TaskDiagnostic : TaskBase
    {
        private readonly IMessageBroker messageBroker;
        private readonly ITaskDiagnosticConfig config;
        private readonly IAlarmService alarmService;
        private object locker = new object();


        public TaskDiagnostic(IMessageBroker messageBroker
                        , ISensorStatusRepository statusRepository
                        , IStatusMap statusMap
                        , ISnmpClientNtcip1209 snmpClient
                        , ITaskDiagnosticConfig config
                        , IAlarmRepository dbContextAlarm
                        , IDiagnosticStatusRepository dbContextDiagnosticStatus
                        , ITaskBaseConnectionParametersConfig taskBaseConnectionParameters
                        , IAlarmService alarmService
                        , IJsonSerializer jsonSerializer
                        ) 
                        : base (statusMap, snmpClient, taskBaseConnectionParameters, jsonSerializer)
        {
            this.messageBroker = messageBroker ?? throw new ArgumentNullException(nameof(messageBroker));
            this.config = config ?? throw new ArgumentNullException(nameof(config));
            this.alarmService = alarmService ?? throw new ArgumentNullException(nameof(alarmService));
        }

        #region Methods

        /// <summary>
        /// Runs on each timer tick. The whole pass sits in one try block, so an exception from any
        /// unit ends the pass for the units after it; it is only logged, with message and stack
        /// trace.
        /// </summary>
        protected override void OnTimerElapsed(object state) 
        {
            try
            {
                Logger.Info("Work has been start.");
                Logger.Info("Retrieving Assets from StatusMap.");
                var detectionUnits = GetNtcip1209DetectionUnits();
                // The detector map is looked up with the same detection-unit key as the connection
                // map, and GetDataFromTss relies on that match to find each unit's detectors.
                var detectors = GetNtcip1209Detectors(detectionUnits);
                Logger.Info($"Retrieved {detectionUnits.Count()} Assets from StatusMap.");
                // Yields one SNMP configuration per detection unit, keyed by that unit's
                // identifier; the keys are later used as the AssociatedAsset of the unit's status
                // and alarms.
                var tssConnectionValue = GetAssetsConnectionValue(detectionUnits);
                    
                Logger.Info("Sending alarms or diagnostic statuses.");
                GetDataFromTss(tssConnectionValue, detectors);
                Logger.Info("Work done.");
            }
            catch (Exception ex)
            {
                Logger.Error($"Error while accomplishing the task: {ex.Message}");
                Logger.Debug($"Details: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Returns a completed task at once; the real work happens in the timer callbacks. If
        /// broker setup or timer start throws, the error is only logged, and the service keeps
        /// running without polling.
        /// </summary>
        protected override Task ExecuteAsync(CancellationToken cancellationToken)
        {
            if (!this.config.Enabled) 
            {
                return Task.CompletedTask;
            }
            try 
            {   
                this.SetupMessageBroker();
                this.StartTimer(this.config.Timer);
            }
            catch (Exception exc) 
            {
                Logger.Error(exc.Message ?? "");
            }
            
            return Task.CompletedTask;
        }

        /// <summary>
        /// The handler is attached here and detached in Dispose, which keeps the subscription and
        /// its cleanup paired.
        /// </summary>
        protected void SetupMessageBroker() 
        {
            this.messageBroker.MessageReceived += this.MessageBrokerMessageReceived;
            this.messageBroker.Connect();
            this.messageBroker.Subscribe("testSubscribe");
        }

        private void MessageBrokerMessageReceived(object sender, MessageEventArgs e) 
        {           
        }

        /// <summary>
        /// Processes the units one at a time, reusing snmpClient. The three reset calls must come
        /// before AddVariable and Get so that each query goes to the current unit's endpoint with a
        /// fresh PDU.
        /// </summary>
        private void GetDataFromTss(Dictionary<string,ISnmpClientConfiguration> tssConnectionValues, Dictionary<string, List<Asset>> detectors)
        {
            foreach(var item in tssConnectionValues)
            {
                Logger.Info($"Getting diagnostic status of item {item.Key}.");
                this.snmpClient.SetConfig(item.Value);
                this.snmpClient.CreateRequest();
                this.snmpClient.CreatePdu(PduType.Get);

                // This OID must stay identical to the key that ManageUpOrDownDiagnosticStatus
                // looks up in the result dictionary; otherwise no status or alarm is ever produced
                // for reachable units.
                var oidDetectionUnitStatus = "1.3.6.1.4.1.1206.4.2.4.1.2.0"; 
                 
                this.snmpClient.AddVariable(oidDetectionUnitStatus);

                var result = this.snmpClient.Get();

                // A null result is treated as "device unreachable". The unit and its detectors get
                // DOWN, and a TSSNotReachable alarm is raised.
                if(result == null)
                {
                    Logger.Info($"Detection unit not reachable. Sending DOWN to the detection units and all its detectors too");
                    var detectionUnitDown = new SensorStatus();
                    detectionUnitDown.AssociatedAsset = item.Key;
                    detectionUnitDown.Key = "Status";
                    detectionUnitDown.Value = "DOWN";

                    Logger.Debug($"Sending DOWN to detection unit {item.Key}");
                    this.SendDiagnosticStatus(detectionUnitDown);

                    this.SetAllDetectorsDown(detectors, item.Key);
                    this.SetDiagnosticAlarm(TssStatuses.TSSNotReachable, item.Key);
                }
                else
                {
                    this.ManageUpOrDownDiagnosticStatus(detectors, item, result);
                }
            }
        }
        /// <summary>
        /// Sends DOWN for every detector listed under the given unit. A unit missing from the map
        /// produces no messages and no error.
        /// </summary>
        private void SetAllDetectorsDown(Dictionary<string,List<Asset>> detectors, string detectionUnitGuid)
        {
            if(detectors.ContainsKey(detectionUnitGuid))
            {
                foreach(var detector in detectors[detectionUnitGuid])
                {
                    var detectorDown = new SensorStatus();
                    detectorDown.AssociatedAsset = detector.Uid;
                    detectorDown.Key = "Status";
                    detectorDown.Value = "DOWN";

                    this.SendDiagnosticStatus(detectorDown);

                }
            }
        }
        /// <summary>
        /// Maps the unit's raw status value onto UP or DOWN, raises the matching alarm, and
        /// cascades the result to the unit's detectors. If the result lacks the status OID, nothing
        /// is sent and no alarm is set.
        /// </summary>
        private void ManageUpOrDownDiagnosticStatus(Dictionary<string,List<Asset>> detectors,
                                                    KeyValuePair<string,ISnmpClientConfiguration> item, 
                                                    Dictionary<string, object> sensorSystemStatus)
        {
            object resultOid;
            bool isKeyFound = sensorSystemStatus.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.2.0", out resultOid);
            if(isKeyFound)
            {
                Logger.Debug($"Retrieved value: {resultOid}.");
                var sensorSystemStatusToUse = "";
                // The dynamic cast converts the boxed SNMP value at runtime. A value that cannot
                // convert to int throws, and OnTimerElapsed catches it, which stops the rest of
                // the tick.
                switch((int)(dynamic)resultOid)
                {
                    case (int)TssStatuses.TSSNotOperatingNormally:
                        sensorSystemStatusToUse = "DOWN";
                        this.SetDiagnosticAlarm(TssStatuses.TSSNotOperatingNormally, item.Key);
                        break;
                    // These three fault codes all raise the same TSSInHardwareFault alarm. For
                    // example, a value equal to FaultDetectedInConfigurationFile gives DOWN and an
                    // alarm described "Hardware fault", not the configuration-file text.
                    case (int)TssStatuses.TSSInHardwareFault:
                    case (int)TssStatuses.FaultDetectedInConfigurationFile:
                    case (int)TssStatuses.PendingConfigurationFileContainsErrors:
                        sensorSystemStatusToUse = "DOWN";
                        this.SetDiagnosticAlarm(TssStatuses.TSSInHardwareFault, item.Key);
                        break;
                    // Initializing and both pending-configuration phases count as UP. They all
                    // pass TSSIsOk to SetDiagnosticAlarm, which sends the alarm with EndTime set
                    // to now.
                    case (int)TssStatuses.TSSIsOk:
                    case (int)TssStatuses.TSSInitializing:
                    case (int)TssStatuses.TSSInPendingConfiguration:
                    case (int)TssStatuses.TSSInValidatingPendingConfiguration:
                        sensorSystemStatusToUse = "UP";
                        this.SetDiagnosticAlarm(TssStatuses.TSSIsOk, item.Key);
                        break;
                    // Any value not listed above is reported DOWN with a not-operating-normally
                    // alarm.
                    default:
                        sensorSystemStatusToUse = "DOWN";
                        this.SetDiagnosticAlarm(TssStatuses.TSSNotOperatingNormally, item.Key);
                        break;
                }
                
                var status = new SensorStatus();
                status.AssociatedAsset = item.Key;
                status.Key = "Status";
                status.Value = sensorSystemStatusToUse;

                this.SendDiagnosticStatus(status);

                // DOWN cascades to every detector without querying them. UP triggers one extra
                // SNMP request per detector.
                if(sensorSystemStatusToUse == "DOWN")
                {
                    this.SetAllDetectorsDown(detectors, item.Key);
                }
                else
                {
                    if(detectors.ContainsKey(item.Key))
                    {
                        foreach(var detector in detectors[item.Key])
                        {
                            // Detector.Code must parse as an integer zone number; otherwise
                            // int.Parse throws and the tick is aborted. The request uses the
                            // snmpClient configuration set for the current unit.
                            var sampleInfo = this.snmpClient.RetrieveAllSampleDataForASensorZone(int.Parse(detector.Code));
                            // Only the first sample's zone status is considered. A null or empty
                            // sample list gives null, which fails the comparison below, so the
                            // detector is reported DOWN.
                            var activitystatus = sampleInfo?.Select(x => x.SampleZoneStatus).FirstOrDefault();
                            // Only the value 2 keeps the detector UP. Any other value sends DOWN,
                            // even though the unit itself is UP.
                            if(activitystatus == 2)
                            {
                                var status2 = new SensorStatus();
                                status2.AssociatedAsset = detector.Uid;
                                status2.Key = "Status";
                                status2.Value = sensorSystemStatusToUse;
                                this.SendDiagnosticStatus(status2);
                            }
                            else
                            {
                                var status2 = new SensorStatus();
                                status2.AssociatedAsset = detector.Uid;
                                status2.Key = "Status";
                                status2.Value = "DOWN";
                                this.SendDiagnosticStatus(status2);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Wraps one status in a single-item collection and sends it to the configured queue. "UP"
        /// maps to Ok, "DOWN" to Error, and any other string to Unknown.
        /// </summary>
        private void SendDiagnosticStatus(SensorStatus status)
        {
            DiagnosticStatusCollection diagnosticStatuses = new DiagnosticStatusCollection();
            diagnosticStatuses.Items = new List<DiagnosticStatus>();

            DiagnosticStatus currentDiagnosticStatus = new DiagnosticStatus() 
            {
                AssociatedAsset = status.AssociatedAsset,
                StatusTime = Clock.Now,
                LastUpdateTime = Clock.Now,
                Parameters = new List<Parameter> 
                {
                    new Parameter 
                    {
                        // The parameter key is the numeric value of ElvoviaStatuses.Status written
                        // as a string, not the enum name.
                        Key = ((int)ElvoviaStatuses.Status).ToString(),
                        Value = status.Value == "UP" ? (int)DiagnosticStatuses.Ok : (status.Value == "DOWN" ? (int)DiagnosticStatuses.Error : (int)DiagnosticStatuses.Unknown) 
                    },
                }
            };

            diagnosticStatuses.Items.Add(currentDiagnosticStatus);

            // A failed send is logged as a warning and dropped, with no retry. The next tick sends
            // a fresh status anyway.
            if(!messageBroker.Send(this.config.DiagnosticStatusQueue, diagnosticStatuses))
            {
                Logger.Warn("Current diagnostic status has not been sent");
                return;
            }
            
            Logger.Info($"Sent status {status.Value} to asset guid {status.AssociatedAsset}");

            return;
        }
        /// <summary>
        /// Builds a new alarm with a fresh Uid on every call and passes it to the alarm service for
        /// the asset. TSSIsOk has no case below, so for it Description and Code stay unset.
        /// </summary>
        private void SetDiagnosticAlarm(TssStatuses status, string associatedAsset)
        {
            var alarm = new AlarmDb();
            switch(status)
            {
                 case TssStatuses.TSSNotOperatingNormally:
                    alarm.Description = "TSS is not operating normally";
                    alarm.Code = "DIAGNOSTIC"; 
                    break;
                case TssStatuses.TSSInitializing:
                    alarm.Description = "TSS is initializing";
                    alarm.Code = "DIAGNOSTIC";
                    break;
                case TssStatuses.TSSInPendingConfiguration:
                    alarm.Description = "TSS is in pendingConfigurationChange phase";
                    alarm.Code = "DIAGNOSTIC";
                    break;
                case TssStatuses.TSSInValidatingPendingConfiguration:
                    alarm.Description = "TSS is in validatingPendingConfiguration phase";
                    alarm.Code = "DIAGNOSTIC";
                    break;
                case TssStatuses.TSSInHardwareFault:
                    alarm.Description = "Hardware fault";
                    alarm.Code = "DIAGNOSTIC";
                    break;
                case TssStatuses.FaultDetectedInConfigurationFile:
                    alarm.Description = "Current configuration file has a fault detected";
                    alarm.Code = "DIAGNOSTIC";
                    break;
                case TssStatuses.PendingConfigurationFileContainsErrors:
                    alarm.Description = "Pending configuration file contains errors";
                    alarm.Code = "DIAGNOSTIC";
                    break;
                case TssStatuses.TSSNotReachable:
                    alarm.Description = "TSS not reachable";
                    alarm.Code = "DIAGNOSTIC";
                    break;
            }
            
            alarm.AssociatedAsset = associatedAsset;
            alarm.Uid = Guid.NewGuid().ToString();
            alarm.ExternalId = string.Empty;
            // Every status except TSSIsOk sends the alarm with no EndTime. TSSIsOk sends it with
            // EndTime set to now.
            if(status != TssStatuses.TSSIsOk)
            {
                alarm.EndTime = null;
                this.alarmService.SetAlarm(associatedAsset, AlarmType.Diagnostic, alarm);
            }
            else
            {
                alarm.EndTime = Clock.Now;
                this.alarmService.SetAlarm(associatedAsset, AlarmType.Diagnostic, alarm); 
            }
        }
        #endregion

        /// <summary>
        /// The base class is disposed first. The broker handler is detached and the broker disposed
        /// only on explicit disposal, not during finalization.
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
