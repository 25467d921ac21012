/*
 * Declared through ValueConversion as a bool-to-bool converter, which only informs tools and
 * designers of the types; Convert and ConvertBack both return null for every input.
 */
using System;
using System.Windows.Data;

namespace WpfApp.Operation
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class IsEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null; }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
