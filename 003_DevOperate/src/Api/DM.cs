using System;
using System.Collections.Generic;

namespace DevOperate
{
    public enum EDMControlProp { DCP_IN_VOLUME, DCP_IN_MUTETRIM, DCP_IN_NPHASE, DCP_IN_LINE_NG, DCP_IN_DIGIMODE, DCP_IN_DIGISENSITIVE, DCP_IN_NOISEGENTEST }
    public enum EDeviceType { DT_STK_IN }
    public enum EDir { DIR_Set, DIR_Set_Asylum }
    public enum EProInTest { EIT_48V, EIT_UpdatePhantomV, EIT_TouchChecked, EIT_OutputTest }
    public enum EProTestStatus { Stopped, Running }

    /// <summary>A value the input page set, per channel.</summary>
    public class MpValue { public double SValue; public int Mode { get { return (int)SValue; } } }

    /// <summary>What the input page of the current device has set (DM.SetAsylumValue fills the maps).</summary>
    public class MpState
    {
        public Dictionary<string, MpValue> InVolMap = new Dictionary<string, MpValue>();
        public Dictionary<string, MpValue> InMuteMap = new Dictionary<string, MpValue>();
        public Dictionary<string, MpValue> InPhaseMap = new Dictionary<string, MpValue>();
        public Dictionary<string, MpValue> InModeMap = new Dictionary<string, MpValue>();
        public Dictionary<string, MpValue> DigitalMap = new Dictionary<string, MpValue>();
        public Dictionary<string, MpValue> InDigiSensitivityMap = new Dictionary<string, MpValue>();
        public Dictionary<string, MpValue> NoiseTestMap = new Dictionary<string, MpValue>();
        public Dictionary<string, double> InVolumeMin = new Dictionary<string, double>();
        public string[] SensitivityStr = { "-10dBV", "+4dBu", "Mic" };
        /// <summary>Phantom power (48 V) of the input last read or switched (DM.LoadPhantom): 1 = on.</summary>
        public int inVolType;
        public EProTestStatus OutputTestStatus = EProTestStatus.Stopped;

        public Dictionary<string, MpValue> Map(EDMControlProp prop)
        {
            switch (prop)
            {
                case EDMControlProp.DCP_IN_VOLUME: return InVolMap;
                case EDMControlProp.DCP_IN_MUTETRIM: return InMuteMap;
                case EDMControlProp.DCP_IN_NPHASE: return InPhaseMap;
                case EDMControlProp.DCP_IN_LINE_NG: return InModeMap;
                case EDMControlProp.DCP_IN_DIGIMODE: return DigitalMap;
                case EDMControlProp.DCP_IN_DIGISENSITIVE: return InDigiSensitivityMap;
                default: return NoiseTestMap;
            }
        }
    }

    /// <summary>
    /// The input page's device access: each value goes into the block of the channel's module in the current
    /// device's model (CSysMess.CurMess) and from there to the device (DevCmd, PL_FUN_AM_SET).
    /// </summary>
    public static partial class DM
    {
        public static MpState CurMp = new MpState();
        public static readonly object upadteLock = new object();
        public static bool isInputChange;
        public static bool isMainStatus = true;
        public static bool isSS15 { get { return CSysMess.IsSS15; } }
        /// <summary>The current device has a session.</summary>
        public static bool LinkStatus { get { return CSysMess.CurMess != null && TcpOpr.ditTcpObj.ContainsKey(CSysMess.CurMess.GUID); } }

        /// <summary>Module and field of each input property (block types in ProductData.json "Blocks").</summary>
        private static readonly Dictionary<EDMControlProp, Tuple<string, string>> Props = new Dictionary<EDMControlProp, Tuple<string, string>>
        {
            { EDMControlProp.DCP_IN_VOLUME, Tuple.Create("GAIN", "Gain") },
            { EDMControlProp.DCP_IN_MUTETRIM, Tuple.Create("GAIN", "Mute") },
            { EDMControlProp.DCP_IN_NPHASE, Tuple.Create("GAIN", "Phase") },
            { EDMControlProp.DCP_IN_LINE_NG, Tuple.Create("INMODE", "Mode") },
            { EDMControlProp.DCP_IN_DIGIMODE, Tuple.Create("INSRC", "Source") },
            { EDMControlProp.DCP_IN_DIGISENSITIVE, Tuple.Create("INSENS", "Index") },
            { EDMControlProp.DCP_IN_NOISEGENTEST, Tuple.Create("PINK", "Enable") },
        };

        /// <summary>Sets an input property of a channel; false when the device's product has no such module or no session.</summary>
        public static bool SetAsylumValue(string chan, object value, EDMControlProp prop)
        {
            double v = value is bool b ? (b ? 1 : 0) : Convert.ToDouble(value);
            CurMp.Map(prop)[chan] = new MpValue { SValue = v };
            isInputChange = true;
            // A module the device has once (the input source) is its "ALL" row.
            return Props.TryGetValue(prop, out var target) && (DevCmd.SetValue(CSysMess.CurMess, target.Item1, chan, target.Item2, v) || DevCmd.SetValue(CSysMess.CurMess, target.Item1, "ALL", target.Item2, v));
        }

        /// <summary>The value of an input property in the device model (the device's last answer or the last value sent); null when the product lacks its module.</summary>
        public static double? GetValue(string chan, EDMControlProp prop)
        {
            DevMess dm = CSysMess.CurMess;
            if (!Props.TryGetValue(prop, out var target)) return null;
            ModIndex row = DevCmd.Row(dm, target.Item1, chan) ?? DevCmd.Row(dm, target.Item1, "ALL");
            return row != null && dm.Blocks.TryGetValue(row.mdindex, out object b) ? Convert.ToDouble(b.GetType().GetField(target.Item2).GetValue(b)) : (double?)null;
        }

        /// <summary>Sets the parameter name of the channel (the first of its blocks that has it).</summary>
        public static bool SetParamValue(EDeviceType type, string chan, string name, object value, EDir dir = EDir.DIR_Set, bool linked = false)
        {
            // The input strip's Mode and its Line flag (NG) are the channel's input mode, not another block's Mode.
            if (type == EDeviceType.DT_STK_IN && (name == "Mode" || name == "NG"))
                return DevCmd.SetValue(CSysMess.CurMess, "INMODE", chan, "Mode", value);
            return DevCmd.SetChannelValue(CSysMess.CurMess, chan, name, value);
        }

        /// <summary>The device's PHANTOM block (its ALL row) in the model and the place of input n ("CHn" / "INn") in it: byte n-1; null when either is missing.</summary>
        private static ProPhantomPower Phantom(string chan, out ModIndex row, out int n)
        {
            DevMess dm = CSysMess.CurMess;
            row = DevCmd.Row(dm, "PHANTOM", "ALL");
            n = 0;
            if (row == null || !(dm.Blocks.TryGetValue(row.mdindex, out object b) && b is ProPhantomPower pp)
                || !int.TryParse(chan.Substring(2), out n) || n < 1 || n > pp.Power.Length) return null;
            return pp;
        }

        /// <summary>The 48 V of input chan as the device model holds it (the device's last answer or the last value sent), 0 without one; CurMp.inVolType takes it.</summary>
        public static int LoadPhantom(string chan)
        {
            ProPhantomPower pp = Phantom(chan, out _, out int n);
            return CurMp.inVolType = pp == null ? 0 : pp.Power[n - 1];
        }

        /// <summary>Sets the 48 V of input chan in its byte of the PHANTOM block and sends the block.</summary>
        private static bool SetPhantom(string chan, byte on)
        {
            ProPhantomPower pp = Phantom(chan, out ModIndex row, out int n);
            if (pp == null) return false;
            pp.Power[n - 1] = on;
            return DevCmd.SendBlock(CSysMess.CurMess, row.mdindex, pp);
        }

        /// <summary>Input tests: the input's own 48 V and the output test toggle; the others read the channel's blocks and the PHANTOM block back from the device.</summary>
        public static void UpdateMpInTest(string chan, EProInTest test)
        {
            switch (test)
            {
                case EProInTest.EIT_48V:
                    SetPhantom(chan, (byte)(LoadPhantom(chan) == 1 ? 0 : 1));
                    LoadPhantom(chan);
                    break;
                case EProInTest.EIT_OutputTest:
                    CurMp.OutputTestStatus = CurMp.OutputTestStatus == EProTestStatus.Running ? EProTestStatus.Stopped : EProTestStatus.Running;
                    SetAsylumValue(chan, CurMp.OutputTestStatus == EProTestStatus.Running, EDMControlProp.DCP_IN_NOISEGENTEST);
                    break;
                default:
                    DevMess dm = CSysMess.CurMess;
                    if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out var rows)) return;
                    foreach (ModIndex row in rows)
                        if (DevCmd.Row(dm, row.module, chan) == row || row.module == "PHANTOM") DevCmd.Send(dm.GUID, CFunIndex.PL_FUN_AM_GET, row.mdindex);
                    break;
            }
        }
    }
}
