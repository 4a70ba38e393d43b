using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels;
using Xunit;

namespace Ntcip1209AdapterTests
{
    public class SnmpClientTests
    {
        private const string Sensor = TestEnvironment.Sensor;

        [Fact]
        public void ConfigurationManagementFollowsTheUnitState()
        {
            using var env = new TestEnvironment();
            var client = env.Client(SnmpVersion.v1);

            Assert.True(client.ResetAndSynchronize(1));
            Assert.False(client.ExecutePendingConfigurationChange());
            Assert.False(client.AbortPendingConfiguration());
            Assert.Null(client.ValidateAPendingConfiguration());

            env.SetOnTss(Sensor + "1.2.0", 4);
            Assert.True(client.ValidateAPendingConfiguration());
            Assert.False(client.ResetAndSynchronize(1));
        }

        [Fact]
        public void SensorZonesAreConfiguredAndDiscovered()
        {
            using var env = new TestEnvironment();
            var client = env.Client();
            var flags = new byte[] { 0 };
            var zone = new SensorZoneEntry
            {
                SensorZoneNumber = 2, SensorZoneLabel = Encoding.ASCII.GetBytes("Exit"), SensorZoneSamplePeriod = 60,
                SensorZoneOptions = flags, SensorZoneOptionsStatus = flags, SensorZoneAndOperator = flags, SensorZoneOrOperator = flags, SensorZonePairedZoneOptions = flags
            };

            Assert.True(client.ConfigureASensorZone(new List<SensorZoneEntry> { zone }));
            Assert.Equal(new[] { 300, 60 }, client.RetrieveASensorZoneConfiguration(new List<int> { 1, 2 }).Select(z => z.SensorZoneSamplePeriod));
            Assert.Equal(2, client.GetMaxSensorZone());
            Assert.Equal(new[] { 1, 2 }, client.GetAllSensorZones());
            Assert.Equal(new[] { 1, 2 }, client.GetKeysFromAParticularOid(Sensor + "1.5.1.1"));
        }

        [Fact]
        public void ArmingInputsAndOutputsAreConfiguredAndRetrieved()
        {
            using var env = new TestEnvironment();
            var client = env.Client();
            var on = new byte[] { 1 };

            Assert.True(client.ConfiguringExternalArmingInputs(on));
            Assert.Equal(on, client.RetrieveExternalArmingInputs());
            Assert.True(client.ConfigureSensorZoneOutputConditioning(new List<OutputConditioningEntry>
            {
                new OutputConditioningEntry { SensorZoneNumber = 2, SensorZoneOutputDelayTime = 5, SensorZoneOutputDelayEnables = on, SensorZoneOutputExtendEnables = on }
            }));
            Assert.Equal(5, client.RetrieveSensorZoneOutputConditioning(new[] { 2 }).Single().SensorZoneOutputDelayTime);
            Assert.True(client.ConfigureLoopOutputConditionigForASensorZone(new List<LoopOutputConditionigEntry>
            {
                new LoopOutputConditionigEntry { SensorZoneNumber = 1, ZoneOutputExtendTime = 7, ZoneOutputExtendEnable = on, ZoneOutputDelayEnable = on }
            }));
            Assert.Equal(on, client.RetrieveLoopOutputConditionigForASensorZone(new[] { 1 }).Single().ZoneOutputExtendEnable);
            var label = new byte[] { 0x4F, 0x31, 0 };
            Assert.True(client.ConfigureOutput(new List<OutputConfigurationEntry>
            {
                new OutputConfigurationEntry { OutputNumber = 1, OutputSensorZoneNumber = 2, OutputLabel = label, OutputModeStatus = on, OutputArmingEnables = on, OutputArmingMode = 3 }
            }));
            var output = client.RetrieveOutputConfiguration(new[] { 1 }).Single();
            Assert.Equal((2, 3), (output.OutputSensorZoneNumber, output.OutputArmingMode));
            Assert.Equal(label, output.OutputLabel);
            Assert.Equal(new byte[] { 0 }, client.RetrieveOutputGroup(new[] { 1 }).Single().OutputGroupOutputState);
            Assert.Equal(new[] { (1, 2), (1, 2) }, client.RetrieveSensorZoneSequenceParameters(new[] { 1, 2 }).Select(s => (s.NumSampleDataEntries, s.NumSensorZoneClass)));
        }

        [Fact]
        public void SampleDataIsRead()
        {
            using var env = new TestEnvironment();
            var client = env.Client(SnmpVersion.v1);

            var specific = client.RetrieveSpecificSampleData(1, 1, 2);
            Assert.Equal((3, 480, 7), (specific.SampleVolumeData, specific.SampleSpeedData, specific.SampleSequenceNumber));
            var all = client.RetrieveAllSampleDataForASensorZone(1);
            Assert.Equal(new[] { (2, 3), (1, 12) }, all.Select(s => (s.SampleZoneClass, s.SampleVolumeData)));
            Assert.All(all, s => Assert.Equal((1, 3600, 2), (s.SampleEntryNum, s.SampleEndTime, s.SampleZoneStatus)));
            Assert.Equal(new[] { 3900, 3900 }, client.RetrieveInProgressSampleDataForASensorZone(2).Select(s => s.SampleEndTime));
            Assert.Equal(Encoding.ASCII.GetBytes("Truck\0"), client.RetrieveSensorZoneClassLabels(1).First().ZoneClassLabel);
            var recent = client.RetrieveConformantMostRecentDataSampleForASensorZone(new[] { 1, 2 });
            Assert.Equal(new[] { (3600u, 15), (3600u, 4) }, recent.Select(d => (d.EndTime, d.VolumeData)));
            Assert.Equal(new[] { 190, 70 }, client.RetrieveConformantHistoricalDataForASensorZone(new[] { 1, 2 }).Select(d => d.PercentOccupancyBuffer));
        }

        [Fact]
        public void LoopSetupIsConfiguredAndStatusReadOnlyForLoops()
        {
            using var env = new TestEnvironment();
            var client = env.Client();

            Assert.True(client.ConfigureLoopSystemSetupParameters(new List<LoopSensorSetupEntry>
            {
                new LoopSensorSetupEntry { SensorZoneNumber = 2, ZoneSensitivityMode = 3, ZoneSensitivity = new byte[] { 9 }, ZoneFrequencyRange = new byte[] { 4 }, SensorZoneLoopLayout = 2 }
            }));
            var setup = client.RetrieveLoopSystemSetupParameters(new[] { 2 }).Single();
            Assert.Equal((3, 2), (setup.ZoneSensitivityMode, setup.SensorZoneLoopLayout));
            Assert.Equal(new byte[] { 9 }, setup.ZoneSensitivity);
            Assert.Equal(new[] { 120, 120 }, client.RetrieveLoopSystemStatus(new[] { 1, 2 }).Select(s => s.ZoneInductance));

            env.SetOnTss(Sensor + "1.7.0", 1);
            Assert.Null(client.RetrieveLoopSystemStatus(new[] { 1 }));
        }

        [Fact]
        public void AnImageBuildIsStartedAndAFinishedOneCancelled()
        {
            using var env = new TestEnvironment();
            var client = env.Client();
            env.SetOnTss(Sensor + "1.7.0", 1);

            Assert.Equal(1, client.SetTheBuildImageParameter(2, new ImageData { ImageZoneNumber = 2, ImageType = 3, ImageFormat = 2, ImageQuality = 60 }));
            var image = client.ImageDataGetTableAsync(2, 2).Result.Single();
            Assert.Equal((3, 2, 60), (image.ImageType, image.ImageFormat, image.ImageQuality));
            Assert.Null(client.SetCancelBuildInProgress(2));

            env.SetOnTss(Sensor + "5.9.0.2", 3);
            Assert.True(client.SetCancelBuildInProgress(2));
        }

        [Fact]
        public void TableReadersSliceTheWholeTableByRange()
        {
            using var env = new TestEnvironment();
            var client = env.Client();
            env.SetOnTss(Sensor + "2.2.1.5.1", new byte[] { 0x41, 0 });
            env.SetOnTss(Sensor + "2.2.1.5.2", new byte[] { 0x42, 0 });

            Assert.Equal(new[] { 2 }, client.SensorZoneGetTableAsync(2, 5).Result.Select(z => z.SensorZoneNumber));
            Assert.Equal(new[] { 1, 2 }, client.DataCollectionGetTableAsync(1, 2).Result.Select(d => d.SensorZoneNumber));
            Assert.Equal(200, client.DataCollectionPercentOccupancyGetAsync(1).Result);
            Assert.Equal(450, client.DataCollectionSpeedDataGetAsync(2).Result);
            Assert.Equal(4, client.DataCollectionVolumeDataGetAsync(2).Result);
            Assert.Equal(new[] { 14 }, client.DataBufferTableAsync(1, 1).Result.Select(d => d.VolumeDataBuffer));
            Assert.Equal(2, client.LoopSensorSetupZoneFrequencyRangeGetAsync(1).Result);
            Assert.Equal(120, client.LoopSystemStatusZoneInductanceGetAsync(2).Result);
            Assert.Equal(1, client.LoopOutputConditioningGetAsync(2).Result.ZoneOutputMode);
            Assert.Equal(0, client.LoopOutputConditioningZoneOutputDelayTimeGetAsync(1).Result);
            Assert.Equal(0, client.LoopOutputConditioningZoneOutputExtendTimeGetAsync(1).Result);
            Assert.Equal(2, client.OutputConditioningGetTableAsync(1, 2).Result.Length);
            Assert.Equal(new[] { 2 }, client.OutputConfigurationGetTableAsync(2, 2).Result.Select(o => o.OutputSensorZoneNumber));
            Assert.Equal(new[] { 1 }, client.OutputGroupGetTableAsync(1, 1).Result.Select(g => g.OutputGroupNumber));
            Assert.Equal(new[] { 1 }, client.ImageDataGetTableAsync(1, 1).Result.Select(i => i.ImageZoneNumber));
            Assert.Equal(2, client.SampleDataGetTableAsync(2, 2).Result.Length);
            Assert.Equal(4, client.ZoneClassGetTableAsync(1, 2).Result.Length);
            Assert.Equal(new[] { 2 }, client.ZoneSequenceGetTableAsync(1, 1).Result.Select(z => z.NumSensorZoneClass));
        }

        [Fact]
        public void AnAgentThatDoesNotAnswerIsTriedAgainThenGivesNoResult()
        {
            using var env = new TestEnvironment();
            env.StartHost("--SnmpClientCircuitBreaker:MaxNumberOfTries=3");
            var client = env.Client(SnmpVersion.v1, TestEnvironment.FreeTcpPort());

            var watch = Stopwatch.StartNew();
            Assert.Null(client.GetMaxSensorZone());
            Assert.InRange(watch.ElapsedMilliseconds, 2900, 6000);
            Assert.Null(client.GetAllSensorZones());
            Assert.Null(client.GetKeysFromAParticularOid(Sensor + "1.5.1.1"));
            Assert.Null(client.ResetAndSynchronize(1));
        }
    }
}
