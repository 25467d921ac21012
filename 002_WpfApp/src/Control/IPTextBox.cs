using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Control
{
    /// <summary>
    /// TextBox for an IPv4 address: typing admits only what can still become an address
    /// (four dot-separated numbers up to 255).
    /// </summary>
    public class IPTextBox : TextBox
    {
        /// <summary>
        /// True when the text is a complete address.
        /// </summary>
        public bool IsValid
        {
            get { byte[] b; return IPText.TryParse(Text, out b); }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string text = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.Text);
            if (!IPText.IsPartial(text))
                e.Handled = true;
            base.OnPreviewTextInput(e);
        }
    }
}
