/*
 * Code-behind for a six-channel input settings page: it copies each channel's gain, sensitivity,
 * source, mute and phase from the current device model into controls and writes user changes back
 * as device commands. Per-channel controls are reached through dictionaries keyed "Ch1" to "Ch6",
 * which SetLanguage fills once; the refresh code and the loaded handler look channels up in them.
 * Device and model change events run CSysMess_CurDMChanged, which relabels the sensitivity lists,
 * sets names, enablement and visibility, and calls ResetGain and ResetSens. During a device change
 * the reseting flag keeps the write-back handlers quiet. Gain boxes send "set ChaDgvIn0N value"
 * commands and stay grey until ResetGain applies a device value, while source and global-mute
 * changes start a two-second poll that moves the master slider to the device's global gain.
 */
using DevOperate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using WpfApp.Operation;
using WpfApp.Homepage.NPA;
using _langMan = WpfApp.SR;
namespace WpfApp.Homepage.NPA
{
    /// <summary>
    /// FrmInputSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmInputSetting : UserControl, ILanguage
    {
        /// <summary>
        /// Poll timer for the global gain. GetGGain sets its 2000 ms interval and tick handler; the
        /// tick or the GGAIN reply handler turns it off.
        /// </summary>
        System.Timers.Timer timerGGain = new System.Timers.Timer();
        /// <summary>
        /// Most recent global gain taken from CSysMess.GetGGain by the poll or the reply handler.
        /// </summary>
        DevOperate.Gain lastGGain = new Gain();
        /// <summary>
        /// Channel key "ChN" maps to the control numbered N-1 (e.g. "Ch1" to tbxGain0); all five
        /// maps are filled together by SetLanguage.
        /// </summary>
        private Dictionary<string, Control.NumberTextBox> GainMap = new Dictionary<string, Control.NumberTextBox>(); 
        public Dictionary<string, Control.MyComboBox> SensMap = new Dictionary<string, Control.MyComboBox>();
        private Dictionary<string, Control.MyComboBox> SourceMap = new Dictionary<string, Control.MyComboBox>();
        private Dictionary<string, Control.SelectableButton> MuteMap = new Dictionary<string, Control.SelectableButton>();
        private Dictionary<string, Control.SelectableButton> PhaseMap = new Dictionary<string, Control.SelectableButton>();
        /// <summary>
        /// Value from the previous poll tick; the poll stops once a new read matches it.
        /// </summary>
        private float oldGGain = 0.0f;
        /// <summary>
        /// Pending device writes, each a Hashtable holding "chan" and "mode", drained by
        /// UpdateTimer_Elapsed.
        /// </summary>
        private Stack dicStack = new Stack();
        /// <summary>
        /// Drain timer for dicStack; it switches itself off when the stack is empty.
        /// </summary>
        private System.Timers.Timer updateTimer = new System.Timers.Timer(10);//10毫秒
        private Dictionary<string, Control.StatusLight> ellList = new Dictionary<string, Control.StatusLight>();
        /// <summary>
        /// True only while CSysMess_CurDeviceChanged repopulates the page; the slider, sensitivity
        /// and source handlers send nothing while it is set.
        /// </summary>
        private bool reseting = false;
        /// <summary>
        /// Last slider value before a change, followed by the fixed 0 to 20 range that
        /// slOutGain_SliderValueChanged uses to clamp channel gains.
        /// </summary>
        private double oldval;
        private double min;
        private double max;
        private string overloadThrdStr;
        // The parameter kind of the page's gains.
        private string dgObj = "In";

        /// <summary>The page's layout as the loaded handler reads it: the grid's children, its channel columns and object groups ("In" first).</summary>
        private class PageLayout
        {
            public List<FrameworkElement> Children;
            /// <summary>
            /// Number of channel columns the clip-border loop in the loaded handler walks.
            /// </summary>
            public int colNum;
            public List<string> obj0List;
        }

        /// <summary>
        /// Each read builds a fresh single-entry list from grdMain's current children, so repeated
        /// reads walk the grid again.
        /// </summary>
        private List<PageLayout> elements => new List<PageLayout> { new PageLayout { Children = grdMain.Children.OfType<FrameworkElement>().ToList(), colNum = 6, obj0List = new List<string> { "In" } } };
        // The clip lights and the borders around each one.
        private List<System.Windows.Controls.Control> colList => new List<System.Windows.Controls.Control> { ellIn0, ellIn1, ellIn2, ellIn3, ellIn4, ellIn5 };
        /// <summary>
        /// For each light, an ArrayList holding its parent when that parent is a Border, otherwise
        /// empty; indexes match colList.
        /// </summary>
        private List<ArrayList> borList => colList.Select(c => new ArrayList(new[] { c.Parent }.OfType<Border>().ToList())).ToList();

        // The clip light of channel "ChN": signal green, overload red, none grey.
        private void AudioClip(string channel) { ClipLight(channel, Brushes.LimeGreen); }
        private void OverloadClip(string channel) { ClipLight(channel, Brushes.Red); }
        private void NoClip(string channel) { ClipLight(channel, Brushes.Gray); }

        /// <summary>
        /// Channel "Ch3" gives Substring(2) = "3" and so light ellIn2. A name that does not resolve
        /// to a StatusLight changes nothing, and text after "Ch" that isn't an integer makes
        /// int.Parse throw.
        /// </summary>
        private void ClipLight(string channel, Brush brush)
        {
            if (FindName("ellIn" + (int.Parse(channel.Substring(2)) - 1)) is Control.StatusLight light)
                light.Background = brush;
        }

        /// <summary>
        /// Builds the channel maps on the first call only; later calls return at once, since
        /// Dictionary.Add would throw on a repeated key. Until this runs the maps are empty:
        /// ResetcomSens does nothing, and channel lookups in CSysMess_CurDMChanged and the loaded
        /// handler throw KeyNotFoundException.
        /// </summary>
        public void SetLanguage()
        {
            if (GainMap.Count > 0)
            {
                return;
            }
            GainMap.Add("Ch1", tbxGain0);
            GainMap.Add("Ch2", tbxGain1);
            GainMap.Add("Ch3", tbxGain2);
            GainMap.Add("Ch4", tbxGain3);
            GainMap.Add("Ch5", tbxGain4);
            GainMap.Add("Ch6", tbxGain5);

            SensMap.Add("Ch1", comSens0);
            SensMap.Add("Ch2", comSens1);
            SensMap.Add("Ch3", comSens2);
            SensMap.Add("Ch4", comSens3);
            SensMap.Add("Ch5", comSens4);
            SensMap.Add("Ch6", comSens5);

            SourceMap.Add("Ch1", comSource0);
            SourceMap.Add("Ch2", comSource1);
            SourceMap.Add("Ch3", comSource2);
            SourceMap.Add("Ch4", comSource3);
            SourceMap.Add("Ch5", comSource4);
            SourceMap.Add("Ch6", comSource5);

            MuteMap.Add("Ch1", btnMute0);
            MuteMap.Add("Ch2", btnMute1);
            MuteMap.Add("Ch3", btnMute2);
            MuteMap.Add("Ch4", btnMute3);
            MuteMap.Add("Ch5", btnMute4);
            MuteMap.Add("Ch6", btnMute5);

            PhaseMap.Add("Ch1", btnPhase0);
            PhaseMap.Add("Ch2", btnPhase1);
            PhaseMap.Add("Ch3", btnPhase2);
            PhaseMap.Add("Ch4", btnPhase3);
            PhaseMap.Add("Ch5", btnPhase4);
            PhaseMap.Add("Ch6", btnPhase5);
            return;
        }

        public string GetText(string key)
        {
            return _langMan.GetString(key);
        }

        /// <summary>
        /// Both read the current selection from CSysMess on every access, so they follow device
        /// switches without being stored.
        /// </summary>
        private DevRelatedInfo DevRel => CSysMess.CurDevRelated;
        private DevMess Mess => CSysMess.CurDm;


        public FrmInputSetting()
        {
            InitializeComponent();
            // The page follows the current device and its model, as the other amplifier pages do.
            CSysMess.MessCur.CurDeviceChanged += CSysMess_CurDeviceChanged;
            CSysMess.MessCur.CurDMChanged += CSysMess_CurDMChanged;
            return;
        }

        /// <summary>
        /// Reply handler for a global-gain read. On key "GGAIN" with error 0 it detaches itself,
        /// takes the gain and stops the poll timer when it equals oldGGain exactly. Any other key
        /// or a non-zero error sends ReadGGainCmd again, so it keeps retrying while attached.
        /// </summary>
        private void DataReceive_ReadGGainEvents(string key, uint err)
        {
            if (key == "GGAIN" && err == 0)
            {
                CSysMess.CurDevRelated.dataCtrl.ReadGGainEvents -= new DataReceive.ReadReceiveEventHander(DataReceive_ReadGGainEvents);
                lastGGain = CSysMess.GetGGain();
                if (lastGGain.Val == oldGGain)
                {
                    timerGGain.Enabled = false;
                }
            }
            else
            {
                CSysMess.CurDevRelated.dataCtrl.ReadGGainCmd();
            }
        }

        /// <summary>
        /// Starts a polling cycle for the global gain: one read command goes out, then the timer
        /// runs every 2000 ms until two successive reads agree to a tenth.
        /// </summary>
        public void GetGGain()
        {
            timerGGain.Elapsed += delegate (object sender, System.Timers.ElapsedEventArgs e)
            {
                lastGGain = CSysMess.GetGGain();
                // Both sides are truncated to tenths, so 6.04 and 6.0 both give 60 and stop the
                // timer. Example: with oldGGain 0 and the device at 6.0, the first tick moves the
                // slider to 6.0 and the second stops. A device already at 0.0 stops on the first
                // tick without touching the slider.
                if ((int)(lastGGain.Val * 10) == (int)(oldGGain * 10))
                {
                    timerGGain.Enabled = false;
                }
                else
                {
                    oldGGain = lastGGain.Val;
                    // Elapsed runs on a thread-pool thread, so the slider is set through the
                    // dispatcher.
                    this.Dispatcher.Invoke((Action)delegate
                    {
                        slider.Value = lastGGain.Val;
                    });
                }
            };
            timerGGain.Interval = 2000;
            CSysMess.CurDevRelated.dataCtrl.ReadGGainCmd();
            timerGGain.Enabled = true;
        }

        /// <summary>
        /// Reads the device's system-info word over the command socket and reports whether bit 39
        /// is set. The 1uL literal matters: C# masks an int shift count to five bits, so a plain 1
        /// &lt;&lt; 39 would shift by 7.
        /// </summary>
        private bool GetIsLock()
        {
            ulong lock_doby = 0;
            DevOperate.FirmwareUpdate.FirmUpgrade.udp_get_systeminfo(CSysMess.CurDevRelated.deviceCtrl.CmdClntSocket, ref lock_doby);
            if ((lock_doby & (1uL << 39)) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies each "In" parameter's Text into the label for its channel ("Ch1" to txtChan0 up
        /// to "Ch6" to txtChan5). Other channels are ignored, and when a channel repeats the last
        /// text wins.
        /// </summary>
        public void ResetChannelName()
        {
            foreach (DevOperate.Param param in CSysMess.CurDm.paramDic["In"])
            {
                switch (param.Channel)
                {
                    case "Ch1":
                        txtChan0.Text = param.Text;
                        break;
                    case "Ch2":
                        txtChan1.Text = param.Text;
                        break;
                    case "Ch3":
                        txtChan2.Text = param.Text;
                        break;
                    case "Ch4":
                        txtChan3.Text = param.Text;
                        break;
                    case "Ch5":
                        txtChan4.Text = param.Text;
                        break;
                    case "Ch6":
                        txtChan5.Text = param.Text;
                        break;
                }
            }
        }

    

        private void SlMainGain_ThumbPositionChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        /// <summary>
        /// Takes one queued request per tick, newest first because dicStack is a Stack, and
        /// disables the timer once the stack is empty. The pop runs under lock(this) so overlapping
        /// ticks cannot take the same entry. "mode" must be a boxed uint: unboxing another numeric
        /// type with (uint) throws InvalidCastException.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            string chan;
            uint mode;
            string dgstr;
            lock (this)
            {
                if (dicStack.Count <= 0)
                {
                    updateTimer.Enabled = false;
                    return;
                }
                Hashtable hashtable = (Hashtable)dicStack.Pop();
                chan = (string)hashtable["chan"];
                mode = (uint)hashtable["mode"];
                // Channel "Ch3" becomes "ChaDin03"; PadLeft adds a zero only to single-digit
                // numbers, so "Ch12" gives "ChaDin12".
                dgstr = $"ChaDin{chan.Substring(2).PadLeft(2, '0')}";
            }
            // The command is written on the UI thread through Dispatcher.Invoke after the lock is
            // released.
            this.Dispatcher.Invoke((Action)delegate
            {
                CSysMess.CurDevRelated.dataCtrl.WriteCmd((int)CSysMess.CurSubNet, $"set {dgstr} {mode}\r\n");
            }, null);
        }

        /// <summary>The user's master gain goes to the device (with the mute it holds).</summary>
        private void SlMainGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // During a device change the values pushed into the slider are not sent back. Without
            // a current device there is nothing to write to.
            if (reseting || DevRel == null)
                return;
            DevRel.dataCtrl.SetGGain((float)e.NewValue, CSysMess.CurSubNet);
        }

        private void CSysMess_CurLanguageChanged()
        {
            SetLanguage();
        }

        /// <summary>
        /// Runs the same refresh as a model change but with reseting set, so control updates made
        /// by the refresh are not echoed to the device. CSysMess_CurDMChanged catches its own
        /// exceptions, so a failed refresh still clears the flag.
        /// </summary>
        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            reseting = true;
            CSysMess_CurDMChanged(guid, rel, dm);
            reseting = false;
        }

        /// <summary>
        /// Gives every sensitivity box the levels for the model's SensLevelNum: 2 gives L and H, 3
        /// gives L, M and H, and any other count gives L, M1, M2 and H. The tags are what
        /// comSens_SelectionChanged sends, and the text comes from the SensLevel resources. Items
        /// are added or relabelled through CreateComboBoxItem but never removed.
        /// </summary>
        public void ResetcomSens()
        {
            foreach (Control.MyComboBox Sens in SensMap.Values)
            {
                switch (CSysMess.CurDm.SensLevelNum)
                {
                    case 2:
                        CreateComboBoxItem(Sens, "L", "SensLevel3");
                        CreateComboBoxItem(Sens, "H", "SensLevel4");
                        break;
                    case 3:
                        CreateComboBoxItem(Sens, "L", "SensLevel3");
                        CreateComboBoxItem(Sens, "M", "SensLevel2");
                        CreateComboBoxItem(Sens, "H", "SensLevel4");
                        break;
                    default:
                        CreateComboBoxItem(Sens, "L", "SensLevel3");
                        CreateComboBoxItem(Sens, "M1", "SensLevel2");
                        CreateComboBoxItem(Sens, "M2", "SensLevel1");
                        CreateComboBoxItem(Sens, "H", "SensLevel4");
                        break;
                }
            }
        }
        /// <summary>
        /// Refreshes the page from a newly selected model: sensitivity labels and channel names
        /// first, then sensitivity enablement, then each InOutput parameter's control. Everything
        /// runs inside a catch-all, so a missing paramDic key or a channel absent from a map
        /// silently ends the refresh where it stopped. ResetGain and ResetSens read from
        /// CSysMess.CurDm rather than from dm.
        /// </summary>
        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            try
            {
                // A null model leaves every control as it is.
                if (dm != null)
                {
                    ResetcomSens();
                    ResetChannelName();
                    foreach (DevOperate.Param param in dm.paramDic["AdjustInOut"])
                    {
                        if (param.Tag == "Level")
                        {
                            // Channel "Ch2" gives index 1, which picks the second key of the Level
                            // control's "In" elements in the dictionary's enumeration order.
                            int id = int.Parse(param.Channel.Substring(2)) - 1;
                            ElementCollection ec = dm.PcPageDic["AdjustInOut"].controlDic["Level"].elementDic["In"];
                            if (id < ec.obj0Dic.Count)
                            {
                                Element obj0Ele = ec.obj0Dic[ec.obj0Dic.Keys.ToList()[id]];
                                // Enable == 2 disables the box. Enable == 0 or visiable false
                                // hides it with Hidden, which keeps its layout space. The box is
                                // enabled only when Mess.CanOperate is also true.
                                SensMap[param.Channel].IsEnabled = (Mess.CanOperate && obj0Ele.Enable != 2);
                                SensMap[param.Channel].Visibility = ((obj0Ele.visiable && obj0Ele.Enable != 0) ? Visibility.Visible : Visibility.Hidden);
                            }
                            else
                            {
                                // A channel with no element entry stays visible and follows
                                // CanOperate alone.
                                SensMap[param.Channel].IsEnabled = Mess.CanOperate;
                                SensMap[param.Channel].Visibility = Visibility.Visible;
                            }
                        }
                    }
                    foreach (DevOperate.Param param in dm.paramDic["InOutput"])
                    {
                        // All five maps are indexed before the tag is checked, so every InOutput
                        // channel needs an entry in each map.
                        Control.NumberTextBox pTbxGain = GainMap[param.Channel];
                        Control.MyComboBox pComSens = SensMap[param.Channel];
                        Control.MyComboBox pComSource = SourceMap[param.Channel];
                        Control.SelectableButton pBtnMute = MuteMap[param.Channel];
                        Control.SelectableButton pBtnPhase = PhaseMap[param.Channel];
                        switch (param.Tag)
                        {
                            case "Gain":
                                ResetGain(param.Channel);
                                break;
                            case "Sens":
                                ResetSens(param.Channel);
                                break;
                            case "Source":
                                {
                                    // The list length is selectedlist's count, or obj0list's count
                                    // when selectedlist is empty. The box is rebuilt only when
                                    // that length differs from its item count. Items come from
                                    // obj0list when it has entries, otherwise from selectedlist.
                                    // Example: 3 selected and 5 objects give the first 3 objects.
                                    int num3 = param.selectedlist.Count;
                                    if (num3 == 0)
                                    {
                                        num3 = param.obj0list.Count;
                                    }
                                    if (pComSource != null && pComSource.Items.Count != num3)
                                    {
                                        pComSource.Items.Clear();
                                        if (param.obj0list.Count != 0)
                                        {
                                            for (int j = 0; j < num3; j++)
                                            {
                                                pComSource.Items.Add(new ComboBoxItem
                                                {
                                                    Content = param.obj0list[j],
                                                    Tag = param.obj0list[j]
                                                });
                                            }
                                        }
                                        else
                                        {
                                            for (int k = 0; k < num3; k++)
                                            {
                                                pComSource.Items.Add(new ComboBoxItem
                                                {
                                                    Content = param.selectedlist[k],
                                                    Tag = param.selectedlist[k]
                                                });
                                            }
                                        }
                                    }
                                    // Val is the item index; comSource_SelectionChanged sends the
                                    // same index back.
                                    pComSource.SelectedIndex = param.Val;
                                    break;
                                }
                            case "Mute":
                                pBtnMute.IsSelected = param.Val == 1;
                                break;
                            case "Phase":
                                pBtnPhase.IsSelected = param.Val == 1;
                                break;
                        }
                    }
                    // A second pass writes the same values again and leaves the source lists as
                    // built above.
                    foreach (DevOperate.Param param in dm.paramDic["InOutput"])
                    {
                        switch (param.Tag)
                        {
                            case "Gain":
                                ResetGain(param.Channel);
                                break;
                            case "Sens":
                                ResetSens(param.Channel);
                                break;
                            case "Source":
                                SourceMap[param.Channel].SelectedIndex = param.Val;
                                break;
                            case "Mute":
                                MuteMap[param.Channel].IsSelected = param.Val == 1;
                                break;
                            case "Phase":
                                PhaseMap[param.Channel].IsSelected = param.Val == 1;
                                break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Matches items by Tag, so calling it again after a language change relabels the existing
        /// item and keeps the selection instead of adding a duplicate. Every item must be a
        /// ComboBoxItem whose Tag is a string or null; any other tag makes the string cast throw.
        /// </summary>
        private void CreateComboBoxItem(Control.MyComboBox com, string tag, string content)
        {
            ComboBoxItem item = null;
            foreach (ComboBoxItem current in com.Items)
            {
                if ((string)current.Tag == tag)
                {
                    item = current;
                    break;
                }
            }
            if (item != null)
            {
                item.Content = _langMan.GetString(content);
                return;
            }
            ComboBoxItem newItem = new ComboBoxItem();
            newItem.Content = _langMan.GetString(content);
            newItem.Tag = tag;
            com.Items.Add(newItem);
        }

        /// <summary>
        /// Looks only at the first "GGain" parameter of the page's group and sets the slider's
        /// IsShowNew flag when its value is 0. With no such parameter nothing changes.
        /// </summary>
        public void ResetButton()
        {
            foreach (Param param in Mess.paramDic[dgObj])
            {
                if (param.Tag == "GGain")
                {
                    bool val = param.Val == 0;
                    slider.ChangeImage2.IsShowNew = val;
                    break;
                }
            }
        }

        /// <summary>
        /// Brings one channel's gain box in line with the device. It uses the first "In" parameter
        /// for chan and skips the box while it has focus or is disabled, so typing is not
        /// overwritten. A value equal to the model's NOValue only greys the text.
        /// </summary>
        public void ResetGain(string chan)
        {
            int d = 0;
            if (Mess == null)
            {
                return;
            }
            foreach (Param param in Mess.paramDic["In"])
            {
                if (chan == param.Channel && !GainMap[chan].IsFocused && GainMap[chan].IsEnabled)
                {
                    double num = param.Getdouble(param.Val);
                    if (num == CSysMess.CurDm.NOValue)
                    {
                        GainMap[chan].ForeColor = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 134, 134, 134));
                    }
                    else
                    {
                        // The gap is text minus device. Text below the device, or 5 or 0.4 above
                        // it (checked with Sub to within 0.002), takes the device value: text 10.0
                        // with device 12.0 shows 12.0. Any other gap gives d = (int)(device -
                        // text), truncated toward zero: text 12.0 with device 10.0 gives -2, while
                        // text 12.3 with device 12.0 gives 0 and sends nothing.
                        double num2 = GainMap[chan].Text.ToDouble() - num;
                        if (num2 < 0.0 || Math.Abs(num2.Sub(5))<0.002 || Math.Abs(num2.Sub(0.4)) < 0.002)
                        {
                            // The slider is found by "sl" plus the channel, e.g. "slCh1"; without
                            // one only the text is set.
                            Slider slider = this.FindName("sl" + chan) as Slider;
                            if (slider != null)
                            {
                                slider.Value = num;
                            }
                            GainMap[chan].Text = num.ToString($"0.0");
                        }
                        else
                        {
                            d = (int)(num - GainMap[chan].Text.ParseTo<double>());
                        }
                        // White text marks a value confirmed from the device; grey marks one still
                        // waiting.
                        GainMap[chan].ForeColor = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 255, 255, 255));
                    }
                    break;
                }
            }

            // The value sent is the current text plus d steps, and the text itself is not changed
            // here. Example: text 12.0, d -2 and step 0.5 give 11.0 and "set ChaDgvIn01 11.0".
            // Round keeps one decimal, with midpoints away from zero, and the box stays grey until
            // the next refresh.
            if (d != 0)
            {
                double val = 0;

                //增加或减少 n * step值的text
                val = GainMap[chan].Text.ToDouble() + d * (double)GainMap[chan].step;
                val = val.Round(1, MidpointRounding.AwayFromZero);

                string dgstr = string.Format("set ChaDgvIn0{0} {1}\r\n", chan.Substring(2), val.ToString($"0.0"));

                try
                {
                    GainMap[chan].ForeColor = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 134, 134, 134));

                    CSysMess.CurDevRelated.dataCtrl.WriteCmd((int)CSysMess.CurSubNet, dgstr);
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates one channel's sensitivity box from the first AdjustInOut "Level" parameter whose
        /// channel is contained in chan. Enablement and visibility follow the same element rules as
        /// CSysMess_CurDMChanged, except that a channel without an element entry keeps its current
        /// visibility.
        /// </summary>
        public void ResetSens(string chan)
        {
            foreach (Param param in Mess.paramDic["AdjustInOut"])
            {
                if (chan.Contains(param.Channel) && param.Tag == "Level")
                {
                    int id = int.Parse(param.Channel.Substring(2)) - 1;
                    ElementCollection ec = CSysMess.CurDm.PcPageDic["AdjustInOut"].controlDic["Level"].elementDic["In"];
                    if (id < ec.obj0Dic.Count)
                    {
                        Element obj0Ele = ec.obj0Dic[ec.obj0Dic.Keys.ToList()[id]];
                        SensMap[param.Channel].IsEnabled = (Mess.CanOperate && obj0Ele.Enable != 2);
                        SensMap[param.Channel].Visibility = ((obj0Ele.visiable && obj0Ele.Enable != 0) ? Visibility.Visible : Visibility.Hidden);
                    }
                    else
                    {
                        SensMap[param.Channel].IsEnabled = Mess.CanOperate;
                    }
                    // The selection is left alone while the box is focused, under the mouse or
                    // disabled. A known level tag is selected as text and ends the method; any
                    // other value is selected as the parameter's double value.
                    if (!SensMap[param.Channel].IsFocused && !SensMap[param.Channel].IsMouseOver && SensMap[param.Channel].IsEnabled)
                    {
                        if (new List<string> { "L", "M1", "M2", "M", "H" }.Contains((string)param.Val_str))
                        {
                            SensMap[param.Channel].SelectedValue = param.Val_str;
                            return;
                        }
                        SensMap[param.Channel].SelectedValue = param.Getdouble(param.Val);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// When the page loads, this tightens the clip-light borders and then copies gain limits
        /// and step from the model into the gain boxes. elements, colList and borList are rebuilt
        /// on every read, so each elements[0] access walks grdMain's children again.
        /// </summary>
        private void FrmInputSetting_Loaded(object sender, RoutedEventArgs e)
        {
            if (elements.Count > 0)
            {
                for (int i = 0; i < elements[0].Children.Count; i++)
                {
                    ArrayList coList = new ArrayList();
                    ArrayList bcList = new ArrayList();
                    switch (elements[0].Children[i].Name)
                    {
                        // Only a grid child named txtClip starts the border pass. The lights are
                        // gathered in ellIn0 to ellIn5 order, with their parent borders at
                        // matching indexes.
                        case "txtClip":
                            colList.ForEach(delegate (System.Windows.Controls.Control c)
                            {
                                switch (c.Name)
                                {
                                    case "ellIn0":
                                        coList.Add(c);
                                        bcList.Add(borList[0]);
                                        break;
                                    case "ellIn1":
                                        coList.Add(c);
                                        bcList.Add(borList[1]);
                                        break;
                                    case "ellIn2":
                                        coList.Add(c);
                                        bcList.Add(borList[2]);
                                        break;
                                    case "ellIn3":
                                        coList.Add(c);
                                        bcList.Add(borList[3]);
                                        break;
                                    case "ellIn4":
                                        coList.Add(c);
                                        bcList.Add(borList[4]);
                                        break;
                                    case "ellIn5":
                                        coList.Add(c);
                                        bcList.Add(borList[5]);
                                        break;
                                }
                            });
                            // Light k is skipped only when j equals k, and j covers all six
                            // columns, so with six lights every light gets zero margin and a
                            // border thickness: the first border (0,-1,0,0), the others
                            // (-1,-1,0,0). Repeating an assignment gives the same result.
                            for (int j = 0; j < elements[0].colNum; j++)
                            {
                                for (int k = 0; k < coList.Count; k++)
                                {
                                    if (j == k)
                                    {
                                        continue;
                                    }
                                    ((System.Windows.Controls.Control)coList[k]).Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
                                    foreach (Border b in (ArrayList)bcList[k])
                                    {
                                        if (k == 0)
                                        {
                                            b.BorderThickness = new Thickness(0.0, -1.0, 0.0, 0.0);
                                            continue;
                                        }
                                        b.BorderThickness = new Thickness(-1.0, -1.0, 0.0, 0.0);
                                    }
                                }
                            }
                            break;
                    }
                }
                double num6 = 0.0;
                double num7 = 0.0;
                double num8 = 0.0;
                // Only "In" parameters whose C_objectGroup is "In" (index 0 of obj0List) set
                // limits. Each sets Min, Max and step on its channel's gain box, and the
                // sensitivity box's Tag receives the step. A channel missing from GainMap or
                // SensMap throws here, because this handler has no catch.
                for (int l = 0; l < CSysMess.CurDm.paramDic["In"].Count; l++)
                {
                    int num2 = elements[0].obj0List.IndexOf(CSysMess.CurDm.paramDic["In"][l].C_objectGroup);
                    if (num2 == 0)
                    {
                        num6 = CSysMess.CurDm.Getdouble(CSysMess.CurDm.paramDic["In"][l].C_max, 0);
                        num7 = CSysMess.CurDm.Getdouble(CSysMess.CurDm.paramDic["In"][l].C_min, 0);
                        num8 = CSysMess.CurDm.Getdouble(CSysMess.CurDm.paramDic["In"][l].C_sp, 0);
                        GainMap[CSysMess.CurDm.paramDic["In"][l].Channel].Min = num7;
                        GainMap[CSysMess.CurDm.paramDic["In"][l].Channel].Max = num6;
                        GainMap[CSysMess.CurDm.paramDic["In"][l].Channel].step = num8;
                        SensMap[CSysMess.CurDm.paramDic["In"][l].Channel].Tag = GainMap[CSysMess.CurDm.paramDic["In"][l].Channel].step;
                    }
                }
            }
        }

        /// <summary>
        /// Swallows Space. Up and Down step a gain box by its step, clamped to Max or Min, and send
        /// the change; other keys pass through.
        /// </summary>
        private void tbxGain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }
            if (e.Key != Key.Up && e.Key != Key.Down)
            {
                return;
            }
            e.Handled = true;
            Control.NumberTextBox currentTbx = sender as Control.NumberTextBox;
            if (currentTbx == null)
            {
                return;
            }
            // The number follows the seven characters of "tbxGain", so tbxGain1 gives 1; a suffix
            // that isn't digits makes uint.Parse throw.
            uint localMode = uint.Parse(currentTbx.Name.Substring(7));
            // In uint arithmetic 0 - 1 wraps to uint.MaxValue, so this rejects 0 and anything
            // above 2; only boxes 1 and 2 continue.
            if (localMode - 1 > 1u)
            {
                return;
            }
            Slider slSetting = this.FindName("sl" + localMode) as Slider;
            if (slSetting == null || !slSetting.IsEnabled)
            {
                return;
            }
            if (e.Key == Key.Up)
            {
                ((Control.NumberTextBox)sender).Text = Math.Min(((Control.NumberTextBox)sender).Text.ToDouble() + (double)((Control.NumberTextBox)sender).step, ((Control.NumberTextBox)sender).Max).ToString();
                // The old value passed on is the new text minus one step, and the channel is "Ch"
                // plus mode + 1. Example: tbxGain1 at 10.0 with step 0.5 goes to 10.5 and sends
                // "set ChaDgvIn02 10.5". At Max the text stays put, but the old value is still one
                // step away, so the write is still sent.
                UpdateGainValue(currentTbx, "Ch"+(localMode + 1), currentTbx.Text.ToDouble()- (double)((Control.NumberTextBox)sender).step, currentTbx.Text.ToDouble());
            }
            else
            {
                ((Control.NumberTextBox)sender).Text = Math.Max(((Control.NumberTextBox)sender).Text.ToDouble() - (double)((Control.NumberTextBox)sender).step, ((Control.NumberTextBox)sender).Min).ToString();
                // Down mirrors Up: the text drops one step, never below Min, and the old value
                // passed is the new text plus one step.
                UpdateGainValue(currentTbx, "Ch" + (localMode + 1), currentTbx.Text.ToDouble() + (double)((Control.NumberTextBox)sender).step, currentTbx.Text.ToDouble());
            }
        }

        /// <summary>
        /// Greys box 1 or 2 while it is edited with an enabled slider, then selects all its text so
        /// typing replaces it. Other boxes return before SelectAll; the name parsing and range test
        /// match tbxGain_KeyDown.
        /// </summary>
        private void tbxGain_GotFocus(object sender, RoutedEventArgs e)
        {
            if (dgObj == "" || ((Control.NumberTextBox)sender).Name == "")
            {
                return;
            }
            uint mode = uint.Parse(((Control.NumberTextBox)sender).Name.Substring(7));
            if (mode - 1 > 1u)
            {
                return;
            }
            Slider slSetting = this.FindName("sl" + mode) as Slider;
            if (slSetting != null && slSetting.IsEnabled)
            {
                try
                {
                    ((Control.NumberTextBox)sender).ForeColor = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 134, 134, 134));
                }
                catch
                {
                    throw;
                }
            }
            ((Control.NumberTextBox)sender).SelectAll();
        }

        /// <summary>
        /// Commits an edit when box 1 or 2 loses focus while its slider is enabled. The text turns
        /// white; a value differing from the slider is clamped, sent for channel "Ch" plus the box
        /// number, and copied to the slider rounded to one decimal.
        /// </summary>
        private void tbxGain_LostFocus(object sender, RoutedEventArgs e)
        {
            if (dgObj == "" || ((Control.NumberTextBox)sender).Name == "")
            {
                return;
            }
            uint mode = uint.Parse(((Control.NumberTextBox)sender).Name.Substring(7));
            if (mode - 1 > 1u)
            {
                return;
            }
            Slider slSetting = this.FindName("sl" + mode) as Slider;
            if (slSetting != null && slSetting.IsEnabled)
            {
                try
                {
                    ((Control.NumberTextBox)sender).ForeColor = new SolidColorBrush(Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue));
                }
                catch
                {
                    throw;
                }
                // Empty or non-numeric text sends nothing.
                double num;
                if (!double.TryParse(((Control.NumberTextBox)sender).Text, out num))
                {
                    return;
                }
                if (num != slSetting.Value)
                {
                    // Out-of-range text is replaced by the bound it crossed. Example: 25 on a 0 to
                    // 20 slider shows "20.0" and sends 20.0, with the slider's value as the old
                    // value.
                    if (num < slSetting.Minimum)
                    {
                        ((TextBox)sender).Text = slSetting.Minimum.ToString("0.0");
                        num = slSetting.Minimum;
                    }
                    else if (num > slSetting.Maximum)
                    {
                        ((TextBox)sender).Text = slSetting.Maximum.ToString("0.0");
                        num = slSetting.Maximum;
                    }
                    UpdateGainValue(sender as Control.NumberTextBox, "Ch" + mode, slSetting.Value, num);
                    slSetting.Value = Math.Round(num, 1);
                    return;
                }
                // Text equal to the slider value sends nothing; non-empty text is handed to
                // ResetText.
                if (((TextBox)sender).Text != "")
                {
                    ((Control.NumberTextBox)sender).ResetText();
                }
            }
        }

        /// <summary>
        /// Writes a gain only when it moved by at least 0.01: 10.0 to 10.004 sends nothing, while
        /// "Ch2" at 10.5 sends "set ChaDgvIn02 10.5". The box turns grey until ResetGain applies a
        /// device value and whitens it.
        /// </summary>
        private void UpdateGainValue(Control.NumberTextBox tbx, string Channel, double old, double newval)
        {
            if (Math.Abs(newval - old) >= 0.01)
            {
                string dgstr = string.Format("set ChaDgvIn0{0} {1}\r\n", Channel.Substring(2), newval.ToString("0.0"));
                try
                {
                    tbx.ForeColor = new SolidColorBrush(Color.FromArgb(byte.MaxValue, 134, 134, 134));
                    CSysMess.CurDevRelated.dataCtrl.WriteCmd((int)CSysMess.CurSubNet, dgstr);
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Enter commits the typed gain much as losing focus does, then ends editing. Text that
        /// isn't a number leaves Enter unhandled and keeps focus.
        /// </summary>
        private void tbxGain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                uint mode = uint.Parse(((Control.NumberTextBox)sender).Name.Substring(7));
                double newval;
                if (!double.TryParse(((Control.NumberTextBox)sender).Text, out newval))
                {
                    return;
                }
                Slider slSetting = this.FindName("sl" + mode) as Slider;
                // For a box outside 1 and 2, or text equal to the slider, nothing is sent, but
                // Enter is still consumed and focus cleared.
                if (slSetting != null && newval != slSetting.Value && mode - 1 <= 1u)
                {
                    // Out-of-range text shows the fixed strings "0.0" or "20.0", while the value
                    // used is the slider's own Minimum or Maximum.
                    if (newval < slSetting.Minimum)
                    {
                        ((TextBox)sender).Text = "0.0";
                        newval = slSetting.Minimum;
                    }
                    else if (newval > slSetting.Maximum)
                    {
                        ((TextBox)sender).Text = "20.0";
                        newval = slSetting.Maximum;
                    }
                    if (slSetting != null && slSetting.IsEnabled)
                    {
                        UpdateGainValue(sender as Control.NumberTextBox, "Ch" + mode, slSetting.Value, newval);
                        slSetting.Value = Math.Round(newval, 1);
                    }
                }
                e.Handled = true;
                Keyboard.ClearFocus();
            }
        }

        /// <summary>
        /// Sends a channel gain when a slider using this handler moves. The value is rounded to one
        /// decimal and, for the device only, clamped to 0 to 20: 12.34 sends 12.3, and 21.0 sends
        /// 20.0. The channel is the slider's Tag, which must be set. Assigning the rounded value
        /// back snaps the slider to tenths.
        /// </summary>
        private void slOutGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (reseting)
            {
                return;
            }
            Slider s = sender as Slider;
            if (s == null)
            {
                return;
            }
            if (e.OldValue == e.NewValue)
            {
                return;
            }
            oldval = e.OldValue;
            min = 0.0;
            max = 20.0;

            double ct = Math.Round(e.NewValue, 1);
            if (min > ct)
            {
                ct = min;
            }
            else if (ct > max)
            {
                ct = max;
            }
            s.Value = Math.Round(e.NewValue, 1);
            try
            {
                CSysMess.CurDevRelated.dataCtrl.SetGain(s.Tag.ToString(), ct, CSysMess.CurSubNet);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps a meter value to the channel's light ("Ch4" lights ellIn3): 0 or above is green,
        /// exactly -5 red, exactly -6 grey. Any other negative value leaves the light as it is.
        /// </summary>
        public void SetInputVUClip(string channel, double val)
        {
            if (ellIn0 == null)
            {
                return;
            }
            if (val >= 0.0)
            {
                AudioClip(channel);
            }
            else if (val == -5.0)
            {
                OverloadClip(channel);
            }
            else if (val == -6.0)
            {
                NoClip(channel);
            }
        }

        /// <summary>
        /// Sends the button's current selection as 1 or 0. The channel is the name after the seven
        /// characters of "btnMute", so btnMute0 sends "0" rather than a "ChN" key.
        /// </summary>
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            if (((Control.SelectableButton)sender).Name == "")
            {
                return;
            }
            string chan = ((Control.SelectableButton)sender).Name.Substring(7);
            CSysMess.CurDevRelated.dataCtrl.SetMute(((Control.SelectableButton)sender).IsSelected ? 1u : 0u, chan, CSysMess.CurSubNet);
        }

        /// <summary>
        /// The channel is the name after the eight characters of "btnPhase", so btnPhase2 sends
        /// "2"; the selection goes out as 1 or 0.
        /// </summary>
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            if (((Control.SelectableButton)sender).Name == "")
            {
                return;
            }
            string chan = ((Control.SelectableButton)sender).Name.Substring(8);
            CSysMess.CurDevRelated.dataCtrl.SetPhase(((Control.SelectableButton)sender).IsSelected ? 1u : 0u, chan, CSysMess.CurSubNet);
        }

        /// <summary>
        /// Sends the Tag of the first newly selected item (a level such as L or H from
        /// CreateComboBoxItem) for the channel after "comSens", e.g. comSens2 gives "2". Nothing is
        /// sent while reseting is set.
        /// </summary>
        private void comSens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.AddedItems.Count == 0)
            {
                return;
            }
            ComboBoxItem temp = null;
            foreach(ComboBoxItem com in e.AddedItems)
            {
                temp = com;
                break;
            }
            if (((Control.MyComboBox)sender).Name == "")
            {
                return;
            }
            string channel = ((Control.MyComboBox)sender).Name.Substring(7);
            if (!reseting)
            {
                CSysMess.CurDevRelated.dataCtrl.SetSensLevel(temp != null? temp.Tag.ToString(): ((ComboBoxItem)e.AddedItems[0]).Tag.ToString(), channel, CSysMess.CurSubNet);
            }
        }

        /// <summary>
        /// Sends the selected item's position in Items as the source index, the same index
        /// CSysMess_CurDMChanged sets from Val, then starts the global-gain poll. The channel is
        /// the name after the nine characters of "comSource".
        /// </summary>
        private void comSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            ComboBoxItem temp = null;
            foreach (ComboBoxItem com in e.AddedItems)
            {
                temp = com;
                break;
            }
            if (((Control.MyComboBox)sender).Name == "")
            {
                return;
            }
            string chan = ((Control.MyComboBox)sender).Name.Substring(9);
            if (!reseting)
            {
                if (temp == null)
                {
                    foreach (ComboBoxItem item in (IEnumerable)((Control.MyComboBox)sender).Items)
                    {
                        if ((string)item.Content== ((System.Windows.Controls.ComboBoxItem)e.AddedItems[0]).Tag.ToString())
                        {
                            CSysMess.CurDevRelated.dataCtrl.SetSource((uint)((Control.MyComboBox)sender).Items.IndexOf(item), chan, CSysMess.CurSubNet);
                            break;
                        }
                    }
                }
                else
                {
                    foreach (ComboBoxItem item in (IEnumerable)((Control.MyComboBox)sender).Items)
                    {
                        if (item == temp)
                        {
                            CSysMess.CurDevRelated.dataCtrl.SetSource((uint)((Control.MyComboBox)sender).Items.IndexOf(item), chan, CSysMess.CurSubNet);
                            break;
                        }
                    }
                }
                GetGGain();
            }
        }

        /// <summary>
        /// Sends the global mute as 1 or 0 from the button's selection, then starts GetGGain's poll
        /// so the master slider follows the device's global gain.
        /// </summary>
        private void btnGainMute_Click(object sender, RoutedEventArgs e)
        {
            CSysMess.CurDevRelated.dataCtrl.SetGGainMute(((Control.SelectableButton)sender).IsSelected ? 1u : 0u, CSysMess.CurSubNet);

            GetGGain();
        }
    }
}
