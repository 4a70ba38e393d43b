/*
 * Read-only settings for the alarm task: an enable flag, timer options, the alarm queue name and
 * two integer intervals.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.Util;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config

{
    public interface ITaskAlarmConfig
    {
        public bool Enabled { get; }

        public TimerOptions Timer { get; }
        public string AlarmQueue { get; }
        public int RecoveryTimerInterval { get; }
        public int StoreTimerInterval { get; }
    }
}
