/*
 * Persisted key/value parameter of a classification. The value is raw bytes, and the row carries
 * both the parent's integer key and a navigation to it.
 */
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public class MeasurementClassificationParameterDb : IMeasurementClassificationParameterDb, IPersistenceEntity
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public byte[] Value { get; set; }
        public int MeasurementClassificationFk { get; set; }
        public MeasurementClassificationDb MeasurementClassification { get; set; }
    }
}
