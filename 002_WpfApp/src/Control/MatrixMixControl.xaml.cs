/*
 * Shows the current device's mixer as a grid of crosspoint buttons, one for each input and output
 * pair. The user can mute or open each crosspoint, set its gain, and pick the device's work mode.
 * The constructor builds a default 4 by 4 grid. Device events call ResetMixer, which rebuilds the
 * grid only when the device's input or output count differs, then reads each crosspoint's mute
 * from the mixer model through DevSettings.Crosspoint. A click picks a crosspoint and loads its
 * gain into the slider; the slider, a double click and the clear button write back through
 * DevSettings. The shared reseting flag is raised whenever code moves the slider or the combo
 * boxes, so those changes are not sent back to the device.
 */
using DevOperate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
        /// Registers the five dependency properties through ControlExtend.RegisterProperty, with
        /// false as the default for the two flags and "" for the three keys, and points the default
        /// style key at this type.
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


        /// <summary>
        /// Redraws both combo boxes from CurMess.WorkMode, with reseting raised so the redraw is
        /// not sent back as a new mode.
        /// </summary>
        internal void ResetWorkMode(String WorkModeKey, uint oldmode)
        {
            ResetComboBox();
        }
        /// <summary>
        /// Header labels keyed by their own text ("in1", "out1" and so on); ResetMixer compares
        /// their counts with the device's input and output counts to decide whether InitRoute must
        /// rebuild the grid.
        /// </summary>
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
        /// The channels of the crosspoint clicked last, in the "IN"+n and "OUT"+n form the buttons
        /// carry; being static, they are shared by every MatrixMixControl.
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

        /// <summary>
        /// DevRel and CurMess read the application-wide current device on each access, so they
        /// follow a device switch without being set here.
        /// </summary>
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
            // The combo box items are filled before anything can select one; SetLanguage raises
            // reseting so filling them sends no work mode.
            SetLanguage();
            // Builds the default 4 by 4 grid so btnMap and both label maps exist before any device
            // event reaches ResetMixer or ResetButton.
            InitRoute();
        }

        /// <summary>One crosspoint button per input (column) and output (row), keyed "Btn_n" from 1, row by row.</summary>
        public void InitRoute(Int32 InCount = 4, Int32 OutCount = 4)
        {
            btnMap = new Dictionary<String, SelectableButton>();
            _inTextMap = new Dictionary<String, TextBlock>();
            _outTextMap = new Dictionary<String, TextBlock>();
            grdBtns.Children.Clear();
            grdBtns.RowDefinitions.Clear();
            grdBtns.ColumnDefinitions.Clear();
            // Column 0 and row 0 hold the labels, so these loops run up to the count inclusive: 4
            // inputs give 5 columns.
            for (int i = 0; i <= InCount; i++) grdBtns.ColumnDefinitions.Add(new ColumnDefinition());
            for (int o = 0; o <= OutCount; o++) grdBtns.RowDefinitions.Add(new RowDefinition());
            for (int i = 1; i <= InCount; i++)
            {
                TextBlock text = new TextBlock { Text = "in" + i };
                Grid.SetColumn(text, i);
                _inTextMap[text.Text] = text;
                grdBtns.Children.Add(text);
            }
            for (int o = 1; o <= OutCount; o++)
            {
                TextBlock text = new TextBlock { Text = "out" + o };
                Grid.SetRow(text, o);
                _outTextMap[text.Text] = text;
                grdBtns.Children.Add(text);
                for (int i = 1; i <= InCount; i++)
                {
                    // These channel names are the keys passed to DevSettings.Crosspoint, setMute
                    // and setGain.
                    SelectableButton btn = new SelectableButton { InChannel = "IN" + i, OutChannel = "OUT" + o };
                    btn.Click += Btn_Click;
                    btn.MouseDoubleClick += Btn_MouseDoubleClick;
                    Grid.SetRow(btn, o);
                    Grid.SetColumn(btn, i);
                    // With 4 inputs, output 2 and input 3 give (2-1)*4+3 = 7, so "Btn_7", which
                    // GetInOutNum reads back as input 3 and output 2.
                    btnMap["Btn_" + ((o - 1) * InCount + i)] = btn;
                    grdBtns.Children.Add(btn);
                }
            }
        }

        /// <summary>
        /// The crosspoint whose gain the slider edits; assigning it clears the highlight of any
        /// other selected button.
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
        private void ResetSelectedButtonColor()
        {
            foreach (var item in btnMap)
            {
                // The button just assigned is skipped, so only the others lose their color.
                if (item.Value.IsSelected && !item.Value.Equals(_selectedButton))
                {
                    item.Value.ResetColor();
                }
            }
        }
        /// <summary>A double click mutes an open crosspoint and opens a muted one.</summary>
        private void Btn_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SelectableButton btn = (SelectableButton)sender;
            // The new state is the opposite of the shown one: a button in Mute is opened, and any
            // other state, NoUse included, asks for mute.
            bool mute = btn.CheckType != SelectableButton.SelectType.Mute;
            // The button changes only when setMute reports success, so a failed write leaves it as
            // it was.
            if (DevSettings.setMute(btn.OutChannel, btn.InChannel, mute ? 1 : 0))
                btn.CheckType = mute ? SelectableButton.SelectType.Mute : SelectableButton.SelectType.Normal;
        }

        /// <summary>A click picks the crosspoint whose gain the slider shows and sets.</summary>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton btn = (SelectableButton)sender;
            // Assigned before IsSelected is set, so ResetSelectedButtonColor leaves this button
            // alone and clears the rest.
            SelectedButton = btn;
            btn.IsSelected = true;
            InChannel = btn.InChannel;
            OutChannel = btn.OutChannel;
            // Crosspoint gives the index of this pair in the mixer's Gain and Mute arrays, or a
            // negative value when the mixer has no such pair; in that case the slider keeps its
            // last value.
            int index = DevSettings.Crosspoint(OutChannel, InChannel, out ProMixer mixer, out _);
            // reseting stops SliderGain_SliderValueChanged from writing the gain just loaded
            // straight back to the device.
            reseting = true;
            if (index >= 0) sliderGain.Value = mixer.Gain[index];
            reseting = false;
        }
        private SelectableButton _selectedButton = null;
        /// <summary>
        /// Called on a device switch; ResetMixer returns at once when mess is null.
        /// </summary>
        public void CurDeviceChanged(String guid, DevRelatedInfo rel, DevMess mess)
        {
            ResetMixer(mess);
        }
        public void CurDMChanged(String guid, DevRelatedInfo rel, DevMess mess)
        {
            // Only model updates that carry a ProMixer redraw the matrix.
            if (mess != null && mess.Mess is ProMixer)
                ResetMixer(mess);
        }
        /// <summary>Each crosspoint button shows its mute in the device model (updatechannel: only that output).</summary>
        public void ResetButton(String updatechannel = "")
        {
            foreach (SelectableButton btn in btnMap.Values)
            {
                // "" redraws every button; an output name such as "OUT2" redraws only that row.
                if (updatechannel != "" && btn.OutChannel != updatechannel) continue;
                int index = DevSettings.Crosspoint(btn.OutChannel, btn.InChannel, out ProMixer mixer, out _);
                // NoUse marks a pair the mixer does not have; otherwise any non-zero Mute value
                // shows as muted.
                btn.CheckType = index < 0 ? SelectableButton.SelectType.NoUse
                    : mixer.Mute[index] != 0 ? SelectableButton.SelectType.Mute : SelectableButton.SelectType.Normal;
            }
        }
        /// <summary>
        /// Raised while code changes the slider or the combo boxes, so their change handlers send
        /// nothing; each place that raises it lowers it again once its change is made.
        /// </summary>
        private Boolean reseting = false;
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
                    // The Matrix item has no translated text; "Matrix" is the same literal
                    // SetLanguage adds, so this selects that item.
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
        /// The key is read as a 1-based number after a four-character prefix. Example: key "Btn_7"
        /// with 4 inputs and 4 outputs gives index 6, line 1, row 3, so innum "3" and outnum "2".
        /// </summary>
        private void GetInOutNum(String key, out String innum, out String outnum)
        {
            Int32 index = Int32.Parse(key.Substring(4)) - 1;
            // Divides by the input count and takes the remainder by the input count, as InitRoute
            // numbers one button per input on each line; a count of zero throws.
            Int32 line = index / CurMess.MatrixIn.Value;
            Int32 row = index % CurMess.MatrixIn.Value + 1;

            // Only SEP, THCV and Matrix give channel numbers; any other mode gives "0" for both.
            switch (WpfApplication.CurMess.WorkMode)
            {
                case ProWorkMode.SEP:
                case ProWorkMode.THCV:
                case ProWorkMode.Matrix:
                    innum = row.ToString();
                    outnum = (line + 1).ToString();
                    break;

                default:
                    outnum = "0";
                    innum = "0";
                    break;
            }
        }

        public void ResetWorkModeButtonState()
        {
            ResetComboBox();
        }

        /// <summary>Lays the matrix out for the device's inputs and outputs and shows its crosspoints.</summary>
        public void ResetMixer(DevMess mess)
        {
            if (mess == null) return;
            // A device that reports no counts is drawn as 4 by 4, the size the constructor builds.
            int ins = mess.MatrixIn ?? 4, outs = mess.MatrixOut ?? 4;
            // InitRoute replaces every button, label and map, so it runs only when a count
            // changes: a device with 8 inputs and 2 outputs on the default grid gets 9 columns, 3
            // rows and 16 buttons.
            if (_inTextMap.Count != ins || _outTextMap.Count != outs)
                InitRoute(ins, outs);
            // Mutes are read after the layout so the new buttons get their state, then the combo
            // boxes follow the device's work mode.
            ResetButton();
            ResetComboBox();
        }
        /// <summary>A picked work mode (in ProWorkMode order) is sent to the device.</summary>
        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = (ComboBox)sender;
            // Ignores selections made by code, selections with no current device or nothing
            // selected, and any index past the Matrix item.
            if (reseting || CurMess == null || com.SelectedIndex < 0 || com.SelectedIndex > (int)ProWorkMode.Matrix) return;
            // The index is cast straight to ProWorkMode, so the items SetLanguage adds must stay
            // in the enum's order.
            ProWorkMode mode = (ProWorkMode)com.SelectedIndex;
            // The model's WorkMode changes only when SendCmd reports the command sent.
            if (DevRel.SendCmd(ProtocolNode.Set_WorkMode_Single((int)mode), CurMess))
                CurMess.WorkMode = mode;
        }
        /// <summary>Mutes every crosspoint.</summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // ResetButton then redraws from the mixer model, so each button shows what the model
            // holds after the writes.
            foreach (SelectableButton btn in btnMap.Values)
                DevSettings.setMute(btn.OutChannel, btn.InChannel, 1);
            ResetButton();
        }
        /// <summary>Reads the mixer back from the device; the answer shows in CurDMChanged.</summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // A read goes out only when the first button maps to a crosspoint; the mdindex
            // Crosspoint returns for it is sent with PL_FUN_AM_GET to the current device.
            SelectableButton first = btnMap.Values.FirstOrDefault();
            if (first != null && DevSettings.Crosspoint(first.OutChannel, first.InChannel, out _, out ushort mdindex) >= 0)
                DevCmd.Send(CurMess.GUID, CFunIndex.PL_FUN_AM_GET, mdindex);
        }
        private void SliderGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Writes only for a move made by the user while a crosspoint is picked; the slider's
            // double becomes the float gain that setGain takes.
            if (!reseting && _selectedButton != null)
                DevSettings.setGain(_selectedButton.OutChannel, _selectedButton.InChannel, (float)e.NewValue);
        }
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }
        /// <summary>The work mode lists, in ProWorkMode order.</summary>
        public void SetLanguage()
        {
            // reseting is raised because clearing and refilling the items changes the selection,
            // which would otherwise send a work mode.
            reseting = true;
            foreach (ComboBox com in new[] { comMode0, comMode1 })
            {
                com.Items.Clear();
                // Four translated names followed by the literal "Matrix" give five items, at
                // indices 0 to 4, which comMode_SelectionChanged casts to ProWorkMode.
                foreach (string key in new[] { "SepMode", "ThcvMode", "Vga4kMode", "OtherMode" })
                    com.Items.Add(LoginWindow.language.GetItemString(key));
                com.Items.Add("Matrix");
            }
            reseting = false;
        }
    }
}
