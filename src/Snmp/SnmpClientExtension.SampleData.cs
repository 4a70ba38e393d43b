/*
 * Reads sample data rows and zone class labels for one sensor zone over SNMP. Each method first
 * reads the zone's class count, and for the full read also its collection count, from the zone's
 * row under ...4.3.3.1. It then walks the table under ...4.3.4.1 or ...4.3.5.1 with OIDs indexed
 * by class, then collection where used, then zone. The sample methods read a collection's sequence
 * number before its first class and again with its last class. They keep the collection only when
 * both readings agree and are non-null, and re-read a mismatched collection once. A null Get
 * returns null, while a zone that fails the range check returns an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    public partial class SnmpClientExtension : SnmpClient, ISnmpClientNtcip1209, Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient.ISnmpClient
    {
        /// <summary>
        /// Returns every stored collection for the zone, highest collection number first and,
        /// within each collection, highest class first. A collection that does not read stable
        /// after one retry is left out rather than failing the call.
        /// </summary>
        public List<SampleDataEntry> RetrieveAllSampleDataForASensorZone(int sensorZoneNumber)
        {
            CreateRequest();
            var sampleDatas = new List<SampleDataEntry>();
            if (IsLessThanOrEqual(sensorZoneNumber, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
            {
                var sensorZoneIndex = $".{sensorZoneNumber}";
                var sampleCollectionIndex = string.Empty;
                var sampleEntryIndex = string.Empty;
                int? sequenceNumberBefore = null;
                int? sequenceNumberAfter = null;
                int? readAgainEntryNum = null;

                // creation of an SNMP request for obtaining the number of zone classes and max number of collection sets in one zone class
                CreatePdu();
                AddVariable("1.3.6.1.4.1.1206.4.2.4.3.3.1.1" + sensorZoneIndex);
                AddVariable("1.3.6.1.4.1.1206.4.2.4.3.3.1.2" + sensorZoneIndex);

                // SNMP request
                var zoneClassValuesDictionary = Get();

                if (zoneClassValuesDictionary != null)
                {
                    // try to retrieve the max number of collection sets in one zone class and the number of zone classes
                    zoneClassValuesDictionary.TryGetValue("1.3.6.1.4.1.1206.4.2.4.3.3.1.1" + sensorZoneIndex, out var valueFromDictionary);
                    // A missing count becomes 0, so the loops below do not run and an empty list
                    // is returned.
                    int numberOfSampleCollectionsInOneZoneClass = (dynamic)valueFromDictionary ?? 0;
                    zoneClassValuesDictionary.TryGetValue("1.3.6.1.4.1.1206.4.2.4.3.3.1.2" + sensorZoneIndex, out valueFromDictionary);
                    int numberOfZoneClasses = (dynamic)valueFromDictionary ?? 0;

                    // loop through the number of sample collections (i.e. sample collection sets, or "collection" or "frame" in snmpwalk info)
                    // from the biggest number to the smallest one (new to old)
                    for (int entryNumIndex = numberOfSampleCollectionsInOneZoneClass;
                        entryNumIndex >= 1;
                        entryNumIndex--)
                    {
                        // sampleEntryIndex, which holds the class number, is appended before
                        // sampleCollectionIndex, which holds the collection number, in every OID
                        // of this loop.
                        sampleCollectionIndex = $".{entryNumIndex}";

                        // loop through the number of zone classes
                        for (int zoneClassRowIndex = numberOfZoneClasses;
                            zoneClassRowIndex > 0;
                            zoneClassRowIndex--)
                        {
                            sampleEntryIndex = $".{zoneClassRowIndex}";

                            // obtaining the sequence number in the row number = number of zone classes,
                            // when we start a sample collection set
                            if (zoneClassRowIndex == numberOfZoneClasses)
                            {
                                // creation of an SNMP request for obtaining the sequence number of a sample collection set
                                CreatePdu();
                                // For zone 4, collection 2 and class 3, this requests
                                // 1.3.6.1.4.1.1206.4.2.4.3.4.1.8.3.2.4.
                                AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);

                                // SNMP request
                                zoneClassValuesDictionary = Get();
                                if (zoneClassValuesDictionary == null)
                                {
                                    // Returning here discards every row already added, including
                                    // collections that had already read stable.
                                    return null;
                                }

                                zoneClassValuesDictionary.TryGetValue(
                                    "1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + sampleEntryIndex +
                                    sampleCollectionIndex + sensorZoneIndex, out valueFromDictionary);
                                // A missing sequence number gives null, which makes this
                                // collection count as unstable in the test below.
                                sequenceNumberBefore = (dynamic)valueFromDictionary;
                            }

                            // creation of an SNMP request for obtaining zone data for a sample collection set and an entry
                            CreatePdu();
                            AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.3" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);
                            AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.4" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);
                            AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.5" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);
                            AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.6" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);
                            AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.7" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);
                            AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);

                            // SNMP request
                            zoneClassValuesDictionary = Get();
                            if (zoneClassValuesDictionary == null)
                            {
                                return null;
                            }

                            // The after reading comes from the same reply as class 1's data, which
                            // is the last row read for this collection. With a single class, both
                            // readings come from row 1, in two separate requests.
                            if (zoneClassRowIndex == 1)
                            {
                                zoneClassValuesDictionary.TryGetValue(
                                    "1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + sampleEntryIndex +
                                    sampleCollectionIndex + sensorZoneIndex, out valueFromDictionary);
                                sequenceNumberAfter = (dynamic)valueFromDictionary;
                            }

                            // Create a new entry
                            sampleDatas.Add(new SampleDataEntry
                            {
                                SensorZoneNumber = sensorZoneNumber,
                                SampleEntryNum = entryNumIndex,
                                SampleZoneClass = zoneClassRowIndex,
                                SampleEndTime = (dynamic)zoneClassValuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.3" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex),
                                SampleVolumeData = (dynamic)zoneClassValuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.4" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex),
                                SamplePercentOccupancy = (dynamic)zoneClassValuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.5" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex),
                                SampleSpeedData = (dynamic)zoneClassValuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.6" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex),
                                SampleZoneStatus = (dynamic)zoneClassValuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.7" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex),
                                SampleSequenceNumber = (dynamic)zoneClassValuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex),
                            });
                        }

                        // Example with 3 collections: collection 3 reads 41 before and 42 after,
                        // so its rows are removed, readAgainEntryNum becomes 3, and the increment
                        // cancels the loop's decrement so collection 3 is read again. On a second
                        // mismatch readAgainEntryNum already equals 3, so the increment is skipped
                        // and the loop moves on to collection 2 without those rows.
                        if (sequenceNumberBefore != sequenceNumberAfter || (sequenceNumberBefore == null && sequenceNumberAfter == null))
                        {
                            // RemoveAll matches on SampleEntryNum, which is set to entryNumIndex
                            // for every row added in this pass, so rows from other collections
                            // stay in the list.
                            sampleDatas.RemoveAll(sampleDataEntry => sampleDataEntry.SampleEntryNum == entryNumIndex);

                            // read the collection once more (it may have changed while it was read), then leave it out
                            if (readAgainEntryNum != entryNumIndex)
                            {
                                readAgainEntryNum = entryNumIndex;
                                entryNumIndex++;
                            }
                        }
                    }
                }
                else
                {
                    sampleDatas = null;
                }
            }
            return sampleDatas;
        }

        /// <summary>
        /// Reads only collection index 0 for every class of the zone, so each entry carries
        /// SampleEntryNum 0. It uses the same before-and-after sequence check as
        /// RetrieveAllSampleDataForASensorZone.
        /// </summary>
        public List<SampleDataEntry> RetrieveInProgressSampleDataForASensorZone(int sensorZoneNumber)
        {
            CreateRequest();
            var sampleDatas = new List<SampleDataEntry>();
            if (IsLessThanOrEqual(sensorZoneNumber, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
            {
                int entryNumIndex = 0;
                int numberOfZoneClasses = 0;
                bool keepLooping = true;
                bool readAgain = true;

                string sensorZoneIndex = $".{sensorZoneNumber}";
                var sampleCollectionIndex = string.Empty;
                var sampleEntryIndex = string.Empty;
                int? sequenceNumberBefore = null;
                int? sequenceNumberAfter = null;

                // The collection index stays .0 for every request in this method.
                sampleCollectionIndex = $".{entryNumIndex}";

                // creation of an SNMP request for obtaining the number of zone classes
                CreatePdu();
                AddVariable("1.3.6.1.4.1.1206.4.2.4.3.3.1.2" + sensorZoneIndex);

                // SNMP request
                var zoneClassValuesDictionary = Get();

                if (zoneClassValuesDictionary != null)
                {
                    // try to retrieve the number of zone classes
                    if (zoneClassValuesDictionary.TryGetValue("1.3.6.1.4.1.1206.4.2.4.3.3.1.2" + sensorZoneIndex, out var valueFromDictionary))
                    {
                        // If the count key is absent, this whole block is skipped and an empty
                        // list, not null, is returned.
                        numberOfZoneClasses = (dynamic)valueFromDictionary;

                        do
                        {
                            // With zero classes the loop does not run and both readings keep their
                            // previous values, null on the first pass. The method then retries
                            // once and returns an empty list.
                            for (int zoneClassRowIndex = numberOfZoneClasses; zoneClassRowIndex > 0; zoneClassRowIndex--)
                            {
                                sampleEntryIndex = $".{zoneClassRowIndex}";

                                if (zoneClassRowIndex == numberOfZoneClasses)
                                {
                                    // creation of an SNMP request for obtaining the sequence number of the sample collection set in progress
                                    CreatePdu();
                                    AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);

                                    // SNMP request
                                    zoneClassValuesDictionary = Get();
                                    if (zoneClassValuesDictionary == null)
                                    {
                                        return null;
                                    }

                                    zoneClassValuesDictionary.TryGetValue(
                                        "1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + sampleEntryIndex +
                                        sampleCollectionIndex + sensorZoneIndex, out valueFromDictionary);
                                    sequenceNumberBefore = (dynamic)valueFromDictionary;
                                }

                                // creation of an SNMP request for obtaining data for the sample collection set of values in progress and an entry
                                CreatePdu();
                                AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.3" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);
                                AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.4" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);
                                AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.5" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);
                                AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.6" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);
                                AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.7" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);
                                AddVariable("1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex);

                                // SNMP request
                                zoneClassValuesDictionary = Get();
                                if (zoneClassValuesDictionary == null)
                                {
                                    return null;
                                }

                                if (zoneClassRowIndex == 1)
                                {
                                    zoneClassValuesDictionary.TryGetValue(
                                        "1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + sampleEntryIndex +
                                        sampleCollectionIndex + sensorZoneIndex, out valueFromDictionary);
                                    sequenceNumberAfter = (dynamic)valueFromDictionary;
                                }

                                // Create a new entry
                                sampleDatas.Add(new SampleDataEntry
                                {
                                    SensorZoneNumber = sensorZoneNumber,
                                    SampleEntryNum = entryNumIndex,
                                    SampleZoneClass = zoneClassRowIndex,
                                    SampleEndTime = (dynamic)zoneClassValuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.3" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex),
                                    SampleVolumeData = (dynamic)zoneClassValuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.4" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex),
                                    SamplePercentOccupancy = (dynamic)zoneClassValuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.5" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex),
                                    SampleSpeedData = (dynamic)zoneClassValuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.6" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex),
                                    SampleZoneStatus = (dynamic)zoneClassValuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.7" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex),
                                    SampleSequenceNumber = (dynamic)zoneClassValuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.4.1.8" + sampleEntryIndex + sampleCollectionIndex + sensorZoneIndex),
                                });
                            }
                            // The readings must be equal and at least one non-null; being equal,
                            // both are then non-null.
                            if (sequenceNumberBefore == sequenceNumberAfter && (sequenceNumberBefore != null || sequenceNumberAfter != null))
                            {
                                keepLooping = false;
                            } else
                            {
                                // read the collection once more (it may have changed while it was read), then give up
                                sampleDatas.Clear();
                                // readAgain lets exactly one retry through. The first mismatch
                                // keeps looping and clears readAgain, and a second mismatch ends
                                // the loop with the list already cleared, so an unstable read
                                // returns an empty list rather than null.
                                keepLooping = readAgain;
                                readAgain = false;
                            }
                        } while (keepLooping);
                    }
                }
                else
                {
                    sampleDatas = null;
                }
            }
            return sampleDatas;
        }

        /// <summary>
        /// Returns one label per class, highest class first, from column .1 of the table under
        /// ...4.3.5.1, indexed by class and then zone.
        /// </summary>
        public List<ZoneClassEntry> RetrieveSensorZoneClassLabels(int sensorZoneNumber)
        {
            var sensorZoneClasses = new List<ZoneClassEntry>();
            CreateRequest();

            if (IsLessThanOrEqual(sensorZoneNumber, "1.3.6.1.4.1.1206.4.2.4.1.4.0"))
            {
                string sensorZoneIndex = $".{sensorZoneNumber}";
                string sampleZoneClassIndex = string.Empty;

                // creation of an SNMP request for obtaining the number of zone classes
                CreatePdu();
                AddVariable("1.3.6.1.4.1.1206.4.2.4.3.3.1.2" + sensorZoneIndex);

                // SNMP request
                var valuesDictionary = Get();
                if (valuesDictionary != null)
                {
                    // try to retrieve the number of zone classes
                    if (valuesDictionary.TryGetValue("1.3.6.1.4.1.1206.4.2.4.3.3.1.2" + sensorZoneIndex, out var valueFromDictionary))
                    {
                        // A count of 0 or less makes the loop below skip, leaving an empty list.
                        int numberOfZoneClasses = (dynamic)valueFromDictionary;

                        // loop through the number of zone classes
                        for (int indexOfZoneClass = numberOfZoneClasses;
                            indexOfZoneClass > 0;
                            indexOfZoneClass--)
                        {
                            sampleZoneClassIndex = $".{indexOfZoneClass}";
                            CreatePdu();
                            AddVariable("1.3.6.1.4.1.1206.4.2.4.3.5.1.1" + sampleZoneClassIndex + sensorZoneIndex);

                            // SNMP request
                            valuesDictionary = Get();
                            if (valuesDictionary == null)
                            {
                                // A null label read discards the labels already collected and
                                // returns null.
                                sensorZoneClasses = null;
                                break;
                            }
                            // Create a new entry
                            sensorZoneClasses.Add(new ZoneClassEntry
                            {
                                SensorZoneNumber = sensorZoneNumber,
                                SampleZoneClass = indexOfZoneClass,
                                ZoneClassLabel = (dynamic)valuesDictionary.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.4.3.5.1.1" + sampleZoneClassIndex + sensorZoneIndex)
                            });
                        }
                    }
                }
                else
                {
                    sensorZoneClasses = null;
                }
            }
            return sensorZoneClasses;
        }
    }
}
