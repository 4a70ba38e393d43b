/*
 * Turns an object into a byte array and back with BinaryFormatter over a MemoryStream; a null
 * input gives null in either direction, so absent values round-trip.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Utility
{
    public static class ObjectSerializer
    {
        public static byte[] Serialize(object toSerialize)
        {
            if (toSerialize == null)
            {
                return null;
            }

            var binForm = new BinaryFormatter();
            using var memStream = new MemoryStream();
            binForm.Serialize(memStream, toSerialize);
            return memStream.ToArray();
        }

        public static object Deserialize(byte[] toDeserialize)
        {
            if (toDeserialize == null)
            {
                return null;
            }

            using var memStream = new MemoryStream(toDeserialize);
            var binForm = new BinaryFormatter();
            // The formatter rebuilds whatever object graph the bytes describe and returns it as
            // object, so callers must cast the result.
            return binForm.Deserialize(memStream);
        }
    }
}
