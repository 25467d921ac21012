using System.Collections.Generic;
using System.Linq;
using DevOperate;

namespace WpfApp.Homepage
{
    /// <summary>What the home page reads from a device model: its channels, their gain and EQ state, the mixer points.</summary>
    public static class HomeRules
    {
        /// <summary>The device's channels (of its GAIN rows) that begin with prefix ("IN", "OUT").</summary>
        public static List<string> Channels(DevMess dm, string prefix)
        {
            return DevCmd.Rows(dm).Where(r => r.module == "GAIN" && r.channel.StartsWith(prefix)).Select(r => r.channel).Distinct().ToList();
        }

        /// <summary>The channel's first block of the module, or null.</summary>
        public static T Block<T>(DevMess dm, string module, string chan) where T : class
        {
            ModIndex row = DevCmd.Row(dm, module, chan);
            return row != null && dm.Blocks.TryGetValue(row.mdindex, out object b) ? b as T : null;
        }

        /// <summary>An EQ band of the channel is in use: not bypassed and with a gain.</summary>
        public static bool EqActive(DevMess dm, string chan)
        {
            return DevEQ.Bands(dm, chan).Any(p => p.Bypass == 0 && p.Gain != 0);
        }

        /// <summary>
        /// The mixer block and point of cell (row, col) of a matrix with cols inputs: one block for all outputs ("ALL")
        /// holds the points row by row, else the row-th block holds its row. Null outside the blocks.
        /// </summary>
        public static ProMixer MixerPoint(Dictionary<string, ProMixer> map, int row, int col, int cols, out int index)
        {
            ProMixer mixer = map.Count == 1 && map.ContainsKey("ALL") ? map["ALL"] : map.Values.ElementAtOrDefault(row);
            index = map.Count == 1 && map.ContainsKey("ALL") ? row * cols + col : col;
            return mixer != null && index < mixer.Mute.Length ? mixer : null;
        }
    }
}
