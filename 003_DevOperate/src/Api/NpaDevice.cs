using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DevOperate
{
    /// <summary>The current device and its change events as one object, the form the amplifier pages use (CSysMess.MessCur).</summary>
    public partial class SysMessCur
    {
        public event Action CurLanguageChanged
        {
            add { CSysMess.CurLanguageChanged += value; }
            remove { CSysMess.CurLanguageChanged -= value; }
        }

        public event Action<string, DevRelatedInfo, DevMess> CurDeviceChanged
        {
            add { CSysMess.CurDeviceChanged += value; }
            remove { CSysMess.CurDeviceChanged -= value; }
        }

        public event Action<string, DevRelatedInfo, DevMess> CurDMChanged
        {
            add { CSysMess.CurDMChanged += value; }
            remove { CSysMess.CurDMChanged -= value; }
        }

        public string CurLanguage { get { return CSysMess.SysLang; } }
        public DevRelatedInfo DevRel { get { return CSysMess.CurDevRel; } }
        public DevMess Mess { get { return CSysMess.CurMess; } }
        /// <summary>The device list as the local database last gave it (Sql.Query).</summary>
        public DevMess Devs;
    }

    public partial class CSysMess
    {
        public static SysMessCur MessCur { get; } = new SysMessCur();
    }

    /// <summary>The rows of the device list (dev_link_device) a query gave.</summary>
    public partial class DevMess
    {
        public DataTable DevTable;

        public void Insert(DataTable table)
        {
            DevTable = table;
        }
    }

    /// <summary>Amplifier device jobs that change the device and its row in the local device list.</summary>
    public static class Dev
    {
        /// <summary>Names the device (PL_FUN_DEVNAME_SET, 16 bytes GB2312) and its dev_link_device row.</summary>
        public static bool ModifyName(DevRelatedInfo rel, string name)
        {
            rel.Name = name;
            Sql.SaveDevice(rel);
            return DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_DEVNAME_SET, 0, new ArrayByte { Data = DevCmd.NameBytes(name) });
        }
    }

    /// <summary>
    /// The local device list (tables dev_link_device, dev_link_room, dev_link_table), kept as a DataSet file beside the
    /// program: no SQL engine that runs here is served, so a query is read as its table (FROM), filter (WHERE) and
    /// order (ORDER BY, the FROM table's columns) on that DataSet.
    /// </summary>
    public static class Sql
    {
        public static string Path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DevLink.xml");
        private static readonly Regex Select = new Regex(@"FROM\s+(?<table>\w+)(\s+(?!WHERE\b|ORDER\b|LEFT\b)(?<alias>\w+))?.*?(\sWHERE\s+(?<where>.+?))?(\sORDER BY\s+(?<order>.+))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static DataSet Load()
        {
            DataSet db = new DataSet("DevLink");
            if (File.Exists(Path)) db.ReadXml(Path, XmlReadMode.ReadSchema);
            foreach (string name in new[] { "dev_link_device", "dev_link_room", "dev_link_table" })
            {
                if (db.Tables.Contains(name)) continue;
                DataTable t = db.Tables.Add(name);
                foreach (string col in new[] { "GUID", "GUID_ROOM", "GUID_TABLE", "NAME", "IP" }) t.Columns.Add(col);
                t.Columns.Add("POSITION", typeof(int));
            }
            return db;
        }

        /// <summary>Runs the query and hands its rows (Tables[0]) to done; false when the query names no table here.</summary>
        public static bool Query(string sql, Func<DataSet, bool> done)
        {
            Match m = Select.Match(sql);
            DataSet db = Load();
            if (!m.Success || !db.Tables.Contains(m.Groups["table"].Value)) return false;
            DataTable table = db.Tables[m.Groups["table"].Value];
            string alias = m.Groups["alias"].Success ? m.Groups["alias"].Value + "." : null;
            string where = m.Groups["where"].Success && m.Groups["where"].Value.Trim() != "1" ? m.Groups["where"].Value : "";
            string order = string.Join(",", m.Groups["order"].Value.Split(',').Select(s => s.Trim())
                .Where(s => s != "" && (alias == null || s.StartsWith(alias))).Select(s => alias == null ? s : s.Substring(alias.Length)));
            DataSet result = new DataSet();
            result.Tables.Add(table.Select(where, order).Aggregate(table.Clone(), (t, r) => { t.ImportRow(r); return t; }));
            return done(result);
        }

        /// <summary>Writes the device's row (by GUID; a new one goes last).</summary>
        public static void SaveDevice(DevRelatedInfo rel)
        {
            DataSet db = Load();
            DataTable t = db.Tables["dev_link_device"];
            DataRow row = t.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["GUID"] == rel.Guid);
            if (row == null)
            {
                row = t.Rows.Add();
                row["GUID"] = rel.Guid;
                row["POSITION"] = t.Rows.Count;
            }
            row["NAME"] = rel.Name;
            row["IP"] = rel.IP;
            db.WriteXml(Path, XmlWriteMode.WriteSchema);
        }
    }
}
