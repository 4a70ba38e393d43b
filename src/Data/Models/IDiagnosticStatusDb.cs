/*
 * Read-only view of a diagnostic status entry: id, time and UID.
 */
using System;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public interface IDiagnosticStatusDb 
    {
        public int Id { get; }
        public DateTime StatusTime { get; }
        public string UId { get; }
    }
}
