/*
 * Code-behind for a user control whose whole content comes from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
namespace WpfApp.Control
{
    /// <summary>
    /// MyChartNode.xaml 的交互逻辑
    /// </summary>
    public partial class MyChartNode : UserControl
    {
        public MyChartNode()
        {
            InitializeComponent();
        }
    }
}
