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

            // The first post gets 500. A second post arriving after it shows the task kept running
            // and posted again.
            var refused = await listener.GetContextAsync();
            refused.Response.StatusCode = 500;
            refused.Response.Close();
            var posted = await listener.GetContextAsync();
            var body = JObject.Parse(new StreamReader(posted.Request.InputStream, Encoding.UTF8).ReadToEnd());
            posted.Response.Close();

            // Both alarms belong to du-a and arrive in one post under that unit's path.
            Assert.Equal("/api/detectionunits/du-a/alarms?token=123", posted.Request.Url.PathAndQuery);
            var open = body["Alarms"].Single(a => (string)a["Code"] == "DIAGNOSTIC");
            Assert.Equal("Hardware fault", (string)open["Description"]);
            // The open alarm carries StartTime and no EndTime, while the closed one carries
            // EndTime and no StartTime.
            Assert.NotNull((string)open["StartTime"]);
            Assert.Null((string)open["EndTime"]);
            var closed = body["Alarms"].Single(a => (string)a["Code"] == "MEASUREMENT");
            // DateTime equality ignores Kind, so the Utc value set above matches this unspecified
            // one by ticks alone.
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), (DateTime)closed["EndTime"]);
            Assert.Null((string)closed["StartTime"]);
        }
    }

    public class CollectDataTests
    {
        /// <summary>
        /// Picks the one sample whose Type.Type equals type and returns its Value. Single throws on
        /// none or a duplicate.
        /// </summary>
        private static JToken Sample(JToken samples, int type) => samples.Single(s => (int)s["Type"]["Type"] == type)["Value"];

        /// <summary>Zone 2 with a second sample entry (end time 3300, sequence number 6) for both classes.</summary>
        private static readonly string[] SecondEntryOfZoneTwo = new[] { TestEnvironment.Sensor + "3.3.1.1.2 INTEGER 2" }
            .Concat(from zoneClass in new[] { 1, 2 }
                    from column in new[] { 3, 4, 5, 6, 7, 8 }
                    select $"{TestEnvironment.Sensor}3.4.1.{column}.{zoneClass}.2.2 INTEGER {(column == 3 ? 3300 : column == 8 ? 6 : 2)}")
            .ToArray();

        [Fact]
        public void MeasurementsPerClassAndAggregatedAreSentOncePerSampleTime()
        {
            // SecondEntryOfZoneTwo adds 13 data lines: one setting 3.3.1.1.2 to 2, then six
            // columns for each of classes 1 and 2. For example, class 1 column 3 becomes
            // "3.4.1.3.1.2.2 INTEGER 3300", and columns 4 to 7 get 2.
            using var env = new TestEnvironment(null, SecondEntryOfZoneTwo);
            env.StartHost("--TaskCollectDataFromTSS:Enabled=true");

            var message = env.WaitForMessages("MeasurementsLive", 1).Single();
            // The 3 s pause lets a second message for the same sample time appear, which
            // Assert.Single then rules out.
            Thread.Sleep(3000);

            Assert.Single(env.WaitForMessages("MeasurementsLive", 1));
            var items = message["Items"];
            Assert.Equal(4, items.Count());
            var aggregated = items.Single(m => (string)m["AssociatedAsset"] == "det-1" && !m["Classifications"].Any())["Samples"];
            // Aggregated volume 15 is car 12 plus truck 3, and type 1 matches the volume-weighted
            // mean of the classes: (52 × 12 + 48 × 3) / 15 = 51.2.
            Assert.Equal(15, (double)Sample(aggregated, 0));
            Assert.Equal(51.2, (double)Sample(aggregated, 1));
            Assert.Equal(10, (double)Sample(aggregated, 2));
            var time = (DateTime)aggregated[0]["SampleTime"];
            // The sample time must fall on a five-minute boundary, so minute % 5 × 60 + second is
            // 0.
            Assert.Equal(0, time.Minute % 5 * 60 + time.Second);
            var classes = items.Single(m => (string)m["AssociatedAsset"] == "det-1" && m["Classifications"].Any())["Classifications"];
            Assert.Equal(new[] { "class-car", "class-truck" }, classes.Select(c => (string)c["UId"]));
            Assert.Equal(12, (double)Sample(classes[0]["Samples"], 0));
            Assert.Equal(52, (double)Sample(classes[0]["Samples"], 1));
            Assert.Equal(48, (double)Sample(classes[1]["Samples"], 1));
            var twoEntries = items.Single(m => (string)m["AssociatedAsset"] == "det-2" && m["Classifications"].Any())["Classifications"];
            // det-2 has two entries, so each class holds two sets of three sample types.
            Assert.Equal(new[] { 6, 6 }, twoEntries.Select(c => c["Samples"].Count()));
        }

        [Fact]
        public void AZoneWithoutSampleDataIsLeftOut()
        {
            // Setting this value to 0 leaves zone 1 without samples, so only det-2's two items
            // remain.
            using var env = new TestEnvironment(null, TestEnvironment.Sensor + "3.3.1.1.1 INTEGER 0");
            env.StartHost("--TaskCollectDataFromTSS:Enabled=true");

            var items = env.WaitForMessages("MeasurementsLive", 1).Single()["Items"];

            Assert.Equal(new[] { "det-2", "det-2" }, items.Select(m => (string)m["AssociatedAsset"]));
        }

        [Fact]
        public void TooFewClassificationsRaiseAnAlarmThatAGoodRunClosesWhileAnotherUnitFails()
        {
            using var env = new TestEnvironment();
            // du-down points at a free port with no agent, so its collection fails. The main
            // unit's map has detectors 1 and 2 but no classifications.
            env.OtherUnits = new[] { TestEnvironment.OtherUnit("du-down", 2, TestEnvironment.FreeTcpPort()) };
            env.WriteStatusMap(env.TssPort, null, 1, 2);
            var host = env.StartHost("--TaskCollectDataFromTSS:Enabled=true");
            var alarms = host.Services.GetRequiredService<IAlarmService>();

            // Too few classifications open a MEASUREMENT alarm, and writing two classes into the
            // map closes it on a later run.
            Assert.Equal("MEASUREMENT", TestEnvironment.WaitForAlarm(alarms, a => a.AssociatedAsset == TestEnvironment.Unit && a.EndTime == null)?.Code);
            env.WriteStatusMap(env.TssPort, new[] { "class-car", "class-truck" }, 1, 2);
            Assert.NotNull(TestEnvironment.WaitForAlarm(alarms, a => a.AssociatedAsset == TestEnvironment.Unit && a.EndTime != null));
            // The main unit's alarm is closed (false) while du-down's stays open (true).
            Assert.Equal(new[] { (TestEnvironment.Unit, "MEASUREMENT", false), ("du-down", "MEASUREMENT", true) },
                alarms.GetAllCurrentAlarms().Select(a => (a.Item2.AssociatedAsset, a.Item2.Code, a.Item2.EndTime == null)).OrderBy(a => a.AssociatedAsset));
        }

        [Fact]
        public void ARefusedLiveSendIsStoredThenResentOfflineOnce()
        {
            using var env = new TestEnvironment();
            // The live queue is renamed to LiveMissing so the live send is refused. The
            // measurements then go to IMeasurementDbRepository and are later sent to
            // MeasurementsOffline.
            var host = env.StartHost("--TaskCollectDataFromTSS:Enabled=true", "--TaskCollectDataFromTSS:OutcomingQueueLive=LiveMissing");

            var resent = env.WaitForMessages("MeasurementsOffline", 1).Single();
            Thread.Sleep(3000);

            Assert.Single(env.WaitForMessages("MeasurementsOffline", 1));
            Assert.Empty(host.Services.GetRequiredService<IMeasurementDbRepository>().GetAll());
            var raw = resent["Items"].Single(m => (string)m["AssociatedAsset"] == "det-2" && m["Classifications"].Any());
            var volume = raw["Classifications"][0]["Samples"].Single(s => (int)s["Type"]["Type"] == 0)["Value"];
            // Offline values are Base64 of the double's bytes, so volume 2.0 is the 8 bytes of
            // BitConverter.GetBytes(2.0) in the machine's byte order.
            Assert.Equal(BitConverter.GetBytes(2.0), Convert.FromBase64String((string)volume));
            var aggregated = resent["Items"].Single(m => (string)m["AssociatedAsset"] == "det-2" && !m["Classifications"].Any());
            Assert.Equal(3, aggregated["Samples"].Count());
        }
    }

    public class AssetsAlignmentTests
    {
        [Fact]
        public void NewZonesAreCreatedAndGoneOnesDeleted()
        {
            using var env = new TestEnvironment();
            // The map has detectors for zones 1 and 3 while the device has zones 1 and 2. So zone
            // 2 lacks a detector and det-3 lacks a zone.
            env.WriteStatusMap(env.TssPort, new[] { "class-car" }, 1, 3);
            env.StartHost("--TaskAssetsAlignment:Enabled=true", "--TaskAssetsAlignment:SystemUid=sys-9", "--TaskAssetsAlignment:DetectorTypeId=7");

            var requests = env.WaitForMessages("AssetRequests", 2).Take(2).ToList();

            var created = requests[0]["Content"]["Items"].Single();
            // Type 0 is the create request and comes first, and Type 1 is the delete for det-3.
            Assert.Equal(0, (int)requests[0]["Type"]);
            Assert.Equal("2", (string)created["Code"]);
            // ExternalId joins unit and zone, DU1-2 for zone 2 of unit 1. SystemUid and
            // DeviceTypeId come from the settings passed above.
            Assert.Equal("DU1-2", (string)created["ExternalId"]);
            Assert.Equal("sys-9", (string)created["SystemUid"]);
            Assert.Equal(7, (int)created["DeviceTypeId"]);
            Assert.Equal(1, (int)created["Parameters"].Single(p => (string)p["Key"] == "DetectionUnitId")["Value"]);
            Assert.Equal(1, (int)requests[1]["Type"]);
            Assert.Equal("det-3", (string)requests[1]["Content"]["Items"].Single()["Uid"]);
        }

        [Fact]
        public void AUnitWithoutDetectorsGetsOneForEveryZoneAfterAUnitWithoutAddress()
        {
            using var env = new TestEnvironment();
            env.OtherUnits = new[] { TestEnvironment.OtherUnit("du-noaddress", 2, null) };
            // No zone numbers are passed, so the map holds no detectors for the unit. The earlier
            // unit without an address must not stop the run.
            env.WriteStatusMap(env.TssPort, new[] { "class-car" });
            env.StartHost("--TaskAssetsAlignment:Enabled=true");

            var request = env.WaitForMessages("AssetRequests", 1)[0];

            Assert.Equal(0, (int)request["Type"]);
            Assert.Equal(new[] { "DU1-1", "DU1-2" }, request["Content"]["Items"].Select(d => (string)d["ExternalId"]));
        }
    }
}
