// Stand-in for Xamarin.Essentials' Preferences, written for this project: the values are kept in a
// JSON file in the app's data folder on the phone.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Android.Emulator;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object Gate = new object();

        public static bool ContainsKey(string key)
        {
            lock (Gate)
            {
                return Load().ContainsKey(key);
            }
        }

        public static void Remove(string key)
        {
            lock (Gate)
            {
                var values = Load();
                values.Remove(key);
                Save(values);
            }
        }

        public static void Clear()
        {
            lock (Gate)
            {
                Save(new Dictionary<string, string>());
            }
        }

        public static string Get(string key, string defaultValue)
        {
            lock (Gate)
            {
                return Load().TryGetValue(key, out var value) ? value : defaultValue;
            }
        }

        public static int Get(string key, int defaultValue)
        {
            var value = Get(key, (string)null);
            return value != null ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static bool Get(string key, bool defaultValue)
        {
            var value = Get(key, (string)null);
            return value != null ? bool.Parse(value) : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (Gate)
            {
                var values = Load();
                // As on Android, setting null removes the key.
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                Save(values);
            }
        }

        public static void Set(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Set(string key, bool value)
        {
            Set(key, value.ToString());
        }

        private static string FilePath => Path.Combine(DeviceState.Current.DataFolder, "preferences.json");

        private static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        private static void Save(Dictionary<string, string> values)
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }
}
