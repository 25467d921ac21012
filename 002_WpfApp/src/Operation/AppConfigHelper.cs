using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace WpfApp.Operation
{
    /// <summary>
    /// The program's own settings (the strips' multi-select, the call-log record setting, ...), kept as JSON in
    /// AppConfig.json beside the program. A key never saved reads as null, except Record (the call log is on).
    /// </summary>
    public static class AppConfigHelper
    {
        private static readonly string FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppConfig.json");
        private static Dictionary<string, object> items;

        private static Dictionary<string, object> Items
        {
            get
            {
                if (items == null)
                    items = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object> { { "Record", "1" } };
                return items;
            }
        }

        public static object GetValue(string key)
        {
            return key != null && Items.TryGetValue(key, out object value) ? value : null;
        }

        /// <summary>Saves the value under key; count is how many values the key holds (the strips save one).</summary>
        public static void SaveItem(string key, object value, int count)
        {
            Items[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Items, Formatting.Indented));
        }

        public static void RemoveItem(string key)
        {
            if (Items.Remove(key))
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Items, Formatting.Indented));
        }
    }
}
