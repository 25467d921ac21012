using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace WpfApp.Operation
{
    /// <summary>The program's own tables (the found network devices), each a JSON file beside the program.</summary>
    public static class AppDbHelper
    {
        public static JsonDb DbNet { get; set; } = new JsonDb(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NetDev.json"));
    }

    /// <summary>
    /// Rows kept in one JSON file: Table reads them, Insert gives a row the next ID and adds it, Update
    /// replaces the row of the same ID. Rows need a writable int property ID.
    /// </summary>
    public class JsonDb
    {
        private readonly string path;
        private readonly object sync = new object();

        public JsonDb(string path)
        {
            this.path = path;
        }

        public List<T> Table<T>()
        {
            lock (sync)
                return File.Exists(path) ? JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(path)) ?? new List<T>() : new List<T>();
        }

        public void Insert<T>(T row)
        {
            lock (sync)
            {
                var rows = Table<T>();
                var id = typeof(T).GetProperty("ID");
                id.SetValue(row, rows.Count == 0 ? 1 : rows.Max(r => (int)id.GetValue(r)) + 1);
                rows.Add(row);
                File.WriteAllText(path, JsonConvert.SerializeObject(rows));
            }
        }

        public void Update<T>(T row)
        {
            lock (sync)
            {
                var rows = Table<T>();
                var id = typeof(T).GetProperty("ID");
                int i = rows.FindIndex(r => Equals(id.GetValue(r), id.GetValue(row)));
                if (i < 0)
                    return;
                rows[i] = row;
                File.WriteAllText(path, JsonConvert.SerializeObject(rows));
            }
        }
    }
}
