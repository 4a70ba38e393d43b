using System;
using System.Collections.Generic;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    public partial interface ISnmpClientNtcip1209 : ISnmpClient
    {
        // THE BELOW METHODS PROVIDE THE FUNCTIONALITY OF THE NTCIP 1209 PROTOCOL

        // SYSTEM RESET
        bool? ResetAndSynchronize(int sensorSystemReset);

        // CONFIGURATION MANAGEMENT::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        // Execute Pending Config Change
        bool? ExecutePendingConfigurationChange();

        // Abort Pending Configuration
        bool? AbortPendingConfiguration();

        // Validate A Pending Configuration
        bool? ValidateAPendingConfiguration();

        // SENSOR POINT CONFIGURATION
        //CONFIGURE A SENSOR ZONE
        bool? ConfigureASensorZone(List<SensorZoneEntry> values);
        //RETRIEVE A SENSOR ZONE CONFIGURATION
        List<SensorZoneEntry> RetrieveASensorZoneConfiguration(List<int> sensorZoneNumbers);

        // SENSOR ARRAY CONFIGURATION
        // Configuring External Arming Inputs
        bool? ConfiguringExternalArmingInputs(byte[] input);

        //RETRIEVE EXTERNAL ARMING INPUTS
        byte[] RetrieveExternalArmingInputs();

        // Configure Sensor Zone Output Conditioning
        bool? ConfigureSensorZoneOutputConditioning(List<OutputConditioningEntry> values);

        // RETRIEVE SENSOR ZONE OUTPUT CONDITIONING
        List<OutputConditioningEntry> RetrieveSensorZoneOutputConditioning(int[] sensorZoneNumbers);
        // Configure Loop Output Conditionig For A Sensor Zone
        bool? ConfigureLoopOutputConditionigForASensorZone(List<LoopOutputConditionigEntry> values);

        List<LoopOutputConditionigEntry> RetrieveLoopOutputConditionigForASensorZone(int[] sensorZoneNumbers);

        // Configure Output
        bool? ConfigureOutput(List<OutputConfigurationEntry> values);
        // Retrieve Output Configuration
        List<OutputConfigurationEntry> RetrieveOutputConfiguration(int[] outputNumbers);

        // Retrieve Output Group
        List<OutputGroupEntry> RetrieveOutputGroup(int[] outputGroupNumbers);

        // Retrieve Sensor Zone Sequence Parameters
        List<ZoneSequenceEntry> RetrieveSensorZoneSequenceParameters(int[] sensorZoneNumbers);

        // SAMPLE DATA READING
        //Retrieve Specific Sample Data
        SampleDataEntry RetrieveSpecificSampleData(int sensorZoneNumber, int sampleEntryNum, int sampleZoneClass);

        // Retrieve All Sample Data For A Sensor Zone
        List<SampleDataEntry> RetrieveAllSampleDataForASensorZone(int sensorZoneNumber);

        // Retrieve In Progress Sample Data For A Sensor Zone
        List<SampleDataEntry> RetrieveInProgressSampleDataForASensorZone(int sensorZoneNumber);

        // Retrieve Sensor Zone Class Labels
        List<ZoneClassEntry> RetrieveSensorZoneClassLabels(int sensorZoneNumber);

        // Retrieve Conformant Most Recent Data Sample For A Sensor Zone
        List<DataCollectionEntry> RetrieveConformantMostRecentDataSampleForASensorZone(int[] sensorZoneNumbers);

        // Retrieve Conformant Historical Data For A Sensor Zone

        List<DataBufferEntry> RetrieveConformantHistoricalDataForASensorZone(int[] sensorZoneNumbers);
        // LOOP DIAGNOSTICS
        // Configure Loop System Setup Parameters

        bool? ConfigureLoopSystemSetupParameters(List<LoopSensorSetupEntry> values);
        // Retrieve Loop System Setup Parameters
        List<LoopSensorSetupEntry> RetrieveLoopSystemSetupParameters(int[] sensorZoneNumbers);

        // Retrieve Loop System Status
        List<LoopSystemStatusEntry> RetrieveLoopSystemStatus(int[] sensorZoneNumbers);

    }
}
