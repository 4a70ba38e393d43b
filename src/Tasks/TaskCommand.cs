/*
 * Turns incoming broker messages into device commands and makes sure their responses reach the
 * outgoing queue even when the broker will not take them. ExecuteAsync connects the broker, starts
 * a store timer and a resend timer, and subscribes to the incoming queue; every received message
 * goes to StartTaskCommand. A response that fails to send is added to an in-memory list. The store
 * timer copies that list into the database, and the resend timer reads the stored rows back, sends
 * them, and deletes the rows once the broker accepts them. The private Get and Set helpers each
 * build one SNMP request on the shared snmpClient for a camera, image or controller clock value.
 */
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
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Tasks
{
    /// <summary>
    /// This class is responsible for managing the execution of tasks requested by the messages received
    /// </summary>
    public partial class TaskCommand : ResponseTask
    {
        #region Properties

        /// <summary>
        /// Used both for the live subscription and for every send, including resends of rows loaded
        /// from the database.
        /// </summary>
        private readonly IMessageBroker messageBroker;

        /// <summary>
        /// Supplies the Enabled switch, the incoming and outgoing queue names and the two timer
        /// intervals.
        /// </summary>
        private readonly ITaskCommandConfiguration config;

        private readonly ICommandResponseDbRepository commandResponseDbRepository;

        /// <summary>
        /// The configured RecoveryTimerInterval scaled by 1000 in the constructor; it is the period
        /// passed to TimerFactory for the resend timer.
        /// </summary>
        private readonly int recoveryTimerInterval;

        /// <summary>
        /// The configured StoreTimerInterval scaled by 1000 in the constructor; it is the period
        /// passed to TimerFactory for the store timer.
        /// </summary>
        private readonly int storeTimerInterval;

        /// <summary>
        /// Taken with Monitor.TryEnter by TryToSend, so a resend tick that fires while an earlier
        /// one is still running skips instead of sending the same rows twice; it also guards
        /// commandResponseToStore, which the broker thread fills while the store timer empties it.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Responses that failed to send, filled by SendOrStoreCommandResponse and read by
        /// StoreCommandResponse, which empties it once they are written to the database.
        /// </summary>
        private List<CommandResponse> commandResponseToStore = new List<CommandResponse>();

        #endregion

        #region Constructors

        /// <summary>
        /// A null broker, config or repository throws ArgumentNullException here; the intervals are
        /// read once, so a later configuration change does not alter the timer periods.
        /// </summary>
        public TaskCommand(
            IMessageBroker messageBroker,
            IStatusMap statusMap,
            ISnmpClientNtcip1209 snmpClient,
            ITaskCommandConfiguration config,
            ICommandResponseDbRepository repository,
            ITaskBaseConnectionParametersConfig taskBaseConnectionParameters) : base(statusMap, snmpClient, taskBaseConnectionParameters)
        {
            this.messageBroker = messageBroker ?? throw new ArgumentNullException(nameof(messageBroker));
            this.config = config ?? throw new ArgumentNullException(nameof(config));
            commandResponseDbRepository = repository ?? throw new ArgumentNullException(nameof(repository));
            // Example: a RecoveryTimerInterval of 30 becomes 30000.
            recoveryTimerInterval = config.RecoveryTimerInterval * 1000;
            storeTimerInterval = config.StoreTimerInterval * 1000;
        }

        #endregion

        #region Methods

        /// <summary>
        /// This method is called when any message is received
        /// </summary>
        /// <param name="sender">Object that sent the message</param>
        /// <param name="e">Event data</param>
        private void MessageBrokerMessageReceived(object sender, MessageEventArgs e)
        {
            // No filtering happens here; every message the broker raises is passed to
            // StartTaskCommand.
            StartTaskCommand(e.Message);
        }

        /// <summary>
        /// This method connects the instance to the messageBroker.
        /// </summary>
        private void SetupMessageBroker()
        {
            // Called before InitializeTimers in ExecuteAsync, so the connection attempt comes
            // before any timer is started.
            messageBroker.Connect();
        }

        /// <summary>
        /// This method is the responsible for create and start the timers used on the task.
        /// </summary>
        private void InitializeTimers()
        {
            // The store timer is started before the resend timer, but the two run independently; a
            // failed response only reaches the resend path after a store tick has written it to
            // the database.
            timerStore = TimerFactory.CreateInstance(StoreCommandResponse, storeTimerInterval, "StoreCommandResponse");
            timerStore.Start();

            // Resends whatever the database holds on each tick; TryToSend guards itself against
            // overlapping ticks.
            timerSend = TimerFactory.CreateInstance(TryToSend, recoveryTimerInterval, "RecoveryCommandResponse");
            timerSend.Start();
        }

        /// <summary>
        /// This method send the collection to the broker if able otherwise save into the DB to send later. 
        /// </summary>
        /// <param name="commandResponseCollection"></param>
        private void SendOrStoreCommandResponse(CommandResponseCollection commandResponseCollection)
        {
            // An empty collection is neither sent nor stored.
            if (commandResponseCollection.Items.Count > 0)
            {
                Logger.Info("Sending assets on " + config.OutcomingQueue + " queue.");

                try
                {
                    //Send collection
                    if (!messageBroker.Send(config.OutcomingQueue, commandResponseCollection))
                    {
                        //Store to send later
                        Logger.Info("Error sending assets. Storing for future send.");
                        // A false return from Send means the broker did not take the collection;
                        // its items are kept for the store timer rather than retried here.
                        lock (locker)
                        {
                            commandResponseToStore.AddRange(commandResponseCollection.Items);
                        }
                    }
                }
                catch (Exception e)
                {
                    //Store to send later
                    Logger.Info("Error sending command response. Storing for future send. Reason:");
                    // An exception is handled the same way as a false return, so the caller never
                    // sees a send failure; only the stack trace is logged here.
                    Logger.Error(e.StackTrace ?? "");
                    lock (locker)
                    {
                        commandResponseToStore.AddRange(commandResponseCollection.Items);
                    }
                }
            }
        }

        /// <summary>
        /// This method stores the CommandResponse collection in Db every time
        /// the timer elapses, serializing the parameter values of every element,
        /// and empties the collection.
        /// </summary>
        private void StoreCommandResponse(object sender)
        {
            // Runs on every store tick over the in-memory list, which is emptied afterwards so
            // that no response is written twice.
            Logger.Info("Saving Command Response into DB.");
            lock (locker)
            {
                foreach (CommandResponse commandResponse in commandResponseToStore)
                {
                    List<CommandResponseParameterDb> parameters = new List<CommandResponseParameterDb>();

                    foreach (Parameter parameter in commandResponse.Parameters)
                    {
                        // Values are serialized to strings with ObjectSerializer;
                        // LoadStoredCommandResponseForResend reverses this with Deserialize, so
                        // both sides must use the same format.
                        parameters.Add(new CommandResponseParameterDb { Key = parameter.Key, Value = ObjectSerializer.Serialize(parameter.Value) });
                    }

                    // Rows are tagged with SourceTask.TaskCommand so the load step can pick out
                    // this task's rows from the repository.
                    commandResponseDbRepository.Create(new CommandResponseDb
                    {
                        Uid = commandResponse.UId,
                        Message = commandResponse.Message,
                        ResponseStatusType = commandResponse.Status,
                        SourceTask = SourceTask.TaskCommand,
                        Parameters = parameters
                    });
                }
                commandResponseToStore.Clear();
            }
        }

        /// <summary>
        /// This method loads the collection stored into Db
        /// </summary>
        private CommandResponseCollection LoadStoredCommandResponseForResend()
        {
            // Items starts as an empty list, so callers can read Count even when nothing is
            // stored.
            CommandResponseCollection commandResponseCollection = new CommandResponseCollection
            {
                Items = new List<CommandResponse>()
            };

            // Only rows tagged SourceTask.TaskCommand are rebuilt; ToList runs the query before
            // the loop starts.
            foreach (CommandResponseDb commandResponseDb in commandResponseDbRepository.GetAll().Where(a => a.SourceTask == SourceTask.TaskCommand).ToList())
            {
                List<Parameter> parameters = new List<Parameter>();

                foreach (CommandResponseParameterDb parameterDb in commandResponseDb.Parameters)
                {
                    // Reverses the serialization done in StoreCommandResponse, turning each stored
                    // string back into an object value.
                    parameters.Add(new Parameter { Key = parameterDb.Key, Value = ObjectSerializer.Deserialize(parameterDb.Value) });
                }

                // Uid, message and status are copied back one to one, so a resent response carries
                // the same Uid it had when it was first stored.
                CommandResponse commandResponse = new CommandResponse
                {
                    UId = commandResponseDb.Uid,
                    Message = commandResponseDb.Message,
                    Status = commandResponseDb.ResponseStatusType,
                    Parameters = parameters
                };

                commandResponseCollection.Items.Add(commandResponse);
            }

            return commandResponseCollection;
        }

        /// <summary>
        /// This method is called when the timer elapses, trying to send the list of commandResponse DB 
        /// and setting the locker variable to only send the information once.
        /// </summary>
        private void TryToSend(object sender)
        {
            // TryEnter returns at once instead of waiting, so a tick that overlaps a running
            // resend is dropped and the next tick tries again.
            if (!Monitor.TryEnter(locker))
            {
                return;
            }

            try
            {
                // Reads from the database only; responses still waiting in commandResponseToStore
                // are not resent until a store tick has written them.
                CommandResponseCollection commandResponseCollection = LoadStoredCommandResponseForResend();

                // With nothing stored there is nothing to send; the finally block still releases
                // the lock on this early return.
                if (commandResponseCollection.Items.Count == 0)
                {
                    return;
                }

                Logger.Info("Trying to send stored Command Response.");

                //Send collection
                if (messageBroker.Send(config.OutcomingQueue, commandResponseCollection))
                {
                    // Rows are deleted only after Send returns true; on false they stay and the
                    // next tick sends them again.
                    Logger.Info("Command Response stored send. Deleting from DB.");
                    commandResponseDbRepository.Delete(commandResponseDbRepository.GetAll().Where(a => a.SourceTask == SourceTask.TaskCommand).ToList());
                }
            }
            catch (Exception e)
            {
                // A failure while loading, sending or deleting is logged and swallowed, so the
                // timer keeps firing and any rows left in the database are retried on the next
                // tick.
                Logger.Log(e, nameof(TryToSend), base.GetType().Name);
            }
            finally
            {
                // Released in finally so that neither an exception nor the early return can leave
                // the lock held, which would make every later tick skip.
                Monitor.Exit(locker);
            }
        }

        /// <summary>
        /// This method is called when an instance of this class is executed by calling the StartAsync method of the parent class.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected override Task ExecuteAsync(CancellationToken cancellationToken)
        {
            // When the task is disabled, nothing is connected, no timer starts and no queue is
            // subscribed.
            if (!config.Enabled)
            {
                return Task.CompletedTask;
            }

            try
            {
                // The connection and the timers are set up before subscribing, so the send and
                // store paths are ready when the first message arrives.
                SetupMessageBroker();
                InitializeTimers();

                if (messageBroker != null)
                {
                    // GetType().Name gives the runtime type's name, so a derived class name would
                    // appear here instead of TaskCommand.
                    messageBroker.Name = GetType().Name;
                    messageBroker.MessageReceived += MessageBrokerMessageReceived;
                    // With no incoming queue configured, the handler is attached but nothing is
                    // subscribed, so no commands arrive, while the timers still run.
                    if (!string.IsNullOrEmpty(config.IncomingQueue))
                    {
                        messageBroker.Subscribe(config.IncomingQueue);
                    }
                }
            }
            catch (Exception e)
            {
                // Any startup failure is logged by its message only, and the method still returns
                // a completed task.
                Logger.Error(e.Message ?? "");
            }

            return Task.CompletedTask;
        }





        /// <summary>
        /// Disable detection operation
        /// </summary>
        /// <param name="cameraNumber"></param>
        /// <param name="cameraDetectionState"></param>
        /// <returns></returns>
        private bool? SetDisableDetection(int cameraNumber, int cameraDetectionState)
        {
            // Builds the table index suffix for one camera: camera 3 gives ".3", which is appended
            // to the column OID to address that camera's row.
            string indexOID = string.Format(".{0}", cameraNumber);

            // Every helper keeps the same order on the shared snmpClient: CreatePdu, then
            // AddVariable for each object, then Set or Get.
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.2.1.4" + indexOID, cameraDetectionState);
            // The client's bool? result is returned unchanged, so callers must handle null as well
            // as true and false.
            return snmpClient.Set();
        }

        /// <summary>
        /// Get Disable Detection
        /// </summary>
        /// <param name="cameraNumber"></param>
        /// <returns></returns>
        private int? GetDisableDetection(int cameraNumber)
        {
            string indexOID = string.Format(".{0}", cameraNumber);

            snmpClient.CreatePdu(PduType.Get);
            // The OID sent is the column OID plus the camera suffix, for example the column OID
            // followed by ".3" for camera 3.
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.2.1.4" + indexOID);
            var variables = snmpClient.Get();
            // When Get returns no variables, the helper returns null instead of reading a value.
            if (variables == null)
            {
                return null;
            }
            // The result is looked up by the same OID, with the ".{cameraNumber}" suffix that was
            // added to the request.
            return variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.5.2.1.4" + indexOID, null);
        }

        /// <summary>
        /// Get Baseline Image Status
        /// </summary>
        /// <param name="cameraNumber"></param>
        /// <returns></returns>
        private int? GetBaselineImageStatus(int cameraNumber)
        {
            string indexOID = string.Format(".{0}", cameraNumber);

            snmpClient.CreatePdu(PduType.Get);
            // Same per-camera pattern as GetDisableDetection: the index suffix goes on the
            // request and on the lookup below.
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.2.1.6" + indexOID);
            var variables = snmpClient.Get();
            if (variables == null)
            {
                return null;
            }
            // Null here means either no reply at all or no value under the requested key.
            return variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.5.2.1.6" + indexOID, null);
        }

        /// <summary>
        /// Get Camera Image Formats Supported
        /// </summary>
        /// <param name="cameraNumber"></param>
        /// <returns></returns>
        private string GetCameraImageFormatsSupported(int cameraNumber)
        {
            string indexOID = string.Format(".{0}", cameraNumber);

            // This is the only per-camera read here that returns a string rather than an int.
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.2.1.8" + indexOID);
            var variables = snmpClient.Get();
            if (variables == null)
            {
                return null;
            }
            // The lookup key again carries the camera suffix used in the request.
            return variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.5.2.1.8" + indexOID, null);
        }

        /// <summary>
        /// Get Camera Name Label
        /// </summary>
        /// <param name="cameraNumber"></param>
        /// <returns></returns>
        private string GetCameraNameLabel(int cameraNumber)
        {
            string indexOID = string.Format(".{0}", cameraNumber);

            // Reads the same column and index that SetCameraNameLabel writes.
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.2.1.2" + indexOID);
            var variables = snmpClient.Get();
            if (variables == null)
            {
                return null;
            }
            return variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.5.2.1.2" + indexOID, null);
        }

        /// <summary>
        /// Set Camera Name Label
        /// </summary>
        /// <param name="cameraNumber"></param>
        /// <param name="cameraNameLabel"></param>
        /// <returns></returns>
        private bool? SetCameraNameLabel(int cameraNumber, string cameraNameLabel)
        {
            string indexOID = string.Format(".{0}", cameraNumber);

            // Writes the column that GetCameraNameLabel reads, at the same index suffix.
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.2.1.2" + indexOID, cameraNameLabel);
            return snmpClient.Set();
        }

        /// <summary>
        /// Get Maximum Camera Count
        /// </summary>
        private int? GetMaximumCameraCount()
        {
            // A scalar object is addressed with the trailing .0 instance, so no camera index is
            // added and the lookup key is exactly the OID requested.
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.1.0");
            var variables = snmpClient.Get();
            if (variables == null)
            {
                return null;
            }
            return variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.5.1.0", null);
        }

        /// <summary>
        /// Set Image Zone Number
        /// </summary>
        /// <param name="imageZoneNumber"></param>
        /// <returns></returns>
        private bool? SetImageZoneNumber(int imageZoneNumber)
        {
            // Set and Get for the image zone use the same scalar OID, as do the image type,
            // overlay, quality and format pairs below.
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.3.0", imageZoneNumber);
            return snmpClient.Set();
        }

        /// <summary>
        /// Get Control Global Image Zone
        /// </summary>
        private int? GetImageZoneNumber()
        {
            // Reads back the scalar written by SetImageZoneNumber.
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.3.0");
            var variables = snmpClient.Get();
            if (variables == null)
            {
                return null;
            }
            return variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.5.3.0", null);
        }

        /// <summary>
        /// Set Control Global Image Type
        /// </summary>
        /// <param name="imageType"></param>
        /// <returns></returns>
        private bool? SetImageType(int imageType)
        {
            // Global image setting with no camera index; it is written as a single scalar.
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.4.0", imageType);
            return snmpClient.Set();
        }

        /// <summary>
        /// Get Control Global Image Type
        /// </summary>
        private int? GetImageType()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.4.0");
            var variables = snmpClient.Get();
            if (variables == null)
            {
                return null;
            }
            return variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.5.4.0", null);
        }

        /// <summary>
        /// Set Control Global Image Overlay
        /// </summary>
        /// <param name="imageOverlayType"></param>
        /// <returns></returns>
        private bool? SetImageOverlayType(int imageOverlayType)
        {
            // Uses the same scalar OID that GetImageOverlayType reads.
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.5.0", imageOverlayType);
            return snmpClient.Set();
        }

        /// <summary>
        /// Get Control Global Image Overlay
        /// </summary>
        private int? GetImageOverlayType()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.5.0");
            var variables = snmpClient.Get();
            if (variables == null)
            {
                return null;
            }
            return variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.5.5.0", null);
        }

        /// <summary>
        /// Set Control Global Image Quality
        /// </summary>
        /// <param name="imageQuality"></param>
        /// <returns></returns>
        private bool? SetImageQuality(int imageQuality)
        {
            // Quality is written with the same scalar form as the other global image settings.
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.7.0", imageQuality);
            return snmpClient.Set();
        }

        /// <summary>
        /// Get Control Global Image Quality
        /// </summary>
        private int? GetImageQuality()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.7.0");
            var variables = snmpClient.Get();
            if (variables == null)
            {
                return null;
            }
            return variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.5.7.0", null);
        }

        /// <summary>
        /// Set Control Global Image Format
        /// </summary>
        /// <param name="imageFormat"></param>
        /// <returns></returns>
        private bool? SetCameraImageFormat(int imageFormat)
        {
            // The format set here is a single global scalar, separate from the per-camera list
            // that GetCameraImageFormatsSupported reads.
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.6.0", imageFormat);
            return snmpClient.Set();
        }

        /// <summary>
        /// Get Control Global Image Format
        /// </summary>
        private int? GetCameraImageFormat()
        {
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.5.6.0");
            var variables = snmpClient.Get();
            if (variables == null)
            {
                return null;
            }
            return variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.5.6.0", null);
        }

        /// <summary>
        /// Set Date and Time
        /// </summary>
        /// <param name="globalTime"></param>
        /// <param name="controllerStandardTimeZone"></param>
        /// <param name="controllerLocalTime"></param>
        /// <returns></returns>
        private bool? SetDateAndTime(int globalTime, int controllerStandardTimeZone, int controllerLocalTime)
        {
            // All three clock values go into one request, so they are written by a single Set
            // rather than by three separate ones.
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.3.1", globalTime);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.3.5", controllerStandardTimeZone);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.3.6", controllerLocalTime);
            return snmpClient.Set();
        }

        /// <summary>
        /// Get Date and Time
        /// </summary>
        private Dictionary<string, int> GetDateAndTime()
        {
            // Requests all three clock values in one Get, so they come from the same reply.
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.3.1");
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.3.5");
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.3.6");
            var variables = snmpClient.Get();
            // The result is keyed by the fixed names globalTime, controllerStandardTimeZone and
            // controllerLocalTime rather than by OID.
            Dictionary<string, int> dateAndTime = new Dictionary<string, int>();

            if (variables != null)
            {
                int globalTime = variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.6.3.1", null);
                int controllerStandardTimeZone = variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.6.3.5", null);
                int controllerLocalTime = variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.6.3.6", null);

                dateAndTime.Add("globalTime", globalTime);
                dateAndTime.Add("controllerStandardTimeZone", controllerStandardTimeZone);
                dateAndTime.Add("controllerLocalTime", controllerLocalTime);
            }
            else
            {
                // When there is no reply, the method returns null rather than an empty dictionary,
                // so a failed read can be told apart from a result.
                return null;
            }

            return dateAndTime;
        }

        /// <summary>
        /// Set Daylight Saving Time
        /// </summary>
        /// <param name="globalDaylightSaving"></param>
        /// <returns></returns>
        private bool? SetDaylightSavingTimeMode(int globalDaylightSaving)
        {
            // Daylight saving is written alone, apart from the three-value request in
            // SetDateAndTime.
            snmpClient.CreatePdu(PduType.Set);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.3.2", globalDaylightSaving);
            return snmpClient.Set();
        }

        /// <summary>
        /// Get Daylight Saving Time
        /// </summary>
        private int? GetDaylightSavingTimeMode()
        {
            // Reads back the single value written by SetDaylightSavingTimeMode.
            snmpClient.CreatePdu(PduType.Get);
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.3.2");
            var variables = snmpClient.Get();
            if (variables == null)
            {
                return null;
            }
            return variables.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.6.3.2", null);
        }

        #endregion

        #region Disposables

        protected override void Dispose(bool disposing)
        {
            // Does no cleanup of its own and leaves disposal entirely to the base class.
            base.Dispose(disposing);
        }

        #endregion
    }
}
