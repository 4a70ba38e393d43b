// Stand-in for the TSS (traffic sensor system): a plain SNMP v1/v2c agent on 127.0.0.1 answering GET, GETNEXT and SET from a data file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet;

namespace TssAgent
{
    public class TssAgent : IDisposable
    {
        private readonly SortedDictionary<string, SnmpValue> data = new SortedDictionary<string, SnmpValue>(new OidComparer());
        private Socket socket;
        private Thread thread;
        private volatile bool running;

        // Loads the data file: one "OID TYPE VALUE" per line; blank lines and lines starting with '#' are ignored.
        public TssAgent(string dataFile)
        {
            var linePattern = new Regex(@"^\s*(\S+)\s+(\S+)(?:\s(.*))?$");
            string[] lines = File.ReadAllLines(dataFile);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                Match match = linePattern.Match(line);
                if (!match.Success)
                {
                    throw new FormatException(dataFile + ":" + (i + 1) + ": expected 'OID TYPE VALUE'");
                }
                string oid = match.Groups[1].Value.TrimStart('.');
                string type = match.Groups[2].Value;
                string value = match.Groups[3].Value;
                data[oid] = ParseValue(type, value, dataFile + ":" + (i + 1));
            }
        }

        // Binds UDP 127.0.0.1:port (0 = any free port), starts answering in the background and returns the bound port.
        public int Start(int port)
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new IPEndPoint(IPAddress.Loopback, port));
            running = true;
            thread = new Thread(Run) { IsBackground = true, Name = "TssAgent" };
            thread.Start();
            return ((IPEndPoint)socket.LocalEndPoint).Port;
        }

        public void Stop()
        {
            running = false;
            if (socket != null)
            {
                socket.Dispose();
                socket = null;
            }
            if (thread != null)
            {
                thread.Join(1000);
                thread = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private static SnmpValue ParseValue(string type, string value, string where)
        {
            switch (type)
            {
                case "INTEGER":
                    return new SnmpValue(Ber.Integer, int.Parse(value.Trim(), CultureInfo.InvariantCulture));
                case "STRING":
                    return new SnmpValue(Ber.OctetString, value);
                case "HEX":
                    return new SnmpValue(Ber.OctetString, Convert.FromHexString(Regex.Replace(value, @"\s", "")));
                case "Counter32":
                    return new SnmpValue(Ber.Counter32, uint.Parse(value.Trim(), CultureInfo.InvariantCulture));
                default:
                    throw new FormatException(where + ": unknown type '" + type + "'");
            }
        }

        private void Run()
        {
            Socket socket = this.socket;
            var buffer = new byte[65535];
            while (running)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int length;
                try
                {
                    length = socket.ReceiveFrom(buffer, ref from);
                }
                catch (SocketException)
                {
                    continue; // Stopped (the loop ends), or an ICMP error from an earlier answer.
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    var datagram = new byte[length];
                    Array.Copy(buffer, datagram, length);
                    SnmpMessage response = Answer(Ber.Decode(datagram));
                    if (response != null)
                    {
                        socket.SendTo(Ber.Encode(response), from);
                    }
                }
                catch (Exception)
                {
                    // Unreadable request or stopped while answering: ignore.
                }
            }
        }

        private SnmpMessage Answer(SnmpMessage request)
        {
            // GETBULK, traps and any other PDU get no answer at all here, and the community string
            // is never checked. An SNMP v2c agent as RFC 3416 describes does answer GETBULK.
            if (request.PduType != Ber.GetRequest && request.PduType != Ber.GetNextRequest && request.PduType != Ber.SetRequest)
            {
                return null;
            }
            var response = new SnmpMessage
            {
                Version = request.Version,
                Community = request.Community,
                PduType = Ber.GetResponse,
                RequestId = request.RequestId
            };
            bool v1 = request.Version == 0;
            lock (data)
            {
                for (int i = 0; i < request.Variables.Count; i++)
                {
                    string oid = request.Variables[i].Key;
                    SnmpValue value = null;
                    // A SET stores whatever type the manager sent, and it writes each varbind as
                    // it goes. So a refused later varbind leaves the earlier ones changed. RFC
                    // 3416 asks an agent to check for wrongType and to apply all varbinds of a SET
                    // or none.
                    if (request.PduType == Ber.SetRequest)
                    {
                        // Only OIDs that the data file holds can be set; any other is refused.
                        if (data.ContainsKey(oid))
                        {
                            value = request.Variables[i].Value;
                            data[oid] = value;
                        }
                    }
                    else if (request.PduType == Ber.GetRequest)
                    {
                        if (!data.TryGetValue(oid, out value))
                        {
                            value = v1 ? null : new SnmpValue(Ber.NoSuchInstance, null);
                        }
                    }
                    else
                    {
                        string next = null;
                        foreach (string key in data.Keys)
                        {
                            if (OidComparer.CompareOids(key, oid) > 0)
                            {
                                next = key;
                                break;
                            }
                        }
                        if (next != null)
                        {
                            oid = next;
                            value = data[next];
                        }
                        else
                        {
                            value = v1 ? null : new SnmpValue(Ber.EndOfMibView, null);
                        }
                    }

                    if (value == null)
                    {
                        // noSuchName (also for v2c), answering with the request's varbinds.
                        response.ErrorStatus = Ber.NoSuchName;
                        response.ErrorIndex = i + 1;
                        response.Variables = request.Variables;
                        return response;
                    }
                    response.Variables.Add(new KeyValuePair<string, SnmpValue>(oid, value));
                }
            }
            return response;
        }

        // Orders OIDs by numeric sub-identifiers (1.3.6.1.2 < 1.3.6.1.10).
        private class OidComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                return CompareOids(x, y);
            }

            public static int CompareOids(string x, string y)
            {
                string[] a = x.Split('.');
                string[] b = y.Split('.');
                for (int i = 0; i < a.Length && i < b.Length; i++)
                {
                    int c = ulong.Parse(a[i]).CompareTo(ulong.Parse(b[i]));
                    if (c != 0)
                    {
                        return c;
                    }
                }
                return a.Length.CompareTo(b.Length);
            }
        }
    }
}
