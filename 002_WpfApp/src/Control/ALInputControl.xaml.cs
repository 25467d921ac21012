/*
 * Drives one input channel strip: its buttons and combo boxes mirror the device model for the
 * channel named by Channel and send user changes back through DM, CommDataMessage and Para. Each
 * write is followed by ResetButton or ResetSmallAFC, which rebuild the selected states from the
 * model rather than trusting the clicked control. The isreset flag is raised whenever code fills a
 * combo box, so its SelectionChanged handler does not send that value back to the device. Loaded
 * fills the combo boxes and then runs DeviceChanged, which enables the strip only when the device
 * has a gain block for it and redraws the buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Input;
using AppControl;
using DevOperate;

namespace WpfApp.Control
{    
    /// <summary>
    /// Interaction logic for ALInputControl.xaml
    /// </summary>
    public partial class ALInputControl : UserControl
    {
        public static readonly DependencyProperty IsSelectedProperty = ControlExtend.RegisterProperty(nameof(IsSelected), typeof(bool), typeof(ALInputControl), false);
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty = ControlExtend.RegisterProperty(nameof(Title), typeof(string), typeof(ALInputControl), string.Empty);
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Channel is the strip's number as text and names the channel three ways: for example, "3"
        /// gives "CH3" for DM calls, "IN3" for model blocks and AFC row 2.
        /// </summary>
        public static readonly DependencyProperty ChannelProperty = ControlExtend.RegisterProperty(nameof(Channel), typeof(string), typeof(ALInputControl), string.Empty);
        public string Channel
        {
            get { return (string)GetValue(ChannelProperty); }
            set { SetValue(ChannelProperty, value); }
        }

        public static readonly DependencyProperty TitleBrushProperty = ControlExtend.RegisterProperty(nameof(TitleBrush), typeof(Brush), typeof(ALInputControl), null);
        public Brush TitleBrush
        {
            get { return (Brush)GetValue(TitleBrushProperty); }
            set { SetValue(TitleBrushProperty, value); }
        }

        public static readonly DependencyProperty SelectedTitleBrushProperty = ControlExtend.RegisterProperty(nameof(SelectedTitleBrush), typeof(Brush), typeof(ALInputControl), null);
        public Brush SelectedTitleBrush
        {
            get { return (Brush)GetValue(SelectedTitleBrushProperty); }
            set { SetValue(SelectedTitleBrushProperty, value); }
        }

        static ALInputControl()
        {
            // Runs once before the first strip is created. AutoPri and InModeMap are static, so
            // every strip shares the value 5 and the one dictionary.
            AutoPri = 5u;
            InModeMap = new Dictionary<int, string>();
            // Makes WPF look for a default style keyed by ALInputControl instead of the
            // UserControl style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ALInputControl), new FrameworkPropertyMetadata(typeof(ALInputControl)));
        }

        public ALInputControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 输入源更改时出发事件
        /// </summary>
        public event Action<string, RoutedEventArgs> InputSourceChanged;

        private string _fixval;
        /// <summary>
        /// While this is true, code is setting a combo box's selection, and both SelectionChanged
        /// handlers skip their device writes.
        /// </summary>
        private bool isreset;

        /// <summary>
        /// Fetched again from CSysMess on every read, so it follows a device switch without being
        /// refreshed by hand.
        /// </summary>
        private DevMess CurMess => CSysMess.CurMess;

        private DevRelatedInfo DevRel => CSysMess.CurDevRel;
        /// <summary>The channel's name on the input page's device API (DM).</summary>
        private string Chan => "CH" + Channel;
        /// <summary>The block of a module of this input in the device model, null when the product lacks it.</summary>
        private object Block(string module)
        {
            // Callers cast the result with as, so a block of an unexpected type is treated the
            // same as a missing one.
            return WpfApp.Homepage.HomeRules.Block<object>(CurMess, module, "IN" + Channel);
        }
        private void SetDigital(int dgt)
        {
            // The source is written first, listeners are told next, and the redraw comes last, so
            // ResetButton reads the state after the write.
            DM.SetAsylumValue(Chan, dgt, EDMControlProp.DCP_IN_DIGIMODE);
            // Listeners get the bare channel string, not Chan, and a fresh RoutedEventArgs that no
            // routed event carries.
            InputSourceChanged?.Invoke(Channel, new RoutedEventArgs());
            ResetButton();
        }

        public bool IsEditing { get; internal set; }

        private int beforeMuteDelay;

        private int restoreStatusDelay;

        private int open48VDelay;

        public static uint AutoPri;

        public static Dictionary<int, string> InModeMap;
        private Dictionary<string, int> digitalMap;
        private Dictionary<string, string> SourceValMap;

        public void SetSourceValMap(Dictionary<string, string> map)
        {
        }

        #region [自动优化]

        public static string[] SensitivityLevelList { get; private set; }

        /// <summary>
        /// 设备发生改变时要做的操作
        /// </summary>
        internal void DeviceChanged()
        {
            // Enabling comes first. The redraws still run on a strip that has just been disabled,
            // so its buttons fall back to off wherever a block is missing.
            IsDeviceEntity();
            ResetButton();
            ResetSmallAFC();
        }

        internal void SetSenseLevel(int idx)
        {
            // Sets the selection from code without a device write, then lowers the flag again; an
            // index of -1 leaves nothing selected.
            isreset = true;
            comSensitivityLevel.SelectedIndex = idx;
            isreset = false;
        }

        internal void ResetButton()
        {
            // The strip shows what the device model holds for its channel.
            ProGain gain = Block("GAIN") as ProGain;
            // A missing gain block shows mute and phase as off instead of failing.
            btnMute.IsSelected = gain != null && gain.Mute != 0;
            btnPhase.IsSelected = gain != null && gain.Phase != 0;
            ProInputMode mode = Block("INMODE") as ProInputMode;
            btnMic.IsSelected = mode != null && mode.Mode != 0;
            // Line is always the opposite of Mic, so with no INMODE block the strip shows Line.
            btnLine.IsSelected = !btnMic.IsSelected;
            ResetSource(Chan);
            // The earlier flag is saved and restored, so a ResetButton that runs while isreset is
            // already true does not clear it early.
            bool reset = isreset;
            isreset = true;
            com48V.SelectedIndex = DM.LoadPhantom(Chan);
            isreset = reset;
            // Para gives one signal type with no channel, so all strips share a single generator
            // state; other strips only show a change on their next ResetButton.
            int signal = Para.GetSignalType();
            btn_WhiteNoise.IsSelected = signal == 1;
            btn_PinkNoise.IsSelected = signal == 2;
            btn_Sine.IsSelected = signal == 3;
        }

        #region [防呆]
        /// <summary>
        /// 设置默认
        /// </summary>
        /// <param name="Channel"></param>
        private void SetDefaultNG(string Channel)
        {
        }
        #endregion
        #region [灵敏度]


        private void BwSensitivityLevel_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        private BackgroundWorker bwSensitivityLevel;
        private void BwSensitivityLevel_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        #endregion

        #region [匹配]
        private void Bw48V_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        private BackgroundWorker bw48V;
        private void Bw48V_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        private void btnMic_Click(object sender, RoutedEventArgs e)
        {
            // Mic writes true and Line writes false to the same property. The buttons then take
            // their state from the INMODE block in ResetButton, not from this value.
            DM.SetAsylumValue(Chan, true, EDMControlProp.DCP_IN_LINE_NG);
            ResetButton();
        }


        private void btnLine_Click(object sender, RoutedEventArgs e)
        {
            DM.SetAsylumValue(Chan, false, EDMControlProp.DCP_IN_LINE_NG);
            ResetButton();
        }

        #endregion


        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            // The strip's settings are the input page (gain, sensitivity, source, 48 V ...) of its channel.
            WpfApp.Form.FrmBase.SelectInChannel(Channel);
            // The channel is selected first, then the input page button is clicked as if by the
            // user.
            MainWindow.Form.btnInput.OnClick();
        }


        /// <summary>The source buttons show the source of input chn (0 analog, 1 Dante, 2 AES).</summary>
        private void ResetSource(string chn)
        {
            // A channel missing from DigitalMap counts as 0 and shows Analog. A value outside 0 to
            // 2 leaves all three buttons off while the label still reads Analog.
            double dgt = DM.CurMp.DigitalMap.TryGetValue(chn, out MpValue v) ? v.SValue : 0;
            btn_Analog.IsSelected = dgt == 0;
            btnDante.IsSelected = dgt == 1;
            btn_AES.IsSelected = dgt == 2;
            lblDigital.Text = btn_AES.IsSelected ? "AES" : btnDante.IsSelected ? "Dante" : "Analog";
        }
        private void btnDante_Click(object sender, RoutedEventArgs e)
        {
            SetDigital(1);
        }
        private void btnLv2_Click(object sender, RoutedEventArgs e)
        {
            // Lv1 sends 2 and Lv2 sends 3, the same Enable values ResetSmallAFC reads back for
            // these buttons.
            SetAFCBypass(Channel, 3);
        }
        private void btnLv1_Click(object sender, RoutedEventArgs e)
        {
            SetAFCBypass(Channel, 2);
        }

        #region [SonaMic]
        private void btnAFC_Click(object sender, RoutedEventArgs e)
        {
            // btnAFC is selected for any non-zero Enable, so a click at level 2 or 3 sends 0 and
            // turns AFC off; a click while off sends 1.
            SetAFCBypass(Channel, btnAFC.IsSelected ? 0u : 1u);
        }

        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            // Sends the opposite of what the button shows (a strip shown muted sends 0), then
            // ResetButton redraws from the gain block.
            DM.SetAsylumValue(Chan, btnMute.IsSelected ? 0 : 1, EDMControlProp.DCP_IN_MUTETRIM);
            ResetButton();
        }

        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle pattern as mute, on the phase property; the button's final state comes
            // from the gain block's Phase.
            DM.SetAsylumValue(Chan, btnPhase.IsSelected ? 0 : 1, EDMControlProp.DCP_IN_NPHASE);
            ResetButton();
        }

        private void comSensitivityLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 means no item is chosen, as when the model has no sensitivity entry for
            // this channel, so nothing is sent.
            if (!isreset && comSensitivityLevel.SelectedIndex >= 0)
                DM.SetAsylumValue(Chan, comSensitivityLevel.SelectedIndex, EDMControlProp.DCP_IN_DIGISENSITIVE);
        }

        /// <summary>
        /// EIT_48V carries no on/off value, so the send is limited to a real change. For example,
        /// picking 48V while LoadPhantom returns 0 sends it, but picking it while it returns 1 does
        /// not.
        /// </summary>
        private void com48V_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 is on; the 48 V toggle only sends when the state differs from this input's.
            if (!isreset && com48V.SelectedIndex >= 0 && (com48V.SelectedIndex == 1) != (DM.LoadPhantom(Chan) == 1))
                DM.UpdateMpInTest(Chan, EProInTest.EIT_48V);
        }

        public void ResetSmallAFC()
        {
            ProFeedBack afc = Block("AFC") as ProFeedBack;
            // Without an AFC block the button is disabled and all three AFC buttons show off.
            btnAFC.IsEnabled = afc != null;
            btnAFC.IsSelected = afc != null && afc.Enable != 0;
            btnLv1.IsSelected = afc != null && afc.Enable == 2;
            btnLv2.IsSelected = afc != null && afc.Enable == 3;
        }

        /// <summary>
        /// The channel text must parse as an integer, or int.Parse throws; for example, "4"
        /// addresses row 3. The redraw afterwards reads the AFC block again.
        /// </summary>
        internal void SetAFCBypass(string channel, uint val, bool chanLink = true)
        {
            // channel is the strip's number; the AFC row is its position among the module's rows.
            CommDataMessage.SetAFCBypass(CurMess, (ushort)(int.Parse(channel) - 1), 0, val, out uint value);
            ResetSmallAFC();
        }

        /// <summary>
        /// As a Preview (tunnelling) handler, this runs before the pressed child control handles
        /// the press, so the channel is picked before any button's Click.
        /// </summary>
        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing anywhere on the strip picks its channel on every page.
            WpfApp.Form.FrmBase.SelectInChannel(Channel);
        }
        #endregion

        #region [btn_Source]

        private bool reseting;

        private void btn_Analog_Click(object sender, RoutedEventArgs e)
        {
            SetDigital(0);
        }

        private void btn_AES_Click(object sender, RoutedEventArgs e)
        {
            SetDigital(2);
        }


        private void ResetGAP()
        {
        }

        /// <summary>
        /// 还原DAPPRO的GAP
        /// </summary>
        private void ResetDAPPRO()
        {
        }

        #endregion


        /// <summary>
        /// 判断当前设备是不是Entity设备，不同更新UI
        /// </summary>
        private void IsDeviceEntity()
        {
            // A strip whose channel the device lacks is shown disabled.
            IsEnabled = Block("GAIN") != null;
        }

        #region noise
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag covers the whole fill, because setting ItemsSource and SelectedIndex raises
            // SelectionChanged and would otherwise write these values back to the device.
            isreset = true;
            com48V.ItemsSource = new[] { "OFF", "48V" };
            com48V.SelectedIndex = DM.LoadPhantom(Chan);
            // SensitivityLevelList is static, so the last strip to load sets the list that every
            // strip exposes.
            comSensitivityLevel.ItemsSource = SensitivityLevelList = DM.CurMp.SensitivityStr;
            // A channel absent from InDigiSensitivityMap gets -1, which leaves the box empty.
            comSensitivityLevel.SelectedIndex = DM.CurMp.InDigiSensitivityMap.TryGetValue(Chan, out MpValue v) ? (int)v.SValue : -1;
            isreset = false;
            DeviceChanged();
        }

        private void btn_WhiteNoise_Click(object sender, RoutedEventArgs e)
        {
            // A click on the generator already shown sends 0 and stops it. Otherwise its own
            // number is sent, which replaces whichever generator was set before.
            ChangeAudioNoise(btn_WhiteNoise.IsSelected ? 0u : 1u);
        }

        private void btn_PinkNoise_Click(object sender, RoutedEventArgs e)
        {
            ChangeAudioNoise(btn_PinkNoise.IsSelected ? 0u : 2u);
        }

        private void btn_Sine_Click(object sender, RoutedEventArgs e)
        {
            ChangeAudioNoise(btn_Sine.IsSelected ? 0u : 3u);
        }

        private void ChangeAudioNoise(uint noiseVal)
        {
            // 1 white, 2 pink, 3 sine (Para.GetSignalType's order); 0 turns every generator off.
            Para.SetSignalType((int)noiseVal);
            ResetButton();
        }
        #endregion

        #endregion

    }
}
