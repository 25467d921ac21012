using System.Collections.Generic;

namespace WpfApp.Control
{
    /// <summary>Text helpers of the dialogs.</summary>
    public static class Methods
    {
        /// <summary>
        /// Reads "name=value" pairs separated by ';' (e.g. "ctrl1_0=3;ctrl2_0=1"); a part
        /// without '=' is no pair and is skipped.
        /// </summary>
        public static Dictionary<string, string> parseParam(string text)
        {
            var map = new Dictionary<string, string>();
            foreach (string part in (text ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0)
                    map[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
            }
            return map;
        }
    }
}
