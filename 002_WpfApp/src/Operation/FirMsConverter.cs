/*
 * A WPF IValueConverter for bindings; Convert and ConvertBack each return null whatever value,
 * target type, parameter or culture they are given.
 */
using System;
using System.Windows.Data;

namespace WpfApp.Operation
{
    public class FirMsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null; }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null; }
    }
}
