using System.Collections.Generic;
using System;
using System.Linq;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    public partial class SnmpClientExtension : SnmpClient, ISnmpClientNtcip1209
    {
        /// <summary>
        /// Set the parameter BUILD_IMAGE -- Indicate the a new image should be built with the next detection cycle
        /// </summary>
        /// <param name="sensorZoneNumber"></param>
        /// <returns></returns>
        public int? SetTheBuildImageParameter(int sensorZoneNumber, ImageData values)
        {
            CreateRequest();
            int? returnValue = 0;
            // Get the value of the image parameter
            CreatePdu(PduType.Get);
            AddVariable("1.3.6.1.4.1.1206.4.2.4.1.7.0");
            var imageBuildInProgressState = Get();
            if (imageBuildInProgressState != null )
            {
                // Check if the image is being built
                object octet = null;
                imageBuildInProgressState.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.7.0", out octet);
                int? value = (dynamic)octet;
                var oidString = $".{sensorZoneNumber}";

                if (value == (int?)ImageBuildState.Image_Building_In_Process)
                {
                    CreatePdu(PduType.Set);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.5.3.0{oidString}", values.ImageZoneNumber);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.5.4.0{oidString}", values.ImageType);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.5.5.0{oidString}", values.ImageOverlayType);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.5.6.0{oidString}", values.ImageFormat);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.5.7.0{oidString}", values.ImageQuality);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.5.8.0", (int)ImageBuildAction.Begin_Image_Build);

                    var setResult = Set();
                    if (setResult != true)
                    {
                        return null;
                    }
                }
                var keepPolling = true;
                while (keepPolling)
                {
                    // check the ImageBuildState
                    CreatePdu(PduType.Get);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.5.9.0{oidString}");
                    var imageState = Get();
                    if (imageState != null)
                    {
                        if (imageState.TryGetValue($"1.3.6.1.4.1.1206.4.2.4.5.9.0{oidString}", out octet))
                        {
                            returnValue = (dynamic)octet;
                            if (returnValue == (int?)ImageBuildState.Image_Successfully_Built ||
                                returnValue == (int?)ImageBuildState.Image_Failed_to_Build)
                            {
                                CreatePdu(PduType.Set);
                                AddVariable("1.3.6.1.4.1.1206.4.2.4.5.8.0", (int)ImageBuildAction.Cancel_Build_In_Progress);
                                var nextSet = Set();
                                if (nextSet != true)
                                {
                                    return null;
                                }
                            }
                            else if (returnValue == (int?)ImageBuildState.Image_Building_In_Process)
                            {
                                keepPolling = false;
                            }
                            else
                            {
                                keepPolling = false;
                            }
                        }
                        else
                        {
                            // for some reason we can't find the value for the oid
                            keepPolling = false;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                returnValue = null;
            }

            return returnValue;
        }

        /// <summary>
        /// Cancels the Image build currently in progress
        /// </summary>
        /// <param name="sensorZoneNumber"></param>
        /// <returns></returns>
        public bool? SetCancelBuildInProgress(int sensorZoneNumber)
        {
            CreateRequest();
            // Get the value of the image parameter
            bool? returnValue = null;
            CreatePdu(PduType.Get);
            AddVariable("1.3.6.1.4.1.1206.4.2.4.1.7.0");
            AddVariable($"1.3.6.1.4.1.1206.4.2.4.5.9.0.{sensorZoneNumber}");
            var imageStates = Get();
            if (imageStates != null)
            {
                // Check if the image is being built
                object octet = null;
                imageStates.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.7.0", out octet);
                int? imageBuildInProgress = (dynamic)octet;
                imageStates.TryGetValue($"1.3.6.1.4.1.1206.4.2.4.5.9.0.{sensorZoneNumber}", out octet);
                int? imageBuildState = (dynamic)octet;

                if (imageBuildInProgress == (int?)ImageBuildState.Image_Building_In_Process &&
                    (imageBuildState == (int?)ImageBuildState.Image_Successfully_Built || imageBuildState == (int?)ImageBuildState.Image_Failed_to_Build))
                {
                    CreatePdu(PduType.Set);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.5.8.0", (int)ImageBuildAction.Cancel_Build_In_Progress);

                    returnValue = Set();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the max sensor zone by getting the value of the row status of the SensorImageSubSystem table
        /// </summary>
        /// <returns></returns>
        public int? GetMaxSensorZone()
        {
            CreateRequest();
            int? returnValue = 0;

            CreatePdu(PduType.Get);
            AddVariable("1.3.6.1.4.1.1206.4.2.4.1.4.0");
            var stateResult = Get();
            object octet = null;
            if (stateResult != null)
            {
                if (stateResult.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.4.0", out octet))
                {
                    returnValue = (dynamic)octet;
                }
            }
            else
            {
                returnValue = null;
            }
            return returnValue;
        }

        /// <summary>
        /// Ask's MCC what is the largest sensor zone number that it can support
        /// Then, it goes to every sensor zone number up until the max sensor zone number, 
        /// to check if the row status is available. 
        /// Only adds the number to the list, if the row status is available, allowing us to find all available sensor zone numbers
        /// </summary>
        /// <returns></returns>
        public List<int> GetAllSensorZones()
        {
            CreateRequest();
            var sensorZones = new List<int>();
            var maxSensorZone = GetMaxSensorZone();
            if (maxSensorZone == null)
            {
                return null;
            }
            // go from 1 - maxSensorZone and mark which ones are available
            for (var i = 1; i <= maxSensorZone; i++)
            {
                CreatePdu(PduType.Get);
                AddVariable($"1.3.6.1.4.1.1206.4.2.4.1.5.1.1.{i}");
                var stateResult = Get();
                if (stateResult != null && stateResult.TryGetValue($"1.3.6.1.4.1.1206.4.2.4.1.5.1.1.{i}", out var zoneNumber))
                {
                    sensorZones.Add((int)(dynamic)zoneNumber);
                }
            }
            if (sensorZones.Count != maxSensorZone)
            {
                return null;
            }
            return sensorZones;
        }

        /// <summary>
        /// Go to the oid and walk till we get the last index
        /// That index should correspond to the sensor zone number
        /// </summary>
        /// <param name="initialOid"></param>
        /// <returns></returns>
        public List<int> GetKeysFromAParticularOid(string initialOid)
        {
            var awaitMoreEntries = true;
            var oidEnd = string.Empty;
            var keysFound = new List<int>();
            CreateRequest();
            do
            {
                // Get the last entry 
                CreatePdu(PduType.GetNext);
                AddVariable($"{initialOid}{oidEnd}");
                var value = GetNext();
                if (value == null)
                {
                    keysFound = null;
                    break;
                }

                // check if the last entry, is still in our oid domain
                if (value.Keys.FirstOrDefault().Contains(initialOid))
                {
                    // add the index to the list
                    int index = (dynamic)value.Values.FirstOrDefault();
                    keysFound.Add(index);
                    oidEnd = $".{index}";
                }
                else
                {
                    // we are done, there are no larger values in this oid domain
                    awaitMoreEntries = false;
                }
            } while (awaitMoreEntries);

            return keysFound;
        }

        /// <summary>
        /// Finds if an oid is less than an oid of a threshold
        /// </summary>
        /// <param name="valueToCheck"></param>
        /// <param name="oidThresholdValue"></param>
        /// <returns></returns>
        private bool IsLessThanOrEqual(int valueToCheck, string oidThresholdValue)
        {
            bool returnValue = false;
            CreatePdu(PduType.Get);
            AddVariable(oidThresholdValue);
            var circuitRowStatusThreshold = Get();
            object octet = null;
            if (circuitRowStatusThreshold.TryGetValue(oidThresholdValue, out octet))
            {
                int thresholdValue = (dynamic)octet;
                returnValue = valueToCheck <= thresholdValue;
            }
            return returnValue;
        }
    }
}
