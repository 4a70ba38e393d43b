// Stand-in for the maker's data model library: a create/delete request wrapping some content.
namespace Braroro.Elvovia.TC.Libs.DataModels
{
    public enum RequestType
    {
        Create,
        Delete
    }

    public class Request
    {
        public Request(object content)
        {
            Content = content;
        }

        public string Uid { get; set; }
        public RequestType Type { get; set; }
        public object Content { get; set; }
    }
}
