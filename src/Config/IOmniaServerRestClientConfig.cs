/*
 * Read-only view of the REST endpoint setting, exposed without a setter.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config
{
    public interface IOmniaServerRestClientConfig
    {
        public string OmniaRestEndpoint { get; }
    }
}
