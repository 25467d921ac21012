using System.Windows;

namespace WpfApp.Control
{
    /// <summary>
    /// A round status lamp; its Background is the lamp's colour (template in Themes/Generic.xaml).
    /// </summary>
    public class StatusLight : System.Windows.Controls.Control
    {
        static StatusLight()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusLight), new FrameworkPropertyMetadata(typeof(StatusLight)));
        }
    }
}
