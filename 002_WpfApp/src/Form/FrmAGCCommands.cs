using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;
using DevOperate;

namespace WpfApp.Form
{
    /// <summary>
    /// The text commands of the AGC page, handed to the AGC block of the current device:
    /// "&lt;channel&gt;-&lt;code&gt;-&lt;range&gt;-&lt;value&gt;" sets a parameter (41 target threshold, 35 attack, 36 release,
    /// 42 ratio, 52 attack threshold), "&lt;channel&gt;-&lt;value&gt;" the on-off, "2-31" reads the channels back.
    /// </summary>
    public partial class FrmAGC
    {
        /// <summary>Parameter places of the page (0 ratio, 1 target, 2 attack threshold, 3 attack, 4 release) to their codes.</summary>
        private static readonly int[] PlaceCodes = { 42, 41, 52, 35, 36 };

        /// <summary>The place's name in CSysMess.GetChanInfo ("AGC0" target .. "AGC4" attack threshold).</summary>
        private static readonly string[] PlaceInfos = { "AGC3", "AGC0", "AGC4", "AGC1", "AGC2" };

        private static readonly Brush DefalutBrush = Brushes.Transparent;

        private string IP;
        private string[] Dante_rx_info;
        private string[] Line_tx_info;

        /// <summary>The device the page works on.</summary>
        private string PathGuid
        {
            get { return CSysMess.CurMess == null ? "" : CSysMess.CurMess.GUID; }
        }

        /// <summary>Hands a text command to the device; the answer is the text of what was read (empty for a set).</summary>
        private string NetSend(string cmd)
        {
            DevMess dm = CSysMess.CurMess;
            if (dm == null)
                return "";
            // "2-31": read the AGC channels back.
            if (cmd == "2-31")
                DevCmd.ReadAll(dm);
            else if (AgcTextCommand.TryParse(cmd, out ChannelTypeInt chan, out string field, out double value))
                CommDataMessage.SetAGCValue(dm, (ushort)chan, 0, field, value);
            return "";
        }

        private void ProcessCommand(string cmd, bool wait)
        {
            NetSend(cmd);
        }

        /// <summary>Turns the selected channel's AGC on (1) or off (0); the button shows the new state.</summary>
        private void FrmAGC_BypassCommandHandle(uint val)
        {
            NetSend(string.Concat((ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), Channel, true), '-', val));
            btnAGCEnable.Content = val == 1 ? "ON" : "OFF";
        }

        /// <summary>The value of a code as the page shows it (the device holds the page's units).</summary>
        private static string Coefficient_CalculateCal(int code, string value)
        {
            return double.Parse(value, CultureInfo.CurrentCulture).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>The selected channel's value of a parameter place (item1; item2: may be negative) from the device's model.</summary>
        private string GetThrdValue(string name, (int place, bool signed) idx)
        {
            double v = CSysMess.GetChanInfo(PathGuid, PlaceInfos[idx.place], (int)(ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), Channel, true)).Value / 10;
            return (idx.signed ? v : Math.Abs(v)).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>Sends a parameter place of the selected channel.</summary>
        private void SetThrdParam_R(int place, double value)
        {
            NetSend(string.Concat(Channel, '-', PlaceCodes[place], '-', 0, '-', value.ToString(CultureInfo.CurrentCulture)));
        }

        /// <summary>Sends a named parameter ("Attack Time") of the selected channel; key is its code when the caller has it.</summary>
        private void SetThrdParamValue(string back, double? value, string name, bool link, uint key = 0)
        {
            int[] codes = { 52, 41, 35, 36, 42 };
            string[] names = { "Gate Threshold", "Compression Threshold", "Attack Time", "Release Time", "Compression Ratio" };
            int code = key != 0 ? (int)key : codes[Array.IndexOf(names, name)];
            if (value.HasValue)
                NetSend(string.Concat(Channel, '-', code, '-', 0, '-', value.Value.ToString(CultureInfo.CurrentCulture)));
        }

        /// <summary>The page's log (the trace listeners).</summary>
        private static class LogMgr
        {
            public static void AddLog(string text)
            {
                System.Diagnostics.Trace.WriteLine(text);
            }
        }
    }

    /// <summary>
    /// A set command of the AGC page: "&lt;channel&gt;-&lt;code&gt;-&lt;range&gt;-&lt;value&gt;" (41 target threshold, 35 attack,
    /// 36 release, 42 ratio, 52 attack threshold; range and value may be negative) or "&lt;channel&gt;-&lt;0|1&gt;" (on-off).
    /// </summary>
    public static class AgcTextCommand
    {
        private static readonly Dictionary<int, string> CodeFields = new Dictionary<int, string>
        {
            { 41, "Target" }, { 35, "Attack" }, { 36, "Release" }, { 42, "Ratio" }, { 52, "Threshold" }
        };

        /// <summary>The channel, the field of its AGC block and the value a command sets; false for any other text.</summary>
        public static bool TryParse(string cmd, out ChannelTypeInt chan, out string field, out double value)
        {
            field = null;
            value = 0;
            Match m = Regex.Match(cmd, @"^(\w+?)-(\d+)(?:-(-?[^-]+)-(-?[^-]+))?$");
            if (!m.Success || !Enum.TryParse(m.Groups[1].Value, true, out chan) || !Enum.IsDefined(typeof(ChannelTypeInt), chan))
            {
                chan = 0;
                return false;
            }
            int code = int.Parse(m.Groups[2].Value);
            if (!m.Groups[4].Success)
            {
                field = "Enable";
                value = code;
                return code <= 1;
            }
            return CodeFields.TryGetValue(code, out field) && double.TryParse(m.Groups[4].Value, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
        }
    }
}
