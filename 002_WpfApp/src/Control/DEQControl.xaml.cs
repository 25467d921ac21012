/*
 * Edits one DEQ band of a device channel: mode, type, bypass and seven value boxes, addressed by
 * Channel and the XH index. LoadDEQ asks DevDEQ to read the band and restarts a one-shot 300 ms
 * timer. When the timer fires, the values are read with GetTagValue and shown on the UI thread
 * under reseting, so the edit handlers send nothing back. Edits are written with SetTagValue:
 * boxes when they lose focus (Enter clears focus to get there), combos on selection, and bypass on
 * click. The device is the DevMess held in Tag, which the current-device event replaces before it
 * reloads the band.
 */
using DevOperate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Control
{
    /// <summary>
    /// DEQControl.xaml 的交互逻辑
    /// </summary>
    public partial class DEQControl : UserControl
    {
        public static readonly DependencyProperty XHProperty;
        private string[] linkChans;
        private Dictionary<string, Stack> dicStack = new Dictionary<string, Stack>();
        private Dictionary<string, Stack> dicRelStack = new Dictionary<string, Stack>();
        static DEQControl()
        {
            // XH defaults to 0. Together with Channel, it picks the band that every read and write
            // addresses.
            XHProperty = ControlExtend.RegisterProperty("XH", typeof(int), typeof(DEQControl), 0);
        }

        /// <summary>
        /// 生成DEQ
        /// </summary>
        public DEQControl()
        {
            InitializeComponent();
            SetLanguage();
            CSysMess.CurDeviceChanged += CSysMess_CurDeviceChanged;
        }

        /// <summary>The labels' texts (the key itself where the language file lacks it).</summary>
        public void SetLanguage()
        {
            tbkMode.Text = Lang.FindResource("Mode").ToString();
            tbkThrd.Text = Lang.FindResource("Threshold").ToString();
            tbkQ.Text = Lang.FindResource("Q").ToString();
            tbkRatio.Text = Lang.FindResource("Ratio").ToString();
            tbkMaxGain.Text = Lang.FindResource("Max Gain").ToString();
            tbkAttack.Text = Lang.FindResource("Attack").ToString();
            tbkFc.Text = Lang.FindResource("Fc").ToString();
            tbkRelease.Text = Lang.FindResource("Release").ToString();
            tbkType.Text = Lang.FindResource("Type").ToString();
            tbkBypass.Text = Lang.FindResource("Bypass").ToString();
        }

        private Timer updateTimer;
        private bool reseting;

        /// <summary>
        /// Tag is a dependency property, so CurMess must be read on the UI thread. The timer
        /// handler reads it inside Dispatcher.Invoke for that reason.
        /// </summary>
        private DevMess CurMess { get => this.Tag as DevMess; }

        /// <summary>
        /// The page's bypass of the shown block (0 on, 1 bypassed)
        /// </summary>
        public byte PEQBypass => btnBypass.IsSelected ? (byte)1 : (byte)0;

        /// <summary>
        /// 1 while the page's channels are linked
        /// </summary>
        public int linkBypass { get; set; }

        /// <summary>
        /// The value boxes and the block value each shows
        /// </summary>
        private Dictionary<NumberTextBox, DevOperate.Tag> Boxes => new Dictionary<NumberTextBox, DevOperate.Tag> {
            { tbxThrd, DevOperate.Tag.DEQThresholdValue }, { tbxQ, DevOperate.Tag.DEQQValue }, { tbxRatio, DevOperate.Tag.DEQRatioValue },
            { tbxMaxGain, DevOperate.Tag.DEQGainValue }, { tbxAttack, DevOperate.Tag.DEQAttackValue }, { tbxFc, DevOperate.Tag.DEQFcValue },
            { tbxRelease, DevOperate.Tag.DEQReleaseValue } };
        public string Channel
        {
            get;
            set;
        }
        public int XH
        {
            get { return (int)GetValue(XHProperty); }
            set { SetValue(XHProperty, value); }
        }
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread. The controls and Tag are
            // therefore reached through the main control's dispatcher, and Invoke blocks until the
            // update is done.
            GlobalData.MainControl.Dispatcher.Invoke(() => {
                // A null mode means the band has not been read yet. Nothing is shown, and the
                // one-shot timer does not fire again until the next LoadDEQ.
                if (this.CurMess.GetTagValue(DevOperate.Tag.DEQModeValue, Channel, XH) == null) return;
                // what is shown from the device is not sent back
                reseting = true;
                this.comMode.SelectedIndex = (Byte)this.CurMess.GetTagValue(DevOperate.Tag.DEQModeValue, Channel, XH);
                this.comType.SelectedIndex = (Byte)this.CurMess.GetTagValue(DevOperate.Tag.DEQTypeValue, Channel, XH);
                // Any nonzero bypass value shows as bypassed.
                this.btnBypass.IsSelected = (Byte)this.CurMess.GetTagValue(DevOperate.Tag.DEQBypassValue, Channel, XH) == 0 ? false : true;
                foreach (var box in Boxes)
                    box.Key.Value = Convert.ToDouble(this.CurMess.GetTagValue(box.Value, Channel, XH));
                reseting = false;
            });
            
        }

        private void DEQControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguage();
        }
        /// <summary>
        /// Every device change, for any guid, retargets this control and reloads the band from the
        /// new device.
        /// </summary>
        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            // CSysMess raises it on the thread that set the device
            Dispatcher.BeginInvoke(new Action(() => { this.Tag = dm; LoadDEQ(); }));
        }


        #region 加载DECControl
        /// <summary>
        /// Asks the device for the block of the channel; the timer shows what it holds shortly after.
        /// </summary>
        public void LoadDEQ()
        {
            // Without a device or a Channel, nothing is read and the timer is not started.
            if (CurMess == null || Channel == null) return;
            DevDEQ.Read(CurMess, Channel, XH);
            if (updateTimer == null)
            {
                // The timer is created once. With AutoReset false, each start gives a single
                // update.
                updateTimer = new Timer(300) { AutoReset = false };
                updateTimer.Elapsed += UpdateTimer_Elapsed;
            }
            // Stop followed by Start restarts the 300 ms wait. Loads in quick succession therefore
            // give one update, 300 ms after the last load.
            updateTimer.Stop();
            updateTimer.Start();
        }

        #region 操作值的显示
        private void tbx_LostFocus(object sender, RoutedEventArgs e)
        {
            // Boxes builds a new dictionary on each use, but its keys are the same box instances,
            // so the sender finds its tag.
            NumberTextBox box = (NumberTextBox)sender;
            if (!reseting && CurMess != null)
                CurMess.SetTagValue(Boxes[box], Channel, XH, box.Value);
        }

        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1, meaning a cleared selection, is not sent.
            if (!reseting && CurMess != null && comMode.SelectedIndex >= 0)
                CurMess.SetTagValue(DevOperate.Tag.DEQModeValue, Channel, XH, comMode.SelectedIndex);
        }

        private void comType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!reseting && CurMess != null && comType.SelectedIndex >= 0)
                CurMess.SetTagValue(DevOperate.Tag.DEQTypeValue, Channel, XH, comType.SelectedIndex);
        }


        #endregion

        private void tbx_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // only the keys of a number reach the box
            e.Handled = ControlExtend.PreviewText((NumberTextBox)sender, e.Key);
        }

        private void tbx_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter ends the edit: the box loses focus and its LostFocus handler sends the value
            if (e.Key != Key.Enter) return;
            Keyboard.ClearFocus();
            e.Handled = true;
        }

        private void tbx_GotFocus(object sender, RoutedEventArgs e)
        {
            // a new value replaces the whole text
            ((NumberTextBox)sender).SelectAll();
        }


        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
            btnBypass.IsSelected = !btnBypass.IsSelected;
            // The flipped state is sent as PEQBypass: a selected button gives 1 and a cleared one
            // gives 0.
            if (CurMess != null)
                CurMess.SetTagValue(DevOperate.Tag.DEQBypassValue, Channel, XH, PEQBypass);
        }
        #endregion
    }
}
