using System.Diagnostics;

namespace WpfApp.Operation
{
    /// <summary>
    /// The call log of the gain strips (what was changed, on which device and channel). Nothing reads it back,
    /// so it goes to System.Diagnostics.Trace rather than to a database.
    /// </summary>
    public static class SQLiteHelper
    {
        public static void AddCallLogSet(string kind, params object[] args)
        {
            Trace.WriteLine(kind + ": " + string.Join(", ", args ?? new object[] { null }));
        }

        /// <summary>The gain set (kind, number, name) of a strip's channel key on the device info.</summary>
        public static DevOperate.GainSet QueryGainSet(string devType, DevOperate.DevMess info, string key)
        {
            return DevOperate.GainSet.Query(info, key);
        }
    }
}
