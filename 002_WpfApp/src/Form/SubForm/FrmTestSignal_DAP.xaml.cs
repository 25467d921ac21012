/*
 * Controls the test signal generator. Three mutually exclusive buttons choose the signal type (0
 * none, 1 white, 2 pink, 3 sine), and sliders set noise level, sine level and sine frequency.
 * Every change goes straight to the matching Para setter. Loaded localises the window, binds
 * ranges and current values, sets highlights and channel lights, then starts a 200 ms timer. The
 * timer drains queued command strings to the signal test port until the window closes. Changing an
 * input source raises SourceSelectedChanged and relabels the four source labels.
 */
using AppHelper;
using AppControl;
using WpfApp.Control;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevOperate;
using DevOperate.MessageClass;
using System.Collections;
using MyComboBox = WpfApp.Control.MyComboBox;

namespace WpfApp.Form.SubForm
{
    /// <summary>Raised when an input source of the test signal changes.</summary>
    public delegate void SourceChangeEvents();

    /// <summary>
    /// FrmTestSignal_DAP.xaml 的交互逻辑
    /// </summary>
    public partial class FrmTestSignal_DAP : FrmWinBase
    {
        /// <summary>
        /// Raised from InputSourceChannel_SelectedChanged before the labels are refreshed; null
        /// when nobody has subscribed.
        /// </summary>
        public event SourceChangeEvents SourceSelectedChanged;

        /// <summary>
        /// Set in BindData to the four source combo boxes and their labels, index i matching source
        /// i.
        /// </summary>
        List<MyComboBox> comlst;
        List<TextBlock> txtlst;
        bool loadingDM;

        string[] dantechan;
        string[] digitalchan;
        /// <summary>
        /// Command queues under the keys "Dan" and "Dig", drained by UpdateTimer_Elapsed; once any
        /// key is present the timer expects both, and Stack pops the newest command first.
        /// </summary>
        Dictionary<string, Stack> dicStack = new Dictionary<string, Stack>();

        /// <summary>
        /// Elapsed runs on a thread-pool thread, since no SynchronizingObject is set.
        /// </summary>
        System.Timers.Timer updateTimer = new System.Timers.Timer(200);

        public FrmTestSignal_DAP()
        {
            InitializeComponent();

            this.Loaded += FrmTestSignal_Loaded;
            updateTimer.Elapsed += UpdateTimer_Elapsed;
            // Stopping on Closed keeps the timer from writing commands after the window is gone.
            this.Closed += (s, e) => updateTimer.Stop();
        }

        private void FrmTestSignal_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = App.CommonLanguage.GetMessage("main_Sign_Title");

            btnWhite.Content = App.CommonLanguage.GetMessage("main_Sign_Button1");
            btnPink.Content = App.CommonLanguage.GetMessage("main_Sign_Button2");
            btnSine.Content = App.CommonLanguage.GetMessage("main_Sign_Button3");
            // BindData already highlights the type button; ResetButton repeats that and also sets
            // the channel lights, and the timer starts only after both.
            BindData();
            ResetButton();
            updateTimer.Start();
        }


        private void BindData()
        {
            comlst = new List<MyComboBox>() { comSrcIn0, comSrcIn1, comSrcIn2, comSrcIn3 };
            txtlst = new List<TextBlock>() { txtSrcIn0, txtSrcIn1, txtSrcIn2, txtSrcIn3};

            // The frequency slider uses SineFreqArg; the white, pink and sine level sliders below
            // all share the NoiseArg range.
            sliderSineFreq.SliderMin = Para.SineFreqArg.min;
            sliderSineFreq.SliderMax = Para.SineFreqArg.max;
            sliderSineFreq.IntervalValue = Para.SineFreqArg.interval;
            sliderSineFreq.SliderLeftWidth = 28;
            sliderSineFreq.SliderRightWidth = 22;
            sliderSineFreq.Setting("", 0, Para.SineFreqUnit);

            sliderWhite.SliderMin = Para.NoiseArg.min;
            sliderWhite.SliderMax = Para.NoiseArg.max;
            sliderWhite.IntervalValue = Para.NoiseArg.interval;
            sliderWhite.SliderLeftWidth = 28;
            sliderWhite.SliderRightWidth = 22;
            sliderWhite.Setting("", 0, Para.DBUnit);

            sliderPink.SliderMin = Para.NoiseArg.min;
            sliderPink.SliderMax = Para.NoiseArg.max;
            sliderPink.IntervalValue = Para.NoiseArg.interval;
            sliderPink.SliderLeftWidth = 28;
            sliderPink.SliderRightWidth = 22;
            sliderPink.Setting("", 0, Para.DBUnit);

            sliderSine.SliderMin = Para.NoiseArg.min;
            sliderSine.SliderMax = Para.NoiseArg.max;
            sliderSine.IntervalValue = Para.NoiseArg.interval;
            sliderSine.SliderLeftWidth = 28;
            sliderSine.SliderRightWidth = 22;
            sliderSine.Setting("", 0, Para.DBUnit);

            // A code outside 0 to 3 falls to default and clears all three highlights.
            switch (Para.GetSignalType())
            {
                case 0:
                default:
                    btnWhite.IsHighlight = false;
                    btnPink.IsHighlight = false;
                    btnSine.IsHighlight = false;
                    break;
                case 1:
                    btnWhite.IsHighlight = true;
                    btnPink.IsHighlight = false;
                    btnSine.IsHighlight = false;
                    break;
                case 2:
                    btnWhite.IsHighlight = false;
                    btnPink.IsHighlight = true;
                    btnSine.IsHighlight = false;
                    break;
                case 3:
                    btnWhite.IsHighlight = false;
                    btnPink.IsHighlight = false;
                    btnSine.IsHighlight = true;
                    break;
            }

            // Any input source mode above 0 disables the sine and white buttons; pink stays
            // usable.
            if (Para.GetInputSourceMode() > 0)
            {
                btnSine.IsEnabled = false;
                btnWhite.IsEnabled = false;
            }
            else
            {
                btnSine.IsEnabled = true;
                btnWhite.IsEnabled = true;
            }

            // White and pink both read GetNoiseValue, so they start equal.
            sliderWhite.SetValue = Para.GetNoiseValue();
            sliderPink.SetValue = Para.GetNoiseValue();
            sliderSine.SetValue = Para.GetSineValue();
            sliderSineFreq.SetValue = Para.GetSineFreq();
            //设置每个信号输入通道可选的option
            ResetComboBoxItem();
        }

        private void ResetButton()
        {
            // Unlike BindData there is no default here: a code outside 0 to 3 leaves the
            // highlights as they were.
            switch (Para.GetSignalType())
            {
                case 0:
                    btnWhite.IsHighlight = false;
                    btnPink.IsHighlight = false;
                    btnSine.IsHighlight = false;
                    break;
                case 1:
                    btnWhite.IsHighlight = true;
                    btnPink.IsHighlight = false;
                    btnSine.IsHighlight = false;
                    break;
                case 2:
                    btnWhite.IsHighlight = false;
                    btnPink.IsHighlight = true;
                    btnSine.IsHighlight = false;
                    break;
                case 3:
                    btnWhite.IsHighlight = false;
                    btnPink.IsHighlight = false;
                    btnSine.IsHighlight = true;
                    break;
            }

            //设置指示灯
            int i = 0;
            foreach (var dev in Para.devLst)
            {
                foreach (var chan in dev.chans)
                {
                    foreach (var bind in chan.bindChs)
                    {
                        // For a bind with id 2 on channel 5 the key is "5:I02", and id 12 gives
                        // "5:I012".
                        string lb = "I0"+bind.id;
                        string key = chan.id + ":" + lb;

                        // The light changes only when the device's MAC has a signal entry for the
                        // key with a non-empty ChannelName. It is lit when that name equals the
                        // bind's name; otherwise IsLightUp keeps its value.
                        if (App.macInfo.macLstSignal.ContainsKey(dev.mac) && App.macInfo.macLstSignal[dev.mac].ContainsKey(key) && App.macInfo.macLstSignal[dev.mac][key].ChannelName != "")
                        {
                            SignalGeneratorSourceChannelSwitch ss = App.macInfo.macLstSignal[dev.mac][key];
                            bind.IsLightUp = ss.ChannelName == bind.name;
                        }

                        i++;
                    }
                }
            }
        }

        private void ResetComboBoxItem()
        {
            // Label i takes the name of input source i; txtlst holds four labels, so the array is
            // expected to hold at most four entries.
            for (int i = 0; i < App.macInfo.inputSourceChannelArray.Length; i++)
            {
                var s = App.macInfo.inputSourceChannelArray;
                txtlst[i].Text = s[i].InputSourceChannelName;
            }
        }

        private void ResetComboBox()
        {

        }

        private void btnSine_Click(object sender, RoutedEventArgs e)
        {
            // Clicking a highlighted button turns it off and sends 0; otherwise it becomes the
            // only highlighted one and sends its code, 3 for sine.
            if (btnSine.IsHighlight == true) btnSine.IsHighlight = false;
            else
            {
                btnWhite.IsHighlight = false;
                btnPink.IsHighlight = false;
                btnSine.IsHighlight = true;
            }
            Para.SetSignalType(btnSine.IsHighlight ? 3 : 0);
        }

        private void btnPink_Click(object sender, RoutedEventArgs e)
        {
            if (btnPink.IsHighlight == true) btnPink.IsHighlight = false;
            else
            {
                btnWhite.IsHighlight = false;
                btnPink.IsHighlight = true;
                btnSine.IsHighlight = false;
            }
            // Same toggle as sine, with code 2 for pink.
            Para.SetSignalType(btnPink.IsHighlight ? 2 : 0);
        }

        private void btnWhite_Click(object sender, RoutedEventArgs e)
        {
            if (btnWhite.IsHighlight == true) btnWhite.IsHighlight = false;
            else
            {
                btnWhite.IsHighlight = true;
                btnPink.IsHighlight = false;
                btnSine.IsHighlight = false;
            }
            // Same toggle as sine, with code 1 for white.
            Para.SetSignalType(btnWhite.IsHighlight ? 1 : 0);
        }

        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Nothing is sent unless "Dan" holds a command, so a non-empty "Dig" alone waits. All
            // "Dan" commands go out before any "Dig" command.
            if (dicStack.Count == 0 || dicStack["Dan"].Count == 0) return;
            while (dicStack["Dan"].Count > 0)
            {
                DataOperate.WriteCmd(App.macInfo.comSndSignalTest, (string)dicStack["Dan"].Pop());
            }
            while (dicStack["Dig"].Count > 0)
            {
                DataOperate.WriteCmd(App.macInfo.comSndSignalTest, (string)dicStack["Dig"].Pop());
            }
        }

        private void sliderWhite_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // White and pink write the same shared noise value, so the last slider moved wins.
            Para.SetNoiseValue(sliderWhite.SetValue);
        }

        private void sliderPink_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Para.SetNoiseValue(sliderPink.SetValue);
        }

        private void sliderSine_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Para.SetSineValue(sliderSine.SetValue);
        }

        private void sliderSineFreq_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Para.SetSineFreq(sliderSineFreq.SetValue);
        }

        private void InputSourceChannel_SelectedChanged(object sender, EventArgs e)
        {
            // Subscribers run first, then the labels are reread from App.macInfo, so names changed
            // by a subscriber are shown.
            if (SourceSelectedChanged != null)
                SourceSelectedChanged();
            ResetComboBoxItem();
        }

        private void btnWhiteSelected_Click(object sender, RoutedEventArgs e)
        {
            // These three toggles flip only their own highlight; nothing here sends them to the
            // device.
            btnWhiteSelected.IsHighlight = !btnWhiteSelected.IsHighlight;
        }

        private void btnSineSelected_Click(object sender, RoutedEventArgs e)
        {
            btnSineSelected.IsHighlight = !btnSineSelected.IsHighlight;
        }

        private void btnPinkSelected_Click(object sender, RoutedEventArgs e)
        {
            btnPinkSelected.IsHighlight = !btnPinkSelected.IsHighlight;
        }

        private void comSrcIn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
