// Stand-in for the maker's status map library: assets read from a JSON file keyed by asset type name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Braroro.Elvovia.TC.Libs.DataModels;
using Newtonsoft.Json;

namespace Braroro.Elvovia.TC.Libs.StatusMap
{
    // The file looks like { "DetectionUnit": [ {asset}, ... ], "TrafficDetector": [ ... ] }.
    // It is read anew on each call, so edits show up at once.
    public class JsonStatusMap : IStatusMap, IAssetStore
    {
        private readonly string file;

        public JsonStatusMap(string file)
        {
            this.file = file ?? throw new ArgumentNullException(nameof(file));
        }

        public IAssetStore Asset => this;

        List<Asset> IAssetStore.GetAll(string assetType)
        {
            if (assetType != null && Load().TryGetValue(assetType, out var assets) && assets != null)
            {
                return assets.Where(a => a != null).ToList();
            }

            return new List<Asset>();
        }

        Asset IAssetStore.Get(string uid)
        {
            if (uid == null)
            {
                return null;
            }

            return Load().Values
                .Where(list => list != null)
                .SelectMany(list => list)
                .FirstOrDefault(a => a != null && a.Uid == uid);
        }

        // A missing file throws FileNotFoundException; an empty file means no assets.
        private Dictionary<string, List<Asset>> Load()
        {
            var json = File.ReadAllText(file);
            return JsonConvert.DeserializeObject<Dictionary<string, List<Asset>>>(json)
                ?? new Dictionary<string, List<Asset>>();
        }
    }
}
