using System;
using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>A device's input type: the key of its strip style (type) and of a style the user set (data).</summary>
    public class InputTypeInfo
    {
        public string type;
        public string data;
    }

    /// <summary>One channel strip's switches as the device model holds them (GainControl.UpdateButton).</summary>
    public class ChannelData
    {
        protected readonly DevMess dm;
        public ChannelData() { }
        public ChannelData(DevMess dm, string chan) { this.dm = dm; dspSignalPath = chan; }
        // Read from the model each time, so they show what the device last reported.
        public int fader_Mute => dm?.Field(Param.MUTE, dspSignalPath) ?? 0;
        public int comp_mode => dm?.Field(Param.COMPRESS, dspSignalPath) ?? 0;
        public int limit_mode => dm?.Field(Param.LIMIT, dspSignalPath) ?? 0;
        /// <summary>The strip's channel as the device names it ("IN3", "OUT1"): the key of its gain set.</summary>
        public string dspSignalPath;
    }

    /// <summary>
    /// The strip of a channel with noise gate and AFC blocks (product 11's inputs): UpdateButton shows its AFC, NG, phase and
    /// EQ buttons too. The gate and AFC switches are what the buttons send (NG 1 ON, 2 NK, 3 DNK; AFC 1 AFC, 2 HOLD, 3 FIXED);
    /// the EQ and phase flags are 0 while the switch the buttons set to 1 is on, as UpdateButton shows them checked.
    /// </summary>
    public class Dev_8430_ChannelData : ChannelData
    {
        public Dev_8430_ChannelData(DevMess dm, string chan) : base(dm, chan) { }
        /// <summary>Not 0: the channel has the blocks, so its buttons show.</summary>
        public int InputType = 1;
        public int eq_calc_Flg => 1 - dm.Field(Param.EQ, dspSignalPath);
        public int input_invert => 1 - dm.Field(Param.INPHASE, dspSignalPath);
        public int output_invert => 1 - dm.Field(Param.OUTPHASE, dspSignalPath);
        public int feedback_suppressor => dm.Field(Param.AFC, dspSignalPath);
        public int noise_sw => dm.Field(Param.NG, dspSignalPath);
    }

    /// <summary>The input group of a channel (another product family's bus groups: bit n = group A + n).</summary>
    public class IOGroup
    {
        public int busNo;
        public string phase;
        public int channel;
        public string startFrequency;
        public int groupno;
    }

    /// <summary>A locked range of channels (Left to Right).</summary>
    public class LockPolicy
    {
        public float Left;
        public float Right;
    }

    /// <summary>Another product family's device and its input gain module; no product here has one.</summary>
    public class DevMess_4XX : DevMess
    {
        public List<DevRelatedInfo> m_relatedInfo = new List<DevRelatedInfo>();
    }
    public class Dev_4XX_CInputGain
    {
        public List<LockPolicy> IsLock = new List<LockPolicy>();
    }
    public class InputAudioModules
    {
        public Dictionary<string, object> AudioModuleList = new Dictionary<string, object>();
    }

    /// <summary>The strips' view of a device's model: its GAIN, COMP and LIMIT blocks per channel.</summary>
    public class ChannelInputs
    {
        private readonly DevMess dm;
        public ChannelInputs(DevMess dm) { this.dm = dm; }

        /// <summary>The switches of channel ("3") of kind "In" / "Out" in the model's blocks (with its gate and AFC when it has them); null when it has no GAIN block.</summary>
        public ChannelData GetChannelData(string channel, string channelType)
        {
            string chan = GainSet.DevChannel(channelType, channel);
            if (DevCmd.Row(dm, "GAIN", chan) == null) return null;
            return DevCmd.Row(dm, "NG", chan) != null && DevCmd.Row(dm, "AFC", chan) != null ? new Dev_8430_ChannelData(dm, chan) : new ChannelData(dm, chan);
        }
    }

    /// <summary>A strip's channel of the current device (SQLiteHelper.QueryGainSet): its kind, number and name.</summary>
    public class GainSet
    {
        public string type;
        public string channel;
        public string tag;
        /// <summary>The device item's master gain panel: the data last sent, and whether the panel's gain differs from it.</summary>
        public DevData CurrData;
        public bool IsChanged;

        public static string DevChannel(string channelType, string channel) => (channelType == "Out" ? "OUT" : "IN") + channel;

        /// <summary>The device channel of key: a strip's channel ("3", an input) is "IN3"; a device channel ("IN3", "OUT1") stays.</summary>
        public static string DevChannel(string key) => key != null && char.IsDigit(key.FirstOrDefault()) ? "IN" + key : key;

        /// <summary>key: a strip's channel or a device channel (DevChannel); null when the device lacks it. Its tag is the name the channel shows.</summary>
        public static GainSet Query(DevMess dm, string key)
        {
            string chan = DevChannel(key);
            if (chan == null || DevCmd.Row(dm, "GAIN", chan) == null) return null;
            bool input = chan.StartsWith("IN");
            return new GainSet { type = input ? "Input" : "Output", channel = chan.Substring(input ? 2 : 3), tag = ProjectFile.ChannelName(dm, chan) };
        }
    }

    /// <summary>The level of a channel from the device's VU block: one float (dB) per GAIN row, as a linear amplitude.</summary>
    public class InputLevelChecker
    {
        private readonly DevMess dm;
        private readonly string type;
        private InputLevelChecker(DevMess dm, string type) { this.dm = dm; this.type = type; }

        public static InputLevelChecker getInstance(DevMess dev, DevMess info, string type) => new InputLevelChecker(dev ?? info, type);

        public double ReadValue(int channel)
        {
            string chan = (type.StartsWith("Output") ? "OUT" : "IN") + channel;
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out var rows)) return 0;
            List<ModIndex> gains = rows.FindAll(r => r.module == "GAIN");
            int i = gains.FindIndex(r => r.channel == chan);
            ModIndex vu = rows.Find(r => r.module == "VU");
            if (i < 0 || vu == null || !dm.Blocks.TryGetValue(vu.mdindex, out object b) || !(b is ProDspVu level) || i >= level.Level.Length || (level.Mask >> i & 1) == 0) return 0;
            return Math.Pow(10, level.Level[i] / 20);
        }
    }

    /// <summary>The input range of a product: MaxInput is the linear amplitude of its highest gain (GAIN Gain row).</summary>
    public class VolumeConsult
    {
        public double MaxInput;
        private static readonly VolumeConsult inst = new VolumeConsult();
        public static VolumeConsult getInstance() => inst;

        public VolumeConsult getVolume(string devType, DevMess info)
        {
            Param p = DevCmd.ParamRow(info, "GAIN", "Gain");
            return new VolumeConsult { MaxInput = Math.Pow(10, (p?.maxvalue ?? 0) / 20) };
        }
    }

    /// <summary>A strip's gain reaches the channels linked with it (the link groups of its device, CSysMess.GroupList).</summary>
    public class InputChannelLink
    {
        private static readonly InputChannelLink inst = new InputChannelLink();
        public static InputChannelLink getInstance() => inst;

        /// <summary>Sends the gain of chan to its linked channels; changedChan gets their strip numbers. Returns the link (chan first).</summary>
        public string[] GetLinkChans(string devType, DevRelatedInfo rel, int chan, string chanType, List<string> changedChan)
        {
            DevMess dm = rel?.Mess;
            string own = GainSet.DevChannel(chanType, chan.ToString());
            DevLinkGroup g = dm == null ? null : CSysMess.GroupList.FirstOrDefault(l => l.Guid == dm.GUID && l.chans.Contains(own));
            if (g == null) return new[] { own };
            object gain = dm.GetGainValue(own);
            foreach (string c in g.chans.Where(c => c != own))
                if (gain != null && DevCmd.SetChannelValue(dm, c, Param.GAIN, gain))
                    changedChan.Add(c.Substring(c.StartsWith("OUT") ? 3 : 2));
            return new[] { own }.Concat(g.chans.Where(c => c != own)).ToArray();
        }
    }

    public partial class DevMess
    {
        public string devType => DevType;
        /// <summary>The key of the device in CSysMess.CurDevMessList.</summary>
        public string DevIP => GUID;
        public InputTypeInfo InputType => new InputTypeInfo { type = DevType, data = DevType };
        public List<LockPolicy> lockPolicy = new List<LockPolicy>();
        /// <summary>The Dante inputs' strip; no product here has Dante inputs.</summary>
        public ChannelData inputDanteData;
        public InputAudioModules InputAudio = new InputAudioModules();
        public ChannelInputs inPut => new ChannelInputs(this);

        /// <summary>The gain (dB, whole) of channel ("3") of kind "In" / "Out"; null when the model lacks it.</summary>
        public int? GetGain(string channel, string channelType)
        {
            object v = GetGainValue(GainSet.DevChannel(channelType, channel));
            return v == null ? (int?)null : (int)Convert.ToDouble(v);
        }

        internal object GetGainValue(string chan)
        {
            return DevCmd.GetValue(this, "GAIN", chan, "Gain");
        }

        /// <summary>A "MODULE.Field" of the channel's first block of that module, as a whole number (0 when missing).</summary>
        internal int Field(string param, string chan)
        {
            string[] p = param.Split('.');
            object v = DevCmd.GetValue(this, p[0], chan, p[1]);
            return v == null ? 0 : Convert.ToInt32(v);
        }
    }

    public partial class DevRelatedInfo
    {
        /// <summary>The input groups of the device's channels (another product family's; empty here).</summary>
        public Dictionary<string, IOGroup> InputGroupSetMap = new Dictionary<string, IOGroup>();
    }

    /// <summary>The channel that stands for all inputs (chan; 0 = none).</summary>
    public class AllChannels
    {
        public int chan;
    }

    public partial class CSysMess
    {
        /// <summary>The current device, as the strips ask for it.</summary>
        public static DevMess CurDevInfo => CurMess;
        /// <summary>The devices here by DevMess.DevIP.</summary>
        public static Dictionary<string, DevMess> CurDevMessList => DevMessList.Where(d => d.GUID != null).GroupBy(d => d.GUID).ToDictionary(g => g.Key, g => g.First());
        public static AllChannels CurrentInAllChannels = new AllChannels();
    }
}
