/*
 * Read-only connection settings: address, port and community, all kept as strings.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config
{
    public interface ITaskBaseConnectionParametersConfig
    {
        public string Address { get; }
        public string Port { get; }
        public string Community { get; }
    }
}
