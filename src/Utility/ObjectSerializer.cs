using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Utility
{
    public static class ObjectSerializer
    {
        public static byte[] Serialize(object ToSerialize)
        {
            if (ToSerialize == null)
            {
                return null;
            }

            var binForm = new BinaryFormatter();
            using var memStream = new MemoryStream();
            binForm.Serialize(memStream, ToSerialize);
            return memStream.ToArray();
        }

        public static object Deserialize(byte[] ToDeserialize)
        {
            if (ToDeserialize == null)
            {
                return null;
            }

            using var memStream = new MemoryStream(ToDeserialize);
            var binForm = new BinaryFormatter();
            return binForm.Deserialize(memStream);
        }
    }
}
