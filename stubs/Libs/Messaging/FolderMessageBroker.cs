// Stand-in for the maker's messaging library: a broker whose queues are folders of JSON files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Braroro.Elvovia.TC.Libs.Abstractions.Logging;
using Newtonsoft.Json;

namespace Braroro.Elvovia.TC.Libs.Messaging
{
    // A queue is the folder Path.Combine(rootFolder, queue); each message is one .json file in it.
    // Send writes a new file, named so that names sort by time; subscribed folders are polled and
    // each file is delivered once by this broker, oldest first, then deleted (files are not claimed,
    // so two brokers subscribed to one queue could both deliver a file).
    public class FolderMessageBroker : IMessageBroker
    {
        private const int PollIntervalMs = 200;
        private const string MessageExtension = ".json";

        private readonly string rootFolder;
        private readonly List<string> queues = new List<string>();
        private readonly object pollLock = new object();
        private Timer timer;
        private volatile bool disposed;

        public FolderMessageBroker(string rootFolder)
        {
            this.rootFolder = rootFolder ?? throw new ArgumentNullException(nameof(rootFolder));
        }

        public string Name { get; set; }

        public event EventHandler<MessageEventArgs> MessageReceived;

        // Nothing to connect to: the folders are checked on each send and poll.
        public void Connect()
        {
        }

        public void Subscribe(string queue)
        {
            if (string.IsNullOrEmpty(queue))
            {
                throw new ArgumentException("A queue name is required.", nameof(queue));
            }

            lock (queues)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                if (!queues.Contains(queue))
                {
                    queues.Add(queue);
                    Logger.Info($"{Name ?? "Broker"} subscribed to queue {queue}.");
                }

                if (timer == null)
                {
                    timer = new Timer(Poll, null, PollIntervalMs, PollIntervalMs);
                }
            }
        }

        // Answers false, writing nothing, when the queue's folder does not exist or the write fails.
        public bool Send(string queue, object message)
        {
            if (string.IsNullOrEmpty(queue))
            {
                return false;
            }

            var folder = Path.Combine(rootFolder, queue);
            if (!Directory.Exists(folder))
            {
                return false;
            }

            var json = JsonConvert.SerializeObject(message, Formatting.Indented);

            // UTC ticks, zero padded, so names sort by time; the guid keeps them unique.
            var name = DateTime.UtcNow.Ticks.ToString("D19") + "_" + Guid.NewGuid().ToString("N") + MessageExtension;
            var target = Path.Combine(folder, name);
            var temp = target + ".tmp";

            try
            {
                // Written under a temporary name and moved in, so a reader never sees half a file.
                File.WriteAllText(temp, json);
                File.Move(temp, target);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                TryDelete(temp);
                return false;
            }
        }

        public void Dispose()
        {
            lock (queues)
            {
                disposed = true;
                timer?.Dispose();
                timer = null;
            }
        }

        // Timer callback: delivers the waiting files of every subscribed queue, one at a time.
        private void Poll(object state)
        {
            // Skips this tick when the previous one is still delivering.
            if (!Monitor.TryEnter(pollLock))
            {
                return;
            }

            try
            {
                string[] subscribed;
                lock (queues)
                {
                    subscribed = queues.ToArray();
                }

                foreach (var queue in subscribed)
                {
                    if (disposed)
                    {
                        return;
                    }

                    DeliverWaiting(Path.Combine(rootFolder, queue));
                }
            }
            catch (Exception)
            {
                // A timer callback must not throw; the next tick tries again.
            }
            finally
            {
                Monitor.Exit(pollLock);
            }
        }

        private void DeliverWaiting(string folder)
        {
            // A missing folder is skipped, not created.
            if (!Directory.Exists(folder))
            {
                return;
            }

            string[] files;
            try
            {
                files = Directory.GetFiles(folder, "*" + MessageExtension)
                    .Where(f => f.EndsWith(MessageExtension, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                    .ToArray();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return;
            }

            foreach (var file in files)
            {
                if (disposed)
                {
                    return;
                }

                Deliver(file);
            }
        }

        private void Deliver(string file)
        {
            try
            {
                var text = File.ReadAllText(file);
                MessageReceived?.Invoke(this, new MessageEventArgs { Message = text });
            }
            catch (Exception e)
            {
                // A failing handler does not stop delivery; the message is dropped like a handled one.
                Logger.Warn($"Message {Path.GetFileName(file)} dropped: {e.Message}");
            }
            finally
            {
                TryDelete(file);
            }
        }

        private static void TryDelete(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
            }
        }
    }
}
