/*
 * A WPF binding converter declared as mapping double to string; Convert and ConvertBack each
 * return null, whatever the value, target type, parameter or culture.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace WpfApp.Operation
{
    [ValueConversion(typeof(double), typeof(string))]
    public class NumberConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
