/*
 * Contract for asynchronously posting an alarm collection for an asset, identified by its GUID
 * string and asset type.
 */
using System.Threading.Tasks;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Rest
{
    public interface IOmniaServerRestClient
    {
        Task PostAlarmAsync(Model.AlarmCollection alarm, string assetGuid, Libs.DataModels.AssetType assetType);

    }
}
