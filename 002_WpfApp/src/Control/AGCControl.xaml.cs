/*
 * Edits the automatic gain settings of one channel of the current device, chosen from sixteen
 * channel buttons. A channel click makes this instance the one the static InChannel and OutChannel
 * read, copies the channel into btnChan0 and ChannelType, and reloads sliders and chart. Stored
 * values are ten times the slider units. Slider moves send one AGC field for the current channel
 * and for the rest of its link group; the enable switch sends a bypass and, when on, leaves only
 * the first button clickable. Device and block events refresh everything, and chart drags are
 * debounced through a 300 ms timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevOperate;
using System.Timers;

namespace WpfApp.Control
{
    /// <summary>
    /// AGCControl.xaml 的交互逻辑
    /// </summary>
    public partial class AGCControl : UserControl
    {
        /// <summary>
        /// Keyed by the buttons' names (AgcChannelKey); the enable logic indexes this with "btnChan" plus 0 to 15, so
        /// all sixteen entries must exist.
        /// </summary>
        public Dictionary<string, SelectableButton> btnChanList;
        // 通道列表
        private Dictionary<string, string> chanList;

        /// <summary>
        /// 通道是否与另一通道联动,
        /// 表示哪些通道相联动
        /// 1,2,3联动,0和4属性 0/4||1||2||3
        /// 0和4不相连 0||1||2||3/4
        /// </summary>
        private string[] linkChans;

        /// <summary>
        /// 当前通道源类别
        /// </summary>
        public static string InChannel
        {
            // Static, so it reads whichever instance was last set as ControlExtend.CurCtr; the
            // cast needs that to be an AGCControl, which SelectableButton_Click sets to the
            // clicked instance.
            get { return ((AGCControl)ControlExtend.CurCtr).btnChan0.ButtonType; }
        }
        public static string OutChannel
        {
            get { return ((AGCControl)ControlExtend.CurCtr).chart.CurOutput; }
        }
        /// <summary>
        /// 当前设备关联信息
        /// </summary>
        public DevRelatedInfo CurDevRel
        {
            get { return CSysMess.CurDevRel; }
        }
        /// <summary>
        /// 当前设备信息
        /// </summary>
        public DevMess CurMess
        {
            get { return CSysMess.CurMess; }
        }

        /// <summary>
        /// 通道ButtonType依赖量
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty = 
            ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(AGCControl),null);

        /// <summary>
        /// 当前通道源类别
        /// </summary>
        public string ChannelType
        {
            get { return (string)GetValue(ChannelTypeProperty); }
            set { SetValue(ChannelTypeProperty, value); }
        }
        /// <summary>
        /// 当前通道
        /// </summary>
        public string Channel
        {
            get { return btnChan0.ButtonType; }
        }
        /// <summary>The current channel's row in the AGC module.</summary>
        private int Chan
        {
            // A ButtonType that is not a number falls back to row 0: "7" gives 7 but "" gives 0.
            get { return int.TryParse(btnChan0.ButtonType, out int c) ? c : 0; }
        }

        /// <summary>
        /// 滑块图像
        /// </summary>
        public static readonly DependencyProperty SliderBrushProperty =
            ControlExtend.RegisterProperty("SliderBrush", typeof(Brush), typeof(AGCControl), null);
        /// <summary>
        /// 滑块图像
        /// </summary>
        public Brush SliderBrush
        {
            get { return (Brush)GetValue(SliderBrushProperty); }
            set { SetValue(SliderBrushProperty, value); }
        }
        /// <summary>
        /// Per-device stacks keyed by device Guid; they are created only once the validation flag
        /// is true, and until then every use of them is skipped.
        /// </summary>
        private Dictionary<string, Stack> dicStack, dicRelStack;
        /// <summary>
        /// The program's validation state that the stacks wait for. Nothing in this program validates it (no key is
        /// made), so it stays false and the check stays in force.
        /// </summary>
        private static class AppHelper
        {
            public static bool IsValidated { get; private set; }
        }
        /// <summary>
        /// Debounce timer for chart drags; it ticks every 300 ms on a pool thread.
        /// </summary>
        System.Timers.Timer updateTimer;
        /// <summary>
        /// Time of the last chart drag that asked for a reload, read by the timer tick.
        /// </summary>
        DateTime lastTime;
        // 构造函数
        public AGCControl()
        {
            InitializeComponent();
            this.DataContext = this;
            // Finds each channel button by its XAML name, "btnChan0" to "btnChan15"; a name
            // missing from the XAML would store null under its key.
            btnChanList = Enumerable.Range(0, 16).ToDictionary(i => AgcChannelKey.Of(i), i => (SelectableButton)FindName(AgcChannelKey.Of(i)));

            // Attached directly, with no dispatcher hop, so the refresh runs on whatever thread
            // raises these events.
            CSysMess.CurDeviceChanged += CSysMess_CurDeviceChanged;
            CSysMess.CurDMChanged += CSysMess_CurDMChanged;

            updateTimer = new System.Timers.Timer(300);
            updateTimer.Elapsed += (o, i) =>
            {
                // Reloads only once the last drag is over 300 ms old, so a drag that keeps moving
                // keeps postponing the reload; Invoke runs ResetLine on the UI thread.
                if ((DateTime.Now - lastTime).TotalMilliseconds > 300)
                {
                    updateTimer.Stop();
                    Dispatcher.Invoke((Action)ResetLine);
                }
            };
        }

        /// <summary>
        /// 语言变同步
        /// </summary>
        public virtual void SetLanguage()
        {
            btnAGCEnable.Content = Lang.FindResource("AGC");
        }

        // 获取link信息
        private void GetLinkInfo(string para)
        {
            // The "none" layout is indexed by CtrChipID minus one: chip 1 gets "0", 2 gets "1", 3
            // gets "2", 4 gets the 3 to 13 entry and 5 gets "14/15"; each entry is later split
            // with DevInfo.SplitStr.
            if (para == "none")
            {
                linkChans = "0|1|2|3/4/5/6/7/8/9/10/11/12/13|14/15".Split('|');
                return;
            }

            // Other layouts are flag strings, one per chip, split by DevInfo.SplitStr; only two
            // chips are built, so sp must hold at least two strings.
            string[] sp = para.Split(DevInfo.SplitStr.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // linkChans[0]-CC1 linkChans[1]-cc2
            linkChans = new string[2];
            uint channelnum = CurMess.ChannelNum;
            for (uint i = 0; i <= 1; i++)
            {
                // (1|1|1),0开始连接为3种情况：0/0||1/0||1||2,1/0||1||2||3 channelnum==7
                // 00-0/0, 01|10-0/0||1, 11-0/0||1||2, 02|20-0/0||1, 12|21-0/0||1||2, 22-0/0||1||2||3, 
                // 03|30-0/0||1, 13|51-0/0||1||2, 23|32-0/0||1||2||3, 33-0/1||2||3           
                if (channelnum == 30 && sp[0].Length == 3 && sp[i].Count(e => e == '1') >= 6)
                {
                    for (uint j = 0; j <= 1; j++)
                    {
                        // In each pass j, the first flag adds j and every other set flag adds
                        // 2*(j+1); e.g. j=1 gives 1 and 4.
                        if (sp[i][0] == '1')
                        {
                            linkChans[i] += 0 + j + DevInfo.SplitStr;
                        }
                        if (sp[i][1] == '1')
                        {
                            linkChans[i] += 2 * (j + 1) + DevInfo.SplitStr;
                        }
                        if (sp[i][2] == '1')
                        {
                            linkChans[i] += 2 * (j + 1) + DevInfo.SplitStr;
                        }
                        if (sp[i][3] == '1')
                        {
                            linkChans[i] += 2 * (j + 1) + DevInfo.SplitStr;
                        }
                        if (sp[i][4] == '1')
                        {
                            linkChans[i] += 2 * (j + 1) + DevInfo.SplitStr;
                        }
                        if (sp[i][5] == '1')
                        {
                            linkChans[i] += 2 * (j + 1) + DevInfo.SplitStr;
                        }
                        if (sp[i][6] == '1')
                        {
                            linkChans[i] += 2 * (j + 1) + DevInfo.SplitStr;
                        }
                        // An extra separator closes each pass; the empty piece it leaves is
                        // dropped by the RemoveEmptyEntries split later.
                        linkChans[i] += DevInfo.SplitStr;
                    }
                }
                else
                {
                    for (uint j = 0; j <= 1; j++)
                    {
                        for (uint k = 0; k <= 3; k++)
                        {
                            // Each set flag k adds channel 4*j + 2*i + k; e.g. chip i=1 with flags
                            // "1010" gives 2 and 4 for j=0, then 6 and 8 for j=1.
                            if (sp[i][(int)k] == '1')
                            {
                                linkChans[i] += (4 * j + i * 2 + k) + DevInfo.SplitStr;
                            }
                        }
                        linkChans[i] += DevInfo.SplitStr;
                    }
                }
            }
        }

        /// <summary>
        /// 控制小板块TargetThreshold滑块
        /// </summary>
        private void SliderResetLine(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Any slider or chart line move reloads the whole panel from the stored channel info.
            ResetLine();
        }

        /// <summary>
        /// TargetThreshold值
        /// </summary>
        private void SliderTargetThrd_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurMess == null)
                return;
            if (linkChans != null)
            {
                // The current channel is removed from its chip's link group, and the rest get the
                // value by position. The current channel is then sent through its link. Each
                // slider sends its own field of the AGC block, in the slider's units.
                foreach (var s in this.linkChans[(int)CurMess.CtrChipID - 1].Split(DevInfo.SplitStr.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Where(c => c != btnChan0.ButtonType))
                {
                    // The key is "btnChan" plus the channel text, so every name in the group must
                    // be 0 to 15.
                    btnChanList["btnChan" + s].Target_Threshold = sliderTargetThrd.Value;
                    SetAGCValue(s, "Target", sliderTargetThrd.Value, false);
                }
            }
            btnChan0.Target_Threshold = sliderTargetThrd.Value;
            // The current channel is sent last and through the link, after the rest of its group
            // were sent unlinked.
            SetAGCValue(btnChan0.ButtonType, "Target", sliderTargetThrd.Value);
        }
        /// <summary>
        /// Attack参数
        /// </summary>
        private void SliderAttack_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurMess == null)
                return;
            if (linkChans != null)
            {
                // Same pattern as the target threshold: the rest of the group by position, then
                // the current channel linked.
                foreach (var s in this.linkChans[(int)CurMess.CtrChipID - 1].Split(DevInfo.SplitStr.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Where(c => c != btnChan0.ButtonType))
                {
                    btnChanList["btnChan" + s].Attack = sliderAttack.Value;
                    SetAGCValue(s, "Attack", sliderAttack.Value, false);
                }
            }
            btnChan0.Attack = sliderAttack.Value;
            SetAGCValue(btnChan0.ButtonType, "Attack", sliderAttack.Value);
        }
        /// <summary>
        /// ReleaseSlider参数
        /// </summary>
        private void SliderRelease_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurMess == null)
                return;

            if (linkChans != null)
            {
                foreach (var s in this.linkChans[(int)CurMess.CtrChipID - 1].Split(DevInfo.SplitStr.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Where(c => c != btnChan0.ButtonType))
                {
                    btnChanList["btnChan" + s].Release = sliderRelease.Value;
                    SetAGCValue(s, "Release", sliderRelease.Value, false);
                }
            }

            btnChan0.Release = sliderRelease.Value;
            SetAGCValue(btnChan0.ButtonType, "Release", sliderRelease.Value);
        }
        /// <summary>
        /// Ratio奇偶转换
        /// </summary>
        private void SliderRatio_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only odd ratios are sent: an even value, e.g. 4, is moved up to 5 instead of being
            // sent. Ratio goes only to the current channel, with no link group.
            if (sliderRatio.Value % 2 == 0)
                sliderRatio.SetValue(sliderRatio.Value + 1);
            else if (CurMess != null)
                SetAGCValue(btnChan0.ButtonType, "Ratio", sliderRatio.Value);
        }
        /// <summary>
        /// AttackThreshold值
        /// </summary>
        private void SliderAttackThrd_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurMess == null)
                return;

            if (linkChans != null)
            {
                // The attack threshold goes out as the "Threshold" field.
                foreach (var s in this.linkChans[(int)CurMess.CtrChipID - 1].Split(DevInfo.SplitStr.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Where(c => c != btnChan0.ButtonType))
                {
                    btnChanList["btnChan" + s].Attack_Threshold = sliderAttackThrd.Value;
                    SetAGCValue(s, "Threshold", sliderAttackThrd.Value, false);
                }
            }

            btnChan0.Attack_Threshold = sliderAttackThrd.Value;
            SetAGCValue(btnChan0.ButtonType, "Threshold", sliderAttackThrd.Value);
        }

        public void InChannelChanged()
        {
            // Nothing happens until the validation flag is set and both stack maps exist.
            if (!AppHelper.IsValidated)
                return;

            if (dicStack == null || dicRelStack == null)
                return;

            // A device seen for the first time gets a stack and a fresh selection of only the
            // current channel's button; the second map repeats this for its own stack.
            if (!dicStack.ContainsKey(CurMess.Guid))
            {
                dicStack.Add(CurMess.Guid, new Stack());
                foreach (var chan in btnChanList)
                {
                    chan.Value.IsSelected = false;
                }
                btnChanList[AgcChannelKey.Of(btnChan0.ButtonType)].IsSelected = true;
            }

            if (!dicRelStack.ContainsKey(CurMess.Guid))
            {
                dicRelStack.Add(CurMess.Guid, new Stack());

                foreach (var chan in btnChanList)
                {
                    chan.Value.IsSelected = false;
                }
                btnChanList[AgcChannelKey.Of(btnChan0.ButtonType)].IsSelected = true;
            }
        }

        /// <summary>
        /// 设备状态改变
        /// </summary>
        private void CSysMess_CurDeviceChanged(string guid,DevRelatedInfo devRel, DevMess mess)
        {
            // Stops only when there is no current device; the event's mess is then read for its
            // name and Guid.
            if (CSysMess.CurMess == null)
                return;
            // ResetButton already reloads once through ResetLine; the block below sets the sliders
            // again and also fills btnChan0's values.
            ResetButton();
            if (AppHelper.IsValidated)
            {
                // The first refresh with validation creates the stack maps; later refreshes
                // register the current device in them.
                if (dicStack == null || dicRelStack == null)
                {
                    dicStack = new Dictionary<string, Stack>();
                    dicRelStack = new Dictionary<string, Stack>();
                }
                else
                {
                    InChannelChanged();
                }
            }

            // DTCS devices keep the reset panel and get no AGC values.
            if (mess.DevName.StartsWith(DevInfo.DevDTCSName))
                return;

            // The channel heading resource shows the device name.
            Resources[DataDefine.ChannelItem] = mess.DevName;

            // The device's model holds no channel link flags: the default grouping is used.
            GetLinkInfo("none");

            ChanInfo par;
            try
            {
                lock (sliderTargetThrd)
                {
                    // 控制面板AGC0通道信息
                    par = CSysMess.GetChanInfo(mess.Guid, DataDefine.AGC + "0", Chan);
                    // Stored values are ten times the slider units, so a stored 250 shows as 25.
                    // AGC0 to AGC4 feed target threshold, attack, release, ratio and attack
                    // threshold, all read for row Chan.
                    sliderTargetThrd.Minimum = par.MinValue / 10;
                    sliderTargetThrd.Maximum = par.MaxValue / 10;
                    sliderTargetThrd.SetValue(par.Value / 10);
                    chart.SetSelectLineValue(Chart.DevType.AGC, 1, par.Value / 10);
                    btnChan0.Target_Threshold = par.Value / 10;

                    par = CSysMess.GetChanInfo(CurMess.Guid, DataDefine.AGC + "1", Chan);
                    sliderAttack.Minimum = par.MinValue / 10;
                    sliderAttack.Maximum = par.MaxValue / 10;
                    sliderAttack.SetValue(par.Value / 10);
                    btnChan0.Attack = par.Value / 10;

                    par = CSysMess.GetChanInfo(CurMess.Guid, DataDefine.AGC + "2", Chan);
                    sliderRelease.Minimum = par.MinValue / 10;
                    sliderRelease.Maximum = par.MaxValue / 10;
                    sliderRelease.SetValue(par.Value / 10);
                    btnChan0.Release = par.Value / 10;

                    par = CSysMess.GetChanInfo(CurMess.Guid, DataDefine.AGC + "3", Chan);
                    sliderRatio.Minimum = par.MinValue / 10;
                    sliderRatio.Maximum = par.MaxValue / 10;
                    sliderRatio.SetValue(par.Value / 10);

                    par = CSysMess.GetChanInfo(CurMess.Guid, DataDefine.AGC + "4", Chan);
                    sliderAttackThrd.Minimum = par.MinValue / 10;
                    sliderAttackThrd.Maximum = par.MaxValue / 10;
                    sliderAttackThrd.SetValue(par.Value / 10);
                    btnChan0.Attack_Threshold = par.Value / 10;
                }

                // AGC7 is the enable flag: 0 unchecks the switch; any other value checks it and
                // leaves only btnChan0 clickable.
                par = CSysMess.GetChanInfo(CurMess.Guid, DataDefine.AGC + "7", Chan);
                if (par.Value == 0)
                {
                    btnAGCEnable.IsChecked = false;
                }
                else
                {
                    btnAGCEnable.IsChecked = true;
                    for (int i = 0; i < 16; i++)
                    {
                        if (i != 0)
                        {
                            btnChanList["btnChan" + i].IsEnabled = false;
                        }
                        btnChanList["btnChan" + i].IsEnabled = false;
                    }
                    btnChanList["btnChan0"].IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                // A failure in any read stops the refresh where it is and is only logged.
                DevOperate.LogRecord.LogError(ex.Message);
            }
        }
        /// <summary>
        /// Block changes get the same full refresh as a device change.
        /// </summary>
        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo devRel, DevMess mess)
        {
            CSysMess_CurDeviceChanged(guid,devRel, mess);
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void ResetButton()
        {
            // 更改不可选区域
            List<SelectableButton> btnList = grdChannel.Children.OfType<SelectableButton>().ToList();
            // Every channel button in the grid is re-enabled before the reload, and ResetLine
            // greys them again if AGC is enabled.
            foreach (var btn in btnList)
            {
                btn.IsEnabled = true;
            }
            ResetLine();
        }
        // 小窗口按钮重置
        public void ResetSmallAGC()
        {
            // Starts unchecked, so a missing AGC block or parameter row shows AGC off, and only
            // the value 1 shows it on.
            btnAGCEnable.IsChecked = false;
            // 获取通道控制数据
            ushort channel = 0;
            int chipID = 0;
            // Uses ChannelType, the value copied from the last clicked channel button.
            this.GetControlChannel(DataDefine.AGC, ChannelType, out channel, out chipID, false);

            CommInfo info = InfoDeal.FindCurComm(CurMess, DataDefine.AGC);
            if (info == null)
                return;

            var par = info.Parameters.Find(p => p.Channel == channel && p.ChipID == chipID);
            if (par == null)
                return;

            btnAGCEnable.IsChecked = par.Value == 1;
        }
        // 重置线
        private void ResetLine()
        {
            if (CurMess == null)
                return;
            // A reload empties the device's second stack.
            if (dicRelStack != null && dicRelStack.ContainsKey(CurMess.Guid))
                dicRelStack[CurMess.Guid].Clear();

            // 控制面板AGC0通道信息
            var par = CSysMess.GetChanInfo(CurMess.Guid, DataDefine.AGC + "0", Chan);
            // Only the target slider's bounds are reloaded, not its value. Channels 0 to 7 also
            // put the stored target into the chart line and their button; any other channel draws
            // the line at 0.
            sliderTargetThrd.Minimum = par.MinValue / 10;
            sliderTargetThrd.Maximum = par.MaxValue / 10;
            switch (btnChan0.ButtonType)
            {
                case "0":
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                    chart.SetSelectLineValue(Chart.DevType.AGC, 1, par.Value / 10);
                    btnChanList["btnChan" + btnChan0.ButtonType].Target_Threshold = par.Value / 10;
                    break;
                default:
                    chart.SetSelectLineValue(Chart.DevType.AGC, 1, 0);
                    break;
            }

            // Attack, release, ratio and attack threshold are reloaded with bounds and value, each
            // scaled down by ten.
            par = CSysMess.GetChanInfo(CurMess.Guid, DataDefine.AGC + "1", Chan);
            sliderAttack.Minimum = par.MinValue / 10;
            sliderAttack.Maximum = par.MaxValue / 10;
            sliderAttack.Value = par.Value / 10;

            par = CSysMess.GetChanInfo(CurMess.Guid, DataDefine.AGC + "2", Chan);
            sliderRelease.Minimum = par.MinValue / 10;
            sliderRelease.Maximum = par.MaxValue / 10;
            sliderRelease.Value = par.Value / 10;

            par = CSysMess.GetChanInfo(CurMess.Guid, DataDefine.AGC + "3", Chan);
            sliderRatio.Minimum = par.MinValue / 10;
            sliderRatio.Maximum = par.MaxValue / 10;
            sliderRatio.Value = par.Value / 10;

            par = CSysMess.GetChanInfo(CurMess.Guid, DataDefine.AGC + "4", Chan);
            sliderAttackThrd.Minimum = par.MinValue / 10;
            sliderAttackThrd.Maximum = par.MaxValue / 10;
            sliderAttackThrd.Value = par.Value / 10;

            // Same enable handling as the refresh: on leaves only the first channel button
            // clickable.
            par = CSysMess.GetChanInfo(CurMess.Guid, DataDefine.AGC + "7", Chan);
            if (par.Value == 0)
            {
                btnAGCEnable.IsChecked = false;
            }
            else
            {
                btnAGCEnable.IsChecked = true;
                for (int i = 0; i < 16; i++)
                {
                    if (i != 0)
                    {
                        btnChanList["btnChan" + i].IsEnabled = false;
                    }
                    btnChanList["btnChan" + i].IsEnabled = false;
                }
                btnChanList["btnChan" + 0].IsEnabled = true;
            }
        }
        private void btnAGCEnable_Click(object sender, RoutedEventArgs e)
        {
            if (CurMess == null)
                return;
            // The switch toggles itself; on leaves only the first channel button clickable, off
            // enables all sixteen again.
            btnAGCEnable.IsChecked = !btnAGCEnable.IsChecked;
            //设置保存
            if ((bool)btnAGCEnable.IsChecked)
            {
                for (int i = 0; i < 16; i++)
                {
                    if (i != 0)
                    {
                        btnChanList["btnChan" + i].IsEnabled = false;
                    }
                    btnChanList["btnChan" + i].IsEnabled = false;
                }
                btnChanList["btnChan" + 0].IsEnabled = true;
            }
            else
            {
                for (int i = 0; i < 16; i++)
                {
                    btnChanList["btnChan" + i].IsEnabled = true;
                }
            }
            // Sends the bypass for ChannelType through the channel link: 1 for on, 0 for off.
            SetAGCressBypass(DataDefine.AGC, ChannelType, (ushort)(btnAGCEnable.IsChecked == true ? 1 : 0));
        }
        /// <summary>
        /// 设置AGCressBypass
        /// </summary>
        internal void SetAGCressBypass(string chantype, string channel, uint val, bool chanLink = true)
        {
            ushort channNO;
            int chipID;
            // chanLink decides both how the channel is resolved and how the value is saved: by
            // channel name when linked, with ValueType.Pos when not.
            this.GetControlChannel(chantype, channel, out channNO, out chipID, chanLink);
            uint value;
            CommDataMessage.SetAGCBypass(CurMess, channNO, chipID, val, out value);
            //设置保存
            if (chanLink)
                this.SetCommInfo(chantype, DataDefine.ByPass, val, channel);
            else
                this.SetCommInfo(chantype, DataDefine.ByPass, val, channel, ValueType.Pos);
        }



        /// <summary>
        /// Sends one AGC parameter (field of the block) of the channel, in the slider's units.
        /// </summary>
        internal void SetAGCValue(string channel, string field, double val, bool chanLink = true)
        {
            ushort channNO;
            int chipID;
            this.GetControlChannel(DataDefine.AGC, channel, out channNO, out chipID, chanLink);
            // Only sends; unlike the bypass setters, nothing is saved through SetCommInfo here.
            CommDataMessage.SetAGCValue(CurMess, channNO, chipID, field, val);
        }

        #region  smallAGCControl
        private void chart_PointMoved(int idx, Point pos, bool update)
        {
            if (CurMess == null)
                return;

            // A drag moves the attack threshold slider to the point's level and the chart's target
            // line to its target.
            sliderAttackThrd.SetValue(chart.TL_10X);
            chart.SetSelectLineValue(Chart.DevType.AGC, 1, chart.TT_10X);
            // Targets of 40 or less do nothing more. Above 40, a move more than one unit from the
            // slider (e.g. 45 against 42) starts or extends the debounce; within one unit the
            // timer stops and the panel reloads at once.
            if (chart.TT_10X > 40)
            {
                // 放弃大数据量 多次主动通讯
                if (Math.Abs(chart.TT_10X - sliderTargetThrd.Value) > 1)
                {
                    lastTime = DateTime.Now;
                    if (updateTimer.Enabled) return;
                    updateTimer.Start();
                    return;
                }
                updateTimer.Stop();
                ResetLine();
            }
        }
        #endregion

        /// <summary>
        /// 通道源选择
        /// </summary>
        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
            // 异常判断
            if (CurMess == null || CurMess.DevName.StartsWith(DevInfo.DevDTCSName))
                return;

            // Switching channel empties the device's first stack.
            if (dicStack != null && dicStack.ContainsKey(CurMess.Guid))
            {
                Stack stack = dicStack[CurMess.Guid];
                stack.Clear();
            }

            SelectableButton btn = sender as SelectableButton;
            ControlExtend.CurCtr = this;
            // The clicked button's type becomes the current channel in both btnChan0 and
            // ChannelType, before the selection is redrawn and the values reloaded.
            btnChan0.ButtonType = btn.ButtonType;
            ChannelType = btn.ButtonType;
            foreach (var chan in btnChanList)
            {
                chan.Value.IsSelected = false;
            }
            btnChanList[AgcChannelKey.Of(btnChan0.ButtonType)].IsSelected = true;

            // Reloads the sliders and chart for the new channel's row.
            ResetLine();
        }
    }

    /// <summary>The key of a channel button in AGCControl.btnChanList: its name, "btnChan" and its ButtonType ("0".."15").</summary>
    public static class AgcChannelKey
    {
        public static string Of(object buttonType)
        {
            // Plain concatenation: 3 and "3" both give "btnChan3".
            return "btnChan" + buttonType;
        }
    }
}
