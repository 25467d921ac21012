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
        /// <summary>
        /// Defaults to false, so a new panel starts unselected until a caller sets it.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = ControlExtend.RegisterProperty(nameof(IsSelected), typeof(bool), typeof(ALInputControl), false);
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string rather than null, so readers need no null check.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = ControlExtend.RegisterProperty(nameof(Title), typeof(string), typeof(ALInputControl), string.Empty);
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Also defaults to an empty string, so a panel with no channel set has an empty key, not
        /// null.
        /// </summary>
        public static readonly DependencyProperty ChannelProperty = ControlExtend.RegisterProperty(nameof(Channel), typeof(string), typeof(ALInputControl), string.Empty);
        public string Channel
        {
            get { return (string)GetValue(ChannelProperty); }
            set { SetValue(ChannelProperty, value); }
        }

        /// <summary>
        /// Defaults to null, so the brush is unset until the host assigns one.
        /// </summary>
        public static readonly DependencyProperty TitleBrushProperty = ControlExtend.RegisterProperty(nameof(TitleBrush), typeof(Brush), typeof(ALInputControl), null);
        public Brush TitleBrush
        {
            get { return (Brush)GetValue(TitleBrushProperty); }
            set { SetValue(TitleBrushProperty, value); }
        }

        /// <summary>
        /// Also null by default.
        /// </summary>
        public static readonly DependencyProperty SelectedTitleBrushProperty = ControlExtend.RegisterProperty(nameof(SelectedTitleBrush), typeof(Brush), typeof(ALInputControl), null);
        public Brush SelectedTitleBrush
        {
            get { return (Brush)GetValue(SelectedTitleBrushProperty); }
            set { SetValue(SelectedTitleBrushProperty, value); }
        }

        /// <summary>
        /// Runs once per type, before the first panel is built, so every panel shares these static
        /// values.
        /// </summary>
        static ALInputControl()
        {
            // Shared by all panels, and public, so any code can change it for every instance at
            // once.
            AutoPri = 5u;
            // Starts empty and is one map for all panels, not one per channel.
            InModeMap = new Dictionary<int, string>();
            // WPF will look up a default style keyed by this type instead of the UserControl
            // style.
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
        private bool isreset;

        /// <summary>
        /// Fetched again from DeviceMgr on every read, so it follows a device switch without being
        /// refreshed by hand.
        /// </summary>
        private DevMess CurMess => DeviceMgr.Instance.GetCurrentMess();

        /// <summary>
        /// Like CurMess, this is read on each access and never cached in the panel.
        /// </summary>
        private DevRelatedInfo DevRel => DeviceMgr.Instance.GetRelatedInfo();

        /// <summary>
        /// Only code in this assembly can change it, while any caller can read it.
        /// </summary>
        public bool IsEditing { get; internal set; }

        private int beforeMuteDelay;

        private int restoreStatusDelay;

        private int open48VDelay;

        public static uint AutoPri;

        public static Dictionary<int, string> InModeMap;
        private Dictionary<string, int> digitalMap;
        private Dictionary<string, string> SourceValMap;

        /// <summary>
        /// Anything already in SourceValMap stays as it is, because this body does not replace it.
        /// </summary>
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
        }

        internal void SetSenseLevel(int idx)
        {
        }

        internal void ResetButton()
        {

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
        }


        private void btnLine_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion


        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
        }


        private void ResetSource(string chn)
        {
        }
        private void btnDante_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnLv2_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnLv1_Click(object sender, RoutedEventArgs e)
        {
        }

        #region [SonaMic]
        private void btnAFC_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
        }

        private void comSensitivityLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void com48V_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        public void ResetSmallAFC()
        {
        }

        internal void SetAFCBypass(string channel, uint val, bool chanLink = true)
        {
        }

        /// <summary>
        /// This preview event tunnels and runs before the child buttons and combo boxes see the
        /// mouse press.
        /// </summary>
        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

        }
        #endregion

        #region [btn_Source]

        private bool reseting;

        private void btn_Analog_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btn_AES_Click(object sender, RoutedEventArgs e)
        {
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
        }

        #region noise
        /// <summary>
        /// WPF can raise Loaded more than once, each time the panel is added to a visual tree
        /// again, so work here may repeat.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void btn_WhiteNoise_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btn_PinkNoise_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btn_Sine_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ChangeAudioNoise(uint noiseVal)
        {
        }
        #endregion

        #endregion

    }
}
