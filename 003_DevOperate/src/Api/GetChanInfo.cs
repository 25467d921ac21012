using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>A stage parameter of a channel as the controls show it: value and limits ten times the slider units.</summary>
    public class ChanInfo
    {
        public double MinValue;
        public double MaxValue;
        public double Value;
    }

    public partial class CSysMess
    {
        /// <summary>"AGC0".."AGC7": the field of the AGC block at that place and its limits (dB, ms, ratio; Enable 0/1), ten times the units.</summary>
        private static readonly Dictionary<string, (string field, double min, double max)> ChanFields = new Dictionary<string, (string, double, double)>
        {
            { "AGC0", ("Target", -60, 0) }, { "AGC1", ("Attack", 1, 200) }, { "AGC2", ("Release", 10, 2000) },
            { "AGC3", ("Ratio", 1, 21) }, { "AGC4", ("Threshold", -90, 0) }, { "AGC7", ("Enable", 0, 1) }
        };

        /// <summary>
        /// The parameter name ("AGC0") of the channel-th row of its module in the device's model (0 when the device,
        /// the row or its block is missing).
        /// </summary>
        public static ChanInfo GetChanInfo(string guid, string name, int channel = 0)
        {
            ChanInfo info = new ChanInfo();
            if (!ChanFields.TryGetValue(name, out var f)) return info;
            info.MinValue = f.min * 10;
            info.MaxValue = f.max * 10;
            DevMess dm = GetMessForGUID(guid);
            string module = name.TrimEnd("0123456789".ToCharArray());
            ModIndex row = dm != null && ModuleDt.TryGetValue((uint)dm.ModelNo, out var rows)
                ? rows.Where(r => r.module == module).ElementAtOrDefault(channel) : null;
            if (row != null && dm.Blocks.TryGetValue(row.mdindex, out object block))
                info.Value = System.Convert.ToDouble(block.GetType().GetField(f.field).GetValue(block)) * 10;
            return info;
        }
    }
}
