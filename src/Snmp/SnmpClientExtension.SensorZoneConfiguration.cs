/*
 * Drives a field device over SNMP to validate a pending configuration, write sensor zone and
 * output conditioning rows, read back sample periods, and set or read the external arming inputs.
 * Every public method starts with CreateRequest, then builds each PDU with CreatePdu and
 * AddVariable before calling Get or Set, so variables added after one CreatePdu travel together in
 * one request. A null reply from Get or a non-true result from Set ends the work early. Table rows
 * are addressed by adding ".<zone number>" to a column OID, and a zone is written or read only
 * when IsLessThanOrEqual accepts it against the value at ...4.1.4.0.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    public partial class SnmpClientExtension : Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet.SnmpClient, ISnmpClientNtcip1209
    {
        public bool? ValidateAPendingConfiguration()
        {
            // Reads the status first, so that a device reporting TSSInHardwareFault is never sent
            // the command written below.
            CreateRequest();
            CreatePdu(PduType.Get);
            AddVariable("1.3.6.1.4.1.1206.4.2.4.1.2.0");

            // Stays null unless polling ends in one of the two states handled at the end, so a
            // failed first read, a hardware fault, a refused Set or any other final state all give
            // null.
            bool? result = null;
            var nextState = Get();
            object state = null;

            if (nextState != null && nextState.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.2.0", out state) && (dynamic)state != (int)TssStatuses.TSSInHardwareFault)
            {
                CreatePdu(PduType.Set);
                // Writes the fixed value 5 to the command object; the status is polled only when
                // Set returns exactly true.
                AddVariable("1.3.6.1.4.1.1206.4.2.4.1.1.0", 5);

                if (Set() == true)
                {
                    // A new Get PDU is built once, and each pass of the loop below sends it again.
                    CreatePdu(PduType.Get);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.2.0");
                    // Keeps polling for as long as the device reports
                    // TSSInValidatingPendingConfiguration; a null reply during polling returns
                    // null at once.
                    do
                    {
                        nextState = Get();
                        if (nextState == null)
                            return null;
                    } while (nextState.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.2.0", out state) && (dynamic)state == (int)TssStatuses.TSSInValidatingPendingConfiguration);

                    // TSSInPendingConfiguration means the validation passed (true);
                    // PendingConfigurationFileContainsErrors means it failed (false).
                    if ((dynamic)state == (int)TssStatuses.TSSInPendingConfiguration)
                        result = true;
                    else if ((dynamic)state == (int)TssStatuses.PendingConfigurationFileContainsErrors)
                        result = false;
                }
            }

            return result;
        }

        public bool? ConfigureASensorZone(List<SensorZoneEntry> values)
        {
            CreateRequest();
            // Starts as true, so an empty list, or a list whose entries are all rejected by the
            // checks below, returns true without sending a Set.
            bool? result = true;
            foreach (var value in values)
            {
                // The zone number and the label length are each checked with IsLessThanOrEqual
                // against a device object; an entry that fails either check is skipped without
                // affecting the result.
                if (IsLessThanOrEqual(value.SensorZoneNumber, "1.3.6.1.4.1.1206.4.2.4.1.4.0") && IsLessThanOrEqual(value.SensorZoneLabel.Length, "1.3.6.1.4.1.1206.4.2.4.1.9.0"))
                {
                    // For zone 3 the suffix is ".3", so the first column written is
                    // "1.3.6.1.4.1.1206.4.2.4.1.5.1.2.3".
                    var index = $".{value.SensorZoneNumber}";
                    CreatePdu(PduType.Set);
                    // All sixteen columns for one zone go into one Set PDU; column 14 is not
                    // written.
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.2" + index, value.SensorZoneOptions);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.3" + index, value.SensorZoneOptionsStatus);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.4" + index, value.SensorZoneSamplePeriod);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.5" + index, value.SensorZoneLabel);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.6" + index, value.SensorZoneAndOperator);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.7" + index, value.SensorZoneOrOperator);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.8" + index, value.SensorZonePairedZone);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.9" + index, value.SensorZonePairedZoneOptions);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.10" + index, value.SensorZonePairedZoneSpacing);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.11" + index, value.SensorZoneSpeedCorrectionFactor);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.12" + index, value.SensorZoneAvgVehicleLength);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.13" + index, value.SensorZoneLength);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.15" + index, value.SensorZoneNoActivityFaultTime);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.16" + index, value.SensorZoneMaxPresenceFaultTime);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.17" + index, value.SensorZoneErraticCountsFaultTime);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.18" + index, value.SensorZoneErraticCountsThreshold);
                    // One Set per accepted zone; the first result that is not true (false or null)
                    // is returned, and later zones are not sent.
                    result = Set();
                    if (result != true)
                        return result;
                }
            }
            return result;
        }

        public List<SensorZoneEntry> RetrieveASensorZoneConfiguration(List<int> sensorZoneNumbers)
        {
            CreateRequest();
            var getResult = new List<SensorZoneEntry>();
            // Zones rejected by IsLessThanOrEqual are left out, so the list can be shorter than
            // the input.
            foreach (var value in sensorZoneNumbers)
            {
                if (IsLessThanOrEqual(value, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
                {
                    var index = $".{value}";
                    CreatePdu(PduType.Get);
                    // Only the sample period column is requested, so each returned entry carries
                    // just its zone number and SensorZoneSamplePeriod.
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.5.1.4" + index);
                    var getResponse = Get();
                    if (getResponse != null)
                    {
                        getResult.Add(new SensorZoneEntry()
                        {
                            SensorZoneNumber = value,
                            SensorZoneSamplePeriod = (int)getResponse.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.1.5.1.4{index}")
                        });
                    }
                    else
                    {
                        // A single missing reply discards every entry gathered so far and makes
                        // the whole method return null.
                        getResult = null;
                        break;
                    }
                }
            }
            return getResult;
        }

        public bool? ConfiguringExternalArmingInputs(byte[] input)
        {
            CreateRequest();
            CreatePdu(PduType.Set);
            // The whole byte array is written as one value in a single Set, and the method returns
            // whatever Set returns.
            AddVariable("1.3.6.1.4.1.1206.4.2.4.1.11.0", input);
            return Set();
        }

        public byte[] RetrieveExternalArmingInputs()
        {
            CreateRequest();
            CreatePdu(PduType.Get);
            AddVariable("1.3.6.1.4.1.1206.4.2.4.1.11.0");
            var response = Get();
            object result = null;
            // When the reply is null, or the OID is not in it, result stays null and the method
            // returns null.
            response?.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.11.0", out result);
            return (byte[])(dynamic)result;
        }

        public bool? ConfigureSensorZoneOutputConditioning(List<OutputConditioningEntry> values)
        {
            CreateRequest();
            // Follows the same pattern as ConfigureASensorZone: starts at true, sends one Set per
            // zone that passes the check, and stops at the first Set that is not true.
            bool? result = true;
            foreach (var value in values)
            {
                if (IsLessThanOrEqual(value.SensorZoneNumber, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
                {
                    var index = $".{value.SensorZoneNumber}";
                    CreatePdu(PduType.Set);
                    // For each zone, nine output conditioning columns (12.1.1 through 12.1.9)
                    // share the ".<zone>" suffix and go out in one PDU.
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.1" + index, value.SensorZoneOutputMode);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.2" + index, value.SensorZoneMaxPresenceTime);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.3" + index, value.SensorZoneOutputDelayTime);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.4" + index, value.SensorZoneOutputDelayMode);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.5" + index, value.SensorZoneOutputDelayEnables);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.6" + index, value.SensorZoneOutputExtendTime);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.7" + index, value.SensorZoneOutputExtendMode);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.8" + index, value.SensorZoneOutputExtendEnables);
                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.12.1.9" + index, value.SensorZoneOutputSequenced);
                    result = Set();
                    if (result != true)
                        return result;
                }
            }
            return result;
        }
    }
}
