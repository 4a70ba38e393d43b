/*
 * Persisted classification definition with an integer Id, a UID, an integer internal identifier,
 * an external id string, a description and a type. It owns MeasurementClassificationParameterDb
 * rows that point back through their MeasurementClassificationFk.
 */
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public class MeasurementClassificationDb : IMeasurementClassificationDb, IPersistenceEntity
    {
        public int Id { get; set; }
        public string Uid { get; set; }
        public int InternalIdentifier { get; set; }
        public string ExternalId { get; set; }
        public string Description { get; set; }
        public MeasurementClassificationType MeasurementClassificationType { get; set; }
        /// <summary>
        /// Has no initializer, so it is null on a new instance until it is assigned.
        /// </summary>
        public ICollection<MeasurementClassificationParameterDb> Parameters { get; set; }
    }
}
