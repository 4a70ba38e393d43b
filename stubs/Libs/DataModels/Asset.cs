// Stand-in for the maker's data model library: assets (detection units, detectors) and their parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Braroro.Elvovia.TC.Libs.DataModels
{
    public enum AssetType
    {
        ActiveDevice_DetectorUnit,
        Sensor
    }

    public enum AssetCategoryType
    {
        Traffic
    }

    public class AssetParameter
    {
        public string Key { get; set; }
        public object Value { get; set; }
    }

    public class Asset
    {
        public string Uid { get; set; }
        public int Id { get; set; }
        public string ExternalId { get; set; }
        public string Code { get; set; }
        public string SystemUid { get; set; }
        public string Description { get; set; }
        public AssetType Type { get; set; }
        public AssetCategoryType Category { get; set; }
        public int DeviceTypeId { get; set; }
        public DateTime LastUpdate { get; set; }
        public List<AssetParameter> Parameters { get; set; } = new List<AssetParameter>();

        // Uids of the measurement classes, in class order.
        public List<string> MeasurementClassifications { get; set; } = new List<string>();

        // Sets the value of the parameter with this key, adding it when missing.
        public void AddOrUpdateParameter(string key, object value)
        {
            if (Parameters == null)
            {
                Parameters = new List<AssetParameter>();
            }

            var parameter = Parameters.FirstOrDefault(p => p.Key == key);
            if (parameter == null)
            {
                Parameters.Add(new AssetParameter { Key = key, Value = value });
            }
            else
            {
                parameter.Value = value;
            }
        }
    }

    public class AssetCollection
    {
        public AssetCollection(List<Asset> items)
        {
            Items = items ?? new List<Asset>();
        }

        public List<Asset> Items { get; set; }
    }
}
