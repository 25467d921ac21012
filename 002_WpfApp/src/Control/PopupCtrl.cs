using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WpfApp.Control
{
    /// <summary>The buttons a timed message dialog is shown with (the callers pass their codes).</summary>
    public enum MessageDialogBtn
    {
    }

    /// <summary>
    /// The main window's messages: POP asks with a message box; PopUp*MessageDialog shows a note
    /// over the main window that closes itself after the given milliseconds.
    /// </summary>
    public class PopupCtrl
    {
        public enum PopupType
        {
            Succeed,
            Error,
        }

        public static PopupCtrl Form { get; } = new PopupCtrl();

        public static PopupCtrl Instance()
        {
            return Form;
        }

        public MessageBoxResult POP(string text, PopupType type)
        {
            return POP(text, type, MessageBoxButton.OK, null);
        }

        /// <summary>caption: the title of the box (e.g. "Retry"), else the type's name.</summary>
        public MessageBoxResult POP(string text, PopupType type, MessageBoxButton button, string caption)
        {
            var image = type == PopupType.Error ? MessageBoxImage.Error : MessageBoxImage.Information;
            return MessageBox.Show(text, caption ?? type.ToString(), button, image);
        }

        public void PopUpMessageDialog(string text, MessageDialogBtn btn, int ms)
        {
            PopUpFIRDesignerMessageDialog(text, null, btn, ms);
        }

        /// <summary>title over text, closed after ms.</summary>
        public void PopUpFIRDesignerMessageDialog(string text, string title, MessageDialogBtn btn, int ms)
        {
            var panel = new StackPanel { Margin = new Thickness(16) };
            if (!string.IsNullOrEmpty(title))
                panel.Children.Add(new TextBlock { Text = title, FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap });
            var win = new Window
            {
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = WindowStyle.ToolWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.MainWindow,
                ShowInTaskbar = false,
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(ms) };
            timer.Tick += (s, e) => { timer.Stop(); win.Close(); };
            win.Closed += (s, e) => timer.Stop();
            timer.Start();
            win.Show();
        }
    }
}
