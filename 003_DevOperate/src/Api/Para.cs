using System.Collections.Generic;
using System.Text;

namespace DevOperate
{
    /// <summary>What the device dialogs share: the current device, its link groups and the receive side; device lock and unlock.</summary>
    public static class Para
    {
        public static DevRelatedInfo rel { get { return CSysMess.CurDevRel; } }
        public static List<VirtualDevice> devLst = new List<VirtualDevice>();
        public static DataReceive DataReceive { get { return DataReceive.Inst; } }
        /// <summary>The factory file last loaded into each device, by GUID (DevDataOpr.LoadFile).</summary>
        public static Dictionary<string, DevFactory> DevFac = new Dictionary<string, DevFactory>();

        /// <summary>The factory file loaded into the current device; null when none was.</summary>
        public static DevFactory GetCurDevFac()
        {
            string guid = CSysMess.CurMess?.GUID;
            return guid != null && DevFac.TryGetValue(guid, out DevFactory fac) ? fac : null;
        }

        /// <summary>Locks the current device with a password (answer: DataReceive.DeviceLockSetAckEvents).</summary>
        public static bool DeviceLock(string password)
        {
            return DevCmd.Send(rel?.Guid, CFunIndex.PL_FUN_DEVICE_LOCK_SET, 0, Password(password));
        }

        /// <summary>Unlocks the current device; the device checks the password (answer: DataReceive.Inst.UnLockAckEvents).</summary>
        public static bool DeviceUnLock(string password)
        {
            return DevCmd.Send(rel?.Guid, CFunIndex.PL_FUN_DEVICE_LOCK_UNCLOCK, 0, Password(password));
        }

        /// <summary>Gives the current device the name rel.name (PL_FUN_DEVNAME_SET; a read answers DataReceive.ReadNameEvent).</summary>
        public static bool SaveDeviceName()
        {
            return SaveDeviceName(rel);
        }

        /// <summary>Gives device dev the name dev.name (at most 16 bytes).</summary>
        public static bool SaveDeviceName(DevRelatedInfo dev)
        {
            return DevCmd.Send(dev?.Guid, CFunIndex.PL_FUN_DEVNAME_SET, 0, new ArrayByte { Data = DevCmd.NameBytes(dev?.name) });
        }

        /// <summary>Range of a test signal slider.</summary>
        public class SliderArg { public double min; public double max; public double interval; }

        // The test signal generator of the current device: SINE (ProSineWave), PINK and WHITE noise, the input source (INSRC).
        public static SliderArg NoiseArg { get { return Arg("PINK", "Level"); } }
        public static SliderArg SineFreqArg { get { return Arg("SINE", "Freq"); } }
        public static string DBUnit { get { return Row("PINK", "Level")?.unit ?? "dB"; } }
        public static string SineFreqUnit { get { return Row("SINE", "Freq")?.unit ?? "Hz"; } }

        /// <summary>The generators in the order of the signal types 1 (white), 2 (pink), 3 (sine).</summary>
        private static readonly string[] Generators = { "WHITE", "PINK", "SINE" };

        /// <summary>0 none, 1 white, 2 pink, 3 sine: the first generator that is on.</summary>
        public static int GetSignalType()
        {
            for (int i = 0; i < Generators.Length; i++) if (Value(Generators[i], "Enable") != 0) return i + 1;
            return 0;
        }

        /// <summary>Switches the generators to type (0 none, 1 white, 2 pink, 3 sine): each block's Enable.</summary>
        public static void SetSignalType(int type)
        {
            for (int i = 0; i < Generators.Length; i++)
                DevCmd.SetValue(CSysMess.CurMess, Generators[i], "ALL", "Enable", i + 1 == type ? 1 : 0);
        }

        public static int GetInputSourceMode() { return (int)Value("INSRC", "Source"); }

        /// <summary>White and pink noise share one level.</summary>
        public static double GetNoiseValue() { return Value("PINK", "Level"); }
        public static bool SetNoiseValue(double value)
        {
            bool white = DevCmd.SetValue(CSysMess.CurMess, "WHITE", "ALL", "Level", value);
            return DevCmd.SetValue(CSysMess.CurMess, "PINK", "ALL", "Level", value) && white;
        }
        public static double GetSineValue() { return Value("SINE", "Level"); }
        public static bool SetSineValue(double value) { return DevCmd.SetValue(CSysMess.CurMess, "SINE", "ALL", "Level", value); }
        public static double GetSineFreq() { return Value("SINE", "Freq"); }
        public static bool SetSineFreq(double value) { return DevCmd.SetValue(CSysMess.CurMess, "SINE", "ALL", "Freq", value); }

        private static double Value(string module, string field)
        {
            object v = DevCmd.GetValue(CSysMess.CurMess, module, "ALL", field);
            return v == null ? 0 : System.Convert.ToDouble(v);
        }

        private static Param Row(string module, string parmname)
        {
            return DevCmd.ParamRow(CSysMess.CurMess, module, parmname);
        }

        private static SliderArg Arg(string module, string parmname)
        {
            Param p = Row(module, parmname);
            return p == null ? new SliderArg() : new SliderArg { min = p.minvalue, max = p.maxvalue, interval = p.step };
        }

        private static ProPassword Password(string password)
        {
            ProPassword pwd = new ProPassword();
            byte[] text = Encoding.ASCII.GetBytes(password ?? "");
            System.Array.Copy(text, pwd.Password, System.Math.Min(text.Length, pwd.Password.Length));
            return pwd;
        }
    }
}
