/*
 * Persisted diagnostic status entry: an integer Id, the status time and a UID property spelled
 * UId.
 */
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using System;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{

    public class DiagnosticStatusDb : IDiagnosticStatusDb, IPersistenceEntity
    {
        public int Id { get; set; }
        public DateTime StatusTime { get; set; }

        public string UId { get; set; }
    }
}
