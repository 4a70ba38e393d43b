/*
 * Groups five integer image settings for one zone; nothing here limits their ranges, so callers
 * must supply meaningful codes.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels
{
    public class ImageData
    {
        public int ImageZoneNumber { get; set; }

        public int ImageType { get; set; }

        public int ImageOverlayType { get; set; }

        public int ImageFormat { get; set; }

        public int ImageQuality { get; set; } 
    }
}
