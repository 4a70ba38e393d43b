// Stand-in for the maker's serialization libraries: the JSON serializer interfaces.
namespace Braroro.Elvovia.Libs.Serialization
{
    public interface IJsonSerializer
    {
        string Serialize(object value);
    }
}

namespace Braroro.Elvovia.TC.Libs.Serialization
{
    public interface IJsonSerializer : Braroro.Elvovia.Libs.Serialization.IJsonSerializer
    {
    }
}
