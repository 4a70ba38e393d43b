/*
 * Pairs an output group number with the raw bytes of its outputs' states.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp.SnmpModels
{
    public class OutputGroupEntry
    {
        public int OutputGroupNumber { get; set; }

        public byte[] OutputGroupOutputState { get; set; }
    }
}
