/*
 * Three alarm categories with fixed values 0, 1 and 2. Because Diagnostic is 0, it is the enum's
 * default value.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public enum AlarmType
    {
        Diagnostic = 0,
        CollectMeasures = 1,
        AlignAsset = 2
    }
}
