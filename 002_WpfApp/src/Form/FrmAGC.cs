/*
 * Runs an AGC page with two channel buttons, in0 and in1. Five sliders each send one parameter
 * write. A self-restarting timer asks the device for link info and resends the whole curve, and a
 * chart shows the threshold range and a drawn response. A channel click selects that button alone
 * and reloads the sliders through GetThrdValue; for Dante_rx or Line_rx it also pushes the values
 * to that channel or its link partner. linkChans is shared: the timer rebuilds it from the link
 * table, clicks and showing the page reset it, and the slider writes address linkChans[1].
 * thrdRange feeds both the poll commands and the chart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevOperate;
using System.Data;
using AppHelper;
using WpfApp.Control;
using Enumerable = System.Linq.Enumerable;
using Clipboard = System.Windows.Clipboard;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmAGC.xaml 的交互逻辑
    /// </summary>
    public partial class FrmAGC : FrmBase
    {
        /// <summary>
        /// Channel buttons by key. The key's final character is the channel digit that later
        /// commands add 1 to, and the "in1" key is read by name in ResetLine and in the button
        /// click.
        /// </summary>
        private Dictionary<string, SelectableButton> btnChanList = new Dictionary<string, SelectableButton>();

        /// <summary>
        /// Starts with in0 and in1, type "in" and a -120..0 range, so thrdRange has the single key
        /// "in" with {-120, 0, -120, 0}. If ChannelType is changed later, it has no thrdRange
        /// entry, and the slider handlers then send nothing.
        /// </summary>
        public FrmAGC()
        {
            InitializeComponent();
            btnChanList.Add("in0", in0);
            btnChanList.Add("in1", in1);
            ChannelType = "in";
            minValue = -120;
            maxValue = 0;
            thrdRange = new Dictionary<string, decimal[]> { { ChannelType, new decimal[] { -120, 0, -120, 0 } } };
            this.IsVisibleChanged += FrmAGC_IsVisibleChanged;
        }
        /// <summary>
        /// Each time the page becomes visible, the choice resets to in0 alone; hiding the page
        /// changes nothing.
        /// </summary>
        private void FrmAGC_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(Visibility == Visibility.Visible)
            {
                if (btnChanList == null) return;
                foreach (var item in btnChanList)
                {
                    item.Value.IsSelected = false;
                }
                btnChanList["in0"].IsSelected = true;
                // Without a path device's link table the sliders act on the selected channel.
                linkChans = new string[] { Channel, Channel, Channel };
            }
        }

        #region 属性
        public string ChannelType
        {
            get { return (string)GetValue(ChannelTypeProperty); }
            set { SetValue(ChannelTypeProperty, value); }
        }

        /// <summary>
        /// Returns the key of the first selected button the loop meets, e.g. "in0" after a reset.
        /// With no button selected it throws, so callers that run after a selection is cleared fail
        /// here.
        /// </summary>
        public string Channel
        {
            get
            {
                foreach (var item in btnChanList)
                {
                    if (item.Value.IsSelected)
                        return item.Key;
                }
                throw new Exception("Channel no select");
            }
        }

        public Brush SliderBrush
        {
            get { return (Brush)GetValue(SliderBrushProperty); }
            set { SetValue(SliderBrushProperty, value); }
        }
        #endregion

        #region Define property

        /// <summary>
        /// 按键类型
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(FrmAGC), null);

        /// <summary>
        /// 滑杆颜色
        /// </summary>
        public static readonly DependencyProperty SliderBrushProperty = ControlExtend.RegisterProperty("SliderBrush", typeof(Brush), typeof(FrmAGC), null);
        #endregion

        /// <summary>
        /// Channel-name map picked by ChannelType on each poll: the input dictionary for Dante_rx
        /// and Line_rx, the output one otherwise. The poll looks up linkChans[0] in it.
        /// </summary>
        private Dictionary<string, string> chanList;

        /// <summary>
        /// Three channel keys: [0] numbers param1 and param4 of the poll, [1] numbers param2 and is
        /// the target of every slider write, and [2] numbers param3.
        /// </summary>
        private string[] linkChans;

        /// <summary>
        /// Four bounds per channel type: [0] and [1] go into param2 and [2] and [3] into param3.
        /// [2] is also the chart range's fourth value, and [0] is sent with every slider write.
        /// </summary>
        private Dictionary<string, decimal[]> thrdRange;

        /// <summary>
        /// Chart limits in dB, set by the constructor. The poll sends them as the in0 bounds, and
        /// ResetLine reads maxValue.
        /// </summary>
        private double minValue;
        private double maxValue;

        /// <summary>
        /// virtualMaxValue supplies the upper bound of the second half of param1.
        /// </summary>
        private double virtualMinValue;
        private double virtualMaxValue;

        /// <summary>
        /// Per parameter name, the channel IDs or button names whose value this page has
        /// overwritten. An entry present means the next selected click writes Origin back and pops.
        /// </summary>
        private Dictionary<string, Stack> dicStack = new Dictionary<string, Stack>();
        private Dictionary<string, Stack> dicRelStack = new Dictionary<string, Stack>();

        /// <summary>
        /// Poll timer; its own handler stops and restarts it.
        /// </summary>
        private Timer updateTimer;

        #region Event
        /// <summary>
        /// Redraws the curve whenever a slider wired to this handler changes.
        /// </summary>
        private void SliderResetLine(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ResetLine();
        }

        /// <summary>
        /// Timer handler: it stops the timer while it works and starts it again only at the end, so
        /// two polls never overlap. An exception before the final Start leaves polling stopped.
        /// The timer raises Elapsed on a pool thread, so the work runs on the page's thread.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Re-enters itself on the dispatcher thread and returns, so the code below always runs
            // there.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => UpdateTimer_Elapsed(sender, e));
                return;
            }
            updateTimer.Stop();
            // Link lookup runs only while some device is known; PathGuid must be a key of DevList
            // or the indexer throws.
            if (DevMess.DevList.Count > 0)
            {

                // Enabled channels of the path device. The query is lazy and runs again for each
                // FirstOrDefault below.
                var list = from Chanel in DevMess.DevList[PathGuid].ChannelList
                           where Chanel.ChanEnable
                           select Chanel;

                // Link query range for this type, e.g. "in_tx0-43" for type "in".
                string param = $"{ChannelType}_tx0-43";
                IP = DevMess.DevList[PathGuid].TxIP;
                // The reply is stored in Dante_rx_info or Line_tx_info; it does not change
                // linkChans.
                GetLinkInfo(param);

                // The link table is rebuilt only while slot 0 equals the selected channel, as it
                // does after a click or after the page is shown.
                if (linkChans[0] == Channel)
                {

                    linkChans = new string[3];
                    // Slot i takes the first enabled channel whose LinkActiveChans[0] equals the
                    // label of button {ChannelType}{i}. With ChanID 3 and type "in", the slot
                    // becomes "in3"; a slot with no match stays null.
                    for (int i = 0; i < linkChans.Length; i++)
                    {
                        btnChanList.TryGetValue($"{ChannelType}{i}", out SelectableButton selectBtn);
                        AudioChannel linkChan = list.FirstOrDefault(k => k.LinkActiveChans[0] == selectBtn.Content.ToString());
                        if (linkChan != null)
                        {
                            linkChans[i] = $"{ChannelType}{ linkChan.ChanID}";
                        }
                    }
                }
                else
                {
                    // An unlinked channel fills all three slots, as the param2/param3 lines below
                    // index linkChans[1] and [2].
                    linkChans = new string[] { Channel, Channel, Channel };
                }
            }

            // The in0 bounds come from the fixed range; the in1 part always starts at 0.
            string in0min = minValue.ToString();
            string in0max = maxValue.ToString();
            string in1min = "0";
            string in1max = virtualMaxValue.ToString();
            chanList = ((ChannelType == "Dante_rx") || (ChannelType == "Line_rx")) ? DevMess.InputchannelDictionary : DevMess.OutputchannelDictionary;
            // Channel numbers are the last character of each key plus one, so keys must end in a
            // single digit. With linkChans[0] "in0", the -120..0 range and virtualMaxValue 0, this
            // gives "1--120-0,1-0-0".
            string param1 = $"{int.Parse(linkChans[0].Substring(linkChans[0].Length - 1, 1)) + 1}-{in0min}-{in0max},{int.Parse(linkChans[0].Substring(linkChans[0].Length - 1, 1)) + 1}-{in1min}-{in1max}";
            // param2 and param3 end in a comma; with the initial range, param2 is "1--120-0,".
            string param2 = $"{int.Parse(linkChans[1].Substring(linkChans[1].Length - 1, 1)) + 1}-{thrdRange[ChannelType][0]}-{thrdRange[ChannelType][1]},";
            string param3 = $"{int.Parse(linkChans[2].Substring(linkChans[2].Length - 1, 1)) + 1}-{thrdRange[ChannelType][2]}-{thrdRange[ChannelType][3]},";
            // chanList must contain linkChans[0], or the lookup throws.
            string param4 = $"{int.Parse(linkChans[0].Substring(linkChans[0].Length - 1, 1)) + 1}-{chanList[linkChans[0]]}";
            // Dante and Line types send an extra field after param4 and add the curve parts only
            // when bypass is off.
            if (ChannelType == "Dante_rx" || ChannelType == "Line_rx" || ChannelType == "Dante_tx" || ChannelType == "Line_tx")
            {
                // The extra field is the sum 21 + 16 = 37.
                var para = param4 + "-" + ((1 + 4 + 16) + (1 + 3 + 12));
                if (DevMess.DevList.Count > 0)
                {
                    // With devices, both bypass flags of the path device must be clear. The chart
                    // range then becomes e.g. {-120, 0, -1, -120} from the initial bounds.
                    if (!(DevMess.DevList[PathGuid].DanteRxBypass || DevMess.DevList[PathGuid].DanteTxBypass))
                    {
                        para = para + "-" + param1 + "-" + param2 + "-" + param3;
                        double min = Math.Min(minValue, 0);
                        this.chart.Range = new double[] { min, maxValue, -1, (double)thrdRange[ChannelType][2] };
                    }
                }
                else if (!DevMess.DanteRxBypass || !DevMess.DanteTxBypass)
                {
                    // Without devices the static DevMess flags decide instead, and one clear flag
                    // is enough here.
                    para = para + "-" + param1 + "-" + param2 + "-" + param3;
                    double min = Math.Min(minValue, 0);
                    this.chart.Range = new double[] { min, maxValue, -1, (double)thrdRange[ChannelType][2] };
                }

                ProcessCommand(para, false);
            }
            else
            {
                // Other types send param4 followed by all three parts.
                ProcessCommand(param4 + "-" + $"{param1}-{param2}-{param3}", false);
            }
            updateTimer.Start();
        }

        /// <summary>
        /// Sends "2-31-82-{para}-0" (string.Concat writes 0x52 in decimal) and splits the reply on
        /// commas, dropping empty pieces. Types other than the Dante and Line ones discard the
        /// result.
        /// </summary>
        private void GetLinkInfo(string para)
        {
            string cmd = string.Concat(2, '-', 31, '-', 0x52, '-', para, '-', 0);
            var str = NetSend(cmd);
            string[] res = str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (ChannelType == "Dante_rx" || ChannelType == "Line_rx")
            {
                Dante_rx_info = res;
            }
            else if (ChannelType == "Dante_tx" || ChannelType == "Line_tx")
            {
                this.Line_tx_info = res;
            }
        }

        /// <summary>
        /// Writes the new value to the channel in linkChans[1] as "{ChannelTypeInt
        /// name}-41-{thrdRange[0]}-{value}", e.g. "{name}-41--120--20" for -20 with the initial
        /// range. linkChans[1] must parse case-insensitively as a ChannelTypeInt name, or
        /// Enum.Parse throws.
        /// </summary>
        private void SliderTargetThrd_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The sender is the slider that changed.
            TextSlider button = (TextSlider)sender;
            // The slider's own Format decides how many decimals go out.
            string curValue = button.SliderValue.ToString(sliderTargetThrd.Format);
            if (this.thrdRange.ContainsKey(ChannelType))
            {
                string param = string.Concat(((ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), linkChans[1], true)), '-', 41, '-', thrdRange[ChannelType][0], '-', curValue);
                this.NetSend(param);
            }
        }

        /// <summary>
        /// Same write as the target threshold but with code 35. The codes 35, 36, 41, 42 and 52 of
        /// these handlers match the chanelKey table in SelectableButton_Click.
        /// </summary>
        private void SliderAttack_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TextSlider button = (TextSlider)sender;
            string curValue = button.SliderValue.ToString(sliderAttack.Format);
            if (this.thrdRange.ContainsKey(ChannelType))
            {
                string param = string.Concat(((ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), linkChans[1], true)), '-', 35, '-', thrdRange[ChannelType][0], '-', curValue);
                this.NetSend(param);
            }
        }

        /// <summary>
        /// Code 36, the Release Time entry of chanelKey.
        /// </summary>
        private void SliderRelease_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TextSlider button = (TextSlider)sender;
            string curValue = button.SliderValue.ToString(sliderRelease.Format);
            if (this.thrdRange.ContainsKey(ChannelType))
            {
                string param = string.Concat(((ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), linkChans[1], true)), '-', 36, '-', thrdRange[ChannelType][0], '-', curValue);
                this.NetSend(param);
            }
        }

        /// <summary>
        /// Code 42, the Compression Ratio entry of chanelKey.
        /// </summary>
        private void SliderRatio_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TextSlider button = (TextSlider)sender;
            string curValue = button.SliderValue.ToString(sliderRatio.Format);
            if (this.thrdRange.ContainsKey(ChannelType))
            {
                string param = string.Concat(((ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), linkChans[1], true)), '-', 42, '-', thrdRange[ChannelType][0], '-', curValue);
                this.NetSend(param);
            }
        }

        /// <summary>
        /// Code 52, the Gate Threshold entry of chanelKey.
        /// </summary>
        private void SliderAttackThrd_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TextSlider button = (TextSlider)sender;
            string curValue = button.SliderValue.ToString(sliderAttackThrd.Format);
            if (this.thrdRange.ContainsKey(ChannelType))
            {
                string param = string.Concat(((ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), linkChans[1], true)), '-', 52, '-', thrdRange[ChannelType][0], '-', curValue);
                this.NetSend(param);
            }
        }
        #endregion

        /// <summary>
        /// Shows AGC as OFF and sends "2-31". On a path change to a device other than PathGuid, the
        /// request goes out twice.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DevRelatedInfo devRel, DevMess mess)
        {
            string command;
            ResetSmallAGC();
            if ((guid != this.PathGuid) && (devRel == DevRelatedInfo.PathChanged))
            {
                command = string.Concat(2, '-', 31);
                this.NetSend(command);
            }
            command = string.Concat(2, '-', 31);
            this.NetSend(command);
        }

        /// <summary>
        /// Returns every channel button to its idle look: no slider drag, raw value 12, the default
        /// brush and a disabled disable button.
        /// </summary>
        public void ResetButton()
        {
            foreach (var item in btnChanList)
            {
                item.Value.SliderIsMove = false;
                item.Value.SliderRawValue = 12;
                item.Value.BtnBrush = DefalutBrush;
                item.Value.DisableIsEnabled = false;
            }
        }

        /// <summary>
        /// The enable button's Content doubles as its state, since btnAGCEnable_Click reads "OFF"
        /// to decide what to send.
        /// </summary>
        public void ResetSmallAGC()
        {
            btnAGCEnable.BtnBrush = Brushes.Gray;
            btnAGCEnable.Content = "OFF";
            btnAGCEnable.SliderIsMove = false;
        }

        /// <summary>
        /// Redraws the chart: a gray target line at -12 and, unless in1 is selected, the response
        /// curve drawn twice with different styles.
        /// </summary>
        private void ResetLine()
        {
            this.chart.ClearLines();

            double width = 2;
            double handleLengthPer = 0.8;
            // This local minValue hides the field, so the curve follows the target-threshold
            // slider, not the -120 bound.
            double minValue = sliderTargetThrd.SliderValue;
            int targetThrd = (int)sliderTargetThrd.SliderValue;
            var targetLine = chart.AddLine(null, Colors.Gray, width, 0, -12, ChartLineOrientation.Parallel, 1, LineBrushStyle.BrushStyle16, null);
            if (!btnChanList["in1"].IsSelected)
            {
                // Start value: with maxValue 0 and the slider at -40, 0 - 40 * 0.8 - 12 = -44.
                // With the slider at 0 or above, its value is added back, so 0 gives -12.
                double baseValue = maxValue - (maxValue - Math.Min(minValue, 0)) * handleLengthPer - 12;
                // At X, a = maxValue - X below maxValue (else 0), and the curve is a - (a + f -
                // 12) * 0.8, where f = min(slider - its truncated value, 0), which is 0 for whole
                // values. With maxValue 0, X -60 and a whole slider value: 60 - 48 * 0.8 = 21.6.
                chart.AddLine(pos => -Math.Min(pos.X - maxValue, 0) - (-Math.Min(pos.X - maxValue, 0) + (Math.Min(minValue - targetThrd, 0) - 12)) * handleLengthPer, Colors.Gray, width, minValue >= 0 ? baseValue + minValue : baseValue, -12, ChartLineOrientation.XAxis, LineBrushStyle.BrushStyle7);
                chart.AddLine(pos => -Math.Min(pos.X - maxValue, 0) - (-Math.Min(pos.X - maxValue, 0) + (Math.Min(minValue - targetThrd, 0) - 12)) * handleLengthPer, Colors.Gray, width, minValue >= 0 ? baseValue + minValue : baseValue, -12, ChartLineOrientation.Parallel, 1, LineBrushStyle.BrushStyle17, null);
            }
        }
        #region
        /// <summary>
        /// Content "OFF" sends 1 through FrmAGC_BypassCommandHandle and anything else sends 0. The
        /// bypass flag is then taken from Content as it stands after that call; types other than
        /// Dante_rx set the Tx flag.
        /// </summary>
        private void btnAGCEnable_Click(object sender, RoutedEventArgs e)
        {
            if (btnAGCEnable.Content.ToString() == "OFF")
            {
                FrmAGC_BypassCommandHandle(1);
            }
            else
            {
                FrmAGC_BypassCommandHandle(0);
            }
            if (ChannelType == "Dante_rx")
            {
                DevMess.DanteRxBypass = (btnAGCEnable.Content.ToString() == "OFF") ? false : true;
            }
            else
            {
                DevMess.DanteTxBypass = (btnAGCEnable.Content.ToString() == "OFF") ? false : true;
            }
        }
        #endregion
        /// <summary>
        /// Applies bypass value val to a channel and, once, to its linked channel. The digits of
        /// channel are joined to chantype ("Dante_rx" and "ch2" give "Dante_rx2") and parsed as a
        /// ChannelTypeInt; a channel without digits makes int.Parse throw.
        /// </summary>
        internal void SetAGCressBypass(string chantype, string channel, uint val, bool chanLink = true)
        {
            string command;
            Regex regex = new Regex(@"\d+");
            Match match = regex.Match(channel);
            ChannelTypeInt cannelId = (ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), chantype + int.Parse(match.Value), true);
            command = string.Concat(cannelId, '-', val);
            FrmAGC_BypassCommandHandle(val);
            command = string.Concat(2, '-', 31);
            this.NetSend(command);

            // The recursive call passes chanLink false, so at most one linked channel is followed.
            // channel must be a key of the chosen dictionary, or the lookup throws.
            if (chanLink && DevMess.DevList.Count > 0)
            {
                IP = DevMess.DevList[PathGuid].TxIP;
                Dictionary<string, string> chanList = (chantype == "Dante_rx" || chantype == "Line_rx") ? DevMess.InputchannelDictionary : DevMess.OutputchannelDictionary;
                string channel_color = chanList[channel];

                var list = from Chanel in DevMess.DevList[PathGuid].ChannelList
                           where Chanel.ChanEnable
                           select Chanel;

                // The partner is the first enabled channel whose LinkActiveChans[0] equals the
                // dictionary value for channel; its ChanID replaces the digits.
                AudioChannel audioChannel = list.FirstOrDefault(k => k.LinkActiveChans[0] == channel_color);
                if (audioChannel != null)
                {
                    channel = $"{chantype + audioChannel.ChanID}";
                    SetAGCressBypass(chantype, channel, val, false);
                }
            }
        }

        /// <summary>
        /// Only a move of chart point 3 redraws the curve.
        /// </summary>
        private void chart_PointMoved(int idx, Point pos, bool update)
        {
            if (idx == 3)
                ResetLine();
        }

        /// <summary>
        /// Handles both the AGC enable button and the channel buttons. A channel click selects that
        /// button alone and reloads the five sliders. For Dante_rx or Line_rx it then sends the
        /// slider values and overwrites or restores device parameters according to the button's
        /// Stack mode, then redraws.
        /// </summary>
        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton selectBtn = sender as SelectableButton;
            if (selectBtn.Name == "btnAGCEnable")
            {
                btnAGCEnable_Click(sender, e);
            }
            else
            {
                // The selection must change before linkChans is set, because Channel reads the
                // selected button.
                foreach (var item in btnChanList)
                    item.Value.IsSelected = item.Value == selectBtn;
                linkChans = new string[] { Channel, Channel, Channel };
                // Each slider leaves edit mode before its text is replaced. Values come from
                // GetThrdValue by name and index, converted by Coefficient_CalculateCal with the
                // slider's parameter code.
                sliderRelease.lostFocusHandle();
                sliderRelease.SetTextValue(double.Parse(Coefficient_CalculateCal(36, GetThrdValue("Release Time", (4, true)))));
                sliderAttack.lostFocusHandle();
                sliderAttack.SetTextValue(double.Parse(Coefficient_CalculateCal(35, GetThrdValue("Attack Time", (3, true)))));
                sliderTargetThrd.lostFocusHandle();
                sliderTargetThrd.SetTextValue(double.Parse(Coefficient_CalculateCal(41, GetThrdValue("Threshold", (1, true)))));
                sliderRatio.lostFocusHandle();
                sliderRatio.SetTextValue(double.Parse(Coefficient_CalculateCal(42, GetThrdValue("Ratio", (0, false)))));
                sliderAttackThrd.lostFocusHandle();
                // A gate threshold of exactly "-120" is shown as the slider's minimum instead.
                sliderAttackThrd.SetTextValue(double.Parse(Coefficient_CalculateCal(52, GetThrdValue("AttackThrd", (2, true))) == "-120" ? sliderAttackThrd.MinValue.ToString() : Coefficient_CalculateCal(52, GetThrdValue("AttackThrd", (2, true)))));

                // Parameter name to command code; these are the same codes the slider handlers
                // send.
                Dictionary<string, int> chanelKey = new Dictionary<string, int>() {
                    { "Gate Threshold" , 52 },
                    { "Compression Threshold" , 41 },
                    { "Attack Time" , 35 },
                    { "Release Time" , 36 },
                    { "Compression Ratio" , 42 },
                };
                // Parameter name to the index that SetThrdParam_R and GetThrdValue take, e.g.
                // Release Time is 4.
                Dictionary<string, int> chanelKeyIndex = new Dictionary<string, int>() {
                    { "Gate Threshold" , 2 },
                    { "Compression Threshold" , 1 },
                    { "Attack Time" , 3 },
                    { "Release Time" , 4 },
                    { "Compression Ratio" , 0 },
                };

                Dictionary<string, double> selectBtnChanged = new Dictionary<string, double>() { };
                double threshold = 0;
                Dictionary<uint, string> strParams = new Dictionary<uint, string>() { };

                // Other channel types, including the "in" the constructor sets, stop here without
                // redrawing the chart.
                if (!(ChannelType == "Dante_rx" || ChannelType == "Line_rx"))
                {
                    return;
                }

                // With in0 picked, the slider texts are queued under keys 1, 2, 35, 36 and 42, and
                // the chart's bound becomes the lower threshold. Compression -30 and gate -50 give
                // -50, so the range becomes {-120, 0, -1, -50} unless it already is.
                if (!btnChanList["in1"].IsSelected)
                {
                    strParams = new Dictionary<uint, string>() { { 1, sliderTargetThrd.Text }, { 2, sliderAttackThrd.Text }, { 35, sliderAttack.Text }, { 36, sliderRelease.Text }, { 42, sliderRatio.Text } };
                    threshold = Math.Min(double.Parse(Coefficient_CalculateCal(41, GetThrdValue("Threshold", (1, true)))), double.Parse(Coefficient_CalculateCal(52, GetThrdValue("AttackThrd", (2, true)))));
                    if (Math.Min(minValue, 0) != (double)thrdRange[ChannelType][0] || (double)thrdRange[ChannelType][2] != threshold)
                    {
                        this.chart.Range = new double[] { Math.Min(minValue, 0), maxValue, -1, threshold };
                        thrdRange[ChannelType] = new decimal[] { (decimal)this.chart.Range[0], (decimal)this.chart.Range[1], (decimal)this.chart.Range[2], (decimal)this.chart.Range[3] };
                    }
                }
                else
                {
                    // With in1 picked, its selection is cleared and strParams stays empty, so the
                    // send loops below send nothing. The bound comes from the device's Gate
                    // Threshold, or 0 if it has none.
                    btnChanList["in1"].IsSelected = !btnChanList["in1"].IsSelected;
                    var getThreshold = from Param in DevMess.DevList[PathGuid].ParamList where Param.ParamName == "Gate Threshold" select Param;
                    if (getThreshold.Count() > 0)
                    {
                        threshold = (double)((Param<double>)getThreshold.First()).Value;
                    }
                    this.chart.Range = new double[] { Math.Min(minValue, 0), maxValue, -120, threshold };
                    thrdRange[ChannelType] = new decimal[] { (decimal)this.chart.Range[0], (decimal)this.chart.Range[1], (decimal)this.chart.Range[2], (decimal)this.chart.Range[3] };
                }
                // Values written below; both thresholds get the same computed bound.
                selectBtnChanged = new Dictionary<string, double>() { { "Gate Threshold", threshold }, { "Compression Threshold", threshold }, { "Attack Time", double.Parse(sliderAttack.Text) }, { "Release Time", double.Parse(sliderRelease.Text) }, { "Compression Ratio", double.Parse(Coefficient_CalculateCal(42, GetThrdValue("Ratio", (0, false)))) } };
                // Stack mode: empty writes to a linked channel or to this one, "Add" turns bypass
                // on and stores the values, and any other value activates them with an origin
                // restore.
                if (string.IsNullOrWhiteSpace(selectBtn.Stack))
                {
                    // Under a FrmBase named grdDermin, the target is the linked channel found
                    // through the button label, not the button itself.
                    if ((LogicalTreeHelper.GetParent(selectBtn) as FrmBase).Name == "grdDermin")
                    {
                        AudioChannel audioChannel = DevMess.DevList[PathGuid].ChannelList.Find(k => k.ChanColor == selectBtn.Content.ToString());
                        IP = DevMess.DevList[PathGuid].TxIP;
                        Dictionary<string, string> chanList = (audioChannel.ChanType == "Dante_rx" || audioChannel.ChanType == "Line_rx") ? DevMess.InputchannelDictionary : DevMess.OutputchannelDictionary;
                        string channel = chanList[selectBtn.Content.ToString()];
                        var list = from Chanel in DevMess.DevList[PathGuid].ChannelList
                                   where Chanel.ChanEnable
                                   select Chanel;
                        AudioChannel linkChan = list.FirstOrDefault(k => k.LinkActiveChans[0] == channel);
                        if (linkChan != null)
                        {
                            LogMgr.AddLog("Send:" + $"{ChannelType}{linkChan.ChanID + 1}:SetSmallAGC()");
                            foreach (var str in strParams)
                            {
                                this.NetSend(((ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), $"{ChannelType + linkChan.ChanID}", true)) + "-" + str.Key + "-" + str.Value);
                            }
                            // dicStack marks which channel IDs hold overwritten values. A first
                            // visit saves Origin, pushes the ID and writes; a later visit while
                            // the button is selected writes Origin back and pops. A parameter
                            // missing from ParamList ends the whole click before ResetLine.
                            foreach (var keyValue in chanelKey)
                            {
                                string channelType = keyValue.Key;
                                var curParam = from Param in DevMess.DevList[PathGuid].ParamList where Param.ParamName == channelType select Param;
                                if (curParam.Count() < 1)
                                {
                                    return;
                                }
                                var param = (Param<double>)curParam.First();
                                var stack = dicStack.ContainsKey(channelType) ? dicStack[channelType] : dicStack[channelType] = new Stack();
                                var alreadySet = stack.Contains(linkChan.ChanID);
                                var back = linkChan.ChanColor;
                                uint key = (uint)chanelKey[channelType];
                                if (alreadySet)
                                {
                                    if (selectBtn.IsSelected)
                                    {
                                        param.Value = param.Origin;
                                        SetThrdParamValue(back, param.Origin, keyValue.Key, true, key);
                                        stack.Pop();
                                        SetThrdParamValue(back, param.Origin, keyValue.Key, true, key);
                                    }
                                    continue;
                                }
                                param.Origin = (double?)param.Value;
                                stack.Push(linkChan.ChanID);
                                SetThrdParamValue(back, threshold, keyValue.Key, true, key);
                            }
                        }

                    }
                    else
                    {
                        LogMgr.AddLog("Send:" + $"{selectBtn.Content.ToString()}:SetSmallAGC()");
                        if (selectBtn.Name == "btnAGCEnable")
                        {
                            return;
                        }

                        // The channel digit is the last character of the button's Name.
                        foreach (var str in strParams)
                        {
                            this.NetSend(((ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), $"{ChannelType + (int.Parse(selectBtn.Name.Substring(selectBtn.Name.Length - 1, 1)))}", true)) + "-" + str.Key + "-" + str.Value);
                        }
                        // Writes every value by its index through SetThrdParam_R.
                        foreach (var item in chanelKeyIndex)
                        {
                            SetThrdParam_R(item.Value, selectBtnChanged[item.Key]);
                        }
                    }
                }
                else if (selectBtn.Stack == "Add")
                {
                    // Bypass is set to 1 before the values are sent.
                    FrmAGC_BypassCommandHandle(1);

                    LogMgr.AddLog("Send:" + $"{selectBtn.Content.ToString()}:Add()");
                    foreach (var str in strParams)
                    {
                        this.NetSend(((ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), $"{ChannelType + (int.Parse(selectBtn.Name.Substring(selectBtn.Name.Length - 1, 1)))}", true)) + "-" + str.Key + "-" + str.Value);
                    }

                    foreach (var keyValue in chanelKeyIndex)
                    {
                        string channelType = keyValue.Key;
                        var curParam = from Param in DevMess.DevList[PathGuid].ParamList where Param.ParamName == channelType select Param;
                        if (curParam.Count() < 1)
                        {
                            return;
                        }
                        var param = (Param<double>)curParam.First();
                        var stack = dicStack.ContainsKey(channelType) ? dicStack[channelType] : dicStack[channelType] = new Stack();
                        var alreadySet = stack.Contains(selectBtn.Name);
                        var back = selectBtn.Content.ToString();
                        // originSet is false when the label equals the zero value converted for
                        // this parameter's code; in that case a repeat visit pops even for an
                        // unselected button.
                        var originSet = (selectBtn.Content.ToString() != Coefficient_CalculateCal(chanelKey[channelType], "0"));
                        int index = int.Parse(selectBtn.Name.Substring(selectBtn.Name.Length - 1, 1));
                        if (alreadySet)
                        {
                            if (selectBtn.IsSelected || (!originSet))
                            {
                                SetThrdParamValue(back, threshold, keyValue.Key, false);
                                stack.Pop();
                            }
                            continue;
                        }
                        // A first visit stores the converted zero as Origin, pushes the button
                        // name and writes the value.
                        param.Origin = Double.Parse(Coefficient_CalculateCal(chanelKey[channelType], "0"));
                        stack.Push(selectBtn.Name);
                        SetThrdParam_R(index, selectBtnChanged[keyValue.Key]);
                    }
                }
                else
                {
                    LogMgr.AddLog("Send:" + $"{selectBtn.Content.ToString()}:Active()");
                    foreach (var str in strParams)
                    {
                        // Each command is logged and then sent.
                        LogMgr.AddLog("Send:" + ((ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), $"{ChannelType + (int.Parse(selectBtn.Name.Substring(selectBtn.Name.Length - 1, 1)))}", true)) + "-" + str.Key + "-" + str.Value);
                        this.NetSend(((ChannelTypeInt)Enum.Parse(typeof(ChannelTypeInt), $"{ChannelType + (int.Parse(selectBtn.Name.Substring(selectBtn.Name.Length - 1, 1)))}", true)) + "-" + str.Key + "-" + str.Value);
                    }
                    foreach (var keyValue in chanelKeyIndex)
                    {
                        string channelType = keyValue.Key;
                        var curParam = from Param in DevMess.DevList[PathGuid].ParamList where Param.ParamName == channelType select Param;
                        if (curParam.Count() < 1)
                        {
                            return;
                        }
                        var param = (Param<double>)curParam.First();
                        if (channelType == "Threshold")
                        {
                            FrmAGC_BypassCommandHandle(1);
                        }
                        var stack = dicStack.ContainsKey(channelType) ? dicStack[channelType] : dicStack[channelType] = new Stack();
                        var alreadySet = stack.Contains(selectBtn.Name);
                        var back = selectBtn.Content.ToString();
                        // The same save-and-restore cycle as the linked branch, but keyed by
                        // button name instead of ChanID.
                        if (alreadySet)
                        {
                            if (selectBtn.IsSelected)
                            {
                                param.Value = param.Origin;
                                SetThrdParamValue(back, param.Origin, keyValue.Key, true);
                                stack.Pop();
                                SetThrdParamValue(back, param.Origin, keyValue.Key, true);
                            }
                            continue;
                        }
                        param.Origin = (double?)param.Value;
                        stack.Push(selectBtn.Name);
                        SetThrdParamValue(back, selectBtnChanged[keyValue.Key], keyValue.Key, true);
                    }
                }
            }
            // Reached by every path that did not return early.
            ResetLine();
        }
    }
}
