using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form
{
    /// <summary>The advanced input settings window: it names the sensitivity the input page picked.</summary>
    public class FrmAdvanceConfig : Window
    {
        public TextBlock txtChannel = new TextBlock();

        public FrmAdvanceConfig()
        {
            Content = txtChannel;
        }
    }
}
