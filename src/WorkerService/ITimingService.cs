/*
 * Declares turning an asset's retrieved sample end time into a DateTime.
 */
using System;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.WorkerService
{
    public interface ITimingService
    {
        DateTime GetSampleTime(string associatedAssetUid, int retrievedSampleEndTime);
    }
}
