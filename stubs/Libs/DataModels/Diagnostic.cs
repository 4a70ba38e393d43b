// Stand-in for the maker's data model library: diagnostic statuses sent for assets.
using System;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Libs.DataModels
{
    // Keys of diagnostic parameters (sent as the number).
    public enum ElvoviaStatuses
    {
        Status
    }

    // Values of the Status parameter (sent as the number).
    public enum DiagnosticStatuses
    {
        Ok,
        Error,
        Unknown
    }

    public class DiagnosticStatus
    {
        public string AssociatedAsset { get; set; }
        public DateTime StatusTime { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public List<Parameter> Parameters { get; set; } = new List<Parameter>();
    }

    public class DiagnosticStatusCollection
    {
        public List<DiagnosticStatus> Items { get; set; } = new List<DiagnosticStatus>();
    }
}
