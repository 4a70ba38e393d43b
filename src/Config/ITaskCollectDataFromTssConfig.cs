/*
 * Read-only settings for the data collection task: an enable flag, timer options, one incoming
 * queue, two outgoing queues (one live and one offline) and recovery and store intervals.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.Util;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config
{
    public interface ITaskCollectDataFromTssConfig
    {
        public bool Enabled { get; }

        public TimerOptions Timer { get; }
        public string IncomingQueue { get; }
        public string OutcomingQueueLive { get; }
        public string OutcomingQueueOffline { get; }
        public int RecoveryTimerInterval { get; }
        public int StoreTimerInterval { get; }
    }
}
