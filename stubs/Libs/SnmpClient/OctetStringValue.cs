// Stand-in for the maker's SNMP client library: an OCTET STRING as received, read as byte[] (the bytes) or as string (Latin-1, one char a byte).
using System.Text;

namespace Braroro.Elvovia.TC.Libs.SnmpClient.SnmpSharpNet
{
    public readonly struct OctetStringValue
    {
        private readonly byte[] bytes;

        public OctetStringValue(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public static implicit operator byte[](OctetStringValue value)
        {
            return value.bytes;
        }

        public static implicit operator string(OctetStringValue value)
        {
            return Encoding.Latin1.GetString(value.bytes);
        }

        public override string ToString()
        {
            return this;
        }
    }
}
