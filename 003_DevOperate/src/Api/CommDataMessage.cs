using System.Linq;

namespace DevOperate
{
    /// <summary>On-off of the AGC and AFC stages of a channel (the channNO-th row of the module), sent to the device.</summary>
    public static class CommDataMessage
    {
        public static bool SetAGCBypass(DevMess dm, ushort channNO, int chipID, uint val, out uint value)
        {
            return SetEnable(dm, "AGC", channNO, val, out value);
        }

        public static bool SetAFCBypass(DevMess dm, ushort channNO, int chipID, uint val, out uint value)
        {
            return SetEnable(dm, "AFC", channNO, val, out value);
        }

        private static bool SetEnable(DevMess dm, string module, ushort channNO, uint val, out uint value)
        {
            value = val;
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out var rows)) return false;
            ModIndex row = rows.Where(r => r.module == module).ElementAtOrDefault(channNO);
            return row != null && DevCmd.SetValue(dm, module, row.channel, "Enable", val);
        }
    }
}
