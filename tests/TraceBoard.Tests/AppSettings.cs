using System.Configuration;
using System.Reflection;

namespace TraceBoard.Tests
{
    /// <summary>
    /// Sets an appSettings value for the running tests. Mono's RefreshSection does not re-read the
    /// file, so the value goes into the configuration object that Mono's ConfigurationManager reads.
    /// </summary>
    internal static class AppSettings
    {
        public static void Set(string key, string value)
        {
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(system);
            config.AppSettings.Settings.Remove(key);
            config.AppSettings.Settings.Add(key, value);
        }
    }
}
