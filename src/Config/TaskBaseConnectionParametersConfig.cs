/*
 * Settable connection settings tagged with the TaskBaseConnectionParameters section name.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.Config;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config
{
    [ConfigSection("TaskBaseConnectionParameters")]
    public class TaskBaseConnectionParametersConfig : ITaskBaseConnectionParametersConfig
    {
        public string Address { get; set; }
        /// <summary>
        /// Kept as text; this class does no parsing or range check on the port.
        /// </summary>
        public string Port { get; set; }
        public string Community { get; set; }
    }
}
