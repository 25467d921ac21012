using System;
using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>Reads a stage's values out of a device's model (AFCControl.ResetSmallAFC).</summary>
    public static class InfoDeal
    {
        /// <summary>The on-off field (DataDefine.ByPass) of each row of the module, by position; null when the device has none.</summary>
        public static CommInfo FindCurComm(DevMess dm, string module)
        {
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out List<ModIndex> rows)) return null;
            CommInfo info = new CommInfo { Module = module };
            foreach (ModIndex row in rows.Where(r => r.module == module))
            {
                if (!dm.Blocks.TryGetValue(row.mdindex, out object block) || block.GetType().GetField(DataDefine.ByPass) == null) continue;
                uint value = Convert.ToUInt32(block.GetType().GetField(DataDefine.ByPass).GetValue(block));
                info.Parameters.Add(new CommParam { Channel = (ushort)info.Parameters.Count, ChipID = (int)dm.CtrChipID, Value = value });
            }
            return info.Parameters.Count == 0 ? null : info;
        }
    }
}
