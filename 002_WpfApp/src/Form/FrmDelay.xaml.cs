/*
 * Shows per-channel delay sliders with mute (bypass) and refresh buttons for the current device,
 * for either input (frmDelay_In) or output channels. A slider change is converted from the shown
 * unit (ms, cm, ft, m) to milliseconds and sent as the "Delay" of the channel's "DELAY" block.
 * Device news comes back through OnDeviceChanged and OnDMChanged. Both marshal to the UI thread
 * and redraw through ResetSlider and ResetButton, with the resetting flag keeping those redraws
 * from being sent back. A one-shot timer asks the device for every channel's delay block 5 s after
 * construction, and the unit buttons rescale slider values and ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DevOperate;
using DevOperate.MessageObjs;
using WpfApp.Control;
using AppHelper;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmDelay.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDelay : FrmBase
    {
        /// <summary>
        /// The unit the sliders currently show; the unit buttons read it as the "old" unit before
        /// converting, and Slider_ValueChanged converts from it to ms.
        /// </summary>
        private DelayUnit _curUnit = DelayUnit.Millisecond;
        private byte defBypass = 0;
        private float defTime = 0;

        /// <summary>
        /// ChannelType holds a text such as "C16"; the unit code strips "C" and int.Parse turns the
        /// rest into a channel count, so it must be set to that form before a unit is chosen, or
        /// int.Parse throws.
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(FrmDelay), null);
        public static readonly DependencyProperty SliderBrushProperty = ControlExtend.RegisterProperty("SliderBrush", typeof(Brush), typeof(FrmDelay), null);

        /// <summary>
        /// Position i in this list, btnList and btnRefreshList is channel i; the click handlers
        /// recover the channel with IndexOf on the sender, so the three lists must stay in the same
        /// order.
        /// </summary>
        List<TextSlider> txtsliderList = new List<TextSlider>();
        Dictionary<string, TextSlider> txtsliderMap = new Dictionary<string, TextSlider>();
        List<SelectableButton> btnList = new List<SelectableButton>();
        Dictionary<string, SelectableButton> btnRefreshMap = new Dictionary<string, SelectableButton>();
        List<SelectableButton> btnRefreshList = new List<SelectableButton>();
        /// <summary>
        /// Holds both a "btn" and a "btnSm" key for each of the four unit buttons; the CurUnit
        /// setter looks them up by key.
        /// </summary>
        Dictionary<string, SelectableButton> btnMap = new Dictionary<string, SelectableButton>();
        List<Param> pdlist = new List<Param>();
        string[] linkChans = null;
        Dictionary<string, Stack> dicStack = new Dictionary<string, Stack>();
        Dictionary<string, Stack> dicRelStack = new Dictionary<string, Stack>();

        /// <summary>
        /// 定时器
        /// </summary>
        private Timer updateTimer;

        /// <summary>Set while ResetSlider shows the device's values, so they are not sent back.</summary>
        private bool resetting;

        /// <summary>The device the page shows (the current one).</summary>
        private string ControlGuid { get { return CurMess?.GUID; } }

        /// <summary>MainWindow's unit reset (effect mode): the millisecond button.</summary>
        public SelectableButton zero { get { return btnMs; } }

        private MyGrid myGrid { get { return _myGrid; } }
        private Grid grd { get { return _grd; } }
        private Grid grdDelay { get { return _grdDelay; } }
        private MyScrollViewer msvDelay { get { return _msvDelay; } }
        private TextSlider sliderChn0 { get { return _sliderChn0; } }
        private TextSlider sliderChn1 { get { return _sliderChn1; } }
        private TextSlider sliderChn2 { get { return _sliderChn2; } }
        private TextSlider sliderChn3 { get { return _sliderChn3; } }
        private TextSlider sliderChn4 { get { return _sliderChn4; } }
        private TextSlider sliderChn5 { get { return _sliderChn5; } }
        private TextSlider sliderChn6 { get { return _sliderChn6; } }
        private TextSlider sliderChn7 { get { return _sliderChn7; } }
        private TextSlider sliderChn8 { get { return _sliderChn8; } }
        private TextSlider sliderChn9 { get { return _sliderChn9; } }
        private TextSlider sliderChn10 { get { return _sliderChn10; } }
        private TextSlider sliderChn11 { get { return _sliderChn11; } }
        private TextSlider sliderChn12 { get { return _sliderChn12; } }
        private TextSlider sliderChn13 { get { return _sliderChn13; } }
        private TextSlider sliderChn14 { get { return _sliderChn14; } }
        private TextSlider sliderChn15 { get { return _sliderChn15; } }
        private SelectableButton btnMs { get { return _btnMs; } }
        private SelectableButton btnCm { get { return _btnCm; } }
        private SelectableButton btnFt { get { return _btnFt; } }
        private SelectableButton btnM { get { return _btnM; } }
        private SelectableButton btnMuteChn0 { get { return _btnMuteChn0; } }
        private SelectableButton btnMuteChn1 { get { return _btnMuteChn1; } }
        private SelectableButton btnMuteChn2 { get { return _btnMuteChn2; } }
        private SelectableButton btnMuteChn3 { get { return _btnMuteChn3; } }
        private SelectableButton btnMuteChn4 { get { return _btnMuteChn4; } }
        private SelectableButton btnMuteChn5 { get { return _btnMuteChn5; } }
        private SelectableButton btnMuteChn6 { get { return _btnMuteChn6; } }
        private SelectableButton btnMuteChn7 { get { return _btnMuteChn7; } }
        private SelectableButton btnMuteChn8 { get { return _btnMuteChn8; } }
        private SelectableButton btnMuteChn9 { get { return _btnMuteChn9; } }
        private SelectableButton btnMuteChn10 { get { return _btnMuteChn10; } }
        private SelectableButton btnMuteChn11 { get { return _btnMuteChn11; } }
        private SelectableButton btnMuteChn12 { get { return _btnMuteChn12; } }
        private SelectableButton btnMuteChn13 { get { return _btnMuteChn13; } }
        private SelectableButton btnMuteChn14 { get { return _btnMuteChn14; } }
        private SelectableButton btnMuteChn15 { get { return _btnMuteChn15; } }
        private SelectableButton btnMuteAll { get { return _btnMuteAll; } }
        private SelectableButton btnRefreshChn0 { get { return _btnRefreshChn0; } }
        private SelectableButton btnRefreshChn1 { get { return _btnRefreshChn1; } }
        private SelectableButton btnRefreshChn2 { get { return _btnRefreshChn2; } }
        private SelectableButton btnRefreshChn3 { get { return _btnRefreshChn3; } }
        private SelectableButton btnRefreshChn4 { get { return _btnRefreshChn4; } }
        private SelectableButton btnRefreshChn5 { get { return _btnRefreshChn5; } }
        private SelectableButton btnRefreshChn6 { get { return _btnRefreshChn6; } }
        private SelectableButton btnRefreshChn7 { get { return _btnRefreshChn7; } }
        private SelectableButton btnRefreshChn8 { get { return _btnRefreshChn8; } }
        private SelectableButton btnRefreshChn9 { get { return _btnRefreshChn9; } }
        private SelectableButton btnRefreshChn10 { get { return _btnRefreshChn10; } }
        private SelectableButton btnRefreshChn11 { get { return _btnRefreshChn11; } }
        private SelectableButton btnRefreshChn12 { get { return _btnRefreshChn12; } }
        private SelectableButton btnRefreshChn13 { get { return _btnRefreshChn13; } }
        private SelectableButton btnRefreshChn14 { get { return _btnRefreshChn14; } }
        private SelectableButton btnRefreshChn15 { get { return _btnRefreshChn15; } }
        private SelectableButton btnRefreshAll { get { return _btnRefreshAll; } }

        public string ChannelType
        {
            get { return (string)GetValue(ChannelTypeProperty); }
            set { SetValue(ChannelTypeProperty, value); }
        }

        public Brush SliderBrush
        {
            get { return (Brush)GetValue(SliderBrushProperty); }
            set { SetValue(SliderBrushProperty, value); }
        }

        /// <summary>The title and the texts of the mute and refresh buttons (each channel's and the all buttons).</summary>
        public override void SetLanguage()
        {
            base.SetLanguage();
            // The mute-all button is appended so it gets the same text as the per-channel mute
            // buttons.
            foreach (SelectableButton btn in btnList.Concat(new[] { btnMuteAll }))
                btn.Content = GetText("Mute");
            foreach (SelectableButton btn in btnRefreshList.Concat(new[] { btnRefreshAll }))
                btn.Content = GetText("Refresh");
        }

        public FrmDelay()
        {
            //新增新的单位时的时机：取值前转换并保存：新增了新单位时需要加入switch，取值前需要加入switch来取值
            //其他的计算在计算前换算

            InitializeComponent();
            // The order here fixes the channel index: the first entry is channel 0, which Channel
            // maps to IN1 or OUT1.
            txtsliderList.AddRange(new[] { sliderChn0, sliderChn1, sliderChn2, sliderChn3, sliderChn4, sliderChn5, sliderChn6, sliderChn7, sliderChn8, sliderChn9, sliderChn10, sliderChn11, sliderChn12, sliderChn13, sliderChn14, sliderChn15 });
            btnList.AddRange(new[] { btnMuteChn0, btnMuteChn1, btnMuteChn2, btnMuteChn3, btnMuteChn4, btnMuteChn5, btnMuteChn6, btnMuteChn7, btnMuteChn8, btnMuteChn9, btnMuteChn10, btnMuteChn11, btnMuteChn12, btnMuteChn13, btnMuteChn14, btnMuteChn15 });
            btnRefreshList.AddRange(new[] { btnRefreshChn0, btnRefreshChn1, btnRefreshChn2, btnRefreshChn3, btnRefreshChn4, btnRefreshChn5, btnRefreshChn6, btnRefreshChn7, btnRefreshChn8, btnRefreshChn9, btnRefreshChn10, btnRefreshChn11, btnRefreshChn12, btnRefreshChn13, btnRefreshChn14, btnRefreshChn15 });
            // One row of unit buttons serves the large (btn*) and the small (btnSm*) layouts.
            foreach (string pre in new[] { "btn", "btnSm" })
            {
                // Both prefixes map to the same four buttons, so a lookup with either key sees the
                // same selection state.
                btnMap[pre + "Ms"] = btnMs; btnMap[pre + "Cm"] = btnCm; btnMap[pre + "Ft"] = btnFt; btnMap[pre + "M"] = btnM;
            }
            // Matches the initial _curUnit of Millisecond, so the highlighted button and the
            // conversions agree from the start.
            btnMs.IsSelected = true;

            //开启定时器
            this.updateTimer = new Timer();
            // Setting Enabled starts the timer; the handler, interval and AutoReset are set
            // afterwards and Stop/Start restarts the countdown with them.
            this.updateTimer.Enabled = true;
            this.updateTimer.Elapsed += new ElapsedEventHandler(UpdateTimer_Elapsed);
            this.updateTimer.Interval = 5000;
            // With AutoReset false the timer fires once, 5000 ms after Start, giving one full
            // refresh of all channels.
            this.updateTimer.AutoReset = false; //non reset
            this.updateTimer.Stop();
            this.updateTimer.Start();

        }

        /// <summary>
        /// 单位的名称
        /// </summary>
        public string Unit { get { return _curUnit.ToString(); } }

        /// <summary>
        /// 当前控件上的单位-特殊处理
        /// </summary>
        public DelayUnit CurUnit
        {
            get { return _curUnit; }
            // Clears all four unit buttons, selects the one for value and stores it; for more than
            // 8 channels it then re-reads _curUnit from the selected button, which is the one just
            // set, so a known unit comes out unchanged (Feet selects btnFt, and "btnFt" and
            // "btnSmFt" both find it selected).
            set
            {
                //修改单位按钮选择状态
                btnMs.IsSelected = btnCm.IsSelected = btnFt.IsSelected = btnM.IsSelected = false;
                switch (value)
                {
                    case DelayUnit.Millisecond: this.btnMs.IsSelected = true; break;
                    case DelayUnit.Centimeter: this.btnCm.IsSelected = true; break;
                    case DelayUnit.Feet: this.btnFt.IsSelected = true; break;
                    case DelayUnit.Meter: this.btnM.IsSelected = true; break;
                }
                _curUnit = value;
                // For ChannelType "C16" this gives 16, so the 9–16 branch below reads the "btnSm"
                // keys; "C24" gives 24 and reads the "btn" keys.
                int chanCount = int.Parse(this.ChannelType.Replace("C", ""));

                //中间滑动条选择状态：大滑动条时修改小滑动条，小滑动条时修改大滑动条
                if (chanCount > 8)
                {
                    if (chanCount > 16)
                    {
                        if (btnMap["btnMs"].IsSelected)
                            _curUnit = DelayUnit.Millisecond;
                        else if (btnMap["btnM"].IsSelected)
                            _curUnit = DelayUnit.Meter;
                        else if (btnMap["btnCm"].IsSelected)
                            _curUnit = DelayUnit.Centimeter;
                        else if (btnMap["btnFt"].IsSelected)
                            _curUnit = DelayUnit.Feet;
                    }
                    else
                    {
                        if (btnMap["btnSmMs"].IsSelected)
                            _curUnit = DelayUnit.Millisecond;
                        else if (btnMap["btnSmM"].IsSelected)
                            _curUnit = DelayUnit.Meter;
                        else if (btnMap["btnSmCm"].IsSelected)
                            _curUnit = DelayUnit.Centimeter;
                        else if (btnMap["btnSmFt"].IsSelected)
                            _curUnit = DelayUnit.Feet;
                    }
                }

            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the refresh is posted to
        /// the UI dispatcher; BeginInvoke does not wait for it to run.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => btnRefreshAll_Click(this, null)));
        }

        /// <summary>The channel of slider or button i: the delay of an input page (frmDelay_In) or of an output.</summary>
        private string Channel(int i)
        {
            // For i = 0 an input page gives "IN1"; a page with any other Name gives "OUT1".
            return (Name == "frmDelay_In" ? "IN" : "OUT") + (i + 1);
        }

        /// <summary>A slider's value, in the shown unit, goes to the device as milliseconds.</summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // IndexOf gives -1 for a sender that is not one of the channel sliders, which is
            // ignored below.
            int i = txtsliderList.IndexOf(sender as TextSlider);
            // While ResetSlider writes the device's values into the sliders, this handler fires
            // too; the resetting check keeps those values from being sent straight back.
            if (resetting || i < 0) return;
            // The shown value is converted from _curUnit to ms; in Millisecond mode OtherToMs
            // returns it unchanged.
            DevCmd.SetValue(CurMess, "DELAY", Channel(i), "Delay", (float)OtherToMs(e.NewValue, _curUnit));
        }

        public event Action<FrmDelay> PopWindow;

        /// <summary>
        /// Only news for the page's own device is handled; Dispatcher.Invoke runs the redraw on the
        /// UI thread and waits for it.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            if (guid != null && guid.Equals(ControlGuid))
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // With no ChannelType the page is not set up for any channel count, so nothing
                    // is redrawn.
                    if (!string.IsNullOrEmpty(ChannelType))
                    {
                        // A change of device: every slider and mute button shows that device's delays.
                        ResetSlider(rel, null, _curUnit);
                        ResetSmallDelay();
                        ResetButton();
                    }
                }));
            }
        }

        /// <summary>
        /// Handles the change of one block; rel.ChannelIndex is the channel the block belongs to.
        /// </summary>
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            if (guid != null && guid.Equals(ControlGuid))
            {

                this.Dispatcher.Invoke(new Action(() =>
                {
                    // A delay block of this page's channels, sent to or read from the device.
                    if (mess.Mess is ProDelay && ShowsBlock(rel.ChannelIndex, mess.Mess))
                    {
                        if (!string.IsNullOrEmpty(ChannelType))
                        {
                            // DataReceive is paused for this device while the sliders and buttons
                            // are redrawn and resumed after, with UpdateEnd reached on every path
                            // of this block.
                            UpdateStart();
                            // A channel index past the 16 sliders would make ResetSlider index out
                            // of range, so such blocks are skipped.
                            if (rel.ChannelIndex < txtsliderList.Count)
                            {
                                ResetSlider(rel, mess, _curUnit);
                            }
                            if (rel.ChannelIndex < txtsliderList.Count)
                            {
                                ResetSmallDelay();
                            }
                            ResetButton();
                        }
                        UpdateEnd();
                    }
                }));
            }
        }

        /// <summary>
        /// 根据当前界面上的大塔状态重新读取状态，这里的状态是最新的状态
        /// </summary>
        public void ResetSlider(DevRelatedInfo rel, DevMess mess, DelayUnit unit = DelayUnit.Millisecond)
        {
            // Set for the whole redraw so Slider_ValueChanged sends nothing; it is cleared at the
            // end of the method.
            resetting = true;
            if (mess != null && mess.Mess != null)
            {
                // unit defaults to Millisecond: the block's delay (ms) is shown in that unit.
                // mess.Mess must be a ProDelay, or the cast throws InvalidCastException.
                switch (unit)
                {
                    case DelayUnit.Millisecond:
                        // MsToOther with Millisecond falls to its default and returns the delay
                        // unchanged.
                        float msVal = (float)MsToOther(((ProDelay)mess.Mess).Delay, DelayUnit.Millisecond);
                        this.txtsliderList[rel.ChannelIndex].Value = msVal;

                        break;
                    case DelayUnit.Centimeter:
                        // For example, a block delay of 10 ms with the unit example in btnCm_Click
                        // gives 343 cm on the slider.
                        float cmVal = (float)MsToOther(((ProDelay)mess.Mess).Delay, DelayUnit.Centimeter);
                        this.txtsliderList[rel.ChannelIndex].Value = cmVal;

                        break;
                    case DelayUnit.Meter:
                        float mVal = (float)MsToOther(((ProDelay)mess.Mess).Delay, DelayUnit.Meter);
                        this.txtsliderList[rel.ChannelIndex].Value = mVal;

                        break;
                    case DelayUnit.Feet:
                        float ftVal = (float)MsToOther(((ProDelay)mess.Mess).Delay, DelayUnit.Feet);
                        this.txtsliderList[rel.ChannelIndex].Value = ftVal;

                        break;
                }
               
            }
            else
            {
                // Every slider is refreshed from the model; IndexOf gives its channel, and the
                // unit comes from CurUnit rather than the unit argument.
                txtsliderList.ForEach(item =>
                {
                    int chan = txtsliderList.IndexOf(item);
                    switch (CurUnit)
                    {
                        case DelayUnit.Millisecond:
                            // MsDelayTime gives 0 when the device has no delay block for the
                            // channel, so such a slider goes to 0.
                            item.Value = (float)(MsDelayTime(chan));

                            break;
                        case DelayUnit.Centimeter:
                            item.Value = (float)(MsToCm(MsDelayTime(chan)));

                            break;
                        case DelayUnit.Meter:
                            item.Value = (float)(MsToM(MsDelayTime(chan)));

                            break;
                        case DelayUnit.Feet:
                            item.Value = (float)(MsToFt(MsDelayTime(chan)));

                            break;
                    }
                });
            }
            resetting = false;
        }

        /// <summary>The block is the delay of this page's channel chan (an input page shows no output delay).</summary>
        private bool ShowsBlock(int chan, object block)
        {
            // Reference comparison: true only when block is the very object the device model holds
            // for this channel's delay.
            return WpfApp.Homepage.HomeRules.Block<ProDelay>(CurMess, "DELAY", Channel(chan)) == block;
        }

        /// <summary>The delay of channel chan that the device model holds, in ms.</summary>
        private double MsDelayTime(int chan)
        {
            // A missing block (null) gives 0 ms.
            return WpfApp.Homepage.HomeRules.Block<ProDelay>(CurMess, "DELAY", Channel(chan))?.Delay ?? 0;
        }

        public void ResetSmallDelay()
        {
            // Starts from slider 0's value as whole ms; for the other units it is converted back
            // to ms first, and the int cast truncates (10.9 ms becomes 10).
            int ms = (int)this.txtsliderList[0].Value;
            if (_curUnit == DelayUnit.Centimeter)
                ms = (int)CmToMs(this.txtsliderList[0].Value);
            else if (_curUnit == DelayUnit.Feet)
                ms = (int)FtToMs(this.txtsliderList[0].Value);
            else if (_curUnit == DelayUnit.Meter)
                ms = (int)MToMs(this.txtsliderList[0].Value);

        }

        /// <summary>
        /// Works on CSysMess.CurMess, the global current device, and returns without sending when
        /// there is none.
        /// </summary>
        public static void SetDelayBypass(string channel, string channelType, byte val, bool chanLink = true)
        {
            DevMess dm = CSysMess.CurMess;
            if (dm == null) return;
            // A linked channel follows: every channel of the device's link groups that hold this one.
            List<string> chans = chanLink ? DataHelper.GetSyncChannel(channel) : new List<string> { channel };
            // Each listed channel gets its own "Bypass" write with the same value.
            foreach (string chan in chans)
                DevCmd.SetValue(dm, "DELAY", chan, "Bypass", val);
        }

        /// <summary>The mute buttons show the bypass of each channel's delay in the device model.</summary>
        public void ResetButton()
        {
            // A channel whose device has no DELAY row gets a disabled button; it is selected only
            // when the block exists, is a ProDelay and its Bypass is nonzero.
            for (int i = 0; i < btnList.Count; i++)
            {
                ModIndex row = DevCmd.Row(CurMess, "DELAY", Channel(i));
                btnList[i].IsEnabled = row != null;
                btnList[i].IsSelected = row != null && CurMess.Blocks.TryGetValue(row.mdindex, out object b) && b is ProDelay d && d.Bypass != 0;
            }
            // All over the enabled buttons only; when none is enabled, All on an empty sequence is
            // true, so mute-all shows as selected.
            btnMuteAll.IsSelected = btnList.Where(b => b.IsEnabled).All(b => b.IsSelected);
        }

        private void btnMuteClick(object sender, RoutedEventArgs e)
        {
            SelectableButton btn = (SelectableButton)sender;
            // The button is toggled first, and its new state is what gets sent: selected sends 1,
            // unselected 0.
            btn.IsSelected = !btn.IsSelected;
            SetDelayBypass(Channel(btnList.IndexOf(btn)), ChannelType, (byte)(btn.IsSelected ? 1 : 0));
        }

        /// <summary>Reads the delay block of channel i from the device; the answer shows in OnDMChanged.</summary>
        private void RefreshChannel(int i)
        {
            // Without a DELAY row for the channel nothing is sent; otherwise a get request for the
            // block's index goes out, and the answer arrives through OnDMChanged.
            ModIndex row = DevCmd.Row(CurMess, "DELAY", Channel(i));
            if (row != null) DevCmd.Send(CurMess.GUID, CFunIndex.PL_FUN_AM_GET, row.mdindex);
        }

        private void btnRefreshClick(object sender, RoutedEventArgs e)
        {
            RefreshChannel(btnRefreshList.IndexOf((SelectableButton)sender));
        }

        private void btnMuteAll_Click(object sender, RoutedEventArgs e)
        {
            // Every channel gets the mute-all state; channel linking is turned off because each
            // channel is already written in this loop.
            btnMuteAll.IsSelected = !btnMuteAll.IsSelected;
            for (int i = 0; i < btnList.Count; i++)
            {
                btnList[i].IsSelected = btnMuteAll.IsSelected;
                SetDelayBypass(Channel(i), ChannelType, (byte)(btnMuteAll.IsSelected ? 1 : 0), false);
            }
        }


        /// <summary>
        /// Also run once by the start-up timer.
        /// </summary>
        private void btnRefreshAll_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < btnRefreshList.Count; i++)
                RefreshChannel(i);
        }

        private void btnMs_Click(object sender, RoutedEventArgs e)
        {
            // The unit shown before the click, needed to convert the current slider values.
            DelayUnit old = _curUnit;
            int chanCount = int.Parse(this.ChannelType.Replace("C", ""));
            // Only channel counts above 8 rescale anything; above 16 the loop covers chanCount
            // sliders, for 9–16 only the first slider is converted.
            if (chanCount > 8)
            {
                if (chanCount > 16)
                {
                    CurUnit = DelayUnit.Millisecond;
                    for (int i = 0; i < chanCount; i++)
                    {
                        TextSlider t = this.txtsliderList[i];
                        // The int cast truncates, so with the unit example in btnCm_Click 343 cm
                        // becomes 10 ms and a converted 10.9 ms becomes 10.
                        t.Value = (int)OtherToMs(t.Value, old); //需要是整数
                        // Milliseconds use the range 0–500 in steps of 1.
                        t.UnitMin = 0;
                        t.UnitMax = 500;
                        t.UnitStep = 1;
                    }
                }
                else
                {
                    CurUnit = DelayUnit.Millisecond;
                    TextSlider t = this.txtsliderList[0];
                    t.Value = (int)OtherToMs(t.Value, old); ;
                    t.UnitMin = 0;
                    t.UnitMax = 500;
                    t.UnitStep = 1;
                }
            }
        }

        private void btnCm_Click(object sender, RoutedEventArgs e)
        {
            // Remembered before CurUnit changes it, so the conversion starts from the unit
            // actually shown.
            DelayUnit old = _curUnit;
            int chanCount = int.Parse(this.ChannelType.Replace("C", ""));
            if (chanCount > 8)
            {
                if (chanCount > 16)
                {
                    CurUnit = DelayUnit.Centimeter;
                    for (int i = 0; i < chanCount; i++)
                    {
                        TextSlider t = this.txtsliderList[i];
                        // Converts the slider's value from the unit shown before to ms, then to cm.
                        // For example, 10 ms × 34.3 = 343 cm, rounded to 2 places.
                        t.Value = (float)(Math.Round(MsToCm(OtherToMs(t.Value, old)), 2));
                        // Centimeters use the range 0–17150 in steps of 0.01, matching the
                        // two-place rounding.
                        t.UnitMin = 0;
                        t.UnitMax = 17150;
                        t.UnitStep = 0.01f;
                    }
                }
                else
                {
                    CurUnit = DelayUnit.Centimeter;
                    TextSlider t = this.txtsliderList[0];
                    // The same conversion as above, on the first slider only.
                    t.Value = (float)(Math.Round(MsToCm(OtherToMs(t.Value, old)), 2));
                    t.UnitMin = 0;
                    t.UnitMax = 17150;
                    t.UnitStep = 0.01f;
                }
            }
        }

        private void btnM_Click(object sender, RoutedEventArgs e)
        {
            DelayUnit old = _curUnit;
            int chanCount = int.Parse(this.ChannelType.Replace("C", ""));
            if (chanCount > 8)
            {
                if (chanCount > 16)
                {
                    CurUnit = DelayUnit.Meter;
                    for (int i = 0; i < chanCount; i++)
                    {
                        TextSlider t = this.txtsliderList[i];
                        // Rounded to 3 places to match the 0.001 step; for example 0.34349 m
                        // becomes 0.343.
                        t.Value = (float)(Math.Round(MsToM(OtherToMs(t.Value, old)), 3));
                        t.UnitMin = 0;
                        t.UnitMax = 170.296; //算法 : 最大距离 = 声速 * 时长
                        t.UnitStep = 0.001f; //int=1,float=0.01
                    }
                }
                else
                {
                    CurUnit = DelayUnit.Meter;
                    TextSlider t = this.txtsliderList[0];
                    // Here the value is rounded to 2 places while the step stays 0.001.
                    t.Value = (float)(Math.Round(MsToM(OtherToMs(t.Value, old)), 2));
                    t.UnitMin = 0;
                    t.UnitMax = 170.296; //算法 : 最大距离 = 声速 * 时长
                    t.UnitStep = 0.001f;
                }
            }
        }

        private void btnFt_Click(object sender, RoutedEventArgs e)
        {
            DelayUnit old = _curUnit;
            int chanCount = int.Parse(this.ChannelType.Replace("C", ""));
            if (chanCount > 8)
            {
                if (chanCount > 16)
                {
                    CurUnit = DelayUnit.Feet;
                    for (int i = 0; i < chanCount; i++)
                    {
                        TextSlider t = this.txtsliderList[i];
                        // Converted from the old unit to ms, then to feet, rounded to 3 places to
                        // match the 0.001 step.
                        t.Value = (float)(Math.Round(MsToFt(OtherToMs(t.Value, old)), 3));
                        t.UnitMin = 0;
                        // Feet use the range 0–558.7 in steps of 0.001.
                        t.UnitMax = 558.7;
                        t.UnitStep = 0.001f;
                    }
                }
                else
                {
                    CurUnit = DelayUnit.Feet;
                    TextSlider t = this.txtsliderList[0];
                    t.Value = (float)(Math.Round(MsToFt(OtherToMs(t.Value, old)), 3));
                    t.UnitMin = 0;
                    t.UnitMax = 558.7;
                    t.UnitStep = 0.001f;
                }
            }
        }

        /// <summary>
        /// These six helpers pass DelayConvert.MsToOther and OtherToMs the members CM, M and FT;
        /// the Centimeter, Meter and Feet members used elsewhere go through the switches in
        /// OtherToMs and MsToOther.
        /// </summary>
        private double MsToCm(double val)
        {
            return DelayConvert.MsToOther(val, DelayUnit.CM);
        }

        private double MsToM(double val)
        {
            return DelayConvert.MsToOther(val, DelayUnit.M);
        }

        private double MsToFt(double val)
        {
            return DelayConvert.MsToOther(val, DelayUnit.FT);
        }

        private double CmToMs(double val)
        {
            return DelayConvert.OtherToMs(val, DelayUnit.CM);
        }

        private double MToMs(double val)
        {
            return DelayConvert.OtherToMs(val, DelayUnit.M);
        }

        private double FtToMs(double val)
        {
            return DelayConvert.OtherToMs(val, DelayUnit.FT);
        }


        /// <summary>
        /// Brings a value in the given unit back to ms; Millisecond and any other unit fall to the
        /// default and return the value unchanged.
        /// </summary>
        public double OtherToMs(double currentV, DelayUnit unit)
        {
            switch (unit)
            {
                case DelayUnit.Centimeter:
                    return CmToMs(currentV);
                case DelayUnit.Meter:
                    return MToMs(currentV);
                case DelayUnit.Feet:
                    return FtToMs(currentV);
                default:
                    return currentV;
            }
        }

        /// <summary>
        /// Turns a ms value into the given unit; Millisecond and any other unit return the value
        /// unchanged.
        /// </summary>
        public double MsToOther(double currentV, DelayUnit unit)
        {
            switch (unit)
            {
                case DelayUnit.Centimeter:
                    return MsToCm(currentV);
                case DelayUnit.Meter:
                    return MsToM(currentV);
                case DelayUnit.Feet:
                    return MsToFt(currentV);
                default:
                    return currentV;
            }
        }

        /// <summary>While a slider is edited or the device's values are shown, the device's answers wait (DataReceive pause).</summary>
        private void UpdateStart()
        {
            // Without a current device there is nothing to pause, so the call is skipped.
            if (ControlGuid != null) DataReceive.SetPause(ControlGuid);
        }

        private void UpdateEnd()
        {
            if (ControlGuid != null) DataReceive.SetResume(ControlGuid);
        }

        /// <summary>
        /// Resumes the device's answers once the slider loses focus, ending the pause begun in
        /// Slider_GotFocus.
        /// </summary>
        private void Slider_LostFocus(object sender, RoutedEventArgs e)
        {
            //Slider控件使用PreviewMouseUp事件进行下发
            UpdateEnd();
        }

        /// <summary>
        /// Pauses the device's answers for the whole time a slider has focus, so incoming values
        /// don't overwrite one being edited.
        /// </summary>
        private void Slider_GotFocus(object sender, RoutedEventArgs e)
        {
            UpdateStart();
        }


    }
}
