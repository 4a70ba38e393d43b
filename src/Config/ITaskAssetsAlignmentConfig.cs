/*
 * Read-only settings for the asset alignment task: an enable flag, timer options, an outgoing
 * queue and recovery and store intervals, plus a system UID string and an integer detector type
 * id.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.Util;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config

{
    public interface ITaskAssetsAlignmentConfig
    {
        public bool Enabled { get; }

        public TimerOptions Timer { get; }
        public string OutComingQueue { get; }
        public int RecoveryTimerInterval { get; }
        public int StoreTimerInterval { get; }
        public string SystemUid { get; }
        public int DetectorTypeId { get; }
    }
}
