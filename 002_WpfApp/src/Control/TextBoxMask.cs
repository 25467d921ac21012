/*
 * Lists text box masks with fixed numeric values: Phone10Digit is 0 and SSN is 1.
 */
using System.Windows.Controls;
using System.Windows;

namespace WpfApp.Control
{
    public enum TextBoxMask
    {
        Phone10Digit = 0,
        SSN = 1
    }
}
