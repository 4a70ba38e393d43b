/*
 * Read-only view of a measurement classification definition: its identifiers, description and
 * classification type, plus the collection of key/value parameter rows.
 */
using Braroro.Elvovia.TC.Libs.DataModels;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public interface IMeasurementClassificationDb
    {
        public int Id { get; }
        public string Uid { get; }
        public int InternalIdentifier { get; }
        public string ExternalId { get; }
        public string Description { get; }
        public MeasurementClassificationType MeasurementClassificationType { get; }
        public ICollection<MeasurementClassificationParameterDb> Parameters { get; }

    }
}
