/*
 * Checks that with all six tasks enabled, the host registers them in a fixed order and each
 * produces output. The output shows up as messages in five output queue folders and as an alarm
 * post that reaches an HttpListener standing in for the central REST endpoint. The listener and
 * its pending GetContextAsync are set up before the host starts.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace Ntcip1209AdapterTests
{
    public class StartTests
    {
        [Fact]
        public async Task TheHostStartsTheSixTasks()
        {
            using var env = new TestEnvironment();
            var omniaPort = TestEnvironment.FreeTcpPort();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{omniaPort}/");
            listener.Start();
            var post = listener.GetContextAsync();
            // Only zone 1 gets a detector here, unlike zones 1 and 2 written by the constructor.
            env.WriteStatusMap(env.TssPort, new[] { "class-car", "class-truck" }, 1);

            var host = env.StartHost(
                "--TaskDiagnostic:Enabled=true", "--TaskAlarm:Enabled=true", "--TaskCollectDataFromTSS:Enabled=true",
                "--TaskAssetsAlignment:Enabled=true", "--TaskCommand:Enabled=true", "--TaskConfigurator:Enabled=true",
                $"--OmniaServerRestClientConfig:OmniaRestEndpoint=http://127.0.0.1:{omniaPort}/api/");
            var command = new { Items = new[] { new { UId = "c1", AssociatedAsset = TestEnvironment.Unit, Name = "DetermineSensorTechnology" } } };
            // The command queue gets GetMaximumCameraCount and the configurator queue gets
            // DetermineSensorTechnology, both with UId c1 for the test's unit.
            env.Drop("CommandsIn", new { Items = new[] { new { UId = "c1", AssociatedAsset = TestEnvironment.Unit, Name = "GetMaximumCameraCount" } } });
            env.Drop("ConfiguratorIn", command);

            Assert.Equal(
                new[] { nameof(TaskDiagnostic), nameof(TaskAlarm), nameof(TaskCollectDataFromTss), nameof(TaskAssetsAlignment), nameof(TaskConfigurator), nameof(TaskCommand) },
                host.Services.GetServices<IHostedService>().Select(s => s.GetType().Name));
            Assert.NotEmpty(env.WaitForMessages("DiagnosticStatus", 1));
            Assert.NotEmpty(env.WaitForMessages("MeasurementsLive", 1));
            Assert.NotEmpty(env.WaitForMessages("AssetRequests", 1));
            Assert.NotEmpty(env.WaitForMessages("CommandResponses", 1));
            Assert.NotEmpty(env.WaitForMessages("ConfiguratorResponses", 1));
            // Waits up to 20 seconds; the listener takes only this first request.
            Assert.True(await Task.WhenAny(post, Task.Delay(20000)) == post, "no alarm post reached the central server");
            (await post).Response.Close();
        }
    }
}
