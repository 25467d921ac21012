using System.Collections.Generic;
using System.Linq;

namespace WpfApp.Form
{
    /// <summary>
    /// The channel buttons and units of the compressor and limiter pages: each button's channel (the channel of the
    /// device's COMP / LIMIT rows), the text it shows (dict maps the text back to the channel) and the unit names.
    /// </summary>
    public static class chText
    {
        public const string chInLR = "INLR", chInL = "IN1", chInR = "IN2", chInMono = "INMONO", chInSide = "INSIDE", chInMid = "INMID";
        public const string chOutL = "OUT1", chOutR = "OUT2", chOutMono = "OUTMONO";
        public const string dB = "dB", mW = "mW", V = "V", dBV = "dBV", dBu = "dBu";

        private static readonly string[] channels = { chInLR, chInL, chInR, chInMono, chInSide, chInMid, chOutL, chOutR, chOutMono };

        /// <summary>A button's text to its channel.</summary>
        public static readonly Dictionary<string, string> dict = channels.ToDictionary(c => c, c => c);

        /// <summary>Each channel to its button's text.</summary>
        public static Dictionary<string, string> ToDictionary()
        {
            return channels.ToDictionary(c => c, c => c);
        }
    }
}
