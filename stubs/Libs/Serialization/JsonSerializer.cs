// Stand-in for the maker's serialization library: a JSON serializer backed by Newtonsoft.
using Newtonsoft.Json;

namespace Braroro.Elvovia.TC.Libs.Serialization
{
    public class JsonSerializer : IJsonSerializer
    {
        public string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
