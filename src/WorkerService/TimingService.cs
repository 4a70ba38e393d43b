/*
 * Turns per-asset sample end counters into UTC times. Each asset keeps an anchor pairing a counter
 * with a Clock.Now time, and later calls shift that time by the counter difference in seconds. The
 * anchor is rebuilt when the asset is new or its last rebuild is over sixty minutes old.
 */
using System;
using Braroro.Elvovia.TC.Libs.Abstractions;
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.WorkerService
{
    public class TimingMapping
    {
        public DateTime CorrespondingDateTime;
        public int SampleEndDateTime;
    }

    public class TimingService : ITimingService
    {
        private const int expiringMinutes = 60;
        private Dictionary<string, TimingMapping> timings = new Dictionary<string, TimingMapping>();
        private Dictionary<string, DateTime> lastUpdatesUTC = new Dictionary<string, DateTime>();
        public TimingService()
        {
        }

        public DateTime GetSampleTime(string associatedAssetUid, int retrievedSampleEndTime)
        {
            // lastUpdatesUTC is written only on a rebuild, so the hour is counted from the anchor,
            // not from the latest sample.
            if (!timings.ContainsKey(associatedAssetUid) || (Clock.Now - GetLastUpdate(associatedAssetUid)).TotalMinutes > expiringMinutes )
            {
                timings[associatedAssetUid] = new TimingMapping
                {
                    CorrespondingDateTime = Clock.Now,
                    SampleEndDateTime = retrievedSampleEndTime,
                };
                lastUpdatesUTC[associatedAssetUid] = Clock.Now;
            }
            else
            {
                // Anchored at 10:00:00 with counter 1000, a call with 1060 gives 10:01:00 and
                // stores 1060; a smaller counter moves the time backwards.
                var diff = retrievedSampleEndTime - timings[associatedAssetUid].SampleEndDateTime;
                timings[associatedAssetUid].CorrespondingDateTime = timings[associatedAssetUid].CorrespondingDateTime.ToUniversalTime().AddSeconds(diff);
                timings[associatedAssetUid].SampleEndDateTime = retrievedSampleEndTime;
            }
            return timings[associatedAssetUid].CorrespondingDateTime.ToUniversalTime();
        }

        private DateTime GetLastUpdate(string associatedAssetUid)
        {
            if (!lastUpdatesUTC.ContainsKey(associatedAssetUid))
            {
                // MinValue makes the elapsed minutes far exceed the limit, forcing a rebuild.
                return DateTime.MinValue;
            }

            return lastUpdatesUTC[associatedAssetUid];
        }
    }
}
