/*
 * Output page of the app: eight channel strips and a main fader that show and set the output gain,
 * mute and phase of the current device. OnDeviceChanged rebuilds the layout from the product type
 * and fills chanMap, so that several channel names can point at one strip. It then sets the
 * strips' gain range and reloads buttons and gains from the device model. OnDMChanged reloads them
 * after each device message and spreads dante volume messages to linked strips through dicStack.
 * Strip clicks and slider moves are sent to the device through DevCmd, pressing a strip picks the
 * output channel on every page, and the PC volume of the USB endpoint drives the main fader.
 */
using DevOperate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using WpfApp;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmOutput.xaml 的交互逻辑
    /// </summary>
    public partial class FrmOutput : FrmBase
    {
        /// <summary>
        /// Read-only aliases for the named elements, so the rest of the page can use the short
        /// names.
        /// </summary>
        MyChannelControl gain0 { get { return _gain0; } }
        MyChannelControl gain1 { get { return _gain1; } }
        MyChannelControl gain2 { get { return _gain2; } }
        MyChannelControl gain3 { get { return _gain3; } }
        MyChannelControl gain4 { get { return _gain4; } }
        MyChannelControl gain5 { get { return _gain5; } }
        MyChannelControl gain6 { get { return _gain6; } }
        MyChannelControl gain7 { get { return _gain7; } }
        MainGainControl mainGain { get { return _mainGain; } }

        NewSlider slOutGain { get { return _slOutGain; } }
        MyGrid myGrid { get { return _myGrid; } }
        Grid grdMain { get { return _grdMain; } }
        Path pathDante { get { return _pathDante; } }

        SelectableButton btnMute { get { return _btnMute; } }

        SelectableButton btnPhase { get { return _btnPhase; } }
        /// <summary>
        /// 和通道控件的保持映射关系
        /// </summary>
        private Dictionary<string, MyChannelControl> chanMap;

        /// <summary>
        /// Fetched on the first device change after the main window has started it; the null check
        /// keeps VolumeChanged from being subscribed twice.
        /// </summary>
        private NAudioDevice usbDevice;
        private int danteNum;//dante通道数

        /// <summary>
        /// Static, so all output pages share it; OnDeviceChanged clears it on each device change.
        /// </summary>
        public static List<string> danteChannel = new List<string>();//dante输入源的各动态名称（长名称）

        public static Dictionary<uint, string> InputSourceNames = new Dictionary<uint, string>();

        /// <summary>
        /// Gain range for the strips. Each product branch sets a default, the device's GAIN row
        /// replaces it when present, and SliderValueChanged drops values outside it.
        /// </summary>
        private double GainMaxvalue;
        private double GainMinvalue;
        private double GainStep;
        private string[] linkChans;
        /// <summary>
        /// Holds, for each channel, a stack of strips that follow that channel. CMD_DANTE_VOL
        /// handling pops them, so each stack is emptied by the message that walks it.
        /// </summary>
        private Dictionary<string, Stack> dicStack;
        private Dictionary<string, Stack> dicRelStack;
        private Timer updateTimer;

        public FrmOutput()
        {
            InitializeComponent();

            chanMap = new Dictionary<string, MyChannelControl>();
            dicStack = new Dictionary<string, Stack>();
            // Each strip is wired once, for the page's lifetime; the handlers find the channel
            // through the strip's Chan, not through chanMap.
            foreach (MyChannelControl cgc in new[] { gain0, gain1, gain2, gain3, gain4, gain5, gain6, gain7 })
            {
                cgc.MuteClick += gain_MuteClick;
                cgc.PhaseClick += gain_PhaseClick;
                cgc.SliderValueChanged += gain_SliderValueChanged;
                cgc.PreviewMouseDown += gain_PreviewMouseDown;
            }
        }

        /// <summary>The GAIN block of an output channel in the device model, null when the product lacks it.</summary>
        private ProGain Gain(string chan)
        {
            return WpfApp.Homepage.HomeRules.Block<ProGain>(CurMess, "GAIN", chan);
        }

        /// <summary>
        /// Channels with no strip in chanMap, or with no GAIN block in the model, are skipped. When
        /// several keys point at one strip, as zone_1 and zone_mix both do for gain0, the strip
        /// ends with the gain of whichever of those channels comes last.
        /// </summary>
        public void ResetGain(string[] channels)
        {
            // Each strip shows the gain the device model holds for its channel.
            foreach (string chan in channels)
                if (chanMap.TryGetValue(chan, out MyChannelControl cgc) && Gain(chan) is ProGain gain)
                    cgc.Value = gain.Gain;
        }

        /// <summary>
        /// A missing GAIN block clears both buttons. A strip listed under several keys is set once
        /// per key, so its buttons end in the state of the key enumerated last; for product 6,
        /// gain0 is visited for vin_a, zone_1 and zone_mix.
        /// </summary>
        public void ResetButton()
        {
            foreach (var kv in chanMap)
            {
                ProGain gain = Gain(kv.Key);
                kv.Value.btnMute.IsSelected = gain != null && gain.Mute != 0;
                kv.Value.btnPhase.IsSelected = gain != null && gain.Phase != 0;
            }
        }

        public void ResetGain()
        {
            ResetGain(chanMap.Keys.ToArray());
        }

        public void ResetMainGain()
        {
        }

        /// <summary>The main fader (0 to 100) shows the PC volume of the USB strip's endpoint (0 to 200).</summary>
        private void UpdateVirGain()
        {
            // For example, an endpoint volume of 150 puts the fader at 75; with no endpoint the
            // fader keeps its value.
            if (usbDevice != null)
                mainGain.Value = usbDevice.Volume / 2;
        }

        /// <summary>The endpoint reports on its own thread.</summary>
        private void UsbDevice_VolumeChanged(object sender, VolumeEventArgs e)
        {
            // UpdateVirGain writes to mainGain, a UI element, so it is queued onto the page's
            // dispatcher instead of running on the endpoint's thread.
            Dispatcher.BeginInvoke(new Action(UpdateVirGain));
        }

        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            base.OnDeviceChanged(guid, rel, mess);

            // chanMap is rebuilt by the switch below, so keys from the previous product do not
            // survive; a product that adds none, such as type 12, leaves it empty.
            danteChannel.Clear();
            chanMap.Clear();

            // Restore the output slider and path that a type 12 layout removes and shifts.
            if (!myGrid.Children.Contains(slOutGain))
                myGrid.Children.Insert(0, slOutGain);
            // Undoes the 32-pixel shift that the type 12 branch applies.
            pathDante.RenderTransform = Transform.Identity;
            // The page follows the USB strip's endpoint once the main window has started it (none on a machine without one).
            if (usbDevice == null && (usbDevice = GainControl.GetNAudioDevice(GainControl.UsbChannel)) != null)
                usbDevice.VolumeChanged += UsbDevice_VolumeChanged;
            // Runs even when usbDevice was already set, so the fader is synced on every device
            // change.
            UpdateVirGain();

            // Each branch sets the default gain range, the strips' visibility and labels, and the
            // chanMap keys; inside one product, the three OutChannel sub-branches differ only in
            // the visibilities they pass.
            switch (rel.ProductType)
            {
                case 6:
                    this.GainMaxvalue = 100;
                    this.GainMinvalue = 0;
                    this.GainStep = 1;

                    if (OutChannel == "vin_a" || OutChannel == "vin_b")
                    {
                        linkChans = new string[] { "zone_1", "zone_8", "hdmi5_vol", "hdmi6_vol" };

                        gain0.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Hidden);

                        gain1.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain2.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Hidden);
                        gain3.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);

                        gain4.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Hidden);

                        gain5.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain6.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain7.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                    }
                    else if (OutChannel == "vin_1" || OutChannel == "vin_2")
                    {
                        linkChans = new string[] { "zone_1", "zone_8", "hdmi5_vol", "hdmi6_vol" };

                        gain0.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain1.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Hidden);
                        gain2.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain3.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);

                        gain4.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain5.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Hidden);
                        gain6.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain7.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                    }
                    else
                    {
                        linkChans = new string[] { "zone_1", "zone_8", "hdmi5_vol", "hdmi6_vol" };

                        gain0.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain1.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain2.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain3.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);

                        gain4.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain5.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain6.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                        gain7.SetVisible(Visibility.Collapsed, Visibility.Hidden, Visibility.Hidden, Visibility.Collapsed, Visibility.Collapsed);
                    }

                    mainGain.SetVisible(Visibility.Visible);

                    gain0.btnChan.Content = "Z1";
                    gain4.btnChan.Content = "Z8";
                    gain0.Chan = "zone_1";
                    gain4.Chan = "zone_8";

                    // gain0 is listed under vin_a, zone_1 and zone_mix, so a refresh or highlight
                    // for any of those names lands on it, while its Chan stays zone_1 for what it
                    // sends.
                    chanMap["vin_a"] = gain0;
                    chanMap["vin_4"] = gain4;

                    chanMap["zone_1"] = gain0;
                    chanMap["zone_8"] = gain4;
                    chanMap["zone_mix"] = gain0;
                    break;

                // Unlike type 6, the main fader is hidden, and gain2, gain3, gain6 and gain7 are
                // hidden whatever the output channel.
                case 15:
                    this.GainMaxvalue = 100;
                    this.GainMinvalue = 0;
                    this.GainStep = 1;

                    if (OutChannel == "vin_a" || OutChannel == "vin_b")
                    {
                        linkChans = new string[] { "zone_1", "zone_2", "rear_hdmi"};

                        gain0.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);
                        gain1.SetVisible(Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden);

                        gain4.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);
                        gain5.SetVisible(Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden);
                    }
                    else if (OutChannel == "vin_1" || OutChannel == "vin_2")
                    {
                        linkChans = new string[] { "zone_1", "zone_2", "rear_hdmi" };

                        gain0.SetVisible(Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden);
                        gain1.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);

                        gain4.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);
                        gain5.SetVisible(Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden);
                    }
                    else
                    {
                        linkChans = new string[] { "zone_1", "zone_2", "rear_hdmi" };

                        gain0.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed);
                        gain1.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);

                        gain4.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed);
                        gain5.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed);
                    }

                    gain2.SetVisible(Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden);
                    gain3.SetVisible(Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden);

                    gain6.SetVisible(Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden);
                    gain7.SetVisible(Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden, Visibility.Hidden);

                    mainGain.SetVisible(Visibility.Hidden);

                    gain0.btnChan.Content = "Z1";
                    gain4.btnChan.Content = "Z2";
                    gain0.Chan = "zone_1";
                    gain4.Chan = "zone_2";

                    chanMap["vin_a"] = gain0;
                    chanMap["vin_4"] = gain4;

                    chanMap["zone_1"] = gain0;
                    chanMap["zone_2"] = gain4;
                    chanMap["zone_mix"] = gain0;
                    break;

                // Type 12 removes the output slider, shifts the path 32 pixels right, uses a range
                // of -72 to 12 in steps of 0.1, collapses every strip and adds no chanMap key. As
                // a result, ResetGain, ResetButton and the highlight in OnOutChannelChanged find
                // nothing to update.
                case 12:
                    if (myGrid.Children.Contains(slOutGain))
                        myGrid.Children.Remove(slOutGain);

                    pathDante.RenderTransform = new TranslateTransform(32, 0);
                    this.GainMaxvalue = 12;
                    this.GainMinvalue = -72;
                    this.GainStep = 0.1;
                    gain0.SetVisible(Visibility.Collapsed);
                    gain1.SetVisible(Visibility.Collapsed);
                    gain2.SetVisible(Visibility.Collapsed);
                    gain3.SetVisible(Visibility.Collapsed);
                    gain4.SetVisible(Visibility.Collapsed);
                    gain5.SetVisible(Visibility.Collapsed);
                    gain6.SetVisible(Visibility.Collapsed);
                    gain7.SetVisible(Visibility.Collapsed);
                    mainGain.SetVisible(Visibility.Hidden);

                    linkChans = new string[] { "" };
                    break;

                // Uses the same keys and Chan values as type 15, with the main fader hidden, but
                // the strip labels are not set here, so they keep whatever content they already
                // had.
                case 17:
                    this.GainMaxvalue = 100;
                    this.GainMinvalue = 0;
                    this.GainStep = 1;
                    mainGain.SetVisible(Visibility.Hidden);

                    if (OutChannel == "vin_a" || OutChannel == "vin_b")
                    {
                        linkChans = new string[] { "zone_1", "zone_2", "zone_3", "zone_4" };

                        gain0.SetVisible(Visibility.Visible, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);
                        gain1.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);

                        gain4.SetVisible(Visibility.Visible, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);
                        gain5.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);
                    }
                    else if (OutChannel == "vin_1" || OutChannel == "vin_2")
                    {
                        linkChans = new string[] { "zone_1", "zone_2", "zone_3", "zone_4" };

                        gain0.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);
                        gain1.SetVisible(Visibility.Visible, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);

                        gain4.SetVisible(Visibility.Visible, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);
                        gain5.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Hidden);
                    }
                    else
                    {
                        linkChans = new string[] { "zone_1", "zone_2", "zone_3", "zone_4" };

                        gain0.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed);
                        gain1.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed);

                        gain4.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed);
                        gain5.SetVisible(Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed);
                    }

                    chanMap["vin_a"] = gain0;
                    chanMap["vin_4"] = gain4;

                    chanMap["zone_1"] = gain0;
                    chanMap["zone_2"] = gain4;
                    chanMap["zone_mix"] = gain0;
                    gain0.Chan = "zone_1";
                    gain4.Chan = "zone_2";
                    break;

                // Any other product shows one strip, labelled General, for the channel picked on
                // the pages; the "general" key marks this layout for OnOutChannelChanged. If no
                // output channel has been picked yet, the strip is keyed as "general" and its Chan
                // is null.
                default:
                    this.GainMaxvalue = 100;
                    this.GainMinvalue = 0;
                    this.GainStep = 1;
                    mainGain.SetVisible(Visibility.Visible);
                    gain0.SetVisible(Visibility.Visible);
                    gain0.btnChan.Content = "General";
                    gain1.SetVisible(Visibility.Hidden);
                    gain2.SetVisible(Visibility.Hidden);
                    gain3.SetVisible(Visibility.Hidden);
                    gain4.SetVisible(Visibility.Hidden);
                    gain5.SetVisible(Visibility.Hidden);
                    gain6.SetVisible(Visibility.Hidden);
                    gain7.SetVisible(Visibility.Hidden);

                    linkChans = new string[] { "zone_1", "zone_mix" };
                    // The one strip is the output channel picked on the pages.
                    gain0.Chan = OutChannel;
                    chanMap[OutChannel ?? "general"] = gain0;
                    chanMap["general"] = gain0;
                    chanMap["zone_1"] = gain0;
                    chanMap["zone_mix"] = gain0;
                    break;
            }
            

            // The strips take the dB range of the product's GAIN row, the device's own, where it has one.
            Param gainRow = DevCmd.ParamRow(mess, "GAIN", "Gain");
            // Without a GAIN row the product defaults from the switch stay. For example, a row
            // with minvalue -60 and maxvalue 10 replaces type 12's range of -72 to 12.
            if (gainRow != null)
            {
                this.GainMinvalue = gainRow.minvalue;
                this.GainMaxvalue = gainRow.maxvalue;
                this.GainStep = gainRow.step;
            }
            // Hidden and collapsed strips get the range too.
            foreach (MyChannelControl cgc in new[] { gain0, gain1, gain2, gain3, gain4, gain5, gain6, gain7 })
            {
                cgc.SliderMinimum = this.GainMinvalue;
                cgc.SliderMaximum = this.GainMaxvalue;
            }

            // The main fader and the output slider are fixed at 0 to 100 whatever the product's
            // gain range, which keeps slOutGain_SliderValueChanged a plain copy.
            this.mainGain.Minimum = 0;
            this.mainGain.Maximum = 100;

            this.slOutGain.Minimum = this.mainGain.Minimum;
            this.slOutGain.Maximum = this.mainGain.Maximum;
            // Buttons and gains are read back from the device model only after chanMap is rebuilt,
            // since both walk its keys.
            ResetButton();
            ResetGain();
        }

        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            base.OnDMChanged(guid, rel, mess);
            // Each device message refreshes all mapped strips first, whatever its code.
            ResetButton();
            ResetGain();
            switch (mess.Code)
            {
                case Command.CMD_ANT_MUTE:
                    // Only the page-level mute button follows this code: a byte of 1 selects it,
                    // and any other value clears it.
                    btnMute.IsSelected = (mess.Byte == 1);
                    break;
            }

            // For output channel "1025" the page stops here, so dante volume messages leave the
            // strips as the refresh above set them.
            if (OutChannel == "1025")
                return;
            switch (mess.Code)
            {
                case Command.CMD_DANTE_VOL:
                    string curChan = mess.Str[0];
                    // Str[0] is the channel and Str[1] the value as text; double.Parse reads it in
                    // the current culture and throws on text it cannot read.
                    double value = double.Parse(mess.Str[1]);

                    MyChannelControl act;
                    string tmp_chan = "";

                    // Each strip in the grid whose Chan equals the message's channel takes the
                    // value; tmp_chan is left empty when none matches.
                    foreach (var child in myGrid.Children)
                    {
                        if (!(child is MyChannelControl))
                            continue;
                        MyChannelControl control = child as MyChannelControl;
                        if (control.Chan.Equals(curChan))
                        {
                            control.Value = value;
                            tmp_chan = control.Chan;
                        }
                    }

                    // Walks a chain: each popped strip gets the message value minus its own bias,
                    // and the walk moves on to the stack of that strip's channel. For example,
                    // with value 10 and a zone_1 stack holding a zone_2 strip with bias 3, that
                    // strip gets 7. The zone_2 stack is walked next, and its strips are also
                    // offset from 10, not from 7.
                    while (dicStack.ContainsKey(tmp_chan) && dicStack[tmp_chan].Count != 0)
                    {
                        act = null;
                        if (dicStack[tmp_chan].Count != 0)
                            act = dicStack[tmp_chan].Pop() as MyChannelControl;

                        if (act != null)
                        {
                            // On the grids named myGrid15 or myGrid0, a zone_20 strip, or any
                            // strip reached from a zone_mix message, copies the main fader instead
                            // of taking an offset.
                            if (act.Chan.Equals("zone_20") && (myGrid.Name.Equals("myGrid15") || myGrid.Name.Equals("myGrid0")))
                            {
                                act.Value = mainGain.Value;

                                tmp_chan = act.Chan;
                                continue;
                            }
                            if (curChan.Equals("zone_mix") && (myGrid.Name.Equals("myGrid15") || myGrid.Name.Equals("myGrid0")))
                            {
                                act.Value = mainGain.Value;

                                tmp_chan = act.Chan;
                                continue;
                            }

                            // A strip on the channel just handled is popped without being set.
                            if (act.Chan.Equals(tmp_chan))
                                continue;

                            //向下传时进行偏移
                            act.Value = value - act.Bias.Value;
                            tmp_chan = act.Chan;
                        }
                    }

                    // Strips left on the message channel's own stack are set from the same value.
                    // For example, value 95 with bias -10 would give 105, so that strip is popped
                    // and skipped.
                    while (dicStack.ContainsKey(curChan) && dicStack[curChan].Count != 0)
                    {
                        act = null;

                        //上传跟随阵列通道的偏移
                        if (dicStack[curChan].Count != 0)
                            act = dicStack[curChan].Pop() as MyChannelControl;

                        if (act != null)
                        {
                            if (value - act.Bias.Value > 100)
                            {
                                continue;
                            }
                            //向上传时进行偏移
                            act.Value = value - act.Bias.Value;
                        }

                    }
                    break;
            }
        }

        /// <summary>
        /// Only the default layout adds the "general" key. There the old key of gain0 is dropped
        /// and the new channel is keyed to it before the strip reloads its gain and buttons; for
        /// example, a switch from vin_1 to vin_2 removes vin_1 and adds vin_2.
        /// </summary>
        protected override void OnOutChannelChanged()
        {
            // The General strip follows the picked output channel.
            if (chanMap.ContainsKey("general") && OutChannel != null)
            {
                chanMap.Remove(gain0.Chan ?? "");
                gain0.Chan = OutChannel;
                chanMap[OutChannel] = gain0;
                ResetGain();
                ResetButton();
            }
            // Highlights the strips keyed by the picked channel; a strip listed under several keys
            // ends with the result for the key enumerated last.
            foreach (var kv in chanMap)
                kv.Value.IsSelected = kv.Key == OutChannel;
        }

        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        private void GetLinkInfo(string curchan, string para)
        {
        }

        /// <summary>
        /// For example, with type 12's range of -72 to 12, a new value of 15 is not sent. Only
        /// e.NewValue goes to the device, against the device message current at the time of the
        /// call.
        /// </summary>
        private void SliderValueChanged(string curchan, RoutedPropertyChangedEventArgs<double> e, double min, double max)
        {
            // A value outside the channel's range is not sent.
            if (e.NewValue < min || e.NewValue > max)
                return;
            DevCmd.SetChannelValue(CurMess, curchan, Param.GAIN, e.NewValue);
        }

        /// <summary>
        /// Mute and phase go to the device as a byte: 1 when the button is selected and 0 when not.
        /// </summary>
        private void MuteClick(string chan, byte mute)
        {
            DevCmd.SetChannelValue(CurMess, chan, Param.MUTE, mute);
        }

        private void PhaseClick(string chan, byte phase)
        {
            DevCmd.SetChannelValue(CurMess, chan, Param.OUTPHASE, phase);
        }

        /// <summary>The strips of the channels show the gain the device model holds (as the input page's ResetSlider).</summary>
        internal void ResetSlider(string[] channels)
        {
            ResetGain(channels);
        }

        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            // The button is flipped before the command is sent, so it shows the requested state at
            // once; a later CMD_ANT_MUTE message sets it from the device.
            btnMute.IsSelected = !btnMute.IsSelected;
            MuteClick(OutChannel, (byte)(btnMute.IsSelected ? 1 : 0));
        }

        private void gain_MuteClick(MyChannelControl cgc)
        {
            // Same toggle-then-send as the page button, but for the strip's own channel.
            cgc.btnMute.IsSelected = !cgc.btnMute.IsSelected;
            MuteClick(cgc.Chan, (byte)(cgc.btnMute.IsSelected ? 1 : 0));
        }

        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            btnPhase.IsSelected = !btnPhase.IsSelected;
            PhaseClick(OutChannel, (byte)(btnPhase.IsSelected ? 1 : 0));
        }

        private void gain_PhaseClick(MyChannelControl cgc)
        {
            cgc.btnPhase.IsSelected = !cgc.btnPhase.IsSelected;
            PhaseClick(cgc.Chan, (byte)(cgc.btnPhase.IsSelected ? 1 : 0));
        }

        private void slOutGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Nothing is sent here: the output slider only moves the main fader, and both run from
            // 0 to 100, so the value carries over unchanged.
            mainGain.Value = e.NewValue;
        }

        private void gain_SliderValueChanged(MyChannelControl cgc, RoutedPropertyChangedEventArgs<double> e)
        {
            // Uses the page-wide range, so every strip is checked against the same minimum and
            // maximum.
            SliderValueChanged(cgc.Chan, e, GainMinvalue, GainMaxvalue);
        }

        /// <summary>
        /// PreviewMouseDown tunnels, so the pick happens before the strip's own buttons handle the
        /// press. SelectOutChannel then runs OnOutChannelChanged on each loaded page, this one
        /// included. The cast holds because the constructor attaches this handler only to the eight
        /// strips.
        /// </summary>
        private void gain_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing a strip picks its channel on every page.
            SelectOutChannel(((MyChannelControl)sender).Chan);
        }

        private void FrmBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
