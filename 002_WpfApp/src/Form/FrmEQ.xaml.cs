using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevOperate;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp.Form
{
#pragma warning disable 1591

    /// <summary>
    /// FrmEQ.xaml 的交互逻辑
    /// </summary>

    public class FrmEQ : FrmBase
    {
        private Grid _gridPeq;
        private Grid _grdChannel;
        private NumberTextBox _txtLPF;
        private NumberTextBox _txtHPF;
        private NumberTextBox _txtFreq;
        private NumberTextBox _txtQ;
        private NumberTextBox _txtGain;
        private TextBlock _lblLPF;
        private TextBlock _lblHPF;
        private TextBlock _txtHPFType;
        private TextBlock _txtHPFFreq;
        private TextBlock _txtLPFType;
        private TextBlock _txtLPFFreq;
        private TextBlock _EQName;
        private TextBlock _txtChannel;
        private SelectableButton _btnHidden;
        private SelectableButton _btnHP;
        private SelectableButton _btnLP;
        private SelectableButton _btnHPInfo;
        private SelectableButton _btnLPInfo;
        private SelectableButton _btnOnOff;
        private SelectableButton _btnPhase;
        private SelectableButton _btnCopy;
        private SelectableButton _btnPaste;
        private SelectableButton _btnView;
        private SelectableButton _btnBypass;
        private SelectableButton _btnPresent;
        private SelectableButton _btnReset;
        private StackPanel _stackEQ;
        private MyEqualizer _myEq;
        private MyScrollViewer _svEQ;
        private MyComboBox _comLPF;
        private MyComboBox _comHPF;
        private MyComboBox _comEQType;
        private MyComboBox _comQ;
        private MyGrid _myGrid;
        private Grid _grd;
        private Grid _grdToolBox;

        private MyGrid myGrid { get { return null; } }
        private Grid grdChannel { get { return null; } }
        private Grid gridPeq { get { return null; } }
        private Grid grd { get { return null; } }
        private Grid grdToolBox { get { return null; } }
        private NumberTextBox txtLPF { get { return null; } }
        private NumberTextBox txtHPF { get { return null; } }
        private NumberTextBox txtFreq { get { return null; } }
        private NumberTextBox txtQ { get { return null; } }
        private NumberTextBox txtGain { get { return null; } }
        private TextBlock txtHPFType { get { return null; } }
        private TextBlock txtHPFFreq { get { return null; } }
        private TextBlock txtLPFType { get { return null; } }
        private TextBlock txtLPFFreq { get { return null; } }
        private TextBlock txtChannel { get { return null; } }
        private TextBlock lblLPF { get { return null; } }
        private TextBlock lblHPF { get { return null; } }
        private TextBlock EQName { get { return null; } }
        private SelectableButton btnHidden { get { return null; } }
        private SelectableButton btnHPInfo { get { return null; } }
        private SelectableButton btnLPInfo { get { return null; } }
        private SelectableButton btnHP { get { return null; } }
        private SelectableButton btnLP { get { return null; } }
        private SelectableButton btnOnOff { get { return null; } }
        private SelectableButton btnBypass { get { return null; } }
        private SelectableButton btnCopy { get { return null; } }
        private SelectableButton btnPaste { get { return null; } }
        private SelectableButton btnPhase { get { return null; } }
        private SelectableButton btnView { get { return null; } }
        private SelectableButton btnPresent { get { return null; } }
        private SelectableButton btnReset { get { return null; } }
        private StackPanel stackEQ { get { return null; } }
        public MyEqualizer myEq { get { return null; } }
        private MyScrollViewer svEQ { get { return null; } }
        private MyComboBox comLPF { get { return null; } }
        private MyComboBox comHPF { get { return null; } }
        private MyComboBox comEQType { get { return null; } }
        private MyComboBox comQ { get { return null; } }

        public string Channel { get { return null; } set { } }
        public string ChannelType { get { return null; } set { } }

        AppControl.MyEqualizer.ComputeHlpFunction _computeHpf;
        AppControl.MyEqualizer.ComputeHlpFunction _computeLpf;
        AppControl.MyEqualizer.ComputeFunction _computeQ;
        /// <summary>
        /// Gain bounds in dB terms used by the gain input; the defaults give a symmetric range of
        /// -20 to +20.
        /// </summary>
        float maxGain = 20;
        float maxQ = 20;
        uint maxFc = 20000;
        uint maxHpfFc = 20000;
        uint maxLpfFc = 20000;
        /// <summary>
        /// Per-name Q limits, kept apart from the single minQ and maxQ defaults so each type can
        /// carry its own range.
        /// </summary>
        Dictionary<string, float> maxQList = new Dictionary<string, float>();
        /// <summary>
        /// Lower gain bound, mirroring maxGain so that 0 sits in the middle of the range.
        /// </summary>
        float minGain = -20;
        /// <summary>
        /// Lowest accepted Q. With maxQ this gives a default range of 0.1 to 20, so a Q of 0 is
        /// outside it.
        /// </summary>
        float minQ = 0.1f;
        /// <summary>
        /// Frequency bounds for PEQ bands and both pass filters default to 20 to 20000, with
        /// separate fields so HPF and LPF limits can differ from the band limits.
        /// </summary>
        uint minFc = 20;
        uint minHpfFc = 20;
        uint minLpfFc = 20;
        Dictionary<string, float> minQList = new Dictionary<string, float>();

        /// <summary>
        /// Static, so every FrmEQ instance reads and writes the same map. The instance field
        /// visibleMap below is separate, and each page has its own.
        /// </summary>
        private static Dictionary<string, bool> VisibleMap = new Dictionary<string, bool>();

        /// <summary>
        /// If no value is set, ChannelType falls back to "OutChannelType" and Channel to
        /// "OutChannel". Both defaults are set here in the registration.
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty =
          ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(FrmEQ), "OutChannelType");
        public static readonly DependencyProperty ChannelProperty =
            ControlExtend.RegisterProperty("Channel", typeof(string), typeof(FrmEQ), "OutChannel");
        /// <summary>
        /// Filter ids mapped to display names and to list positions, both keyed by the id byte.
        /// </summary>
        Dictionary<byte, string> _HPFIdNames;
        Dictionary<byte, int> _HPFIdIndex;

        public FrmEQ()
        {
        }
        private Dictionary<string, string> chanList;
        private void FrmEQ_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        public event Action<FrmEQ> PopWindow;
        private void MyEq_PeqChanged(object obj)
        {
        }

        /// <summary>
        /// Set when the page is created, so the first time difference measured against it counts
        /// from construction, not from the first drag.
        /// </summary>
        DateTime lastUpdHlpTime = DateTime.Now;
        private void Eq_HlpMoved(object sender, EventArgs e)
        {
        }
        private void Eq_HlpMouseUp(object sender, EventArgs e)
        {
        }
        private void ResetButtonText()
        {
        }
        private void Eq_PeqMoved(object sender, EventArgs e)
        {
        }

        private void Eq_EqMouseUp(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Exposes the equalizer control under the AppControl type. It returns the same object as
        /// myEq, so callers of either property see the same instance.
        /// </summary>
        public AppControl.MyEqualizer Eq
        {
            get { return myEq; }
        }

        Dictionary<string, SelectableButton> btnChanList = new Dictionary<string, SelectableButton>();
        Dictionary<string, CheckBox> cbxChanList = new Dictionary<string, CheckBox>();
        List<EQButton> EQButtonList = new List<EQButton>();        
        Dictionary<string, double> HpfScale = new Dictionary<string, double>();
        Dictionary<string, double> LpfScale = new Dictionary<string, double>();
        /// <summary>
        /// Eleven brushes, indexed by position. An index of 11 or more is outside the list.
        /// </summary>
        List<SolidColorBrush> brushList = new List<System.Windows.Media.SolidColorBrush>() { Brushes.Snow, Brushes.Crimson, Brushes.Coral, Brushes.DodgerBlue,
                                                                            Brushes.RosyBrown, Brushes.Gold, Brushes.DarkTurquoise, Brushes.DarkCyan,
                                                                            Brushes.DeepSkyBlue, Brushes.OrangeRed, Brushes.Cyan, };
        List<SolidColorBrush> selectedBrushList = new List<SolidColorBrush>();
        public void InitiEq()
        {
        }

        #region eq 类型
        /// <summary>
        /// Per-type lookup tables for filter names, gain limits and type codes. They start empty
        /// and must be filled before any lookup, or the indexer throws KeyNotFoundException.
        /// </summary>
        Dictionary<int, string> hlpTypeList = new Dictionary<int, string>();
        Dictionary<string, float> minGList = new Dictionary<string, float>();
        Dictionary<string, float> maxGList = new Dictionary<string, float>();
        Dictionary<int, int> eqTypeList = new Dictionary<int, int>();
        Dictionary<string, bool> visibleMap = new Dictionary<string, bool>();
        /// <summary>
        /// Maps each of the keys 0 to 6 to a distinct value in 0 to 6, so no two keys share a
        /// target. For example, key 0 gives 3 and key 6 gives 1. Lookups outside 0 to 6 have no
        /// entry.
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
        /// <summary>
        /// Ten fixed colours, indexed by position. This list is one shorter than brushList, so an
        /// index valid there can be out of range here.
        /// </summary>
        private System.Windows.Media.Color[] colorlist = new System.Windows.Media.Color[]{ System.Windows.Media.Color.FromArgb(255, 240, 0, 0),  
            System.Windows.Media.Color.FromArgb(255, 255, 143, 27),  System.Windows.Media.Color.FromArgb(255, 225, 225, 0),    System.Windows.Media.Color.FromArgb(255,188, 228,20), 
            System.Windows.Media.Color.FromArgb(255, 70, 253, 35), System.Windows.Media.Color.FromArgb(255, 150, 220, 50),       System.Windows.Media.Color.FromArgb(255, 0 , 255, 255),     
             System.Windows.Media.Color.FromArgb(255,0,  200, 255),System.Windows.Media.Color.FromArgb(255,0,  100, 255),      System.Windows.Media.Color.FromArgb(255, 50,  0, 255) };         


        #endregion

        /// <summary>
        /// These fields hold the values taken before an edit, so that update calls can be given the
        /// old value alongside the new one.
        /// </summary>
        Peq[] oldEQ;
        Hlpf oldHpf;
        Hlpf oldLpf;
        private string[] linkChans;
        /// <summary>
        /// Keyed by channel name. Each entry holds an array of stacks, not a single stack.
        /// </summary>
        private Dictionary<string, Stack[]> dicStack;
        private Dictionary<string, Stack[]> dicRelStack;
        #region 页面消息处理
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void ResetEQButtonList()
        {
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess) { }
        private void GetMaxMinValues()
        {
        }
        private void SetComboItems()
        {
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void BtnEQ_Click(object sender, RoutedEventArgs e)
        {
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        protected override void OnInChannelChanged()
        {
        }
        public void ResetChannelButton()
        {
        }

        #endregion
        protected override void OnOutChannelChanged()
        {
        }
        #region 画图标绘制
        private void myEq_RenderSizeChanged()
        {
        }
        private void Eq_EqItemChanged(AppControl.EqItem item)
        {
        }
        private void ResetButton()
        {

        }
        /// <summary>
        /// Delegates the equalizer uses to compute the curve. They start unset, so whatever is
        /// assigned here is the function that gets called.
        /// </summary>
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
        /// A null band gives a Q of 0 instead of throwing. Otherwise the band's own Q is passed
        /// through, narrowed to float.
        /// </summary>
        private float ComputeQ(AppControl.MyEqualizer.Peq peq)
        {
            if (peq == null)
                return 0f;
            return (float)peq.Q;
        }
        /// <summary>
        /// A null filter gives 0. Any other filter gives 3, whatever its settings.
        /// </summary>
        private ushort ComputeHpf(AppControl.MyEqualizer.Hlp peq)
        {
            if (peq == null)
                return 0;
            return 3;
        }
        /// <summary>
        /// Behaves the same as ComputeHpf: 0 for null and 3 otherwise.
        /// </summary>
        private ushort ComputeLpf(AppControl.MyEqualizer.Hlp peq)
        {
            if (peq == null)
                return 0;
            return 3;
        }
        #endregion
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void ResetEQ()
        { }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public void ResetEQLine(string chanType)
        {
        }
        #region 编辑输出
        private void btnOnOff_Click(object sender, RoutedEventArgs e)
        {
        }
        private void txtGainLostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void txtQLostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void txtFreqLostFocus(object sender, RoutedEventArgs e)
        {
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void txtKeyDown(object sender, KeyEventArgs e)
        {
        }
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnPresent_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnView_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
        }
        [SuppressMessage("Microsoft.MaintainabilityRules", "CA1502")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506")]
        private string ImportJsonObj(JsonFormatClass.AutoFir auto, string chan)
        {
            return null;
        }
        private bool pasteEQ()
        {
            return true;
        }
        private void btnPaste_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
        }

        public void Refresh_HLpf_DataContext()
        {
        }
        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnHP_Click(object sender, RoutedEventArgs e)
        {
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void btnLP_Click(object sender, RoutedEventArgs e)
        {
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void txtHPFLostFocus(object sender, RoutedEventArgs e)
        {
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void txtLPFLostFocus(object sender, RoutedEventArgs e)
        {
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void txtLPF_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void txtHPF_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void txtGain_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void comLPF_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void comHPF_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void ResetCurChanEQItemLockParam()
        {
        }
        private void ResetEQItemLockParam(int eqItemIndex, int val, string name)
        {
        }
        private void comEQType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void comQ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion
        /// <summary>
        /// With resetEQLine left at its default of true, the EQ line is reset after the bypass
        /// update, so callers that update several channels in a row can pass false to skip that
        /// step.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public void UpdateEQBypass(string channel, string chantype, Peq[] oldvals, byte val, bool chanLink, bool resetEQLine = true)
        {
        }
        /// <summary>
        /// Overload without old values or link flag, for single-channel bypass changes.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public void UpdateEQBypass(string channel, string chantype, byte val)
        {
        }
        /// <summary>
        /// Applies one bypass value to a whole channel type, with chanLink deciding whether linked
        /// channels follow.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public void UpdateTotalEQBypass(string chantype, byte val, bool chanLink)
        {
        }
        [SuppressMessage("Microsoft.Design", "CA1062: Validate arguments of public methods.")]
        public void UpdateTotalEQBypass(string chantype, byte val)
        {
        }

        /// <summary>
        /// This is a System.Timers.Timer, so Elapsed runs on a thread-pool thread and not the UI
        /// thread. Any control access from UpdateTimer_Elapsed has to go through the Dispatcher.
        /// </summary>
        Timer updateTimer;
        /// <summary>
        /// Flag guarding the stretch while the page is being filled. Handlers can check it so that
        /// control changes made during setup are not treated as user edits.
        /// </summary>
        bool initing = false;

        /// <summary>
        /// Magnitude and phase arrays keyed by channel, used when drawing the response and phase
        /// views.
        /// </summary>
        public Dictionary<string, double[]> MagList;
        public Dictionary<string, double[]> PhaList;

        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {

        }
        private void GetLinkInfo(string channel, string chantype, string moudle, string para)
        {
        }
        /// <summary>
        /// chanLink defaults to true, so unless a caller opts out, the change is also applied to
        /// linked channels.
        /// </summary>
        private void UpdateEQ(string channel, string chantype, Peq old, string param, int idx, bool chanLink = true)
        { }

        private void UpdateHPF(Hlpf old, string param)
        {
        }
        /// <summary>
        /// Arguments are the visibility flag, whether the phase view is active, and the index of
        /// the current band.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062: Validate arguments of public methods.")]
        internal void UpdateEQ(bool visible, bool phase, int curIdx)
        {
        }

        private void UpdateLPF(Hlpf old, string param)
        {
        }


        #region Number Keyboard
        private void txtFreq_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void txtQ_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void txtGain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void txtHPF_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void txtLPF_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion


        #region 工具栏按键
        private void btnHidden_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SelectableButton_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
        }
        #endregion


        private void cbxChan_Checked(object sender, RoutedEventArgs e)
        {
        }

        public void MyEQ_DrawCurve(string chan)
        {

        }

        // EQ 算法
        #region Eq Algorithm
        private void ResetEQAndHLP(ref EQAlgorithm.tHlpfParam[] hlps, ref EQAlgorithm.tEqParam[] peqlist, string chan)
        {
        }

        /// <summary>
        /// Looks up a filter type through a key-to-value map such as hlpfTypes.
        /// </summary>
        private int GetHpfTypeValue(Dictionary<int, int> myDict, int type)
        {
            return 0;
        }

        /// <summary>
        /// Converts a filter-type name into the algorithm's eHLPFType enum.
        /// </summary>
        public static EQAlgorithm.eHLPFType MapStringToEnum(string input)
        {
            return default(EQAlgorithm.eHLPFType);
        }
        #endregion

        /// <summary>
        /// Values follow declaration order with no explicit numbers: PEQ is 0 and NOTCH is 14.
        /// Inserting or reordering members changes the numbers of every member after that point.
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
