/*
 * Persisted classification data group that sits between a MeasurementDb, reached through
 * MeasurementFk and Measurement, and the SampleDb rows in Samples. Together they form a
 * measurement, data group and sample tree.
 */
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public class MeasurementClassificationDataDb : IMeasurementClassificationDataDb, IPersistenceEntity
    {
        public int Id { get; set; }
        public string Uid { get; set; }
        public int MeasurementFk { get; set; }
        public ICollection<SampleDb> Samples { get; set; }
        public MeasurementDb Measurement { get; set; }
    }
}
