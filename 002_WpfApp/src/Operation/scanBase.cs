using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace WpfApp
{
    /// <summary>
    /// The option tables of the GPIO dialog: GPIO numbers, directions and actions, one row an
    /// option (ScanBase.json beside the program; a missing file leaves the tables empty).
    /// </summary>
    public static class scanBase
    {
        public class Row
        {
            public int ID;
            public int GpioActType;
        }

        public static List<Row> tblGpioType;
        public static List<Row> tblGpioDir;
        public static List<Row> tblpGpioActType;

        static scanBase()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScanBase.json");
            var tables = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, List<Row>>>(File.ReadAllText(path)) : null;
            tables = tables ?? new Dictionary<string, List<Row>>();
            tblGpioType = Table(tables, "tblGpioType");
            tblGpioDir = Table(tables, "tblGpioDir");
            tblpGpioActType = Table(tables, "tblpGpioActType");
        }

        private static List<Row> Table(Dictionary<string, List<Row>> tables, string name)
        {
            return tables.TryGetValue(name, out List<Row> rows) && rows != null ? rows : new List<Row>();
        }
    }
}
