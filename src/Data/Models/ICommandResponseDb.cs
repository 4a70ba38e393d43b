/*
 * Read-only view of a command response that matches CommandResponseDb. The Parameters getter still
 * returns the mutable collection of concrete parameter rows.
 */
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public interface ICommandResponseDb
    {
        public int CommandResponseKey { get; }
        public string Uid { get; }
        public string Message { get; }
        public ResponseStatusType ResponseStatusType { get; }
        public SourceTask SourceTask { get; }
        public ICollection<CommandResponseParameterDb> Parameters { get; }
    }
}
