using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>One matrix of a device (the home page): a MIXER row of its product, mixing the inputs into the outputs.</summary>
    public class MatrixInfo
    {
        public List<string> InputChanList = new List<string>();
        public List<string> OutputChanList = new List<string>();
        public ushort MdIndex;

        private static List<string> Chans(List<ModIndex> rows, string prefix)
        {
            return rows.Where(r => r.module == "GAIN" && r.channel.StartsWith(prefix)).Select(r => r.channel).Distinct().ToList();
        }

        /// <summary>The device's matrices: the rows of its MIXER module, each from all its inputs to all its outputs ("ALL") or to its own channel.</summary>
        public static List<MatrixInfo> List(DevMess dm)
        {
            List<ModIndex> rows = DevCmd.Rows(dm);
            return rows.Where(r => r.module == "MIXER").Select(r => new MatrixInfo
            {
                MdIndex = r.mdindex,
                InputChanList = Chans(rows, "IN"),
                OutputChanList = r.channel == "ALL" ? Chans(rows, "OUT") : new List<string> { r.channel }
            }).ToList();
        }

        /// <summary>The mixer block of matrix index, by its MIXER row's channel (empty when the device has no such matrix).</summary>
        public static Dictionary<string, ProMixer> MixerMap(DevMess dm, int index)
        {
            ModIndex row = DevCmd.Rows(dm).Where(r => r.module == "MIXER").ElementAtOrDefault(index);
            var map = new Dictionary<string, ProMixer>();
            if (row != null && dm.Blocks.TryGetValue(row.mdindex, out object block) && block is ProMixer mixer) map[row.channel] = mixer;
            return map;
        }
    }
}
