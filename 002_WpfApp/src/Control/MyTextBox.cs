using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// The plain text box of the pages.
    /// </summary>
    public class MyTextBox : TextBox
    {
    }
}
