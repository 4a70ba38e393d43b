/*
 * Read-only settings for the configurator task: an enable flag, incoming and outgoing queue names
 * and two intervals, with no timer options.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config
{
    public interface ITaskConfiguratorConfiguration
    {
        public bool Enabled { get; }
        public string IncomingQueue { get; }
        public string OutcomingQueue { get; }
        public int RecoveryTimerInterval { get; }
        public int StoreTimerInterval { get; }
    }
}
