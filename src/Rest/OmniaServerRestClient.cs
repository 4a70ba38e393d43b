/*
 * Posts an alarm collection for one asset to the central server's detection-unit alarm route as
 * JSON, using the endpoint base from the injected config. Each call builds its own HttpClient,
 * serializes the collection and posts it. A non-success status is turned into an exception, which
 * is caught and logged as a warning like any network or serialization failure, so the returned
 * task never faults.
 */
using Newtonsoft.Json;
using Braroro.Elvovia.TC.Libs.Abstractions.Logging;
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Rest.Model;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Rest
{
    public class OmniaServerRestClient : IOmniaServerRestClient
    {
        private IOmniaServerRestClientConfig omniaServerRestClientConfig;

        public OmniaServerRestClient(IOmniaServerRestClientConfig omniaServerRestClientConfig)
        {
            this.omniaServerRestClientConfig = omniaServerRestClientConfig;
        }

        public async Task PostAlarmAsync(AlarmCollection alarm, string assetGuid, AssetType assetType)
        {
            string controllerType = "detectionunits";

            try
            {
                using (var client = new HttpClient())
                {
                    // The configured endpoint is concatenated directly, so it needs its own
                    // trailing slash: an endpoint ending in "api/" yields "api/detectionunits/".
                    // The added trailing slash makes the relative path resolve beneath this
                    // segment instead of replacing it.
                    client.BaseAddress = new Uri(omniaServerRestClientConfig.OmniaRestEndpoint + controllerType + "/");
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var httpContent = new StringContent(JsonConvert.SerializeObject(alarm), Encoding.UTF8, "application/json");
                    // The path is relative to the base address: the asset GUID followed by the
                    // alarms route.
                    var response = await client.PostAsync($"{assetGuid}/alarms?token=123", httpContent);
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new Exception($"Unable to send diagnostic data. Status code: {response.StatusCode}, Content: {await response.Content.ReadAsStringAsync()}");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(ex);
            }
        }
    }
}
