/*
 * Persisted measurement for one associated asset at one time, typed by MeasurementType. Its
 * samples sit one level down, inside the data groups in MeasurementClassificationsData.
 */
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using System;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public class MeasurementDb : IMeasurementDb, IPersistenceEntity
    {
        public int Id { get; set; }
        public string AssociatedAsset { get; set; }
        public DateTime MeasurementTime { get; set; }
        public MeasurementType MeasurementType { get; set; }
        /// <summary>
        /// Has no initializer, so it is null on a new instance until it is assigned.
        /// </summary>
        public ICollection<MeasurementClassificationDataDb> MeasurementClassificationsData { get; set; }
    }
}
