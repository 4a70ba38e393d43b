/*
 * Periodically collects the current alarms from the alarm service, groups them by associated asset
 * and posts one alarm collection per asset through the server REST client. When the config is
 * enabled, ExecuteAsync wires up and connects the message broker and then passes config.Timer to
 * StartTimer. Each timer callback runs TrySendingAlarms inside a catch-all that logs failures.
 * ExecuteAsync returns a completed task on every path, so setup failures are logged rather than
 * surfaced to the caller.
 */
using Braroro.Elvovia.TC.Libs.Abstractions;
using Braroro.Elvovia.TC.Libs.Abstractions.Logging;
using Braroro.Elvovia.TC.Libs.Abstractions.Util;
using Braroro.Elvovia.TC.Libs.Messaging;
using Braroro.Elvovia.TC.Libs.StatusMap;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Rest;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Rest.Model;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.WorkerService;
using Braroro.Elvovia.Libs.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ITimer = Braroro.Elvovia.TC.Libs.Abstractions.Util.ITimer;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Tasks
{
    public class TaskAlarm : TaskBase
    {
        private readonly IMessageBroker messageBroker;
        private readonly IAlarmRepository dbContextAlarm;
        private readonly IJsonSerializer jsonSerializer;
        private readonly ITaskAlarmConfig config;
        private readonly IAlarmService alarmService;

        private IOmniaServerRestClient omniaServerRestClient;

        private ITimer timerStoreAlarms;
        private ITimer timerRecoveryAlarms;

        private object locker = new object();

        public TaskAlarm(
            IMessageBroker messageBroker,
            IStatusMap statusMap,
            ISnmpClientNtcip1209 snmpClient,
            IAlarmRepository dbContextAlarm,
            ITaskBaseConnectionParametersConfig taskBaseConnectionParameters,
            ITaskAlarmConfig config,
            IAlarmService alarmService,
            IOmniaServerRestClient omniaServerRestClient,
            IJsonSerializer jsonSerializer) : base(statusMap, snmpClient, taskBaseConnectionParameters, jsonSerializer)
        {
            // Each dependency is checked once here, so later methods use these fields without
            // further null checks.
            this.messageBroker = messageBroker ?? throw new ArgumentNullException(nameof(messageBroker));
            this.config = config ?? throw new ArgumentNullException(nameof(config));
            this.dbContextAlarm = dbContextAlarm ?? throw new ArgumentNullException(nameof(dbContextAlarm));
            this.jsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
            this.alarmService = alarmService ?? throw new ArgumentNullException(nameof(alarmService));
            this.omniaServerRestClient = omniaServerRestClient ?? throw new ArgumentNullException(nameof(omniaServerRestClient));
        }

        /// <summary>
        /// Every exception from sending is caught and logged as message plus stack trace, so it
        /// does not propagate out of the timer callback.
        /// </summary>
        protected override void OnTimerElapsed(object state)
        {
            try
            {
                Logger.Info("Work has been start.");
                TrySendingAlarms();
                Logger.Info("Work done.");
            }
            catch (Exception ex)
            {
                Logger.Error("Error while accomplishing the task: " + ex.Message);
                Logger.Debug("Details: " + ex.StackTrace);
            }
        }

        protected override Task ExecuteAsync(CancellationToken cancellationToken)
        {
            // When disabled, no broker connection is made and no timer is started, so alarms are
            // never sent.
            if (!config.Enabled)
            {
                return Task.CompletedTask;
            }

            try
            {
                // The broker is set up before the timer starts, and an exception from either step
                // skips StartTimer and is only logged.
                SetupMessageBroker();

                InitializeTimers();
                StartTimer(config.Timer);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message ?? "");
            }
            return Task.CompletedTask;
        }

        private void InitializeTimers()
        {

        }

        protected void SetupMessageBroker()
        {
            // The handler is attached before Connect and Subscribe, so any message raised right
            // after connecting already has a receiver.
            messageBroker.MessageReceived += MessageBrokerMessageReceived;
            messageBroker.Connect();
            messageBroker.Subscribe("testSubscribe");
        }

        private void MessageBrokerMessageReceived(object sender, MessageEventArgs e)
        {

        }

        private void TrySendingAlarms()
        {
            // Holds each distinct AssociatedAsset once, in first-seen order.
            List<string> duGUIDs = new List<string>();

            foreach (var alarm in alarmService.GetAllCurrentAlarms())
            {
                // The linear Any check removes duplicates, so alarms for assets A, B, A yield the
                // list [A, B].
                if (!duGUIDs.Any(a => a == alarm.Item2.AssociatedAsset)) duGUIDs.Add(alarm.Item2.AssociatedAsset);
            }

            foreach (string duGUID in duGUIDs)
            {
                AlarmCollection alarms = new AlarmCollection();
                alarms.Alarms = new List<Alarm>();
                // The alarm service is queried again for each asset and filtered by that asset, so
                // each collection reflects the service's state at that call.
                foreach (var alarm in alarmService.GetAllCurrentAlarms().Where(a => a.Item2.AssociatedAsset == duGUID))
                {
                    AlarmDb alarmDb = alarm.Item2;
                    // An open alarm (EndTime null) gets StartTime set to the current clock time
                    // and EndTime null. A closed alarm gets StartTime null and its EndTime
                    // formatted with the invariant culture.
                    alarms.Alarms.Add(
                        new Alarm()
                        {
                            Code = alarmDb.Code,
                            Description = alarmDb.Description,
                            StartTime = alarmDb.EndTime == null ? Clock.Now.ToString(@"yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture) : null,
                            EndTime = alarmDb.EndTime == null ? null : alarmDb.EndTime.Value.ToString(@"yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture)
                        });
                }
                // One post per distinct asset, always tagged as a detector-unit asset type.
                omniaServerRestClient.PostAlarmAsync(alarms, duGUID, Libs.DataModels.AssetType.ActiveDevice_DetectorUnit);
            }
        }
    }
}
