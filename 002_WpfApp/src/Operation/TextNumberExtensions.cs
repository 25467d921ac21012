using System;
using System.ComponentModel;
using System.Globalization;

namespace WpfApp.Operation
{
    /// <summary>The numbers the amplifier pages read from their text boxes and compute with.</summary>
    public static class TextNumberExtensions
    {
        /// <summary>The text as a number; 0 when it is none.</summary>
        public static double ToDouble(this string text)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double v) ? v : 0.0;
        }

        public static T ParseTo<T>(this string text)
        {
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.CurrentCulture, text);
        }

        public static double Sub(this double a, double b)
        {
            return a - b;
        }

        public static double Round(this double v, int digits, MidpointRounding mode)
        {
            return Math.Round(v, digits, mode);
        }
    }
}
