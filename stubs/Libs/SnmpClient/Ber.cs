// Stand-in for the maker's SNMP client library: a small BER codec for SNMP v1/v2c messages (shared with the TSS stand-in agent).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet
{
    // A value together with its ASN.1 tag (e.g. Ber.Counter32 with a uint).
    public class SnmpValue
    {
        public byte Tag;
        public object Value;

        public SnmpValue(byte tag, object value)
        {
            Tag = tag;
            Value = value;
        }

        // int -> INTEGER, string/byte[] -> OCTET STRING, null -> NULL; an SnmpValue is kept as it is.
        public static SnmpValue From(object value)
        {
            if (value == null)
            {
                return new SnmpValue(Ber.Null, null);
            }
            if (value is SnmpValue snmpValue)
            {
                return snmpValue;
            }
            if (value is int)
            {
                return new SnmpValue(Ber.Integer, value);
            }
            if (value is string || value is byte[])
            {
                return new SnmpValue(Ber.OctetString, value);
            }
            throw new ArgumentException("Unsupported SNMP value type: " + value.GetType());
        }

        // True for the v2c exceptions noSuchObject, noSuchInstance and endOfMibView.
        public bool IsException
        {
            get { return Tag == Ber.NoSuchObject || Tag == Ber.NoSuchInstance || Tag == Ber.EndOfMibView; }
        }
    }

    // One SNMP message: version (0 = v1, 1 = v2c), community and a PDU.
    public class SnmpMessage
    {
        public int Version;
        public string Community;
        public byte PduType;
        public int RequestId;
        public int ErrorStatus;
        public int ErrorIndex;
        public List<KeyValuePair<string, SnmpValue>> Variables = new List<KeyValuePair<string, SnmpValue>>();
    }

    public static class Ber
    {
        public const byte Integer = 0x02;
        public const byte OctetString = 0x04;
        public const byte Null = 0x05;
        public const byte ObjectIdentifier = 0x06;
        public const byte Sequence = 0x30;
        public const byte Counter32 = 0x41;
        public const byte Gauge32 = 0x42;
        public const byte TimeTicks = 0x43;
        public const byte NoSuchObject = 0x80;
        public const byte NoSuchInstance = 0x81;
        public const byte EndOfMibView = 0x82;

        public const byte GetRequest = 0xA0;
        public const byte GetNextRequest = 0xA1;
        public const byte GetResponse = 0xA2;
        public const byte SetRequest = 0xA3;

        public const int NoSuchName = 2;

        public static byte[] Encode(SnmpMessage message)
        {
            var varbinds = new MemoryStream();
            foreach (var variable in message.Variables)
            {
                var varbind = new MemoryStream();
                WriteTlv(varbind, ObjectIdentifier, EncodeOid(variable.Key));
                SnmpValue value = variable.Value ?? new SnmpValue(Null, null);
                WriteTlv(varbind, value.Tag, EncodeValue(value));
                WriteTlv(varbinds, Sequence, varbind.ToArray());
            }

            var pdu = new MemoryStream();
            WriteTlv(pdu, Integer, EncodeInteger(message.RequestId));
            WriteTlv(pdu, Integer, EncodeInteger(message.ErrorStatus));
            WriteTlv(pdu, Integer, EncodeInteger(message.ErrorIndex));
            WriteTlv(pdu, Sequence, varbinds.ToArray());

            var body = new MemoryStream();
            WriteTlv(body, Integer, EncodeInteger(message.Version));
            WriteTlv(body, OctetString, Encoding.UTF8.GetBytes(message.Community ?? ""));
            WriteTlv(body, message.PduType, pdu.ToArray());

            var result = new MemoryStream();
            WriteTlv(result, Sequence, body.ToArray());
            return result.ToArray();
        }

        public static SnmpMessage Decode(byte[] data)
        {
            var message = new SnmpMessage();
            int pos = 0;
            byte tag;
            byte[] body = ReadTlv(data, ref pos, out tag);
            pos = 0;
            message.Version = (int)DecodeInteger(ReadTlv(body, ref pos, out tag));
            message.Community = Encoding.UTF8.GetString(ReadTlv(body, ref pos, out tag));
            byte[] pdu = ReadTlv(body, ref pos, out message.PduType);

            pos = 0;
            message.RequestId = (int)DecodeInteger(ReadTlv(pdu, ref pos, out tag));
            message.ErrorStatus = (int)DecodeInteger(ReadTlv(pdu, ref pos, out tag));
            message.ErrorIndex = (int)DecodeInteger(ReadTlv(pdu, ref pos, out tag));
            byte[] varbinds = ReadTlv(pdu, ref pos, out tag);

            pos = 0;
            while (pos < varbinds.Length)
            {
                byte[] varbind = ReadTlv(varbinds, ref pos, out tag);
                int vpos = 0;
                string oid = DecodeOid(ReadTlv(varbind, ref vpos, out tag));
                byte valueTag;
                byte[] content = ReadTlv(varbind, ref vpos, out valueTag);
                message.Variables.Add(new KeyValuePair<string, SnmpValue>(oid, new SnmpValue(valueTag, DecodeValue(valueTag, content))));
            }
            return message;
        }

        private static byte[] EncodeValue(SnmpValue value)
        {
            switch (value.Tag)
            {
                case Integer:
                    return EncodeInteger(Convert.ToInt64(value.Value));
                case Counter32:
                    return EncodeInteger(Convert.ToUInt32(value.Value));
                case Null:
                case NoSuchObject:
                case NoSuchInstance:
                case EndOfMibView:
                    return new byte[0];
                default:
                    if (value.Value is string text)
                    {
                        return Encoding.Latin1.GetBytes(text);
                    }
                    if (value.Value is OctetStringValue octets)
                    {
                        return octets;
                    }
                    return (byte[])value.Value ?? new byte[0];
            }
        }

        private static object DecodeValue(byte tag, byte[] content)
        {
            switch (tag)
            {
                case Integer:
                    return (int)DecodeInteger(content);
                case Counter32:
                case Gauge32:
                case TimeTicks:
                    return (uint)DecodeInteger(content);
                case OctetString:
                    return new OctetStringValue(content);
                case Null:
                case NoSuchObject:
                case NoSuchInstance:
                case EndOfMibView:
                    return null;
                default:
                    return content;
            }
        }

        private static void WriteTlv(MemoryStream stream, byte tag, byte[] content)
        {
            stream.WriteByte(tag);
            int length = content.Length;
            if (length < 0x80)
            {
                stream.WriteByte((byte)length);
            }
            else
            {
                var lengthBytes = new List<byte>();
                while (length > 0)
                {
                    lengthBytes.Insert(0, (byte)(length & 0xFF));
                    length >>= 8;
                }
                stream.WriteByte((byte)(0x80 | lengthBytes.Count));
                stream.Write(lengthBytes.ToArray(), 0, lengthBytes.Count);
            }
            stream.Write(content, 0, content.Length);
        }

        private static byte[] ReadTlv(byte[] data, ref int pos, out byte tag)
        {
            tag = data[pos++];
            int length = data[pos++];
            if ((length & 0x80) != 0)
            {
                int count = length & 0x7F;
                length = 0;
                for (int i = 0; i < count; i++)
                {
                    length = (length << 8) | data[pos++];
                }
            }
            if (pos + length > data.Length)
            {
                throw new FormatException("BER length beyond end of data");
            }
            var content = new byte[length];
            Array.Copy(data, pos, content, 0, length);
            pos += length;
            return content;
        }

        // Minimal two's complement, big-endian.
        private static byte[] EncodeInteger(long value)
        {
            var bytes = new List<byte>();
            while (true)
            {
                bytes.Insert(0, (byte)(value & 0xFF));
                long rest = value >> 8;
                bool signBit = (bytes[0] & 0x80) != 0;
                if ((rest == 0 && !signBit) || (rest == -1 && signBit))
                {
                    break;
                }
                value = rest;
            }
            return bytes.ToArray();
        }

        private static long DecodeInteger(byte[] content)
        {
            if (content.Length == 0)
            {
                return 0;
            }
            long value = (content[0] & 0x80) != 0 ? -1 : 0;
            foreach (byte b in content)
            {
                value = (value << 8) | b;
            }
            return value;
        }

        private static byte[] EncodeOid(string oid)
        {
            string[] parts = oid.TrimStart('.').Split('.');
            var subIds = new List<uint>();
            subIds.Add(uint.Parse(parts[0]) * 40 + (parts.Length > 1 ? uint.Parse(parts[1]) : 0));
            for (int i = 2; i < parts.Length; i++)
            {
                subIds.Add(uint.Parse(parts[i]));
            }

            var bytes = new List<byte>();
            foreach (uint subId in subIds)
            {
                var chunk = new List<byte>();
                uint value = subId;
                chunk.Add((byte)(value & 0x7F));
                value >>= 7;
                while (value > 0)
                {
                    chunk.Insert(0, (byte)(0x80 | (value & 0x7F)));
                    value >>= 7;
                }
                bytes.AddRange(chunk);
            }
            return bytes.ToArray();
        }

        private static string DecodeOid(byte[] content)
        {
            var parts = new List<string>();
            ulong value = 0;
            bool first = true;
            foreach (byte b in content)
            {
                value = (value << 7) | (uint)(b & 0x7F);
                if ((b & 0x80) != 0)
                {
                    continue;
                }
                if (first)
                {
                    ulong top = value < 40 ? 0UL : (value < 80 ? 1UL : 2UL);
                    parts.Add(top.ToString());
                    parts.Add((value - top * 40).ToString());
                    first = false;
                }
                else
                {
                    parts.Add(value.ToString());
                }
                value = 0;
            }
            return string.Join(".", parts);
        }
    }
}
