using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Libs.MicroserviceChassis;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.WorkerService;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Agent = TssAgent.TssAgent;
using StubSnmpClient = Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet.SnmpClient;

namespace Ntcip1209AdapterTests
{
    /// <summary>
    /// A TSS stand-in on a free loopback port, a temporary folder with the queues, the status map
    /// and the database, and the service's host built by ServiceProgram from DependencyFactory.
    /// </summary>
    internal sealed class TestEnvironment : IDisposable
    {
        public const string Unit = "du-0001";
        public const string Sensor = "1.3.6.1.4.1.1206.4.2.4.";

        public readonly string Folder = Directory.CreateTempSubdirectory("ntcip1209").FullName;
        public readonly Agent Agent;
        public readonly int TssPort;
        public IHost Host;

        /// <summary>Detection units written into the status map before the test's unit.</summary>
        public object[] OtherUnits = new object[0];

        /// <summary>The TSS stand-in's data without the OIDs given to leave out, and with the lines given to add (a later line of an OID wins).</summary>
        public TestEnvironment(string[] leaveOut = null, params string[] addLines)
        {
            var data = Path.Combine(Folder, "tss-data.txt");
            File.WriteAllLines(data, File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "tss-data.txt"))
                .Where(line => leaveOut == null || !leaveOut.Any(oid => line.StartsWith(oid + " "))).Concat(addLines));
            Agent = new Agent(data);
            TssPort = Agent.Start(0);
            WriteStatusMap(TssPort, new[] { "class-car", "class-truck" }, 1, 2);
        }

        public string Queue(string name) => Path.Combine(Folder, "queues", name);

        public string ConnectionString => $"Data Source={Path.Combine(Folder, "test.db")}";

        /// <summary>One NTCIP 1209 unit on the given port, with a detector for each zone given.</summary>
        public void WriteStatusMap(int port, string[] classifications, params int[] detectorZones)
        {
            var map = new
            {
                DetectionUnit = OtherUnits.Concat(new object[]
                {
                    new
                    {
                        Uid = Unit, Id = 1, ExternalId = "DU1",
                        Parameters = new object[]
                        {
                            new { Key = "PROTOCOL_TYPE", Value = "NTCIP_1209" },
                            new { Key = "IP_ADDRESS", Value = "127.0.0.1" },
                            new { Key = "SNMP_PORT", Value = port.ToString() }
                        },
                        MeasurementClassifications = classifications
                    }
                }),
                TrafficDetector = detectorZones.Select(zone => new
                {
                    Uid = $"det-{zone}", Id = 10 + zone, ExternalId = $"DU1-{zone}", Code = zone.ToString(),
                    Parameters = new object[] { new { Key = "DetectionUnitId", Value = 1 } }
                }).ToArray()
            };
            File.WriteAllText(Path.Combine(Folder, "statusmap.json"), JsonConvert.SerializeObject(map));
        }

        /// <summary>Another NTCIP 1209 unit for OtherUnits, on the given port, or without address and port.</summary>
        public static object OtherUnit(string uid, int id, int? port)
        {
            var parameters = new List<object> { new { Key = "PROTOCOL_TYPE", Value = "NTCIP_1209" } };
            if (port != null)
            {
                parameters.Add(new { Key = "IP_ADDRESS", Value = "127.0.0.1" });
                parameters.Add(new { Key = "SNMP_PORT", Value = port.ToString() });
            }
            return new { Uid = uid, Id = id, ExternalId = "DU" + id, Parameters = parameters, MeasurementClassifications = new[] { "class-car", "class-truck" } };
        }

        /// <summary>Builds and starts the host; every task is disabled unless a setting enables it.</summary>
        public IHost StartHost(params string[] settings)
        {
            var args = new List<string>
            {
                $"--Stubs:QueueRoot={Path.Combine(Folder, "queues")}",
                $"--Stubs:StatusMapFile={Path.Combine(Folder, "statusmap.json")}",
                $"--ConnectionStrings:Ntcip1209Adapter={ConnectionString}",
                "--SnmpClientCircuitBreaker:MaxNumberOfTries=1"
            };
            foreach (var task in new[] { "TaskDiagnostic", "TaskAlarm", "TaskCollectDataFromTSS", "TaskAssetsAlignment", "TaskCommand", "TaskConfigurator" })
            {
                args.Add($"--{task}:Enabled=false");
                args.Add($"--{task}:Timer:Interval=1");
                args.Add($"--{task}:StoreTimerInterval=1");
                args.Add($"--{task}:RecoveryTimerInterval=1");
            }
            args.AddRange(settings);
            Host = ServiceProgram.CreateHost(DependencyFactory.Instance, args.ToArray());
            Host.Start();
            return Host;
        }

        /// <summary>Waits until the queue's folder holds the count of messages, and returns them.</summary>
        public List<JObject> WaitForMessages(string queue, int count, int seconds = 20)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            string[] files;
            do
            {
                Thread.Sleep(200);
                files = Directory.Exists(Queue(queue)) ? Directory.GetFiles(Queue(queue), "*.json").OrderBy(f => f).ToArray() : new string[0];
            }
            while (files.Length < count && DateTime.UtcNow < deadline);
            return files.Select(f => JObject.Parse(File.ReadAllText(f))).ToList();
        }

        /// <summary>Waits for a current alarm that meets the condition; null after ten seconds.</summary>
        public static AlarmDb WaitForAlarm(IAlarmService alarms, Func<AlarmDb, bool> condition)
        {
            for (var i = 0; i < 100; i++)
            {
                var alarm = alarms.GetAllCurrentAlarms().Select(a => a.Item2).FirstOrDefault(condition);
                if (alarm != null)
                {
                    return alarm;
                }
                Thread.Sleep(100);
            }
            return null;
        }

        public void Drop(string queue, object message) =>
            File.WriteAllText(Path.Combine(Queue(queue), $"{Guid.NewGuid():N}.json"), JsonConvert.SerializeObject(message));

        /// <summary>The service's SNMP client, as the host builds it, set up for the TSS stand-in.</summary>
        public SnmpClientExtension Client(SnmpVersion version = SnmpVersion.Ver2, int? port = null)
        {
            var client = (SnmpClientExtension)(Host ?? StartHost()).Services.GetRequiredService<ISnmpClientNtcip1209>();
            client.SetConfig(new SnmpClientConfiguration { Host = "127.0.0.1", Port = port ?? TssPort, Community = "public", Version = version });
            return client;
        }

        /// <summary>Stores a value in the TSS stand-in over SNMP.</summary>
        public void SetOnTss(string oid, object value)
        {
            var client = new StubSnmpClient();
            client.SetConfig(new SnmpClientConfiguration { Host = "127.0.0.1", Port = TssPort, Community = "public", Version = SnmpVersion.Ver2 });
            client.CreatePdu(PduType.Set);
            client.AddVariable(oid, value);
            if (client.Set() != true)
            {
                throw new InvalidOperationException($"TSS stand-in refused {oid}");
            }
        }

        public static int FreeTcpPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (Host != null)
            {
                Host.StopAsync().Wait();
                Host.Dispose();
            }
            Agent.Dispose();
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            Directory.Delete(Folder, true);
        }
    }
}
