/*
 * Device status codes numbered 1 to 9. No member is 0, so a default-initialized TssStatuses holds
 * a value that has no name.
 */
namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter
{
    public enum TssStatuses
    {
        TSSNotOperatingNormally = 1,
        TSSIsOk = 2,
        TSSInitializing = 3,
        TSSInPendingConfiguration = 4,
        TSSInValidatingPendingConfiguration = 5,
        TSSInHardwareFault = 6,
        FaultDetectedInConfigurationFile = 7,
        PendingConfigurationFileContainsErrors = 8,
        TSSNotReachable = 9,
    }
}
