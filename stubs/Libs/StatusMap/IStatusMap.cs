// Stand-in for the maker's status map library: read access to the known assets.
using System.Collections.Generic;
using Braroro.Elvovia.TC.Libs.DataModels;

namespace Braroro.Elvovia.TC.Libs.StatusMap
{
    public interface IStatusMap
    {
        IAssetStore Asset { get; }
    }

    public interface IAssetStore
    {
        // All assets of a type (e.g. "DetectionUnit", "TrafficDetector"); empty when none.
        List<Asset> GetAll(string assetType);

        // The asset with this Uid, of any type; null when absent.
        Asset Get(string uid);
    }
}
