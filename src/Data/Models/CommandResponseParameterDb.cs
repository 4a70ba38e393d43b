/*
 * One key/value parameter of a command response. The value is kept as raw bytes, and the row
 * carries both an integer foreign key and a navigation back to its parent response.
 */
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public class CommandResponseParameterDb : ICommandResponseParameterDb, IPersistenceEntity
    {
        public int ParameterKey { get; set; }
        public string Key { get; set; }
        public byte[] Value { get; set; }
        public int CommandParameterForeignKey { get; set; }
        public CommandResponseDb CommandResponseDb { get; set; }
    }
}
