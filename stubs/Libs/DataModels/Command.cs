// Stand-in for the maker's data model library: incoming commands, their responses and key/value parameters.
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Libs.DataModels
{
    public enum ResponseStatusType
    {
        Success,
        Rejected
    }

    public class Parameter
    {
        public Parameter()
        {
        }

        public Parameter(string key, object value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }
        public object Value { get; set; }
    }

    public class Command
    {
        public string AssociatedAsset { get; set; }
        public string Name { get; set; }
        public List<Parameter> Parameters { get; set; } = new List<Parameter>();
    }

    public class CommandCollection
    {
        public List<Command> Items { get; set; } = new List<Command>();
    }

    public class CommandResponse
    {
        public string UId { get; set; }
        public string Message { get; set; }
        public ResponseStatusType Status { get; set; }
        public List<Parameter> Parameters { get; set; } = new List<Parameter>();
    }

    public class CommandResponseCollection
    {
        public List<CommandResponse> Items { get; set; } = new List<CommandResponse>();
    }
}
