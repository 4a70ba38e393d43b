/*
 * Settable implementation of the REST endpoint interface, tagged with its configuration section
 * name.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.Config;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config
{
    [ConfigSection("OmniaServerRestClientConfig")]
    public class OmniaServerRestClientConfig : IOmniaServerRestClientConfig
    {
        public string OmniaRestEndpoint { get; set; }
    }
}
