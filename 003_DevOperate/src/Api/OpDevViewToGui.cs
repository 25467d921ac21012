using System;
using System.Linq;

namespace DevProperty
{
    /// <summary>Parameter names of the dynamics pages: the module (pt) and the field of its block (pi).</summary>
    public static class DevDefine
    {
        public const string ptComp = "COMP";
        public const string ptLimit = "LIMIT";
        public const string ptAttack = ptComp, ptRelease = ptComp, ptKnee = ptComp;
        public const string piThreshold = "Threshold";
        public const string piRatio = "Ratio";
        public const string piAttack = "Attack";
        public const string piRelease = "Release";
        /// <summary>The compressor blocks have no knee: a knee change reaches no device.</summary>
        public const string piCkneeK16 = "Knee";
        public const string pt_DPK_AT_V_x = piAttack;
        public const string pt_DPK_RL_V_x = piRelease;
        public const string piLimit = piThreshold;
        public const string piSetReleaseTime = piRelease;
        /// <summary>The threshold lines of the compressor curve with their own ranges (FrmComp.thrdRange).</summary>
        public const string piThresholdHPF1 = "ThresholdHPF1", piThresholdHPF2 = "ThresholdHPF2";
        /// <summary>The on-off field of the COMP and LIMIT blocks (1 = bypassed).</summary>
        public const string piViaEC = "Bypass";
    }
}

namespace DevOperate
{
    /// <summary>A converted level: dB and dBu both hold the result of the conversion that made it.</summary>
    public struct LevelValue
    {
        public double dB;
        public double dBu;

        public LevelValue(double value)
        {
            dB = dBu = value;
        }
    }

    public static class OpDevBase
    {
        public static string DevErrInfo = "Device error: ";

        /// <summary>The voltage of 0 dBu; the limiter's level (dB) is in dBu.</summary>
        private const double DBuVolts = 0.775;

        /// <summary>dBu to the device's dB (the same scale); volts is the level's voltage.</summary>
        public static LevelValue DBuToDB(double dBu, out double volts)
        {
            volts = DBuToV(dBu).dBu;
            return new LevelValue(dBu);
        }

        /// <summary>dBV (dB re 1 V) to dBu.</summary>
        public static LevelValue DBToDBu(double dBV)
        {
            return VToDBu(Math.Pow(10, dBV / 20));
        }

        /// <summary>dBu to dBV.</summary>
        public static LevelValue DBToDBuV(double dBu)
        {
            return new LevelValue(20 * Math.Log10(DBuToV(dBu).dBu));
        }

        /// <summary>dBu to volts.</summary>
        public static LevelValue DBuToV(double dBu)
        {
            return new LevelValue(DBuVolts * Math.Pow(10, dBu / 20));
        }

        /// <summary>Volts to dBu.</summary>
        public static LevelValue VToDBu(double volts)
        {
            return new LevelValue(20 * Math.Log10(volts / DBuVolts));
        }

        /// <summary>dBu to the power (mW) it gives into ohms.</summary>
        public static LevelValue DBuToW(double dBu, double ohms)
        {
            double v = DBuToV(dBu).dBu;
            return new LevelValue(v * v / ohms * 1000);
        }

        /// <summary>A power (mW) into ohms to dBu.</summary>
        public static LevelValue WToDBu(double mW, double ohms)
        {
            return VToDBu(Math.Sqrt(mW / 1000 * ohms));
        }

        /// <summary>Sets field pi of the channel's pt block (LIMIT, COMP) of device guid and sends the block.</summary>
        public static bool SetRealMessView(string guid, string single, string channel, string pt, string pi, object val)
        {
            return DevCmd.SetValue(CSysMess.GetMessForGUID(guid), pt, channel, pi, val);
        }

        /// <summary>
        /// The channels linked with channel on the current device (its link groups, CSysMess.GroupList) that have a pt
        /// block, channel first; channel alone when it is in no group.
        /// </summary>
        public static string[] GetLinkChans(string pt, string channel)
        {
            DevMess dm = CSysMess.CurMess;
            DevLinkGroup g = dm == null ? null : CSysMess.GroupList.FirstOrDefault(l => l.Guid == dm.GUID && l.chans.Contains(channel));
            return g == null ? new[] { channel } : new[] { channel }.Concat(g.chans.Where(c => c != channel && DevCmd.Row(dm, pt, c) != null)).ToArray();
        }
    }

    /// <summary>
    /// The device side of the compressor and limiter pages: a value goes into the field of the channel's
    /// COMP (or LIMIT) block of the current device and from there to the device.
    /// </summary>
    public static class OpDevViewToGui
    {
        public static bool SetDataGridComp(string channel, string pi, int val)
        {
            return SetDataGridComp(channel, DevProperty.DevDefine.ptComp, pi, val);
        }

        public static bool SetDataGridComp(string channel, string pt, string pi, int val)
        {
            return DevCmd.SetValue(CSysMess.CurMess, pt, channel, pi, val);
        }

        /// <summary>The value the current device's model holds (0 when the block has no such field).</summary>
        public static double GetFromViewValue(string channel, string pt, string pi)
        {
            object v = DevCmd.GetValue(CSysMess.CurMess, pt, channel, pi);
            return v == null ? 0 : Convert.ToDouble(v);
        }
    }

    /// <summary>The on-off of the compressor and limiter of a channel of the current device.</summary>
    public static class OpDevViewToView
    {
        /// <summary>Bypasses (1) or runs (0) the channel's limiter.</summary>
        public static bool SetLimitCommand(string channel, uint val)
        {
            return DevCmd.SetValue(CSysMess.CurMess, DevProperty.DevDefine.ptLimit, channel, DevProperty.DevDefine.piViaEC, val);
        }

        /// <summary>Bypasses (1) or runs (0) the channel's compressor.</summary>
        public static bool SetCompres(string chantype, string channel, uint val)
        {
            return DevCmd.SetValue(CSysMess.CurMess, DevProperty.DevDefine.ptComp, channel, DevProperty.DevDefine.piViaEC, val);
        }
    }
}
