/*
 * Settable implementation of ITaskCommandConfiguration, tagged with the TaskCommand section name:
 * an enable flag, incoming and outgoing queue names and two intervals.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.Config;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config
{
    [ConfigSection("TaskCommand")]
    public class TaskCommandConfiguration : ITaskCommandConfiguration
    {
        public bool Enabled { get; set; }
        public string IncomingQueue { get; set; }
        public string OutcomingQueue { get; set; }
        public int RecoveryTimerInterval { get; set; }
        public int StoreTimerInterval { get; set; }
    }
}
