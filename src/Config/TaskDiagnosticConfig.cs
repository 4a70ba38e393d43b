/*
 * Settable implementation of ITaskDiagnosticConfig, tagged with the TaskDiagnostic section name,
 * holding timer options, alarm and status queue names, a retry limit and two intervals.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.Config;
using Braroro.Elvovia.TC.Libs.Abstractions.Util;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config

{
    [ConfigSection("TaskDiagnostic")]
    public class TaskDiagnosticConfig : ITaskDiagnosticConfig
    {
        public bool Enabled { get; set; }

        public TimerOptions Timer { get; set; }
        public string AlarmQueue { get; set; }
        public string DiagnosticStatusQueue { get; set; }
        /// <summary>
        /// A separate value from the circuit breaker's own MaxNumberOfTries setting.
        /// </summary>
        public int MaxNumberOfTries { get; set; }
        public int RecoveryTimerInterval { get; set; }
        public int StoreTimerInterval { get; set; }
    }
}
