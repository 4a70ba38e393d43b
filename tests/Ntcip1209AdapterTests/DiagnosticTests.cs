using System.Linq;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.WorkerService;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Ntcip1209AdapterTests
{
    public class DiagnosticTests
    {
        private const int Ok = 0;
        private const int Error = 1;

        /// <summary>
        /// Reads only the first item's first parameter, so each message is taken to carry one
        /// asset's status.
        /// </summary>
        private static int StatusOf(JObject message) => (int)message["Items"][0]["Parameters"][0]["Value"];

        private static string AssetOf(JObject message) => (string)message["Items"][0]["AssociatedAsset"];

        [Fact]
        public void UnitAndDetectorsInStateTwoAreUpAndAZoneNotInStateTwoIsDown()
        {
            using var env = new TestEnvironment();
            // This is the only change from the default data, and det-2 is the asset expected down.
            env.SetOnTss(TestEnvironment.Sensor + "3.4.1.7.2.1.2", 1);
            env.StartHost("--TaskDiagnostic:Enabled=true");

            // ToDictionary throws on a repeated asset, so the three messages must name three
            // different assets.
            var statuses = env.WaitForMessages("DiagnosticStatus", 3).Take(3).ToDictionary(AssetOf, StatusOf);

            Assert.Equal(Ok, statuses[TestEnvironment.Unit]);
            Assert.Equal(Ok, statuses["det-1"]);
            Assert.Equal(Error, statuses["det-2"]);
        }

        [Fact]
        public void AnUnreachableUnitIsDownWithItsDetectorsAndRaisesAnAlarm()
        {
            using var env = new TestEnvironment();
            env.WriteStatusMap(TestEnvironment.FreeTcpPort(), new[] { "class-car" }, 1, 2);
            var host = env.StartHost("--TaskDiagnostic:Enabled=true");

            var statuses = env.WaitForMessages("DiagnosticStatus", 3).Take(3).ToDictionary(AssetOf, StatusOf);

            Assert.All(statuses.Values, status => Assert.Equal(Error, status));
            Assert.Equal(new[] { "det-1", "det-2", TestEnvironment.Unit }, statuses.Keys.OrderBy(k => k));
            var alarm = host.Services.GetRequiredService<IAlarmService>().GetAllCurrentAlarms().Single();
            Assert.Equal(AlarmType.Diagnostic, alarm.Item1);
            Assert.Equal("TSS not reachable", alarm.Item2.Description);
            Assert.Null(alarm.Item2.EndTime);
        }

        [Fact]
        public void UnitStatesGiveTheirAlarmOrCloseIt()
        {
            using var env = new TestEnvironment();
            // Value 7 is expected to give an open "Hardware fault" alarm and status 1. Value 4,
            // set further down, is expected to give that alarm an end time.
            env.SetOnTss(TestEnvironment.Sensor + "1.2.0", 7);
            var host = env.StartHost("--TaskDiagnostic:Enabled=true");
            var alarms = host.Services.GetRequiredService<IAlarmService>();

            var faulty = TestEnvironment.WaitForAlarm(alarms, a => a.Description != null);
            Assert.Equal("Hardware fault", faulty.Description);
            Assert.Null(faulty.EndTime);
            Assert.Equal(Error, StatusOf(env.WaitForMessages("DiagnosticStatus", 1)[0]));

            env.SetOnTss(TestEnvironment.Sensor + "1.2.0", 4);
            Assert.NotNull(TestEnvironment.WaitForAlarm(alarms, a => a.EndTime != null).EndTime);
        }
    }
}
