/*
 * Settable implementation of ITaskAssetsAlignmentConfig, tagged with the TaskAssetsAlignment
 * section name. Besides the common task fields it carries a system UID and an integer detector
 * type id.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.Config;
using Braroro.Elvovia.TC.Libs.Abstractions.Util;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config

{
    [ConfigSection("TaskAssetsAlignment")]
    public class TaskAssetsAlignmentConfig : ITaskAssetsAlignmentConfig
    {
        public bool Enabled { get; set; }

        public TimerOptions Timer { get; set; }
        /// <summary>
        /// Spelled OutComingQueue here and in the interface, while the other task settings use
        /// OutcomingQueue.
        /// </summary>
        public string OutComingQueue { get; set; }
        public int RecoveryTimerInterval { get; set; }
        public int StoreTimerInterval { get; set; }
        public string SystemUid { get; set; }
        public int DetectorTypeId { get; set; }
    }
}
