/*
 * Lists the input modes a text box can take: None, DecimalInput, DigitInput or AlphanumericInput.
 */
using AppHelper;
using System.Windows.Controls;

namespace WpfApp.Control
{
    public enum TextBoxInputMode
    {
        None,
        DecimalInput,
        DigitInput,
        AlphanumericInput,
    }
}
