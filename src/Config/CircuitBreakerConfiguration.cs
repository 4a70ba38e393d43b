/*
 * Settable circuit breaker settings, tagged with the SnmpClientCircuitBreaker section name: a
 * retry limit and an alarm queue name.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.Config;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config
{
    [ConfigSection("SnmpClientCircuitBreaker")]
    public class CircuitBreakerConfiguration : ICircuitBreakerConfiguration
    {
        public int MaxNumberOfTries { get; set; }
        public string AlarmQueue { get; set; }
    }
}
