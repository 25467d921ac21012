using System.Linq;
using System.Reflection;

namespace WpfApp.Homepage.NPA
{
    /// <summary>One line of the amplifier status log: the readings it carries (null: not in this line).</summary>
    public class StatusInfo
    {
        public float? P0, P1, P2, P3;
        public float? Current0, Current1, Current2, Current3;
        public float? Voltage0, Voltage1, Voltage2, Voltage3;
        public float? Resistance0, Resistance1, Resistance2, Resistance3;
        public float? Protect0, Protect1, Protect2, Protect3, ProtectTemp, RState;
        public float? OutMod0, OutMod1, OutMod2, OutMod3;
        public float? Impa_RealSta0, Impa_RealSta1, Impa_RealSta2, Impa_RealSta3;
        public float? Infinite0, Infinite1, Infinite2, Infinite3;
    }

    /// <summary>The amplifier status log: a line of the readings set, to the program's log.</summary>
    public static class AMPStatusLogTrace
    {
        public static void SetLogST(StatusInfo info)
        {
            string line = string.Join(" ", typeof(StatusInfo).GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => f.GetValue(info) != null).Select(f => f.Name + "=" + f.GetValue(info)));
            LogHelper.Logger.Log("AMPStatus", line);
        }
    }

    /// <summary>A unit under test of the report module (its voltage / current mode; -1 = none).</summary>
    public class ZZReportMod
    {
        public class ZReportMod
        {
            public int U_Mod = -1;
            public int I_Mod = -1;
        }
    }

    /// <summary>The units under test of the report module, by channel ("G1" ...).</summary>
    public static class ReportModuleItem
    {
        public static readonly System.Collections.Generic.Dictionary<string, ZZReportMod.ZReportMod> dictAllUUT = new System.Collections.Generic.Dictionary<string, ZZReportMod.ZReportMod>();
    }
}
