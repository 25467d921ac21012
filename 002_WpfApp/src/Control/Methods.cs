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

        /// <summary>
        /// Hex text to bytes ("7E 01", "7E-01" or "7e01"); an odd digit count reads as if it had
        /// a leading 0.
        /// </summary>
        public static byte[] hexStrToByteArray(string hex)
        {
            hex = (hex ?? "").Replace(" ", "").Replace("-", "");
            if (hex.Length % 2 == 1)
                hex = "0" + hex;
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = System.Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }
    }
}
