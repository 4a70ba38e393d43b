// Stand-in for the maker's dependency injection library: a factory that records the service's
// registrations and applies them to a Microsoft.Extensions.DependencyInjection collection.
using System;
using System.Collections.Generic;
using System.Reflection;
using Braroro.Elvovia.TC.Libs.Abstractions.Config;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Braroro.Elvovia.Libs.DependencyInjection
{
    public abstract class DependencyFactoryBase<T> where T : DependencyFactoryBase<T>
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true));
        private readonly List<Action<IServiceCollection>> registrations = new List<Action<IServiceCollection>>();

        public static T Instance => instance.Value;

        protected abstract void OnInitialize();

        /// <summary>Adds every registration of the factory to the services; the first call records them, once.</summary>
        public void Populate(IServiceCollection services)
        {
            lock (registrations)
            {
                if (registrations.Count == 0)
                {
                    OnInitialize();
                }
                registrations.ForEach(register => register(services));
            }
        }

        /// <summary>Binds TImplementation from the section its [ConfigSection] names.</summary>
        protected void RegisterConfig<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface, new()
        {
            var section = typeof(TImplementation).GetCustomAttribute<ConfigSectionAttribute>().Name;
            registrations.Add(s => s.AddSingleton<TInterface>(p => p.GetRequiredService<IConfiguration>().GetSection(section).Get<TImplementation>() ?? new TImplementation()));
        }

        protected void RegisterType<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface
        {
            registrations.Add(s => s.AddTransient<TInterface, TImplementation>());
        }

        protected void RegisterType<TImplementation>() where TImplementation : class
        {
            registrations.Add(s => s.AddTransient<TImplementation>());
        }

        protected void RegisterTypeAsSingleton<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface
        {
            registrations.Add(s => s.AddSingleton<TInterface, TImplementation>());
        }

        protected void RegisterService<TService>() where TService : class, Microsoft.Extensions.Hosting.IHostedService
        {
            registrations.Add(s => s.AddHostedService<TService>());
        }
    }
}
