// Stand-in for the maker's microservice chassis: builds a Microsoft.Extensions.Hosting host from a
// dependency factory and appsettings.json, with the folder message broker, the JSON status map and
// the serializers registered, and runs it.
using System;
using System.IO;
using System.Threading.Tasks;
using Braroro.Elvovia.Libs.DependencyInjection;
using Braroro.Elvovia.TC.Libs.Messaging;
using Braroro.Elvovia.TC.Libs.Serialization;
using Braroro.Elvovia.TC.Libs.StatusMap;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Braroro.Elvovia.TC.Libs.MicroserviceChassis
{
    public static class ServiceProgram
    {
        public static async Task Main<T>(DependencyFactoryBase<T> factory, string[] args) where T : DependencyFactoryBase<T>
        {
            using var host = CreateHost(factory, args);
            await host.RunAsync();
        }

        /// <summary>
        /// The host of the service. Settings come from appsettings.json beside the program, then
        /// the environment and the arguments (e.g. --Stubs:QueueRoot=/tmp/queues).
        /// </summary>
        public static IHost CreateHost<T>(DependencyFactoryBase<T> factory, string[] args) where T : DependencyFactoryBase<T>
        {
            return Host.CreateDefaultBuilder(args)
                .UseContentRoot(AppContext.BaseDirectory)
                .ConfigureLogging(logging => logging.SetMinimumLevel(LogLevel.Warning))
                .ConfigureServices((context, services) =>
                {
                    var stubs = context.Configuration.GetSection("Stubs");
                    var queueRoot = Path.GetFullPath(stubs["QueueRoot"]);
                    foreach (var queue in stubs.GetSection("Queues").Get<string[]>() ?? Array.Empty<string>())
                    {
                        Directory.CreateDirectory(Path.Combine(queueRoot, queue));
                    }
                    services.AddTransient<IMessageBroker>(p => new FolderMessageBroker(queueRoot));
                    services.AddSingleton<IStatusMap>(p => new JsonStatusMap(Path.GetFullPath(stubs["StatusMapFile"])));
                    services.AddSingleton<IJsonSerializer, JsonSerializer>();
                    services.AddSingleton<Braroro.Elvovia.Libs.Serialization.IJsonSerializer>(p => p.GetRequiredService<IJsonSerializer>());
                    factory.Populate(services);
                })
                .Build();
        }
    }
}
