/*
 * Persisted single sample: accuracy, period, time, data source asset and type, sample type and
 * unit, a raw byte value, and the foreign key plus navigation to the classification data group
 * that owns it.
 */
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using System;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public class SampleDb : ISampleDb, IPersistenceEntity
    {
        public int Id { get; set; }
        public int Accuracy { get; set; }
        public string DataSourceAsset { get; set; }
        public DataSourceType DataSourceType { get; set; }
        public int Period { get; set; }
        public DateTime SampleTime { get; set; }
        /// <summary>
        /// Stored as raw bytes; this class applies no encoding or length rule.
        /// </summary>
        public byte[] Value { get; set; }
        public int MeasurementClassificationDataFk { get; set; }
        public SampleType SampleType { get; set; }
        public SampleUnitType SampleUnitType { get; set; }
        public MeasurementClassificationDataDb MeasurementClassificationData { get; set; }
    }
}
