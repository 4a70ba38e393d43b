/*
 * Applies or aborts a pending configuration by first reading the mode at
 * 1.3.6.1.4.1.1206.4.2.4.1.2.0. A command value is written to ...4.1.1.0 only when that mode
 * equals TssStatuses.TSSInPendingConfiguration. For apply, the mode is then polled until it leaves
 * TSSInitializing or a poll budget runs out. Both methods return null when a read is null or the
 * mode is PendingConfigurationFileContainsErrors, and false when the mode is some other value than
 * TSSInPendingConfiguration.
 */
using System.Threading;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Ntcip1209AdapterTests")]

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    public partial class SnmpClientExtension
        : SnmpClient,
        ISnmpClientNtcip1209
    {
        public bool? ExecutePendingConfigurationChange()
        {
            CreateRequest();
            bool? result = default;

            AddVariable("1.3.6.1.4.1.1206.4.2.6.3.6");
            var response = Get();
            if (response != null)
            {
                // value is the poll budget. With 3 the do-while polls at most three times (3 to 2,
                // 2 to 1, then 1 to 0 stops), and with 0 or an absent value it still polls once.
                dynamic value = response.GetValueOrDefault("1.3.6.1.4.1.1206.4.2.6.3.6", 0);

                CreateRequest();
                CreatePdu(PduType.Get);
                AddVariable("1.3.6.1.4.1.1206.4.2.4.1.2.0");
                response = Get();
                if (response != null)
                {
                    dynamic currentMode = null;
                    // A missing mode key, or the errors mode, skips all remaining steps and leaves
                    // result null.
                    if (response.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.2.0", out currentMode) && currentMode != (int)TssStatuses.PendingConfigurationFileContainsErrors)
                    {
                        if (currentMode != (int)TssStatuses.TSSInPendingConfiguration)
                        {
                            result = false;
                        }
                        else
                        {
                            // Any non-null Set result, true or false, leads into polling, while a
                            // null Set leaves result null.
                            CreatePdu(PduType.Set);
                            AddVariable("1.3.6.1.4.1.1206.4.2.4.1.1.0", 8);
                            if (Set() != null)
                            {
                                do
                                {
                                    CreatePdu(PduType.Get);
                                    AddVariable("1.3.6.1.4.1.1206.4.2.4.1.2.0");
                                    response = Get();
                                    if (response == null)
                                    {
                                        // A null poll returns null even though the command has
                                        // already been sent.
                                        result = default;
                                        break;
                                    }

                                    if (response.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.2.0", out currentMode))
                                    {
                                        // TSSIsOk gives true, and any mode other than TSSIsOk or
                                        // TSSInitializing gives false. TSSInitializing sleeps
                                        // StatusPollInterval and polls again, and if the budget
                                        // runs out while the mode is still initializing, result
                                        // stays null.
                                        if (currentMode == (int)TssStatuses.TSSIsOk)
                                        {
                                            result = true;
                                        }
                                        else if (currentMode != (int)TssStatuses.TSSInitializing)
                                        {
                                            result = false;
                                        }
                                        else
                                        {
                                            Thread.Sleep(StatusPollInterval);
                                        }
                                    }
                                } while (--value > 0 && currentMode == (int)TssStatuses.TSSInitializing);
                            }
                        }
                    }
                }
            }

            return result;
        }

        public bool? AbortPendingConfiguration()
        {
            CreateRequest();

            CreatePdu(PduType.Get);
            AddVariable("1.3.6.1.4.1.1206.4.2.4.1.2.0");
            bool? result = default;
            var response = Get();
            dynamic currentMode = null;
            if (response != null && response.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.2.0", out currentMode) && currentMode != (int)TssStatuses.PendingConfigurationFileContainsErrors)
            {
                // A second Get, with no CreatePdu in between, supplies the mode that is actually
                // tested below. The first read only screens out
                // PendingConfigurationFileContainsErrors.
                response = Get();
                if (response != null && response.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.2.0", out currentMode))
                {
                    if (currentMode != (int)TssStatuses.TSSInPendingConfiguration)
                    {
                        result = false;
                    }
                    else
                    {
                        CreatePdu(PduType.Set);
                        AddVariable("1.3.6.1.4.1.1206.4.2.4.1.1.0", 9);

                        // The mode is not polled afterwards; the Set result, including null, is
                        // returned as is.
                        result = Set();
                    }
                }
            }
            return result;
        }
    }
}
