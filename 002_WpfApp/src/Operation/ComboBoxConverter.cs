/*
 * Two WPF binding converters. CheckedConverter turns a DataRow's status column into a check state,
 * and ComboBoxConverter folds an int into a smaller selection index and expands it back.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Data;

namespace WpfApp.Operation
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class CheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DataRow row = (DataRow)value;
            return (row["status"].ToString() == "1");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = (bool)value;
            return result ? "1" : "0";
        }
    };

    public class ComboBoxConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (null == value)
                return 0;
            // Traced values: null gives 0, 0 and 1 are unchanged, even values 2–18 give 12, odd
            // values 3–19 give 13, and 20 gives 16. value must be a boxed int.
            if((int)value > 19)
            {
                return (int)value - 4;
            }
            else if ((int)value >1 && (int)value <20 && (int)value %2 ==0)
            {
                return 12;
            }
            else if ((int)value > 1 && (int)value < 20 && (int)value % 2 == 1)
            {
                return 13;
            }
            else
            {
                return (int)value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Indices above 11 gain 4, so 12 becomes 16 and 13 becomes 17. Of the inputs from 2 to
            // 19, only 16 and 17 come back as themselves.
            if ((int)value > 11)
            {

                return (int)value + 4;
            }
            else
            {
                return (int)value;
            }
        }
    };
}
