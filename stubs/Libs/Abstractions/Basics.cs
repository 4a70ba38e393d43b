// Stand-in for the maker's abstractions library: clock, uid generator, config section attribute,
// logging and the extension methods the service calls.
using System;
using System.Globalization;

namespace Braroro.Elvovia.TC.Libs.Abstractions
{
    public static class Clock
    {
        public static DateTime Now => DateTime.UtcNow;
    }

    public static class UidGenerator
    {
        public static string New => Guid.NewGuid().ToString();
    }
}

namespace Braroro.Elvovia.TC.Libs.Abstractions.Config
{
    /// <summary>Names the appsettings section a configuration class is bound from.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigSectionAttribute : Attribute
    {
        public ConfigSectionAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Braroro.Elvovia.TC.Libs.Abstractions.Logging
{
    /// <summary>Writes log lines to the console.</summary>
    public static class Logger
    {
        private static readonly object consoleLock = new object();

        public static void Debug(string message) => Write("DEBUG", message);

        public static void Info(string message) => Write("INFO", message);

        public static void Warn(string message) => Write("WARN", message);

        public static void Warn(Exception exception) => Write("WARN", exception.ToString());

        public static void Error(string message) => Write("ERROR", message);

        public static void Log(Exception exception, string method, string type, int code = 0) => Write("ERROR", $"{type}.{method}: {exception}");

        private static void Write(string level, string message)
        {
            lock (consoleLock)
            {
                Console.WriteLine($"{DateTime.UtcNow.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture)} {level} {message}");
            }
        }
    }
}

namespace Braroro.Elvovia.TC.Libs.Abstractions.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>Rounds the time to the nearest multiple of the period, in seconds.</summary>
        public static DateTime RoundToPeriod(this DateTime time, int seconds)
        {
            var period = TimeSpan.FromSeconds(seconds).Ticks;
            return new DateTime((time.Ticks + period / 2) / period * period, time.Kind);
        }
    }

    public static class BitConverterExtensions
    {
        /// <summary>The bytes of a boxed int or double, as BitConverter gives them for its type.</summary>
        public static byte[] GetBytes(object value)
        {
            return value is int i ? BitConverter.GetBytes(i) : BitConverter.GetBytes((double)value);
        }
    }
}
