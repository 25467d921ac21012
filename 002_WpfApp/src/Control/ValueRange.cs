using System;
using System.Globalization;

namespace WpfApp.Control
{
    /// <summary>
    /// Range, step and parsing rules of the number boxes and sliders (NumberTextBox, TextSlider,
    /// NewSlider). Holds no WPF type, so it runs without a WPF host.
    /// </summary>
    public static class ValueRange
    {
        /// <summary>
        /// Limits v to [min, max]; a reversed range is read the right way round.
        /// </summary>
        public static double Clamp(double v, double min, double max)
        {
            if (min > max)
            {
                double t = min; min = max; max = t;
            }
            if (double.IsNaN(v))
                return min;
            return Math.Max(min, Math.Min(max, v));
        }

        /// <summary>
        /// Rounds v to the nearest multiple of step counted from min, then clamps it; a step of 0 or
        /// less leaves the value unrounded.
        /// </summary>
        public static double Snap(double v, double min, double max, double step)
        {
            v = Clamp(v, min, max);
            if (step > 0)
            {
                v = min + Math.Round((v - min) / step, MidpointRounding.AwayFromZero) * step;
                // keeps the digits of the step and the minimum, so 0.1 steps give 0.3, not 0.30000000000000004
                v = Math.Round(v, Math.Max(Decimals(step), Decimals(min)));
                v = Clamp(v, min, max);
            }
            return v;
        }

        /// <summary>
        /// Number of decimals a step needs: 1 gives 0, 0.5 gives 1, 0.001 gives 3.
        /// </summary>
        public static int Decimals(double step)
        {
            int n = 0;
            while (n < 6 && Math.Abs(step - Math.Round(step, n)) > 1e-9)
                n++;
            return n;
        }

        /// <summary>
        /// Reads a number typed by the user: leading and trailing blanks and a trailing unit
        /// ("12.5dB", "3 ms") are ignored, and both '.' and ',' are taken as the decimal point.
        /// </summary>
        public static bool TryParse(string text, out double value)
        {
            value = 0;
            if (text == null)
                return false;
            string s = text.Trim().Replace(',', '.');
            int end = 0;
            while (end < s.Length && (char.IsDigit(s[end]) || s[end] == '.' || (end == 0 && (s[end] == '-' || s[end] == '+'))))
                end++;
            return double.TryParse(s.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// The value a box commits on Enter or focus loss: the parsed text snapped to the range and
        /// step, or fallback (the last good value) when the text is no number.
        /// </summary>
        public static double Commit(string text, double fallback, double min, double max, double step)
        {
            double v;
            if (!TryParse(text, out v))
                v = fallback;
            return Snap(v, min, max, step);
        }

        /// <summary>
        /// Whether inserting input into text at caret still gives the start of a number: digits,
        /// one decimal point, and a minus sign only at the front when negatives are allowed.
        /// </summary>
        public static bool IsNumberInput(string text, int caret, string input, bool allowNegative)
        {
            text = text ?? "";
            caret = Math.Max(0, Math.Min(caret, text.Length));
            string s = text.Substring(0, caret) + input + text.Substring(caret);
            bool point = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (char.IsDigit(c))
                    continue;
                if (c == '.' && !point)
                {
                    point = true;
                    continue;
                }
                if (c == '-' && i == 0 && allowNegative)
                    continue;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Value at a point of a vertical slider track: the top (y = 0) is max, the bottom
        /// (y = length) is min, and points outside the track are clamped.
        /// </summary>
        public static double PointYToValue(double y, double length, double min, double max)
        {
            if (length <= 0)
                return min;
            return Clamp(max - y / length * (max - min), min, max);
        }

        /// <summary>
        /// Inverse of PointYToValue: distance from the top of a vertical track of length at which
        /// v stands.
        /// </summary>
        public static double ValueToPointY(double v, double length, double min, double max)
        {
            if (max <= min)
                return length;
            return (max - Clamp(v, min, max)) / (max - min) * length;
        }

        /// <summary>
        /// Formats a value with format (a .NET format such as "0.0"), or with the decimals of step
        /// when no format is given, or as it is when there is no step either.
        /// </summary>
        public static string Format(double v, string format, double step)
        {
            if (string.IsNullOrEmpty(format))
                format = step > 0 ? "F" + Decimals(step) : "G";
            return v.ToString(format, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Rules of the IPv4 box (IPTextBox). No WPF type.
    /// </summary>
    public static class IPText
    {
        /// <summary>
        /// Whether text can still grow into an address: at most four dot-separated parts of up to
        /// three digits, each at most 255.
        /// </summary>
        public static bool IsPartial(string text)
        {
            if (text == null)
                return false;
            string[] parts = text.Split('.');
            if (parts.Length > 4)
                return false;
            foreach (string p in parts)
            {
                if (p.Length > 3)
                    return false;
                foreach (char c in p)
                    if (!char.IsDigit(c))
                        return false;
                if (p.Length > 0 && int.Parse(p) > 255)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Parses a complete dotted address into its four bytes.
        /// </summary>
        public static bool TryParse(string text, out byte[] address)
        {
            address = null;
            if (!IsPartial(text))
                return false;
            string[] parts = text.Split('.');
            if (parts.Length != 4)
                return false;
            byte[] b = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                if (parts[i].Length == 0)
                    return false;
                b[i] = byte.Parse(parts[i]);
            }
            address = b;
            return true;
        }

        /// <summary>
        /// A subnet mask: an address whose bits are ones from the top, then zeros (255.255.255.0).
        /// </summary>
        public static bool IsSubnetMask(string text)
        {
            if (!TryParse(text, out byte[] b))
                return false;
            uint m = (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
            return m != 0 && (~m & (~m + 1)) == 0;
        }

        /// <summary>
        /// A physical address: six two-digit hex parts joined by '-' or ':'.
        /// </summary>
        public static bool IsMac(string text)
        {
            string[] parts = (text ?? "").Split('-', ':');
            if (parts.Length != 6)
                return false;
            foreach (string p in parts)
                if (p.Length != 2 || !byte.TryParse(p, System.Globalization.NumberStyles.HexNumber, null, out _))
                    return false;
            return true;
        }

        /// <summary>
        /// A port number, 1 to 65535.
        /// </summary>
        public static bool IsPort(string text)
        {
            return ushort.TryParse(text, out ushort port) && port > 0;
        }
    }
}
