/*
 * Persisted key/value status entry for an associated asset, identified by an integer Id.
 */
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public class SensorStatus : ISensorStatus, IPersistenceEntity
    {
        public int Id { get; set; }
        public string AssociatedAsset { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
