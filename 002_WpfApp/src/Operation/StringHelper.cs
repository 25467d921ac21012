using System;
using System.Globalization;

namespace WpfApp.Operation
{
    /// <summary>Numbers in the amplifier pages' text answers: invariant decimals, integers or "0x" hex.</summary>
    public static class StringHelper
    {
        /// <summary>The decimal, else null.</summary>
        public static double? Double(string text)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : (double?)null;
        }

        /// <summary>The integer ("0x" hex), else 0.</summary>
        public static int Integer(string text)
        {
            text = (text ?? "").Trim();
            bool hex = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
            return int.TryParse(hex ? text.Substring(2) : text, hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;
        }
    }
}
