/*
 * Map finds each input channel's auto-mix block in a device model through its module rows, and the
 * wrapper reads the block's Enable field by reflection and writes it through DevCmd.SetField.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>The auto-mix switch of one input channel: its ProAutoMix_In_Set(_Ex) block in the device model.</summary>
    public class ProAutoMix
    {
        public ushort MdIndex;
        public object Block;

        public bool Enabled
        {
            // Reflection lets one getter serve both block types, and any nonzero Enable counts as
            // on.
            get { return Convert.ToByte(Block.GetType().GetField("Enable").GetValue(Block)) != 0; }
        }

        public void SetEnabled(bool enabled)
        {
            DevCmd.SetField(Block, "Enable", enabled);
        }

        /// <summary>The auto-mix blocks of the device, by channel.</summary>
        public static Dictionary<string, ProAutoMix> Map(DevMess dm)
        {
            var map = new Dictionary<string, ProAutoMix>();
            // A null device, or a model with no module rows, gives an empty map.
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out List<ModIndex> rows)) return map;
            foreach (ModIndex row in rows.Where(r => dm.Blocks.TryGetValue(r.mdindex, out object b) && (b is ProAutoMix_In_Set || b is ProAutoMix_In_Set_Ex)))
            {
                // Only the first auto-mix row of each channel is kept.
                if (!map.ContainsKey(row.channel)) map[row.channel] = new ProAutoMix { MdIndex = row.mdindex, Block = dm.Blocks[row.mdindex] };
            }
            return map;
        }
    }
}
