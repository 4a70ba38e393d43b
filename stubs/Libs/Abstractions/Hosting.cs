// Stand-in for the maker's abstractions library: timers and the hosted service base class the
// tasks derive from.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Braroro.Elvovia.TC.Libs.Abstractions.Logging;
using Braroro.Elvovia.TC.Libs.Abstractions.Util;
using Microsoft.Extensions.Hosting;

namespace Braroro.Elvovia.TC.Libs.Abstractions.Util
{
    /// <summary>Timer settings, in seconds.</summary>
    public class TimerOptions
    {
        public int Interval { get; set; }
    }

    public interface ITimer : IDisposable
    {
        void Start();
    }

    /// <summary>Creates timers whose ticks never overlap; a tick that throws is logged.</summary>
    public class TimerFactory : IDisposable
    {
        private readonly List<ITimer> timers = new List<ITimer>();

        /// <param name="interval">The period in milliseconds.</param>
        public ITimer CreateInstance(TimerCallback callback, int interval, string name)
        {
            var timer = new SerialTimer(callback, interval, name);
            lock (timers)
            {
                timers.Add(timer);
            }
            return timer;
        }

        public void Dispose()
        {
            lock (timers)
            {
                timers.ForEach(t => t.Dispose());
                timers.Clear();
            }
        }

        private class SerialTimer : ITimer
        {
            private readonly TimerCallback callback;
            private readonly int interval;
            private readonly string name;
            private Timer timer;
            private volatile bool disposed;

            public SerialTimer(TimerCallback callback, int interval, string name)
            {
                this.callback = callback;
                this.interval = interval;
                this.name = name;
            }

            public void Start()
            {
                Logger.Info($"Timer {name} started, every {interval} ms.");
                timer = new Timer(Tick, null, 0, Timeout.Infinite);
            }

            private void Tick(object state)
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    Logger.Error($"Timer {name}: {e}");
                }
                finally
                {
                    if (!disposed)
                    {
                        timer.Change(interval, Timeout.Infinite);
                    }
                }
            }

            public void Dispose()
            {
                disposed = true;
                timer?.Dispose();
            }
        }
    }
}

namespace Braroro.Elvovia.TC.Libs.Abstractions.ServiceHosting
{
    /// <summary>A hosted service whose work runs from ExecuteAsync and its timers.</summary>
    public abstract class HostedServiceBase : IHostedService, IDisposable
    {
        protected TimerFactory TimerFactory { get; } = new TimerFactory();

        protected abstract Task ExecuteAsync(CancellationToken cancellationToken);

        protected virtual void OnTimerElapsed(object state)
        {
        }

        protected void StartTimer(TimerOptions options)
        {
            TimerFactory.CreateInstance(OnTimerElapsed, options.Interval * 1000, GetType().Name).Start();
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            Logger.Info($"Starting {GetType().Name}.");
            return ExecuteAsync(cancellationToken);
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            TimerFactory.Dispose();
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                TimerFactory.Dispose();
            }
        }
    }
}
