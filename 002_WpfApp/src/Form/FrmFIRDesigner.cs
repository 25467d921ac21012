/*
 * Lets the user design an FIR filter for each FIR channel of the current device and can send the
 * coefficients to it. The path runs from the bands and high/low pass of the selected channel on
 * the big equalizer, through GeneralEQLine (a 512-point curve in dtCalEQ), to
 * GenerateLinesToResult1, which adds the target and the speaker tables (with their offsets) into
 * dtForResult. GenFIRAndDraw then turns dtForResult into DesgnFir through FirDesign.MagAndPhToFir,
 * draws it and, when ticked, writes it with FirTransfer.Write. Every band edit first pushes an
 * undo snapshot through GetEqualizers and then calls EqChanged to refresh the boxes, the grid and
 * the lines. Channel selects the edited curve through CurItem.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using AppHelper;
using Microsoft.Win32;
using Newtonsoft.Json;
using Point = System.Drawing.Point;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AppControl;
using DevOperate;
using WpfApp.Control;
using MyComboBox = WpfApp.Control.MyComboBox;

namespace WpfApp.Form
{
    public partial class FrmFIRDesigner : FrmBase
    {
        [DllImport("MagAndPhToFir.dll", EntryPoint = "mathfir", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr mathfir(int taps, double[] magnitude, double[] phase, int windowType, float alt);

        /// <summary>
        /// Raised with the channel name by GenFIRAndDraw, only after FirTransfer.Write has returned
        /// true for that channel.
        /// </summary>
        public event Action<string> AfterGeneralFir;

        /// <summary>
        /// The three dependency properties are registered in the static constructor, with defaults
        /// "", "" and false.
        /// </summary>
        public static readonly DependencyProperty ChannelProperty;
        public static readonly DependencyProperty ChannelTypeProperty;
        public static readonly DependencyProperty IsGPAFormProperty;
        private string FIREQFileExtension;
        private string FIRGenFileExtension;
        private Task taskEQChange;
        private int taskSleepTime;
        public bool IsFilter;
        /// <summary>
        /// Number of frequency points handed to the FIR design; GenFIRAndDraw also takes its upper
        /// tap limit from it, 2 * (2049 - 1) = 4096.
        /// </summary>
        private readonly int FirFreNums;
        /// <summary>
        /// Frequency, gain and Q limits, filled by GetMaxMinValues from the equalizer's constants;
        /// ApplyBox and the grid edits clamp typed values into them.
        /// </summary>
        private uint maxFc;
        private float maxGain;
        private uint maxHpfFc;
        private uint maxLpfFc;
        private float maxQ;
        private Dictionary<string, float> maxQList;
        private uint minFc;
        private float minGain;
        private uint minHpfFc;
        private uint minLpfFc;
        private float minQ;
        private Dictionary<string, float> minQList;
        private FirPeq[] oldEQ;
        private FirHlpf oldHpf;
        private FirHlpf oldLpf;
        /// <summary>
        /// Sample rate in Hz, 48000 from the constructor, used for the FIR design and the delay
        /// shown in milliseconds.
        /// </summary>
        private uint _fs;
        /// <summary>
        /// Curve of the selected channel's EQ with rows of frequency, magnitude and phase, rebuilt
        /// by GeneralEQLine and the starting point of the result.
        /// </summary>
        private DataTable dtCalEQ;
        private DataTable dtEQ;
        /// <summary>
        /// Raw imported speaker response; dtSpeakerAddOffset is rebuilt from it with the offset, so
        /// the offset is never applied twice.
        /// </summary>
        private DataTable dtImportSpeaker;
        private DataTable dtTarget;
        private DataTable dtSpeakerAddOffset;
        private DataTable dtTargetAddOffset;
        private DataTable dtSpeakerMirror;
        private DataTable dtSpeakerResult;
        /// <summary>
        /// EQ plus target minus speaker, built by GenerateLinesToResult1; it is the input of the
        /// FIR design.
        /// </summary>
        private DataTable dtForResult;
        /// <summary>
        /// Typed offsets in dB and the largest imported magnitude; with the to-max box ticked the
        /// largest value is subtracted so the peak lands on the typed offset.
        /// </summary>
        private float speakerMagOffset;
        private float speakerMagMaxOffset;
        private float targetMagOffset;
        private float targetMagMaxOffset;
        /// <summary>
        /// Nullable because they copy CheckBox.IsChecked; only true turns the to-max shift on.
        /// </summary>
        private bool? isMagnitudeToMax;
        private bool? isTargetMagnitudeToMax;
        /// <summary>
        /// Mag / Pha on, toggled by BtnMag and BtnPha; when off, GenerateLinesToResult1 passes null
        /// instead of the range collections.
        /// </summary>
        private bool isMagOn;
        private bool isPhaOn;
        /// <summary>
        /// Magnitude or phase view: it picks the band type list for the grid and the selector
        /// handed to GeneratePoints.
        /// </summary>
        private EQChangeType curEQChangeType;
        /// <summary>
        /// Last designed coefficients; while non-null, ResultChanged designs again on every change,
        /// and BtnFIRSave_Click needs them.
        /// </summary>
        private float[] DesgnFir;
        private Dictionary<string, System.Drawing.Color> LineColorList;
        /// <summary>
        /// Number of points of the EQ curve built by CurveTable.
        /// </summary>
        private int eqNumbers;
        private float[] eqMagPoints;
        private float[] eqPhaPoints;
        /// <summary>
        /// Undo stack of band snapshots of the selected channel, cleared when the channel changes.
        /// </summary>
        private ConcurrentStack<Equalizers> csEQ;
        private string old_max_taps_num;
        private ObservableCollection<AppControl.EQProperty> EQMagOC;
        private ObservableCollection<AppControl.EQProperty> EQPhaOC;
        private ObservableCollection<AppControl.MagOrPhaProperty> MagOC;
        private ObservableCollection<AppControl.MagOrPhaProperty> PhaOC;
        /// <summary>
        /// Band types offered for the magnitude and phase views; their indexes are stored as the
        /// band's CurveType.
        /// </summary>
        private List<String> EQItemsForMag;
        private List<String> EQItemsForPhase;
        private bool allVisibleForMag;
        private bool allVisibleForPha;
        internal FrmFIRDesigner frm;

        private TextBox _FirName;
        private TextBox _FirX;
        private TextBox _FirY;
        private TextBox _FirY2;
        private SelectableButton _btn144dB;
        private SelectableButton _btn72dB;
        private SelectableButton _btnBypass;
        private SelectableButton _btnDesign;
        private SelectableButton _btnFilter;
        private SelectableButton _btnHP;
        private SelectableButton _btnHPInfo;
        private SelectableButton _btnLP;
        private SelectableButton _btnLPInfo;
        private SelectableButton _BtnMag;
        private SelectableButton _btnMagnitude;
        private SelectableButton _btnOnOff;
        private SelectableButton _BtnPha;
        private SelectableButton _btnPhase;
        private SelectableButton _btnShowCh1;
        private SelectableButton _btnShowCh2;
        private SelectableButton _btnShowCh3;
        private SelectableButton _btnShowCh4;
        private SelectableButton _btnShowCh5;
        private SelectableButton _btnShowCh6;
        private SelectableButton _btnShowCh7;
        private SelectableButton _btnShowCh8;
        private SelectableButton _btnView;
        private SelectableButton _btnEQMag;
        private SelectableButton _btnEQPha;
        private MyComboBox _comB;
        private MyComboBox _comEQType;
        private MyComboBox _comHPF;
        private MyComboBox _comLPF;
        private MyComboBox _comQ;
        private MyComboBox _comWN;
        private NewFirControl _ctrlFir0;
        private NewFirControl _ctrlFir1;
        private NewFirControl _ctrlFir2;
        private NewFirControl _ctrlFir3;
        private NewFirControl _ctrlFir4;
        private NewFirControl _ctrlFir5;
        private NewFirControl _ctrlFir6;
        private NewFirControl _ctrlFir7;
        private TextBlock _EQName;
        private MyComboBox _FirCombobox;
        private Grid _GridDesign;
        private Grid _GridFilter;
        private Grid _gridPeq;
        private CheckBox _Import_Magnitude;
        private TextBlock _lblHPF;
        private TextBlock _lblLPF;
        private LeftFirControl _leftFir0;
        private LeftFirControl _leftFir1;
        private LeftFirControl _leftFir2;
        private LeftFirControl _leftFir3;
        private LeftFirControl _leftFir4;
        private LeftFirControl _leftFir5;
        private LeftFirControl _leftFir6;
        private LeftFirControl _leftFir7;
        private MyBothScrollViewer _msvBtn;
        private MyGrid _myGrid;
        private RowDefinition _RowDesign;
        private RowDefinition _RowFilter;
        private RowDefinition _rowFIR;
        private MyScrollViewer _svEQ;
        private ScrollViewer _svMain;
        private CheckBox _Target_Phase;
        private NumberTextBox _txt_ALT;
        private NumberTextBox _txt_magmaxFreq;
        private NumberTextBox _txt_magminFreq;
        private TextBox _txt_ms;
        private TextBox _txt_numtaps;
        private NumberTextBox _txt_PhaMaxFreq;
        private NumberTextBox _txt_PhaMinFreq;
        private TextBox _txt_wintype;
        private NumberTextBox _txtFreq;
        private NumberTextBox _txtGain;
        private NumberTextBox _txtHPF;
        private TextBlock _txtHPFFreq;
        private TextBlock _txtHPFType;
        private NumberTextBox _txtLPF;
        private TextBlock _txtLPFFreq;
        private TextBlock _txtLPFType;
        private NumberTextBox _txtQ;
        private NumberTextBox _txtValue;
        private MyComboBox _Target_cbType;
        private CheckBox _Maxmag;
        private TextBlock _txt_TG;
        private NumberTextBox _TGLoad_Text;
        private CheckBox _chk_Target_Maxmag;
        private NumberTextBox _txtTarget_Offset;
        private MyCheckBox _chkImportTarget_BMagnitude;
        private MyCheckBox _chk_ImportTarget_Phase;
        private TextBlock _txt_devName;
        private MyCheckBox _Magnitude_SBPhase;
        private MyCheckBox _Magnitude_Phase;
        private MyCheckBox _Phase_SBMagnitude;
        private MyCheckBox _Phase_Magnitude;
        private MyCheckBox _EQ_Phase;
        private MyCheckBox _EQ_SBPhase;
        private DataGrid _EQDataGrid;
        private DataGrid _MagDataGrid;
        private DataGrid _PhaDataGrid;
        private WpfApp.Control.MyBigFIRPannel _myBigFir;
        private WpfApp.Control.MyBigFIRPannel _myBigFir1;
        private WpfApp.Control.MyBigFIRPannel _myBigFir2;
        private WpfApp.Control.MyBigFIRPannel _myBigFir3;
        private WpfApp.Control.MyBigFIRPannel _myBigFir4;
        private WpfApp.Control.MyBigFIRPannel _myBigFir5;
        private WpfApp.Control.MyBigFIRPannel _myBigFir6;
        private WpfApp.Control.MyBigFIRPannel _myBigFir7;
        private WpfApp.Control.MyBigFIRPannel _myBigFir8;
        private WpfApp.Control.MyBigEqualizer _myEq;
        private CheckBox _chkGenerate_Fir;

        /// <summary>
        /// The curve editor inside myEq; ItemDict holds one item per channel, keyed by the channel
        /// name.
        /// </summary>
        public AppControl.MyBigEqualizer Eq
        {
            get => myEq.Eq;
        }

        /// <summary>
        /// Drawing panel that holds the EQ, speaker, target and result lines and the designed FIR;
        /// every line in this form goes through this one.
        /// </summary>
        public AppControl.MyBigFIRPannel bigFir
        {
            get => myBigFir.FirPan;
        }

        public AppControl.MyBigFIRPannel bigFir1
        {
            get => myBigFir1.FirPan;
        }

        public AppControl.MyBigFIRPannel bigFir2
        {
            get => myBigFir2.FirPan;
        }

        public AppControl.MyBigFIRPannel bigFir3
        {
            get => myBigFir3.FirPan;
        }

        public AppControl.MyBigFIRPannel bigFir4
        {
            get => myBigFir4.FirPan;
        }

        public AppControl.MyBigFIRPannel bigFir5
        {
            get => myBigFir5.FirPan;
        }

        public AppControl.MyBigFIRPannel bigFir6
        {
            get => myBigFir6.FirPan;
        }

        public AppControl.MyBigFIRPannel bigFir7
        {
            get => myBigFir7.FirPan;
        }

        public AppControl.MyBigFIRPannel bigFir8
        {
            get => myBigFir8.FirPan;
        }

        /// <summary>
        /// Dependency property wrapper; the shown code only reads and writes it through these
        /// accessors.
        /// </summary>
        public bool IsGPAForm
        {
            get => (bool)GetValue(IsGPAFormProperty);
            set => SetValue(IsGPAFormProperty, value);
        }

        /// <summary>
        /// Read-only; _fs is set once in the constructor.
        /// </summary>
        public uint fs
        {
            get => _fs;
        }

        /// <summary>
        /// Builds TypeList from "Off" and each high/low pass type with its slopes; a type whose
        /// parameter is 2 gets "12dB" to "48dB" in four steps, any other gets six, from "6dB" to
        /// "48dB".
        /// </summary>
        public FrmFIRDesigner()
        {
            InitializeComponent();
            FIREQFileExtension = ".fireq";
            FIRGenFileExtension = ".txt";
            FirFreNums = 2049;
            eqNumbers = 512;
            _fs = 48000;
            csEQ = new ConcurrentStack<Equalizers>();
            LineColorList = new Dictionary<string, System.Drawing.Color>();
            // Index 0 of TypeList is "Off", which HlpIndex and SetHlpType rely on; the order of
            // the dictionary keys fixes the other indexes.
            TypeList = new[] { "Off" }.Concat(DevCtn.HlpfTypeToParamDic.Keys.SelectMany(t => Slopes(t).Select(r => t + " " + r + "dB"))).ToArray();
            frm = this;
        }

        public string Channel
        {
            get => (string)GetValue(ChannelProperty);
            set => SetValue(ChannelProperty, value);
        }

        public string ChannelType
        {
            get => (string)GetValue(ChannelTypeProperty);
            set => SetValue(ChannelTypeProperty, value);
        }

        /// <summary>
        /// Registers the three dependency properties once per type, before any instance exists.
        /// </summary>
        static FrmFIRDesigner()
        {
            ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(string), typeof(FrmFIRDesigner), "");
            ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(FrmFIRDesigner), "");
            IsGPAFormProperty = ControlExtend.RegisterProperty("IsGPAForm", typeof(bool), typeof(FrmFIRDesigner), false);
        }

        /// <summary>
        /// comB.ItemsSource is set only in InitiEq, so here, in Loaded and in AllChecked it marks
        /// that the view is set up; each time the form becomes visible the channel rows are read
        /// again from the device.
        /// </summary>
        private void frm_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible && comB.ItemsSource != null)
                LoadMyEq(CurMess);
        }

        /// <summary>
        /// Fills the fixed lists and hooks the curve events; it must run only once, since each call
        /// would add the handlers again, which FrmFIRDesigner_Loaded makes sure of.
        /// </summary>
        public void InitiEq()
        {
            // Band numbers 1 to PeqNum; the selected index is the band index used by Band.
            comB.ItemsSource = Enumerable.Range(1, Eq.PeqNum).ToList();
            // Band types of the magnitude view; the phase view adds the all-pass bands (phase only).
            EQItemsForMag = new List<string> { "PEQ", "Low shelf", "High shelf" };
            EQItemsForPhase = EQItemsForMag.Concat(new[] { "All pass 1st", "All pass 2nd" }).ToList();
            comEQType.ItemsSource = EQItemsForMag;
            comHPF.ItemsSource = TypeList;
            comLPF.ItemsSource = TypeList;
            comQ.ItemsSource = new[] { 0.5f, 0.707f, 1f, 1.41f, 2f, 4f, 8f };
            comWN.ItemsSource = new[] { "Rectangular", "Hann", "Hamming", "Blackman", "Kaiser" };
            // Index 2 is Hamming; index 4, Kaiser, is the one that enables the attenuation box in
            // winType_SelectionChanged.
            comWN.SelectedIndex = 2;
            bigFir.ListDic["FIR"] = bigFir;
            Eq.EqItemChanged += Eq_EqItemChanged;
            Eq.PeqMoved += Eq_PeqMoved;
            myEq.RenderSizeChanged += myEq_RenderSizeChanged;
            isMagOn = isPhaOn = true;
            // Each click flips the flag, then phaOnandmagOnEvent updates the buttons and tabs and
            // rebuilds the result.
            BtnMag.Click += (s, e) => { isMagOn = !isMagOn; phaOnandmagOnEvent(); };
            BtnPha.Click += (s, e) => { isPhaOn = !isPhaOn; phaOnandmagOnEvent(); };
            foreach (NewFirControl ctrl in FirControls)
                ctrl.CreateButtonClick += ctrlFir_CreateButtonClick;
        }

        public void LoadMyEq(DevMess mess)
        {
            // One curve per FIR channel of the device (at most eight rows).
            if (mess == null || comB.ItemsSource == null)
                return;
            // Channel names in the order of the device's FIR table; a ninth and later channel gets
            // no row.
            List<string> chans = mess._dicFir.Keys.Take(8).ToList();
            LeftFirControl[] lefts = { leftFir0, leftFir1, leftFir2, leftFir3, leftFir4, leftFir5, leftFir6, leftFir7 };
            System.Drawing.Color[] colors = { System.Drawing.Color.SteelBlue, System.Drawing.Color.Orange, System.Drawing.Color.LimeGreen, System.Drawing.Color.Red,
                System.Drawing.Color.Violet, System.Drawing.Color.Gold, System.Drawing.Color.Cyan, System.Drawing.Color.White };
            for (int i = 0; i < 8; i++)
            {
                // Rows past the channel count are hidden; with three channels rows 0 to 2 show and
                // rows 3 to 7 collapse.
                Visibility vis = i < chans.Count ? Visibility.Visible : Visibility.Collapsed;
                lefts[i].Visibility = FirControls[i].Visibility = vis;
                if (i >= chans.Count)
                    continue;
                lefts[i].Channel = FirControls[i].Channel = lefts[i].ChannelName = chans[i];
                // A curve that already exists keeps its colour and bands; only new channels get
                // the colour of their row.
                if (!Eq.ItemDict.ContainsKey(chans[i]))
                    Eq.AddItem(chans[i]).Color = colors[i];
            }
            FirCombobox.ItemsSource = chans;
            // Selecting index 0 raises FirCombobox_SelectionChanged, which sets Channel; a channel
            // that is still present stays selected.
            if (chans.Count > 0 && !chans.Contains(Channel))
                FirCombobox.SelectedIndex = 0;
        }

        /// <summary>
        /// mess may be null, which clears the device name; LoadMyEq then returns without touching
        /// the rows.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            txt_devName.Text = mess?.DevName;
            LoadMyEq(mess);
        }

        private void MagMax_Click(object sender, RoutedEventArgs e)
        {
            isMagnitudeToMax = Maxmag.IsChecked;
            SpeakerOffsetChange();
        }

        private void chk_Target_Maxmag_Click(object sender, RoutedEventArgs e)
        {
            isTargetMagnitudeToMax = chk_Target_Maxmag.IsChecked;
            TargetOffsetChange();
        }

        /// <summary>
        /// Example: offset 3 dB with a peak of 92 dB and to-max ticked adds 3 - 92 = -89 dB to each
        /// row, so the peak lands at 3 dB; with no import the table becomes null and the speaker
        /// line goes away.
        /// </summary>
        private void SpeakerOffsetChange()
        {
            // The speaker's magnitude moved by the offset, or so that its maximum is 0 dB.
            dtSpeakerAddOffset = AddOffset(dtImportSpeaker, speakerMagOffset - (isMagnitudeToMax == true ? speakerMagMaxOffset : 0));
            GeneralEQLine();
        }

        /// <summary>
        /// Same as SpeakerOffsetChange, for the target table and its own offset and maximum.
        /// </summary>
        private void TargetOffsetChange()
        {
            dtTargetAddOffset = AddOffset(dtTarget, targetMagOffset - (isTargetMagnitudeToMax == true ? targetMagMaxOffset : 0));
            GeneralEQLine();
        }

        private void AllChecked(object sender, RoutedEventArgs e)
        {
            // Every channel's curve shown or hidden (once the view is set up).
            if (comB.ItemsSource == null)
                return;
            bool visible = ((CheckBox)sender).IsChecked == true;
            foreach (var itm in Eq.ItemDict.Values)
                itm.Visible = visible;
            // The eight show buttons follow the checkbox so they match the curves.
            foreach (SelectableButton btn in new[] { btnShowCh1, btnShowCh2, btnShowCh3, btnShowCh4, btnShowCh5, btnShowCh6, btnShowCh7, btnShowCh8 })
                btn.IsSelected = visible;
            bigFir.SetAllVisible(visible);
            EqChanged();
        }

        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
            // The button's new state is sent as 1 or 0; the link flag is false, so only the
            // selected channel changes.
            btnBypass.IsSelected = !btnBypass.IsSelected;
            UpdateEQBypass(Channel, ChannelType, (byte)(btnBypass.IsSelected ? 1 : 0), false);
        }

        /// <summary>
        /// val is a flag, any non-zero value bypasses; the undo snapshot covers only the selected
        /// channel.
        /// </summary>
        public void UpdateEQBypass(string channel, string chantype, byte val, bool chanLink)
        {
            // Every band of the channel (of every channel when linked) bypassed or not.
            GetEqualizers();
            // With chanLink true every curve in ItemDict is changed, otherwise only the one keyed
            // by channel.
            foreach (var itm in Eq.ItemDict.Where(d => chanLink || d.Key == channel).Select(d => d.Value))
                itm.Hlpf.Peq.Points.ForEach(p => p.Bypass = val != 0);
            EqChanged();
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // An EQ file saved by btnSave_Click becomes the channel's bands.
            var itm = CurItem;
            // With no selected channel the dialog is never shown, because the null test comes
            // first in the condition.
            OpenFileDialog dlg = new OpenFileDialog { Filter = "FIR EQ (*" + FIREQFileExtension + ")|*" + FIREQFileExtension };
            if (itm == null || dlg.ShowDialog() != true)
                return;
            Equalizers eqs = JsonConvert.DeserializeObject<Equalizers>(File.ReadAllText(dlg.FileName));
            // Snapshot taken before the bands are overwritten, so Ctrl+Z brings the old ones back.
            GetEqualizers();
            AppControl.MyBigEqualizer.SetBands(itm, eqs.Peqlist, eqs.Hlps);
            EqChanged();
        }

        public void phaOnandmagOnEvent()
        {
            // Mag / Pha on: the speaker's magnitude / phase is corrected only inside the rows of its grid
            // (whose tab is usable then), else at every frequency.
            BtnMag.IsSelected = tabMag.IsEnabled = isMagOn;
            BtnPha.IsSelected = tabPha.IsEnabled = isPhaOn;
            // The result depends on the flags through GenerateLinesToResult1, so it is rebuilt
            // here.
            ResultChanged();
        }

        /// <summary>
        /// Flips only the band selected in comB (Band).
        /// </summary>
        private void btnOnOff_Click(object sender, RoutedEventArgs e)
        {
            var itm = CurItem;
            if (itm == null)
                return;
            GetEqualizers();
            EqPoint p = itm.Hlpf.Peq.GetItem(Band);
            p.Bypass = !p.Bypass;
            EqChanged();
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            ResetFIREQ();
        }

        public void ResetFIREQ()
        {
            // The channel's bands back to the default point, high and low pass off.
            var itm = CurItem;
            if (itm == null)
                return;
            GetEqualizers();
            // Each band gets the equalizer's shared default point (EqPForAll); the filters get the
            // high and low pass of a new HlpfItem.
            for (int i = 0; i < itm.Hlpf.Peq.Points.Count; i++)
                ResetEQInfo(i, EQType.EQ);
            ResetEQInfo(0, EQType.Hpf);
            ResetEQInfo(0, EQType.Lpf);
            EqChanged();
        }

        /// <summary>
        /// Writes the channel's high/low pass and bands as JSON in the format btnImport_Click
        /// reads; the default file name is the channel name.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            var itm = CurItem;
            SaveFileDialog dlg = new SaveFileDialog { Filter = "FIR EQ (*" + FIREQFileExtension + ")|*" + FIREQFileExtension, FileName = Channel };
            if (itm == null || dlg.ShowDialog() != true)
                return;
            File.WriteAllText(dlg.FileName, JsonConvert.SerializeObject(new Equalizers { Hlps = AppControl.MyBigEqualizer.ToHlp(itm), Peqlist = AppControl.MyBigEqualizer.ToPeq(itm) }));
        }

        /// <summary>
        /// A filter row of height 0 means the design view is showing, so each click switches to the
        /// other view.
        /// </summary>
        private void btnView_Click(object sender, RoutedEventArgs e)
        {
            // Switches between the EQ design view and the nine result panels.
            ShowFilter(RowFilter.Height.Value == 0);
        }

        /// <summary>Chooses the band table's columns to show (FrmColumns, which shows their names as resources: their texts).</summary>
        private void btnColumns_Click(object sender, RoutedEventArgs e)
        {
            // Column index to header text; the dialog returns its choice by the same indexes.
            var cols = EQDataGrid.Columns;
            var names = Enumerable.Range(0, cols.Count).ToDictionary(i => i, i => (string)cols[i].Header);
            var frm = new SubForm.FrmColumns(names, Enumerable.Range(0, cols.Count).ToDictionary(i => i, i => cols[i].Visibility == Visibility.Visible)) { Owner = Window.GetWindow(this) };
            // The dialog gets each header's resource under the header name, so it can show the
            // text of the current language.
            foreach (string name in names.Values)
                frm.Resources[name] = Lang.FindResource(name);
            // Column visibility changes only when the dialog returns true.
            if (frm.ShowDialog() == true)
                for (int i = 0; i < cols.Count; i++)
                    cols[i].Visibility = frm.ColumnsVisible[i] ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>Shows the nine result panels (the Filter view), else the EQ design view.</summary>
        public void ShowFilter(bool filter)
        {
            // Filter view: filter row 600 and design row 0; design view: 0 and 300.
            IsFilter = filter;
            RowFilter.Height = new GridLength(filter ? 600 : 0);
            RowDesign.Height = new GridLength(filter ? 0 : 300);
            btnView.IsSelected = btnFilter.IsSelected = filter;
            btnDesign.IsSelected = !filter;
        }

        /// <summary>
        /// With the table null, SpeakerOffsetChange gives a null offset table and the speaker line
        /// is removed.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            dtImportSpeaker = null;
            SpeakerOffsetChange();
        }

        private void btn_Target_Clear_Click(object sender, RoutedEventArgs e)
        {
            dtTarget = null;
            TargetOffsetChange();
        }

        private float ComputeQ(AppControl.MyBigEqualizer.Peq peq)
        {
            // The band's own Q, as FrmEQ computes it.
            return peq.Q;
        }

        /// <summary>
        /// Applies a preset Q to the selected band; the Q list holds floats, so the cast matches,
        /// and nothing happens while updating is set or no channel is selected.
        /// </summary>
        private void comQ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var itm = CurItem;
            if (itm == null || updating || comQ.SelectedItem == null)
                return;
            GetEqualizers();
            itm.Hlpf.Peq.GetItem(Band).Q = (float)comQ.SelectedItem;
            EqChanged();
        }

        /// <summary>
        /// Order matters: the EQ line refreshes dtCalEQ, the result is built from it, and the FIR
        /// is designed only when there is a result.
        /// </summary>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            GeneralEQLine();
            GenerateLinesToResult1();
            if (dtForResult != null)
                GenFIRAndDraw(dtForResult);
        }

        /// <summary>
        /// Parses with the invariant culture, so "1e3" gives 1000 and "1,5" fails; any failure
        /// gives 0.
        /// </summary>
        private decimal ChangeDataToD(string strData)
        {
            decimal d;
            return decimal.TryParse(strData, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>
        /// Selecting the clicked row's channel raises FirCombobox_SelectionChanged, so the design
        /// that follows uses that channel.
        /// </summary>
        private void ctrlFir_CreateButtonClick(object obj)
        {
            NewFirControl ctrl = obj as NewFirControl;
            if (ctrl != null && ctrl.Channel != null)
                FirCombobox.SelectedItem = ctrl.Channel;
            btnCreate_Click(obj, null);
        }

        /// <summary>
        /// Only the selected channel's values sit in the boxes, so they are refreshed just for it;
        /// the line is always redrawn.
        /// </summary>
        private void Eq_EqItemChanged(AppControl.MyEqItem item)
        {
            // A point dragged on the curve: show its values and the new line.
            if (item.Channel == Channel)
                ResetEQParams();
            GeneralEQLine();
        }

        private void Eq_HlpMoved(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only a drag on the selected channel's curve refreshes the grid, since the grid shows
        /// that channel's bands.
        /// </summary>
        private void Eq_PeqMoved(object sender, EventArgs e)
        {
            // The grid follows a band dragged on the curve.
            if (sender == CurItem)
                ResetEQDataGrid(curEQChangeType);
        }

        /// <summary>
        /// Called before each change to the bands; nothing is pushed when no channel is selected.
        /// </summary>
        private void GetEqualizers()
        {
            // Undo: the channel's bands before a change.
            var itm = CurItem;
            if (itm != null)
                csEQ.Push(new Equalizers { Hlps = AppControl.MyBigEqualizer.ToHlp(itm), Peqlist = AppControl.MyBigEqualizer.ToPeq(itm) });
        }

        /// <summary>
        /// The view selector is 1 in the phase view and 0 in the magnitude view; the speaker and
        /// target entries are set to null when their tables are missing.
        /// </summary>
        private void GeneralEQLine()
        {
            // The channel's curve (magnitude or phase) on the result panel.
            var itm = CurItem;
            if (itm == null)
                return;
            // Rebuilds dtCalEQ each time, so GenerateLinesToResult1 always starts from the current
            // bands.
            dtCalEQ = AppControl.MyBigEqualizer.CurveTable(itm, eqNumbers);
            Point[] pts = null;
            bigFir.GeneratePoints(dtCalEQ, ref pts, curEQChangeType == EQChangeType.Phase ? 1 : 0);
            bigFir.GenData["EQ"] = pts;
            bigFir.LineColorList["EQ"] = itm.Color;
            foreach (var kv in new[] { new { Key = "Speaker", Dt = dtSpeakerAddOffset }, new { Key = "Target", Dt = dtTargetAddOffset } })
            {
                pts = null;
                if (kv.Dt != null)
                    bigFir.GeneratePoints(kv.Dt, ref pts, curEQChangeType == EQChangeType.Phase ? 1 : 0);
                bigFir.GenData[kv.Key] = pts;
            }
            RedrawFir();
        }

        private void BigFir_PeqMoved(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Popping does not push the restored state, so each Ctrl+Z steps one snapshot further back
        /// and there is no redo.
        /// </summary>
        public void EqResetButton()
        {
            // Undo: the last bands saved by GetEqualizers.
            Equalizers eqs;
            var itm = CurItem;
            if (itm != null && csEQ.TryPop(out eqs))
            {
                AppControl.MyBigEqualizer.SetBands(itm, eqs.Peqlist, eqs.Hlps);
                EqChanged();
            }
        }

        /// <summary>
        /// Runs once: the set-up flag is set by InitiEq, so the window loading again does nothing.
        /// </summary>
        private void FrmFIRDesigner_Loaded(object sender, RoutedEventArgs e)
        {
            if (comB.ItemsSource != null)
                return;
            InitiEq();
            // The limits must be set before the range grids are built, since
            // Ranges_CollectionChanged fills new rows from minFc and maxFc.
            GetMaxMinValues();
            ResetMagOrPhaDataGrid();
            phaOnandmagOnEvent();
            // Channels are loaded last, after the lists and handlers they rely on exist.
            LoadMyEq(CurMess);
        }

        /// <summary>
        /// The gain range is symmetric, -MaxDb to +MaxDb, and the high and low pass share the EQ's
        /// frequency range.
        /// </summary>
        private void GetMaxMinValues()
        {
            minFc = (uint)AppControl.MyBigEqualizer.MinHz;
            maxFc = (uint)AppControl.MyBigEqualizer.MaxHz;
            minHpfFc = minLpfFc = minFc;
            maxHpfFc = maxLpfFc = maxFc;
            minGain = -AppControl.MyBigEqualizer.MaxDb;
            maxGain = AppControl.MyBigEqualizer.MaxDb;
            minQ = EqItem.MinQ;
            maxQ = EqItem.MaxQ;
        }

        private void Load_Click(object sender, RoutedEventArgs e)
        {
            LoadSpeaker(false);
        }

        private void btn_Target_File_Click(object sender, RoutedEventArgs e)
        {
            LoadTarget(false);
        }

        /// <summary>
        /// Returns the largest magnitude read; with no valid row, double.MinValue cast to float
        /// gives negative infinity.
        /// </summary>
        public float ReadSpeakerDataTxt(string path, ref DataTable dt)
        {
            return ReadRows(File.ReadAllLines(path), ref dt);
        }

        // Rows of frequency, magnitude (dB) and phase (degrees), a line each, into dt; the largest magnitude.
        private float ReadRows(string[] lines, ref DataTable dt)
        {
            double maxMag = double.MinValue, count = 0;
            bool isWarning = false;
            foreach (string line in lines)
            {
                // Trailing '\r' of clipboard lines is accepted, since NumberStyles.Float allows
                // trailing white space.
                string[] data = line.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                double f;
                // Header and comment lines are skipped.
                if (data.Length >= 2 && double.TryParse(data[0], NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                    AddImportRow(dt, data, 0, 1, data.Length > 2 ? 2 : -1, ref maxMag, ref isWarning, ref count);
            }
            // The warning is shown once for all rejected lines, not once per line.
            if (isWarning)
                Common.ShowMsgBox(GetText("FIRImportWarning"));
            return (float)maxMag;
        }

        /// <summary>
        /// The frequency column of dt is read back as double, so the table must have the structure
        /// from MagPhaseToFir.GetDataStructure; count is incremented for each row kept.
        /// </summary>
        public void AddImportRow(DataTable dt, string[] data, int FrequencyIndex, int MagnitudeIndex, int PhaseIndex, ref double maxMag, ref bool isWarning, ref double count)
        {
            double f, m, ph = 0;
            // Rows 100, 200, 150, 180 keep 100 and 200; 150 and 180 are rejected because each is
            // compared with the last kept frequency, 200, so equal frequencies are rejected too.
            if (!double.TryParse(data[FrequencyIndex], NumberStyles.Float, CultureInfo.InvariantCulture, out f)
                || !double.TryParse(data[MagnitudeIndex], NumberStyles.Float, CultureInfo.InvariantCulture, out m)
                || (PhaseIndex >= 0 && !double.TryParse(data[PhaseIndex], NumberStyles.Float, CultureInfo.InvariantCulture, out ph))
                || (dt.Rows.Count > 0 && f <= (double)dt.Rows[dt.Rows.Count - 1][0]))
            {
                // Not a number, or not above the previous frequency: left out.
                isWarning = true;
                return;
            }
            // A PhaseIndex below 0 leaves ph at 0.
            dt.Rows.Add(f, m, ph);
            maxMag = Math.Max(maxMag, m);
            count++;
        }

        /// <summary>
        /// Resamples the speaker table at each frequency of dtTarget through
        /// MagPhaseToFir.GetMoreData; dtTarget must not be null.
        /// </summary>
        public static DataTable SpeakerPoint(DataTable dtTarget, DataTable dtSpeaker)
        {
            // The speaker's response at the target's frequencies.
            return MagPhaseToFir.GetMoreData(dtSpeaker, dtTarget.Rows.Cast<DataRow>().Select(r => Convert.ToDouble(r[0])).ToArray());
        }

        /// <summary>
        /// Applies the chosen high pass type and slope; with no selected channel the EqPoint is
        /// null and nothing changes.
        /// </summary>
        private void MyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetHlpType(CurItem?.Hlpf.Hp, comHPF);
        }

        /// <summary>
        /// Same for the low pass.
        /// </summary>
        private void MyComboBox2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetHlpType(CurItem?.Hlpf.Lp, comLPF);
        }

        private void MyComboBox3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void MyComboBox4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void MyComboBox5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void MyComboBox6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void MyComboBox7_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void MyComboBox8_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void MyComboBox9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void MyComboBox10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Channel may become null when nothing is selected, and then CurItem is null and the calls
        /// below return early.
        /// </summary>
        private void FirCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Channel = FirCombobox.SelectedItem as string;
            EQName.Text = Channel;
            // Undo snapshots belong to the previous channel, so they are dropped.
            csEQ.Clear();
            ResetEQParams();
            ResetEQDataGrid(curEQChangeType);
            GeneralEQLine();
        }

        /// <summary>
        /// The boxes show the newly selected band.
        /// </summary>
        private void comB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ResetEQParams();
        }

        /// <summary>
        /// Only Kaiser (index 4) uses the attenuation value, so the box is enabled for it alone.
        /// </summary>
        private void winType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            txt_wintype.Text = comWN.SelectedItem as string;
            txt_ALT.IsEnabled = comWN.SelectedIndex == 4;
        }

        /// <summary>
        /// Until the equalizer has a size, its lines cannot be placed, so they are built again once
        /// it has one.
        /// </summary>
        private void myEq_RenderSizeChanged()
        {
            // Laid out: the lines can now be drawn at the view's size.
            GeneralEQLine();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Magnitude tab shows the curves' magnitude, the Phase tab their phase (not a grid's own selection).
            TabControl tabs = (TabControl)sender;
            // SelectionChanged bubbles up from the grids and combo boxes inside the tabs, so only
            // the tab control's own event switches the view.
            if (e.OriginalSource != sender)
                return;
            if (tabs.SelectedItem == tabMag)
                btnEQMag_Click(sender, e);
            else if (tabs.SelectedItem == tabPha)
                btnEQPha_Click(sender, e);
        }

        private void TabTtem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A tab switched off while shown: back to the EQ grid.
            TabItem tab = (TabItem)sender;
            // Index 0 is the EQ grid tab, which is never switched off here.
            if (!tab.IsEnabled && tab.IsSelected)
                tabGrids.SelectedIndex = 0;
        }

        /// <summary>
        /// Parsed on each keystroke; partial text such as "-" fails and keeps the old offset until
        /// a number is typed.
        /// </summary>
        private void txtValue_Changed(object sender, TextChangedEventArgs e)
        {
            // The speaker's magnitude offset (dB) as it is typed.
            float v;
            if (float.TryParse(txtValue.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            {
                speakerMagOffset = v;
                SpeakerOffsetChange();
            }
        }

        /// <summary>
        /// Same as txtValue_Changed, for the target offset.
        /// </summary>
        private void txtTarget_Offset_TextChanged(object sender, TextChangedEventArgs e)
        {
            float v;
            if (float.TryParse(txtTarget_Offset.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            {
                targetMagOffset = v;
                TargetOffsetChange();
            }
        }

        /// <summary>
        /// Enter applies the box that raised it; ApplyBox tells the boxes apart by reference.
        /// </summary>
        private void txtValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                ApplyBox((TextBox)sender);
        }

        private void txtValue_LostFocus(object sender, RoutedEventArgs e)
        {
            ApplyBox((TextBox)sender);
        }

        /// <summary>
        /// Leaving the box applies it again; an unparsable text keeps the last offset.
        /// </summary>
        private void txtTarget_Offset_LostFocus(object sender, RoutedEventArgs e)
        {
            float v;
            if (float.TryParse(txtTarget_Offset.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                targetMagOffset = v;
            TargetOffsetChange();
        }

        /// <summary>
        /// Ctrl+Z undoes the last band change; the grids and the attenuation box forward their keys
        /// here too.
        /// </summary>
        private void txtValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Z && Keyboard.Modifiers == ModifierKeys.Control)
                EqResetButton();
        }

        private void altText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                altText_LostFocus(sender, e);
        }

        /// <summary>
        /// "200" becomes 150, "5" becomes 20, and text that is not a number becomes 60.
        /// </summary>
        private void altText_LostFocus(object sender, RoutedEventArgs e)
        {
            // Kaiser stop-band attenuation, 20 to 150 dB.
            float v;
            if (!float.TryParse(txt_ALT.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                v = 60;
            txt_ALT.Text = Math.Max(20, Math.Min(150, v)).ToString(CultureInfo.InvariantCulture);
        }

        private void altText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            txtValue_PreviewKeyDown(sender, e);
        }

        private void txt_ALT_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The selected index is stored as the band's CurveType; in the phase view indexes 3 and 4
        /// are the all-pass types.
        /// </summary>
        private void MyComboBox_EQType(object sender, SelectionChangedEventArgs e)
        {
            var itm = CurItem;
            if (itm == null || updating || comEQType.SelectedIndex < 0)
                return;
            GetEqualizers();
            itm.Hlpf.Peq.GetItem(Band).CurveType = comEQType.SelectedIndex;
            EqChanged();
        }

        /// <summary>
        /// The tap count must be 1 to 4096; 1024 taps at 48000 Hz shows "21.33" ms as the filter
        /// length.
        /// </summary>
        private void GenFIRAndDraw(DataTable dtResult)
        {
            // Designs the FIR, shows its response and writes it to the channel of the device.
            int taps;
            float alt;
            if (!int.TryParse(txt_numtaps.Text, out taps) || taps < 1 || taps > 2 * (FirFreNums - 1))
            {
                Common.ShowMsgBox(GetText("FIRTapsError"));
                return;
            }
            // An unreadable attenuation falls back to 60 dB, the same default as
            // altText_LostFocus.
            if (!float.TryParse(txt_ALT.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out alt))
                alt = 60;
            // With no window selected, index -1 becomes 0.
            DesgnFir = GenFIR(dtResult, taps, alt, Math.Max(0, comWN.SelectedIndex));
            txt_ms.Text = (taps * 1000.0 / fs).ToString("F2", CultureInfo.InvariantCulture);
            bigFir.FS = (int)fs;
            bigFir.desgnFir = DesgnFir;
            RedrawFir();
            FIRParam fir;
            // The device is written only when the box is ticked, a device and its message exist
            // and the channel is in its FIR table.
            if (chkGenerate_Fir.IsChecked == true && CurDevRel != null && CurMess != null && Channel != null && CurMess._dicFir.TryGetValue(Channel, out fir))
            {
                // The new coefficients replace the channel's stored ones before they are sent.
                fir.FirValue.Clear();
                fir.FirValue.AddRange(DesgnFir);
                if (FirTransfer.Write(CurDevRel.Guid, (ushort)fir.channlIndex, fir.FirValue))
                    AfterGeneralFir?.Invoke(Channel);
            }
        }

        /// <summary>
        /// Uses the form's sample rate and FirFreNums frequency points; windowtype is the window
        /// list index.
        /// </summary>
        public float[] GenFIR(DataTable dtResult, int tapsnum, float alt, int windowtype)
        {
            return FirDesign.MagAndPhToFir(tapsnum, dtResult, fs, FirFreNums, windowtype, alt);
        }

        /// <summary>
        /// Copies alpha as well as the colour channels.
        /// </summary>
        private System.Drawing.Color ChangeBrush2Argb(SolidColorBrush brush)
        {
            return System.Drawing.Color.FromArgb(brush.Color.A, brush.Color.R, brush.Color.G, brush.Color.B);
        }

        private void Clipboard_Click(object sender, RoutedEventArgs e)
        {
            LoadSpeaker(true);
        }

        private void btn_Target_Clip_Click(object sender, RoutedEventArgs e)
        {
            LoadTarget(true);
        }

        public void RestComboBox()
        {
            // The channel list again from the device's FIR rows.
            LoadMyEq(CurMess);
        }

        public void RestComb(string thisChannel)
        {
            // Shows the curve of the given channel.
            if (FirCombobox.Items.Contains(thisChannel))
                FirCombobox.SelectedItem = thisChannel;
        }

        private void BtnFIRSave_Click(object sender, RoutedEventArgs e)
        {
            // The designed coefficients, one a line (FrmNewFIR imports this file).
            SaveFileDialog dlg = new SaveFileDialog { Filter = "FIR (*" + FIRGenFileExtension + ")|*" + FIRGenFileExtension, FileName = FirName.Text };
            // With no design the dialog is not shown.
            if (DesgnFir == null || dlg.ShowDialog() != true)
                return;
            // Each coefficient is written on its own line, formatted by FirTransfer.FormatCoef.
            File.WriteAllLines(dlg.FileName, DesgnFir.Select(FirTransfer.FormatCoef));
            txblPath.Text = dlg.FileName;
        }

        /// <summary>
        /// Set in the constructor; its index is what HlpIndex and SetHlpType store and read, with 0
        /// as "Off".
        /// </summary>
        public string[] TypeList { get; set; }

        /// <summary>
        /// Row headers count from 1, like the Band column.
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// The Band column counts from 1, so band 3 is index 2; the headers "Freq", "Gain" and "Q"
        /// pick the value, and values out of range are clamped.
        /// </summary>
        private void EQDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var itm = CurItem;
            DataRowView row = e.Row.Item as DataRowView;
            if (itm == null || row == null || e.EditAction != DataGridEditAction.Commit)
                return;
            EqPoint p = itm.Hlpf.Peq.GetItem((int)row["Band"] - 1);
            TextBox box = e.EditingElement as TextBox;
            float v;
            // A value that is not a number leaves the band unchanged, and no undo snapshot is
            // pushed.
            if (box == null || !float.TryParse(box.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                return;
            GetEqualizers();
            switch (e.Column.Header as string)
            {
                case "Freq": p.ParamFreq = Math.Max(minFc, Math.Min(maxFc, v)); break;
                case "Gain": p.EqDB = Math.Max(minGain, Math.Min(maxGain, v)); break;
                case "Q": p.Q = Math.Max(minQ, Math.Min(maxQ, v)); break;
            }
            // The grid is refilled once its edit has ended.
            Dispatcher.BeginInvoke(new Action(EqChanged));
        }

        private float dB2Angle(float dBValue)
        {
            return 0;
        }

        private float Angle2dB(float angleValue)
        {
            return 0;
        }

        /// <summary>
        /// Builds a new table each time from the bands, so the grid never edits the table directly;
        /// changes go to the bands and the grid is rebuilt.
        /// </summary>
        private void ResetEQDataGrid(EQChangeType eqChangeType)
        {
            // The channel's bands as rows: the grid edits them like the boxes, with the band types of the view.
            var itm = CurItem;
            if (itm == null)
                return;
            List<string> types = eqChangeType == EQChangeType.Phase ? EQItemsForPhase : EQItemsForMag;
            // updating keeps MyComboBox_EQType from writing back while the list and index are set
            // here.
            updating = true;
            comEQType.ItemsSource = types;
            comEQType.SelectedIndex = itm.Hlpf.Peq.GetItem(Band).CurveType;
            updating = false;
            DataTable dt = new DataTable();
            dt.Columns.Add("Band", typeof(int));
            dt.Columns.Add("On", typeof(bool));
            dt.Columns.Add("Type", typeof(int));
            // Each row carries the type list, so the type combo in a row offers the types of the
            // current view.
            dt.Columns.Add("Types", typeof(object));
            dt.Columns.Add("Freq", typeof(float));
            dt.Columns.Add("Gain", typeof(float));
            dt.Columns.Add("Q", typeof(float));
            dt.Columns[0].ReadOnly = true;
            for (int i = 0; i < itm.Hlpf.Peq.Points.Count; i++)
            {
                EqPoint p = itm.Hlpf.Peq.Points[i];
                dt.Rows.Add(i + 1, !p.Bypass, p.CurveType, types, p.ParamFreq, p.EqDB, p.Q);
            }
            EQDataGrid.ItemsSource = dt.DefaultView;
        }

        /// <summary>
        /// The click toggles the band of the clicked row, whatever row is selected.
        /// </summary>
        private void EQDGbtnOnOff_Click(object sender, RoutedEventArgs e)
        {
            // The row's band on or off.
            var itm = CurItem;
            DataRowView row = ((FrameworkElement)sender).DataContext as DataRowView;
            if (itm == null || row == null)
                return;
            GetEqualizers();
            EqPoint p = itm.Hlpf.Peq.GetItem((int)row["Band"] - 1);
            p.Bypass = !p.Bypass;
            // The grid is rebuilt after the click has finished, not while its button is still
            // handling it.
            Dispatcher.BeginInvoke(new Action(EqChanged));
        }

        private void EQDGcomEQType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The row's band type (not the grid's selection).
            e.Handled = true;
            var itm = CurItem;
            MyComboBox box = (MyComboBox)sender;
            DataRowView row = box.DataContext as DataRowView;
            if (itm == null || row == null || box.SelectedIndex < 0)
                return;
            EqPoint p = itm.Hlpf.Peq.GetItem((int)row["Band"] - 1);
            // Rebuilding the grid sets each row's combo to its stored type, which raises this
            // event again; equal types return here, with no snapshot and no further rebuild.
            if (p.CurveType == box.SelectedIndex)
                return;
            GetEqualizers();
            p.CurveType = box.SelectedIndex;
            Dispatcher.BeginInvoke(new Action(EqChanged));
        }

        /// <summary>
        /// For EQType.EQ, i is the band index; for Hpf and Lpf, i is ignored.
        /// </summary>
        private void ResetEQInfo(int i, EQType type)
        {
            // Band i, or the high / low pass, back to its starting values.
            var itm = CurItem;
            if (itm == null)
                return;
            var fresh = new AppControl.MyBigEqualizer.HlpfItem();
            if (type == EQType.Hpf)
                itm.Hlpf.Hp = fresh.Hp;
            else if (type == EQType.Lpf)
                itm.Hlpf.Lp = fresh.Lp;
            else
                itm.Hlpf.Peq.SetItem(i, new EqPoint(Eq.EqPForAll.ParamFreq, Eq.EqPForAll.EqDB, Eq.EqPForAll.Q));
        }

        private void ResetMagOrPhaDataGrid()
        {
            // The frequency ranges in which the speaker's magnitude / phase is corrected: one over the whole band each.
            MagOC = new ObservableCollection<AppControl.MagOrPhaProperty>();
            PhaOC = new ObservableCollection<AppControl.MagOrPhaProperty>();
            foreach (var oc in new[] { MagOC, PhaOC })
            {
                // Subscribed before the first Add, so the starting rows already get the full band
                // and are switched on.
                oc.CollectionChanged += Ranges_CollectionChanged;
                oc.Add(new AppControl.MagOrPhaProperty());
            }
            MagDataGrid.ItemsSource = MagOC;
            PhaDataGrid.ItemsSource = PhaOC;
        }

        // A row added (in code or in a grid) covers the whole band until it is edited; the result follows any added or removed row.
        private void Ranges_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // With minFc 20 and maxFc 20000 a new row covers 20 to 20000 Hz and is on; a removal
            // has no new items and only rebuilds the result.
            if (e.NewItems != null)
                foreach (AppControl.MagOrPhaProperty r in e.NewItems)
                {
                    r.MinValue = (int)minFc;
                    r.MaxValue = (int)maxFc;
                    r.MinFreq = r.MinValue;
                    r.MaxFreq = r.MaxValue;
                    r.ON = true;
                }
            ResultChanged();
        }

        /// <summary>
        /// Both grids hold MagOrPhaProperty rows, so one handler serves both.
        /// </summary>
        private void PhaDGbtnOnOff_Click(object sender, RoutedEventArgs e)
        {
            MagDGbtnOnOff_Click(sender, e);
        }

        private void MagDGbtnOnOff_Click(object sender, RoutedEventArgs e)
        {
            // The row's range on or off (not the grid's new-row placeholder).
            var row = ((FrameworkElement)sender).DataContext as AppControl.MagOrPhaProperty;
            if (row == null)
                return;
            row.ON = !row.ON;
            ResultChanged();
        }

        // A range typed into the magnitude or phase grid: kept valid (else the old value), then the result and the FIR follow.
        private void RangeCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            var row = e.Row.Item as AppControl.MagOrPhaProperty;
            TextBox box = e.EditingElement as TextBox;
            string col = e.Column.Header as string;
            if (row == null || box == null || e.EditAction != DataGridEditAction.Commit)
                return;
            // SetFreq validates the text; the value kept is written back to the box, so a rejected
            // entry shows the old value.
            row.SetFreq(col, box.Text);
            box.Text = (col == "MinFreq" ? row.MinFreq : row.MaxFreq).ToString(CultureInfo.InvariantCulture);
            // The result is rebuilt after the edit has ended.
            Dispatcher.BeginInvoke(new Action(ResultChanged));
        }

        // The result line again, and the FIR once one is designed.
        private void ResultChanged()
        {
            GeneralEQLine();
            GenerateLinesToResult1();
            // With no EQ curve there is no result, and the lines stay as they are.
            if (dtForResult == null)
                return;
            Point[] pts = null;
            bigFir.GeneratePoints(dtForResult, ref pts, curEQChangeType == EQChangeType.Phase ? 1 : 0);
            bigFir.GenData["Result"] = pts;
            // Once a FIR exists each change designs it again and, if ticked, sends it to the
            // device again.
            if (DesgnFir != null)
                GenFIRAndDraw(dtForResult);
            else
                RedrawFir();
        }

        private void GenerateLinesToResult1()
        {
            // Result = EQ + target - speaker (magnitude; phase where its box is ticked) at the EQ's points,
            // the speaker only inside the ranges of the magnitude / phase grids while Mag / Pha is on.
            if (dtCalEQ == null)
                return;
            // A copy, so dtCalEQ keeps the plain EQ for the EQ line.
            dtForResult = dtCalEQ.Copy();
            double[] freqs = dtForResult.Rows.Cast<DataRow>().Select(r => (double)r[0]).ToArray();
            // The target is resampled at the EQ's frequencies, so row i of both tables is the same
            // frequency.
            DataTable tg = dtTargetAddOffset == null ? null : MagPhaseToFir.GetMoreData(dtTargetAddOffset, freqs);
            for (int i = 0; i < freqs.Length; i++)
            {
                DataRow r = dtForResult.Rows[i];
                if (tg != null && ChkImportTarget_BMagnitude.IsChecked == true)
                    r[1] = (double)r[1] + (double)tg.Rows[i][1];
                if (tg != null && Chk_ImportTarget_Phase.IsChecked == true)
                    r[2] = (double)r[2] + (double)tg.Rows[i][2];
            }
            if (dtSpeakerAddOffset == null)
                return;
            // Both the magnitude and the phase of the speaker are passed through MirrorMagnitude
            // before they are summed.
            dtSpeakerMirror = MagPhaseToFir.MirrorMagnitude(MagPhaseToFir.MirrorMagnitude(dtSpeakerAddOffset, MagnitudeOrPhase.Magnitude), MagnitudeOrPhase.Phase);
            // Null range collections (Mag or Pha off) let Sum2Data1 apply the speaker at every
            // frequency.
            if (Import_Magnitude.IsChecked == true)
                dtForResult = MagPhaseToFir.Sum2Data1(dtForResult, dtSpeakerMirror, isMagOn ? MagOC : null, isPhaOn ? PhaOC : null, MagnitudeOrPhase.Magnitude);
            if (Magnitude_Phase.IsChecked == true)
                dtForResult = MagPhaseToFir.Sum2Data1(dtForResult, dtSpeakerMirror, isMagOn ? MagOC : null, isPhaOn ? PhaOC : null, MagnitudeOrPhase.Phase);
        }

        /// <summary>
        /// A clicked row selects the same band in comB, whose handler fills the value boxes.
        /// </summary>
        private void EQDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (EQDataGrid.SelectedIndex >= 0)
                comB.SelectedIndex = EQDataGrid.SelectedIndex;
        }

        private void PhaDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            RangeCellEditEnding(e);
        }

        private void MagDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            RangeCellEditEnding(e);
        }

        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            txtValue_PreviewKeyDown(sender, e);
        }

        /// <summary>
        /// Returns null when the row or its cell presenter has not been created.
        /// </summary>
        public DataGridCell GetCell(DataGrid dg, int row, int column)
        {
            DataGridRow r = GetRow(dg, row);
            var cells = r == null ? null : GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(r);
            return cells?.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
        }

        public DataGridRow GetRow(DataGrid dg, int index)
        {
            // A row scrolled out of view has no container until it is brought into view.
            DataGridRow row = dg.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
            if (row == null && index >= 0 && index < dg.Items.Count)
            {
                dg.ScrollIntoView(dg.Items[index]);
                dg.UpdateLayout();
                row = dg.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
            }
            return row;
        }

        private T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // The first T below parent, depth first.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                Visual v = VisualTreeHelper.GetChild(parent, i) as Visual;
                T child = v as T ?? (v == null ? null : GetVisualChild<T>(v));
                if (child != null)
                    return child;
            }
            return null;
        }

        /// <summary>
        /// updating is set while the boxes and combos are filled, so their handlers do not write
        /// the values back or push undo snapshots.
        /// </summary>
        private void ResetEQParams()
        {
            // The selected band's and the high/low pass's values in their boxes.
            var itm = CurItem;
            if (itm == null)
                return;
            updating = true;
            EqPoint p = itm.Hlpf.Peq.GetItem(Band);
            txtFreq.Text = p.ParamFreq.ToString(CultureInfo.InvariantCulture);
            txtGain.Text = p.EqDB.ToString(CultureInfo.InvariantCulture);
            txtQ.Text = p.Q.ToString(CultureInfo.InvariantCulture);
            comEQType.SelectedIndex = p.CurveType;
            btnOnOff.IsSelected = !p.Bypass;
            // Shown as bypassed only when every band is; with no bands All returns true.
            btnBypass.IsSelected = itm.Hlpf.Peq.Points.All(b => b.Bypass);
            comHPF.SelectedIndex = HlpIndex(itm.Hlpf.Hp);
            comLPF.SelectedIndex = HlpIndex(itm.Hlpf.Lp);
            txtHPF.Text = itm.Hlpf.Hp.ParamFreq.ToString(CultureInfo.InvariantCulture);
            txtLPF.Text = itm.Hlpf.Lp.ParamFreq.ToString(CultureInfo.InvariantCulture);
            txtHPFFreq.Text = txtHPF.Text + " Hz";
            txtLPFFreq.Text = txtLPF.Text + " Hz";
            txtHPFType.Text = comHPF.SelectedItem as string;
            txtLPFType.Text = comLPF.SelectedItem as string;
            updating = false;
        }

        /// <summary>
        /// Switches to the magnitude view: the grid gets the magnitude types and the lines show
        /// magnitude.
        /// </summary>
        private void btnEQMag_Click(object sender, RoutedEventArgs e)
        {
            curEQChangeType = EQChangeType.Magnitude;
            btnEQMag.IsSelected = true;
            btnEQPha.IsSelected = false;
            ResetEQDataGrid(curEQChangeType);
            GeneralEQLine();
        }

        /// <summary>
        /// Switches to the phase view, which adds the all-pass types and draws phase.
        /// </summary>
        private void btnEQPha_Click(object sender, RoutedEventArgs e)
        {
            curEQChangeType = EQChangeType.Phase;
            btnEQMag.IsSelected = false;
            btnEQPha.IsSelected = true;
            ResetEQDataGrid(curEQChangeType);
            GeneralEQLine();
        }

        /// <summary>
        /// A new array on each access, in the same row order as the leftFir controls used in
        /// LoadMyEq.
        /// </summary>
        private NewFirControl[] FirControls => new[] { ctrlFir0, ctrlFir1, ctrlFir2, ctrlFir3, ctrlFir4, ctrlFir5, ctrlFir6, ctrlFir7 };
        /// <summary>
        /// Set while code fills the controls, so their change handlers skip the write-back.
        /// </summary>
        private bool updating;

        /// <summary>
        /// Null when no channel is selected or it has no curve yet; most handlers return early
        /// then.
        /// </summary>
        private AppControl.MyBigEqualizer.Item CurItem
        {
            get
            {
                AppControl.MyBigEqualizer.Item itm = null;
                if (Channel != null)
                    Eq.ItemDict.TryGetValue(Channel, out itm);
                return itm;
            }
        }

        /// <summary>
        /// No band selected (-1) counts as band 0.
        /// </summary>
        private int Band => Math.Max(0, comB.SelectedIndex);

        /// <summary>
        /// Slope lists in dB; types whose parameter is 2 start at 12 dB, the others at 6 dB.
        /// </summary>
        private static int[] Slopes(string type)
        {
            return DevCtn.HlpfTypeToParamDic[type] == 2 ? new[] { 12, 24, 36, 48 } : new[] { 6, 12, 18, 24, 36, 48 };
        }

        // Index in TypeList of a high/low pass (0 = off).
        private int HlpIndex(EqPoint p)
        {
            if (p.CurveType <= 0)
                return 0;
            // CurveType stores the type's parameter plus 1, so 0 is off; CurveType 3 finds the
            // type whose parameter is 2, and with Angle 24 the text "<type> 24dB" is looked up; a
            // slope not in the list gives -1, no selection.
            string type = DevCtn.HlpfTypeToParamDic.First(d => d.Value == p.CurveType - 1).Key;
            return Array.IndexOf(TypeList, type + " " + p.Angle + "dB");
        }

        private void SetHlpType(EqPoint p, MyComboBox box)
        {
            if (p == null || updating || box.SelectedIndex < 0)
                return;
            GetEqualizers();
            // The type name may contain spaces, so all but the last word is the name and the last
            // word is the slope: "A B 24dB" gives "A B" and 24.
            string[] parts = TypeList[box.SelectedIndex].Split(' ');
            string type = string.Join(" ", parts.Take(parts.Length - 1));
            p.CurveType = box.SelectedIndex == 0 ? 0 : DevCtn.HlpfTypeToParamDic[type] + 1;
            // Choosing "Off" keeps the old slope, so switching the filter on again starts from it.
            p.Angle = box.SelectedIndex == 0 ? p.Angle : int.Parse(parts.Last().Replace("dB", ""));
            EqChanged();
        }

        // A value box confirmed: the value, kept in its range, goes to the band or filter it shows.
        private void ApplyBox(TextBox box)
        {
            var itm = CurItem;
            float v;
            if (itm == null || updating)
                return;
            if (!float.TryParse(box.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            {
                ResetEQParams();
                return;
            }
            EqPoint p = itm.Hlpf.Peq.GetItem(Band);
            // The value to compare comes from the part the box edits; any box other than the four
            // named ones counts as the low pass frequency.
            float old = box == txtFreq ? p.ParamFreq : box == txtGain ? p.EqDB : box == txtQ ? p.Q : box == txtHPF ? itm.Hlpf.Hp.ParamFreq : itm.Hlpf.Lp.ParamFreq;
            // An unchanged value pushes no undo snapshot and redraws nothing.
            if (old == v)
                return;
            GetEqualizers();
            // Values are clamped, so a frequency above maxFc is stored as maxFc, and ResetEQParams
            // in EqChanged then shows the stored value.
            if (box == txtFreq)
                p.ParamFreq = Math.Max(minFc, Math.Min(maxFc, v));
            else if (box == txtGain)
                p.EqDB = Math.Max(minGain, Math.Min(maxGain, v));
            else if (box == txtQ)
                p.Q = Math.Max(minQ, Math.Min(maxQ, v));
            else if (box == txtHPF)
                itm.Hlpf.Hp.ParamFreq = Math.Max(minHpfFc, Math.Min(maxHpfFc, v));
            else
                itm.Hlpf.Lp.ParamFreq = Math.Max(minLpfFc, Math.Min(maxLpfFc, v));
            EqChanged();
        }

        /// <summary>
        /// Refreshes, in order, the boxes, the grid, the curve (only once it has a width) and the
        /// lines.
        /// </summary>
        private void EqChanged()
        {
            ResetEQParams();
            ResetEQDataGrid(curEQChangeType);
            if (myEq.ActualWidth > 0)
            {
                myEq.Redraw();
                myEq.InvalidateVisual();
            }
            GeneralEQLine();
        }

        /// <summary>
        /// The panel is redrawn only after layout has given it a width.
        /// </summary>
        private void RedrawFir()
        {
            if (myBigFir.ActualWidth > 0)
            {
                myBigFir.Redraw();
                myBigFir.InvalidateVisual();
            }
        }

        // A response from a file chosen by the user or from the clipboard's text, or null.
        private DataTable LoadResponse(bool clipboard)
        {
            DataTable dt = MagPhaseToFir.GetDataStructure();
            if (clipboard)
                ReadRows(Clipboard.GetText().Split('\n'), ref dt);
            else
            {
                OpenFileDialog dlg = new OpenFileDialog { Filter = "*.txt|*.txt|*.*|*.*" };
                if (dlg.ShowDialog() != true)
                    return null;
                ReadSpeakerDataTxt(dlg.FileName, ref dt);
                // The path box shows the last file loaded or saved.
                txblPath.Text = dlg.FileName;
            }
            // A single row is too little to make a response, so it counts as nothing loaded.
            return dt.Rows.Count > 1 ? dt : null;
        }

        /// <summary>
        /// Keeps the new table and its peak magnitude for the to-max option, then applies the
        /// offsets and redraws.
        /// </summary>
        private void LoadSpeaker(bool clipboard)
        {
            DataTable dt = LoadResponse(clipboard);
            if (dt == null)
                return;
            dtImportSpeaker = dt;
            // The magnitude column holds doubles, added by AddImportRow.
            speakerMagMaxOffset = dt.Rows.Cast<DataRow>().Max(r => (float)(double)r[1]);
            SpeakerOffsetChange();
        }

        /// <summary>
        /// Same as LoadSpeaker, for the target.
        /// </summary>
        private void LoadTarget(bool clipboard)
        {
            DataTable dt = LoadResponse(clipboard);
            if (dt == null)
                return;
            dtTarget = dt;
            targetMagMaxOffset = dt.Rows.Cast<DataRow>().Max(r => (float)(double)r[1]);
            TargetOffsetChange();
        }

        /// <summary>
        /// Works on a copy so the imported table stays raw; 85 dB with an offset of -3 becomes 82
        /// dB, and a null table stays null.
        /// </summary>
        private static DataTable AddOffset(DataTable dt, float offset)
        {
            if (dt == null)
                return null;
            DataTable res = dt.Copy();
            foreach (DataRow r in res.Rows)
                r[1] = (double)r[1] + offset;
            return res;
        }
    }
}
