/*
 * A block that switches automatic mixing for one input channel. ResetAutoMix stores the channel
 * name in bdAuto's Tag. A left click on bdAuto flips that channel's ProAutoMix Enabled flag in the
 * current device model and calls DspOperate.SetAutoMix. A click does nothing when there is no tag
 * or the channel has no auto-mix entry.
 */
using DevOperate;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfApp.Control;

namespace WpfApp.Homepage
{
    /// <summary>
    /// AutoMixControl.xaml 的交互逻辑
    /// </summary>
    public partial class AutoMixControl : UserControl
    {
        private Dictionary<string, Border> borderMap = new Dictionary<string, Border>();
        private Dictionary<string, TextBlock> txtMap = new Dictionary<string, TextBlock>();

        public AutoMixControl()
        {
            InitializeComponent();
        }

        private bool GetIsLock()
        {
            return SelectableButtonCache.GetInstance().GetIsLock(bdAuto);
        }

        private void bdAuto_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel vm = ViewModel.GetInstance();
            string chan = bdAuto.Tag as string;
            if (chan == null || !vm.CurDevice.ProAutoMixMap.ContainsKey(chan))
            {
                return;
            }
            bool result = false;
            ProAutoMix pro = vm.CurDevice.ProAutoMixMap[chan];
            // The model flag changes before SetAutoMix is called, and SetAutoMix gets only the
            // channel name.
            pro.SetEnabled(!pro.Enabled);
            result = DspOperate.GetInstance().SetAutoMix(chan);
        }

        public void ResetAutoMix(string chan)
        {
            bdAuto.Tag = chan;
        }
    }
}
