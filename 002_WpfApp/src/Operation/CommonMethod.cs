using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Operation
{
    /// <summary>Helpers of the channel strips for showing device state without sending it again.</summary>
    public static class CommonMethod
    {
        /// <summary>Shows the on/off state; a button sends only on its Click, so nothing is sent.</summary>
        public static void SetIsCheckedNoUpdate(SelectableButton btn, bool isChecked)
        {
            btn.IsChecked = isChecked;
        }

        /// <summary>Selects the whole text of the box, ready to be typed over.</summary>
        public static void HighlightText(TextBox box)
        {
            box.Focus();
            box.SelectAll();
        }
    }

    /// <summary>Text of the strips' labels.</summary>
    public static class LCString
    {
        /// <summary>Shows the text; a label raises no change that would be sent.</summary>
        public static void SetControlsContentNoUpdate(TextBlock block, string text)
        {
            block.Text = text;
        }
    }
}
