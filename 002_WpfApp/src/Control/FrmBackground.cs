using System.Windows;
using System.Windows.Media;

namespace WpfApp.Control
{
    /// <summary>
    /// Half-transparent window laid over its Owner to dim it while a dialog is open.
    /// </summary>
    public class FrmBackground : Window
    {
        public FrmBackground()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            ResizeMode = ResizeMode.NoResize;
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
            Loaded += (s, e) =>
            {
                if (Owner == null)
                    return;
                Left = Owner.Left;
                Top = Owner.Top;
                Width = Owner.ActualWidth;
                Height = Owner.ActualHeight;
            };
        }
    }
}
