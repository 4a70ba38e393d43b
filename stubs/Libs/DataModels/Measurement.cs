// Stand-in for the maker's data model library: measurements, their classes and samples.
using System;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Libs.DataModels
{
    public enum MeasurementType
    {
        Raw
    }

    // Only used as an entity property type by src/.
    public enum MeasurementClassificationType
    {
    }

    // Only used as an entity property type by src/.
    public enum DataSourceType
    {
    }

    public enum SampleType
    {
        Volume,
        Speed,
        Occupancy,
        PercentOccupancy
    }

    public enum SampleUnitType
    {
        Discrete,
        Percentage,
        KilometersPerHour
    }

    public class SampleTypeInfo
    {
        public SampleType Type { get; set; }
        public SampleUnitType Unit { get; set; }
    }

    public class Sample
    {
        public DateTime SampleTime { get; set; }

        // A number when measured, a byte[] when reloaded from the database.
        public object Value { get; set; }
        public int Period { get; set; }
        public SampleTypeInfo Type { get; set; }
        public int Accuracy { get; set; }
    }

    public class MeasurementClassificationData
    {
        // Uid of the measurement class.
        public string UId { get; set; }
        public List<Sample> Samples { get; set; } = new List<Sample>();
    }

    public class MeasurementClassification
    {
    }

    public class Measurement
    {
        public string AssociatedAsset { get; set; }
        public DateTime MeasurementTime { get; set; }
        public MeasurementType Type { get; set; }
        public List<MeasurementClassificationData> Classifications { get; set; } = new List<MeasurementClassificationData>();
        public List<Sample> Samples { get; set; } = new List<Sample>();
    }

    public class MeasurementCollection
    {
        public MeasurementCollection()
        {
            Items = new List<Measurement>();
        }

        public MeasurementCollection(List<Measurement> items)
        {
            Items = items ?? new List<Measurement>();
        }

        public List<Measurement> Items { get; set; }
    }
}
