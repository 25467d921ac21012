/*
 * Drives a limiter page. Nine channel buttons pick the channel, a level slider with a unit combo
 * (dB, mW, V, dBV, dBu) and a release slider edit the limiter, a chart shows the flat limit curve,
 * and the enable button sets bypass. ResetUI loads sliders, ranges and the enable state from the
 * device model on the UI thread while reseting is true, which keeps the slider handlers from
 * sending those loaded values back. User edits convert the level to device dB with TextToValue and
 * send it with SetRealMessView, and release edits are also copied to the channels linked to the
 * limiter. The selected channel and the chosen unit index are static, so every instance shares
 * them.
 */
using DevOperate;
using DevProperty;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfApp.Control;
using static WpfApp.Form.chText;

namespace WpfApp.Form {
    /// <summary>
    /// FrmLimit.xaml 的交互逻辑
    /// </summary>
    public partial class FrmLimit : FrmBase {

        /// <summary>
        /// Maps each channel key to its button. ResetUI shows those with a limiter row, and a click
        /// looks its button up here by Channel.
        /// </summary>
        private Dictionary<string, SelectableButton> btnChanList = new Dictionary<string, SelectableButton>();
        /// <summary>
        /// Channel key to display text; SelectedButton uses it to label btnLimit.
        /// </summary>
        private Dictionary<string, string> chanList = new Dictionary<string, string>();

        /// <summary>
        /// True only inside ResetUI; the slider handlers and ResetLine return early while it is
        /// set.
        /// </summary>
        private bool reseting = false;
        /// <summary>
        /// Display unit of the level slider, used by TextToValue, ValueToText and GetLimitValue. A
        /// null unit falls to the dB branch in the conversions and to a 0 to 100 range in
        /// GetLimitValue.
        /// </summary>
        public string unit = null;
        /// <summary>The selected channel (the text of btnLimit, mapped by chText.dict).</summary>
        private static string ChanType;
        /// <summary>The unit the limit slider shows (index into unitList).</summary>
        private static int LimitSelectIndex;
        /// <summary>Places the limit level is rounded to.</summary>
        private const int halfNum = 1;

        /// <summary>
        /// Plain property set by UpdateBind. Channel reads ChanType instead, so setting this does
        /// not change the shown channel.
        /// </summary>
        public string ChannelType { get; set; }

        /// <summary>The channel the page shows.</summary>
        public string Channel
        {
            get { return ChanType; }
        }

        /// <summary>
        /// 用于联动同MDP通道
        /// </summary>
        private string[] linkChans = null;
        /// <summary>
        /// One stack per channel; chInLR is not among the keys.
        /// </summary>
        private Dictionary<string, Stack> dicStack = null;
        private Dictionary<string, Stack> dicRelStack = null;
        /// <summary>
        /// One-shot 300 ms timer (AutoReset false). With no SynchronizingObject set, its Elapsed
        /// runs on a thread-pool thread.
        /// </summary>
        private System.Timers.Timer updateTimer = null;
        private List<string> unitList;

        public FrmLimit() {
            InitializeComponent();
            chanList = chText.ToDictionary();
            btnChanList.Add(chInLR, btnInLR);
            btnChanList.Add(chInL, btnInL);
            btnChanList.Add(chInR, btnInR);
            btnChanList.Add(chInMono, btnInMono);
            btnChanList.Add(chInSide, btnInSide);
            btnChanList.Add(chInMid, btnInMid);
            btnChanList.Add(chOutL, btnOutL);
            btnChanList.Add(chOutR, btnOutR);
            btnChanList.Add(chOutMono, btnOutMono);

            // Every button starts hidden; ResetUI reveals those the current device supports.
            foreach (var item in btnChanList) {
                item.Value.Visibility = Visibility.Hidden;
            }

            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(FrmLimit_IsVisibleChanged);

            CSysMess.CurLanguageChanged += CSysMess_CurLanguageChanged;
            // unitList is still null at this call, so the combo gets its list from the two lines
            // below.
            CSysMess_CurLanguageChanged();
            // This order fixes the combo indexes: 0 dB, 1 mW, 2 V, 3 dBV, 4 dBu.
            unitList = new List<string> { chText.dB, chText.mW, chText.V, chText.dBV, chText.dBu };
            sliderLimit.ComboBox.ItemsSource = unitList;

            dicStack = new Dictionary<string, Stack>() {
                { chInL, new Stack() },
                { chInR, new Stack() },
                { chInMono, new Stack() },
                { chInSide, new Stack() },
                { chInMid, new Stack() },
                { chOutL, new Stack() },
                { chOutR, new Stack() },
                { chOutMono, new Stack() }
            };
            dicRelStack = new Dictionary<string, Stack>() {
                { chInL, new Stack() },
                { chInR, new Stack() },
                { chInMono, new Stack() },
                { chInSide, new Stack() },
                { chInMid, new Stack() },
                { chOutL, new Stack() },
                { chOutR, new Stack() },
                { chOutMono, new Stack() }
            };
            updateTimer = new System.Timers.Timer(300);
            updateTimer.Enabled = false;
            updateTimer.AutoReset = false;
            updateTimer.Elapsed += UpdateTimer_Elapsed;
        }

        /// <summary>
        /// On show, the design grid is shown in place of myGrid. On hide only the design grid is
        /// collapsed.
        /// </summary>
        private void FrmLimit_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (this.IsVisible) {
                gridDesign.Visibility = Visibility.Visible;
                myGrid.Visibility = Visibility.Collapsed;
            } else {
                gridDesign.Visibility = Visibility.Collapsed;
            }
        }

        private void CSysMess_CurLanguageChanged() {
            sliderLimit.ComboBox.ItemsSource = unitList;
        }


        /// <summary>
        /// Converts a level in the current unit to device dB through the unit's OpDevBase routine.
        /// dB, or any unit that matches no branch, passes through unchanged.
        /// </summary>
        public double TextToValue(double val) {
            if (unit == chText.dBu)
                return OpDevBase.DBuToDB(val, out double v).dB;
            else if (unit == chText.dBV)
                return OpDevBase.DBToDBu(val).dBu;
            else if (unit == chText.mW)
                return OpDevBase.WToDBu(val, 8).dBu;
            else if (unit == chText.V)
                return OpDevBase.VToDBu(val).dBu;
            else//dB
            {
                return val;
            }
        }
        /// <summary>
        /// Gives the same result as the one-argument overload for any chan.
        /// </summary>
        public double ValueToText(double val, string chan) {
            if (unit == chText.dBu)
                return OpDevBase.DBuToDB(val, out double v).dB;
            else if (unit == chText.dBV)
                return OpDevBase.DBToDBuV(val).dBu;
            else if (unit == chText.mW)
                return OpDevBase.DBuToW(val, 8).dBu;
            else if (unit == chText.V)
                return OpDevBase.DBuToV(val).dBu;
            else//DB
            {
                return val;
            }
        }
        /// <summary>
        /// Converts a device dB value to the current unit for display; dB passes through unchanged.
        /// </summary>
        public double ValueToText(double val) {
            if (unit == chText.dBu)
                return OpDevBase.DBuToDB(val, out double v).dB;
            else if (unit == chText.dBV)
                return OpDevBase.DBToDBuV(val).dBu;
            else if (unit == chText.mW)
                return OpDevBase.DBuToW(val, 8).dBu;
            else if (unit == chText.V)
                return OpDevBase.DBuToV(val).dBu;
            else//DB
            {
                return val;
            }
        }

        /// <summary>
        /// Sends the release slider's value as the limiter release time of Channel. Nothing is sent
        /// while reseting or with no device or channel.
        /// </summary>
        private void SliderResetLine(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (reseting)
                return;

            if (CSysMess.CurMess == null || Channel == null) return;
            OpDevBase.SetRealMessView(CSysMess.CurMess.GUID, Channel, Channel, DevDefine.ptLimit, DevDefine.piSetReleaseTime, sliderLimitRelease.SliderValue);
        }

        /// <summary>
        /// When the timer fires, copies Channel's release time to its linked channels.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e) {
            GetLinkInfo(Channel, DevDefine.piSetReleaseTime);
        }

        /// <summary>
        /// Reads piSetReleaseTime of channel from the model whatever para is, then writes it under
        /// para to every linked channel except Channel. For example, links {L, R} with Channel L
        /// send only to R.
        /// </summary>
        private void GetLinkInfo(string channel, string para) {
            string[] linkChans = OpDevBase.GetLinkChans(DevDefine.ptLimit, channel);
            double val = OpDevViewToGui.GetFromViewValue(channel, DevDefine.ptLimit, DevDefine.piSetReleaseTime);
            foreach (var item in linkChans) {
                if (item == Channel)
                    continue;
                OpDevBase.SetRealMessView(CSysMess.CurMess.GUID, item, item, DevDefine.ptLimit, para, val);
            }
        }

        private void SliderLimitRelease_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            // Values ResetUI shows (reseting) are not sent back.
            if (reseting == false) {
                    // The own channel is sent first, then the linked channels are updated.
                    SliderResetLine(sender, e);
                    GetLinkInfo(Channel, DevDefine.piSetReleaseTime);
                }
        }

        /// <summary>
        /// Sets the slider range for a unit. dB gives -200 to 100, and a unit that matches none of
        /// the branches, null included, gives 0 to 100.
        /// </summary>
        public void GetLimitValue(string chan, string unit, out double min, out double max) {
            min = 0; max = 100;
            if (unit == chText.dB) {
                min = -200;
            } else if (unit == chText.mW) {
                min = 0.000001;
                max = 100000000;
            } else if (unit == chText.V) {
                min = 0.000006;
                max = 100000;
            } else if (unit == chText.dBV) {
                min = -223.0539;
                max = 162.9382;
            } else if (unit == chText.dBu) {
                min = -223.0401;
                max = 162.9512;
            }
        }
        public void ResetSmallLimit(bool resetAmpText) {
            UpdateSliderLimit(resetAmpText);
        }
        /// <summary>
        /// A null e (a direct call) or a reset in progress sends nothing. SetLimitValue takes the
        /// level from the slider itself.
        /// </summary>
        private void SliderLimit_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (e != null && !reseting) {
                SetLimitValue(CSysMess.CurDevRel, Channel, e.OldValue);
                ResetLine();
            }
        }

        /// <summary>
        /// Rounds the slider to one place away from zero, converts it to device dB, rounds again
        /// and sends it. For example, -12.35 dB becomes -12.4 and goes out as is. NaN from a
        /// conversion is dropped, and any exception shows in a message box.
        /// </summary>
        public void SetLimitValue(DevRelatedInfo rel, string channel, double old) {
            try {
                if (rel == null || rel.Mess == null || channel == null)
                    return;
                double target = sliderLimit.SliderValue;//获取当前下限界面数值
                double val = Math.Round((double)TextToValue(Math.Round(target, halfNum, MidpointRounding.AwayFromZero)), 1, MidpointRounding.AwayFromZero);//换算到设备值
                if (double.IsNaN(val)) {
                    return;
                }
                OpDevBase.SetRealMessView(rel.Mess.GUID, channel, channel, DevDefine.ptLimit, DevDefine.piLimit, val);
            } catch (Exception err) {
                System.Windows.MessageBox.Show(err.Message);
            }

        }

        protected override void OnInChannelChanged() {
            ResetUI(false);
        }

        protected override void OnOutChannelChanged() {
            ResetUI(false);
        }

        /// <summary>
        /// Sets ChannelType only; the shown channel and the sliders are left as they are.
        /// </summary>
        public void UpdateBind(string chanType) {
            ChannelType = chanType;
        }

        /// <summary>
        /// The index is stored first, so ResetComboBox restores it even if the lines after it fail.
        /// A null btnLimit text or an unknown key is swallowed, and then nothing is reloaded.
        /// </summary>
        private void SliderLimit_ComboBoxSelectedChanaged(int idx) {
            try {
                //值对应的索引被切换
                LimitSelectIndex = idx;

                ChanType = Channel;
                string eng = chText.dict[btnLimit.Content.ToString()];
                ChanType = eng;

                //重新获取界面数据
                ResetUI(false);
                ResetLine();
            } catch {
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread, so device notifications from other threads can call
        /// it.
        /// </summary>
        public void ResetUI(bool resetAmpText) {
            this.Dispatcher.Invoke((Action)delegate {
                reseting = true;
                // Sets unit first, because ResetSlider takes its range and conversion from it.
                ResetSliderLimitItems();
                string target = Channel;

                // The channels of the device's limiter get their buttons.
                foreach (var item in btnChanList)
                    item.Value.Visibility = DevCmd.Row(CSysMess.CurMess, DevDefine.ptLimit, item.Key) == null ? Visibility.Hidden : Visibility.Visible;

                // The sliders are set while reseting is still true, so they do not send changes.
                ResetSlider(CSysMess.CurMess, resetAmpText);

                ResetButton();
                reseting = false;
                // ResetLine returns early while reseting, so it can only draw once the flag is
                // cleared.
                ResetLine();
            });
        }

        /// <summary>The sliders show what the device's model holds for the channel's limiter.</summary>
        private void UpdateSliderLimit(bool resetAmpText) {
            if (Channel == null) return;
            ResetSlider(CSysMess.CurMess, resetAmpText);
        }

        /// <summary>
        /// A device model change reloads the whole page for the current channel.
        /// </summary>
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess) {
            ResetUI(false);
        }

        /// <summary>
        /// Takes range and conversion from unit. An exception leaves the sliders as far as they had
        /// got, with no message.
        /// </summary>
        public void ResetSlider( DevMess mess, bool resetAmpText) {
            try {
                if (Channel == null)
                    return;
                GetLimitValue(Channel, unit, out double min, out double max);
                sliderLimit.Minimum = min;
                sliderLimit.Maximum = max;
                // Chart slots 2 and 3 follow the slider minimum, so the curve cannot be dragged below it.
                chart.ArrayMin[2] = min;
                chart.ArrayMin[3] = min;
                sliderLimit.SliderValue = ValueToText(OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptLimit, DevDefine.piLimit));
                sliderLimitRelease.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptLimit, DevDefine.piSetReleaseTime);
                // With unit dB the tooltip reads max 100dB.
                sliderLimit.TB.ToolTip = string.Format("max {0}{1}", max, unit);
            } catch { }
        }

        /// <summary>
        /// Selects LimitSelectIndex modulo the unit count, so 7 with five units selects 2 (V). It
        /// then reads unit directly, because the selection can change before the handler is
        /// attached. Removing the handler before adding it keeps exactly one subscription however
        /// often this runs.
        /// </summary>
        public void ResetComboBox()
        {
            int max = unitList.Count;
            int idx = LimitSelectIndex % max;
            sliderLimit.ComboBox.SelectedIndex = idx;
            sliderLimit.ComboBox.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            sliderLimit.ComboBox.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            unit = (string)(sliderLimit.ComboBox.SelectedItem);
        }

        private void ResetSliderLimitItems() {
            ResetComboBox();

            // Falls back to the combo's current item when nothing has set unit.
            if (unit == null)
                unit = sliderLimit.ComboBox.SelectedItem as string;

        }

        public void ResetButton() {

            // Checked while the limiter runs (Bypass 0).
            btnLimitEnable.IChecked = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptLimit, DevDefine.piViaEC) == 0;
        }

        /// <summary>
        /// Keeps unit in step with the user's picks from the combo.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            unit = (string)sliderLimit.ComboBox.SelectedItem;
        }

        /// <summary>The button of the channel the page shows: btnLimit takes its channel's text, the others are unselected.</summary>
        private SelectableButton SelectedButton {
            // ChanType is set before ResetUI because ResetUI reads Channel. First throws if value
            // is not one of the mapped buttons.
            set {
                foreach (var item in btnChanList)
                    item.Value.IsSelected = false;
                btnLimit.Content = chanList[btnChanList.First(b => b.Value == value).Key];
                ChanType = chText.dict[btnLimit.Content.ToString()];
                ResetUI(false);
            }
        }

        private void ResetLine() {
            if (reseting)
                return;
            // Point 0 is the limit level; above it the output stays flat up to the right edge.
            double lim = sliderLimit.SliderValue;
            // For a level of -10, the chart gets the points (-10, -10) and (right edge, -10).
            chart.SetPoints(new Point[] { new Point(lim, lim), new Point(chart.Range[1], lim) });
        }

        /// <summary>
        /// IChecked true sends 1.
        /// </summary>
        private void btnLimitEnable_Click(object sender, RoutedEventArgs e) {
            if (CSysMess.CurMess == null || Channel == null)
                return;
            // A checked button (limiter running) sends 1 (bypass), an unchecked one 0.
            SetLimitBypass(this.Channel, btnLimitEnable.IChecked ? 1U : 0U);
        }


        /// <summary>
        /// A value of 0 (running) checks the button, 1 (bypassed) unchecks it.
        /// </summary>
        public void SetLimitBypass(string outchannel, uint val, bool chanLink = true) {
            try {
                string channel = outchannel;
                bool b = val == 0U;
                // The command goes out first, so the button changes only if the send does not
                // throw.
                OpDevViewToView.SetLimitCommand(channel, val);

                btnLimitEnable.IChecked = b;

                ResetLine();

            } catch (Exception err) {
                System.Windows.MessageBox.Show(DevOperate.OpDevBase.DevErrInfo + err.Message, "SetComressBypass");
            }
        }

        /// <summary>
        /// Points 0 and 1 set the level truncated toward zero (X -12.7 gives -12). Any other index
        /// sets the release slider to X. Errors are swallowed.
        /// </summary>
        private void chart_PointMoved(int idx, Point pos, bool update) {
            try {
                double val;
                if (idx == 0 || idx == 1) {
                    // The slider's handler sends the new limit level.
                    sliderLimit.SliderValue = (int)pos.X;
                }
                else {
                    sliderLimitRelease.SliderValue = pos.X;
                }
            } catch {
            }
        }

        /// <summary>
        /// Strips db and dB, treats blank text as 100, clamps numbers to 5 to 100, and puts dB
        /// back. So 3 gives 5dB and 250 gives 100dB; text that does not parse is kept and gets dB
        /// appended.
        /// </summary>
        private void tbxHighR_LostFocus(object sender, RoutedEventArgs e) {
            ComboBox cb = sender as ComboBox;
            string val = cb.Text;
            val = val.Replace("db", "");
            val = val.Replace("dB", "");
            if (string.IsNullOrWhiteSpace(val))
                val = "100";
            else {
                if (double.TryParse(val, out double i)) {
                    if (i < 5)
                        val = "5";
                    else if (i > 100)
                        val = "100";
                }
            }
            cb.Text = val + "dB";
        }

        private void tbxHighR_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Lets through any key whose name contains Back (Backspace among them), Delete,
            // digits, numpad digits, period, decimal and minus. Every other key is marked handled.
            if (e.Key.ToString().Contains("Back") || e.Key == Key.Delete)
                e.Handled = false;
            else
                e.Handled = !((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.OemPeriod || e.Key == Key.Decimal || e.Key == Key.OemMinus || e.Key == Key.Subtract);
        }

        private void tbxHighR_KeyDown(object sender, KeyEventArgs e) {
            // Enter moves focus to the enable button, so the box loses focus. It then runs the
            // click handler with null arguments, as if the button were clicked.
            switch (e.Key) {
                case Key.Enter:
                    btnLimitEnable.Focus();
                    btnLimitEnable_Click(null, null);
                    break;
            }
        }

        /// <summary>
        /// The indexer needs Channel, which the setter has just set, to be a key of btnChanList.
        /// </summary>
        private void SelectableButton_Click(object sender, RoutedEventArgs e) {
            this.SelectedButton = (sender as SelectableButton);
            btnChanList[Channel].IsSelected = true;
        }
    }
}
