using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>The path toggle of a channel button (SelectableButton.btnDisable): its caption tells a transmit or a receive path.</summary>
    public class DisableToggle : CheckBox
    {
        public void ChangeInOut(bool tx, bool rx)
        {
            Content = tx ? "Tx" : rx ? "Rx" : null;
        }
    }
}
