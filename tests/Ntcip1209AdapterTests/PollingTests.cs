using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.WorkerService;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Ntcip1209AdapterTests
{
    public class AlarmTests
    {
        [Fact]
        public async Task CurrentAlarmsArePostedPerUnitAndARefusedPostIsNotFatal()
        {
            using var env = new TestEnvironment();
            var port = TestEnvironment.FreeTcpPort();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var host = env.StartHost("--TaskAlarm:Enabled=true", $"--OmniaServerRestClientConfig:OmniaRestEndpoint=http://127.0.0.1:{port}/api/");
            var alarms = host.Services.GetRequiredService<IAlarmService>();
            alarms.SetAlarm("du-a", AlarmType.Diagnostic, new AlarmDb { AssociatedAsset = "du-a", Code = "DIAGNOSTIC", Description = "Hardware fault" });
            alarms.SetAlarm("du-a", AlarmType.CollectMeasures, new AlarmDb { AssociatedAsset = "du-a", Code = "MEASUREMENT", EndTime = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc) });

            var refused = await listener.GetContextAsync();
            refused.Response.StatusCode = 500;
            refused.Response.Close();
            var posted = await listener.GetContextAsync();
            var body = JObject.Parse(new StreamReader(posted.Request.InputStream, Encoding.UTF8).ReadToEnd());
            posted.Response.Close();

            Assert.Equal("/api/detectionunits/du-a/alarms?token=123", posted.Request.Url.PathAndQuery);
            var open = body["Alarms"].Single(a => (string)a["Code"] == "DIAGNOSTIC");
            Assert.Equal("Hardware fault", (string)open["Description"]);
            Assert.NotNull((string)open["StartTime"]);
            Assert.Null((string)open["EndTime"]);
            var closed = body["Alarms"].Single(a => (string)a["Code"] == "MEASUREMENT");
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), (DateTime)closed["EndTime"]);
            Assert.Null((string)closed["StartTime"]);
        }
    }

    public class CollectDataTests
    {
        private static JToken Sample(JToken samples, int type) => samples.Single(s => (int)s["Type"]["Type"] == type)["Value"];

        [Fact]
        public void MeasurementsPerClassAndAggregatedAreSentOncePerSampleTime()
        {
            using var env = new TestEnvironment();
            env.StartHost("--TaskCollectDataFromTSS:Enabled=true");

            var message = env.WaitForMessages("MeasurementsLive", 1).Single();
            Thread.Sleep(3000);

            Assert.Single(env.WaitForMessages("MeasurementsLive", 1));
            var items = message["Items"];
            Assert.Equal(4, items.Count());
            var aggregated = items.Single(m => (string)m["AssociatedAsset"] == "det-1" && !m["Classifications"].Any())["Samples"];
            Assert.Equal(15, (double)Sample(aggregated, 0));
            Assert.Equal(51.2, (double)Sample(aggregated, 1));
            Assert.Equal(10, (double)Sample(aggregated, 2));
            var time = (DateTime)aggregated[0]["SampleTime"];
            Assert.Equal(0, time.Minute % 5 * 60 + time.Second);
            var classes = items.Single(m => (string)m["AssociatedAsset"] == "det-1" && m["Classifications"].Any())["Classifications"];
            Assert.Equal(new[] { "class-car", "class-truck" }, classes.Select(c => (string)c["UId"]));
            Assert.Equal(12, (double)Sample(classes[0]["Samples"], 0));
            Assert.Equal(52, (double)Sample(classes[0]["Samples"], 1));
            Assert.Equal(48, (double)Sample(classes[1]["Samples"], 1));
        }

        [Fact]
        public void TooFewClassificationsRaiseAnAlarmThatAGoodRunCloses()
        {
            using var env = new TestEnvironment();
            env.WriteStatusMap(env.TssPort, new[] { "class-car" }, 1, 2);
            var host = env.StartHost("--TaskCollectDataFromTSS:Enabled=true");
            var alarms = host.Services.GetRequiredService<IAlarmService>();

            Assert.Equal("MEASUREMENT", TestEnvironment.WaitForAlarm(alarms, a => a.EndTime == null)?.Code);
            env.WriteStatusMap(env.TssPort, new[] { "class-car", "class-truck" }, 1, 2);
            Assert.NotNull(TestEnvironment.WaitForAlarm(alarms, a => a.EndTime != null));
            Assert.Equal("MEASUREMENT", alarms.GetAllCurrentAlarms().Single().Item2.Code);
        }

        [Fact]
        public void ARefusedLiveSendIsStoredThenResentOfflineOnce()
        {
            using var env = new TestEnvironment();
            var host = env.StartHost("--TaskCollectDataFromTSS:Enabled=true", "--TaskCollectDataFromTSS:OutcomingQueueLive=LiveMissing");

            var resent = env.WaitForMessages("MeasurementsOffline", 1).Single();
            Thread.Sleep(3000);

            Assert.Single(env.WaitForMessages("MeasurementsOffline", 1));
            Assert.Empty(host.Services.GetRequiredService<IMeasurementDbRepository>().GetAll());
            var raw = resent["Items"].Single(m => (string)m["AssociatedAsset"] == "det-2" && m["Classifications"].Any());
            var volume = raw["Classifications"][0]["Samples"].Single(s => (int)s["Type"]["Type"] == 0)["Value"];
            Assert.Equal(BitConverter.GetBytes(2.0), Convert.FromBase64String((string)volume));
        }
    }

    public class AssetsAlignmentTests
    {
        [Fact]
        public void NewZonesAreCreatedAndGoneOnesDeleted()
        {
            using var env = new TestEnvironment();
            env.WriteStatusMap(env.TssPort, new[] { "class-car" }, 1, 3);
            env.StartHost("--TaskAssetsAlignment:Enabled=true", "--TaskAssetsAlignment:SystemUid=sys-9", "--TaskAssetsAlignment:DetectorTypeId=7");

            var requests = env.WaitForMessages("AssetRequests", 2).Take(2).ToList();

            var created = requests[0]["Content"]["Items"].Single();
            Assert.Equal(0, (int)requests[0]["Type"]);
            Assert.Equal("2", (string)created["Code"]);
            Assert.Equal("DU1-2", (string)created["ExternalId"]);
            Assert.Equal("sys-9", (string)created["SystemUid"]);
            Assert.Equal(7, (int)created["DeviceTypeId"]);
            Assert.Equal(1, (int)created["Parameters"].Single(p => (string)p["Key"] == "DetectionUnitId")["Value"]);
            Assert.Equal(1, (int)requests[1]["Type"]);
            Assert.Equal("det-3", (string)requests[1]["Content"]["Items"].Single()["Uid"]);
        }

        [Fact]
        public void AUnitWithoutDetectorsGetsOneForEveryZone()
        {
            using var env = new TestEnvironment();
            env.WriteStatusMap(env.TssPort, new[] { "class-car" });
            env.StartHost("--TaskAssetsAlignment:Enabled=true");

            var request = env.WaitForMessages("AssetRequests", 1)[0];

            Assert.Equal(0, (int)request["Type"]);
            Assert.Equal(new[] { "DU1-1", "DU1-2" }, request["Content"]["Items"].Select(d => (string)d["ExternalId"]));
        }
    }
}
