using System.Windows;

namespace WpfApp
{
    /// <summary>The amplifier pages' message boxes.</summary>
    public static class PassTools
    {
        public static void showMessageWindow(string title, string text)
        {
            MessageBox.Show(text, title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>Asks a yes / no question; true for yes.</summary>
        public static bool ShowMessage(string text)
        {
            return MessageBox.Show(text, "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }
}
