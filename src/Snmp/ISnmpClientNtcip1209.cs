using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using System.Collections.Generic;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    public partial interface ISnmpClientNtcip1209 : ISnmpClient
    {
        /// <summary>
        /// Set the parameter BUILD_IMAGE -- Indicate the a new image should be built with the next detection cycle
        /// </summary>
        /// <param name="sensorZoneNumber"></param>
        /// <returns></returns>
        int? SetTheBuildImageParameter(int sensorZoneNumber, ImageData values);

        /// <summary>
        /// Cancels the Image build currently in progress
        /// </summary>
        /// <param name="sensorZoneNumber"></param>
        /// <returns></returns>
        bool? SetCancelBuildInProgress(int sensorZoneNumber);

        /// <summary>
        /// Gets the max sensor zone by getting the value of the row status of the SensorImageSubSystem table
        /// </summary>
        /// <returns></returns>
        int? GetMaxSensorZone();

        /// <summary>
        /// Ask's MCC what is the largest sensor zone number that it can support
        /// Then, it goes to every sensor zone number up until the max sensor zone number, 
        /// to check if the row status is available. 
        /// Only adds the number to the list, if the row status is available, allowing us to find all available sensor zone numbers
        /// </summary>
        /// <returns></returns>
        List<int> GetAllSensorZones();

        /// <summary>
        /// Go to the oid and walk till we get the last index
        /// That index should correspond to the sensor zone number
        /// </summary>
        /// <param name="initialOid"></param>
        /// <returns></returns>
        List<int> GetKeysFromAParticularOid(string initialOid);
    }
}
