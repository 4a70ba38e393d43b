using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using System.Collections.Generic;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels;
using Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet;
using System.Linq;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    /// <summary>
    /// Contains extended variants of snmp client methods.
    /// </summary>
    public partial class SnmpClientExtension : SnmpClient, ISnmpClientNtcip1209
    {
        /// <summary>
        /// This method retrieves conformant most recent data
        /// sample for a sensor's zone numbers.
        /// </summary>
        /// <param name="sensorZoneNumbers">Sensor zone numbers.<see cref="int"/>
        /// </param>
        /// <returns>Returns did data collection entry.<see cref="List{DataCollectionEntry}"/>
        /// </returns>
        public List<DataCollectionEntry> RetrieveConformantMostRecentDataSampleForASensorZone(int[] sensorZoneNumbers)
        {
            //Create snmp request
            CreateRequest();

            //create data collection entry list
            var datalist = new List<DataCollectionEntry>();

            //iterate over sensor zone number array
            foreach (var number in sensorZoneNumbers)
            {
                //check if sensor zone numbers fit into snmp request
                if (IsLessThanOrEqual(number, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
                {
                    //set zoneIndex to sensor zone number
                    string zoneIndex = string.Format(".{0}", number);

                    //create snmp request
                    CreatePdu(PduType.Get);

                    //set oids like volumeData, percentOccupancy, speedData, zoneStatus
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.3.1.1.1" + zoneIndex);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.3.1.1.2" + zoneIndex);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.3.1.1.3" + zoneIndex);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.3.1.1.4" + zoneIndex);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.3.1.1.5" + zoneIndex);

                    //get requested data from snmp sample
                    var requestedData = Get();

                    //create data collection entry if data not empty
                    if (requestedData != null)
                    {
                        datalist.Add(new DataCollectionEntry
                        {
                            SensorZoneNumber = number,
                            EndTime = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.1.1.1" + zoneIndex),
                            VolumeData = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.1.1.2" + zoneIndex),
                            PercentOccupancy = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.1.1.3" + zoneIndex),
                            SpeedData = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.1.1.4" + zoneIndex),
                            ZoneStatus = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.1.1.5" + zoneIndex)
                        });
                    }
                    else
                    {
                        datalist = null;
                        break;
                    }
                }
            }

            //return data list
            return datalist;
        }

        /// <summary>
        /// This method retrieves conformant historical data 
        /// for a sensor's zone numbers.
        /// </summary>
        /// <param name="sensorZoneNumbers">Sensor zone numbers.<see cref="int"/>
        /// </param>
        /// <returns>Returns list of data buffer entries.<see cref="List{DataBufferEntry}"/>
        /// </returns>
        public List<DataBufferEntry> RetrieveConformantHistoricalDataForASensorZone(int[] sensorZoneNumbers)
        {
            //create snmp request
            CreateRequest();

            //create data buffer entry list
            var dataBufferList = new List<DataBufferEntry>();

            //iterate over sensor zone number array
            foreach (var number in sensorZoneNumbers)
            {
                //check if sensor zone numbers fit into snmp request
                if (IsLessThanOrEqual(number, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
                {
                    //set zoneIndex to sensor zone number
                    string zoneIndex = string.Format(".{0}", number);

                    //create snmp request
                    CreatePdu(PduType.Get);

                    //set oids like volumeDataBuffer, PercentOccupancyBuffer, SpeedDataBuffer, ZoneStatusBuffer
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.3.2.1.1" + zoneIndex);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.3.2.1.2" + zoneIndex);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.3.2.1.3" + zoneIndex);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.3.2.1.4" + zoneIndex);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.3.2.1.5" + zoneIndex);

                    //get requested data from snmp sample
                    var requestedData = Get();
                    
                    //create data buffer entry if data not empty
                    if (requestedData != null)
                    {
                        dataBufferList.Add(new DataBufferEntry
                        {
                            SensorZoneNumber = number,
                            EndTimeBuffer = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.2.1.1" + zoneIndex),
                            VolumeDataBuffer = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.2.1.2" + zoneIndex),
                            PercentOccupancyBuffer = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.2.1.3" + zoneIndex),
                            SpeedDataBuffer = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.2.1.4" + zoneIndex),
                            ZoneStatusBuffer = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.2.1.5" + zoneIndex)
                        });
                    }
                    else
                    {
                        dataBufferList = null;
                        break;
                    }
                }
            }

            //return data buffer list
            return dataBufferList;
        }

        /// <summary>
        /// This method configure a loop sensor's zone 
        /// setup traffic parameter.
        /// </summary>
        /// <param name="values">LoopSensorSetupEntry.<see cref="LoopSensorSetupEntry"/>
        /// </param>
        /// <returns>Return is configuration of loop sensor's zone successful.<see cref="bool"/>?
        /// True: successful or False: failure or Null</returns>
        public bool? ConfigureLoopSystemSetupParameters(List<LoopSensorSetupEntry> values)
        {
            //create snmp request
            CreateRequest();

            //declare request success bool
            bool? requestSucced = true;

            //iterate over sensor zone number array from parameter values
            foreach (var value in values)
            {
                //check if sensor zone number fit into snmp request
                if (IsLessThanOrEqual(value.SensorZoneNumber, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
                {
                    //set zoneIndex to sensor zone number
                    var zoneIndex = string.Format(".{0}", value.SensorZoneNumber);

                    //create snmp request
                    CreatePdu(PduType.Set);

                    //add oids for configure loop sensor zone system traffic parameter,
                    //like zoneSensitivityMode, zoneSensitivity, zoneFrequencyRange, sensorZoneLoopLayout and
                    //set here their pdu values
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.1" + zoneIndex,                       
                         value.ZoneSensitivityMode
                    );
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.2" + zoneIndex,                                          
                         value.ZoneSensitivity
                    );
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.3" + zoneIndex,
                         value.ZoneFrequencyRange 
                    );
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.4" + zoneIndex,
                         value.SensorZoneLoopLayout 
                    );

                    //set snmp request; if it fails (false: refused, null: no answer), stop with that result
                    requestSucced = Set();
                    if (requestSucced != true)
                    {
                        break;
                    }
                }
            }

            //return to be requested bool value
            return requestSucced;
        }

        /// <summary>
        /// This method retrieves loop sensor's zone system traffic parameter.
        /// </summary>
        /// <param name="sensorZoneNumbers">Sensor zone numbers.<see cref="int"/>
        /// </param>
        /// <returns>Returns loop sensor setup entry list of requested values.<see cref="List{LoopSensorSetupEntry}"/>
        /// </returns>
        public List<LoopSensorSetupEntry> RetrieveLoopSystemSetupParameters(int[] sensorZoneNumbers)
        {
            //create snmp request
            CreateRequest();

            //declare loop sensor setup entry list
            var entryList = new List<LoopSensorSetupEntry>();

            //iterate over sensor zone number array
            foreach (var number in sensorZoneNumbers)
            {
                //check if sensor zone number fit into snmp request
                if (IsLessThanOrEqual(number, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
                {
                    //set zoneIndex to sensor zone number
                    string zoneIndex = string.Format(".{0}", number);

                    //create snmp request
                    CreatePdu(PduType.Get);

                    //set oids like zoneSensitivity, zoneSensitivityMode, zoneFrequencyRange, sensorZoneLoopLayout
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.2" + zoneIndex);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.1" + zoneIndex);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.3" + zoneIndex);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.4.1.1.4" + zoneIndex);

                    //get requested data from snmp sample
                    var requestedData = Get();

                    //create loop sensor setup entry if data not empty
                    if (requestedData != null)
                    {
                        entryList.Add(new LoopSensorSetupEntry
                        {
                            SensorZoneNumber = number,
                            ZoneSensitivity = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.1.1.2" + zoneIndex),
                            ZoneSensitivityMode = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.1.1.1" + zoneIndex),
                            ZoneFrequencyRange = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.1.1.3" + zoneIndex),
                            SensorZoneLoopLayout = requestedData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.1.1.4" + zoneIndex)
                        });
                    }
                    else
                    {
                        entryList = null;
                        break;
                    }
                }
            }

            //return loop sensor setup entries
            return entryList;
        }

        /// <summary>
        /// This method retrieves loop sensor's zone status of traffic parameter.
        /// </summary>
        /// <param name="sensorZoneNumbers">Sensor zone numbers.<see cref="int"/>
        /// </param>
        /// <returns>Returns loop sensor setup status entries.<see cref="List{LoopSystemStatusEntry}"/>
        /// </returns>
        public List<LoopSystemStatusEntry> RetrieveLoopSystemStatus(int[] sensorZoneNumbers)
        {
            //create snmp request
            CreateRequest();

            //declare loop sensor status entry list
            var statusList = new List<LoopSystemStatusEntry>();

            //create snmp request
            CreatePdu(PduType.Get);

            //set oid here to check which sensorplatform controller is connected
            AddVariable("1.3.6.1.4.1.1206.4.2.4.1.7.0");

            //get requested data from snmp sample
            var requestedData = Get();
            //declare controller type zone number
            dynamic controllerTypeZoneNumber = null;

            //check if requestedData not empty and try get controller type zone number
            if (requestedData != null)
            {
                requestedData.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.7.0", out controllerTypeZoneNumber);
            }
            else return null;

            //convert controller type zone number to nullable int
            int? controllerType = controllerTypeZoneNumber;

            //check if controller type is the supported one
            if (controllerType == 2)
            {
                //iterate over incoming sensor zone number parameter array
                foreach (var number in sensorZoneNumbers)
                {
                    //check if sensor zone number fit into snmp request
                    if (IsLessThanOrEqual(number, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
                    {
                        //set zoneIndex to sensor zone number
                        string zoneIndex = string.Format(".{0}", number);

                        //create snmp request
                        CreatePdu(PduType.Get);

                        //add OIDS like zoneInductivity, zoneFrequency, zoneInductivityChange, zonePercentInductivityChange,
                        //zoneFaultHistory and zoneFaultCount
                        AddVariable("1.3.6.1.4.1.1206.4.2.4.4.3.1.1" + zoneIndex);
                        AddVariable("1.3.6.1.4.1.1206.4.2.4.4.3.1.2" + zoneIndex);
                        AddVariable("1.3.6.1.4.1.1206.4.2.4.4.3.1.3" + zoneIndex);
                        AddVariable("1.3.6.1.4.1.1206.4.2.4.4.3.1.6" + zoneIndex);
                        AddVariable("1.3.6.1.4.1.1206.4.2.4.4.3.1.4" + zoneIndex);
                        AddVariable("1.3.6.1.4.1.1206.4.2.4.4.3.1.5" + zoneIndex);

                        //get requested data fromm snmp status entry
                        var requestedStatusData = Get();

                        //create loop system status entry if data not empty
                        if (requestedStatusData != null)
                        {
                            statusList.Add(new LoopSystemStatusEntry
                            {
                                SensorZoneNumber = number,
                                ZoneInductance = requestedStatusData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.3.1.1" + zoneIndex),
                                ZoneFrequency = requestedStatusData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.3.1.2" + zoneIndex),
                                ZoneInductanceChange = requestedStatusData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.3.1.3" + zoneIndex),
                                ZonePercentInductanceChange = requestedStatusData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.3.1.6" + zoneIndex),
                                ZoneFaultHistory = requestedStatusData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.3.1.4" + zoneIndex),
                                ZoneFaultCount = requestedStatusData.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.4.3.1.5" + zoneIndex)
                            });
                        }
                        else
                        {
                            statusList = null;
                            break;
                        }
                    }
                }
            }
            else
            {
                return null;
            }

            //return loop sensor status list
            return statusList;
        }
    }
}
