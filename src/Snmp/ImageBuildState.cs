/*
 * Integer codes compared against image-build state values polled from the device.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    public enum ImageBuildState
    {
        Image_Building_In_Process = 1,
        Image_Successfully_Built = 2,
        Image_Failed_to_Build = 3
    }
}
