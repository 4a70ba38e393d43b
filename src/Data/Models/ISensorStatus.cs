/*
 * A sensor status: a key and value attached to an asset, with a settable integer Id.
 */
using System.ComponentModel.DataAnnotations;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public interface ISensorStatus
    {
        public int Id { get; set; }
        public string AssociatedAsset { get; }
        public string Key { get; }
        public string Value { get; }
    }
}
