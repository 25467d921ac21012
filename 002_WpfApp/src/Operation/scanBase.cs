using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace WpfApp
{
    /// <summary>
    /// The option tables of the GPIO and central control dialogs: GPIO numbers, directions and
    /// actions, control types and controls, one row an option (ScanBase.json beside the program;
    /// a missing file leaves the tables empty).
    /// </summary>
    public static class scanBase
    {
        public class Row
        {
            public int ID;
            public int GpioActType;
            public string Name;
            public string Param;
        }

        public static List<Row> tblGpioType;
        public static List<Row> tblGpioDir;
        public static List<Row> tblpGpioActType;
        public static List<Row> tblControlType;
        public static List<Row> tblControl;
        public static List<Row> tblpCentralControl;
        public static List<Row> flagtblScheduleList;
        public static List<Row> tblCentralControlSound;
        public static List<Row> tblCentralControlConnection;
        public static List<Row> tblCentralControlReview;
        public static List<Row> tblCentralControlMultiview;

        static scanBase()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScanBase.json");
            var tables = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, List<Row>>>(File.ReadAllText(path)) : null;
            tables = tables ?? new Dictionary<string, List<Row>>();
            foreach (var field in typeof(scanBase).GetFields())
                if (field.FieldType == typeof(List<Row>))
                    field.SetValue(null, Table(tables, field.Name));
        }

        /// <summary>The text of the row with the ID in a table ("" when none).</summary>
        public static string GetName(List<Row> table, int id)
        {
            return table.Find(r => r.ID == id)?.Name ?? "";
        }

        private static List<Row> Table(Dictionary<string, List<Row>> tables, string name)
        {
            return tables.TryGetValue(name, out List<Row> rows) && rows != null ? rows : new List<Row>();
        }
    }
}
