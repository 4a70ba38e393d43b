/*
 * Settable implementation of ITaskCollectDataFromTssConfig holding the flag, timer, one incoming
 * queue, separate live and offline outgoing queues and two intervals.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.Config;
using Braroro.Elvovia.TC.Libs.Abstractions.Util;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config
{
    /// <summary>
    /// The section name is spelled TaskCollectDataFromTSS in capitals, unlike the class name.
    /// </summary>
    [ConfigSection("TaskCollectDataFromTSS")]
        public class TaskCollectDataFromTssConfig : ITaskCollectDataFromTssConfig
    {
        public bool Enabled { get; set; }

        public TimerOptions Timer { get; set; }
        public string IncomingQueue { get; set; }
        public string OutcomingQueueLive { get; set; }
        public string OutcomingQueueOffline { get; set; }
        public int RecoveryTimerInterval { get; set; }
        public int StoreTimerInterval { get; set; }
    }
}
