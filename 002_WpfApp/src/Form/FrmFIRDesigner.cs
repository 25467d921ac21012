using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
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
    public class FrmFIRDesigner : FrmBase
    {
        /// <summary>
        /// Native entry point for tap generation. It uses Cdecl, so the caller clears the stack and
        /// this attribute has to match how the DLL exports mathfir. The double arrays are passed as
        /// pointers to their first element, with no length, so both must hold as many points as the
        /// native side reads. The return value is a raw native pointer: it has to be copied into
        /// managed memory before it is used.
        /// </summary>
        [DllImport("MagAndPhToFir.dll", EntryPoint = "mathfir", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr mathfir(int taps, double[] magnitude, double[] phase, int windowType, float alt);

        /// <summary>
        /// Raised with a single string argument. Subscribers are attached from outside the form.
        /// </summary>
        public event Action<string> AfterGeneralFir;

        /// <summary>
        /// These three fields are assigned only in the static constructor and stay fixed after it.
        /// </summary>
        public static readonly DependencyProperty ChannelProperty;
        public static readonly DependencyProperty ChannelTypeProperty;
        public static readonly DependencyProperty IsGPAFormProperty;
        private string FIREQFileExtension;
        private string FIRGenFileExtension;
        private Task taskEQChange;
        private int taskSleepTime;
        public bool IsFilter;
        private readonly int FirFreNums;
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
        private uint _fs;
        private DataTable dtCalEQ;
        private DataTable dtEQ;
        private DataTable dtImportSpeaker;
        private DataTable dtTarget;
        private DataTable dtSpeakerAddOffset;
        private DataTable dtTargetAddOffset;
        private DataTable dtSpeakerMirror;
        private DataTable dtSpeakerResult;
        private DataTable dtForResult;
        private float speakerMagOffset;
        private float speakerMagMaxOffset;
        private float targetMagOffset;
        private float targetMagMaxOffset;
        private bool? isMagnitudeToMax;
        private bool? isTargetMagnitudeToMax;
        private bool isMagOn;
        private bool isPhaOn;
        private EQChangeType curEQChangeType;
        private float[] DesgnFir;
        private Dictionary<string, System.Drawing.Color> LineColorList;
        private int eqNumbers;
        private float[] eqMagPoints;
        private float[] eqPhaPoints;
        /// <summary>
        /// ConcurrentStack is last-in, first-out and allows pushes and pops from several threads
        /// without an outer lock.
        /// </summary>
        private ConcurrentStack<Equalizers> csEQ;
        private string old_max_taps_num;
        private ObservableCollection<AppControl.EQProperty> EQMagOC;
        private ObservableCollection<AppControl.EQProperty> EQPhaOC;
        private ObservableCollection<AppControl.MagOrPhaProperty> MagOC;
        private ObservableCollection<AppControl.MagOrPhaProperty> PhaOC;
        private List<String> EQItemsForMag;
        private List<String> EQItemsForPhase;
        private bool allVisibleForMag;
        private bool allVisibleForPha;
        internal FrmFIRDesigner frm;
        private MyCheckBox ChkImportTarget_BMagnitude
        {
            get => null;
        }

        private MyCheckBox Chk_ImportTarget_Phase
        {
            get => null;
        }

        private TextBlock txt_TG
        {
            get => null;
        }

        private NumberTextBox TGLoad_Text
        {
            get => null;
        }

        private CheckBox chk_Target_Maxmag
        {
            get => null;
        }

        private NumberTextBox txtTarget_Offset
        {
            get => null;
        }

        public CheckBox Maxmag
        {
            get => null;
        }

        public TextBox FirName
        {
            get => null;
        }

        public SelectableButton btn144dB
        {
            get => null;
        }

        public SelectableButton btn72dB
        {
            get => null;
        }

        public SelectableButton btnDesign
        {
            get => null;
        }

        public SelectableButton btnFilter
        {
            get => null;
        }

        public SelectableButton btnMagnitude
        {
            get => null;
        }

        public SelectableButton btnPhase
        {
            get => null;
        }

        private SelectableButton btnBypass
        {
            get => null;
        }

        private SelectableButton btnHP
        {
            get => null;
        }

        private SelectableButton btnHPInfo
        {
            get => null;
        }

        private SelectableButton btnLP
        {
            get => null;
        }

        private SelectableButton btnLPInfo
        {
            get => null;
        }

        private SelectableButton BtnMag
        {
            get => null;
        }

        private SelectableButton btnOnOff
        {
            get => null;
        }

        private SelectableButton BtnPha
        {
            get => null;
        }

        private SelectableButton btnShowCh1
        {
            get => null;
        }

        private SelectableButton btnShowCh2
        {
            get => null;
        }

        private SelectableButton btnShowCh3
        {
            get => null;
        }

        private SelectableButton btnShowCh4
        {
            get => null;
        }

        private SelectableButton btnShowCh5
        {
            get => null;
        }

        private SelectableButton btnShowCh6
        {
            get => null;
        }

        private SelectableButton btnShowCh7
        {
            get => null;
        }

        private SelectableButton btnShowCh8
        {
            get => null;
        }

        private SelectableButton btnView
        {
            get => null;
        }

        private SelectableButton btnEQMag
        {
            get => null;
        }

        private SelectableButton btnEQPha
        {
            get => null;
        }

        private MyComboBox comB
        {
            get => null;
        }

        private MyComboBox comEQType
        {
            get => null;
        }

        private MyComboBox comHPF
        {
            get => null;
        }

        private MyComboBox comLPF
        {
            get => null;
        }

        private MyComboBox comQ
        {
            get => null;
        }

        private MyComboBox comWN
        {
            get => null;
        }

        private NewFirControl ctrlFir0
        {
            get => null;
        }

        private NewFirControl ctrlFir1
        {
            get => null;
        }

        private NewFirControl ctrlFir2
        {
            get => null;
        }

        private NewFirControl ctrlFir3
        {
            get => null;
        }

        private NewFirControl ctrlFir4
        {
            get => null;
        }

        private NewFirControl ctrlFir5
        {
            get => null;
        }

        private NewFirControl ctrlFir6
        {
            get => null;
        }

        private NewFirControl ctrlFir7
        {
            get => null;
        }

        private TextBlock EQName
        {
            get => null;
        }

        public MyComboBox FirCombobox
        {
            get => null;
        }

        private Grid GridDesign
        {
            get => null;
        }

        private Grid GridFilter
        {
            get => null;
        }

        private Grid gridPeq
        {
            get => null;
        }

        private CheckBox Import_Magnitude
        {
            get => null;
        }

        private TextBlock lblHPF
        {
            get => null;
        }

        private TextBlock lblLPF
        {
            get => null;
        }

        private LeftFirControl leftFir0
        {
            get => null;
        }

        private LeftFirControl leftFir1
        {
            get => null;
        }

        private LeftFirControl leftFir2
        {
            get => null;
        }

        private LeftFirControl leftFir3
        {
            get => null;
        }

        private LeftFirControl leftFir4
        {
            get => null;
        }

        private LeftFirControl leftFir5
        {
            get => null;
        }

        private LeftFirControl leftFir6
        {
            get => null;
        }

        private LeftFirControl leftFir7
        {
            get => null;
        }

        private MyBothScrollViewer msvBtn
        {
            get => null;
        }

        private MyGrid myGrid
        {
            get => null;
        }

        private RowDefinition RowDesign
        {
            get => null;
        }

        private RowDefinition RowFilter
        {
            get => null;
        }

        private RowDefinition rowFIR
        {
            get => null;
        }

        private MyScrollViewer svEQ
        {
            get => null;
        }

        private ScrollViewer svMain
        {
            get => null;
        }

        private CheckBox Target_Phase
        {
            get => null;
        }

        private NumberTextBox txt_ALT
        {
            get => null;
        }

        private NumberTextBox txt_magmaxFreq
        {
            get => null;
        }

        private NumberTextBox txt_magminFreq
        {
            get => null;
        }

        private TextBox txt_ms
        {
            get => null;
        }

        private TextBox txt_numtaps
        {
            get => null;
        }

        private NumberTextBox txt_PhaMaxFreq
        {
            get => null;
        }

        private NumberTextBox txt_PhaMinFreq
        {
            get => null;
        }

        private TextBox txt_wintype
        {
            get => null;
        }

        private NumberTextBox txtFreq
        {
            get => null;
        }

        private NumberTextBox txtGain
        {
            get => null;
        }

        private NumberTextBox txtHPF
        {
            get => null;
        }

        private TextBlock txtHPFFreq
        {
            get => null;
        }

        private TextBlock txtHPFType
        {
            get => null;
        }

        private NumberTextBox txtLPF
        {
            get => null;
        }

        private TextBlock txtLPFFreq
        {
            get => null;
        }

        private TextBlock txtLPFType
        {
            get => null;
        }

        private NumberTextBox txtQ
        {
            get => null;
        }

        private NumberTextBox txtValue
        {
            get => null;
        }

        private MyComboBox Target_cbType
        {
            get => null;
        }

        private TextBlock txt_devName
        {
            get => null;
        }

        private MyCheckBox Magnitude_SBPhase
        {
            get => null;
        }

        private MyCheckBox Magnitude_Phase
        {
            get => null;
        }

        private MyCheckBox Phase_SBMagnitude
        {
            get => null;
        }

        private MyCheckBox Phase_Magnitude
        {
            get => null;
        }

        private MyCheckBox EQ_Phase
        {
            get => null;
        }

        private MyCheckBox EQ_SBPhase
        {
            get => null;
        }

        private DataGrid EQDataGrid
        {
            get => null;
        }

        private DataGrid MagDataGrid
        {
            get => null;
        }

        private DataGrid PhaDataGrid
        {
            get => null;
        }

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

        public CheckBox chkGenerate_Fir
        {
            get => null;
        }

        public AppControl.MyBigEqualizer Eq
        {
            get => null;
        }

        public AppControl.MyBigFIRPannel bigFir
        {
            get => null;
        }

        public AppControl.MyBigFIRPannel bigFir1
        {
            get => null;
        }

        public AppControl.MyBigFIRPannel bigFir2
        {
            get => null;
        }

        public AppControl.MyBigFIRPannel bigFir3
        {
            get => null;
        }

        public AppControl.MyBigFIRPannel bigFir4
        {
            get => null;
        }

        public AppControl.MyBigFIRPannel bigFir5
        {
            get => null;
        }

        public AppControl.MyBigFIRPannel bigFir6
        {
            get => null;
        }

        public AppControl.MyBigFIRPannel bigFir7
        {
            get => null;
        }

        public AppControl.MyBigFIRPannel bigFir8
        {
            get => null;
        }

        public WpfApp.Control.MyBigEqualizer myEq
        {
            get => null;
        }

        public WpfApp.Control.MyBigFIRPannel myBigFir
        {
            get => null;
        }

        public WpfApp.Control.MyBigFIRPannel myBigFir1
        {
            get => null;
        }

        public WpfApp.Control.MyBigFIRPannel myBigFir2
        {
            get => null;
        }

        public WpfApp.Control.MyBigFIRPannel myBigFir3
        {
            get => null;
        }

        public WpfApp.Control.MyBigFIRPannel myBigFir4
        {
            get => null;
        }

        public WpfApp.Control.MyBigFIRPannel myBigFir5
        {
            get => null;
        }

        public WpfApp.Control.MyBigFIRPannel myBigFir6
        {
            get => null;
        }

        public WpfApp.Control.MyBigFIRPannel myBigFir7
        {
            get => null;
        }

        public WpfApp.Control.MyBigFIRPannel myBigFir8
        {
            get => null;
        }

        public bool IsGPAForm
        {
            get => true;
            set
            {
            }
        }

        public uint fs
        {
            get => 0;
        }

        public FrmFIRDesigner()
        {
        }

        public string Channel
        {
            get => null;
            set
            {
            }
        }

        public string ChannelType
        {
            get => null;
            set
            {
            }
        }

        /// <summary>
        /// Runs once, before the first instance or static member of the form is used, so the
        /// properties exist before any instance binds to them. The defaults are an empty string for
        /// Channel and ChannelType and false for IsGPAForm.
        /// </summary>
        static FrmFIRDesigner()
        {
            ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(string), typeof(FrmFIRDesigner), "");
            ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(FrmFIRDesigner), "");
            // The registered default here is false, while the IsGPAForm wrapper getter returns
            // true without reading the dependency property. A binding or style sees the registered
            // value, but code going through the wrapper sees the getter's value.
            IsGPAFormProperty = ControlExtend.RegisterProperty("IsGPAForm", typeof(bool), typeof(FrmFIRDesigner), false);
        }

        private void frm_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        public void InitiEq()
        {
        }

        public void LoadMyEq(DevMess mess)
        {
        }

        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
        }

        private void MagMax_Click(object sender, RoutedEventArgs e)
        {
        }

        private void chk_Target_Maxmag_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SpeakerOffsetChange()
        {
        }

        private void TargetOffsetChange()
        {
        }

        private void AllChecked(object sender, RoutedEventArgs e)
        {
        }

        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
        }

        public void UpdateEQBypass(string channel, string chantype, byte val, bool chanLink)
        {
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
        }

        public void phaOnandmagOnEvent()
        {
        }

        private void btnOnOff_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
        }

        public void ResetFIREQ()
        {
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnView_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btn_Target_Clear_Click(object sender, RoutedEventArgs e)
        {
        }

        private float ComputeQ(AppControl.MyBigEqualizer.Peq peq)
        {
            return 0;
        }

        private void comQ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
        }

        private decimal ChangeDataToD(string strData)
        {
            return default(decimal);
        }

        private void ctrlFir_CreateButtonClick(object obj)
        {
        }

        private void Eq_EqItemChanged(AppControl.MyEqItem item)
        {
        }

        private void Eq_HlpMoved(object sender, EventArgs e)
        {
        }

        private void Eq_PeqMoved(object sender, EventArgs e)
        {
        }

        private void GetEqualizers()
        {
        }

        private void GeneralEQLine()
        {
        }

        private void BigFir_PeqMoved(object sender, EventArgs e)
        {
        }

        public void EqResetButton()
        {
        }

        private void FrmFIRDesigner_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void GetMaxMinValues()
        {
        }

        private void Load_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btn_Target_File_Click(object sender, RoutedEventArgs e)
        {
        }

        public float ReadSpeakerDataTxt(string path, ref DataTable dt)
        {
            return 0;
        }

        public void AddImportRow(DataTable dt, string[] data, int FrequencyIndex, int MagnitudeIndex, int PhaseIndex, ref double maxMag, ref bool isWarning, ref double count)
        {
        }

        public static DataTable SpeakerPoint(DataTable dtTarget, DataTable dtSpeaker)
        {
            return default(DataTable);
        }

        private void MyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void MyComboBox2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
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

        private void FirCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void comB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void winType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void myEq_RenderSizeChanged()
        {
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void TabTtem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void txtValue_Changed(object sender, TextChangedEventArgs e)
        {
        }

        private void txtTarget_Offset_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void txtValue_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void txtValue_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void txtTarget_Offset_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void txtValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void altText_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void altText_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void altText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void txt_ALT_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void MyComboBox_EQType(object sender, SelectionChangedEventArgs e)
        {
        }

        private void GenFIRAndDraw(DataTable dtResult)
        {
        }

        /// <summary>
        /// The parameters line up with mathfir's: tapsnum with taps, alt with alt (both float), and
        /// windowtype with windowType.
        /// </summary>
        public float[] GenFIR(DataTable dtResult, int tapsnum, float alt, int windowtype)
        {
            return default(float[]);
        }

        private System.Drawing.Color ChangeBrush2Argb(SolidColorBrush brush)
        {
            return default(System.Drawing.Color);
        }

        private void Clipboard_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btn_Target_Clip_Click(object sender, RoutedEventArgs e)
        {
        }

        public void RestComboBox()
        {
        }

        public void RestComb(string thisChannel)
        {
        }

        private void BtnFIRSave_Click(object sender, RoutedEventArgs e)
        {
        }

        public string[] TypeList { get; set; }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void EQDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        private float dB2Angle(float dBValue)
        {
            return 0;
        }

        private float Angle2dB(float angleValue)
        {
            return 0;
        }

        private void ResetEQDataGrid(EQChangeType eqChangeType)
        {
        }

        private void EQDGbtnOnOff_Click(object sender, RoutedEventArgs e)
        {
        }

        private void EQDGcomEQType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void ResetEQInfo(int i, EQType type)
        {
        }

        private void ResetMagOrPhaDataGrid()
        {
        }

        private void PhaDGbtnOnOff_Click(object sender, RoutedEventArgs e)
        {
        }

        private void MagDGbtnOnOff_Click(object sender, RoutedEventArgs e)
        {
        }

        private void GenerateLinesToResult1()
        {
        }

        private void EQDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void PhaDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        private void MagDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        public DataGridCell GetCell(DataGrid dg, int row, int column)
        {
            return default(DataGridCell);
        }

        public DataGridRow GetRow(DataGrid dg, int index)
        {
            return default(DataGridRow);
        }

        private T GetVisualChild<T>(Visual parent) where T : Visual
        {
            return default(T);
        }

        private void ResetEQParams()
        {
        }

        private void btnEQMag_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnEQPha_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
