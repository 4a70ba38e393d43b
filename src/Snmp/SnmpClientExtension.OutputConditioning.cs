/*
 * Reads and writes per-row SNMP table values for sensor zones and outputs, making one request per
 * row number. Each method calls CreateRequest once. Then, for each accepted number, it builds a
 * PDU with CreatePdu and stages one OID per column with AddVariable, appending the row number as
 * the last sub-identifier. It then sends the PDU with Get or Set. Numbers that fail the
 * IsLessThanOrEqual check are skipped without trace. In the read methods a null Get makes the
 * whole result null, and the write methods stop at the first Set that is not true.
 */
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp {
    public partial class SnmpClientExtension : SnmpClient, ISnmpClientNtcip1209, ISnmpClient
    {

        /// <summary>
        /// Retrieves the SensorZone OutputConditioning
        /// </summary>
        /// <param name="sensorZoneNumbers">Sensor zones to read</param>        
        /// <returns>Data</returns>
        public List<OutputConditioningEntry> RetrieveSensorZoneOutputConditioning(int[] sensorZoneNumbers)
        {
            // Reads columns .1 to .9 of the table under 1.3.6.1.4.1.1206.4.2.4.1.12.1 for each
            // zone. An empty array gives an empty list, and one null Get gives null even if
            // earlier zones were already read.
            CreateRequest();
            List<OutputConditioningEntry> outputs = new List<OutputConditioningEntry>();
            foreach (var sensorZoneNumber in sensorZoneNumbers)
            {
                // Zones that fail the check against the value at ...4.1.4.0 are left out with no
                // placeholder, so the list can be shorter than the input and follows the order of
                // the accepted zones.
                if (this.IsLessThanOrEqual(sensorZoneNumber, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
                {
                    // The suffix is the table row index. Zone 3 gives .3, so column 1 is requested
                    // as 1.3.6.1.4.1.1206.4.2.4.1.12.1.1.3 and read back with the same string,
                    // which means the staged OIDs and the lookups below must change together.
                    string suffix = $".{sensorZoneNumber}";

                    CreatePdu(PduType.GetRequest);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.1.12.1.1{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.1.12.1.2{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.1.12.1.3{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.1.12.1.4{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.1.12.1.5{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.1.12.1.6{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.1.12.1.7{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.1.12.1.8{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.1.12.1.9{suffix}");

                    // A null result is the only failure case handled here; any non-null reply is
                    // turned into an entry.
                    var values = Get();
                    if (null != values)
                    {
                        // GetValueOrDefault yields null for an OID missing from the reply, so a
                        // partial reply still produces an entry, with null in the missing fields.
                        outputs.Add(new OutputConditioningEntry()
                        {
                            SensorZoneNumber = sensorZoneNumber,
                            SensorZoneOutputMode = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.1.12.1.1{suffix}"),
                            SensorZoneMaxPresenceTime = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.1.12.1.2{suffix}"),
                            SensorZoneOutputDelayTime = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.1.12.1.3{suffix}"),
                            SensorZoneOutputDelayMode = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.1.12.1.4{suffix}"),
                            SensorZoneOutputDelayEnables = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.1.12.1.5{suffix}"),
                            SensorZoneOutputExtendTime = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.1.12.1.6{suffix}"),
                            SensorZoneOutputExtendMode = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.1.12.1.7{suffix}"),
                            SensorZoneOutputExtendEnables = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.1.12.1.8{suffix}"),
                            SensorZoneOutputSequenced = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.1.12.1.9{suffix}"),
                        });
                    }
                    else
                    {
                        // Discarding the partial list makes null the single failure signal, and
                        // the caller cannot tell which zone failed.
                        outputs = null;
                        break;
                    }
                }
            }
            return outputs;
        }
        /// <summary>
        /// Configure the LoopOutputConditionigForASensorZones
        /// </summary>
        public bool? ConfigureLoopOutputConditionigForASensorZone(List<LoopOutputConditionigEntry> values)
        {
            // success starts as true, so an empty list, or one where every zone fails the range
            // check, returns true without sending any Set.
            CreateRequest();
            bool? success = true;
            foreach (var output in values)
            {
                if (this.IsLessThanOrEqual(output.SensorZoneNumber, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
                {
                    string suffix = $".{output.SensorZoneNumber}";

                    // One SetRequest per zone writes columns .1 to .6 of the table under
                    // ...4.4.2.1 together. The property-to-column pairing here must match the one
                    // read back by RetrieveLoopOutputConditionigForASensorZone.
                    CreatePdu(PduType.SetRequest);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.4.2.1.1{suffix}", output.ZoneOutputMode);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.4.2.1.2{suffix}", output.ZoneMaxPresenceTime);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.4.2.1.3{suffix}", output.ZoneOutputDelayTime);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.4.2.1.4{suffix}", output.ZoneOutputExtendTime);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.4.2.1.5{suffix}", output.ZoneOutputExtendEnable);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.4.2.1.6{suffix}", output.ZoneOutputDelayEnable);

                    // Set returns true, false or null. Any value other than true stops the loop
                    // and is returned, and zones written before that point stay written; nothing
                    // here undoes them.
                    success = Set();
                    if (success != true)
                    {
                        break;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Retrieves the LoopOutputConditionigForASensorZones
        /// </summary>
        /// <param name="sensorZoneNumbers">Sensor zones to read</param>        
        /// <returns>Data</returns>
        public List<LoopOutputConditionigEntry> RetrieveLoopOutputConditionigForASensorZone(int[] sensorZoneNumbers)
        {
            // Reads the same six columns that ConfigureLoopOutputConditionigForASensorZone writes,
            // one GetRequest per zone. It uses the same skip rule and the same null-on-failure
            // rule as RetrieveSensorZoneOutputConditioning.
            CreateRequest();
            List<LoopOutputConditionigEntry> outputs = new List<LoopOutputConditionigEntry>();
            foreach (var sensorZoneNumber in sensorZoneNumbers)
            {
                if (this.IsLessThanOrEqual(sensorZoneNumber, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
                {
                    string suffix = $".{sensorZoneNumber}";

                    CreatePdu(PduType.GetRequest);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.4.2.1.1{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.4.2.1.2{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.4.2.1.3{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.4.2.1.4{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.4.2.1.5{suffix}");
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.4.2.1.6{suffix}");


                    var values = Get();
                    if (null != values)
                    {
                        outputs.Add(new LoopOutputConditionigEntry()
                        {
                            SensorZoneNumber = sensorZoneNumber,
                            ZoneOutputMode = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.4.2.1.1{suffix}"),
                            ZoneMaxPresenceTime = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.4.2.1.2{suffix}"),
                            ZoneOutputDelayTime = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.4.2.1.3{suffix}"),
                            ZoneOutputExtendTime = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.4.2.1.4{suffix}"),
                            ZoneOutputExtendEnable = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.4.2.1.5{suffix}"),
                            ZoneOutputDelayEnable = values.GetValueOrDefault($"1.3.6.1.4.1.1206.4.2.4.4.2.1.6{suffix}")
                        });
                    }
                    else
                    {
                        outputs = null;
                        break;
                    }
                }
            }
            return outputs;
        }

        /// <summary>
        /// Writes columns .2 to .7 of the output table row for each OutputNumber; the row number is
        /// carried only by the suffix. The result follows the same rules as
        /// ConfigureLoopOutputConditionigForASensorZone: true for an empty list, otherwise the
        /// first Set result that is not true.
        /// </summary>
        public bool? ConfigureOutput(List<OutputConfigurationEntry> values)
        {
            CreateRequest();
            bool? success = true;
            foreach (var output in values)
            {
                // Both checks must pass: OutputNumber against the value at ...4.2.1.0, and the
                // label length against the value at ...4.1.9.0. Because && stops early,
                // OutputLabel must be non-null only for outputs whose number passes the first
                // check, since only then is its Length read.
                if (this.IsLessThanOrEqual(output.OutputNumber, "1.3.6.1.4.1.1206.4.2.4.2.1.0") &&
                    this.IsLessThanOrEqual(output.OutputLabel.Length, "1.3.6.1.4.1.1206.4.2.4.1.9.0"))
                {
                    string suffix = $".{output.OutputNumber}";

                    CreatePdu(PduType.SetRequest);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.2.2.1.2{suffix}", output.OutputSensorZoneNumber);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.2.2.1.3{suffix}", output.OutputFailsafeMode);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.2.2.1.4{suffix}", output.OutputModeStatus);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.2.2.1.5{suffix}", output.OutputLabel);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.2.2.1.6{suffix}", output.OutputArmingEnables);
                    AddVariable($"1.3.6.1.4.1.1206.4.2.4.2.2.1.7{suffix}", output.OutputArmingMode);

                    // Outputs that fail either check are skipped and leave success untouched. The
                    // first result other than true ends the run, and outputs later in the list are
                    // not sent.
                    success = Set();
                    if (success != true)
                    {
                        break;
                    }
                }
            }
            return success;
        }
    }
}
