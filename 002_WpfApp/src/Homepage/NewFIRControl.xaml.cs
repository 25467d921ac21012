/*
 * Shows one channel's FIR state. SetFir keeps the raw channel name in bdFIR's Tag, where
 * GPAControl reads it on a click, and shows the display name. When GetBypassNewFIR returns true,
 * the status text is hidden and a 2-pixel border is drawn. When it returns false, the text shows
 * and the border is removed.
 */
using DevOperate;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WpfApp.Control;

namespace WpfApp.Homepage
{
    /// <summary>
    /// NewFIRControl.xaml 的交互逻辑
    /// </summary>
    public partial class NewFIRControl : UserControl
    {
        public NewFIRControl()
        {
            InitializeComponent();
        }


        public void SetFir(string chan, bool isLock)
        {
            string displayChan = ChannelNameMgt.GetInstance().GetDisplayChanName(chan);
            bdFIR.Tag = chan;
            txtFIR.Text = displayChan;

            bool enabled = DspOperate.GetInstance().GetBypassNewFIR(chan);
            txtStatus.Visibility = enabled ? Visibility.Collapsed : Visibility.Visible;

            if (enabled)
            {
                borderFIR.BorderThickness = new Thickness(2, 2, 2, 2);
            }
            else
            {
                borderFIR.BorderThickness = new Thickness(0, 0, 0, 0);
            }
        }
    }
}
