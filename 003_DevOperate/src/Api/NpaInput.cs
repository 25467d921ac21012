using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// The amplifier input page's parameter model: one Param per input channel and kind, built from the device's
    /// GAIN blocks ("In": the gain rows with their limits; "InOutput": Gain / Mute / Phase; "AdjustInOut": the
    /// sensitivity "Level"). Gains are held in tenths of a dB (Getdouble gives dB).
    /// </summary>
    public partial class Param
    {
        public string Channel;
        public string Tag;
        public string Text;
        public int Val;
        public string Val_str = "";
        public List<string> selectedlist = new List<string>();
        public List<string> obj0list = new List<string>();
        public string C_objectGroup = "In";
        public string C_max;
        public string C_min;
        public string C_sp;

        public double Getdouble(int val)
        {
            return Tag == "Gain" ? val / 10.0 : val;
        }
    }

    /// <summary>One configured control of a page (its sensitivity boxes): 0 hides it, 2 makes it read-only.</summary>
    public class Element
    {
        public int Enable = 1;
        public bool visiable = true;
    }

    public class ElementCollection
    {
        public Dictionary<string, Element> obj0Dic = new Dictionary<string, Element>();
    }

    public class PcControl
    {
        public Dictionary<string, ElementCollection> elementDic = new Dictionary<string, ElementCollection>();
    }

    public class PcPage
    {
        public Dictionary<string, PcControl> controlDic = new Dictionary<string, PcControl>();
    }

    public partial class DevMess
    {
        /// <summary>The gain of a channel that has no reading.</summary>
        public double NOValue = double.NaN;
        /// <summary>The levels of the sensitivity switch (L/M/H).</summary>
        public int SensLevelNum = 3;
        public bool CanOperate = true;

        /// <summary>The page layout: no element is configured, so every sensitivity box is shown and operable.</summary>
        public Dictionary<string, PcPage> PcPageDic = new Dictionary<string, PcPage>
        {
            ["AdjustInOut"] = new PcPage { controlDic = { ["Level"] = new PcControl { elementDic = { ["In"] = new ElementCollection() } } } }
        };

        public double Getdouble(string text, double def)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : def;
        }

        /// <summary>The parameters of each kind, from the GAIN blocks of the inputs the device model holds now.</summary>
        public Dictionary<string, List<Param>> paramDic
        {
            get
            {
                var dic = new Dictionary<string, List<Param>> { ["In"] = new List<Param>(), ["InOutput"] = new List<Param>(), ["AdjustInOut"] = new List<Param>() };
                if (!CSysMess.ModuleDt.TryGetValue((uint)ModelNo, out List<ModIndex> rows)) return dic;
                Param def = DevCmd.ParamRow(this, "GAIN", "Gain");
                foreach (ModIndex row in rows.Where(r => r.module == "GAIN" && r.channel.StartsWith("IN")))
                {
                    if (!Blocks.TryGetValue(row.mdindex, out object block)) continue;
                    string ch = "Ch" + row.channel.Substring(2);
                    Func<string, double> get = f => Convert.ToDouble(block.GetType().GetField(f)?.GetValue(block) ?? 0);
                    int gain = (int)Math.Round(get("Gain") * 10);
                    dic["In"].Add(new Param { Channel = ch, Tag = "Gain", Text = ProjectFile.ChannelName(this, row.channel), Val = gain, C_max = Inv(def?.maxvalue), C_min = Inv(def?.minvalue), C_sp = Inv(def?.step) });
                    dic["InOutput"].Add(new Param { Channel = ch, Tag = "Gain", Val = gain });
                    dic["InOutput"].Add(new Param { Channel = ch, Tag = "Mute", Val = (int)get("Mute") });
                    dic["InOutput"].Add(new Param { Channel = ch, Tag = "Phase", Val = (int)get("Phase") });
                    // the level code ("L", "M", "H" ...) the device last answered for the input
                    DataFrame level = NpaSetting.Last(GUID, CFunIndex.PL_FUN_SENSITIVITY_ONOFF_GET, row.mdindex);
                    dic["AdjustInOut"].Add(new Param { Channel = ch, Tag = "Level", Val_str = level == null ? "" : System.Text.Encoding.ASCII.GetString(level.Data).TrimEnd('\0') });
                }
                return dic;
            }
        }

        private static string Inv(double? v)
        {
            return v?.ToString(CultureInfo.InvariantCulture);
        }
    }

    public partial class DataCtrl
    {
        /// <summary>The gain (dB) of input chan + 1 ("0" is IN1): the same as "set ChaDgvInNN gain".</summary>
        public bool SetGain(string chan, double gain, uint subnet)
        {
            return WriteCmd((int)subnet, string.Format(CultureInfo.InvariantCulture, "set ChaDgvIn{0:00} {1:0.0}", int.Parse(chan) + 1, gain));
        }
    }

    /// <summary>The command session of a device: its key in the one core.</summary>
    public class DeviceCtrl
    {
        public string CmdClntSocket;
    }

    public partial class DevRelatedInfo
    {
        public DeviceCtrl deviceCtrl { get { return new DeviceCtrl { CmdClntSocket = Guid }; } }
    }

    public static partial class FirmwareUpdate
    {
        public static class FirmUpgrade
        {
            /// <summary>
            /// The system info word of device key: bit 39 is its lock, as its last lock state answer gave it; asks for
            /// the state again (PL_FUN_DEVICE_LOCK_STATE_GET). False when the device is unknown.
            /// </summary>
            public static bool udp_get_systeminfo(string key, ref ulong info)
            {
                if (key == null || !CSysMess.GuidAndMess.TryGetValue(key, out DevMess dm)) return false;
                info = dm.i_activelock ? info | (1uL << 39) : info & ~(1uL << 39);
                return DevCmd.Send(key, CFunIndex.PL_FUN_DEVICE_LOCK_STATE_GET, 0);
            }
        }
    }
}
