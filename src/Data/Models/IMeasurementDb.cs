/*
 * Read-only view of a measurement: the asset and time it belongs to, its type, and the
 * classification data groups that hold its samples.
 */
using Braroro.Elvovia.TC.Libs.DataModels;
using System;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models
{
    public interface IMeasurementDb
    { 
        public int Id { get; }
        public string AssociatedAsset { get; }
        public DateTime MeasurementTime { get; }
        public MeasurementType MeasurementType { get; }
        public ICollection<MeasurementClassificationDataDb> MeasurementClassificationsData { get; }
    }
}
