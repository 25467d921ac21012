/*
 * Drives a compressor page. Nine channel buttons pick the channel, sliders and a draggable chart
 * edit threshold, ratio, attack, release and knee, and the enable button sets bypass. Channel
 * changes, device changes and button picks all end in ResetUI, which reloads the sliders and the
 * enable state from the device model on the UI thread. Slider and chart edits write into that
 * model through OpDevViewToGui.SetDataGridComp and then redraw the curve with ResetLine. Threshold
 * and ratio are written only from chart drags. The selected channel lives in the static ChanType,
 * so every instance of the page shares it, and a 300 ms one-shot timer copies the release value to
 * linked channels once release edits stop.
 */
using DevOperate;
using DevProperty;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Control;
using static WpfApp.Form.chText;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmComp.xaml 的交互逻辑
    /// </summary>
    public partial class FrmComp : FrmBase
    {
        /// <summary>
        /// Maps each channel key to its button. ResetUI shows only the buttons whose channel has a
        /// compressor row, and a click looks its button up here by Channel.
        /// </summary>
        private Dictionary<string, SelectableButton> btnChanList = new Dictionary<string, SelectableButton>();
        /// <summary>
        /// Channel key to display text; SelectedButton uses it to label btnComp.
        /// </summary>
        private Dictionary<string, string> chanList = new Dictionary<string, string>();

        /// <summary>
        /// Pairs each threshold parameter with a two-element array, index 0 the lower and index 1
        /// the upper bound (piThreshold -220 to 162).
        /// </summary>
        private Dictionary<string, decimal[]> thrdRange;//线对应范围
        double minValue, maxValue, virtualMinValue, virtualMaxValue;
        /// <summary>Places the chart's threshold and ratio are rounded to.</summary>
        private const int halfNum = 0;
        /// <summary>The selected channel (the text of btnComp, mapped by chText.dict).</summary>
        private static string ChanType;

        #region 属性

        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(String), typeof(FrmComp), ChanType);


        public static readonly DependencyProperty SliderBrushProperty = ControlExtend.RegisterProperty("SliderBrush", typeof(Brush), typeof(FrmComp), null);

        #endregion


        /// <summary>
        /// Holds only dB; ResetSliderCompItems rebuilds it to that single item.
        /// </summary>
        private List<string> unitList;
        private string[] linkChans = null;
        /// <summary>
        /// One stack per channel; chInLR has none here, unlike btnChanList.
        /// </summary>
        private Dictionary<string, Stack> dicStack = null;
        private Dictionary<string, Stack> dicRelStack = null;
        /// <summary>
        /// The release handler restarts this timer, so the link copy runs once, 300 ms after the
        /// last release change.
        /// </summary>
        private System.Timers.Timer updateTimer = null;

        public FrmComp()
        {
            InitializeComponent();
            chanList = chText.ToDictionary();

            thrdRange = new Dictionary<string, decimal[]>() { { DevDefine.piThreshold, new decimal[] { -220, 162 } }, { DevDefine.piThresholdHPF1, new decimal[] { -280, 120 } }, { DevDefine.piThresholdHPF2, new decimal[] { -280, 40 } } };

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
            foreach (var item in btnChanList)
            {
                item.Value.Visibility = Visibility.Hidden;
            }


            minValue = -80;
            maxValue = 80;
            unitList = new List<string> { chText.dB };
            sliderComp.ComboBox.ItemsSource = unitList;

            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(FrmComp_IsVisibleChanged);

            CSysMess.CurLanguageChanged += CSysMess_CurLanguageChanged;
            // Runs once now so the unit combo is bound before any language change arrives.
            CSysMess_CurLanguageChanged();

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
            // With no SynchronizingObject set, Elapsed is raised on a thread-pool thread, not the
            // UI thread.
            updateTimer.Elapsed += UpdateTimer_Elapsed;
        }

        /// <summary>
        /// Showing the page brings gridDesign forward and collapses myGrid; hiding it collapses
        /// only gridDesign and leaves myGrid as it was.
        /// </summary>
        private void FrmComp_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                gridDesign.Visibility = Visibility.Visible;
                myGrid.Visibility = Visibility.Collapsed;
            }
            else
            {
                gridDesign.Visibility = Visibility.Collapsed;
            }
        }
        private void CSysMess_CurLanguageChanged()
        {
            sliderComp.ComboBox.ItemsSource = unitList;
        }

        /// <summary>
        /// The setter stores value in the dependency property, but ChanType is taken from btnComp's
        /// text, not from value. With no content, ChanType keeps what it had, because Channel just
        /// returns ChanType.
        /// </summary>
        public string ChannelType
        {
            get { return (string)GetValue(ChannelTypeProperty); }
            set
            {
                SetValue(ChannelTypeProperty, value);
                ChanType = Channel;
                ChanType = btnComp.Content == null ? Channel : btnComp.Content.ToString();
            }
        }

        /// <summary>
        /// Reads the static ChanType, so it stays null until a button click, a combo change or a
        /// ChannelType set fills it. UpdateSliderComp and the enable click return early on null.
        /// </summary>
        public string Channel
        {
            get { return ChanType; }
        }

        public Brush SliderBrush
        {
            get { return (Brush)GetValue(SliderBrushProperty); }
            set { SetValue(SliderBrushProperty, value); }
        }

        #region 通用方法集

        #region (1.A值和S值转换)


        /// <summary>
        /// Only dB is offered, so both conversions pass the value through unchanged.
        /// </summary>
        public double TextToValue(double val) { return val; }

        public double ValueToText(double val) { return val; }

        #endregion

        /// <summary>
        /// Re-reads the channel from btnComp's text through chText.dict, then reloads the page and
        /// redraws. A null content or an unknown text throws inside the try and is swallowed, which
        /// leaves ChanType and the page as they were.
        /// </summary>
        private void SliderComp_ComboBoxSelectedChanaged(int idx)
        {
            try
            {
                ChanType = Channel;
                string eng = chText.dict[btnComp.Content.ToString()];
                ChanType = eng;

                //重新获取界面数据
                ResetUI();
                ResetLine();
            }
            catch
            {
            }

        }



        /// <summary>
        /// Dispatcher.Invoke runs the body synchronously on the UI thread, so callers on other
        /// threads, such as device notifications, can use it.
        /// </summary>
        public void ResetUI()
        {
            this.Dispatcher.Invoke((Action)delegate
            {
                ResetSliderCompItems();
                // The channels of the device's compressor get their buttons.
                foreach (var item in btnChanList)
                    item.Value.Visibility = DevCmd.Row(CSysMess.CurMess, DevDefine.ptComp, item.Key) == null ? Visibility.Hidden : Visibility.Visible;
                UpdateSliderComp();
                ResetButton();
            });
        }
        /// <summary>The sliders show what the device's model holds for the channel's compressor.</summary>
        private void UpdateSliderComp()
        {
            if (Channel == null)
                return;
            sliderComp.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptComp, DevDefine.piThreshold);
            sliderRatio.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptComp, DevDefine.piRatio);
            sliderCompRelease.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptRelease, DevDefine.piRelease);
            sliderAttack.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptAttack, DevDefine.piAttack);
            sliderKnee.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptKnee, DevDefine.piCkneeK16);
        }

        /// <summary>
        /// Shared tail of the slider handlers: redraws the curve from the current threshold and
        /// ratio sliders.
        /// </summary>
        private void SliderResetLine(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ResetLine();
        }

        /// <summary>
        /// Fires 300 ms after the last release change and pushes the compressor release value to
        /// the linked channels.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            GetLinkInfo(DevDefine.piRelease);
        }

        /// <summary>
        /// Fetches the channels linked to Channel's compressor and reads para from the model,
        /// truncated to int. It then writes that value to every linked channel except Channel
        /// itself. For example, links {L, R} with Channel L write only R.
        /// </summary>
        private void GetLinkInfo(string para)
        {
            linkChans = OpDevBase.GetLinkChans(DevDefine.ptComp, Channel);
            int val = (int)OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptComp, para);
            foreach (var item in linkChans)
            {
                if (item == Channel)
                    continue;
                OpDevViewToGui.SetDataGridComp(item, para, val);
            }
        }

        /// <summary>
        /// The knee value is truncated to int before it is written, so 3.9 writes 3.
        /// </summary>
        private void SliderKnee_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OpDevViewToGui.SetDataGridComp(Channel, DevDefine.ptKnee, DevDefine.piCkneeK16, (int)sliderKnee.SliderValue);
            SliderResetLine(sender, e);
        }

        private void SliderAttack_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A call without event args only reloads the slider from the model and writes nothing.
            if (e == null)
            {
                sliderAttack.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptAttack, DevDefine.piAttack);
                return;
            }
            OpDevViewToGui.SetDataGridComp(Channel, DevDefine.pt_DPK_AT_V_x, (int)sliderAttack.SliderValue);
            SliderResetLine(sender, e);
        }

        private void SliderCompRelease_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OpDevViewToGui.SetDataGridComp(Channel, DevDefine.pt_DPK_RL_V_x, (int)sliderCompRelease.SliderValue);
            // Stop then Start restarts the 300 ms countdown, so a run of quick moves triggers a
            // single link copy.
            updateTimer.Stop();
            updateTimer.Start();
            SliderResetLine(sender, e);
        }

        /// <summary>
        /// The threshold and ratio sliders only redraw; their values reach the model through
        /// chart_PointMoved.
        /// </summary>
        private void SliderRatio_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SliderResetLine(sender, e);
        }

        private void SliderComp_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SliderResetLine(sender, e);
        }

        /// <summary>
        /// Each base notification ends in the same full reload of the page.
        /// </summary>
        protected override void OnInChannelChanged()
        {
            ResetUI();
        }

        protected override void OnOutChannelChanged()
        {
            ResetUI();
        }

        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            ResetUI();
        }

        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            ResetUI();
        }

        public void ResetButton()
        {
            // The button is checked while the compressor runs (Bypass 0), as SetCompressBypass shows it.
            btnCompEnable.IChecked = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptComp, DevDefine.piViaEC) == 0;
        }

        public void ResetSmallComp()
        {
            UpdateSliderComp();
        }
        /// <summary>
        /// Setting ItemsSource to null first makes the ComboBox rebuild its items, since assigning
        /// the same list again would change nothing. Afterwards the list holds just dB.
        /// </summary>
        private void ResetSliderCompItems()
        {
            sliderComp.ComboBox.ItemsSource = null;
            sliderComp.ComboBox.ItemsSource = unitList;
            sliderComp.ComboBox.SelectedIndex = 0;

            unitList.Clear();
            unitList.Add(chText.dB);
        }
        private void ResetLine()
        {
            // Point 0 is the threshold, drawn ratio dB to the right (chart_PointMoved takes the ratio off again);
            // point 1 is where the compressed line meets the right edge.
            double thr = sliderComp.SliderValue, ratio = sliderRatio.SliderValue;
            // Math.Max keeps the divisor at least 1, so a ratio of 0 or below 1 cannot divide by
            // zero or steepen the line. With threshold -20, ratio 4 and a right edge of 0, point 0
            // sits at (-16, -20) and point 1 at (0, -15).
            chart.SetPoints(new Point[] { new Point(thr + ratio, thr), new Point(chart.Range[1], thr + (chart.Range[1] - thr) / Math.Max(ratio, 1)) });

            // When connected, the chart keeps only point 0, read back from ArrayPoint after the
            // call above.
            if (sliderComp.ConnectVisibility == Visibility.Visible)
                chart.SetPoints(new System.Windows.Point[] { chart.ArrayPoint[0] });
        }

        #endregion

        /// <summary>
        /// A checked button (compressor running) sends 1 (bypass), an unchecked one 0.
        /// </summary>
        private void btnCompEnable_Click(object sender, RoutedEventArgs e)
        {
            // Without a device or a channel there is nothing to address, so the click does
            // nothing.
            if (CSysMess.CurMess == null || Channel == null)
                return;
            SetCompressBypass(ChanType, this.Channel, btnCompEnable.IChecked ? 1U : 0U);
        }

        internal void SetCompressBypass(string chantype, string channel, uint val, bool chanLink = true)
        {
            try
            {
                // The button is set before the send, so it shows the new state even when
                // SetCompres throws and the error box appears. The curve is redrawn in between.
                if (val == 1U)//关
                {
                    btnCompEnable.IChecked = false;
                }
                else//开
                {
                    btnCompEnable.IChecked = true;
                }
                ResetLine();

                OpDevViewToView.SetCompres(chantype, channel, val);

            }
            catch (Exception err)
            {
                System.Windows.MessageBox.Show(DevOperate.OpDevBase.DevErrInfo + err.Message, "SetComressBypass");
            }
        }


        #region (2.控件初始化动作)

        /// <summary>
        /// Maps the dragged point's index to a parameter: 0 threshold, 1 ratio, 2 release, 3
        /// attack, 4 knee. Any other index only redraws.
        /// </summary>
        private void chart_PointMoved(int idx, Point pos, bool update)
        {
            if(idx == 0)
            {
                // Threshold = X of point 0 minus the ratio; for example X 30 with ratio 4 gives
                // 26, and X -6 with ratio 4 gives -10.
                int val = (int)(pos.X - (int)Math.Round(sliderRatio.SliderValue, halfNum, MidpointRounding.AwayFromZero));
                // The (int) cast truncates toward zero. X 29.6 with ratio 4 stores 25, and X -5.6
                // with ratio 4 stores -9.
                OpDevViewToGui.SetDataGridComp(Channel, DevDefine.piThreshold, val);//直接修改
                // Reloading the combo and the sliders shows the value as the model stored it, not
                // the raw drag position.
                ResetSliderCompItems();
                UpdateSliderComp();
            }
            else if(idx == 1)
            {
                // X 0 leaves the ratio and the curve untouched, because this return comes before
                // the redraw at the end.
                if (pos.X == 0)
                    return;
                // Ratio is X minus the threshold slider, rounded to a whole number away from zero.
                // X -15.5 with threshold -20 gives 4.5, which is stored as 5.
                int val = (int)(Math.Round(pos.X - sliderComp.SliderValue, halfNum, MidpointRounding.AwayFromZero));
                OpDevViewToGui.SetDataGridComp(Channel, DevDefine.piRatio, val);
                ResetSliderCompItems();
                UpdateSliderComp();
            }
            else if (idx == 2)
            {
                // Release, attack and knee store X truncated. The update flag says whether the
                // matching slider is reloaded from the model.
                OpDevViewToGui.SetDataGridComp(Channel, DevDefine.pt_DPK_RL_V_x, (int)pos.X);//直接修改
                if(update)
                    sliderCompRelease.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptRelease, DevDefine.piRelease);
            }
            else if(idx == 3)
            {
                OpDevViewToGui.SetDataGridComp(Channel, DevDefine.pt_DPK_AT_V_x, (int)pos.X);
                if (update)
                    sliderAttack.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptAttack, DevDefine.piAttack);
            }
            else if (idx == 4)
            {
                OpDevViewToGui.SetDataGridComp(Channel, DevDefine.ptKnee, DevDefine.piCkneeK16, (int)pos.X);
                if (update)
                    sliderKnee.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptKnee, DevDefine.piCkneeK16);
            }

            // Redraws after every index, so the curve follows the values the model now holds.
            ResetLine();
        }
        /// <summary>
        /// The setter moves ChanType to the clicked button's channel and reloads. The indexer then
        /// needs that channel to be a key of btnChanList, so chanList and chText.dict must map back
        /// to the same key.
        /// </summary>
        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
            this.SelectedButton = (sender as SelectableButton);
            btnChanList[Channel].IsSelected = true;

        }

        /// <summary>The button of the channel the page shows: btnComp takes its channel's text, the others are unselected.</summary>
        private SelectableButton SelectedButton
        {
            // ChanType is set before ResetUI because ResetUI reads Channel. First throws if value
            // is not one of the mapped buttons.
            set
            {
                foreach (var item in btnChanList)
                    item.Value.IsSelected = false;
                btnComp.Content = chanList[btnChanList.First(b => b.Value == value).Key];
                ChanType = chText.dict[btnComp.Content.ToString()];
                ResetUI();
            }
        }

        #endregion
    }
}
