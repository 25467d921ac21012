/*
 * Shows and edits a device's ANC settings: the noise level, the AI AFC and AI ANS switches and
 * levels, ANC on each of 16 input and 16 output channels, and the output automix. ShowBlocks reads
 * each block through HomeRules.Block from CurMess. CurMess is the device in the control's Tag, or
 * else CSysMess's current device. ShowBlocks sets the controls while reseting is true, so the
 * change handlers those assignments raise reach SetValue and send nothing. Clicks and selections
 * flip or read a control and pass the value to DevCmd.SetValue for the matching module and
 * channel. Device and block events from CSysMess are queued onto the control's dispatcher before
 * the panel is redrawn.
 */
using APDefine.NP;
using DevOperate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Homepage;

namespace WpfApp.Control
{
    /// <summary>
    /// ANCControl.xaml 的交互逻辑
    /// </summary>
    public partial class ANCControl : UserControl
    {
        public ANCControl()
        {
            InitializeComponent();
            SetLanguage();
            // Built after InitializeComponent so that FindName can resolve the named buttons.
            // ToList runs the iterator once, here, in the order In0, Out0, In1, Out1 and so on.
            channelButtons = ChannelButtons().ToList();
            // BeginInvoke queues both handlers onto the UI thread, because only that thread may
            // touch the controls. Each handler then redraws only when the event's guid is the
            // shown device's.
            CSysMess.CurDeviceChanged += (guid, rel, dm) => Dispatcher.BeginInvoke(new Action(() => CSysMess_CurDeviceChanged(guid, rel, dm)));
            CSysMess.CurDMChanged += (guid, rel, dm) => Dispatcher.BeginInvoke(new Action(() => CSysMess_CurDMChanged(guid, rel, dm)));
            // The first draw waits for Loaded. With no device, ShowBlocks returns at once and the
            // controls keep their XAML state.
            Loaded += (sender, e) => ShowBlocks();
        }
        #region 原始数据
        Dictionary<string, SelectableButton> inputBtnList = null;
        Dictionary<string, SelectableButton> outputBtnList = null;
        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            if (this.DevRel != null && this.DevRel.Guid == guid)
            {
                // ResetButton puts the defaults in place, and ShowBlocks then overwrites them with
                // what the new device holds.
                ResetButton();
                ShowBlocks();
            }

        }
        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            if (this.DevRel != null && this.DevRel.Guid == guid)
            {
                ShowBlocks();
            }

        }

        /// <summary>The block of a module of the device (channel "ALL" for the device-wide ones).</summary>
        private T Block<T>(string module, string channel = "ALL") where T : class
        {
            return HomeRules.Block<T>(CurMess, module, channel);
        }

        /// <summary>The panel shows the device's ANC blocks: noise level, AI AFC / AI ANS, channels with ANC on, automix.</summary>
        private void ShowBlocks()
        {
            if (CurMess == null)
                return;
            // While this is set, SetValue returns false, so the SelectionChanged handlers raised
            // by the assignments below send nothing back. It must be cleared at the end, or every
            // later edit is dropped.
            reseting = true;
            ProAEC_Level_Set noise = Block<ProAEC_Level_Set>("ANCLEVEL"), afc = Block<ProAEC_Level_Set>("AI_AFC"), ans = Block<ProAEC_Level_Set>("AI_ANS");
            if (noise != null)
                NoiseLevel = ((int)noise.Level).ToString();
            if (afc != null)
            {
                btnAIAFC.IsSelected = afc.Enable != 0;
                // Levels 1 to 3 map to items 0 to 2, so Level 2 selects the second item.
                comAIAFCLevel.SelectedIndex = (int)afc.Level - 1;
            }
            if (ans != null)
            {
                btnAIANS.IsSelected = ans.Enable != 0;
                comAIANSLevel.SelectedIndex = (int)ans.Level - 1;
            }
            foreach (SelectableButton btn in channelButtons)
            {
                ProBypass bypass = Block<ProBypass>("ANC", btn.InChannel);
                // A channel with no ANC block is disabled and shown off. With a block, the button
                // is on when Bypass is 0.
                btn.IsEnabled = bypass != null;
                btn.IsSelected = bypass != null && bypass.Bypass == 0;
            }
            ProAutoMix_Out_Set mix = Block<ProAutoMix_Out_Set>("AUTOMIXOUT");
            btnAutoMix.IsSelected = mix != null && mix.Enable != 0;
            reseting = false;
        }

        /// <summary>Shows the ANC blocks of the device (the group's first device is the current one).</summary>
        public void ResetUIState(DevGroupInfo dgInfo)
        {
            ShowBlocks();
        }

        /// <summary>The noise level block (G3SMDefine.DM_ANC_FIN_ADDR) changed: the panel shows it.</summary>
        public void AECSetFIRToUI(DevByChannel dbc)
        {
            ShowBlocks();
        }

        /// <summary>The 16 input and 16 output buttons; InChannel names the channel ("IN1", "OUT1").</summary>
        private IEnumerable<SelectableButton> ChannelButtons()
        {
            for (int i = 0; i < 16; i++)
            {
                // Each name from btnIn0 to btnIn15 and from btnOut0 to btnOut15 must resolve to a
                // SelectableButton, or the cast throws. Button i carries channel i + 1, so btnIn0
                // is IN1 and btnOut15 is OUT16.
                SelectableButton btnIn = (SelectableButton)FindName("btnIn" + i), btnOut = (SelectableButton)FindName("btnOut" + i);
                btnIn.InChannel = "IN" + (i + 1);
                btnOut.InChannel = "OUT" + (i + 1);
                yield return btnIn;
                yield return btnOut;
            }
        }

        /// <summary>Sets a field of a block of the device and sends it.</summary>
        private bool SetValue(string module, string channel, string field, object value)
        {
            // Returns false and sends nothing while the panel is being redrawn or when there is no
            // device. Otherwise it returns DevCmd.SetValue's result, which the noise level handler
            // checks before it sends Enable.
            return !reseting && CurMess != null && DevCmd.SetValue(CurMess, module, channel, field, value);
        }

        private bool reseting;
        private readonly List<SelectableButton> channelButtons;

        /// <summary>A channel button turns ANC on (Bypass 0) or off on its channel.</summary>
        private void ChannelBtn_Click(SelectableButton btn)
        {
            // The selection is flipped before sending, so the value sent reflects the new state: a
            // selected button sends Bypass false.
            btn.IsSelected = !btn.IsSelected;
            SetValue("ANC", btn.InChannel, "Bypass", !btn.IsSelected);
        }
        #endregion

        /// <summary>The labels' texts (the key itself where the language file lacks it).</summary>
        public virtual void SetLanguage()
        {
            txtInput.Text = Lang.FindResource("Input").ToString();
            txtOutput.Text = Lang.FindResource("Output").ToString();
            txtAIAFC.Text = Lang.FindResource("AI AFC").ToString();
            txtAIANS.Text = Lang.FindResource("AI ANS").ToString();
            txtNoiseLevel.Text = Lang.FindResource("Noise Level").ToString();
            btnAutoMix.Content = Lang.FindResource("AutoMix");
        }

        /// <summary>
        /// 设备信息
        /// </summary>
        public DevMess CurMess { get { return this.DevRel?.Mess; } }
        /// <summary>
        /// A DevRelatedInfo in Tag pins the panel to that device. Any other Tag makes the panel
        /// follow CSysMess's current device, and CurMess follows whichever device is chosen.
        /// </summary>
        public DevRelatedInfo DevRel { get { return this.Tag as DevRelatedInfo ?? CSysMess.CurDevRel; } }
        public string InChannel
        {
            get;
            set;
        }
        public string OutChannel
        {
            get;
            set;
        }

        /// <summary>
        /// 噪声等级
        /// </summary>
        string NoiseLevel
        {
            get
            {
                // Items 0 and 1 give their own number and item 2 gives "5". With no selection the
                // text is "-1", which the selection handler screens out by checking the index
                // first.
                if (comNoiseLevel.SelectedIndex == 2)
                    return "5";
                else
                    return comNoiseLevel.SelectedIndex.ToString();
            }
            set
            {
                // Null and "undefined" leave the selection unchanged. Any other text except "5"
                // must parse as an integer, and that number becomes the index, so "1" selects item
                // 1.
                if (value == null || value.Equals("undefined"))
                    return;
                if (value == "5")
                    comNoiseLevel.SelectedIndex = 2;
                else
                    comNoiseLevel.SelectedIndex = int.Parse(value);
            }
        }
        internal void ResetButton()
        {
            // These are the defaults shown before the new device's blocks: IN1 and OUT1 on,
            // automix and both AI switches off, and both AI levels at item 1, which is level 2.
            btnIn0.IsSelected = true;
            btnOut0.IsSelected = true;
            btnAutoMix.IsSelected = false;
            btnAIAFC.IsSelected = false;
            btnAIANS.IsSelected = false;
            comAIAFCLevel.SelectedIndex = 1;
            comAIANSLevel.SelectedIndex = 1;
        }

        private void OutputBtn_Click(object sender, RoutedEventArgs e)
        {
            // The output buttons go through XmlHelper.PermiCheck and do nothing when it refuses.
            // The input buttons call ChannelBtn_Click directly.
            if (!XmlHelper.PermiCheck("OutputBtn_Click"))
            {
                return;
            }
            ChannelBtn_Click((SelectableButton)sender);
        }

        private void InputBtn_Click(object sender, RoutedEventArgs e)
        {
            ChannelBtn_Click((SelectableButton)sender);
        }

        /// <summary>The automix of the outputs on or off (AUTOMIXOUT Enable).</summary>
        private void btnAutoMix_Click(object sender, RoutedEventArgs e)
        {
            btnAutoMix.IsSelected = !btnAutoMix.IsSelected;
            // The new selection is sent as Enable on the device-wide channel "ALL".
            SetValue("AUTOMIXOUT", "ALL", "Enable", btnAutoMix.IsSelected);
        }

        /// <summary>The noise level (0, 1 or 5) reaches the device, ANC level on.</summary>
        private void comNoiseLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Enable is sent only after Level was sent successfully, so a redraw (SetValue returns
            // false while reseting) or a failed send leaves Enable alone. For example, choosing
            // item 2 sends Level 5.0 and then Enable true.
            if (comNoiseLevel.SelectedIndex >= 0 && SetValue("ANCLEVEL", "ALL", "Level", float.Parse(NoiseLevel)))
                SetValue("ANCLEVEL", "ALL", "Enable", true);
        }

        private void btnAIAFC_Click(object sender, RoutedEventArgs e)
        {
            btnAIAFC.IsSelected = !btnAIAFC.IsSelected;
            SetValue("AI_AFC", "ALL", "Enable", btnAIAFC.IsSelected);
        }

        private void btnAIANS_Click(object sender, RoutedEventArgs e)
        {
            btnAIANS.IsSelected = !btnAIANS.IsSelected;
            SetValue("AI_ANS", "ALL", "Enable", btnAIANS.IsSelected);
        }

        /// <summary>The AI levels 1 to 3 are the items' positions plus one.</summary>
        private void comAIAFCLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comAIAFCLevel.SelectedIndex >= 0)
                SetValue("AI_AFC", "ALL", "Level", comAIAFCLevel.SelectedIndex + 1);
        }

        private void comAIANSLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comAIANSLevel.SelectedIndex >= 0)
                SetValue("AI_ANS", "ALL", "Level", comAIANSLevel.SelectedIndex + 1);
        }
    }
}
