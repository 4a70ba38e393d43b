using System;
using System.Collections.Generic;
using System.Threading;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp
{
    public partial class SnmpClientExtension : SnmpClient, ISnmpClientNtcip1209
    {
        private readonly ICircuitBreakerConfiguration config;

        /// <summary>
        /// Milliseconds between two reads of the sensor system status while it reports a reset or a change in progress.
        /// </summary>
        private const int StatusPollInterval = 1000;

        public SnmpClientExtension(ICircuitBreakerConfiguration config)
        {
            this.config = config ?? throw new ArgumentNullException(nameof(config));
        }

        /// <summary>
        /// Perform SNMP get.
        /// </summary>
        /// <returns> Collection of OID and values in form of dictionary. </returns>
        public override Dictionary<string, object> Get()
        {
            int counter = 0;

            Dictionary<string, object> result;
            do
            {
                result = base.Get();

                counter++;
            }
            while (result == null && counter < this.config.MaxNumberOfTries);

            return result;
        }

        /// <summary>
        /// Perform SNMP GETNEXT.
        /// </summary>
        /// <returns> Collection of OID and values in form of dictionary. </returns>
        public override Dictionary<string, object> GetNext()
        {
            int counter = 0;

            Dictionary<string, object> result;
            do
            {
                result = base.GetNext();

                counter++;
            }
            while (result == null && counter < this.config.MaxNumberOfTries);

            return result;
        }

        /// <summary>
        /// Resets the sensor system software and synchronizes the sensor database with the sensor system.
        /// </summary>
        /// <param name="sensorSystemReset">
        /// Value to be used (with an SNMP-set command) to reset and synchronize the sensor system. 
        /// After the Sensor System has finished reconfiguring and has re-registered with the local instance of the Sensor Server, 
        /// the Sensor-System-Reset attribute will reset to false.
        /// </param>
        /// <returns>True - Sensor system is reset, false - Couldn't reset sensor system, null - Sensor system status couldn't be read or set.</returns>
        public bool? ResetAndSynchronize(int sensorSystemReset)
        {
            this.CreateRequest();
            bool? isReset = null;
            const string sensorSystemResetOid = "1.3.6.1.4.1.1206.4.2.6.3.6";
            this.AddVariable(sensorSystemResetOid);
            var result = this.Get();

            if (result != null)
            {
                dynamic resetAttribute = result.GetValueOrDefault(sensorSystemResetOid, 0);
                this.CreateRequest();
                this.CreatePdu(PduType.Get);
                this.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.2.0");
                result = this.Get();

                if (result != null
                    && result.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.2.0", out dynamic resetStatus))
                {
                    if (resetStatus == (int)TssStatuses.TSSInitializing || resetStatus == (int)TssStatuses.TSSInPendingConfiguration || resetStatus == (int)TssStatuses.TSSInValidatingPendingConfiguration)
                    {
                        return false;
                    }

                    this.CreatePdu(PduType.Set);
                    this.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.1.0", sensorSystemReset);

                    if (this.Set() == true)
                    {
                        do
                        {
                            this.CreatePdu(PduType.Get);
                            this.AddVariable("1.3.6.1.4.1.1206.4.2.4.1.2.0");
                            result = this.Get();

                            if (result == null)
                            {
                                return null;
                            }

                            if (result.TryGetValue("1.3.6.1.4.1.1206.4.2.4.1.2.0", out resetStatus))
                            {
                                if (resetStatus == (int)TssStatuses.TSSIsOk)
                                {
                                    isReset = true;
                                }
                                else if (resetStatus != (int)TssStatuses.TSSInitializing)
                                {
                                    isReset = false;
                                }
                                else
                                {
                                    Thread.Sleep(StatusPollInterval);
                                }
                            }

                            resetAttribute--;
                        }
                        while (resetAttribute > 0 && resetStatus == (int)TssStatuses.TSSInitializing);
                    }
                }
            }

            return isReset;
        }
    }
}
