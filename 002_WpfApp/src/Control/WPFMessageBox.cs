/*
 * Shows text in an error box with only an OK button and an empty caption.
 */
using System.Windows;

namespace WpfApp.Control
{
    /// <summary>Message boxes of the dialogs.</summary>
    public static class WPFMessageBox
    {
        public static void ShowError(string text)
        {
            MessageBox.Show(text, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
