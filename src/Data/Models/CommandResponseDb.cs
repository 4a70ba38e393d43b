/*
 * Persisted response to a command: a UID, message text, status and source-task enums, and a
 * collection of parameter rows that point back to it.
 */
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public class CommandResponseDb : ICommandResponseDb, IPersistenceEntity
    {
        public int CommandResponseKey { get; set; }
        public string Uid { get; set; }
        public string Message { get; set; }
        public ResponseStatusType ResponseStatusType { get; set; }
        public SourceTask SourceTask { get; set; }
        /// <summary>
        /// Has no initializer, so it is null on a new instance until it is assigned.
        /// </summary>
        public ICollection<CommandResponseParameterDb> Parameters { get; set; }
    }
}
