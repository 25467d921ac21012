namespace WpfApp.Form
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using AppHelper;
    using DevOperate;
    using Newtonsoft.Json;
    using WpfApp.Control;
    using InputMode = DevOperate.InputMode;

    public partial class FrmMatrixMix : FrmBase
    {

        public static string strNPAPara;

        private Dictionary<string, TextBlock> _inTextMap;
        private Dictionary<string, TextBlock> _outTextMap;
        private SelectableButton _selectedButton;
        private Dictionary<string, SelectableButton> btnMap;
        public static Dictionary<int, string> InputModeMap = new Dictionary<int, string>();
        private bool reseting;
        private Dictionary<string, Stack> dicStack;

        private System.Timers.Timer updateTimer;

        private MyComboBox comMode0 {
            get {
                return this._comMode0;
            }
        }
        private MyComboBox comMode1 {
            get {
                return this._comMode1;
            }
        }



        private MyScrollViewer msvMix {
            get {
                return this._msvMix;
            }
        }
        private Grid grdPic {
            get {
                return this._grdPic;
            }
        }
        private Grid grdBtns {
            get {
                return this._grdBtns;
            }
        }
        private Grid grdWorkMode {
            get {
                return this._grdWorkMode;
            }
        }
        private MyGrid myGrid {
            get {
                return this._myGrid;
            }
        }
        private SelectableButton btnMode0 {
            get {
                return this._btnMode0;
            }
        }
        private SelectableButton btnMode1 {
            get {
                return this._btnMode1;
            }
        }
        private SelectableButton btnReset {
            get {
                return this._btnReset;
            }
        }
        private SelectableButton btnClear {
            get {
                return this._btnClear;
            }
        }
        private NewStyleSlider sliderGain {
            get {
                return this._sliderGain;
            }
        }

        public FrmMatrixMix()
        {
            Debug.Print("construct mix");
            this.InitializeComponent();
            this.updateTimer = new System.Timers.Timer(200);
            this.updateTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.UpdateTimer_Elapsed);
            this.updateTimer.Start();
            this.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.FrmMatrixMix_IsVisibleChanged);
        }

        private void FrmMatrixMix_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            this.msvMix.ScrollToVerticalOffset(this.msvMix.ExtentHeight / 3);
            this.msvMix.ScrollToHorizontalOffset(this.msvMix.ExtentWidth / 3);
        }

        /// <summary>A column per input and a row per output, a crosspoint button (btnMap "Btn_n" from 1, row by row) at each.</summary>
        private void InitRoute(int inCount = 16, int outCount = 16)
        {
            this._inTextMap = new Dictionary<string, TextBlock>();
            this._outTextMap = new Dictionary<string, TextBlock>();
            this.btnMap = new Dictionary<string, SelectableButton>();
            this.grdBtns.Children.Clear();
            this.grdBtns.RowDefinitions.Clear();
            this.grdBtns.ColumnDefinitions.Clear();
            for (int i = 0; i <= inCount; i++) this.grdBtns.ColumnDefinitions.Add(new ColumnDefinition());
            for (int j = 0; j <= outCount; j++) this.grdBtns.RowDefinitions.Add(new RowDefinition());
            this.myGrid.ChannelCount = inCount;
            for (int i = 1; i <= inCount; i++)
            {
                TextBlock item = new TextBlock {
                    Text = "in" + i.ToString(),
                    Width = 60.0
                };
                this._inTextMap[item.Text] = item;
                Grid.SetColumn(item, i);
                this.grdBtns.Children.Add(item);
            }
            for (int j = 1; j <= outCount; j++)
            {
                TextBlock block2 = new TextBlock {
                    Text = "out" + j.ToString(),
                    Width = 60.0,
                    LayoutTransform = new ScaleTransform(-1.0, 1.0)
                };
                this._outTextMap[block2.Text] = block2;
                Grid.SetRow(block2, j);
                this.grdBtns.Children.Add(block2);
                for (int i = 1; i <= inCount; i++)
                {
                    SelectableButton btn = new SelectableButton { InChannel = "IN" + i, OutChannel = "OUT" + j };
                    btn.Click += this.Btn_Click;
                    btn.MouseDoubleClick += this.Btn_MouseDoubleClick;
                    Grid.SetRow(btn, j);
                    Grid.SetColumn(btn, i);
                    this.btnMap["Btn_" + ((j - 1) * inCount + i)] = btn;
                    this.grdBtns.Children.Add(btn);
                }
            }
        }

        private SelectableButton SelectedButton {
            get {
                return this._selectedButton;
            }
            set {
                if (this._selectedButton != value)
                {
                    if ((value != null) && value.IsNormal)
                    {
                        this._selectedButton = value;
                        this.SelectedButton.IsSelected = true;
                    }
                    else
                    {
                        this._selectedButton = null;
                    }
                }
            }
        }

        private void ResetSelectedButtonColor()
        {
            if (this._selectedButton != null)
            {
                this.SelectedButton.IsSelected = false;
                this._selectedButton = null;
            }
        }

        private void Btn_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SelectableButton button2 = sender as SelectableButton;

            if (button2.CheckType == SelectableButton.SelectType.Mute)
            {
                button2.uimute = false;
                DevSettings.setMute(button2.OutChannel, button2.InChannel, 0);
            }
            else if (button2.CheckType == SelectableButton.SelectType.Normal)
            {
                button2.uimute = true;
               DevSettings.setMute(button2.OutChannel, button2.InChannel, 1);
            }
        }

        public static bool IsNormal(string inChannel = "")
        {
            MixerType none = MixerType.Normal;
            if (string.IsNullOrEmpty(inChannel))
            {
                return none.HasFlag(MixerType.Normal);
            }
            return GetBtnType(inChannel, "").HasFlag(MixerType.Normal);
        }

        public static MixerType GetBtnType(string inchan, string outchan)
        {
            MixerType none = MixerType.Normal;
            return none;
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton button = sender as SelectableButton;
            if (button.CheckType == SelectableButton.SelectType.NoUse)
            {
                return;
            }
            // The clicked crosspoint's input is the one routed to its output.
            this.myGrid.CurrentInChanelName = button.InChannel.ToLower();
            Param paramByName = DevSettings.GetParamByName(button.OutChannel, new int[] { 0x37, 0x20d });
            Param param2 = DevSettings.GetParamByName(button.OutChannel, new int[] { 0x37, 0x20e });
            if ((paramByName == null) || (param2 == null))
            {
                button.CheckType = SelectableButton.SelectType.NoUse;
            }
            else
            {
                for (int i = 0; i < this.myGrid.ChannelCount; i++)
                {
                    string currentInChanelName = this.myGrid.CurrentInChanelName;
                    string str2 = $"RefNo{i}";
                    paramByName = DevSettings.GetParamByName(button.OutChannel, new int[] { 0x37, 0x20d }, EffectorType.GuiNodeMixing, $"{str2}");
                    param2 = DevSettings.GetParamByName(button.OutChannel, new int[] { 0x37, 0x20e }, EffectorType.GuiNodeMixing, $"{str2}");
                    if (currentInChanelName != "in1")
                    {
                        paramByName = DevSettings.GetParamByName(button.OutChannel, new int[] { 0x37, 0x20b }, EffectorType.GuiNodeMixing, $"{str2}");
                        param2 = DevSettings.GetParamByName(button.OutChannel, new int[] { 0x37, 0x20e }, EffectorType.GuiNodeMixing, $"{str2}");
                    }
                    if (((paramByName != null) && (param2 != null)) && (currentInChanelName == paramByName.Value.ToString()))
                    {
                        DevSettings.SetValueByGuid(button.OutChannel, (uint) param2.Value);
                        return;
                    }
                }
            }           
        }

        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            this.ResetMixer(mess);
        }

        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            if (mess != null && mess.Mess is ProMixer)
            {
                this.ResetButton();
            }
        }

        public static void GetInputMode(DevRelatedInfo rel, DevMess mess)
        {
            DeviceCmdCode code = (DeviceCmdCode)mess.Code;
            DevProtocol protocol = new DevProtocol();
            protocol.SetRecSource(mess.Source);
            object[] values = protocol.UnPack();
            Mem mem = default(Mem);
            InputMode inputMode = default(InputMode);
            if (DevSettings.ChildTypeDevice.HasFlag(code.Type) && (code.IDs.Length == 2))
            {
                mem = (Mem)code.IDs[0];
                inputMode = (InputMode)code.IDs[1];
            }
            Debug.Print($"mem {mem} inputmode {inputMode}");
        }

        public void ResetWorkModeButtonState()
        {
            if (!this.reseting)
            {
                string displayCommandString = DevSettings.GetDisplayCommandString(DevSettings.EnModes[DevSettings.CurrentType]);
                if (DevSettings.ModeMap.ContainsKey(displayCommandString))
                {
                    if (DevSettings.ModeMap[displayCommandString] == "CMD_STEREO")
                    {
                        this.comMode0.Visibility = Visibility.Visible;
                        this.comMode1.Visibility = Visibility.Collapsed;
                        this.btnMode0.IsSelected = true;
                        this.btnMode1.IsSelected = false;
                        this.reseting = true;
                        this.comMode0.SelectedValue = DevSettings.GetDisplayCommandString(DevSettings.LangModes["LANG_STEREO"]);
                        this.reseting = false;
                    }
                    else if (DevSettings.ModeMap[displayCommandString] == "CMD_VIRTUAL")
                    {
                        this.comMode1.Visibility = Visibility.Visible;
                        this.comMode0.Visibility = Visibility.Collapsed;
                        this.btnMode1.IsSelected = true;
                        this.btnMode0.IsSelected = false;
                        this.reseting = true;
                        this.comMode1.SelectedValue = DevSettings.GetDisplayCommandString(DevSettings.LangModes["LANG_VIRTUAL"]);
                        this.reseting = false;
                    }
                }
            }
        }

        private void GetInOutNum(string key, out string innum, out string outnum)
        {
            innum = "16";
            outnum = "16";

        }




        /// <summary>
        /// 修改工作模式
        /// </summary>
        internal void ResetWorkMode(string WorkModeKey)
        {
            try
            {
                int num;
                int num2;
                this.reseting = true;
                string innum = null;
                string outnum = null;
                this.GetInOutNum(WorkModeKey, out innum, out outnum);
                List<string> list2 = new List<string>();

                this.InitRoute(int.TryParse(innum, out num) ? num : 16, int.TryParse(outnum, out num2) ? num2 : 16);
                list2.AddRange(this._outTextMap.Keys);
                this.myGrid.AttributeMap = GridAttribute.outputs;
                this.SelectedButton = null;
                this.comMode0.Visibility = System.Windows.Visibility.Collapsed;
                this.comMode1.Visibility = System.Windows.Visibility.Collapsed;
                this.btnReset.Visibility = System.Windows.Visibility.Visible;

                this.btnClear.Visibility = System.Windows.Visibility.Visible;

                this.btnMode0.Visibility = System.Windows.Visibility.Visible;
                this.btnMode1.Visibility = System.Windows.Visibility.Visible;
                this.sliderGain.Visibility = System.Windows.Visibility.Collapsed;
                this.myGrid.AutoLayout = false;

                this.myGrid.AttributeMap=32128;
                this.myGrid.AddOuts(list2);
                this.reseting = false;
            }
            catch (Exception exception)
            {
                LogHelper.Logger.Log("Error", exception.Message);
            }
        }

        /// <summary>Lays the matrix out for the device and shows its crosspoints and work mode.</summary>
        public void ResetMixer(DevMess mess)
        {
            if (mess == null)
            {
                return;
            }
            this.ResetWorkMode(DevSettings.EnModes[mess.WorkMode]);
            this.ResetButton();
            this.ResetWorkModeButtonState();
        }

        private void MainWindow_UpdateAutoMix(string channel, DevRelatedInfo rel, DevMess mess)
        {
        }

        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        /// <summary>The slider sets the gain of the selected crosspoint.</summary>
        private void SliderGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!this.reseting && this._selectedButton != null)
                DevSettings.setGain(this._selectedButton.OutChannel, this._selectedButton.InChannel, (float)e.NewValue);
        }

        //恢复
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            string str = DevSettings.DmPara.Replace("DM_TYPE", "route_initial");
            string str2 = DevSettings.DmPara.Replace("DM_TYPE", "route_all_off");
            if (this.btnMode0.IsSelected)
            {
                str = str.Replace("DM_NAME", this.comMode0.SelectedValue.ToString()).Replace("DM_VALUE", "0");
                DevSettings.SendDMessage(DevSettings.CurrentType, str, string.Empty);
                str2 = str2.Replace("DM_NAME", this.comMode0.SelectedValue.ToString()).Replace("DM_VALUE", "0");
                DevSettings.SendDMessage(DevSettings.CurrentType, str2, string.Empty);
            }
            else
            {
                str = str.Replace("DM_NAME", this.comMode1.SelectedValue.ToString()).Replace("DM_VALUE", "0");
                DevSettings.SendDMessage(DevSettings.CurrentType, str, string.Empty);
                str2 = str2.Replace("DM_NAME", this.comMode1.SelectedValue.ToString()).Replace("DM_VALUE", "0");
                DevSettings.SendDMessage(DevSettings.CurrentType, str2, string.Empty);
            }
            
                this.myGrid.ClearBtns();
                this.btnReset.IsSelected = false;
                this.myGrid.AutoLayout = true;
                DevSettings.setStereoMute(false, this.comMode0.SelectedValue.ToString());
                 DevSettings.setStereoMute(false, this.comMode1.SelectedValue.ToString());
        }

        /// <summary>Reads the crosspoints back from the device; the answer shows in OnDMChanged.</summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            HashSet<ushort> read = new HashSet<ushort>();
            foreach (SelectableButton btn in this.btnMap?.Values ?? new Dictionary<string, SelectableButton>().Values)
            {
                if (DevSettings.Crosspoint(btn.OutChannel, btn.InChannel, out ProMixer mixer, out ushort mdindex) >= 0 && read.Add(mdindex))
                {
                    DevCmd.Send(this.CurMess.GUID, CFunIndex.PL_FUN_AM_GET, mdindex);
                }
            }
        }

        /// <summary>The stereo modes in comMode0, the virtual ones in comMode1 (DevSettings.ModeMap), each on its first.</summary>
        public override void SetLanguage()
        {
            base.SetLanguage();
            this.reseting = true;
            this.comMode0.Items.Clear();
            this.comMode1.Items.Clear();
            foreach (KeyValuePair<string, string> mode in DevSettings.ModeMap)
            {
                (mode.Value == "CMD_STEREO" ? this.comMode0 : this.comMode1).Items.Add(mode.Key);
            }
            this.comMode0.SelectedIndex = 0;
            this.comMode1.SelectedIndex = 0;
            this.reseting = false;
            this.ResetWorkModeButtonState();
        }

        private void btnMode_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton button = sender as SelectableButton;
            if (button == this.btnMode0)
            {
                this.comMode0.Visibility = System.Windows.Visibility.Visible;
                this.comMode1.Visibility = System.Windows.Visibility.Collapsed;
                this.btnMode1.IsSelected = false;
            }
            else if (button == this.btnMode1)
            {
                this.comMode1.Visibility = System.Windows.Visibility.Visible;
                this.comMode0.Visibility = System.Windows.Visibility.Collapsed;
                this.btnMode0.IsSelected = false;
            }
        }

        private void FrmMatrixMix_Loaded(object sender, RoutedEventArgs e)
        {
            this.ResetMixer(this.CurMess);
        }

        public event System.Action<FrmMatrixMix> PopWindow;

        /// <summary>Each crosspoint button shows its mute in the device model (updatechannel: only that output).</summary>
        public void ResetButton(string updatechannel = "")
        {
            if (this.btnMap == null)
            {
                return;
            }
            foreach (SelectableButton btn in this.btnMap.Values)
            {
                if (updatechannel != "" && btn.OutChannel != updatechannel) continue;
                int index = DevSettings.Crosspoint(btn.OutChannel, btn.InChannel, out ProMixer mixer, out _);
                btn.CheckType = index < 0 ? SelectableButton.SelectType.NoUse
                    : mixer.Mute[index] != 0 ? SelectableButton.SelectType.Mute : SelectableButton.SelectType.Normal;
                btn.uimute = index >= 0 && mixer.Mute[index] != 0;
            }
        }

        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.reseting && (sender is ComboBox))
            {
                this.btnClear_Click(null, null);
            }
        }

        private void ResetComboBox()
        {

        }

        [Flags]
        public enum MixerType : int
        {
            Normal = 0,
            ANC = 1,
            AEC = 2,
            Auto = 4,
        }

    }
}
