/*
 * Read-only view of a classification data group: its samples, plus the foreign key and navigation
 * to the parent MeasurementDb.
 */
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public interface IMeasurementClassificationDataDb
    {
        public int Id { get; }
        public string Uid { get; }
        public int MeasurementFk { get; }
        public ICollection<SampleDb> Samples { get; }
        public MeasurementDb Measurement { get; }
    }
}
