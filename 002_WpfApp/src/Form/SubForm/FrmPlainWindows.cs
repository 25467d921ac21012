using System.Windows;
using WpfApp.Operation;

namespace WpfApp.Form.SubForm
{
    // The settings, firmware port and camera windows the main window's menu opens have no view or code
    // of their own in the first commit: each is the plainest window with its title.

    /// <summary>The settings window (menu Setting).</summary>
    public class FrmSetting : Window
    {
        public FrmSetting() { Title = AppCommon.GetText("Setting", "Setting"); Width = 400; Height = 300; }
    }

    /// <summary>The firmware port window (menu Port).</summary>
    public class FrmFirwarePort : Window
    {
        public FrmFirwarePort() { Title = AppCommon.GetText("Port", "Port"); Width = 400; Height = 300; }
    }

    /// <summary>The camera window (menu Camera).</summary>
    public class FrmShowCamera : Window
    {
        public FrmShowCamera() { Title = AppCommon.GetText("Camera", "Camera"); Width = 640; Height = 480; }
    }
}
