/*
 * Wraps a NewFIRControl for one output channel. SetFir shows that channel's FIR state, and
 * pressing the FIR block passes the channel held in bdFIR's Tag to the view model's FIR locator.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Homepage
{
    /// <summary>
    /// GPAControl.xaml 的交互逻辑
    /// </summary>
    public partial class GPAControl : UserControl
    {
        public GPAControl()
        {
            InitializeComponent();
        }

        public void SetFir(string chan)
        {
            ctrlFIR.SetFir(chan, true);
        }

        private void ctrlFIR_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.GetInstance().Locator.FIR.SetMess(ctrlFIR.bdFIR.Tag as string, true);
        }
    }
}
