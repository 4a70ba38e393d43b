// Stand-in for the maker's SNMP client library: a plain SNMP v1/v2c client over UDP (one attempt, 1000 ms timeout).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient;

namespace Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet
{
    public class SnmpClient : ISnmpClient
    {
        private const int TimeoutMs = 1000;

        private ISnmpClientConfiguration config;
        private List<KeyValuePair<string, SnmpValue>> variables = new List<KeyValuePair<string, SnmpValue>>();

        public SnmpClient()
        {
        }

        public void SetConfig(ISnmpClientConfiguration config)
        {
            this.config = config;
        }

        public void CreateRequest()
        {
            variables = new List<KeyValuePair<string, SnmpValue>>();
        }

        // The PDU type is chosen by the call that sends it (Get, GetNext or Set).
        public void CreatePdu(PduType pduType = PduType.Get)
        {
            CreateRequest();
        }

        public void AddVariable(string oid)
        {
            AddVariable(oid, null);
        }

        public void AddVariable(string oid, object value)
        {
            variables.Add(new KeyValuePair<string, SnmpValue>(oid, SnmpValue.From(value)));
        }

        public virtual Dictionary<string, object> Get()
        {
            return ToDictionary(Send(Ber.GetRequest));
        }

        public virtual Dictionary<string, object> GetNext()
        {
            return ToDictionary(Send(Ber.GetNextRequest));
        }

        public bool? Set()
        {
            SnmpMessage response = Send(Ber.SetRequest);
            if (response == null)
            {
                return null;
            }
            return response.ErrorStatus == 0;
        }

        private static Dictionary<string, object> ToDictionary(SnmpMessage response)
        {
            if (response == null || response.ErrorStatus != 0)
            {
                return null;
            }
            var result = new Dictionary<string, object>();
            foreach (var variable in response.Variables)
            {
                if (!variable.Value.IsException)
                {
                    result[variable.Key] = variable.Value.Value;
                }
            }
            return result;
        }

        // Sends one request and waits for the response with the same request-id; null on timeout.
        private SnmpMessage Send(byte pduType)
        {
            var request = new SnmpMessage
            {
                Version = config.Version == SnmpVersion.Ver2 ? 1 : 0,
                Community = config.Community ?? "public",
                PduType = pduType,
                RequestId = Random.Shared.Next(1, int.MaxValue),
                Variables = new List<KeyValuePair<string, SnmpValue>>(variables)
            };

            IPAddress address;
            if (!IPAddress.TryParse(config.Host, out address))
            {
                IPAddress[] addresses = Dns.GetHostAddresses(config.Host);
                address = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses[0];
            }
            var target = new IPEndPoint(address, config.Port);

            using (var socket = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.SendTo(Ber.Encode(request), target);
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(TimeoutMs);
                var buffer = new byte[65535];
                while (true)
                {
                    int remaining = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                    if (remaining <= 0)
                    {
                        return null;
                    }
                    socket.ReceiveTimeout = remaining;
                    EndPoint from = new IPEndPoint(address.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0);
                    int length;
                    try
                    {
                        length = socket.ReceiveFrom(buffer, ref from);
                    }
                    catch (SocketException e) when (e.SocketErrorCode == SocketError.ConnectionReset)
                    {
                        continue; // ICMP port unreachable (Windows): keep waiting until the timeout.
                    }
                    catch (SocketException)
                    {
                        return null;
                    }
                    try
                    {
                        var data = new byte[length];
                        Array.Copy(buffer, data, length);
                        SnmpMessage response = Ber.Decode(data);
                        if (response.RequestId == request.RequestId && response.PduType == Ber.GetResponse)
                        {
                            return response;
                        }
                    }
                    catch (Exception)
                    {
                        // Not a readable SNMP message: ignore it.
                    }
                }
            }
        }
    }
}
