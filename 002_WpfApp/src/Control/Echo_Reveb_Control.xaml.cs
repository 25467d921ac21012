/*
 * Lists one selectable button for each distinct channel of the current device's ECHO_REVERB rows,
 * lit when that channel's Bypass is 0. The list is rebuilt on load and whenever the current device
 * or its model changes; a click sends the toggled bypass.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using DevOperate;
using WpfApp.Homepage;

namespace WpfApp.Control
{
    /// <summary>
    /// Echo_Reveb_Control.xaml 的交互逻辑
    /// </summary>
    public partial class Echo_Reveb_Control : UserControl
    {
        private const string Module = "ECHO_REVERB";

        public Echo_Reveb_Control()
        {
            InitializeComponent();
            Loaded += (sender, e) => ShowBlocks();
            // The rebuild is posted to the control's dispatcher, so it runs on the UI thread
            // whichever thread raises the event.
            CSysMess.CurDeviceChanged += (guid, rel, dm) => Dispatcher.BeginInvoke(new Action(ShowBlocks));
            CSysMess.CurDMChanged += (guid, rel, dm) => Dispatcher.BeginInvoke(new Action(ShowBlocks));
        }

        /// <summary>The channels of the current device's ECHO_REVERB rows (channel blocks like AEC's and ANC's: Bypass 0 is on).</summary>
        private void ShowBlocks()
        {
            DevMess dm = CSysMess.CurMess;
            grdBtns.Children.Clear();
            // Several rows can share a channel, so Distinct keeps one button for each channel.
            foreach (string chan in DevCmd.Rows(dm).Where(r => r.module == Module).Select(r => r.channel).Distinct())
            {
                SelectableButton btn = new SelectableButton { Content = chan, MinWidth = 50, IsSelected = HomeRules.Block<ProBypass>(dm, Module, chan)?.Bypass == 0 };
                // Selected means Bypass 0, so sending the current IsSelected asks for the opposite
                // state; the button flips only when SetValue returns true.
                btn.Click += (sender, e) => { if (DevCmd.SetValue(dm, Module, chan, "Bypass", btn.IsSelected)) btn.IsSelected = !btn.IsSelected; };
                grdBtns.Children.Add(btn);
            }
        }
    }
}
