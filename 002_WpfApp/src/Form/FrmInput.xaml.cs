/*
 * Code-behind for a WPF page that shows and edits six audio input channels, "CH1" to "CH6", each
 * with a gain strip, a sensitivity box and a source box. Values are read from the device model
 * DM.CurMp and written back through DM.SetAsylumValue or DM.SetParamValue. Device callbacks
 * (OnDeviceChanged, OnDMChanged), a channel switch (OnInChannelChanged) and showing the page all
 * lead to ResetGain, ResetButton, ResetSlider and ResetcomSens, which redraw only the current
 * channel. Mic, Line and Dante clicks call PowerChange, which reads the relays back and starts a
 * one-shot timer that refreshes the page through the dispatcher when it fires. Timer and
 * BackgroundWorker callbacks run off the UI thread and reach controls only through Dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using WpfApp.Control;
using DevOperate;
using AppControl;
using MyComboBox = WpfApp.Control.MyComboBox;
using System.Windows.Media;
using System.Timers;
using AppHelper;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Threading;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmInput.xaml 的互動邏輯
    /// </summary>

    public partial class FrmInput : FrmBase
    {
        private string _fixval;
        /// <summary>
        /// Scratch counters for btnDante_Click; both are set back to 0 at the end of each click, so
        /// every click counts from zero.
        /// </summary>
        private int danteNum;
        private int aesNum;
        private int dsNum;

        /// <summary>
        /// Each property below returns the XAML field of the same name with a leading underscore;
        /// the public ones let other code reach the 48 V box, two labels and the six gain strips.
        /// </summary>
        public MyComboBox com48V
        {
            get { return _com48V; }
        }
        public TextBlock txtSource
        {
            get { return _txtSource; }
        }
        public TextBlock txtSensLv
        {
            get { return _txtSensLv; }
        }
        public MyChannelControl gain0
        {
            get { return _gain0; }
        }

        public MyChannelControl gain1
        {
            get { return _gain1; }
        }

        public MyChannelControl gain2
        {
            get { return _gain2; }
        }

        public MyChannelControl gain3
        {
            get { return _gain3; }
        }

        public MyChannelControl gain4
        {
            get { return _gain4; }
        }

        public MyChannelControl gain5
        {
            get { return _gain5; }
        }
        private MyComboBox comSrc
        {
            get { return _comSrc; }
        }
        private ListBox lstSensitivityLevel
        {
            get { return _lstSensitivityLevel; }
        }
        private Grid grd
        {
            get { return _grd; }
        }

        private Grid grdChannel
        {
            get { return _grdChannel; }
        }

        private Grid grdNPA
        { 
            get { return _grdNPA; } 
        }

        private Grid grdPower
        {
            get { return _grdPower; }
        }
        private Grid grdMain
        {
            get { return _grdMain; }
        }

        private Grid grdChanIco
        {
            get { return _grdChanIco; }
        }
        private Rectangle reLineChan
        {
            get { return _reLineChan; }
        }
        private Rectangle reLineIco1
        {
            get { return _reLineIco1; }
        }
        private Rectangle reLineIco2
        {
            get { return _reLineIco2; }
        }

        private MyGrid myGrid
        {
            get { return _myGrid; }
        }

        private SelectableButton btnAES
        {
            get { return _btnAES; }
        }
        private SelectableButton btn48V
        {
            get { return _btn48V; }
        }
        private SelectableButton btnMic
        {
            get { return _btnMic; }
        }
        private SelectableButton btnLine
        {
            get { return _btnLine; }
        }
        private SelectableButton btnDante
        {
            get { return _btnDante; }
        }
        private SelectableButton btnMute
        {
            get { return _btnMute; }
        }
        private SelectableButton btnPhase
        {
            get { return _btnPhase; }
        }
        private SelectableButton btnTest
        {
            get { return _btnTest; }
        }

        private SelectableButton btnSDC
        {
            get { return _btnSDC; }
        }

        private TextBlock txtChan0
        {
            get { return _txtChan0; }
        }

        private TextBlock txtChan1
        {
            get { return _txtChan1; }
        }

        private TextBlock txtChan2
        {
            get { return _txtChan2; }
        }

        private TextBlock txtChan3
        {
            get { return _txtChan3; }
        }

        private TextBlock txtChan4
        {
            get { return _txtChan4; }
        }

        private TextBlock txtChan5
        {
            get { return _txtChan5; }
        }
        private TextBlock txtTest
        {
            get { return _txtTest; }
        }

        private TextBlock txtGain
        {
            get { return _txtGain; }
        }

        private TextBlock txt48V
        {
            get { return _txt48V; }
        }

        private TextBlock txtDigital
        {
            get { return _txtDigital; }
        }

        private TextBlock txtAnalog
        {
            get { return _txtAnalog; }
        }
        private MyComboBox cboSensitivityLevel
        {
            get { return _cboSensitivityLevel; }
        }

        private MyComboBox comSource0
        {
            get { return _comSource0; }
        }

        private MyComboBox comSource1
        {
            get { return _comSource1; }
        }

        private MyComboBox comSource2
        {
            get { return _comSource2; }
        }

        private MyComboBox comSource3
        {
            get { return _comSource3; }
        }

        private MyComboBox comSource4
        {
            get { return _comSource4; }
        }

        private MyComboBox comSource5
        {
            get { return _comSource5; }
        }

        private MyComboBox comSens0
        {
            get { return _comSens0; }
        }

        private MyComboBox comSens1
        {
            get { return _comSens1; }
        }

        private MyComboBox comSens2
        {
            get { return _comSens2; }
        }

        private MyComboBox comSens3
        {
            get { return _comSens3; }
        }

        private MyComboBox comSens4
        {
            get { return _comSens4; }
        }

        private MyComboBox comSens5
        {
            get { return _comSens5; }
        }
        /// <summary>
        /// Item list for the sensitivity list box and the shared mode-3 sensitivity box;
        /// showSS15Controls and lstSensitivityLevel_SelectionChanged bind both to it.
        /// </summary>
        public static string[] SensitivityLevelList { get; private set; }
        public static Dictionary<uint, string> InputSourceNames = new Dictionary<uint, string>();
        public static Dictionary<string, Dictionary<uint, string>> ChanInputSourceNames = new Dictionary<string, Dictionary<uint, string>>();
        public static Dictionary<uint, string> NoiseNames = new Dictionary<uint, string>();
        public static List<string> DanteChannel = new List<string>();
        public static List<string> NotAnalogChannel = new List<string>();
        public static List<uint> _48VMap = new List<uint>();
        public static uint AutoPri = 5;
        public static Dictionary<int, string> InModeMap = new Dictionary<int, string>();
        public static Dictionary<string, int> digitalMap = new Dictionary<string, int>();

        /// <summary>
        /// Created anew on each channel switch to read the channel's 48 V state in the background;
        /// btn48V_Click and the next switch cancel the running one.
        /// </summary>
        BackgroundWorker bw48V;
        BackgroundWorker bwSensitivityLevel;
        private bool reseting = false;
        /// <summary>
        /// Holds the timer from the latest PowerChange; UpdateTimer_Elapsed skips its work while
        /// this timer is still enabled.
        /// </summary>
        System.Timers.Timer timeChangePower;
        /// <summary>
        /// Static, so every page instance shares it; PowerChange sets it, and so does the timer
        /// when it fires.
        /// </summary>
        public static bool changePower = false;
        private int beforeMuteDelay;
        private int restoreStatusDelay;
        private int open48VDelay;
        private int setSenseMuteDelay;
        private int setSenseRestoreDelay;
        /// <summary>
        /// One-shot flag for ResetcomSens: while it is true, the next call clears it and returns
        /// without touching any control.
        /// </summary>
        private bool isreset;
        private string[] linkChans;
        private Dictionary<string, Stack> dicStack;
        private Dictionary<string, Stack> dicRelStack;
        private System.Timers.Timer updateTimer;
        internal FrmInput frmBase;
        /// <summary>
        /// Filled in the constructor with the keys "CH1" to "CH6". OnInChannelChanged uses it to
        /// show only the current strip. ResetcomSens and SetSenseLevel index SensControlMap
        /// directly, so a channel key outside these six throws KeyNotFoundException.
        /// </summary>
        public Dictionary<string, MyChannelControl> GainControlMap
        {
            get;
        } = new Dictionary<string, MyChannelControl>();
        public Dictionary<string, MyComboBox> SensControlMap
        {
            get;
        } = new Dictionary<string, MyComboBox>();
        public Dictionary<string, MyComboBox> SourceControlMap
        {
            get;
        } = new Dictionary<string, MyComboBox>();

        /// <summary>The page's current input channel: the strips pick it by number (FrmBase.InChannel), the page's maps key it "CH" + number.</summary>
        private string inChannel => "CH" + InChannel;

        /// <summary>The tabs MainWindow switches between (gain, delay, FIR).</summary>
        public ContentRegulator contentRegulator = new ContentRegulator();

        /// <summary>MainWindow shows a page of the content: "Gain", "Delay" or "FIR".</summary>
        public void MoveToFrm(string frm)
        {
            contentRegulator.Select(frm);
        }

        /// <summary>MainWindow calls it before showing a page other than delay and FIR: the tabs lose the lined-up offsets.</summary>
        public void ResetDrg()
        {
            contentRegulator.externalRegGainWidth = 0;
            contentRegulator.externalRegDelayWidth = 0;
        }

        /// <summary>
        /// InitializeComponent must run first, because the loop reads the XAML-created controls
        /// through the properties above.
        /// </summary>
        public FrmInput()
        {
            InitializeComponent();

            // Index i maps to key "CH" + (i + 1), so gain0, comSens0 and comSource0 serve "CH1"
            // and gain5 serves "CH6".
            var gains = new[] { gain0, gain1, gain2, gain3, gain4, gain5 };
            var sens = new[] { comSens0, comSens1, comSens2, comSens3, comSens4, comSens5 };
            var sources = new[] { comSource0, comSource1, comSource2, comSource3, comSource4, comSource5 };
            for (int i = 0; i < gains.Length; i++)
            {
                var chn = "CH" + (i + 1);
                GainControlMap[chn] = gains[i];
                SensControlMap[chn] = sens[i];
                SourceControlMap[chn] = sources[i];
            }

            // Each time the page becomes visible it is redrawn from the device model; see
            // FrmInput_IsVisibleChanged.
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(FrmInput_IsVisibleChanged);
        }

        /// <summary>A shown page shows the current channel's gain, buttons and slider as the device model holds them.</summary>
        private void FrmInput_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
                return;
            // ResetGain and ResetSlider move the slider, which raises gain_SliderValueChanged; the
            // flag makes SliderValueChanged send nothing while device values are only being shown.
            isPageLoad = true;
            ResetGain(new[] { inChannel });
            ResetButton();
            ResetSlider(new[] { inChannel });
            isPageLoad = false;
        }
        /// <summary>
        /// Picks the strip for each channel through the switch; a key other than "CH1" to "CH6"
        /// falls back to gain0. A channel that is missing from InModeMap is skipped entirely.
        /// Unlike ResetSlider, the stored volume is applied here without a range check.
        /// </summary>
        public void ResetGain(string[] channels)
        {
            foreach (var chn in channels)
            {
                var ctr = gain0;
                switch (chn)
                {
                    case "CH1":
                        ctr = gain0;
                        break;
                    case "CH2":
                        ctr = gain1;
                        break;
                    case "CH3":
                        ctr = gain2;
                        break;
                    case "CH4":
                        ctr = gain3;
                        break;
                    case "CH5":
                        ctr = gain4;
                        break;
                    case "CH6":
                        ctr = gain5;
                        break;
                }
                // Input modes 2 and 3 get a 70 dB ceiling and every other mode gets 60;
                // SetGainRange then replaces both bounds when the product has a GAIN row. Example:
                // CH3 in mode 2 with no GAIN row gives gain2 a maximum of 70.
                if (DM.CurMp.InModeMap.ContainsKey(chn))
                {
                    if (DM.CurMp.InModeMap[chn].SValue == 3 || DM.CurMp.InModeMap[chn].SValue == 2)
                    {
                        ctr.SliderMaximum = 70;
                    }
                    else
                    {
                        ctr.SliderMaximum = 60;
                    }
                    SetGainRange(ctr);
                    if (DM.CurMp.InVolMap.ContainsKey(chn))
                    {
                        ctr.SliderValue = DM.CurMp.InVolMap[chn].SValue;
                    }

                }
            }
        }
        /// <summary>
        /// Dante and AES show selected when any channel, not only the current one, is in input mode
        /// 1 or digital mode 2. Button availability depends only on the current channel.
        /// </summary>
        public void ResetButton()
        {
            var isDante = false;
            var isAES = false;
            // Both searches stop at the first match; an empty map leaves its button unselected.
            foreach (var kvp in DM.CurMp.InModeMap)
            {
                if (kvp.Value.SValue == 1)
                {
                    isDante = true;
                    break;
                }
            }
            foreach (var kvp in DM.CurMp.DigitalMap)
            {
                if (kvp.Value.SValue == 2)
                {
                    isAES = true;
                    break;
                }
            }
            btnDante.IsSelected = isDante;
            btnAES.IsSelected = isAES;

            // SDC is disabled only on CH2, Dante only on CH5, and AES is enabled only on CH1 to
            // CH3. Example: on CH2, SDC is off while Dante and AES stay available.
            SetBtnEnabled(btnSDC, inChannel != "CH2");
            SetBtnEnabled(btnDante, inChannel != "CH5");

            var canAES = inChannel == "CH1" || inChannel == "CH2" || inChannel == "CH3";
            SetBtnEnabled(btnAES, canAES);

            ResetSwitchStatus();
        }
        /// <summary>
        /// Does nothing when the channel has no stored sensitivity or the box already shows it.
        /// Otherwise it selects the first ComboBoxItem whose Tag, read as int, equals the stored
        /// level; when no item matches, the selection is left as it is.
        /// </summary>
        public void FindComboItem(string chan, MyComboBox com)
        {
            if (DM.CurMp.InDigiSensitivityMap.ContainsKey(chan))
            {
                if (com.SelectedValue == null || (int)com.SelectedValue != DM.CurMp.InDigiSensitivityMap[chan].SValue)
                {
                    foreach (var item in com.Items)
                    {
                        ComboBoxItem fi = item as ComboBoxItem;
                        if (fi != null)
                        {
                            if ((int)fi.Tag == DM.CurMp.InDigiSensitivityMap[chan].SValue)
                            {
                                com.SelectedItem = item;
                                break;
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// The else-if chain handles one item per message, checked in this order: sensitivity,
        /// name, input mode, volume. A message carrying both a name and a volume therefore
        /// refreshes the slider only once.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            if (SecItemChange(mess, DevItemNames.IN_SENSITIVITY))
            {
                ResetcomSens();
            }
            else
            if (SecItemChange(mess, DevItemNames.IN_NAME))
            {
                ResetSlider(new[] { inChannel });
            }
            else if (SecItemChange(mess, DevItemNames.IN_INPUT_MODE))
            {
                ResetButton();
            }
            else if (SecItemChange(mess, DevItemNames.IN_VOLUME))
            {
                ResetSlider(new[] { inChannel });
            }
        }

        /// <summary>
        /// In input mode 3 the shared cboSensitivityLevel replaces the six per-channel boxes. In
        /// every other mode, the current channel's own box shows the stored level.
        /// </summary>
        public void ResetcomSens()
        {
            // Consumes the one-shot skip before anything else, so that call changes no control.
            if (isreset)
            {
                isreset = false;
                return;
            }
            SensControlMap[inChannel].Visibility = Visibility.Visible;
            // The channel's box was just made visible, but mode 3 hides all six boxes again, so in
            // that mode only the shared box remains visible.
            if (DM.CurMp.InModeMap.ContainsKey(inChannel) && DM.CurMp.InModeMap[inChannel].SValue == 3)
            {
                showSS15Controls();

                txtSensLv.Visibility = Visibility.Hidden;
                comSens0.Visibility = Visibility.Hidden;
                comSens1.Visibility = Visibility.Hidden;
                comSens2.Visibility = Visibility.Hidden;
                comSens3.Visibility = Visibility.Hidden;
                comSens4.Visibility = Visibility.Hidden;
                comSens5.Visibility = Visibility.Hidden;

                // InDigiSensitivityMap is indexed here without ContainsKey, so a mode-3 channel
                // must already have a stored level.
                if (cboSensitivityLevel.SelectedIndex != DM.CurMp.InDigiSensitivityMap[inChannel].SValue)
                {
                    cboSensitivityLevel.SelectedIndex = (int)DM.CurMp.InDigiSensitivityMap[inChannel].SValue;
                }
            }
            else
            {
                txtSens.FontSize = 17;
                txtSensLv.Visibility = Visibility.Visible;
                cboSensitivityLevel.Visibility = Visibility.Hidden;
                if (DM.CurMp.InDigiSensitivityMap.ContainsKey(inChannel))
                {
                    SensControlMap[inChannel].SelectedIndex = (int)DM.CurMp.InDigiSensitivityMap[inChannel].SValue;
                }
            }
        }

        /// <summary>
        /// Reacts only to the item names in the message. The sliders are not touched here, unlike
        /// in OnDeviceChanged.
        /// </summary>
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            var secParaChange = new List<string>();
            if (mess != null && mess.para != null)
            {
                // Only the first seven parameters are collected; names beyond index 6 are ignored
                // by the checks below.
                if (mess.para.Count > 0) { secParaChange.Add(mess.para[0].Name); }
                if (mess.para.Count > 1) { secParaChange.Add(mess.para[1].Name); }
                if (mess.para.Count > 2) { secParaChange.Add(mess.para[2].Name); }
                if (mess.para.Count > 3) { secParaChange.Add(mess.para[3].Name); }
                if (mess.para.Count > 4) { secParaChange.Add(mess.para[4].Name); }
                if (mess.para.Count > 5) { secParaChange.Add(mess.para[5].Name); }
                if (mess.para.Count > 6) { secParaChange.Add(mess.para[6].Name); }
            }

            // The test switch mirrors whether the device model reports the output test as running.
            if (secParaChange.Contains(DevItemNames.OUT_OUTPUT_TEST_STATUS))
            {
                btnTest.IsSelected = (DM.CurMp.OutputTestStatus == EProTestStatus.Running);
            }
            // A power change or a 48 V change reloads the channel's phantom power into the model
            // before the 48 V switch is redrawn from inVolType.
            if (secParaChange.Contains(DevItemNames.SYS_POWER) || (secParaChange.Contains(DevItemNames.IN_48V)))
            {
                DM.LoadPhantom(inChannel);
                btn48V.IsSelected = (DM.CurMp.inVolType == 1);
            }
            // The channel's sensitivity box shows the level the device model now holds; the page's map takes it first,
            // so the box's SelectionChanged sends nothing back.
            double? level = DM.GetValue(inChannel, EDMControlProp.DCP_IN_DIGISENSITIVE);
            if (secParaChange.Contains(DevItemNames.IN_SENSITIVITY) && level != null && SensControlMap.ContainsKey(inChannel))
            {
                DM.CurMp.InDigiSensitivityMap[inChannel] = new MpValue { SValue = level.Value };
                SetSenseLevel(inChannel, (int)level.Value);
            }
        }
        /// <summary>
        /// Used for input mode 3: the shared box gets the smaller font (16 versus 17), becomes
        /// visible, and the list box is filled with SensitivityLevelList.
        /// </summary>
        private void showSS15Controls()
        {
            txtSens.FontSize = 16;
            cboSensitivityLevel.Visibility = Visibility.Visible;

            lstSensitivityLevel.ItemsSource = FrmInput.SensitivityLevelList;
        }
        private void CreateComboBoxItem(MyComboBox com, string tag, string content)
        {
            ComboBoxItem cbi = new ComboBoxItem();
            cbi.Tag = tag;
            cbi.Content = content;
            com.Items.Add(cbi);
        }
        /// <summary>
        /// Clears the previous channel's view, shows the new channel's strip and boxes, redraws
        /// them from the device model, and then starts a fresh background read of 48 V.
        /// </summary>
        protected override void OnInChannelChanged()
        {
            // Asks the worker still reading the previous channel's 48 V to stop before a new one
            // is created below.
            if (bw48V != null)
            {
                bw48V.CancelAsync();
            }
            _reLineChan.Visibility = Visibility.Hidden;
            _reLineIco1.Visibility = Visibility.Hidden;
            _reLineIco2.Visibility = Visibility.Hidden;
            _txtSensLv.Visibility = Visibility.Hidden;
            _comSource0.Visibility = Visibility.Hidden;
            _comSource1.Visibility = Visibility.Hidden;
            _comSource2.Visibility = Visibility.Hidden;
            _comSource3.Visibility = Visibility.Hidden;
            _comSource4.Visibility = Visibility.Hidden;
            _comSource5.Visibility = Visibility.Hidden;
            _comSens0.Visibility = Visibility.Hidden;
            _comSens1.Visibility = Visibility.Hidden;
            _comSens2.Visibility = Visibility.Hidden;
            _comSens3.Visibility = Visibility.Hidden;
            _comSens4.Visibility = Visibility.Hidden;
            _comSens5.Visibility = Visibility.Hidden;
            _cboSensitivityLevel.Visibility = Visibility.Hidden;
            txtSens.FontSize = 17;

            // Only the current channel's strip stays visible; reLineChan and reLineIco1 copy its
            // grid row, column and row span so they line up with it.
            foreach (var gc in this.GainControlMap)
            {
                if (gc.Key == inChannel)
                {
                    gc.Value.Visibility = Visibility.Visible;
                    // The rectangles take their span and position from the strip's attached Grid
                    // properties.
                    reLineChan.SetValue(Grid.RowSpanProperty, gc.Value.GetValue(Grid.RowSpanProperty));
                    reLineIco1.SetValue(Grid.RowSpanProperty, gc.Value.GetValue(Grid.RowSpanProperty));
                    reLineChan.SetValue(Grid.ColumnProperty, gc.Value.GetValue(Grid.ColumnProperty));
                    reLineChan.SetValue(Grid.RowProperty, gc.Value.GetValue(Grid.RowProperty));
                    // The resource named "c" plus the channel number ("c3" for "CH3", in _grdChanIco's
                    // resources) is the channel's column.
                    reLineIco1.SetValue(Grid.ColumnProperty, _grdChanIco.FindResource("c" + inChannel.Substring(2)));
                }
                else
                {
                    gc.Value.Visibility = Visibility.Hidden;
                }
            }
          
            // The channel's own sensitivity and source boxes become visible and all others are
            // hidden; comSens and comSrc are hidden when they are not the channel's box.
            foreach (var sc in this.SensControlMap)
            {
                if (sc.Key == inChannel)
                {
                    if (this.SensControlMap[inChannel] != comSens)
                    {
                        this.comSens.Visibility = Visibility.Hidden;
                    }
                    sc.Value.Visibility = Visibility.Visible;
                }
                else
                {
                    sc.Value.Visibility = Visibility.Hidden;
                }
            }
            foreach (var soc in this.SourceControlMap)
            {
                if (soc.Key == inChannel)
                {
                    if (this.SourceControlMap[inChannel] != comSrc)
                    {
                        this._comSrc.Visibility = Visibility.Hidden;
                    }

                    soc.Value.Visibility = Visibility.Visible;
                }
                else
                {
                    soc.Value.Visibility = Visibility.Hidden;
                }
            }

            // Same redraw order as when the page is shown, followed by ResetSource, which can
            // switch the digital mode back to 0.
            ResetGain(new[] { inChannel });
            ResetButton();
            ResetSlider(new string[] { inChannel });
            ResetSource(inChannel);


            // A new worker is created on every switch; only the reference to the latest one is
            // kept in bw48V.
            bw48V = new BackgroundWorker();
            bw48V.WorkerSupportsCancellation = true;
            bw48V.DoWork += Bw48V_DoWork;
            bw48V.RunWorkerCompleted += Bw48V_RunWorkerCompleted;
            if (!bw48V.IsBusy)
            {
                bw48V.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Raised on the thread that started the worker. A run that ended as cancelled is started
        /// again on the same worker, so the 48 V state is still read.
        /// </summary>
        private void Bw48V_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                bw48V.RunWorkerAsync();
                Console.WriteLine("canceled");
            }
        }
        /// <summary>
        /// This runs off the UI thread and sets btn48V.IsSelected through the dispatcher, since
        /// that WPF property belongs to the dispatcher thread.
        /// </summary>
        private void Bw48V_DoWork(object sender, DoWorkEventArgs e)
        {
            DM.UpdateMpInTest(inChannel, EProInTest.EIT_48V);
            Dispatcher.Invoke(new Action(() => btn48V.IsSelected = (DM.CurMp.inVolType == 1)));
        }

        /// <summary>
        /// Stops a running background read and instead requests EIT_48V for the channel on the UI
        /// thread. The switch then shows inVolType == 1, and that same state is logged.
        /// </summary>
        private void btn48V_Click(object sender, RoutedEventArgs e)
        {
            if (bw48V != null && bw48V.IsBusy)
            {
                bw48V.CancelAsync();
            }
            DM.UpdateMpInTest(inChannel, EProInTest.EIT_48V);
            btn48V.IsSelected = (DM.CurMp.inVolType == 1);

            
            MainWindow.opLogUploadInstance.UploadOPLog(EOperationType.Click, "48V = " + (DM.CurMp.inVolType == 1));
        }

        /// <summary>
        /// Mic waits 1000 ms before the relays are read back (MicPowerDelay), then sets LINE_NG
        /// true on every currently chosen channel.
        /// </summary>
        private void btnMic_Click(object sender, RoutedEventArgs e)
        {
            PowerChange("inChannel", (int)MicPowerDelay["CmdDelay"], (int)MicPowerDelay["SendDelay"]);

            // DataHelper.GetCurrentChannels can list more channels than the page's current one,
            // and each of them receives the value.
            var curChns = DataHelper.GetCurrentChannels();
            curChns.ForEach(x =>
            {
                DM.SetAsylumValue(x, true, EDMControlProp.DCP_IN_LINE_NG);
            });

            // The two states are joined without a separator; for example, Mic selected and Line
            // not selected logs "Mic/Line = TrueFalse".
            MainWindow.opLogUploadInstance.UploadOPLog(EOperationType.Click, "Mic/Line = " + btnMic.IsSelected + btnLine.IsSelected);
        }

        /// <summary>
        /// Line waits 500 ms (LinePowerDelay). LINE_NG is then set per channel from its input mode.
        /// </summary>
        private void btnLine_Click(object sender, RoutedEventArgs e)
        {
            PowerChange("inChannel", (int)LinePowerDelay["CmdDelay"], (int)LinePowerDelay["SendDelay"]);

            var curChns = DataHelper.GetCurrentChannels();
            // A channel that is missing from InModeMap or is in mode 0 gets true, and any other
            // mode gets false. Example: CH1 in mode 0 gets true, CH2 in mode 2 gets false.
            curChns.ForEach(x =>
            {
                DM.SetAsylumValue(x, !DM.CurMp.InModeMap.ContainsKey(x) || DM.CurMp.InModeMap[x].SValue == 0, EDMControlProp.DCP_IN_LINE_NG);
            });

            MainWindow.opLogUploadInstance.UploadOPLog(EOperationType.Click, "Mic/Line = " + btnMic.IsSelected + btnLine.IsSelected);
        }

        /// <summary>
        /// Runs on a thread-pool thread when the one-shot power timer fires. It queues a UI
        /// refresh, requests the phantom voltage, and stops and disposes the timer that fired. The
        /// EIT_TouchChecked handler added in PowerChange runs after this one, because handlers run
        /// in the order they were added.
        /// </summary>
        private void TimeChangePower_Elapsed(object sender, ElapsedEventArgs e)
        {
            changePower = true;
            RestoreInitStatus("all");
            DevOperate.DM.UpdateMpInTest(inChannel, DevOperate.EProInTest.EIT_UpdatePhantomV);
            var firedTimer = (System.Timers.Timer)sender;
            firedTimer.Stop();
            firedTimer.Dispose();
        }

        /// <summary>
        /// First reads the relay state back right away through MpUserSet("all"), which resolves to
        /// the current channel. It then arms a one-shot timer that later refreshes the page and
        /// requests EIT_UpdatePhantomV and EIT_TouchChecked for the current channel.
        /// </summary>
        private void PowerChange(string channel, int beforeDelay, int afterDelay)
        {
            MpUserSet(new RestoreRelay("all"));
            changePower = true;
            // Each call replaces the field with a new timer. A timer still pending from an earlier
            // call keeps running, and each Elapsed handler stops and disposes the timer that
            // raised it.
            timeChangePower = new System.Timers.Timer();
            timeChangePower.AutoReset = false;
            // Timer.Interval must be greater than 0, so a delay of 0 becomes 1 ms. Example: the
            // Dante-off path passes 0 and fires after about 1 ms, while Line passes 500.
            timeChangePower.Interval = Math.Max(1, beforeDelay);
            timeChangePower.Elapsed += new ElapsedEventHandler(TimeChangePower_Elapsed);
            timeChangePower.Elapsed += (s, x) => DM.UpdateMpInTest(inChannel, EProInTest.EIT_TouchChecked);
            timeChangePower.Start();
        }
        /// <summary>
        /// With setNG set, the decision is left to SetDefaultNG. Without it, the channel's LINE_NG
        /// is set to true whether or not Dante is selected and enabled.
        /// </summary>
        private void LineSelect(string channel, bool setNG)
        {
            if (setNG)
            {
                SetDefaultNG(channel);
            }
            else
            {
                if (btnDante.IsSelected && btnDante.IsEnabled)
                {
                    DM.SetAsylumValue(channel, true, EDMControlProp.DCP_IN_LINE_NG);
                }
                else
                {
                   DM.SetAsylumValue(channel, true, EDMControlProp.DCP_IN_LINE_NG);
                }
            }
        }
        /// <summary>
        /// The parameter InChannel is the channel to set. canCheck comes from the page's current
        /// channel (lower-case inChannel). InModeMap is indexed directly, so the channel must be
        /// present.
        /// </summary>
        private void SetDefaultNG(string InChannel)
        {
            // True only when the page shows CH1 or CH3. Example: on CH2, with a channel in mode 1
            // and Dante not selected, Mic and Line are both cleared.
            bool canCheck = inChannel == "CH1" || inChannel == "CH3";
            if ((btnDante.IsSelected && btnDante.IsEnabled) || DM.CurMp.InModeMap[InChannel].SValue == 0)
            {
                DM.SetAsylumValue(InChannel, true, EDMControlProp.DCP_IN_LINE_NG);
            }
            else if (DM.CurMp.InModeMap[InChannel].SValue == 1 && !canCheck)
            {
                btnLine.IsSelected = false;
                btnMic.IsSelected = false;
            }
        }

        /// <summary>
        /// Reads IsSelected as it stands once the click has been handled. Selected runs a power
        /// change for all channels with a 1000 ms wait. Not selected sets LINE_NG, clears AES and
        /// power-changes the current channel.
        /// </summary>
        private void btnDante_Click(object sender, RoutedEventArgs e)
        {
            if (btnDante.IsSelected)
            {
                PowerChange("all", (int)AllPowerDelay["CmdDelay"], (int)AllPowerDelay["SendDelay"]);
            }
            else
            {
                LineSelect(inChannel, false);
                btnAES.IsSelected = false;
                PowerChange("inChannel", 0, 0);
                // Counts the other channels that are still in input mode 1. Exactly one such
                // channel, for example CH3 while CH1 is being turned off, triggers a second power
                // change with a 500 ms wait.
                foreach (var kvp in DM.CurMp.InModeMap)
                {
                    if (kvp.Key == inChannel) { continue; }
                    if (kvp.Value.SValue == 1)
                    {
                        danteNum++;
                    }
                }
                if (DM.CurMp.DigitalMap.ContainsKey(inChannel) && DM.CurMp.DigitalMap[inChannel].SValue == 2)
                {
                    dsNum--;
                }
                // When this power change runs, it replaces timeChangePower; the first timer's
                // handler still stops and disposes that first timer.
                if (danteNum == 1 || dsNum == 1)
                {
                    PowerChange("inChannel", 500, 0);
                }
                
                danteNum = 0;
                dsNum = 0;
            }
        }

        /// <summary>
        /// Sends DIGIMODE false when the channel is already in digital mode 3, and true when it is
        /// in any other mode or has no entry.
        /// </summary>
        private void btnSDC_Click(object sender, RoutedEventArgs e)
        {
            DM.SetAsylumValue(inChannel, !DM.CurMp.DigitalMap.ContainsKey(inChannel) || DM.CurMp.DigitalMap[inChannel].SValue != 3, EDMControlProp.DCP_IN_DIGIMODE);
        }

        /// <summary>
        /// Only requests the output test; the switch state follows later through OnDMChanged when
        /// OUT_OUTPUT_TEST_STATUS changes.
        /// </summary>
        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            DM.UpdateMpInTest(inChannel, EProInTest.EIT_OutputTest);
        }
        /// <summary>
        /// The condition checks the page's current channel, while the digital mode is reset on chn.
        /// OnInChannelChanged passes inChannel, so both are the same channel there.
        /// </summary>
        public void ResetSource(string chn)
        {
            if (!btnAES.IsSelected && (DM.CurMp.DigitalMap.ContainsKey(inChannel) && DM.CurMp.DigitalMap[inChannel].SValue == 2))
            {
                DM.SetAsylumValue(inChannel, false, EDMControlProp.DCP_IN_LINE_NG);
                PowerChange(inChannel, 0, 0);
                DM.SetAsylumValue(chn, 0, EDMControlProp.DCP_IN_DIGIMODE);
            }
        }

        /// <summary>
        /// Mirrors Bw48V_RunWorkerCompleted: a cancelled run is started again on the same worker.
        /// </summary>
        private void BwSensitivityLevel_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                bwSensitivityLevel.RunWorkerAsync();
                Console.WriteLine("canceled");
            }
        }

        /// <summary>
        /// Sends the list box's selected index as the current channel's digital sensitivity.
        /// </summary>
        private void BwSensitivityLevel_DoWork(object sender, DoWorkEventArgs e)
        {
            DM.SetAsylumValue(inChannel, lstSensitivityLevel.SelectedIndex, EDMControlProp.DCP_IN_DIGISENSITIVE);
        }

        /// <summary>
        /// SelectedItem is null while the selection is being cleared, so the handler then returns
        /// early.
        /// </summary>
        private void lstSensitivityLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstSensitivityLevel.SelectedItem == null)
            {
                return;
            }
            // The chosen level's text goes into txtSens, and a new FrmAdvanceConfig instance gets
            // the same text in its txtChannel.
            txtSens.Text = lstSensitivityLevel.SelectedItem.ToString();

            FrmAdvanceConfig frm = new FrmAdvanceConfig();
            frm.txtChannel.Text = txtSens.Text;

            // Binds the shared box to SensitivityLevelList and sorts its default view live; for an
            // array, that default view is a ListCollectionView.
            cboSensitivityLevel.ItemsSource = FrmInput.SensitivityLevelList;
            ListCollectionView cvSource = (ListCollectionView)CollectionViewSource.GetDefaultView(cboSensitivityLevel.ItemsSource);
            cvSource.SortDescriptions.Add(new SortDescription());
            cvSource.IsLiveSorting = true;

            // On CH2 the shared box is forced to its first entry. On other channels it keeps
            // whatever index it already has.
            if (inChannel == "CH2")
            {
                cboSensitivityLevel.SelectedIndex = 0;
            }

            txtSens.Visibility = Visibility.Hidden;
            if (cboSensitivityLevel.SelectedIndex >= 0)
            {
                _cboSensitivityLevel.SelectedItem = DM.CurMp.SensitivityStr[cboSensitivityLevel.SelectedIndex];
            }
            _cboSensitivityLevel.Visibility = Visibility.Visible;
            _lstSensitivityLevel.Visibility = Visibility.Hidden;

            // Sends only while SDC is selected and the stored level differs from the shared box's
            // index. The value sent is the list box's index, not the shared box's.
            if (btnSDC.IsSelected && DM.CurMp.InDigiSensitivityMap[inChannel].SValue != cboSensitivityLevel.SelectedIndex)
            {
                DM.SetAsylumValue(inChannel, lstSensitivityLevel.SelectedIndex, EDMControlProp.DCP_IN_DIGISENSITIVE);
            }
        }
        /// <summary>
        /// The shared box of input mode 3 sends the level like the channel boxes (comSens_SelectionChanged): only a level
        /// that differs from the stored one, so ResetcomSens showing the device's level sends nothing back.
        /// </summary>
        private void cboSensitivityLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 while the box is empty or cleared, and then nothing is sent. A
            // channel with no stored level always sends.
            if (cboSensitivityLevel.SelectedIndex >= 0 && (!DM.CurMp.InDigiSensitivityMap.TryGetValue(inChannel, out MpValue level) || level.SValue != cboSensitivityLevel.SelectedIndex))
                DM.SetAsylumValue(inChannel, cboSensitivityLevel.SelectedIndex, EDMControlProp.DCP_IN_DIGISENSITIVE);
        }

        /// <summary>
        /// Acts only while Mic is enabled. Selecting Mic sends Mode 2; clearing it sends the
        /// channel's stored Mode, or 4 when the channel has no entry.
        /// </summary>
        private void btnMic_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (btnMic.IsEnabled)
            {
                var mode = 4;
                var curMp = DM.CurMp;
                // This reads the entry's Mode property, not its SValue.
                if (curMp.InModeMap.ContainsKey(inChannel)) { mode = curMp.InModeMap[inChannel].Mode; }
                DM.SetParamValue(EDeviceType.DT_STK_IN, inChannel, "Mode", btnMic.IsSelected ? 2 : mode);
            }
        }

        /// <summary>
        /// The box's colours are set back to white, then the noise generator test is switched by
        /// its index.
        /// </summary>
        private void comSrc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comSrc.Background = Brushes.White;
            comSrc.BorderBrush = Brushes.White;

            // Index 0 sends true; every other index, including -1 for no selection, sends false.
            DM.SetAsylumValue(inChannel, comSrc.SelectedIndex == 0 ? true : false, EDMControlProp.DCP_IN_NOISEGENTEST);
        }
        /// <summary>
        /// The channel is always the page's current one, whichever box raised the event.
        /// InDigiSensitivityMap is indexed directly, so that channel needs a stored level.
        /// </summary>
        private void comSens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comSens.Background = Brushes.White;
            comSens.BorderBrush = Brushes.White;
            
            MyComboBox myComboBox = sender as MyComboBox;

           
            // An index equal to the stored level sends nothing, so a box that only shows the
            // model's value does not send it back.
            if (myComboBox.SelectedIndex != DM.CurMp.InDigiSensitivityMap[inChannel].SValue)
            {
                DM.SetAsylumValue(inChannel, myComboBox.SelectedIndex, EDMControlProp.DCP_IN_DIGISENSITIVE);
            }
        }

        /// <summary>
        /// int.MaxValue means no value and leaves the channel's source box as it is.
        /// </summary>
        public void SetDigital(string chan,int mode)
        {
            if (mode != int.MaxValue)
            {
                MyComboBox myComboBox = this.SourceControlMap[chan];
                myComboBox.SelectedValue = mode;
            }
        }

        /// <summary>
        /// Both uint.MaxValue and definedNG leave the selection unchanged. Otherwise the value is
        /// written only when it differs from the current one.
        /// </summary>
        public void SetSource(string chan,uint mode)
        {
            MyComboBox myComboBox = this.SourceControlMap[chan];
            if (mode != uint.MaxValue && mode != definedNG)
            {
                // Unboxing with (uint) needs SelectedValue to hold a uint; any other boxed type
                // throws InvalidCastException.
                if (myComboBox.SelectedValue == null || mode != (uint)myComboBox.SelectedValue)
                {
                    myComboBox.SelectedValue = mode;
                }
            }
        }
        /// <summary>
        /// Only indexes 0 to 2 are applied, and only when they differ from the current one.
        /// Example: 2 selects the third entry, while 3 or -1 leave the box unchanged.
        /// </summary>
        public void SetSenseLevel(string chan,int idx)
        {
            MyComboBox myComboBox = this.SensControlMap[chan];
            if (idx >= 0 && idx <= 2)
            {
                if (myComboBox.SelectedIndex != idx)
                {
                    myComboBox.SelectedIndex = idx;
                }
            }
        }

        /// <summary>
        /// Same strip choice and mode ceiling as ResetGain, but SetGainRange runs even for a
        /// channel with no input mode, and the stored volume is checked before it is shown.
        /// </summary>
        internal void ResetSlider(string[] channels)
        {
            foreach (var chn in channels)
            {
                var ctr = gain0;
                switch (chn)
                {
                    case "CH1":
                        ctr = gain0;
                        break;
                    case "CH2":
                        ctr = gain1;
                        break;
                    case "CH3":
                        ctr = gain2;
                        break;
                    case "CH4":
                        ctr = gain3;
                        break;
                    case "CH5":
                        ctr = gain4;
                        break;
                    case "CH6":
                        ctr = gain5;
                        break;
                }
                if (DM.CurMp.InModeMap.ContainsKey(chn))
                {
                    if (DM.CurMp.InModeMap[chn].SValue == 3 || DM.CurMp.InModeMap[chn].SValue == 2)
                    {
                        ctr.SliderMaximum = 70;
                    }
                    else
                    {
                        ctr.SliderMaximum = 60;
                    }
                }
                // The product's GAIN row, when it exists, replaces the ceiling that was just set
                // from the mode.
                SetGainRange(ctr);
                if (DM.CurMp.InVolMap.ContainsKey(chn))
                {
                    // Raises a stored volume below the channel's minimum in the model itself.
                    // Example: with a minimum of 0, a stored -5 becomes 0.
                    if (DM.CurMp.InVolumeMin.ContainsKey(chn) && DM.CurMp.InVolMap[chn].SValue < DM.CurMp.InVolumeMin[chn])
                    {
                        DM.CurMp.InVolMap[chn].SValue = DM.CurMp.InVolumeMin[chn];
                    }
                    // A volume outside the slider's range leaves the slider where it is. Example:
                    // 65 with a ceiling of 60 is not shown.
                    if (DM.CurMp.InVolMap[chn].SValue >= ctr.SliderMinimum && DM.CurMp.InVolMap[chn].SValue <= ctr.SliderMaximum)
                    {
                        ctr.SliderValue = DM.CurMp.InVolMap[chn].SValue;
                    }

                }
            }
        }
        /// <summary>A strip takes the dB range of the product's GAIN row, the device's own, over the mode's ceiling; a product without one keeps the ceiling.</summary>
        private void SetGainRange(MyChannelControl ctr)
        {
            Param row = DevCmd.ParamRow(CurMess, "GAIN", "Gain");
            if (row == null)
                return;
            ctr.SliderMinimum = row.minvalue;
            ctr.SliderMaximum = row.maxvalue;
        }

        /// <summary>
        /// Sets the box's background and border back to white.
        /// </summary>
        private void com48V_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _com48V.Background = Brushes.White;
            _com48V.BorderBrush = Brushes.White;

            var sv = _com48V.SelectedValue;
            // No selection yields 1; otherwise Convert.ToInt32 converts the selected value.
            var mode = sv == null ? 1 : Convert.ToInt32(sv);

        }

        /// <summary>
        /// The strip's name picks the channel, "gain0" to "gain5" for CH1 to CH6. A name outside
        /// these sends nothing but is still logged.
        /// </summary>
        private void gain_MuteClick(MyChannelControl cgc)
        {
            switch (cgc.Name)
            {
                case "gain0":
                    // InMuteMap is indexed without ContainsKey, so a missing channel throws. The
                    // value sent for muting is 1, and unmuting sends 0.
                    if (DM.CurMp.InMuteMap["CH1"].SValue == 0)
                    {
                        DM.SetAsylumValue("CH1", 1, EDMControlProp.DCP_IN_MUTETRIM);
                    }
                    else
                    {
                        DM.SetAsylumValue("CH1", 0, EDMControlProp.DCP_IN_MUTETRIM);
                    }
                    break;
                case "gain1":
                    if (DM.CurMp.InMuteMap["CH2"].SValue == 0)
                    {
                        DM.SetAsylumValue("CH2", 1, EDMControlProp.DCP_IN_MUTETRIM);
                    }
                    else
                    {
                        DM.SetAsylumValue("CH2", 0, EDMControlProp.DCP_IN_MUTETRIM);
                    }
                    break;
                case "gain2":
                    if (DM.CurMp.InMuteMap["CH3"].SValue == 0)
                    {
                        DM.SetAsylumValue("CH3", 1, EDMControlProp.DCP_IN_MUTETRIM);
                    }
                    else
                    {
                        DM.SetAsylumValue("CH3", 0, EDMControlProp.DCP_IN_MUTETRIM);
                    }
                    break;
                case "gain3":
                    if (DM.CurMp.InMuteMap["CH4"].SValue == 0)
                    {
                        DM.SetAsylumValue("CH4", 1, EDMControlProp.DCP_IN_MUTETRIM);
                    }
                    else
                    {
                        DM.SetAsylumValue("CH4", 0, EDMControlProp.DCP_IN_MUTETRIM);
                    }
                    break;
                case "gain4":
                    if (DM.CurMp.InMuteMap["CH5"].SValue == 0)
                    {
                        DM.SetAsylumValue("CH5", 1, EDMControlProp.DCP_IN_MUTETRIM);
                    }
                    else
                    {
                        DM.SetAsylumValue("CH5", 0, EDMControlProp.DCP_IN_MUTETRIM);
                    }
                    break;
                case "gain5":
                    if (DM.CurMp.InMuteMap["CH6"].SValue == 0)
                    {
                        DM.SetAsylumValue("CH6", 1, EDMControlProp.DCP_IN_MUTETRIM);
                    }
                    else
                    {
                        DM.SetAsylumValue("CH6", 0, EDMControlProp.DCP_IN_MUTETRIM);
                    }
                    break;
            }
            MainWindow.opLogUploadInstance.UploadOPLog(EOperationType.Click, cgc.Name + " Mute = " + cgc.IsSelected);
        }

        /// <summary>
        /// Same pattern as the mute toggle: a stored phase of 0 sends 1, and any other value sends
        /// 0. InPhaseMap is indexed directly, so the channel must be present.
        /// </summary>
        private void gain_PhaseClick(MyChannelControl cgc)
        {
            switch (cgc.Name)
            {
                case "gain0":
                    if (DM.CurMp.InPhaseMap["CH1"].SValue == 0)
                    {
                        DM.SetAsylumValue("CH1", 1, EDMControlProp.DCP_IN_NPHASE);
                    }
                    else
                    {
                        DM.SetAsylumValue("CH1", 0, EDMControlProp.DCP_IN_NPHASE);
                    }
                    break;
                case "gain1":
                    if (DM.CurMp.InPhaseMap["CH2"].SValue == 0)
                    {
                        DM.SetAsylumValue("CH2", 1, EDMControlProp.DCP_IN_NPHASE);
                    }
                    else
                    {
                        DM.SetAsylumValue("CH2", 0, EDMControlProp.DCP_IN_NPHASE);
                    }
                    break;
                case "gain2":
                    if (DM.CurMp.InPhaseMap["CH3"].SValue == 0)
                    {
                        DM.SetAsylumValue("CH3", 1, EDMControlProp.DCP_IN_NPHASE);
                    }
                    else
                    {
                        DM.SetAsylumValue("CH3", 0, EDMControlProp.DCP_IN_NPHASE);
                    }
                    break;
                case "gain3":
                    if (DM.CurMp.InPhaseMap["CH4"].SValue == 0)
                    {
                        DM.SetAsylumValue("CH4", 1, EDMControlProp.DCP_IN_NPHASE);
                    }
                    else
                    {
                        DM.SetAsylumValue("CH4", 0, EDMControlProp.DCP_IN_NPHASE);
                    }
                    break;
                case "gain4":
                    if (DM.CurMp.InPhaseMap["CH5"].SValue == 0)
                    {
                        DM.SetAsylumValue("CH5", 1, EDMControlProp.DCP_IN_NPHASE);
                    }
                    else
                    {
                        DM.SetAsylumValue("CH5", 0, EDMControlProp.DCP_IN_NPHASE);
                    }
                    break;
                case "gain5":
                    if (DM.CurMp.InPhaseMap["CH6"].SValue == 0)
                    {
                        DM.SetAsylumValue("CH6", 1, EDMControlProp.DCP_IN_NPHASE);
                    }
                    else
                    {
                        DM.SetAsylumValue("CH6", 0, EDMControlProp.DCP_IN_NPHASE);
                    }
                    break;
            }
            MainWindow.opLogUploadInstance.UploadOPLog(EOperationType.Click, cgc.Name + " Phase = " + cgc.IsSelected);
        }

        /// <summary>
        /// Passes the strip's current bounds, so a value sent from here never leaves the range that
        /// ResetSlider and SetGainRange set up.
        /// </summary>
        private void gain_SliderValueChanged(MyChannelControl cgc, RoutedPropertyChangedEventArgs<double> e)
        {
            switch (cgc.Name)
            {
                case "gain0":
                    SliderValueChanged("CH1", e, gain0.SliderMinimum, gain0.SliderMaximum);
                    break;
                case "gain1":
                    SliderValueChanged("CH2", e, gain1.SliderMinimum, gain1.SliderMaximum);
                    break;
                case "gain2":
                    SliderValueChanged("CH3", e, gain2.SliderMinimum, gain2.SliderMaximum);
                    break;
                case "gain3":
                    SliderValueChanged("CH4", e, gain3.SliderMinimum, gain3.SliderMaximum);
                    break;
                case "gain4":
                    SliderValueChanged("CH5", e, gain4.SliderMinimum, gain4.SliderMaximum);
                    break;
                case "gain5":
                    SliderValueChanged("CH6", e, gain5.SliderMinimum, gain5.SliderMaximum);
                    break;
            }
        }

        /// <summary>
        /// Toggles the current channel's mute: a stored 0 sends 1, while a stored 1 or a missing
        /// entry sends 0.
        /// </summary>
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            MuteClick(inChannel, (byte)(DM.CurMp.InMuteMap.ContainsKey(inChannel) && DM.CurMp.InMuteMap[inChannel].SValue == 0 ? 1 : 0));
        }

        /// <summary>
        /// Same toggle rule as mute, applied to phase inversion.
        /// </summary>
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            PhaseClick(inChannel, (byte)(DM.CurMp.InPhaseMap.ContainsKey(inChannel) && DM.CurMp.InPhaseMap[inChannel].SValue == 0 ? 1 : 0));
        }

        /// <summary>
        /// The log shows the button's state together with the value that was sent.
        /// </summary>
        private void MuteClick(string chan,byte mute)
        {
            DM.SetAsylumValue(chan, mute, EDMControlProp.DCP_IN_MUTETRIM);
            MainWindow.opLogUploadInstance.UploadOPLog(EOperationType.Click, chan + " Mute = " + btnMute.IsSelected, mute);
        }
        
        private void PhaseClick(string chan,byte phase)
        {
            DM.SetAsylumValue(chan, phase, EDMControlProp.DCP_IN_NPHASE);
            MainWindow.opLogUploadInstance.UploadOPLog(EOperationType.Click, chan + " Phase = " + btnPhase.IsSelected, phase);
        }
        

        /// <summary>
        /// Meant for a timer thread: the work is skipped while a power-change timer is pending or
        /// while DM is not in main status.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A timer that has fired was stopped in its handler, so Enabled is false again
            // afterwards.
            if (timeChangePower != null && timeChangePower.Enabled == true)
            {
                return;
            }
            if (DM.isMainStatus == false)
            {
                return;
            }
            // The wait time of 0 means a tick is skipped when the lock is busy, instead of piling
            // up on the timer thread. Exit is in a finally block, so an exception from the
            // update still releases the lock.
            if (Monitor.TryEnter(DM.upadteLock ,0))
            {
                try
                {
                string[] key;
                key = new string[4];
                key[0] = "channel";
                key[1] = "input";
                key[2] = "sv";
                key[3] = "mode";
                // The flag is cleared only after the refresh has been queued; a change that
                // arrives in between is lost with this clear.
                if (DM.isInputChange == true)
                {
                    UpdateInputPanel(key);
                    DM.isInputChange = false;
                }
                // Invoke blocks this timer thread, while it still holds the lock, until the UI
                // thread has queued the sensitivity refresh and set the font size.
                Dispatcher.Invoke(new Action(() =>
                {
                ChangeSrcControlsVisiableAndContent();
                if (DM.isSS15)
                {
                    txtSens.FontSize = 16;
                }
                else
                {
                    txtSens.FontSize = 17;
                }
                }));
                }
                finally
                {
                Monitor.Exit(DM.upadteLock);
                }
            }
        }

        /// <summary>
        /// Only para "NG" does anything. While channels are linked, every currently chosen channel
        /// except curchan gets NG set to true.
        /// </summary>
        private void GetLinkInfo(string curchan, string para)
        {
            var value = curchan;
           
            if (para == "NG")
            {
                var curChans = DataHelper.GetCurrentChannels();
                var chns = DataHelper.GetSyncChannel(curchan);
                // When DM.LinkStatus is false, nothing is sent.
                if (DM.LinkStatus)
                {
                    curChans.ForEach(x =>
                    {
                        if (x != curchan)
                        {
                            DM.SetParamValue(EDeviceType.DT_STK_IN, x, "NG", true, EDir.DIR_Set_Asylum, true);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Sends the new volume for curchan, clamped to [min, max].
        /// </summary>
        private void SliderValueChanged(string curchan,RoutedPropertyChangedEventArgs<double> e, double min, double max)
        {
            // Moves made while the page is being loaded and changes with no real difference send
            // nothing.
            if (isPageLoad)
            {
                return;
            }
            if (e.OldValue == e.NewValue)
            {
                return;
            }
            // Example: with max 60, a new value of 63 sends 60; with min -10, a value of -12 sends
            // -10.
            if (e.NewValue > max)
            {
                DM.SetAsylumValue(curchan, max, EDMControlProp.DCP_IN_VOLUME);
            }
            else if (e.NewValue < min)
            {
                DM.SetAsylumValue(curchan, min, EDMControlProp.DCP_IN_VOLUME);
            }
            else
            {
                DM.SetAsylumValue(curchan, e.NewValue, EDMControlProp.DCP_IN_VOLUME);
            }
        }
    
        /// <summary>Source value of a channel whose source the device leaves undefined (SetSource keeps the selection).</summary>
        private const uint definedNG = uint.MaxValue - 1;
        /// <summary>True while the page shows device values; the sliders send nothing then.</summary>
        private bool isPageLoad;
        /// <summary>Milliseconds before the relays settle after a Mic, Line or all-channel (Dante) power change.</summary>
        private static readonly Dictionary<string, double> MicPowerDelay = new Dictionary<string, double> { { "CmdDelay", 1000 }, { "SendDelay", 0 } };
        private static readonly Dictionary<string, double> LinePowerDelay = new Dictionary<string, double> { { "CmdDelay", 500 }, { "SendDelay", 0 } };
        private static readonly Dictionary<string, double> AllPowerDelay = new Dictionary<string, double> { { "CmdDelay", 1000 }, { "SendDelay", 0 } };

        private static void SetBtnEnabled(SelectableButton btn, bool enabled)
        {
            btn.IsEnabled = enabled;
        }

        /// <summary>The 48 V switch shows the input's own 48 V in the device model, the test switch what the page last set.</summary>
        private void ResetSwitchStatus()
        {
            btn48V.IsSelected = DM.LoadPhantom(inChannel) == 1;
            btnTest.IsSelected = DM.CurMp.OutputTestStatus == EProTestStatus.Running;
        }

        /// <summary>The device's last changed block is of the named item.</summary>
        private static bool SecItemChange(DevMess mess, string name)
        {
            return mess != null && mess.para != null && mess.para.Exists(p => p.Name == name);
        }

        /// <summary>After a power change the page shows the device's values again (timer thread: through the dispatcher).</summary>
        private void RestoreInitStatus(string channel)
        {
            Dispatcher.BeginInvoke(new Action(() => { ResetButton(); ResetSlider(new[] { inChannel }); }));
        }

        /// <summary>Reads the relay state (the channel's blocks) back from the device.</summary>
        private void MpUserSet(RestoreRelay relay)
        {
            // "all" is read as the page's current channel; any other channel name is passed
            // through as given.
            DM.UpdateMpInTest(relay.Channel == "all" ? inChannel : relay.Channel, EProInTest.EIT_UpdatePhantomV);
        }

        /// <summary>Shows the values the page set (timer thread: through the dispatcher).</summary>
        private void UpdateInputPanel(string[] key)
        {
            Dispatcher.BeginInvoke(new Action(() => { ResetButton(); ResetSlider(new[] { inChannel }); }));
        }

        /// <summary>
        /// Called from inside a Dispatcher.Invoke, so ResetcomSens runs later on the UI thread,
        /// after the current dispatcher work has finished.
        /// </summary>
        private void ChangeSrcControlsVisiableAndContent()
        {
            Dispatcher.BeginInvoke(new Action(ResetcomSens));
        }
}
}
