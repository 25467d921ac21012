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
    public partial class FrmFIRDesigner : FrmBase
    {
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

        public AppControl.MyBigEqualizer Eq
        {
            get => myEq.Eq;
        }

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
