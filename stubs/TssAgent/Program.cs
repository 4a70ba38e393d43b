// Runs the TSS stand-in agent: dotnet run --project stubs/TssAgent -- [port] [dataFile]
using System;
using System.IO;
using System.Threading;

namespace TssAgent
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 16100;
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "tss-data.txt");

            using (var agent = new TssAgent(dataFile))
            {
                port = agent.Start(port);
                Console.WriteLine($"TSS stand-in listening on 127.0.0.1:{port}");

                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.Wait();
            }
        }
    }
}
