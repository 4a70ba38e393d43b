using Braroro.Elvovia.Libs.Serialization;
using Braroro.Elvovia.TC.Libs.Abstractions;
using Braroro.Elvovia.TC.Libs.Abstractions.ServiceHosting;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Libs.Abstractions.Util;
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Libs.StatusMap;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Tasks
{
    public abstract class TaskBase : HostedServiceBase
    {
        protected readonly IStatusMap statusMap;
        protected readonly ISnmpClientNtcip1209 snmpClient;
        protected readonly ITaskBaseConnectionParametersConfig taskBaseConnectionParameters;
        protected readonly IJsonSerializer jsonSerializer;

        protected ITimer timerStore;
        protected ITimer timerSend;

        public TaskBase(IStatusMap statusMap, ISnmpClientNtcip1209 snmpClient, ITaskBaseConnectionParametersConfig taskBaseConnectionParameters)
        {
            this.statusMap = statusMap ?? throw new ArgumentNullException(nameof(statusMap));
            this.snmpClient = snmpClient ?? throw new ArgumentNullException(nameof(snmpClient));
            this.taskBaseConnectionParameters = taskBaseConnectionParameters ?? throw new ArgumentNullException(nameof(taskBaseConnectionParameters));

        }

        public TaskBase(IStatusMap statusMap, ISnmpClientNtcip1209 snmpClient, ITaskBaseConnectionParametersConfig taskBaseConnectionParameters, IJsonSerializer jsonSerializer)
        {
            this.statusMap = statusMap ?? throw new ArgumentNullException(nameof(statusMap));
            this.snmpClient = snmpClient ?? throw new ArgumentNullException(nameof(snmpClient));
            this.taskBaseConnectionParameters = taskBaseConnectionParameters ?? throw new ArgumentNullException(nameof(taskBaseConnectionParameters));
            this.jsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));

        }

        /// <summary>
        /// Get all DetectionUnits with the parameter PROTOCOL_TYPE set to "NTCIP_1209"
        /// </summary>
        /// <returns>Returns a List with all Assets that match the condition</returns>
        protected List<Asset> GetNtcip1209DetectionUnits()
        {
            var searchParameter = new AssetParameter { Key = "PROTOCOL_TYPE", Value = "NTCIP_1209" };
            return statusMap.Asset.GetAll("DetectionUnit")
                                              .Where(x => x.Parameters.Any(a => a.Key == searchParameter.Key && a.Value != null && a.Value.ToString() == (string)searchParameter.Value))
                                              .ToList();
        }

        /// <summary>
        /// Given a list of DetectionUnits, gets all the Detectors associated with it.
        /// </summary>
        /// <param name="detectionUnits">List of DetectionUnits</param>
        /// <returns>Returns a Dict where the key is the DetectionUnit UID and the Value a List containing all the associated Detectors</returns>
        protected Dictionary<string, List<Asset>> GetNtcip1209Detectors(List<Asset> detectionUnits)
        {
            var returnDict = new Dictionary<string, List<Asset>>();

            var retrievedDetectors = statusMap.Asset.GetAll("TrafficDetector");

            foreach (var du in detectionUnits)
            {
                returnDict[du.Uid] = new List<Asset>(retrievedDetectors.Where(x => x.Parameters.Any(a => a.Key.ToLower() == "detectionunitid" && a.Value != null && a.Value.ToString() == du.Id.ToString())).ToList());
            }

            return returnDict;
        }


        /// <summary>
        /// Given a list of Assets, returns the dict of type <string, connection configuration>
        /// </summary>
        /// <param name="assets">List of Assets</param>
        /// <returns>Returns a Dict where the key is the Asset UID and the Value is a connection configuration</returns>
        protected Dictionary<string, ISnmpClientConfiguration> GetAssetsConnectionValue(IEnumerable<Asset> assets)
        {
            var returnDict = new Dictionary<string, ISnmpClientConfiguration>();
            var ip = taskBaseConnectionParameters.Address;
            var port = taskBaseConnectionParameters.Port;
            var community = taskBaseConnectionParameters.Community;

            foreach (var asset in assets)
            {
                // An asset without address or port can't be reached: it is left out.
                if (!asset.Parameters.Any(p => p.Key == ip && p.Value != null) || !asset.Parameters.Any(p => p.Key == port && p.Value != null))
                {
                    continue;
                }

                returnDict.Add(asset.Uid, new SnmpClientConfiguration()
                {
                    Host = asset.Parameters.FirstOrDefault(p => p.Key == ip).Value.ToString(),
                    Port = int.Parse(asset.Parameters.FirstOrDefault(p => p.Key == port).Value.ToString()),
                    Community = community,
                    Version = SnmpVersion.v1
                });

            }

            return returnDict;
        }

        /// <summary>
        /// Process the received time (UTC since Unix Epoch in seconds) using the systemInitializationTime given by the controller to return the correct time according to the controller
        /// </summary>
        /// <param name="clientConfiguration">Object containing Client Configuration</param>
        /// <param name="retrievedSeconds">Time in seconds that the controller retrieved when it was sent the command</param>
        /// <returns>Returns the corrected time as WARNING ELEMENT IS NULLABLE: needs to be checked before using</returns>
        protected DateTime? GetTimeFromTssInitialization(ISnmpClientConfiguration clientConfiguration, int retrievedSeconds)
        {
            var systemInitializationTime = GetControllerUTCTime(clientConfiguration);
            if (systemInitializationTime == -1)
            {
                return null;
            }

            return Clock.Now.AddSeconds(retrievedSeconds - systemInitializationTime);
        }

        /// <summary>
        /// Process the received time (UTC since Unix Epoch in seconds) to transform in a calendar time
        /// </summary>
        /// <param name="retrievedSeconds">Time in seconds that the controller retrieved when it was sent the command</param>
        /// <returns>Returns the corrected time</returns>
        protected DateTime GetTimeFromEpoch(int retrievedSeconds)
        {
            DateTime dateTime = DateTime.Parse("1970-01-01T00:00:00Z");
            dateTime = dateTime.ToUniversalTime(); //making sure is parsed as UTC
            return dateTime.AddSeconds(retrievedSeconds);
        }

        /// <summary>
        /// Checks if the asset has the TimeStamp widely supported by the controller. Also serves as a connection test
        /// </summary>
        /// <param name="clientConfiguration">The asset client configuration</param>
        /// <returns>Returns whether the asset supports TimeClock</returns>
        protected bool TimeAvailable(ISnmpClientConfiguration clientConfiguration)
        {
            snmpClient.SetConfig(clientConfiguration);
            snmpClient.CreateRequest();
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.6.0");

            dynamic retrievedValue = 0;
            Dictionary<string, object> resultFromTssTimeAvailable = snmpClient.Get();

            //Get response value from oid and return accordingly
            if (resultFromTssTimeAvailable == null)
            {
                return false;
            }
            resultFromTssTimeAvailable.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.6.0", out retrievedValue);

            if (retrievedValue == null || (int)retrievedValue != 1) //1 true
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Retrieves the systemInitializationTime given by the controller
        /// </summary>
        /// <param name="clientConfiguration">The asset client configuration</param>
        private int GetControllerUTCTime(ISnmpClientConfiguration clientConfiguration)
        {
            snmpClient.SetConfig(clientConfiguration);
            snmpClient.CreateRequest();
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.3.6");
            snmpClient.AddVariable("1.3.6.1.4.1.1206.4.2.6.3.5");

            dynamic retrievedValue = 0;
            dynamic retrievedInitialization = 0;
            Dictionary<string, object> result = snmpClient.Get();

            //Get value
            if (result == null || result.Count != 2) //Expects 2 OID results
            {
                return -1;
            }
            result.TryGetValue("1.3.6.1.4.1.1206.4.2.6.3.6", out retrievedValue);
            result.TryGetValue("1.3.6.1.4.1.1206.4.2.6.3.5", out retrievedInitialization);

            return retrievedValue + retrievedInitialization;
        }

    }
}
