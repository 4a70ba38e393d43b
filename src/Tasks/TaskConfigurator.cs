/*
 * Receives configuration commands from the message broker and reads and writes device, sensor zone
 * and output settings. Each read or write is one SNMP Get or Set request on the shared snmpClient,
 * and command responses go to the configured outgoing queue. ExecuteAsync connects, subscribes to
 * the incoming queue and starts two timers; after that, all work runs from broker events and timer
 * callbacks. Responses that fail to send are buffered in memory, written to the repository by the
 * store timer with serialized parameters, then reloaded, resent as one collection and deleted by
 * the recovery timer. Every SNMP accessor rebuilds the shared client's PDU before adding its
 * variable, so accessor calls must not interleave.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Braroro.Elvovia.TC.Libs.Abstractions.Logging;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Libs.Messaging;
using Braroro.Elvovia.TC.Libs.StatusMap;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Utility;

#endregion

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Tasks
{
    public partial class TaskConfigurator : ResponseTask
    {
        #region Fields

        /// <summary>
        /// Used both to receive commands, through MessageReceived and Subscribe, and to send
        /// responses. The constructor rejects null, so it is always set.
        /// </summary>
        private readonly IMessageBroker messageBroker;
        /// <summary>
        /// Source of the enable flag, the queue names and the two timer intervals. OutcomingQueue
        /// is read at each send rather than cached.
        /// </summary>
        private readonly ITaskConfiguratorConfiguration config;
        /// <summary>
        /// Holds the responses that could not be sent. The store timer writes rows into it, and the
        /// recovery timer reads and deletes them.
        /// </summary>
        private readonly ICommandResponseDbRepository commandResponseDbRepository;
        /// <summary>
        /// Period of the recovery (resend) timer in milliseconds, derived once in the constructor
        /// from the configured seconds.
        /// </summary>
        private readonly int recoveryTimerInterval;
        /// <summary>
        /// Period of the store timer in milliseconds, derived the same way as
        /// recoveryTimerInterval.
        /// </summary>
        private readonly int storeTimerInterval;
        /// <summary>
        /// Lock taken by TryToSend through Monitor.TryEnter. A recovery tick that arrives
        /// while an earlier one is still sending returns at once instead of waiting. It also
        /// guards commandResponseToStore, filled on the broker thread and emptied by the store timer.
        /// </summary>
        object locker = new object();
        /// <summary>
        /// Buffer of responses whose send returned false or threw. SendOrStoreCommandResponse
        /// appends to it, and StoreCommandResponse writes it to the repository on every store tick
        /// and empties it.
        /// </summary>
        private List<CommandResponse> commandResponseToStore = new List<CommandResponse>();
        #endregion

        #region Constructors, Destructor

        /// <summary>
        /// Passes the status map, the SNMP client and the connection parameters to the base class.
        /// Its own three dependencies throw ArgumentNullException when null, so the rest of the
        /// class uses them without checks.
        /// </summary>
        public TaskConfigurator(IMessageBroker messageBroker, ITaskConfiguratorConfiguration config, IStatusMap statusMap, ISnmpClientNtcip1209 snmpClient, ICommandResponseDbRepository repository, ITaskBaseConnectionParametersConfig taskBaseConnectionParameters) : base(statusMap, snmpClient, taskBaseConnectionParameters)
        {
            this.messageBroker = messageBroker ?? throw new ArgumentNullException(nameof(messageBroker));
            this.config = config ?? throw new ArgumentNullException(nameof(config));
            commandResponseDbRepository = repository ?? throw new ArgumentNullException(nameof(repository));
            // Config values are in seconds and the timers take milliseconds, so
            // RecoveryTimerInterval 30 gives 30 * 1000 = 30000. The product is an int, so the
            // configured values must stay at or below 2147483 seconds.
            recoveryTimerInterval = config.RecoveryTimerInterval * 1000;
            storeTimerInterval = config.StoreTimerInterval * 1000;

        }

        #endregion

        #region  Event Handling

        /// <summary>
        /// Broker callback for each received message. It hands the raw message to
        /// StartTaskConfigure on the thread that raises the event.
        /// </summary>
        private void MessageBrokerMessageReceived(object sender, MessageEventArgs e)
        {
            StartTaskConfigure(e.Message);
        }

        #endregion

        #region Methods

        /// <summary>
        /// ExecuteAsync calls this before it names the broker, attaches the handler and subscribes.
        /// If Connect throws, the rest of start-up, including the timers, is skipped.
        /// </summary>
        private void SetupMessageBroker()
        {
            messageBroker.Connect();
        }

        /// <summary>
        /// Initialize and start timers.
        /// </summary>
        private void InitializeTimers()
        {
            // The store timer runs StoreCommandResponse every storeTimerInterval milliseconds and
            // is named after that method.
            timerStore = TimerFactory.CreateInstance(StoreCommandResponse, storeTimerInterval, nameof(StoreCommandResponse));
            timerStore.Start();

            // The recovery timer runs TryToSend every recoveryTimerInterval milliseconds under the
            // name RecoveryCommandResponse. Nothing here orders this timer against the store
            // timer.
            timerSend = TimerFactory.CreateInstance(TryToSend, recoveryTimerInterval, "RecoveryCommandResponse");
            timerSend.Start();
        }


        /// <summary>
        /// Sends a batch of responses to the outgoing queue. If the broker returns false or throws,
        /// the batch goes to the in-memory buffer instead. An empty batch is neither sent nor
        /// buffered.
        /// </summary>
        private void SendOrStoreCommandResponse(CommandResponseCollection commandResponseCollection)
        {
            if (commandResponseCollection.Items.Count > 0)
            {
                Logger.Info("Sending assets on " + config.OutcomingQueue + " queue.");
                string destinationQueue = config.OutcomingQueue;
                bool messageStatus;
                try
                {
                    // The bool from Send picks the path: true ends the method, and false buffers
                    // the items.
                    messageStatus = messageBroker.Send(destinationQueue, commandResponseCollection);
                    if (!messageStatus)
                    {
                        Logger.Info("Error sending assets. Storing for future send.");
                        // Only the items are buffered, not their collection, so each response
                        // later becomes its own repository row. A buffered response reaches the
                        // queue again only after the store timer writes it and the recovery timer
                        // resends it.
                        lock (locker)
                        {
                            commandResponseToStore.AddRange(commandResponseCollection.Items);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On an exception only the stack trace is logged, not the message. A null
                    // stack trace is logged as an empty string.
                    Logger.Info("Error sending command response. Storing for future send. Reason:");
                    Logger.Error(ex.StackTrace ?? "");
                    lock (locker)
                    {
                        commandResponseToStore.AddRange(commandResponseCollection.Items);
                    }
                }
            }
        }

        /// <summary>
        /// Store timer callback. Each buffered response is created with its parameters serialized,
        /// then the buffer is emptied. Example: the buffer holds A and B, so both are created on
        /// this tick and the next tick creates nothing.
        /// </summary>
        private void StoreCommandResponse(object sender)
        {
            Logger.Info("Saving Command Response into DB.");
            lock (locker)
            {
                foreach (CommandResponse commandResponse in commandResponseToStore)
                {
                    // Parameter values are arbitrary objects, so each is turned into a string with
                    // ObjectSerializer.Serialize. LoadStoredCommandResponseForResend reverses this
                    // with ObjectSerializer.Deserialize, so the two calls must stay paired.
                    var parameters = new List<CommandResponseParameterDb>();
                    foreach (var parameter in commandResponse.Parameters)
                    {
                        parameters.Add(new CommandResponseParameterDb
                        {
                            Key = parameter.Key,
                            Value = ObjectSerializer.Serialize(parameter.Value)
                        });
                    }

                    // The SourceTask.TaskConfigurator tag on the row is what the reload filter and the
                    // delete after a resend use to find it.
                    commandResponseDbRepository.Create(new CommandResponseDb
                    {
                        Uid = commandResponse.UId,
                        Message = commandResponse.Message,
                        ResponseStatusType = commandResponse.Status,
                        SourceTask = SourceTask.TaskConfigurator,
                        Parameters = parameters
                    });

                }
                commandResponseToStore.Clear();
            }
        }

        /// <summary>
        /// Rebuilds a CommandResponse from every repository row tagged TaskConfigurator and returns
        /// them all in one collection. With no matching rows, Items is an empty list rather than
        /// null, and TryToSend relies on that for its Count check.
        /// </summary>
        private CommandResponseCollection LoadStoredCommandResponseForResend()
        {
            CommandResponseCollection commandResponseCollections = new CommandResponseCollection
            {
                Items = new List<CommandResponse>()
            };

            //Load stored command responses

            foreach (var command in commandResponseDbRepository.GetAll()
                .Where(a => a.SourceTask == SourceTask.TaskConfigurator).ToList())
            {
                // The rows were materialized with ToList before the loop. Each stored parameter
                // string is turned back into an object with ObjectSerializer.Deserialize,
                // mirroring the Serialize call in StoreCommandResponse.
                var parameters = new List<Parameter>();
                foreach (var parameter in command.Parameters)
                {
                    parameters.Add(new Parameter
                    {
                        Key = parameter.Key,
                        Value = ObjectSerializer.Deserialize(parameter.Value)
                    });
                }

                // The UId, Message and Status stored by StoreCommandResponse are copied back onto
                // the same properties they came from.
                var commandResponse = new CommandResponse
                {
                    UId = command.Uid,
                    Message = command.Message,
                    Status = command.ResponseStatusType,
                    Parameters = parameters
                };
                // Every row becomes one item, so a resend carries all stored responses in a single
                // message.
                commandResponseCollections.Items.Add(commandResponse);
            }
            return commandResponseCollections;
        }


        /// <summary>
        /// Recovery timer callback. It loads all stored responses, sends them as one collection and
        /// deletes rows only when Send returns true. A false result or an exception leaves the rows
        /// for the next tick.
        /// </summary>
        private void TryToSend(object sender)
        {
            // TryEnter does not wait, so a second run returns at once. The return sits before the
            // try, so the finally block never calls Monitor.Exit on a lock this call does not
            // hold.
            if (!Monitor.TryEnter(locker))
            {
                return;
            }
            try 
            {
                var toSend = LoadStoredCommandResponseForResend();
                // This return still passes through finally, so the lock is released when there
                // is nothing to send.
                if (toSend.Items.Count == 0) return;
                Logger.Info("Trying to send stored Command Response.");
                // One Send carries every stored response, so one failure means the whole set
                // is tried again on the next tick.
                if (messageBroker.Send(config.OutcomingQueue, toSend))
                {
                    Logger.Info("Command Response stored send. Deleting from DB.");
                    // Rows are removed only on this success path, after the send has returned
                    // true.
                    commandResponseDbRepository.Delete(commandResponseDbRepository.GetAll().Where(a => a.SourceTask == SourceTask.TaskConfigurator).ToList());
                }
            }
            catch (Exception exception)
            {
                // Exceptions from loading, sending or deleting are caught and logged with the
                // method and type names, so they do not reach the timer.
                Logger.Log(exception, nameof(TryToSend), GetType().Name, 742);
            }
            finally
            {
                // Runs on every path after a successful TryEnter, including the early return for
                // an empty set.
                Monitor.Exit(locker);
            }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Based on the ExecuteAsync entry point.
        /// </summary>
        /// <param name="cancellationToken">The task cancellation token.</param>
        /// <returns>A <see cref="Task"/> instance.</returns>
        protected override Task ExecuteAsync(CancellationToken cancellationToken)
        {
            // When the task is disabled, nothing connects or subscribes and no timer starts, so
            // commands are neither received nor resent.
            if (!config.Enabled)
            {
                return Task.CompletedTask;
            }

            // Start-up order matters: connect, name the broker, attach the handler, subscribe,
            // then start the timers. An exception at any step skips all later steps.
            try
            {
                SetupMessageBroker();
                if (messageBroker != null)
                {
                    // The broker is named after the runtime type name of this instance.
                    messageBroker.Name = GetType().Name;
                    // The handler is attached before Subscribe, so it is in place by the time
                    // messages can arrive.
                    messageBroker.MessageReceived += MessageBrokerMessageReceived;
                    // With a null or empty IncomingQueue nothing is subscribed, and the task only
                    // runs its timers.
                    if (!string.IsNullOrEmpty(config.IncomingQueue))
                    {
                        messageBroker.Subscribe(config.IncomingQueue);
                    }
                }
                // The timers start last, so they run only after the broker setup has succeeded.
                InitializeTimers();
            }
            catch (Exception exception)
            {
                // Only the exception message is logged. The method still returns a completed task,
                // so a start-up failure does not surface as a faulted task.
                Logger.Error(exception.Message ?? "");
            }

            // The returned task is already complete; all further work happens in broker events and
            // timer callbacks.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reads one scalar integer with a Get request. It returns null when Get returns null or
        /// when the result has no entry under the looked-up key.
        /// </summary>
        private int? DetermineSensorTechnology()
        {
            // Each accessor calls CreatePdu, AddVariable and then Get or Set, in that order, on
            // the shared client. That sequence must finish before another accessor starts.
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.7.0");
            int? sensorTechnology = null;
            // Get returns a map from OID string to value, or null; a null map leaves the result
            // null.
            Dictionary<string, object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                // The dynamic value converts at run time. A boxed int becomes int?, a missing entry
                // gives null, and a value of any other type throws RuntimeBinderException to the
                // caller.
                sensorTechnology = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.7.0");
            }
            return sensorTechnology;
        }

        /// <summary>
        /// Reads a per-module string. The module number is appended as an index, so module 2
        /// requests "1.3.6.1.4.1.1206.4.2.6.1.3.1.3" + ".2", which is
        /// "1.3.6.1.4.1.1206.4.2.6.1.3.1.3.2".
        /// </summary>
        private string DetermineManufacturer(int moduleNumberParameter)
        {
            var moduleNumberParameterFormatted = $".{moduleNumberParameter}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.1.3.1.3"+moduleNumberParameterFormatted);

            string manufacturer = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                // Assigning the dynamic value to a string works for a string or null and throws
                // for any other run-time type, such as a byte array.
                manufacturer = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.6.1.3.1.3"+moduleNumberParameterFormatted);
            }
            return manufacturer;
        }

        /// <summary>
        /// Same indexed pattern as DetermineManufacturer, reading the model string for the given
        /// module number.
        /// </summary>
        private string DetermineModel(int moduleNumberParameter)
        {
            var moduleNumberParameterFormatted = $".{moduleNumberParameter}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.1.3.1.4" + moduleNumberParameterFormatted);
            string model = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                model = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.6.1.3.1.4" + moduleNumberParameterFormatted);
            }
            return model;
        }

        /// <summary>
        /// Same indexed pattern, reading the module version string. It returns null when Get
        /// returns null.
        /// </summary>
        private string DetermineModuleVersion(int moduleNumberParameter)
        {
            var moduleNumberParameterFormatted = $".{moduleNumberParameter}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.1.3.1.5" + moduleNumberParameterFormatted);
            string moduleVersion = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                moduleVersion = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.6.1.3.1.5" + moduleNumberParameterFormatted);
            }
            return moduleVersion;
        }

        /// <summary>
        /// Scalar read whose OID ends in ".0", so no index is appended. The result is null when
        /// there is no response.
        /// </summary>
        private int? DetermineMaximumNumberOfSensorZones()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.4.0");
            int? maximumNumberOfSensorZones = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                maximumNumberOfSensorZones = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.4.0");
            }
            return maximumNumberOfSensorZones;
        }

        /// <summary>
        /// Scalar integer read with the same null handling as the other Determine methods.
        /// </summary>
        private int? MaximumNumberOfHistoricalDataEntriesPerSensorZone()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.8.0");
            int? maximumNumberOfHistoricalDataEntriesPerSensorZone = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                maximumNumberOfHistoricalDataEntriesPerSensorZone = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.8.0");
            }
            return maximumNumberOfHistoricalDataEntriesPerSensorZone;
        }

        /// <summary>
        /// Scalar integer read. A value stored in the result map as another numeric type, such as a
        /// long, makes the dynamic assignment throw.
        /// </summary>
        private int? DetermineMaximumNumberOfOutputs()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.1.0");
            int? maximumNumberOfOutputs = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                maximumNumberOfOutputs = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.2.1.0");
            }
            return maximumNumberOfOutputs;
        }

        /// <summary>
        /// Scalar integer read that follows the shared Get pattern and returns null when Get does.
        /// </summary>
        private int? DetermineMaximumNumberOfOutputGroups()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.3.0");
            int? maximumNumberOfOutputGroups = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                maximumNumberOfOutputGroups = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.2.3.0");
            }
            return maximumNumberOfOutputGroups;
        }

        /// <summary>
        /// Scalar integer read. The value is returned as the device's raw integer code, without any
        /// mapping.
        /// </summary>
        private int? DetermineTypeOfOccupancyUsed()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.3.0");
            int? typeOfOccupancyUsed = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                typeOfOccupancyUsed = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.3.0");
            }
            return typeOfOccupancyUsed;
        }

        /// <summary>
        /// Scalar integer read of the clock availability, returned as the raw code.
        /// </summary>
        private int? DetermineAvailabilityOfARealTimeClock()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.6.0");
            int? availabilityOfARealTimeClock = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                availabilityOfARealTimeClock = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.6.0");
            }
            return availabilityOfARealTimeClock;
        }

        /// <summary>
        /// Integer read of a single OID with no index appended. It returns null when Get returns
        /// null.
        /// </summary>
        private int? DetermineIfRealTimeClockSupportsDaylightSavingTime()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.3.2");
            int? realTimeClockSupportsDaylightSavingTime = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                realTimeClockSupportsDaylightSavingTime = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.6.3.2");
            }
            return realTimeClockSupportsDaylightSavingTime;
        }

        /// <summary>
        /// Per-zone integer read. Zone 5 appends ".5" to the column OID before the Get.
        /// </summary>
        private int? DetermineMaximumNumberOfClasses(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.3.3.1.2"+sensorZoneNumberFormatted);
            int? maximumNumberOfClasses = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                maximumNumberOfClasses = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.3.1.2"+sensorZoneNumberFormatted);
            }
            return maximumNumberOfClasses;
        }

        /// <summary>
        /// Scalar integer read of the label length limit, which callers can check label values
        /// against before calling SetZoneLabel or SetOutputLabel.
        /// </summary>
        private int? DetermineMaximumNumberOfCharactersForLabels()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.9.0");
            int? maximumNumberOfCharactersForLabels = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                maximumNumberOfCharactersForLabels = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.9.0");
            }
            return maximumNumberOfCharactersForLabels;
        }

        /// <summary>
        /// Scalar read returned as a string. A non-string value in the result throws at the dynamic
        /// assignment.
        /// </summary>
        private string DetermineOptionalFeatures()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.10.0");
            string optionalFeatures = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                optionalFeatures = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.10.0");
            }
            return optionalFeatures;
        }

        /// <summary>
        /// Per-zone integer read of the historical sequence number, indexed by zone number only.
        /// </summary>
        private int? GetHistoricalSequenceNumber(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.8"+sensorZoneNumberFormatted);
            int? historicalSequenceNumber = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                historicalSequenceNumber = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.8"+sensorZoneNumberFormatted);
            }
            return historicalSequenceNumber;
        }

        /// <summary>
        /// Per-zone integer read. The end time is returned as the raw integer, with no conversion
        /// to a date or time.
        /// </summary>
        private int? GetHistoricalSampleEndTime(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.3"+sensorZoneNumberFormatted);
            int? historicalSampleEndTime = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                historicalSampleEndTime = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.3"+sensorZoneNumberFormatted);
            }
            return historicalSampleEndTime;
        }

        /// <summary>
        /// Per-zone string read of the zone options. GetZoneOptions and SetZoneOptions use the same
        /// column OID, so a value read here can be written back unchanged.
        /// </summary>
        private string GetZoneOptions(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.2"+sensorZoneNumberFormatted);
            string zoneOptions = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                zoneOptions = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.2"+sensorZoneNumberFormatted);
            }
            return zoneOptions;
        }

        /// <summary>
        /// Builds a Set PDU with one variable, the zone-indexed OID and its value, and returns the
        /// client's bool? unchanged. Callers must handle null as well as false.
        /// </summary>
        private bool? SetZoneOptions(int sensorZoneNumber, string sensorZoneOptions)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.2"+sensorZoneNumberFormatted, sensorZoneOptions);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone string read of the options status column, which sits next to the options column
        /// and is indexed the same way.
        /// </summary>
        private string GetZoneOptionsStatus(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.3"+sensorZoneNumberFormatted);
            string zoneOptionsStatus = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                zoneOptionsStatus = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.3"+sensorZoneNumberFormatted);
            }
            return zoneOptionsStatus;
        }

        /// <summary>
        /// Per-zone integer read of the sample period.
        /// </summary>
        private int? GetZoneSamplePeriod(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.4"+sensorZoneNumberFormatted);
            int? sensorZoneSamplePeriod = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneSamplePeriod = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.4"+sensorZoneNumberFormatted);
            }
            return sensorZoneSamplePeriod;
        }

        /// <summary>
        /// Integer Set of the sample period. The int goes to AddVariable as given, with no range
        /// check in this method.
        /// </summary>
        private bool? SetZoneSamplePeriod(int sensorZoneNumber, int sensorZoneSamplePeriod)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.4"+sensorZoneNumberFormatted, sensorZoneSamplePeriod);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone string read of the zone label.
        /// </summary>
        private string GetZoneLabel(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.5"+sensorZoneNumberFormatted);
            string sensorZoneLabel = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneLabel = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.5"+sensorZoneNumberFormatted);
            }
            return sensorZoneLabel;
        }

        /// <summary>
        /// String Set of the zone label on the same OID as GetZoneLabel. The label is passed to
        /// AddVariable as given.
        /// </summary>
        private bool? SetZoneLabel(int sensorZoneNumber, string sensorZoneLabel)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.5"+sensorZoneNumberFormatted, sensorZoneLabel);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone string read of the AND-combined zones value.
        /// </summary>
        private string GetZoneBooleanAndZones(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.6"+sensorZoneNumberFormatted);
            string sensorZoneAndOperator = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneAndOperator = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.6"+sensorZoneNumberFormatted);
            }
            return sensorZoneAndOperator;
        }

        /// <summary>
        /// String Set on the same OID as GetZoneBooleanAndZones, returning the client's bool?
        /// unchanged.
        /// </summary>
        private bool? SetZoneBooleanAndZones(int sensorZoneNumber, string sensorZoneAndOperator)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.6"+sensorZoneNumberFormatted, sensorZoneAndOperator);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone string read of the OR-combined zones value.
        /// </summary>
        private string GetZoneBooleanOrZones(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.7"+sensorZoneNumberFormatted);
            string sensorZoneOrOperator = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneOrOperator = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.7"+sensorZoneNumberFormatted);
            }
            return sensorZoneOrOperator;
        }

        /// <summary>
        /// String Set on the same OID as GetZoneBooleanOrZones.
        /// </summary>
        private bool? SetZoneBooleanOrZones(int sensorZoneNumber, string sensorZoneOrOperator)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.7"+sensorZoneNumberFormatted, sensorZoneOrOperator);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the paired zone number.
        /// </summary>
        private int? GetPairedZone(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.8"+sensorZoneNumberFormatted);
            int? sensorZonePairedZone = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZonePairedZone = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.8"+sensorZoneNumberFormatted);
            }
            return sensorZonePairedZone;
        }

        /// <summary>
        /// Integer Set of the paired zone. The value is another zone's number, sent as given.
        /// </summary>
        private bool? SetPairedZone(int sensorZoneNumber, int sensorZonePairedZone)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.8"+sensorZoneNumberFormatted, sensorZonePairedZone);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone string read of the paired zone options.
        /// </summary>
        private string GetPairedZoneOptions(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.9"+sensorZoneNumberFormatted);
            string sensorZonePairedZoneOptions = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZonePairedZoneOptions = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.9"+sensorZoneNumberFormatted);
            }
            return sensorZonePairedZoneOptions;
        }

        /// <summary>
        /// String Set of the paired zone options on the getter's OID.
        /// </summary>
        private bool? SetPairedZoneOptions(int sensorZoneNumber, string sensorZonePairedZoneOptions)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.9"+sensorZoneNumberFormatted, sensorZonePairedZoneOptions);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the paired zone spacing.
        /// </summary>
        private int? GetPairedZoneSpacing(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.10"+sensorZoneNumberFormatted);
            int? sensorZonePairedZoneSpacing = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZonePairedZoneSpacing = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.10"+sensorZoneNumberFormatted);
            }
            return sensorZonePairedZoneSpacing;
        }

        /// <summary>
        /// Integer Set of the paired zone spacing. It returns the client's bool? result unchanged.
        /// </summary>
        private bool? SetPairedZoneSpacing(int sensorZoneNumber, int SensorZonePairedZoneSpacing)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.10"+sensorZoneNumberFormatted, SensorZonePairedZoneSpacing);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the speed correction factor, returned as the raw integer.
        /// </summary>
        private int? GetSpeedCorrectionFactor(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.11"+sensorZoneNumberFormatted);
            int? sensorZoneSpeedCorrectionFactor = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneSpeedCorrectionFactor = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.11"+sensorZoneNumberFormatted);
            }
            return sensorZoneSpeedCorrectionFactor;
        }

        /// <summary>
        /// Integer Set of the speed correction factor on the getter's OID.
        /// </summary>
        private bool? SetSpeedCorrectionFactor(int sensorZoneNumber, int sensorZoneSpeedCorrectionFactor)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.11"+sensorZoneNumberFormatted, sensorZoneSpeedCorrectionFactor);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the average vehicle length.
        /// </summary>
        private int? GetSensorZoneAverageVehicleLength(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.12"+sensorZoneNumberFormatted);
            int? sensorZoneAvgVehicleLength = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneAvgVehicleLength = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.12"+sensorZoneNumberFormatted);
            }
            return sensorZoneAvgVehicleLength;
        }

        /// <summary>
        /// Integer Set of the average vehicle length on the same OID as the getter.
        /// </summary>
        private bool? SetSensorZoneAverageVehicleLength(int sensorZoneNumber, int sensorZoneAvgVehicleLength)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.12"+sensorZoneNumberFormatted, sensorZoneAvgVehicleLength);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the zone length.
        /// </summary>
        private int? GetSensorZoneLength(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.13"+sensorZoneNumberFormatted);
            int? sensorZoneLength = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneLength = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.13"+sensorZoneNumberFormatted);
            }
            return sensorZoneLength;
        }

        /// <summary>
        /// Integer Set of the zone length, returning the client's bool? unchanged.
        /// </summary>
        private bool? SetSensorZoneLength(int sensorZoneNumber, int sensorZoneLength)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.13"+sensorZoneNumberFormatted, sensorZoneLength);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read from a different table branch than the zone settings above,
        /// indexed the same way by zone number.
        /// </summary>
        private int? GetSensorZoneLoopLayout(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.4"+sensorZoneNumberFormatted);
            int? sensorZoneLoopLayout = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneLoopLayout = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.1.1.4"+sensorZoneNumberFormatted);
            }
            return sensorZoneLoopLayout;
        }

        /// <summary>
        /// Integer Set of the loop layout on the getter's OID.
        /// </summary>
        private bool? SetSensorZoneLoopLayout(int sensorZoneNumber, int sensorZoneLoopLayout)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.4"+sensorZoneNumberFormatted, sensorZoneLoopLayout);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the sensitivity mode.
        /// </summary>
        private int? GetZoneSensitivityMode(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.1"+sensorZoneNumberFormatted);
            int? zoneSensitivityMode = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                zoneSensitivityMode = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.1.1.1"+sensorZoneNumberFormatted);
            }
            return zoneSensitivityMode;
        }

        /// <summary>
        /// Integer Set of the sensitivity mode.
        /// </summary>
        private bool? SetZoneSensitivityMode(int sensorZoneNumber, int zoneSensitivityMode)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.1"+sensorZoneNumberFormatted, zoneSensitivityMode);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone read of the sensitivity, returned as a string.
        /// </summary>
        private string GetZoneSensitivity(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.2"+sensorZoneNumberFormatted);
            string zoneSensitivity = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                zoneSensitivity = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.1.1.2"+sensorZoneNumberFormatted);
            }
            return zoneSensitivity;
        }

        /// <summary>
        /// Integer Set of the sensitivity on the same OID as GetZoneSensitivity.
        /// </summary>
        private bool? SetZoneSensitivity(int sensorZoneNumber, int zoneSensitivity)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.2"+sensorZoneNumberFormatted, zoneSensitivity);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone string read of the frequency range.
        /// </summary>
        private string GetSensorZoneFrequencyRange(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.3"+sensorZoneNumberFormatted);
            string zoneFrequencyRange = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                zoneFrequencyRange = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.1.1.3"+sensorZoneNumberFormatted);
            }
            return zoneFrequencyRange;
        }

        /// <summary>
        /// String Set of the frequency range on the getter's OID.
        /// </summary>
        private bool? SetSensorZoneFrequencyRange(int sensorZoneNumber, string zoneFrequencyRange)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.3"+sensorZoneNumberFormatted, zoneFrequencyRange);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the output mode, from the first column of the zone output
        /// table.
        /// </summary>
        private int? GetZoneOutputMode(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.1"+sensorZoneNumberFormatted);
            int? sensorZoneOutputMode = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneOutputMode = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.12.1.1"+sensorZoneNumberFormatted);
            }
            return sensorZoneOutputMode;
        }

        /// <summary>
        /// Integer Set of the output mode.
        /// </summary>
        private bool? SetZoneOutputMode(int sensorZoneNumber, int sensorZoneOutputMode)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.1"+sensorZoneNumberFormatted, sensorZoneOutputMode);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the maximum presence time.
        /// </summary>
        private int? GetOutputMaxPresenceTime(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.2"+sensorZoneNumberFormatted);
            int? sensorZoneMaxPresenceTime = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneMaxPresenceTime = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.12.1.2"+sensorZoneNumberFormatted);
            }
            return sensorZoneMaxPresenceTime;
        }

        /// <summary>
        /// Integer Set of the maximum presence time on the getter's OID.
        /// </summary>
        private bool? SetOutputMaxPresenceTime(int sensorZoneNumber, int sensorZoneMaxPresenceTime)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.2"+sensorZoneNumberFormatted, sensorZoneMaxPresenceTime);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the delay time. The delay mode and delay enables live in
        /// separate columns, read by GetOutputDelayMode and GetOutputDelayEnables.
        /// </summary>
        private int? GetOutputDelayTime(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.3"+sensorZoneNumberFormatted);
            int? sensorZoneOutputDelayTime = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneOutputDelayTime = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.12.1.3"+sensorZoneNumberFormatted);
            }
            return sensorZoneOutputDelayTime;
        }

        /// <summary>
        /// Integer Set of the delay time.
        /// </summary>
        private bool? SetOutputDelayTime(int sensorZoneNumber, int sensorZoneOutputDelayTime)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.3"+sensorZoneNumberFormatted, sensorZoneOutputDelayTime);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the extension time. Its mode and enables are read by
        /// GetOutputExtensionMode and GetOutputExtensionEnables.
        /// </summary>
        private int? GetOutputExtensionTime(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.6"+sensorZoneNumberFormatted);
            int? sensorZoneOutputExtendTime = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneOutputExtendTime = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.12.1.6"+sensorZoneNumberFormatted);
            }
            return sensorZoneOutputExtendTime;
        }

        /// <summary>
        /// Integer Set of the extension time.
        /// </summary>
        private bool? SetOutputExtensionTime(int sensorZoneNumber, int sensorZoneOutputExtendTime)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.6"+sensorZoneNumberFormatted, sensorZoneOutputExtendTime);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone read of the delay enables, returned as a string.
        /// </summary>
        private string GetOutputDelayEnables(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.5"+sensorZoneNumberFormatted);
            string sensorZoneOutputDelayEnables = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneOutputDelayEnables = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.12.1.5"+sensorZoneNumberFormatted);
            }
            return sensorZoneOutputDelayEnables;
        }

        /// <summary>
        /// String Set of the delay enables on the getter's OID.
        /// </summary>
        private bool? SetOutputDelayEnables(int sensorZoneNumber, string sensorZoneOutputDelayEnables)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.5"+sensorZoneNumberFormatted, sensorZoneOutputDelayEnables);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone read of the extension enables, returned as a string.
        /// </summary>
        private string GetOutputExtensionEnables(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.8"+sensorZoneNumberFormatted);
            string sensorZoneOutputExtendEnables = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneOutputExtendEnables = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.12.1.8"+sensorZoneNumberFormatted);
            }
            return sensorZoneOutputExtendEnables;
        }

        /// <summary>
        /// String Set of the extension enables.
        /// </summary>
        private bool? SetOutputExtensionEnables(int sensorZoneNumber, string sensorZoneOutputExtendEnables)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.8"+sensorZoneNumberFormatted, sensorZoneOutputExtendEnables);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the delay mode.
        /// </summary>
        private int? GetOutputDelayMode(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.4"+sensorZoneNumberFormatted);
            int? sensorZoneOutputDelayMode = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneOutputDelayMode = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.12.1.4"+sensorZoneNumberFormatted);
            }
            return sensorZoneOutputDelayMode;
        }

        /// <summary>
        /// Integer Set of the delay mode.
        /// </summary>
        private bool? SetOutputDelayMode(int sensorZoneNumber, int sensorZoneOutputDelayMode)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.4"+sensorZoneNumberFormatted, sensorZoneOutputDelayMode);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the extension mode.
        /// </summary>
        private int? GetOutputExtensionMode(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.7"+sensorZoneNumberFormatted);
            int? sensorZoneOutputExtendMode = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneOutputExtendMode = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.12.1.7"+sensorZoneNumberFormatted);
            }
            return sensorZoneOutputExtendMode;
        }

        /// <summary>
        /// Integer Set of the extension mode on the getter's OID.
        /// </summary>
        private bool? SetOutputExtensionMode(int sensorZoneNumber, int sensorZoneOutputExtendMode)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.7"+sensorZoneNumberFormatted, sensorZoneOutputExtendMode);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the output sequenced value.
        /// </summary>
        private int? GetZoneOutputSequenced(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.9" + sensorZoneNumberFormatted);
            int? sensorZoneOutputSequenced = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneOutputSequenced = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.12.1.9" + sensorZoneNumberFormatted);
            }
            return sensorZoneOutputSequenced;
        }

        /// <summary>
        /// Integer Set of the output sequenced value.
        /// </summary>
        private bool? SetZoneOutputSequenced(int sensorZoneNumber, int sensorZoneOutputSequenced)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.9"+sensorZoneNumberFormatted, sensorZoneOutputSequenced);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the no-activity fault time.
        /// </summary>
        private int? GetNoActivityFaultTime(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.15"+sensorZoneNumberFormatted);
            int? sensorZoneNoActivityFaultTime = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneNoActivityFaultTime = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.15"+sensorZoneNumberFormatted);
            }
            return sensorZoneNoActivityFaultTime;
        }

        /// <summary>
        /// Integer Set of the no-activity fault time.
        /// </summary>
        private bool? SetNoActivityFaultTime(int sensorZoneNumber, int sensorZoneNoActivityFaultTime)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.15"+sensorZoneNumberFormatted, sensorZoneNoActivityFaultTime);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the maximum presence fault time.
        /// </summary>
        private int? GetMaxPresenceFaultTime(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.16"+sensorZoneNumberFormatted);
            int? sensorZoneMaxPresenceFaultTime = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneMaxPresenceFaultTime = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.16"+sensorZoneNumberFormatted);
            }
            return sensorZoneMaxPresenceFaultTime;
        }

        /// <summary>
        /// Integer Set of the maximum presence fault time.
        /// </summary>
        private bool? SetMaxPresenceFaultTime(int sensorZoneNumber, int sensorZoneMaxPresenceFaultTime)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.16"+sensorZoneNumberFormatted, sensorZoneMaxPresenceFaultTime);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the erratic counts fault time.
        /// </summary>
        private int? GetErraticCountsFaultTime(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.17"+sensorZoneNumberFormatted);
            int? sensorZoneErraticCountsFaultTime = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneErraticCountsFaultTime = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.17"+sensorZoneNumberFormatted);
            }
            return sensorZoneErraticCountsFaultTime;
        }

        /// <summary>
        /// Integer Set of the erratic counts fault time.
        /// </summary>
        private bool? SetErraticCountsFaultTime(int sensorZoneNumber, int sensorZoneErraticCountsFaultTime)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.17"+sensorZoneNumberFormatted, sensorZoneErraticCountsFaultTime);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-zone integer read of the erratic counts threshold.
        /// </summary>
        private int? GetErraticCountsThreshold(int sensorZoneNumber)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.18"+sensorZoneNumberFormatted);
            int? sensorZoneErraticCountsThreshold = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                sensorZoneErraticCountsThreshold = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.5.1.18"+sensorZoneNumberFormatted);
            }
            return sensorZoneErraticCountsThreshold;
        }

        /// <summary>
        /// Integer Set of the erratic counts threshold on the getter's OID.
        /// </summary>
        private bool? SetErraticCountsThreshold(int sensorZoneNumber, int sensorZoneErraticCountsThreshold)
        {
            var sensorZoneNumberFormatted = $".{sensorZoneNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.18"+sensorZoneNumberFormatted, sensorZoneErraticCountsThreshold);
            return snmpClient.Set();
        }

        /// <summary>
        /// Device-level string read. The OID is a scalar ending in ".0", so no index is appended.
        /// </summary>
        private string GetExternalArmingInputs()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.11.0");
            string externalArmingInputs = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                externalArmingInputs = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.1.11.0");
            }
            return externalArmingInputs;
        }

        /// <summary>
        /// Scalar string Set of the external arming inputs, with no index, returning the client's
        /// bool? unchanged.
        /// </summary>
        private bool? SetExternalArmingInputs(string externalArmingInputs)
        {
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.11.0", externalArmingInputs);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-output integer read, indexed by output number rather than zone number, so output 4
        /// appends ".4".
        /// </summary>
        private int? GetOutputArmingMode(int outputNumber)
        {
            var outputIndexFormatted = $".{outputNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.2.1.7"+outputIndexFormatted);
            int? outputArmingMode = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                outputArmingMode = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.2.2.1.7"+outputIndexFormatted);
            }
            return outputArmingMode;
        }

        /// <summary>
        /// Per-output integer Set on the same OID as GetOutputArmingMode.
        /// </summary>
        private bool? SetOutputArmingMode(int outputNumber, int outputArmingMode)
        {
            var outputIndexFormatted = $".{outputNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.2.1.7"+outputIndexFormatted, outputArmingMode);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-output integer read of the zone number that the output is assigned to.
        /// </summary>
        private int? GetOutputSensorZone(int outputNumber)
        {
            var outputIndexFormatted = $".{outputNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.2.1.2"+outputIndexFormatted);
            int? outputSensorZoneNumber = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                outputSensorZoneNumber = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.2.2.1.2"+outputIndexFormatted);
            }
            return outputSensorZoneNumber;
        }

        /// <summary>
        /// Per-output integer Set. The value is a zone number, sent as given.
        /// </summary>
        private bool? SetOutputSensorZone(int outputNumber, int outputSensorZoneNumber)
        {
            var outputIndexFormatted = $".{outputNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.2.1.2"+outputIndexFormatted, outputSensorZoneNumber);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-output integer read of the failsafe mode.
        /// </summary>
        private int? GetOutputFailsafeMode(int outputNumber)
        {
            var outputIndexFormatted = $".{outputNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.2.1.3"+outputIndexFormatted);
            int? outputFailsafeMode = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                outputFailsafeMode = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.2.2.1.3"+outputIndexFormatted);
            }
            return outputFailsafeMode;
        }

        /// <summary>
        /// Per-output integer Set of the failsafe mode.
        /// </summary>
        private bool? SetOutputFailsafeMode(int outputNumber, int outputFailsafeMode)
        {
            var outputIndexFormatted = $".{outputNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.2.1.3"+outputIndexFormatted, outputFailsafeMode);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-output string read of the output label.
        /// </summary>
        private string GetOutputLabel(int outputNumber)
        {
            var outputIndexFormatted = $".{outputNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.2.1.5"+outputIndexFormatted);
            string outputLabel = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                outputLabel = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.2.2.1.5"+outputIndexFormatted);
            }
            return outputLabel;
        }

        /// <summary>
        /// Per-output string Set of the label. DetermineMaximumNumberOfCharactersForLabels reads
        /// the length that callers can check against.
        /// </summary>
        private bool? SetOutputLabel(int outputNumber, string outputLabel)
        {
            var outputIndexFormatted = $".{outputNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.2.1.5"+outputIndexFormatted, outputLabel);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-output string read of the arming enables.
        /// </summary>
        private string GetOutputArmingEnables(int outputNumber)
        {
            var outputIndexFormatted = $".{outputNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.2.1.6"+outputIndexFormatted);
            string outputArmingEnables = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                outputArmingEnables = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.2.2.1.6"+outputIndexFormatted);
            }
            return outputArmingEnables;
        }

        /// <summary>
        /// Per-output string Set of the arming enables on the getter's OID.
        /// </summary>
        private bool? SetOutputArmingEnables(int outputNumber, string outputArmingEnables)
        {
            var outputIndexFormatted = $".{outputNumber}";
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.2.1.6"+outputIndexFormatted, outputArmingEnables);
            return snmpClient.Set();
        }

        /// <summary>
        /// Per-output read of the output mode status, returned as a string.
        /// </summary>
        private string GetOutputModeStatus(int outputNumber)
        {
            var outputIndexFormatted = $".{outputNumber}";
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.2.2.1.4"+outputIndexFormatted);
            string outputModeStatus = null;
            Dictionary<string,object> getResult = snmpClient.Get();
            if (getResult != null)
            {
                outputModeStatus = getResult.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.2.2.1.4"+outputIndexFormatted);
            }
            return outputModeStatus;
        }


        /// <summary>
        /// Forwards disposal to the base class with the same disposing flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion
    }
}
