/*
 * Read-only view of one response parameter. Value returns the byte array itself, so its contents
 * can still be changed through it.
 */
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public interface ICommandResponseParameterDb
    {
        public int ParameterKey { get; }
        public string Key { get; }
        public byte[] Value { get; }
        public int CommandParameterForeignKey { get; }
        public CommandResponseDb CommandResponseDb { get; }
    }
}
