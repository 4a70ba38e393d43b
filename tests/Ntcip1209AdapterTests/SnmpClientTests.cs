using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp;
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

            // Once 1.2.0 is set to 4, the same calls turn around: validation and abort give true
            // and a reset now gives false.
            env.SetOnTss(Sensor + "1.2.0", 4);
            Assert.True(client.ValidateAPendingConfiguration());
            Assert.True(client.AbortPendingConfiguration());
            Assert.False(client.ResetAndSynchronize(1));
        }

        [Fact]
        public void ResetAndExecuteNeedNoLocalTimeToCountPolls()
        {
            using var env = new TestEnvironment(new[] { "1.3.6.1.4.1.1206.4.2.6.3.6" });
            var client = env.Client();

            Assert.True(client.ResetAndSynchronize(1));
            env.SetOnTss(Sensor + "1.2.0", 4);
            Assert.False(client.ExecutePendingConfigurationChange());
        }

        /// <summary>A unit that reports its reset in progress (3) for a second from the first status poll after the reset.</summary>
        private class SlowlyResettingClient : SnmpClientExtension
        {
            /// <summary>
            /// Counts the Get results that carry the status OID; results that are null or lack that
            /// OID leave the count alone.
            /// </summary>
            private int statusReads;
            /// <summary>
            /// Set on the second status read to one second later; until that time every status read
            /// is rewritten to 3.
            /// </summary>
            private DateTime resetEnd;

            /// <summary>
            /// The circuit breaker allows a single try per request.
            /// </summary>
            public SlowlyResettingClient() : base(new CircuitBreakerConfiguration { MaxNumberOfTries = 1 })
            {
            }

            public override Dictionary<string, object> Get()
            {
                var result = base.Get();
                // Pre-increment makes the count 1 on the first status read, which fails the > 1
                // test, so that read returns the agent's own value.
                if (result != null && result.ContainsKey(Sensor + "1.2.0") && ++statusReads > 1)
                {
                    // Trace: read 2 sets resetEnd to now plus 1 s and reports 3, reads 3 and later
                    // within that second also report 3, and the first read after it returns the
                    // agent's value again.
                    if (statusReads == 2)
                    {
                        resetEnd = DateTime.UtcNow.AddSeconds(1);
                    }
                    if (DateTime.UtcNow < resetEnd)
                    {
                        result[Sensor + "1.2.0"] = 3;
                    }
                }
                return result;
            }
        }

        [Fact]
        public void AResetInProgressIsWaitedFor()
        {
            using var env = new TestEnvironment();
            var client = new SlowlyResettingClient();
            client.SetConfig(new SnmpClientConfiguration { Host = "127.0.0.1", Port = env.TssPort, Community = "public", Version = SnmpVersion.Ver2 });

            // Reset has to keep polling through the second of forced 3s and still succeed.
            Assert.True(client.ResetAndSynchronize(1));
        }

        [Fact]
        public void SensorZonesAreConfiguredAndDiscovered()
        {
            using var env = new TestEnvironment();
            var client = env.Client();
            // One zero byte is shared by all the bit-field properties.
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

            // The same one-byte array feeds every enable field, and xUnit compares the arrays read
            // back by content.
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
            Assert.Equal(Encoding.ASCII.GetBytes("Output 1"), client.RetrieveOutputConfiguration(new[] { 1 }).Single().OutputLabel);
            var label = Encoding.ASCII.GetBytes("Exit");
            Assert.True(client.ConfigureOutput(new List<OutputConfigurationEntry>
            {
                new OutputConfigurationEntry { OutputNumber = 1, OutputSensorZoneNumber = 2, OutputLabel = label, OutputModeStatus = on, OutputArmingEnables = on, OutputArmingMode = 3 }
            }));
            var output = client.RetrieveOutputConfiguration(new[] { 1 }).Single();
            // Zone, arming mode and label all come back as written.
            Assert.Equal((2, 3), (output.OutputSensorZoneNumber, output.OutputArmingMode));
            Assert.Equal(label, output.OutputLabel);
            Assert.Equal(new byte[] { 0 }, client.RetrieveOutputGroup(new[] { 1 }).Single().OutputGroupOutputState);
            Assert.Equal(new[] { (1, 2), (1, 2) }, client.RetrieveSensorZoneSequenceParameters(new[] { 1, 2 }).Select(s => (s.NumSampleDataEntries, s.NumSensorZoneClass)));

            // After 1.4.0 is set to 1, asking for outputs 1 and 2 returns both.
            env.SetOnTss(Sensor + "1.4.0", 1);
            Assert.Equal(new[] { 1, 2 }, client.RetrieveOutputConfiguration(new[] { 1, 2 }).Select(o => o.OutputNumber));
        }

        [Fact]
        public void SampleDataIsRead()
        {
            using var env = new TestEnvironment();
            var client = env.Client(SnmpVersion.v1);

            // The call with arguments 1, 1, 2 returns volume 3, speed 480 and sequence number 7.
            var specific = client.RetrieveSpecificSampleData(1, 1, 2);
            Assert.Equal((3, 480, 7), (specific.SampleVolumeData, specific.SampleSpeedData, specific.SampleSequenceNumber));
            var all = client.RetrieveAllSampleDataForASensorZone(1);
            // Zone 1's rows come back with class 2 then class 1, and each shares entry 1, end time
            // 3600 and status 2.
            Assert.Equal(new[] { (2, 3), (1, 12) }, all.Select(s => (s.SampleZoneClass, s.SampleVolumeData)));
            Assert.All(all, s => Assert.Equal((1, 3600, 2), (s.SampleEntryNum, s.SampleEndTime, s.SampleZoneStatus)));
            // In-progress rows for zone 2 end at 3900, 300 past the completed 3600.
            Assert.Equal(new[] { 3900, 3900 }, client.RetrieveInProgressSampleDataForASensorZone(2).Select(s => s.SampleEndTime));
            Assert.Equal(Encoding.ASCII.GetBytes("Truck"), client.RetrieveSensorZoneClassLabels(1).First().ZoneClassLabel);
            var recent = client.RetrieveConformantMostRecentDataSampleForASensorZone(new[] { 1, 2 });
            // EndTime is unsigned, hence 3600u in the expected tuples.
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

            // With 1.4.0 at 3, writing setup for zone 3 gives false.
            env.SetOnTss(Sensor + "1.4.0", 3);
            Assert.False(client.ConfigureLoopSystemSetupParameters(new List<LoopSensorSetupEntry>
            {
                new LoopSensorSetupEntry { SensorZoneNumber = 3, ZoneSensitivityMode = 3, ZoneSensitivity = new byte[] { 9 }, ZoneFrequencyRange = new byte[] { 4 }, SensorZoneLoopLayout = 2 }
            }));

            // After 1.7.0 is set to 1, loop status gives null rather than an empty list.
            env.SetOnTss(Sensor + "1.7.0", 1);
            Assert.Null(client.RetrieveLoopSystemStatus(new[] { 1 }));
        }

        [Fact]
        public void SampleDataWhoseSequenceNumbersKeepDifferingEndsEmpty()
        {
            using var env = new TestEnvironment();
            var client = env.Client();
            // Setting these two sequence-number OIDs to 99 makes the values the client compares
            // for zones 1 and 2 stop matching.
            env.SetOnTss(Sensor + "3.4.1.8.1.0.1", 99);
            env.SetOnTss(Sensor + "3.4.1.8.1.1.2", 99);

            // A read that never settles would fail the ten-second wait instead of hanging the run;
            // both reads must end with an empty result, not null.
            var inProgress = Task.Run(() => client.RetrieveInProgressSampleDataForASensorZone(1));
            Assert.True(inProgress.Wait(10000));
            Assert.Empty(inProgress.Result);
            var all = Task.Run(() => client.RetrieveAllSampleDataForASensorZone(2));
            Assert.True(all.Wait(10000));
            Assert.Empty(all.Result);
        }

        [Fact]
        public async Task AnImageBuildIsStartedAndAFinishedOneCancelled()
        {
            using var env = new TestEnvironment();
            var client = env.Client();
            // 1.7.0 at 1 lets the build go ahead; at 2 further down the build call gives null.
            env.SetOnTss(Sensor + "1.7.0", 1);

            // The build call returns 1, and the image row then holds type 3, format 2 and quality
            // 60.
            Assert.Equal(1, client.SetTheBuildImageParameter(2, new ImageData { ImageZoneNumber = 2, ImageType = 3, ImageFormat = 2, ImageQuality = 60 }));
            var image = (await client.ImageDataGetTableAsync(2, 2)).Single();
            Assert.Equal((3, 2, 60), (image.ImageType, image.ImageFormat, image.ImageQuality));
            Assert.Null(client.SetCancelBuildInProgress(2));

            env.SetOnTss(Sensor + "5.9.0.2", 3);
            Assert.True(client.SetCancelBuildInProgress(2));

            env.SetOnTss(Sensor + "1.7.0", 2);
            // A v1 client asking for image zone 3 with default data must return null within ten
            // seconds.
            var noState = Task.Run(() => env.Client(SnmpVersion.v1).SetTheBuildImageParameter(3, new ImageData()));
            Assert.True(noState.Wait(10000));
            Assert.Null(noState.Result);
        }

        [Fact]
        public async Task TableReadersSliceTheWholeTableByRange()
        {
            using var env = new TestEnvironment();
            var client = env.Client();

            // Range 2 to 5 returns only zone 2, so a range running past the table's end is cut to
            // the rows that exist.
            Assert.Equal(new[] { 2 }, (await client.SensorZoneGetTableAsync(2, 5)).Select(z => z.SensorZoneNumber));
            Assert.Equal(new[] { 1, 2 }, (await client.DataCollectionGetTableAsync(1, 2)).Select(d => d.SensorZoneNumber));
            Assert.Equal(200, (await client.DataCollectionPercentOccupancyGetAsync(1)));
            Assert.Equal(450, (await client.DataCollectionSpeedDataGetAsync(2)));
            Assert.Equal(4, (await client.DataCollectionVolumeDataGetAsync(2)));
            Assert.Equal(new[] { 14 }, (await client.DataBufferTableAsync(1, 1)).Select(d => d.VolumeDataBuffer));
            Assert.Equal(2, (await client.LoopSensorSetupZoneFrequencyRangeGetAsync(1)));
            Assert.Equal(120, (await client.LoopSystemStatusZoneInductanceGetAsync(2)));
            Assert.Equal(1, (await client.LoopOutputConditioningGetAsync(2)).ZoneOutputMode);
            Assert.Equal(0, (await client.LoopOutputConditioningZoneOutputDelayTimeGetAsync(1)));
            Assert.Equal(0, (await client.LoopOutputConditioningZoneOutputExtendTimeGetAsync(1)));
            Assert.Equal(2, (await client.OutputConditioningGetTableAsync(1, 2)).Length);
            Assert.Equal(new[] { 2 }, (await client.OutputConfigurationGetTableAsync(2, 2)).Select(o => o.OutputSensorZoneNumber));
            Assert.Equal(new[] { 1 }, (await client.OutputGroupGetTableAsync(1, 1)).Select(g => g.OutputGroupNumber));
            Assert.Equal(new[] { 1 }, (await client.ImageDataGetTableAsync(1, 1)).Select(i => i.ImageZoneNumber));
            Assert.Equal(2, (await client.SampleDataGetTableAsync(2, 2)).Length);
            // Four rows for zones 1 and 2 match the 2 classes per zone that the sequence table
            // reports.
            Assert.Equal(4, (await client.ZoneClassGetTableAsync(1, 2)).Length);
            Assert.Equal(new[] { 2 }, (await client.ZoneSequenceGetTableAsync(1, 1)).Select(z => z.NumSensorZoneClass));
        }

        [Fact]
        public void AnAgentThatDoesNotAnswerIsTriedAgainThenGivesNoResult()
        {
            using var env = new TestEnvironment();
            // The later MaxNumberOfTries=3 replaces the 1 that StartHost puts first, since a later
            // command-line key wins in .NET configuration.
            env.StartHost("--SnmpClientCircuitBreaker:MaxNumberOfTries=3");
            // The port comes from a TCP listener that has already stopped, so no SNMP agent
            // answers there.
            var client = env.Client(SnmpVersion.v1, TestEnvironment.FreeTcpPort());

            var watch = Stopwatch.StartNew();
            Assert.Null(client.GetMaxSensorZone());
            // Three tries together must take at least 2.9 seconds before null comes back.
            Assert.True(watch.ElapsedMilliseconds >= 2900);
            // Key listing and reset also give null, not false or an empty list.
            Assert.Null(client.GetKeysFromAParticularOid(Sensor + "1.5.1.1"));
            Assert.Null(client.ResetAndSynchronize(1));
        }
    }
}
