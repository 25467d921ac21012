using System;
using System.Collections.Generic;
using System.Data;
using DevOperate;

namespace WpfApp.Homepage.NPA
{
    /// <summary>
    /// What the amplifier pages need of the main window: the selected devices (focusList), the listed ones
    /// (rlRelatedList), the focus view's refresh (UpdateFocus) and the local device list (SQLite2). The main window
    /// hands its members on to this one object.
    /// </summary>
    public class NpaHost
    {
        public static readonly NpaHost Inst = new NpaHost();

        public List<DevRelatedInfo> focusList = new List<DevRelatedInfo>();
        public List<DevRelatedInfo> rlRelatedList = new List<DevRelatedInfo>();
        public readonly LocalDb SQLite2 = new LocalDb();

        /// <summary>The main window redraws the selected devices.</summary>
        public event Action<object, bool> FocusUpdated;

        public void UpdateFocus(object sender, bool refresh)
        {
            FocusUpdated?.Invoke(sender, refresh);
        }

        public class LocalDb
        {
            /// <summary>The first row the query gives, else null.</summary>
            public DataRow GetDataRow(string sql)
            {
                DataRow row = null;
                Sql.Query(sql, ds => (row = ds.Tables[0].Rows.Count > 0 ? ds.Tables[0].Rows[0] : null) != null);
                return row;
            }
        }
    }
}
