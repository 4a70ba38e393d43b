/*
 * Read-only view of a single sample: accuracy, period, time and raw byte value, enums for data
 * source, sample type and unit, and the link to its classification data group.
 */
using Braroro.Elvovia.TC.Libs.DataModels;
using System;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public interface ISampleDb
    { 
        public int Id { get; }
        public int Accuracy { get; }
        public string DataSourceAsset { get; }
        public DataSourceType DataSourceType { get; }
        public int Period { get; }
        public DateTime SampleTime { get; }
        public byte[] Value { get; }
        /// <summary>
        /// Integer key of the owning classification data group, paired with the navigation below.
        /// </summary>
        public int MeasurementClassificationDataFk { get; }
        public SampleType SampleType { get; }
        public SampleUnitType SampleUnitType { get; }
        public MeasurementClassificationDataDb MeasurementClassificationData { get; }
    }
}
