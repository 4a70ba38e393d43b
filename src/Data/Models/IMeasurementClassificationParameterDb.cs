/*
 * Read-only view of one classification parameter: a key, a raw byte value and the link back to its
 * classification.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public interface IMeasurementClassificationParameterDb
    {
        public int Id { get; }
        public string Key { get; }
        public byte[] Value { get; }
        public int MeasurementClassificationFk { get; }
        public MeasurementClassificationDb MeasurementClassification { get; }
    }
}
