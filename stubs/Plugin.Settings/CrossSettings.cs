// Stand-in for the Plugin.Settings package: app settings kept across runs in one JSON file.
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;
using System;
using System.IO;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);

        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new JsonFileSettings(
            Environment.GetEnvironmentVariable("PERFORMANCE_SETTINGS_FILE") is string path && path.Length > 0
                ? path
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "performance", "settings.json")));

        public static ISettings Current => _current.Value;
    }

    // Read on first use, written on every change.
    internal class JsonFileSettings : ISettings
    {
        readonly object _lock = new object();
        JObject _values;

        public JsonFileSettings(string path) => FilePath = path;

        public string FilePath { get; }

        /// <summary>
        /// Values live in one JSON file rather than the platform's preference store, and any type
        /// Json.NET can convert is accepted, whereas the real plugin supports only a fixed set of
        /// simple types.
        /// </summary>
        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (_lock)
            {
                var token = Values[key];
                return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (_lock)
            {
                if (value == null)
                    Values.Remove(key);
                else
                    Values[key] = JToken.FromObject(value);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                File.WriteAllText(FilePath, Values.ToString());
                return true;
            }
        }

        JObject Values => _values ?? (_values = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject());
    }
}
