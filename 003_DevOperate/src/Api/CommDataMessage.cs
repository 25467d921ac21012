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

        /// <summary>One parameter (Target, Attack, Release, Ratio, Threshold) of the AGC stage of a channel, sent to the device.</summary>
        public static bool SetAGCValue(DevMess dm, ushort channNO, int chipID, string field, double val)
        {
            return SetField(dm, "AGC", channNO, field, val);
        }

        public static bool SetAFCBypass(DevMess dm, ushort channNO, int chipID, uint val, out uint value)
        {
            return SetEnable(dm, "AFC", channNO, val, out value);
        }

        /// <summary>Keeps a field of the channNO-th row of the module in the device's model without sending it.</summary>
        public static bool KeepValue(DevMess dm, string module, ushort channNO, string field, object val)
        {
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out var rows)) return false;
            ModIndex row = rows.Where(r => r.module == module).ElementAtOrDefault(channNO);
            if (row == null || !dm.Blocks.TryGetValue(row.mdindex, out object block)) return false;
            var fi = block.GetType().GetField(field);
            if (fi == null) return false;
            fi.SetValue(block, System.Convert.ChangeType(val, fi.FieldType));
            return true;
        }

        private static bool SetEnable(DevMess dm, string module, ushort channNO, uint val, out uint value)
        {
            value = val;
            return SetField(dm, module, channNO, "Enable", val);
        }

        private static bool SetField(DevMess dm, string module, ushort channNO, string field, object val)
        {
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out var rows)) return false;
            ModIndex row = rows.Where(r => r.module == module).ElementAtOrDefault(channNO);
            return row != null && DevCmd.SetValue(dm, module, row.channel, field, val);
        }
    }
}
