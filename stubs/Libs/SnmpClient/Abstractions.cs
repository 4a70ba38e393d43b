// Stand-in for the maker's SNMP client library: abstractions (interfaces, configuration, enums, helpers).
using System.Collections.Generic;

namespace Braroro.Elvovia.TC.Libs.Abstractions.SnmpClient
{
    public enum SnmpVersion
    {
        v1,
        Ver2
    }

    public enum PduType
    {
        Get,
        GetNext,
        Set,
        GetRequest = Get,
        SetRequest = Set
    }

    public interface ISnmpClientConfiguration
    {
        string Host { get; }
        int Port { get; }
        string Community { get; }
        SnmpVersion Version { get; }
    }

    public class SnmpClientConfiguration : ISnmpClientConfiguration
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string Community { get; set; }
        public SnmpVersion Version { get; set; }
    }

    public interface ISnmpClient
    {
        void SetConfig(ISnmpClientConfiguration config);
        void CreateRequest();
        void CreatePdu(PduType pduType = PduType.Get);
        void AddVariable(string oid);
        void AddVariable(string oid, object value);
        Dictionary<string, object> Get();
        bool? Set();
    }

    public static class DictionaryExtensions
    {
        // Value under key, else defaultValue; dynamic so callers can assign it to int, uint, string, byte[] ...
        public static dynamic GetValueOrDefault(this Dictionary<string, object> dictionary, string key, object defaultValue = null)
        {
            object value;
            if (dictionary != null && key != null && dictionary.TryGetValue(key, out value))
            {
                return value;
            }
            return defaultValue;
        }
    }
}
