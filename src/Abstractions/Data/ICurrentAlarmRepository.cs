/*
 * Declares the repository contract for CurrentAlarmDb entities, adding no members.
 */
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data
{
    public interface ICurrentAlarmRepository : IRepository<CurrentAlarmDb>
    {
    }
}
