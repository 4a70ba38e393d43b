/*
 * Declares reading all current alarms, each paired with its AlarmType, and setting an alarm for an
 * asset.
 */
using System;
using System.Collections.Generic;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.WorkerService
{
    public interface IAlarmService
    {
        IList<Tuple<AlarmType, AlarmDb>> GetAllCurrentAlarms();

        void SetAlarm(string associatedAsset, AlarmType alarmType, AlarmDb alarm);
    }
}
