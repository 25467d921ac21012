/*
 * Edits a DSP device's parametric EQ bands and its high-pass and low-pass filters, either for the
 * input or for the output channels depending on ChannelType, and draws them on the myEq chart.
 * ResetEQ pulls the current channel's bands and pass filters from the device model (DevEQ.Bands,
 * ShowBands, Pass) into the chart, and ResetButtonText then copies the current band and both pass
 * filters into the boxes, combos and buttons. Edits in those controls change the chart's model
 * first; UpdateEQ, UpdateHPF and UpdateLPF then send the changed entry from the model to the
 * device through DevEQ.SetBand and DevEQ.SetPass. The initing flag is raised while controls are
 * filled from code, so their change handlers do not send values back. Band drags on the curve are
 * debounced by a one-shot timer, and pass-filter drags are throttled to one send per 300 ms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevOperate;
using WpfApp.Control;
using WpfApp.Operation;
using BiquadCoeffCalc = AppControl.BiquadCoeffCalc;
using Peq = AppControl.MyEqualizer.Peq;
using Hlpf = AppControl.MyEqualizer.Hlp;

namespace WpfApp.Form
{
#pragma warning disable 1591

    /// <summary>
    /// FrmEQ.xaml 的交互逻辑
    /// </summary>

    public partial class FrmEQ : FrmBase
    {
        public string Channel { get { return (string)GetValue(ChannelProperty); } set { SetValue(ChannelProperty, value); } }
        /// <summary>
        /// "InChannelType" makes IsIn true; any other value, including the default
        /// "OutChannelType", gives the output page. The value is also the key of VisibleMap and the
        /// value ResetEQLine compares against.
        /// </summary>
        public string ChannelType { get { return (string)GetValue(ChannelTypeProperty); } set { SetValue(ChannelTypeProperty, value); } }

        /// <summary>The input page (ChannelType "InChannelType") edits the input channels, the output page the outputs.</summary>
        private bool IsIn { get { return ChannelType == "InChannelType"; } }

        /// <summary>The channel shown: the current pick of the page's side (FrmBase.InChannel / OutChannel).</summary>
        private string CurChan { get { return IsIn ? InChannel : OutChannel; } }

        /// <summary>The bands btnCopy took, for btnPaste; one clipboard for both pages.</summary>
        private static Peq[] copiedEQ;

        /// <summary>
        /// Backing fields of ComputeHPFunction, ComputeLPFunction and ComputeQFunction, set and
        /// read from outside through those properties.
        /// </summary>
        AppControl.MyEqualizer.ComputeHlpFunction _computeHpf;
        AppControl.MyEqualizer.ComputeHlpFunction _computeLpf;
        AppControl.MyEqualizer.ComputeFunction _computeQ;
        /// <summary>
        /// Limits copied into the numeric boxes by GetMaxMinValues. Gain limits are in dB, while
        /// the model keeps gain in hundredths of a dB: a box value of 6 is stored as 600.
        /// </summary>
        float maxGain = 20;
        float maxQ = 20;
        uint maxFc = 20000;
        uint maxHpfFc = 20000;
        uint maxLpfFc = 20000;
        Dictionary<string, float> maxQList = new Dictionary<string, float>();
        float minGain = -20;
        float minQ = 0.1f;
        uint minFc = 20;
        uint minHpfFc = 20;
        uint minLpfFc = 20;
        Dictionary<string, float> minQList = new Dictionary<string, float>();

        /// <summary>
        /// Static, so it is shared by every FrmEQ and keyed by ChannelType: the input page and the
        /// output page each remember whether their tool box is shown. A missing key counts as
        /// visible.
        /// </summary>
        private static Dictionary<string, bool> VisibleMap = new Dictionary<string, bool>();

        /// <summary>
        /// With no ChannelType set, the page edits the output channels.
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty =
          ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(FrmEQ), "OutChannelType");
        public static readonly DependencyProperty ChannelProperty =
            ControlExtend.RegisterProperty("Channel", typeof(string), typeof(FrmEQ), "OutChannel");
        Dictionary<byte, string> _HPFIdNames;
        Dictionary<byte, int> _HPFIdIndex;

        public FrmEQ()
        {
            // InitializeComponent must come first, because SetComboItems and GetMaxMinValues write
            // to named controls it creates.
            InitializeComponent();
            chanList = new Dictionary<string, string>();
            SetComboItems();
            GetMaxMinValues();
            InitiEq();
            // One-shot: a band dragged on the curve is sent 300 ms after its last move.
            updateTimer = new Timer(300);
            updateTimer.AutoReset = false;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
            // UpdateTimer_Elapsed goes through the Dispatcher before it touches the chart.
            updateTimer.Elapsed += UpdateTimer_Elapsed;
        }
        private Dictionary<string, string> chanList;
        /// <summary>
        /// Runs only when the page becomes visible. It restores the tool box state, rebuilds the
        /// channel buttons, redraws from the model and then calls DevEQ.Read for the channel shown.
        /// </summary>
        private void FrmEQ_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
                return;
            bool visible;
            // Example: no entry for this ChannelType gives Visible, an entry of true gives
            // Visible, and false gives Collapsed.
            grdToolBox.Visibility = !VisibleMap.TryGetValue(ChannelType, out visible) || visible ? Visibility.Visible : Visibility.Collapsed;
            ResetChannelButton();
            ResetEQ();
            DevEQ.Read(CurMess, CurChan);
        }
        public event Action<FrmEQ> PopWindow;
        private void MyEq_PeqChanged(object obj)
        {
        }

        DateTime lastUpdHlpTime = DateTime.Now;
        /// <summary>
        /// Called while a pass filter is dragged on the curve. ResetButtonText runs on every move,
        /// so the boxes follow the drag even when no value is sent.
        /// </summary>
        private void Eq_HlpMoved(object sender, EventArgs e)
        {
            ResetButtonText();
            // a pass filter dragged on the curve goes to the device at most every 300 ms
            if ((DateTime.Now - lastUpdHlpTime).TotalMilliseconds < 300)
                return;
            lastUpdHlpTime = DateTime.Now;
            Eq_HlpMouseUp(sender, e);
        }
        /// <summary>
        /// Sends the pass filter the chart has selected: index 0 is the high-pass, 1 the low-pass,
        /// and any other index sends nothing.
        /// </summary>
        private void Eq_HlpMouseUp(object sender, EventArgs e)
        {
            // UpdateHPF and UpdateLPF index HLpList[CurChan] directly and would throw for a
            // channel missing from the chart, so that case returns here.
            if (CurChan == null || !myEq.HLpList.ContainsKey(CurChan))
                return;
            if (myEq.SelectedHlpIndex == 0)
                UpdateHPF(oldHpf, "Fc");
            else if (myEq.SelectedHlpIndex == 1)
                UpdateLPF(oldLpf, "Fc");
        }
        /// <summary>
        /// Mirrors the current band and both pass filters of the shown channel into the controls.
        /// </summary>
        private void ResetButtonText()
        {
            // Setting SelectedIndex and the button states raises the combos' SelectionChanged
            // handlers; with initing true, those handlers return early instead of sending values
            // back. The previous value is restored at the end so that a call made from inside
            // ResetEQ keeps it raised.
            bool wasIniting = initing;
            initing = true;
            string chan = CurChan;
            Peq[] peqs;
            int idx = myEq.CurrEqIndex;
            // The band editor is disabled when the shown channel has no band at CurrEqIndex, for
            // example when a channel has no bands at all.
            GrdFrequency.IsEnabled = chan != null && myEq.PeqList.TryGetValue(chan, out peqs) && idx >= 0 && idx < peqs.Length;
            if (GrdFrequency.IsEnabled)
            {
                Peq p = myEq.PeqList[chan][idx];
                txtFreq.Value = p.Fc;
                txtQ.Value = p.Q;
                // The stored gain is in hundredths of a dB: 600 shows as 6.
                txtGain.Value = p.Gain / 100;
                comEQType.SelectedIndex = p.Type;
                cmbBandNum.SelectedIndex = idx;
                // Bypass 0 means the band is active, so the on/off button shows selected.
                btnOnOff.IsSelected = p.Bypass == 0;
                EqCurIndicator.Text = "EQ" + (idx + 1);
                // The type code is read as an eqtype position: Type 3 shows ALLPASS_1. A code
                // outside 0–14 prints as its number.
                EQName.Text = ((eqtype)p.Type).ToString();
            }
            Hlpf[] hlps;
            if (chan != null && myEq.HLpList.TryGetValue(chan, out hlps))
            {
                // Entry 0 of a channel's pass filters is the high-pass and entry 1 the low-pass,
                // so the code assumes at least two entries.
                txtHPF.Value = hlps[0].Fc;
                comHPF.SelectedIndex = hlps[0].Slope;
                btnHP.IsSelected = hlps[0].Enable != 0;
                // SelectedItem is a string because the slope combos are filled from Enum.GetNames.
                txtHPFType.Text = comHPF.SelectedItem as string;
                txtHPFFreq.Text = hlps[0].Fc + "Hz";
                txtLPF.Value = hlps[1].Fc;
                comLPF.SelectedIndex = hlps[1].Slope;
                btnLP.IsSelected = hlps[1].Enable != 0;
                txtLPFType.Text = comLPF.SelectedItem as string;
                txtLPFFreq.Text = hlps[1].Fc + "Hz";
            }
            initing = wasIniting;
        }
        /// <summary>
        /// Each move restarts the one-shot timer. Example: moves at 0, 100 and 250 ms make a single
        /// send at 550 ms.
        /// </summary>
        private void Eq_PeqMoved(object sender, EventArgs e)
        {
            ResetButtonText();
            updateTimer.Stop();
            updateTimer.Start();
        }

        private void Eq_EqMouseUp(object sender, EventArgs e)
        {
            // Stops a pending timer send so that the release does not send the same band a second
            // time.
            updateTimer.Stop();
            UpdateEQ(CurChan, ChannelType, default(Peq), "", myEq.CurrEqIndex);
        }

        public AppControl.MyEqualizer Eq
        {
            get { return myEq; }
        }

        /// <summary>
        /// Keyed by channel name and rebuilt by ResetChannelButton. cbxChanList holds the
        /// copy-to-channel check boxes that feed linkChans.
        /// </summary>
        Dictionary<string, SelectableButton> btnChanList = new Dictionary<string, SelectableButton>();
        Dictionary<string, CheckBox> cbxChanList = new Dictionary<string, CheckBox>();
        List<EQButton> EQButtonList = new List<EQButton>();        
        Dictionary<string, double> HpfScale = new Dictionary<string, double>();
        Dictionary<string, double> LpfScale = new Dictionary<string, double>();
        /// <summary>
        /// There are 11 brushes. Band button i uses brushList[i % 11], so the 12th band (i = 11)
        /// gets Snow again.
        /// </summary>
        List<SolidColorBrush> brushList = new List<System.Windows.Media.SolidColorBrush>() { Brushes.Snow, Brushes.Crimson, Brushes.Coral, Brushes.DodgerBlue,
                                                                            Brushes.RosyBrown, Brushes.Gold, Brushes.DarkTurquoise, Brushes.DarkCyan,
                                                                            Brushes.DeepSkyBlue, Brushes.OrangeRed, Brushes.Cyan, };
        List<SolidColorBrush> selectedBrushList = new List<SolidColorBrush>();
        /// <summary>
        /// Called only from the constructor. Every further call would add another handler, and each
        /// chart menu change would then be sent once more.
        /// </summary>
        public void InitiEq()
        {
            myEq.EqItemChanged += Eq_EqItemChanged;
        }

        #region eq 类型
        Dictionary<int, string> hlpTypeList = new Dictionary<int, string>();
        Dictionary<string, float> minGList = new Dictionary<string, float>();
        Dictionary<string, float> maxGList = new Dictionary<string, float>();
        Dictionary<int, int> eqTypeList = new Dictionary<int, int>();
        Dictionary<string, bool> visibleMap = new Dictionary<string, bool>();
        /// <summary>
        /// A fixed permutation of the keys 0–6, read through GetHpfTypeValue, which gives 0 for any
        /// key outside it.
        /// </summary>
        Dictionary<int, int> hlpfTypes = new Dictionary<int, int>()
        {
            { 0, 3 },
             { 1, 2 },
             { 2, 0 },
             { 3, 4 },
             { 4, 5 },
             { 5, 6 },
             { 6, 1 }
        };
        Dictionary<int, string> dicEqVal2Name = new Dictionary<int, string>();
        private System.Windows.Media.Color[] colorlist = new System.Windows.Media.Color[]{ System.Windows.Media.Color.FromArgb(255, 240, 0, 0),  
            System.Windows.Media.Color.FromArgb(255, 255, 143, 27),  System.Windows.Media.Color.FromArgb(255, 225, 225, 0),    System.Windows.Media.Color.FromArgb(255,188, 228,20), 
            System.Windows.Media.Color.FromArgb(255, 70, 253, 35), System.Windows.Media.Color.FromArgb(255, 150, 220, 50),       System.Windows.Media.Color.FromArgb(255, 0 , 255, 255),     
             System.Windows.Media.Color.FromArgb(255,0,  200, 255),System.Windows.Media.Color.FromArgb(255,0,  100, 255),      System.Windows.Media.Color.FromArgb(255, 50,  0, 255) };         


        #endregion

        Peq[] oldEQ;
        Hlpf oldHpf;
        Hlpf oldLpf;
        /// <summary>
        /// Names of the ticked copy check boxes. It is emptied whenever ResetChannelButton rebuilds
        /// them, and read by pasteEQ and by UpdateEQBypass when chanLink is set.
        /// </summary>
        private string[] linkChans;
        private Dictionary<string, Stack[]> dicStack;
        private Dictionary<string, Stack[]> dicRelStack;
        #region 页面消息处理
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void ResetEQButtonList()
        {
            stackEQ.Children.Clear();
            EQButtonList.Clear();
            cmbBandNum.Items.Clear();
            int count = CurChan != null && myEq.PeqList.ContainsKey(CurChan) ? myEq.PeqList[CurChan].Length : 0;
            for (int i = 0; i < count; i++)
            {
                EQButton btn = new EQButton();
                btn.Btn.Content = (i + 1).ToString();
                btn.Btn.Tag = i;
                btn.Btn.Foreground = brushList[i % brushList.Count];
                btn.Btn.Click += BtnEQ_Click;
                btn.Txt.Text = "EQ" + (i + 1);
                stackEQ.Children.Add(btn);
                EQButtonList.Add(btn);
                cmbBandNum.Items.Add((i + 1).ToString());
            }
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            if (!IsVisible)
                return;
            ResetChannelButton();
            ResetEQ();
            DevEQ.Read(CurMess, CurChan);
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            // a band or pass filter the device reports (or was sent) lands in the model; the curve shows the model
            if (IsVisible && !initing && CurMess != null && guid == CurMess.GUID && (mess.Mess is ProPeq || mess.Mess is ProHlpf))
                ResetEQ();
        }
        /// <summary>
        /// Both pass-filter boxes accept 20–20000 Hz, like the band frequency box.
        /// </summary>
        private void GetMaxMinValues()
        {
            txtFreq.MinValue = minFc;
            txtFreq.MaxValue = maxFc;
            txtQ.MinValue = minQ;
            txtQ.MaxValue = maxQ;
            txtGain.MinValue = minGain;
            txtGain.MaxValue = maxGain;
            txtHPF.MinValue = minHpfFc;
            txtHPF.MaxValue = maxHpfFc;
            txtLPF.MinValue = minLpfFc;
            txtLPF.MaxValue = maxLpfFc;
        }
        private void SetComboItems()
        {
            // list positions are the type codes: eqtype for a band, the slope (BiquadCoeffCalc.eHLPFType) for a pass filter
            comEQType.ItemsSource = Enum.GetNames(typeof(eqtype));
            // Both pass filters use the same enum, so a slope index means the same thing in comHPF
            // and comLPF.
            comHPF.ItemsSource = Enum.GetNames(typeof(BiquadCoeffCalc.eHLPFType));
            comLPF.ItemsSource = Enum.GetNames(typeof(BiquadCoeffCalc.eHLPFType));
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void BtnEQ_Click(object sender, RoutedEventArgs e)
        {
            // The Tag was set to an int in ResetEQButtonList; this unboxing cast depends on that.
            myEq.CurrEqIndex = (int)((FrameworkElement)sender).Tag;
            ResetButtonText();
            myEq.Invalidate();
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        protected override void OnInChannelChanged()
        {
            if (IsIn && IsVisible)
            {
                ResetButton();
                ResetEQ();
            }
        }
        /// <summary>
        /// Builds one selection button and one copy check box per channel of the device on this
        /// page's side.
        /// </summary>
        public void ResetChannelButton()
        {
            btnChanList.Clear();
            cbxChanList.Clear();
            grdChannel.Children.Clear();
            stackCopyChan.Children.Clear();
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            grdChannel.Children.Add(panel);
            foreach (string chan in DevEQ.Channels(CurMess, IsIn))
            {
                SelectableButton btn = new SelectableButton { Content = chan, Tag = chan };
                btn.Click += SelectableButton_Click;
                panel.Children.Add(btn);
                // The indexer means a repeated channel name keeps only the later button in the
                // map, although both stay in the panel.
                btnChanList[chan] = btn;
                CheckBox cbx = new CheckBox { Content = chan, Tag = chan };
                // Checking and unchecking both go to one handler, which rebuilds linkChans from
                // all boxes.
                cbx.Checked += cbxChan_Checked;
                cbx.Unchecked += cbxChan_Checked;
                stackCopyChan.Children.Add(cbx);
                cbxChanList[chan] = cbx;
            }
            // The check boxes were just recreated unticked, so no channel stays linked.
            linkChans = new string[0];
            // When the shown channel is not among the device's channels, the first key of
            // btnChanList is selected on this page's side. With an empty list nothing is selected.
            if (btnChanList.Count > 0 && (CurChan == null || !btnChanList.ContainsKey(CurChan)))
            {
                string first = btnChanList.Keys.First();
                if (IsIn) SelectInChannel(first); else SelectOutChannel(first);
            }
            ResetButton();
        }

        #endregion
        protected override void OnOutChannelChanged()
        {
            if (!IsIn && IsVisible)
            {
                ResetButton();
                ResetEQ();
            }
        }
        #region 画图标绘制
        private void myEq_RenderSizeChanged()
        {
        }
        private void Eq_EqItemChanged(AppControl.EqItem item)
        {
            // a band changed from the chart's menu goes to the device as a drag does
            UpdateEQ(CurChan, ChannelType, default(Peq), "", myEq.CurrEqIndex);
            ResetButtonText();
        }
        private void ResetButton()
        {
            // Only the button of the shown channel is highlighted.
            foreach (var item in btnChanList)
                item.Value.IsSelected = item.Key == CurChan;
        }
        public AppControl.MyEqualizer.ComputeHlpFunction ComputeHPFunction
        {
            get { return _computeHpf; }
            set { _computeHpf = value; }
        }
        public AppControl.MyEqualizer.ComputeHlpFunction ComputeLPFunction
        {
            get { return _computeLpf; }
            set { _computeLpf = value; }
        }
        public AppControl.MyEqualizer.ComputeFunction ComputeQFunction
        {
            get { return _computeQ; }
            set { _computeQ = value; }
        }
        /// <summary>
        /// The band's own Q, narrowed to float (a band is a struct, never null).
        /// </summary>
        private float ComputeQ(AppControl.MyEqualizer.Peq peq)
        {
            return (float)peq.Q;
        }
        /// <summary>
        /// Any filter gives 3, whatever its settings.
        /// </summary>
        private ushort ComputeHpf(AppControl.MyEqualizer.Hlp peq)
        {
            return 3;
        }
        /// <summary>
        /// Behaves the same as ComputeHpf: 3.
        /// </summary>
        private ushort ComputeLpf(AppControl.MyEqualizer.Hlp peq)
        {
            return 3;
        }
        #endregion
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void ResetEQ()
        {
            DevMess dm = CurMess;
            string chan = CurChan;
            if (dm == null || chan == null)
                return;
            initing = true;
            List<ProPeq> bands = DevEQ.Bands(dm, chan);
            myEq.CurChannel = chan;
            // the chart shows the points of the channel it draws (MyEqualizer reads VisibleList[CurChannel])
            if (!myEq.VisibleList.ContainsKey(chan))
                myEq.VisibleList[chan] = true;
            txtChannel.Text = chan;
            // Example: the chart holds 10 bands for this channel and the device reports 8.
            // InitiPeq(8, 8) and InitiHlp are called, and the band buttons become 1–8 before
            // ShowBands fills the chart.
            if (!myEq.PeqList.ContainsKey(chan) || myEq.PeqList[chan].Length != bands.Count)
            {
                myEq.InitiPeq(bands.Count, bands.Count);
                myEq.InitiHlp();
                ResetEQButtonList();
            }
            DevEQ.ShowBands(dm, chan, myEq);
            ProHlpf hpf = DevEQ.Pass(dm, "HPF", chan);
            ProHlpf lpf = DevEQ.Pass(dm, "LPF", chan);
            if (hpf != null)
                myEq.SetOtherHlp(chan, "Hp", hpf.Fc, hpf.Slope, (byte)(hpf.Enable == 0 ? 1 : 0));
            if (lpf != null)
                myEq.SetOtherHlp(chan, "Lp", lpf.Fc, lpf.Slope, (byte)(lpf.Enable == 0 ? 1 : 0));
            // A channel without a high-pass or low-pass on the device gets that filter's controls
            // disabled.
            btnHP.IsEnabled = txtHPF.IsEnabled = comHPF.IsEnabled = hpf != null;
            btnLP.IsEnabled = txtLPF.IsEnabled = comLPF.IsEnabled = lpf != null;
            // Example: CurrEqIndex 9 with 8 bands falls back to 0. With no bands it is also 0, and
            // ResetButtonText then disables the band editor.
            if (myEq.CurrEqIndex < 0 || myEq.CurrEqIndex >= bands.Count)
                myEq.CurrEqIndex = 0;
            ResetButtonText();
            initing = false;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public void ResetEQLine(string chanType)
        {
            if (chanType == ChannelType)
                ResetEQ();
        }
        #region 编辑输出
        /// <summary>The current band of the shown channel, false when it has none.</summary>
        private bool CurBand(out int idx, out Peq peq)
        {
            idx = myEq.CurrEqIndex;
            peq = default(Peq);
            Peq[] peqs;
            // While initing is raised every edit handler that goes through CurBand does nothing,
            // so controls filled from code are not sent back to the device.
            if (initing || CurChan == null || !myEq.PeqList.TryGetValue(CurChan, out peqs) || idx < 0 || idx >= peqs.Length)
                return false;
            peq = peqs[idx];
            return true;
        }
        private void btnOnOff_Click(object sender, RoutedEventArgs e)
        {
            int idx; Peq p;
            if (!CurBand(out idx, out p))
                return;
            // Flips the band's bypass (0 becomes 1 and 1 becomes 0) in the model, then sends the
            // band.
            myEq.SetEqBypass(idx, (byte)(p.Bypass == 0 ? 1 : 0));
            UpdateEQ(CurChan, ChannelType, p, "Bypass", idx);
            ResetButtonText();
        }
        private void txtGainLostFocus(object sender, RoutedEventArgs e)
        {
            int idx; Peq p;
            // The comparison is in stored hundredths. Example: the box shows 6.5 and the stored
            // gain is 650, so nothing is sent; 7 would store and send 700.
            if (!CurBand(out idx, out p) || p.Gain == (float)txtGain.Value * 100)
                return;
            myEq.SetEqGain(idx, (float)txtGain.Value * 100);
            UpdateEQ(CurChan, ChannelType, p, "Gain", idx);
        }

        private void txtQLostFocus(object sender, RoutedEventArgs e)
        {
            int idx; Peq p;
            // Nothing is sent when the box still holds the band's Q.
            if (!CurBand(out idx, out p) || p.Q == (float)txtQ.Value)
                return;
            myEq.SetEqQ(idx, (float)txtQ.Value);
            UpdateEQ(CurChan, ChannelType, p, "Q", idx);
        }

        private void txtFreqLostFocus(object sender, RoutedEventArgs e)
        {
            int idx; Peq p;
            // The box value is truncated to a whole Hz for the comparison: 1000.7 against a stored
            // 1000 counts as unchanged and sends nothing.
            if (!CurBand(out idx, out p) || p.Fc == (uint)txtFreq.Value)
                return;
            myEq.SetEqFc(idx, (float)txtFreq.Value);
            UpdateEQ(CurChan, ChannelType, p, "Fc", idx);
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void txtKeyDown(object sender, KeyEventArgs e)
        {
            // Enter ends the edit: the box loses focus and its LostFocus handler sends the value
            if (e.Key != Key.Enter)
                return;
            Keyboard.ClearFocus();
            // Handled keeps the Enter key from reaching other handlers.
            e.Handled = true;
        }
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the phase curve and keeps the button's state in step with the chart.
            myEq.ShowPhase = !myEq.ShowPhase;
            btnPhase.IsSelected = myEq.ShowPhase;
            myEq.Invalidate();
        }
        private void btnPresent_Click(object sender, RoutedEventArgs e)
        {
            // the presets of the current channel; a preset saved or used redraws the page from the model
            if (CurChan == null)
                return;
            // The dialog is modal. The page redraws from the model each time it raises
            // LoadPresent.
            var frm = new SubForm.FrmEQPresent(CurChan) { Owner = Window.GetWindow(this) };
            frm.LoadPresent += (s, a) => ResetEQ();
            frm.ShowDialog();
        }
        private void btnView_Click(object sender, RoutedEventArgs e)
        {
            // shows the curves of every channel or the current one only
            btnView.IsSelected = !btnView.IsSelected;
            myEq.SetAllVisible(btnView.IsSelected);
        }
        /// <summary>
        /// Peq is a struct, so the cloned array holds copies of the bands that later edits on the
        /// chart do not change. The field is static, so the input page can paste what the output
        /// page copied and the reverse.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            Peq[] peqs;
            if (CurChan == null || !myEq.PeqList.TryGetValue(CurChan, out peqs))
                return;
            copiedEQ = (Peq[])peqs.Clone();
            btnPaste.IsEnabled = true;
        }
        /// <summary>Writes the copied bands to the current channel and the channels ticked in EQAchievecopy_AllChannelsCanvas.</summary>
        private bool pasteEQ()
        {
            if (copiedEQ == null || CurChan == null)
                return false;
            bool sent = false;
            // The current channel comes first, then the linked ones. Distinct keeps a ticked
            // current channel from being written twice.
            foreach (string chan in new[] { CurChan }.Concat(linkChans ?? new string[0]).Distinct())
            {
                // Example: 10 copied bands pasted to a channel with 8 band rows writes bands 0–7
                // only.
                int count = Math.Min(copiedEQ.Length, DevEQ.BandRows(CurMess, chan).Count);
                for (int i = 0; i < count; i++)
                    sent |= DevEQ.SetBand(CurMess, chan, i, copiedEQ[i]);
            }
            return sent;
        }
        private void btnPaste_Click(object sender, RoutedEventArgs e)
        {
            if (pasteEQ())
                ResetEQ();
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // every band of the channel back to 0 dB and on: a flat curve
            Peq[] peqs;
            if (CurChan == null || !myEq.PeqList.TryGetValue(CurChan, out peqs))
                return;
            for (int i = 0; i < peqs.Length; i++)
            {
                Peq p = peqs[i];
                // Keeps each band's type, frequency and Q, and sends every band separately.
                myEq.SetEq(i, p.Type, p.Fc, 0, p.Q, 0);
                UpdateEQ(CurChan, ChannelType, p, "Gain", i);
            }
            ResetButtonText();
        }

        public void Refresh_HLpf_DataContext()
        {
        }
        /// <summary>
        /// The whole-channel bypass applies to the shown channel only (chanLink false), then the
        /// page redraws.
        /// </summary>
        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
            btnBypass.IsSelected = !btnBypass.IsSelected;
            UpdateEQBypass(CurChan, ChannelType, (byte)(btnBypass.IsSelected ? 1 : 0));
        }
        private void btnHP_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the high-pass on or off with its frequency and slope unchanged; btnLP_Click
            // does the same for the low-pass.
            SetPass(0, null, null, true);
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void btnLP_Click(object sender, RoutedEventArgs e)
        {
            SetPass(1, null, null, true);
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void txtHPFLostFocus(object sender, RoutedEventArgs e)
        {
            // The box value is truncated to a whole Hz.
            SetPass(0, (ushort)txtHPF.Value, null, false);
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void txtLPFLostFocus(object sender, RoutedEventArgs e)
        {
            SetPass(1, (ushort)txtLPF.Value, null, false);
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void txtLPF_GotFocus(object sender, RoutedEventArgs e)
        {
            FilterCurIndicator.Text = lblLPF.Text;
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void txtHPF_GotFocus(object sender, RoutedEventArgs e)
        {
            FilterCurIndicator.Text = lblHPF.Text;
        }

        private void txtGain_GotFocus(object sender, RoutedEventArgs e)
        {
            txtGain.SelectAll();
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void comLPF_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 while the combo has no selection, and that case is skipped.
            if (comLPF.SelectedIndex >= 0)
                SetPass(1, null, (byte)comLPF.SelectedIndex, false);
        }
        private void comHPF_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comHPF.SelectedIndex >= 0)
                SetPass(0, null, (byte)comHPF.SelectedIndex, false);
        }
        /// <summary>Changes the high-pass (0) or low-pass (1) of the current channel: its frequency, its slope or its on/off.</summary>
        private void SetPass(int which, ushort? fc, byte? slope, bool toggle)
        {
            Hlpf[] hlps;
            if (initing || CurChan == null || !myEq.HLpList.TryGetValue(CurChan, out hlps))
                return;
            Hlpf h = hlps[which];
            // A null frequency or slope keeps the stored one. Example: the box holds 1000, the
            // stored Fc is 1000 and toggle is false, so nothing changes and nothing is sent.
            if ((fc ?? h.Fc) == h.Fc && (slope ?? h.Slope) == h.Slope && !toggle)
                return;
            // toggle flips the enable flag; otherwise the stored flag is kept.
            byte enable = toggle ? (byte)(h.Enable == 0 ? 1 : 0) : h.Enable;
            myEq.SetOtherHlp(CurChan, which == 0 ? "Hp" : "Lp", fc ?? h.Fc, slope ?? h.Slope, (byte)(enable == 0 ? 1 : 0));
            // UpdateHPF and UpdateLPF read the filter back from the model, so the values just
            // written by SetOtherHlp are the ones sent.
            if (which == 0)
                UpdateHPF(h, "Fc");
            else
                UpdateLPF(h, "Fc");
            ResetButtonText();
        }
        private void ResetCurChanEQItemLockParam()
        {
        }
        private void ResetEQItemLockParam(int eqItemIndex, int val, string name)
        {
        }
        private void comEQType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int idx; Peq p;
            // The combo's index is the band's type code, so selecting the type it already has
            // sends nothing.
            if (!CurBand(out idx, out p) || comEQType.SelectedIndex < 0 || comEQType.SelectedIndex == p.Type)
                return;
            myEq.SetEqType(idx, (byte)comEQType.SelectedIndex);
            UpdateEQ(CurChan, ChannelType, p, "Type", idx);
            ResetButtonText();
        }

        private void comQ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            float q;
            // An entry that does not parse as a float is ignored. A valid one is written to the Q
            // box and then goes through the same path as leaving that box.
            if (comQ.SelectedItem == null || !float.TryParse(comQ.SelectedItem.ToString(), out q))
                return;
            txtQ.Value = q;
            txtQLostFocus(sender, e);
        }

        #endregion
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public void UpdateEQBypass(string channel, string chantype, Peq[] oldvals, byte val, bool chanLink, bool resetEQLine = true)
        {
            DevEQ.SetBypass(CurMess, channel, val);
            if (chanLink)
                foreach (string chan in linkChans ?? new string[0])
                    DevEQ.SetBypass(CurMess, chan, val);
            if (resetEQLine)
                ResetEQLine(chantype);
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public void UpdateEQBypass(string channel, string chantype, byte val)
        {
            UpdateEQBypass(channel, chantype, null, val, false);
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public void UpdateTotalEQBypass(string chantype, byte val, bool chanLink)
        {
            // Covers every channel on the side that chantype names, then redraws a single time.
            foreach (string chan in DevEQ.Channels(CurMess, chantype == "InChannelType"))
                UpdateEQBypass(chan, chantype, null, val, chanLink, false);
            ResetEQLine(chantype);
        }
        [SuppressMessage("Microsoft.Design", "CA1062: Validate arguments of public methods.")]
        public void UpdateTotalEQBypass(string chantype, byte val)
        {
            UpdateTotalEQBypass(chantype, val, false);
        }

        Timer updateTimer;
        bool initing = false;

        public Dictionary<string, double[]> MagList;
        public Dictionary<string, double[]> PhaList;

        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // CurChan and CurrEqIndex are read when the action runs on the UI thread, so the band
            // current at send time is the one sent.
            Dispatcher.BeginInvoke(new Action(() => UpdateEQ(CurChan, ChannelType, default(Peq), "", myEq.CurrEqIndex)));
        }
        private void GetLinkInfo(string channel, string chantype, string moudle, string para)
        {
        }
        /// <summary>
        /// Sends the band at idx as it now stands in the chart's model for that channel. An unknown
        /// channel or an index out of range sends nothing.
        /// </summary>
        private void UpdateEQ(string channel, string chantype, Peq old, string param, int idx, bool chanLink = true)
        {
            Peq[] peqs;
            if (channel == null || !myEq.PeqList.TryGetValue(channel, out peqs) || idx < 0 || idx >= peqs.Length)
                return;
            DevEQ.SetBand(CurMess, channel, idx, peqs[idx]);
        }

        private void UpdateHPF(Hlpf old, string param)
        {
            // Needs CurChan to be in HLpList; Eq_HlpMouseUp and SetPass check this before calling.
            // All of the high-pass entry's fields are sent.
            Hlpf h = myEq.HLpList[CurChan][0];
            DevEQ.SetPass(CurMess, "HPF", CurChan, h.Fc, h.Type, h.Slope, h.Enable);
        }
        [SuppressMessage("Microsoft.Design", "CA1062: Validate arguments of public methods.")]
        internal void UpdateEQ(bool visible, bool phase, int curIdx)
        {
            myEq.SetAllVisible(visible);
            myEq.ShowPhase = phase;
            myEq.CurrEqIndex = curIdx;
            ResetButtonText();
        }

        private void UpdateLPF(Hlpf old, string param)
        {
            Hlpf h = myEq.HLpList[CurChan][1];
            DevEQ.SetPass(CurMess, "LPF", CurChan, h.Fc, h.Type, h.Slope, h.Enable);
        }


        #region Number Keyboard
        /// <summary>
        /// Each numeric box sends its keys to txtKeyDown, so Enter ends the edit in all five boxes.
        /// </summary>
        private void txtFreq_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            txtKeyDown(sender, e);
        }

        private void txtQ_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            txtKeyDown(sender, e);
        }

        private void txtGain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            txtKeyDown(sender, e);
        }

        private void txtHPF_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            txtKeyDown(sender, e);
        }

        private void txtLPF_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            txtKeyDown(sender, e);
        }
        #endregion


        #region 工具栏按键
        private void btnHidden_Click(object sender, RoutedEventArgs e)
        {
            bool visible = grdToolBox.Visibility != Visibility.Visible;
            grdToolBox.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            // Stored per ChannelType in the shared map, so FrmEQ_IsVisibleChanged restores the
            // state when the page is shown again, and any other FrmEQ with the same ChannelType
            // uses it too.
            VisibleMap[ChannelType] = visible;
        }

        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
            // The Tag holds the channel name set in ResetChannelButton. The channel is selected on
            // this page's side, and then DevEQ.Read is called for it.
            string chan = ((FrameworkElement)sender).Tag as string;
            if (chan == null)
                return;
            if (IsIn) SelectInChannel(chan); else SelectOutChannel(chan);
            DevEQ.Read(CurMess, chan);
        }

        private void SelectableButton_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
        }
        #endregion


        private void cbxChan_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so only a definite tick counts; an indeterminate box
            // is not linked.
            linkChans = cbxChanList.Where(c => c.Value.IsChecked == true).Select(c => c.Key).ToArray();
        }

        /// <summary>Redraws the curve (MainWindow.UpdateEQ).</summary>
        public void UpEQRender()
        {
            myEq.Invalidate();
        }

        /// <summary>The band picked in cmbBandNum becomes the current one.</summary>
        private void cmbBandNum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ResetButtonText sets SelectedIndex while initing is raised, and this guard keeps
            // that from counting as a pick.
            if (initing || cmbBandNum.SelectedIndex < 0)
                return;
            myEq.CurrEqIndex = cmbBandNum.SelectedIndex;
            ResetButtonText();
            myEq.Invalidate();
        }

        public void MyEQ_DrawCurve(string chan)
        {
            // Redraws only when the named channel is the one shown.
            if (chan == CurChan)
                ResetEQ();
        }

        // EQ 算法
        #region Eq Algorithm
        private void ResetEQAndHLP(ref BiquadCoeffCalc.tHlpfParam[] hlps, ref BiquadCoeffCalc.tEqParam[] peqlist, string chan)
        {
        }

        /// <summary>
        /// Gives 0 for a type that is not a key of myDict.
        /// </summary>
        private int GetHpfTypeValue(Dictionary<int, int> myDict, int type)
        {
            int value;
            return myDict.TryGetValue(type, out value) ? value : 0;
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and throws for a name that is not in eqHLPFType. It also
        /// accepts a numeric string.
        /// </summary>
        public static BiquadCoeffCalc.eHLPFType MapStringToEnum(string input)
        {
            return (BiquadCoeffCalc.eHLPFType)Enum.Parse(typeof(BiquadCoeffCalc.eHLPFType), input);
        }
        #endregion

        /// <summary>
        /// The order gives the band type codes 0–14. comEQType lists these names by position, and
        /// ResetButtonText casts a band's Type to this enum.
        /// </summary>
        enum eqtype
        {
            PEQ,
            LSLV,
            HSLV,
            ALLPASS_1,
            ALLPASS_2,
            PHASE,
            LOW_PASS_ELLIPTIC2,
            HIGH_PASS_ELLIPTIC2,
            LOW_PASS1,
            HIGH_PASS1,
            LOW_PASS2,
            HIGH_PASS2,
            BAND_PASS,
            BAND_STOP,
            NOTCH
        }
    }
#pragma warning restore 1591
}
