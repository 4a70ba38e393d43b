/*
 * Keeps the latest alarm for each alarm type and asset in memory. GetAllCurrentAlarms returns the
 * live list itself, not a copy.
 */
using System;
using System.Collections.Generic;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.WorkerService
{
    public class AlarmService : IAlarmService
    {
        private List<Tuple<AlarmType, AlarmDb>> _alarmsInCurrentWindow = new List<Tuple<AlarmType, AlarmDb>>();

        public AlarmService()
        {
        }

        public IList<Tuple<AlarmType, AlarmDb>> GetAllCurrentAlarms()
        {
            return _alarmsInCurrentWindow;
        }

        public void SetAlarm(string associatedAsset, AlarmType alarmType, AlarmDb alarm)
        {
            // Removing before adding keeps at most one tuple per alarm type and AssociatedAsset
            // pair, so a repeat simply replaces the older alarm.
            _alarmsInCurrentWindow.RemoveAll(a => (a.Item1 == alarmType && a.Item2.AssociatedAsset == alarm.AssociatedAsset));
            _alarmsInCurrentWindow.Add(new Tuple<AlarmType, AlarmDb>(alarmType, alarm));
        }
    }
}
