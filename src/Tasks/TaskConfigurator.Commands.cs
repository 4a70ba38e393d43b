/*
 * Routes each command of a CommandCollection message to one of this task's device, sensor zone and
 * output helpers, chosen by command name, and sends back the collected responses. RunHelper is the
 * callback RunCommands receives: it reads the arguments a helper needs by key from the parameter
 * lookup, converts them to int or string, and returns the helper's result. The helpers fall into
 * four groups. These are device capability queries, per-zone settings keyed by sensorZoneNumber,
 * per-output settings keyed by outputNumber, and the external arming inputs, which take no index.
 */
using System;
using Braroro.Elvovia.TC.Libs.DataModels;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Tasks
{
    public partial class TaskConfigurator
    {
        /// <summary>
        /// Answers a CommandCollection message: each command runs the device, sensor zone and output helper that its
        /// Name names, and all responses go out as one collection.
        /// </summary>
        private void StartTaskConfigure(string message)
        {
            // RunHelper decides which command names are understood. A name missing from its switch
            // still reaches it and comes back as null, so adding a helper means adding a case
            // there together with the parameter keys it reads.
            CommandResponseCollection responses = RunCommands(message, RunHelper);
            // This runs only after RunCommands has returned, so all responses leave in one
            // collection rather than one at a time.
            SendOrStoreCommandResponse(responses);
        }

        /// <summary>
        /// Calls the helper named by name with its arguments read by parameter name; null for a
        /// name that is no helper of this task.
        /// </summary>
        private object RunHelper(string name, Func<string, object> parameter)
        {
            // Every index and most values go through here: sensorZoneNumber, outputNumber and
            // moduleNumberParameter, then values such as sample periods, lengths and fault times.
            // Convert.ToInt32 accepts a boxed int, long or numeric string and rounds a double half
            // to even, so 3.5 gives 4 and 2.5 gives 2. It gives 0 for null. It throws
            // FormatException for text that is no number and OverflowException above 2147483647,
            // so a zone number of "7" works but "seven" throws before any helper runs.
            int Int(string key) => Convert.ToInt32(parameter(key));
            // Used for values passed on as text. These are the zone options, labels, the Boolean
            // AND and OR zone values, paired-zone options, the frequency range and the delay,
            // extension and arming enables. Convert.ToString turns a number sent here into its
            // text, so 3 arrives as "3".
            string Text(string key) => Convert.ToString(parameter(key));

            // Getters read only their index key, and setters read the same index plus one value
            // key. The exceptions are the capability queries, which take no argument or
            // moduleNumberParameter (DetermineMaximumNumberOfClasses takes sensorZoneNumber), and
            // the external arming inputs, which have no index. Value keys are matched as written
            // and do not always follow the helper name: SetOutputExtensionTime reads
            // sensorZoneOutputExtendTime and SetSensorZoneAverageVehicleLength reads
            // sensorZoneAvgVehicleLength. A name with no case, such as a misspelt command, gives
            // null.
            return name switch
            {
                nameof(DetermineSensorTechnology) => DetermineSensorTechnology(),
                nameof(DetermineManufacturer) => DetermineManufacturer(Int("moduleNumberParameter")),
                nameof(DetermineModel) => DetermineModel(Int("moduleNumberParameter")),
                nameof(DetermineModuleVersion) => DetermineModuleVersion(Int("moduleNumberParameter")),
                nameof(DetermineMaximumNumberOfSensorZones) => DetermineMaximumNumberOfSensorZones(),
                nameof(MaximumNumberOfHistoricalDataEntriesPerSensorZone) => MaximumNumberOfHistoricalDataEntriesPerSensorZone(),
                nameof(DetermineMaximumNumberOfOutputs) => DetermineMaximumNumberOfOutputs(),
                nameof(DetermineMaximumNumberOfOutputGroups) => DetermineMaximumNumberOfOutputGroups(),
                nameof(DetermineTypeOfOccupancyUsed) => DetermineTypeOfOccupancyUsed(),
                nameof(DetermineAvailabilityOfARealTimeClock) => DetermineAvailabilityOfARealTimeClock(),
                nameof(DetermineIfRealTimeClockSupportsDaylightSavingTime) => DetermineIfRealTimeClockSupportsDaylightSavingTime(),
                nameof(DetermineMaximumNumberOfClasses) => DetermineMaximumNumberOfClasses(Int("sensorZoneNumber")),
                nameof(DetermineMaximumNumberOfCharactersForLabels) => DetermineMaximumNumberOfCharactersForLabels(),
                nameof(DetermineOptionalFeatures) => DetermineOptionalFeatures(),
                nameof(GetHistoricalSequenceNumber) => GetHistoricalSequenceNumber(Int("sensorZoneNumber")),
                nameof(GetHistoricalSampleEndTime) => GetHistoricalSampleEndTime(Int("sensorZoneNumber")),
                nameof(GetZoneOptions) => GetZoneOptions(Int("sensorZoneNumber")),
                nameof(SetZoneOptions) => SetZoneOptions(Int("sensorZoneNumber"), Text("sensorZoneOptions")),
                nameof(GetZoneOptionsStatus) => GetZoneOptionsStatus(Int("sensorZoneNumber")),
                nameof(GetZoneSamplePeriod) => GetZoneSamplePeriod(Int("sensorZoneNumber")),
                nameof(SetZoneSamplePeriod) => SetZoneSamplePeriod(Int("sensorZoneNumber"), Int("sensorZoneSamplePeriod")),
                nameof(GetZoneLabel) => GetZoneLabel(Int("sensorZoneNumber")),
                nameof(SetZoneLabel) => SetZoneLabel(Int("sensorZoneNumber"), Text("sensorZoneLabel")),
                nameof(GetZoneBooleanAndZones) => GetZoneBooleanAndZones(Int("sensorZoneNumber")),
                nameof(SetZoneBooleanAndZones) => SetZoneBooleanAndZones(Int("sensorZoneNumber"), Text("sensorZoneAndOperator")),
                nameof(GetZoneBooleanOrZones) => GetZoneBooleanOrZones(Int("sensorZoneNumber")),
                nameof(SetZoneBooleanOrZones) => SetZoneBooleanOrZones(Int("sensorZoneNumber"), Text("sensorZoneOrOperator")),
                nameof(GetPairedZone) => GetPairedZone(Int("sensorZoneNumber")),
                nameof(SetPairedZone) => SetPairedZone(Int("sensorZoneNumber"), Int("sensorZonePairedZone")),
                nameof(GetPairedZoneOptions) => GetPairedZoneOptions(Int("sensorZoneNumber")),
                nameof(SetPairedZoneOptions) => SetPairedZoneOptions(Int("sensorZoneNumber"), Text("sensorZonePairedZoneOptions")),
                nameof(GetPairedZoneSpacing) => GetPairedZoneSpacing(Int("sensorZoneNumber")),
                nameof(SetPairedZoneSpacing) => SetPairedZoneSpacing(Int("sensorZoneNumber"), Int("SensorZonePairedZoneSpacing")),
                nameof(GetSpeedCorrectionFactor) => GetSpeedCorrectionFactor(Int("sensorZoneNumber")),
                nameof(SetSpeedCorrectionFactor) => SetSpeedCorrectionFactor(Int("sensorZoneNumber"), Int("sensorZoneSpeedCorrectionFactor")),
                nameof(GetSensorZoneAverageVehicleLength) => GetSensorZoneAverageVehicleLength(Int("sensorZoneNumber")),
                nameof(SetSensorZoneAverageVehicleLength) => SetSensorZoneAverageVehicleLength(Int("sensorZoneNumber"), Int("sensorZoneAvgVehicleLength")),
                nameof(GetSensorZoneLength) => GetSensorZoneLength(Int("sensorZoneNumber")),
                nameof(SetSensorZoneLength) => SetSensorZoneLength(Int("sensorZoneNumber"), Int("sensorZoneLength")),
                nameof(GetSensorZoneLoopLayout) => GetSensorZoneLoopLayout(Int("sensorZoneNumber")),
                nameof(SetSensorZoneLoopLayout) => SetSensorZoneLoopLayout(Int("sensorZoneNumber"), Int("sensorZoneLoopLayout")),
                nameof(GetZoneSensitivityMode) => GetZoneSensitivityMode(Int("sensorZoneNumber")),
                nameof(SetZoneSensitivityMode) => SetZoneSensitivityMode(Int("sensorZoneNumber"), Int("zoneSensitivityMode")),
                nameof(GetZoneSensitivity) => GetZoneSensitivity(Int("sensorZoneNumber")),
                nameof(SetZoneSensitivity) => SetZoneSensitivity(Int("sensorZoneNumber"), Int("zoneSensitivity")),
                nameof(GetSensorZoneFrequencyRange) => GetSensorZoneFrequencyRange(Int("sensorZoneNumber")),
                nameof(SetSensorZoneFrequencyRange) => SetSensorZoneFrequencyRange(Int("sensorZoneNumber"), Text("zoneFrequencyRange")),
                nameof(GetZoneOutputMode) => GetZoneOutputMode(Int("sensorZoneNumber")),
                nameof(SetZoneOutputMode) => SetZoneOutputMode(Int("sensorZoneNumber"), Int("sensorZoneOutputMode")),
                nameof(GetOutputMaxPresenceTime) => GetOutputMaxPresenceTime(Int("sensorZoneNumber")),
                nameof(SetOutputMaxPresenceTime) => SetOutputMaxPresenceTime(Int("sensorZoneNumber"), Int("sensorZoneMaxPresenceTime")),
                nameof(GetOutputDelayTime) => GetOutputDelayTime(Int("sensorZoneNumber")),
                nameof(SetOutputDelayTime) => SetOutputDelayTime(Int("sensorZoneNumber"), Int("sensorZoneOutputDelayTime")),
                nameof(GetOutputExtensionTime) => GetOutputExtensionTime(Int("sensorZoneNumber")),
                nameof(SetOutputExtensionTime) => SetOutputExtensionTime(Int("sensorZoneNumber"), Int("sensorZoneOutputExtendTime")),
                nameof(GetOutputDelayEnables) => GetOutputDelayEnables(Int("sensorZoneNumber")),
                nameof(SetOutputDelayEnables) => SetOutputDelayEnables(Int("sensorZoneNumber"), Text("sensorZoneOutputDelayEnables")),
                nameof(GetOutputExtensionEnables) => GetOutputExtensionEnables(Int("sensorZoneNumber")),
                nameof(SetOutputExtensionEnables) => SetOutputExtensionEnables(Int("sensorZoneNumber"), Text("sensorZoneOutputExtendEnables")),
                nameof(GetOutputDelayMode) => GetOutputDelayMode(Int("sensorZoneNumber")),
                nameof(SetOutputDelayMode) => SetOutputDelayMode(Int("sensorZoneNumber"), Int("sensorZoneOutputDelayMode")),
                nameof(GetOutputExtensionMode) => GetOutputExtensionMode(Int("sensorZoneNumber")),
                nameof(SetOutputExtensionMode) => SetOutputExtensionMode(Int("sensorZoneNumber"), Int("sensorZoneOutputExtendMode")),
                nameof(GetZoneOutputSequenced) => GetZoneOutputSequenced(Int("sensorZoneNumber")),
                nameof(SetZoneOutputSequenced) => SetZoneOutputSequenced(Int("sensorZoneNumber"), Int("sensorZoneOutputSequenced")),
                nameof(GetNoActivityFaultTime) => GetNoActivityFaultTime(Int("sensorZoneNumber")),
                nameof(SetNoActivityFaultTime) => SetNoActivityFaultTime(Int("sensorZoneNumber"), Int("sensorZoneNoActivityFaultTime")),
                nameof(GetMaxPresenceFaultTime) => GetMaxPresenceFaultTime(Int("sensorZoneNumber")),
                nameof(SetMaxPresenceFaultTime) => SetMaxPresenceFaultTime(Int("sensorZoneNumber"), Int("sensorZoneMaxPresenceFaultTime")),
                nameof(GetErraticCountsFaultTime) => GetErraticCountsFaultTime(Int("sensorZoneNumber")),
                nameof(SetErraticCountsFaultTime) => SetErraticCountsFaultTime(Int("sensorZoneNumber"), Int("sensorZoneErraticCountsFaultTime")),
                nameof(GetErraticCountsThreshold) => GetErraticCountsThreshold(Int("sensorZoneNumber")),
                nameof(SetErraticCountsThreshold) => SetErraticCountsThreshold(Int("sensorZoneNumber"), Int("sensorZoneErraticCountsThreshold")),
                nameof(GetExternalArmingInputs) => GetExternalArmingInputs(),
                nameof(SetExternalArmingInputs) => SetExternalArmingInputs(Text("externalArmingInputs")),
                nameof(GetOutputArmingMode) => GetOutputArmingMode(Int("outputNumber")),
                nameof(SetOutputArmingMode) => SetOutputArmingMode(Int("outputNumber"), Int("outputArmingMode")),
                nameof(GetOutputSensorZone) => GetOutputSensorZone(Int("outputNumber")),
                nameof(SetOutputSensorZone) => SetOutputSensorZone(Int("outputNumber"), Int("outputSensorZoneNumber")),
                nameof(GetOutputFailsafeMode) => GetOutputFailsafeMode(Int("outputNumber")),
                nameof(SetOutputFailsafeMode) => SetOutputFailsafeMode(Int("outputNumber"), Int("outputFailsafeMode")),
                nameof(GetOutputLabel) => GetOutputLabel(Int("outputNumber")),
                nameof(SetOutputLabel) => SetOutputLabel(Int("outputNumber"), Text("outputLabel")),
                nameof(GetOutputArmingEnables) => GetOutputArmingEnables(Int("outputNumber")),
                nameof(SetOutputArmingEnables) => SetOutputArmingEnables(Int("outputNumber"), Text("outputArmingEnables")),
                nameof(GetOutputModeStatus) => GetOutputModeStatus(Int("outputNumber")),
                _ => null
            };
        }
    }
}
