/*
 * Read-only view of the circuit breaker's retry limit and alarm queue name.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config
{
    public interface ICircuitBreakerConfiguration
    {
        public int MaxNumberOfTries { get; }
        public string AlarmQueue { get; }
    }
}
