/*
 * Runs the adapter host with one command task enabled and feeds it a batch of commands, each an
 * anonymous object of asset, name and key/value parameters. It then checks the single answer
 * message. Answers are compared by position with the commands, so a Set placed between two Gets
 * shows both its own answer and the value read back after it. The last test stores responses in
 * ICommandResponseDbRepository while the outgoing queue folder is missing, then creates the folder
 * and expects one resend and an empty repository.
 */
using System.Linq;
using System.Threading;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Ntcip1209AdapterTests
{
    public class CommandTests
    {
        private const int Success = 0;
        private const int Rejected = 1;

        /// <summary>
        /// Without an asset argument the command goes to TestEnvironment.Unit. Each (Key, Value)
        /// tuple becomes a {Key, Value} object in Parameters.
        /// </summary>
        private static object Command(string name, params (string Key, object Value)[] parameters) => Command(TestEnvironment.Unit, name, parameters);

        private static object Command(string asset, string name, params (string Key, object Value)[] parameters) => new
        {
            AssociatedAsset = asset,
            Name = name,
            Parameters = parameters.Select(p => new { p.Key, p.Value }).ToArray()
        };

        /// <summary>
        /// Single() fails the test when more than one message is found for the outgoing name, so a
        /// whole batch must be answered by exactly one message.
        /// </summary>
        private static JToken[] Answer(TestEnvironment env, string incoming, string outgoing, params object[] commands)
        {
            env.Drop(incoming, new { Items = commands });
            return env.WaitForMessages(outgoing, 1).Single()["Items"].ToArray();
        }

        /// <summary>
        /// Reads the only parameter of a response, so a response with none or several throws. JSON
        /// integers come back as long, hence 2L rather than 2 in the expected lists.
        /// </summary>
        private static object ValueOf(JToken response) => ((JValue)response["Parameters"].Single()["Value"]).Value;

        [Fact]
        public void TheConfiguratorAnswersWithTheDeviceValues()
        {
            using var env = new TestEnvironment();
            env.StartHost("--TaskConfigurator:Enabled=true");
            env.SetOnTss(TestEnvironment.Sensor + "1.5.1.2.1", new byte[] { 0x81 });

            var responses = Answer(env, "ConfiguratorIn", "ConfiguratorResponses",
                Command("DetermineSensorTechnology"),
                Command("DetermineManufacturer", ("moduleNumberParameter", 1)),
                Command("DetermineMaximumNumberOfSensorZones"),
                Command("GetZoneLabel", ("sensorZoneNumber", 1)),
                Command("SetZoneLabel", ("sensorZoneNumber", 1), ("sensorZoneLabel", "North lane")),
                Command("GetZoneLabel", ("sensorZoneNumber", 1)),
                Command("GetOutputLabel", ("outputNumber", 2)),
                Command("GetOutputArmingMode", ("outputNumber", 1)),
                Command("GetZoneOptions", ("sensorZoneNumber", 1)),
                Command("SetZoneOptions", ("sensorZoneNumber", 1), ("sensorZoneOptions", "\u0081")),
                Command("GetZoneOptions", ("sensorZoneNumber", 1)));

            Assert.All(responses, r => Assert.Equal(Success, (int)r["Status"]));
            // By position, each Set answers true and the Get after it returns the written value,
            // e.g. "Zone 1" before SetZoneLabel and "North lane" after it.
            Assert.Equal(new object[] { 2L, "Acme Sensors", 2L, "Zone 1", true, "North lane", "Output 2", 1L, "\u0081", true, "\u0081" }, responses.Select(ValueOf));
        }

        [Fact]
        public void TheCommandTaskAnswersWithTheDeviceValues()
        {
            using var env = new TestEnvironment();
            env.StartHost("--TaskCommand:Enabled=true");

            var responses = Answer(env, "CommandsIn", "CommandResponses",
                Command("GetMaximumCameraCount"),
                Command("GetCameraNameLabel", ("cameraNumber", 1)),
                Command("SetDisableDetection", ("cameraNumber", 1), ("cameraDetectionState", 1)),
                Command("GetDisableDetection", ("cameraNumber", 1)),
                Command("SetDaylightSavingTimeMode", ("globalDaylightSaving", 2)),
                Command("GetDaylightSavingTimeMode"),
                Command("SetCameraNameLabel", ("cameraNumber", 1), ("cameraNameLabel", "Nordkamera")),
                Command("GetCameraNameLabel", ("cameraNumber", 1)));

            Assert.All(responses, r => Assert.Equal(Success, (int)r["Status"]));
            Assert.Equal(new object[] { 1L, "Camera 1", true, 1L, true, 2L, true, "Nordkamera" }, responses.Select(ValueOf));
        }

        [Fact]
        public void UnknownAssetsNamesMissingArgumentsAndEmptyAnswersAreRejected()
        {
            using var env = new TestEnvironment();
            // Adds a unit whose address is null, so the second command names a known unit that has
            // no address.
            env.OtherUnits = new[] { TestEnvironment.OtherUnit("du-noaddress", 2, null) };
            env.WriteStatusMap(env.TssPort, new[] { "class-car" });
            env.StartHost("--TaskCommand:Enabled=true");

            var responses = Answer(env, "CommandsIn", "CommandResponses",
                Command("du-unknown", "GetMaximumCameraCount"),
                Command("du-noaddress", "GetMaximumCameraCount"),
                Command("TryToSend"),
                Command("GetCameraNameLabel"),
                Command("GetCameraNameLabel", ("cameraNumber", 9)));

            // The five commands hit one case each: unknown asset, unit without address, unknown
            // command name, missing cameraNumber, and camera 9 as the empty answer. All five must
            // still be answered.
            Assert.Equal(5, responses.Length);
            Assert.All(responses, r => Assert.Equal(Rejected, (int)r["Status"]));
            Assert.All(responses, r => Assert.Empty(r["Parameters"]));
        }

        [Fact]
        public void RefusedResponsesAreStoredThenResentOnceWhenTheQueueExists()
        {
            using var env = new TestEnvironment();
            var host = env.StartHost("--TaskConfigurator:Enabled=true", "--TaskConfigurator:OutcomingQueue=Late");
            var repository = host.Services.GetRequiredService<ICommandResponseDbRepository>();

            // The Late folder is created only further down, so these two answers cannot be sent
            // yet and are expected in the repository instead.
            env.Drop("ConfiguratorIn", new { Items = new[] { Command("DetermineMaximumNumberOfSensorZones"), Command("GetZoneLabel", ("sensorZoneNumber", 2)) } });
            // Polls up to 100 times at 100 ms, about 10 s, until both rows are stored.
            for (var i = 0; i < 100 && repository.GetAll().Count() < 2; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(new[] { SourceTask.TaskConfigurator, SourceTask.TaskConfigurator }, repository.GetAll().Select(row => row.SourceTask));
            System.IO.Directory.CreateDirectory(env.Queue("Late"));

            // Once the folder exists the stored responses are resent. The 3 s pause gives a second
            // resend time to appear before Assert.Single rules it out.
            var resent = env.WaitForMessages("Late", 1).Single();
            Thread.Sleep(3000);

            Assert.Single(env.WaitForMessages("Late", 1));
            // Turns the long from JSON into int so that it equals the boxed int 2 of the expected
            // list.
            Assert.Equal(new object[] { 2, "Zone 2" }, resent["Items"].Select(ValueOf).Select(v => v is long l ? (object)(int)l : v));
            Assert.Empty(host.Services.GetRequiredService<ICommandResponseDbRepository>().GetAll());
        }
    }
}
