/*
 * Reads output configuration rows, output group states, per-zone sample counts and a single sample
 * data row over SNMP. The list methods share one pattern: CreateRequest once, then for each
 * accepted number a fresh Get PDU with one OID per column and the row number appended as ".n". In
 * these methods a null Get turns the whole result into null. RetrieveSpecificSampleData instead
 * reads a sample row between two readings of its sequence number. It moves to the next entry
 * number until both readings agree, so it does not return a row that changed while it was being
 * read.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    /// <summary>
    /// Class to serve as an extension of the snmp client library
    /// </summary>
    public partial class SnmpClientExtension : Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet.SnmpClient, ISnmpClientNtcip1209
    {
        /// <summary>
        /// Gets the output configuration information for an output by communicating with the cabinet via SNMP
        /// </summary>
        /// <param name="outputNumbers">Output parameters of which configuration information is requested for</param>
        /// <returns></returns>
        public List<SnmpModels.OutputConfigurationEntry> RetrieveOutputConfiguration(int[] outputNumbers)
        {
            // Reads the same columns .2 to .7 that ConfigureOutput writes. OutputNumber in each
            // entry comes from the input array, not from the reply.
            CreateRequest();
            List<SnmpModels.OutputConfigurationEntry> result = new List<SnmpModels.OutputConfigurationEntry>();

            foreach (int i in outputNumbers)
            {
                // Output numbers that fail the check against the value at ...4.2.1.0 are skipped,
                // so the list may be shorter than outputNumbers and follows the order of the
                // accepted inputs.
                if (IsLessThanOrEqual(i, "1.3.6.1.4.1.1206.4.2.4.2.1.0"))
                {
                    // For i = 4 the row pointer is .4, and the first OID becomes
                    // 1.3.6.1.4.1.1206.4.2.4.2.2.1.2.4. The lookups below build their keys by the
                    // same concatenation, so both must change together.
                    string rowPointer = string.Format(".{0}", i);
                    CreatePdu(PduType.Get);
                    AddVariable(@"1.3.6.1.4.1.1206.4.2.4.2.2.1.2" + rowPointer);
                    AddVariable(@"1.3.6.1.4.1.1206.4.2.4.2.2.1.3" + rowPointer);
                    AddVariable(@"1.3.6.1.4.1.1206.4.2.4.2.2.1.4" + rowPointer);
                    AddVariable(@"1.3.6.1.4.1.1206.4.2.4.2.2.1.5" + rowPointer);
                    AddVariable(@"1.3.6.1.4.1.1206.4.2.4.2.2.1.6" + rowPointer);
                    AddVariable(@"1.3.6.1.4.1.1206.4.2.4.2.2.1.7" + rowPointer);
                    Dictionary<string, object> variables = Get();

                    if (variables != null)
                    {
                        result.Add(new SnmpModels.OutputConfigurationEntry
                        {
                            OutputNumber = i,
                            OutputSensorZoneNumber = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.2.2.1.2" + rowPointer),
                            OutputFailsafeMode = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.2.2.1.3" + rowPointer),
                            OutputModeStatus = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.2.2.1.4" + rowPointer),
                            OutputLabel = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.2.2.1.5" + rowPointer),
                            OutputArmingEnables = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.2.2.1.6" + rowPointer),
                            OutputArmingMode = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.2.2.1.7" + rowPointer)
                        });
                    }
                    else
                    {
                        // A single null Get discards every row already read. null therefore means
                        // a read failed, while an empty list means nothing was requested or every
                        // number was out of range.
                        result = null;
                        break;
                    }
                }
            }  //end foreach loop

            return result;
        }


        /// <summary>
        /// Gets the output group state information by communicating with the cabinet via SNMP
        /// </summary>
        /// <param name="outputGroupNumbers">Output group parameters of which configuration information is requested for</param>
        /// <returns></returns>
        public List<SnmpModels.OutputGroupEntry> RetrieveOutputGroup(int[] outputGroupNumbers)
        {
            // Reads only column .2 of the output group table for each group number, bounded by the
            // value at ...4.2.3.0. It uses the same skip rule and the same null-on-failure rule as
            // RetrieveOutputConfiguration.
            CreateRequest();
            List<SnmpModels.OutputGroupEntry> result = new List<SnmpModels.OutputGroupEntry>();

            foreach (int i in outputGroupNumbers)
            {
                if (IsLessThanOrEqual(i, "1.3.6.1.4.1.1206.4.2.4.2.3.0"))
                {
                    string rowPointer = string.Format(".{0}", i);
                    CreatePdu(PduType.Get);
                    AddVariable(@"1.3.6.1.4.1.1206.4.2.4.2.4.1.2" + rowPointer);

                    Dictionary<string, object> variables = Get();

                    if (variables != null)
                    {
                        result.Add(new SnmpModels.OutputGroupEntry
                        {
                            OutputGroupNumber = i,
                            OutputGroupOutputState = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.2.4.1.2" + rowPointer)
                        });
                    }
                    else
                    {
                        result = null;
                        break;
                    }
                }
            }  //end foreach loop

            return result;
        }


        /// <summary>
        /// Reads columns .1 and .2 of the zone's row under ...4.3.3.1. These same two OIDs are the
        /// per-zone bounds that RetrieveSpecificSampleData checks entry numbers and class numbers
        /// against.
        /// </summary>
        public List<SnmpModels.ZoneSequenceEntry> RetrieveSensorZoneSequenceParameters(int[] sensorZoneNumbers)
        {
            CreateRequest();
            List<SnmpModels.ZoneSequenceEntry> result = new List<SnmpModels.ZoneSequenceEntry>();

            foreach (int sensorZoneNumber in sensorZoneNumbers)
            {
                if (IsLessThanOrEqual(sensorZoneNumber, @"1.3.6.1.4.1.1206.4.2.4.1.4.0"))
                {
                    string rowPointer = string.Format(".{0}", sensorZoneNumber);
                    CreatePdu(PduType.Get);
                    AddVariable(@"1.3.6.1.4.1.1206.4.2.4.3.3.1.1" + rowPointer);
                    AddVariable(@"1.3.6.1.4.1.1206.4.2.4.3.3.1.2" + rowPointer);

                    Dictionary<string, object> variables = Get();
                    if (variables != null)
                    {
                        result.Add(new SnmpModels.ZoneSequenceEntry
                        {
                            SensorZoneNumber = sensorZoneNumber,
                            NumSampleDataEntries = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.3.3.1.1" + rowPointer),
                            NumSensorZoneClass = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.3.3.1.2" + rowPointer)
                        });
                    }
                    else
                    {
                        result = null;
                        break;
                    }

                }
            }
            return result;
        }


        /// <summary>
        /// Returns the sample for the given zone and class at the first entry number, starting at
        /// sampleEntryNum, whose sequence number reads the same before and after the data read.
        /// SampleEntryNum in the result can therefore be larger than the argument. The method
        /// returns null if no entry qualifies, a Get is null, or the zone fails its check.
        /// </summary>
        public SnmpModels.SampleDataEntry RetrieveSpecificSampleData(int sensorZoneNumber, int sampleEntryNum, int sampleZoneClass)
        {
            CreateRequest();
            SnmpModels.SampleDataEntry result = null;

            if (IsLessThanOrEqual(sensorZoneNumber, @"1.3.6.1.4.1.1206.4.2.4.1.4.0"))
            {
                string rowPointerSensor = string.Format(".{0}", sensorZoneNumber);
                string rowPointerSample = string.Empty;
                string rowPointerVehClass = string.Empty;
                int? sequenceNumberBefore = null;
                int? sequenceNumberAfter = null;
                bool searching = true;
                // The non-short-circuit & evaluates the entry-number check on every test,
                // including the final one after searching becomes false. The bound is column .1 of
                // the zone's row under ...4.3.3.1.
                while (IsLessThanOrEqual(sampleEntryNum, @"1.3.6.1.4.1.1206.4.2.4.3.3.1.1" + rowPointerSensor) & searching)
                {
                    rowPointerSample = string.Format(".{0}", sampleEntryNum);
                    Dictionary<string, object> variables;
                    object sequenceNumberValue;

                    // If the class fails its check, no request is sent and both sequence numbers
                    // keep their earlier values, which are null on the first pass. The test below
                    // then moves on to the next entry.
                    if (IsLessThanOrEqual(sampleZoneClass, @"1.3.6.1.4.1.1206.4.2.4.3.3.1.2" + rowPointerSensor))
                    {
                        rowPointerVehClass = string.Format(".{0}", sampleZoneClass);
                        CreatePdu(PduType.Get);
                        // The index order is class, then entry, then zone. For zone 2, entry 5 and
                        // class 1 this gives 1.3.6.1.4.1.1206.4.2.4.3.4.1.8.1.5.2.
                        AddVariable(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + rowPointerVehClass + rowPointerSample + rowPointerSensor);
                        variables = Get();
                        if (variables == null)
                        {
                            // Breaking here returns null, because result is either still at its
                            // initial null or was cleared on the previous pass.
                            break;
                        }
                        sequenceNumberValue = null;
                        variables.TryGetValue(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + rowPointerVehClass + rowPointerSample + rowPointerSensor, out sequenceNumberValue);

                        // The dynamic conversion turns the boxed reply value into int?, and a
                        // missing value gives null.
                        sequenceNumberBefore = (dynamic)sequenceNumberValue;

                        CreatePdu(PduType.Get);
                        AddVariable(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.3" + rowPointerVehClass + rowPointerSample + rowPointerSensor);
                        AddVariable(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.4" + rowPointerVehClass + rowPointerSample + rowPointerSensor);
                        AddVariable(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.5" + rowPointerVehClass + rowPointerSample + rowPointerSensor);
                        AddVariable(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.6" + rowPointerVehClass + rowPointerSample + rowPointerSensor);
                        AddVariable(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.7" + rowPointerVehClass + rowPointerSample + rowPointerSensor);
                        // Column .8 is requested in the same PDU as the data columns, so this
                        // second reading comes from the same reply as the returned values.
                        AddVariable(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + rowPointerVehClass + rowPointerSample + rowPointerSensor);

                        variables = Get();
                        if (variables == null)
                        {
                            break;
                        }
                        sequenceNumberValue = null;
                        variables.TryGetValue(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + rowPointerVehClass + rowPointerSample + rowPointerSensor, out sequenceNumberValue);
                        sequenceNumberAfter = (dynamic)sequenceNumberValue;

                        result = new SnmpModels.SampleDataEntry
                        {
                            SensorZoneNumber = sensorZoneNumber,
                            SampleEntryNum = sampleEntryNum,
                            SampleZoneClass = sampleZoneClass,
                            SampleEndTime = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.3" + rowPointerVehClass + rowPointerSample + rowPointerSensor),
                            SampleVolumeData = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.4" + rowPointerVehClass + rowPointerSample + rowPointerSensor),
                            SamplePercentOccupancy = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.5" + rowPointerVehClass + rowPointerSample + rowPointerSensor),
                            SampleSpeedData = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.6" + rowPointerVehClass + rowPointerSample + rowPointerSensor),
                            SampleZoneStatus = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.7" + rowPointerVehClass + rowPointerSample + rowPointerSensor),
                            SampleSequenceNumber = variables.GetValueOrDefault(@"1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + rowPointerVehClass + rowPointerSample + rowPointerSensor)
                        };
                    }

                    // A row is accepted only when both readings exist and are equal. For example,
                    // 17 before and 18 after clears the result and tries entry 6 after entry 5,
                    // while 17 and 17 stop the search.
                    if (sequenceNumberBefore != sequenceNumberAfter || (!sequenceNumberBefore.HasValue && !sequenceNumberAfter.HasValue))
                    {
                        result = null;
                        sampleEntryNum++;
                    }
                    else
                    {
                        // result keeps the row just read, and the loop condition then ends the
                        // search.
                        searching = false;
                    }

                }

            }

            return result;
        }

    }
}
