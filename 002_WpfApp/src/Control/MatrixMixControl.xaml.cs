using DevOperate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Control
{
    /// <summary>
    /// MatrixMixControl 的交互逻辑
    /// </summary>
    public partial class MatrixMixControl : UserControl
    {
        /// <summary>
        /// Registers the key and NPA dependency properties with empty-string or false defaults.
        /// </summary>
        static MatrixMixControl()
        {
            OutNPAProperty = ControlExtend.RegisterProperty("OutNPA", typeof(Boolean), typeof(MatrixMixControl), false);
            InNPAProperty = ControlExtend.RegisterProperty("InNPA", typeof(Boolean), typeof(MatrixMixControl), false);
            MixerKeyProperty = ControlExtend.RegisterProperty("MixerKey", typeof(String), typeof(MatrixMixControl), "");
            InKeyProperty = ControlExtend.RegisterProperty("InKey", typeof(String), typeof(MatrixMixControl), "");
            OutKeyProperty = ControlExtend.RegisterProperty("OutKey", typeof(String), typeof(MatrixMixControl), "");
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MatrixMixControl), new System.Windows.FrameworkPropertyMetadata(typeof(MatrixMixControl)));
        }
        private Dictionary<String, ProMixer> _mixerlist;


        internal void ResetWorkMode(String WorkModeKey, uint oldmode)
        {
        }
        private Dictionary<String, TextBlock> _inTextMap, _outTextMap;
        public Dictionary<String, ProMixer> MixerList
        {
            get
            {
                return _mixerlist;
            }
            set
            {
                _mixerlist = value;
            }
        }
        #region Control
        private MyComboBox comMode0
        {
            get { return _comMode0; }
        }
        private MyComboBox comMode1
        {
            get { return _comMode1; }
        }
        private MyBothScrollViewer msvMix
        {
            get { return _msvMix; }
        }
        private Grid grdPic
        {
            get { return _grdPic; }
        }
        private Grid grdBtns
        {
            get { return _grdBtns; }
        }
        private Grid grdWorkMode
        {
            get { return _grdWorkMode; }
        }

        /// <summary>
        /// Static, so every instance shares the same value; only this class can set it.
        /// </summary>
        public static string InChannel
        {
            get;
            private set;
        }
        public static string OutChannel
        {
            get;
            private set;
        }
        private SelectableButton btnMode0
        {
            get { return _btnMode0; }
        }
        private SelectableButton btnMode1
        {
            get { return _btnMode1; }
        }

        private SelectableButton btnReset
        {
            get { return _btnReset; }
        }

        private SelectableButton btnClear
        {
            get { return _btnClear; }
        }

        private NewStyleSlider sliderGain
        {
            get { return _sliderGain; }
        }
        #endregion
        #region Property
        public string InKey
        {
            get { return (String)GetValue(InKeyProperty); }
            set { SetValue(InKeyProperty, value); }
        }
        public static readonly DependencyProperty InKeyProperty;
        public string OutKey
        {
            get { return (String)GetValue(OutKeyProperty); }
            set { SetValue(OutKeyProperty, value); }
        }
        public static readonly DependencyProperty OutKeyProperty;
		public string MixerKey
        {
            get { return (String)GetValue(MixerKeyProperty); }
            set { SetValue(MixerKeyProperty, value); }
        }
        public static readonly DependencyProperty MixerKeyProperty;

        public Boolean OutNPA
        {
            get { return (Boolean)GetValue(OutNPAProperty); }
            set { SetValue(OutNPAProperty, value); }
        }
        public static readonly DependencyProperty OutNPAProperty;

        public Boolean InNPA
        {
            get { return (Boolean)GetValue(InNPAProperty); }
            set { SetValue(InNPAProperty, value); }
        }
        public static readonly DependencyProperty InNPAProperty;

        public DevRelatedInfo DevRel
        {
            get { return WpfApplication.CurDevRel; }
        }
        public DevMess CurMess
        {
            get
            {
                return WpfApplication.CurMess;
            }
        }

        #endregion
        #region Private Field
        private Timer updateTimer;
        private Dictionary<String, Stack> dicStack;
        private Dictionary<String, SelectableButton> btnMap;
        #endregion
        public MatrixMixControl()
        {
            InitializeComponent();
            SetLanguage();
            InitRoute();
        }

        public void InitRoute(Int32 InCount = 4, Int32 OutCount = 4)
        {
        }

        /// <summary>
        /// Setting the selected button also resets the color of every other selected button in
        /// btnMap.
        /// </summary>
        private SelectableButton SelectedButton
        {
            get
            {
                return _selectedButton;
            }
            set
            {
                _selectedButton = value;
                ResetSelectedButtonColor();
            }
        }
        /// <summary>
        /// btnMap must be filled before this runs, or the foreach throws on null.
        /// </summary>
        private void ResetSelectedButtonColor()
        {
            foreach (var item in btnMap)
            {
                if (item.Value.IsSelected && !item.Value.Equals(_selectedButton))
                {
                    item.Value.ResetColor();
                }
            }
        }
        private void Btn_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
        }
        private SelectableButton _selectedButton = null;
        public void CurDeviceChanged(String guid, DevRelatedInfo rel, DevMess mess)
        {
        }
        public void CurDMChanged(String guid, DevRelatedInfo rel, DevMess mess)
        {
        }
        public void ResetButton(String updatechannel = "")
        {
        }
        private Boolean reseting = false;
        /// <summary>
        /// The reseting flag blocks the selection handlers while both combo boxes are changed in
        /// code. Matrix and unknown modes use fixed English strings, not localized text.
        /// </summary>
        private void ResetComboBox()
        {
            reseting = true;
            switch (CurMess.WorkMode)
            {
                case ProWorkMode.SEP:
                    this.comMode0.SelectedItem = LoginWindow.language.GetItemString("SepMode");
                    this.comMode1.SelectedItem = LoginWindow.language.GetItemString("SepMode");
                    break;
                case ProWorkMode.THCV:
                    this.comMode0.SelectedItem = LoginWindow.language.GetItemString("ThcvMode");
                    this.comMode1.SelectedItem = LoginWindow.language.GetItemString("ThcvMode");
                    break;
                case ProWorkMode.VGA4K:
                    this.comMode0.SelectedItem = LoginWindow.language.GetItemString("Vga4kMode");
                    this.comMode1.SelectedItem = LoginWindow.language.GetItemString("Vga4kMode");
                    break;
                case ProWorkMode.OTHER:
                    this.comMode0.SelectedItem = LoginWindow.language.GetItemString("OtherMode");
                    this.comMode1.SelectedItem = LoginWindow.language.GetItemString("OtherMode");
                    break;
                case ProWorkMode.Matrix:
                    this.comMode0.SelectedItem = "Matrix";
                    this.comMode1.SelectedItem = "Matrix";
                    break;
                default:
                    this.comMode0.SelectedItem = "UnKnown";
                    this.comMode1.SelectedItem = "UnKnown";
                    break;
            }
            reseting = false;
        }
        /// <summary>
        /// The key is read as a 1-based number after a four-character prefix. Example: key "Btn_6"
        /// with 4 inputs and 4 outputs gives index 5, line 1, row 2, so innum "0" and outnum "2".
        /// </summary>
        private void GetInOutNum(String key, out String innum, out String outnum)
        {
            Int32 index = Int32.Parse(key.Substring(4)) - 1;
            // Divides by the input count and takes the remainder by the output count. These give a
            // true row and column only when the two counts are equal; a count of zero throws.
            Int32 line = index / CurMess.MatrixIn.Value;
            Int32 row = index % CurMess.MatrixOut.Value + 1;

            // Modes without a route mapping report "0" for both numbers.
            switch (WpfApplication.CurMess.WorkMode)
            {
                case ProWorkMode.SEP:
                case ProWorkMode.THCV:
                case ProWorkMode.Matrix:
                    innum = (line - 1).ToString();
                    outnum = row.ToString();
                    break;

                default:
                    outnum = "0";
                    innum = "0";
                    break;
            }
        }

        public void ResetWorkModeButtonState()
        {
        }

        public void ResetMixer(DevMess mess)
        {
        }
        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
        }
        private void SliderGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }
        public void SetLanguage()
        {
        }
    }
}
