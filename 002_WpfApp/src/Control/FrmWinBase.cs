using System.Windows;

namespace WpfApp.Control
{
    /// <summary>
    /// Base window of the dialogs (SubForm). DeliverMsgWin is the window that opened the dialog
    /// and gets its answer.
    /// </summary>
    public class FrmWinBase : Window
    {
        public Window DeliverMsgWin { get; set; }
    }
}
