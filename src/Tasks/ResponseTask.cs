/*
 * Gives derived tasks two stateless helpers. One looks up a linked asset in the status map and
 * builds SNMP v2 client settings from that asset's stored parameters. The other maps a raw device
 * result to a Success or Rejected CommandResponse. RunCommands joins them to answer a message of
 * commands with the task's own helpers.
 */
using Braroro.Elvovia.TC.Libs.Abstractions.Logging;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;
using Braroro.Elvovia.TC.Libs.DataModels;
using Braroro.Elvovia.TC.Libs.StatusMap;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Tasks
{
    public abstract class ResponseTask : TaskBase
    {
        public ResponseTask(
            IStatusMap statusMap,
            ISnmpClientNtcip1209 snmpClient,
            ITaskBaseConnectionParametersConfig taskBaseConnectionParameters)
            : base(statusMap, snmpClient, taskBaseConnectionParameters)
        {
        }

        /// <summary>
        /// Runs each command of a CommandCollection message: the unit is looked up, the client is
        /// configured and a request created, then runHelper calls the helper that the command
        /// names with the command's parameters. An unknown asset, one without address or port, an
        /// unknown name (runHelper answers null), a missing parameter or a helper that throws give
        /// Rejected.
        /// </summary>
        protected CommandResponseCollection RunCommands(string message, Func<string, Func<string, object>, object> runHelper)
        {
            var responses = new CommandResponseCollection { Items = new List<CommandResponse>() };
            foreach (var command in JsonConvert.DeserializeObject<CommandCollection>(message).Items)
            {
                object result = null;
                try
                {
                    var clientConfiguration = GetAssociatedAssetForConnectionSetup(command.AssociatedAsset);
                    if (clientConfiguration == null)
                    {
                        Logger.Warn($"Command {command.Name}: asset {command.AssociatedAsset} not found.");
                    }
                    else
                    {
                        snmpClient.SetConfig(clientConfiguration);
                        snmpClient.CreateRequest();
                        result = runHelper(command.Name, key => command.Parameters.First(p => p.Key == key).Value);
                    }
                }
                catch (Exception e)
                {
                    Logger.Error($"Command {command.Name} failed: {e.Message}");
                }
                responses.Items.Add(CreateCommandResponse(command.Name, result, command.AssociatedAsset));
            }
            return responses;
        }

        protected ISnmpClientConfiguration GetAssociatedAssetForConnectionSetup(string associatedAsset)
        {
            // The configured Address and Port values are parameter key names, not the host and
            // port; they pick entries from the asset's Parameters, while Community is used as
            // given.
            var address = taskBaseConnectionParameters.Address;
            var port = taskBaseConnectionParameters.Port;
            var community = taskBaseConnectionParameters.Community;

            Asset asset = statusMap.Asset.Get(associatedAsset);

            if (asset != null)
            {
                // A port value that is not a whole number makes int.Parse throw a FormatException.
                return new SnmpClientConfiguration()
                {
                    Host = asset.Parameters.FirstOrDefault((p) => p.Key == address).Value.ToString(),
                    Port = int.Parse(asset.Parameters.FirstOrDefault((p) => p.Key == port).Value.ToString()),
                    Community = community,
                    Version = SnmpVersion.Ver2,
                };
            }

            // Null means the status map has no asset with this id, so callers must check it before
            // connecting.
            return null;
        }

        /// <summary>
        /// Null becomes Rejected and false becomes Rejected, both with no parameters; true becomes
        /// Success with (key, true); any other value becomes Success carrying it, so a result of 42
        /// gives Success with (key, 42).
        /// </summary>
        protected CommandResponse CreateCommandResponse (string key, dynamic result, string assetUid)
        {
            if (result == null)
            {
                return new CommandResponse()
                {
                    UId = assetUid,
                    Status = ResponseStatusType.Rejected
                };
            }

            bool? isBool = null;

            try
            {
                // The cast on a dynamic value is resolved at runtime, so a non-bool result such as
                // an int or string throws here and takes the catch branch.
                isBool = (bool)result;
            }
            catch (Exception)
            {
                return new CommandResponse()
                {
                    UId = assetUid,
                    Status = ResponseStatusType.Success,
                    Parameters = new List<Parameter>()
                    {
                        new Parameter(key, result)
                    }
                };
            }

            if (isBool == true)
            {
                return new CommandResponse()
                {
                    UId = assetUid,
                    Status = ResponseStatusType.Success,
                    Parameters = new List<Parameter>()
                    {
                        new Parameter(key, isBool)
                    }
                };
            }

            return new CommandResponse()
            {
                UId = assetUid,
                Status = ResponseStatusType.Rejected
            };
        }
    }
}
