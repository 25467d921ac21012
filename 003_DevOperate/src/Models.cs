using System.Management;

namespace DevOperate
{
    /// <summary>
    /// 产品参数表
    /// </summary>
    public partial class Param
    {
        // Channel switches of the gain strips (GainControl): "MODULE.Field" of the channel's blocks (DevCmd.SetChannelValue).
        // NG is the noise gate block's own switch, as COMP and LIMIT are theirs.
        public const string GAIN = "GAIN.Gain";
        public const string MUTE = "GAIN.Mute";
        public const string INPHASE = "GAIN.Phase";
        public const string OUTPHASE = "GAIN.Phase";
        public const string EQ = "PEQ.Bypass";
        public const string COMPRESS = "COMP.Bypass";
        public const string LIMIT = "LIMIT.Bypass";
        public const string NG = "NG.Bypass";
        public const string AFC = "AFC.Enable";

        /// <summary>
        /// One row per parameter of a product; proid ties the row to a product and module names the
        /// hardware module it belongs to.
        /// </summary>
        public int proid { get; set; }
        public string module { get; set; }
        public string parmname { get; set; }
        public string chntype { get; set; }
        public string datatype { get; set; }
        /// <summary>
        /// The limits and step are doubles, so integer parameters are held in floating point as
        /// well.
        /// </summary>
        public double minvalue { get; set; }
        public double maxvalue { get; set; }
        public string fixedval { get; set; }
        public string valrange { get; set; }
        public string defvalue { get; set; }
        public double step { get; set; }
        public string unit { get; set; }
        public string enable { get; set; }
        public string rem { get; set; }

        /// <summary>A stage's parameter as the dynamics pages name it: "MODULE Field" ("NG Threshold").</summary>
        public string Name { get { return module + " " + parmname; } }
        /// <summary>The stage and the channel ("in1") of a parameter that DevSettings.GetParamsByType hands out.</summary>
        public EffectorType ParamType { get; set; }
        public string ChannelIndex { get; set; }
        /// <summary>The value of a matrix parameter (DevSettings.GetParamByName).</summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// 产品料号&导入设备
    /// </summary>
    public class PresentImportDev
    {
        /// <summary>
        /// Unsigned ids, unlike the int proid in Param, so a negative id cannot be stored here.
        /// </summary>
        public uint proId { get; set; }
        public uint importId { get; set; }
        public string company { get; set; }
        public string enable { get; set; }
        public string remark { get; set; }
    }

    /// <summary>
    /// 模块表
    /// </summary>
    public class ModuleTable
    {
        /// <summary>
        /// string.Format with no arguments returns the text unchanged, so each field is just the
        /// module name.
        /// </summary>
        public static string MessageDa3013A = string.Format("DA-3013A");
        public static string MessageDa3013B = string.Format("DA-3013B");
        public static string MessageDa3022A = string.Format("DA-3022A");
        public static string MessageDa3022B = string.Format("DA-3022B");
        public static string MessageDa3024A = string.Format("DA-3024A");
        public static string MessageDa3024B = string.Format("DA-3024B");
        public static string MessageDa3048 = string.Format("DA-3048");
        public static string MessageDa3044 = string.Format("DA-3044");
        public static string MessageDa3046 = string.Format("DA-3046");
        public static string MessageDa3088 = string.Format("DA-3088");
    }

    /// <summary>
    /// 系统语言
    /// </summary>
    public class SysLang
    {
        /// <summary>
        /// One row per translated text: control ctrl, property prop and value val for language
        /// langid.
        /// </summary>
        public string langid { get; set; }
        public string lclass { get; set; }
        public string ctrl { get; set; }
        public string prop { get; set; }
        public string val { get; set; }
        /// <summary>
        /// As an option of a dialog's list: its key, value, fixed parameter value and shown text.
        /// </summary>
        public string Key { get; set; }
        public object Value { get; set; }
        public string FixedVal { get; set; }
        public string Name { get; set; }
    }
}
