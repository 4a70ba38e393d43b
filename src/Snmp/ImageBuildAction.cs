/*
 * Integer codes written to the image-build action OID to start or cancel a build.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    public enum ImageBuildAction
    {
        Begin_Image_Build = 1,
        Cancel_Build_In_Progress = 2
    }
}
