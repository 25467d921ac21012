/*
 * Controls one auto-mix input strip: bypass, mute, priority (PR) with its slider, a gain slider
 * with a text box, and a slope slider, all for the input named by the Channel property. ShowBlock
 * looks up the channel's ProAutoMix in the device's ProAutoMixMap and accepts either the extended
 * or the plain input block. It sets the controls while reseting is true, so the value handlers
 * those assignments raise send nothing. Edits go through SetValue, which writes to the AUTOMIXINEX
 * block and falls back to AUTOMIXIN. The device comes from the DataContext or else from CSysMess's
 * current device, and CSysMess events are queued onto the dispatcher before the strip redraws.
 */
using DevOperate;
using System;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Control
{
    /// <summary>
    /// AutoMixChannel.xaml 的交互逻辑
    /// </summary>
    public partial class AutoMixChannel : UserControl
    {
        public static DependencyProperty ChannelProperty { get; private set; }

        /// <summary>
        /// A DevRelatedInfo DataContext pins the strip to that device. With any other DataContext,
        /// CurMess falls back to CSysMess's current device.
        /// </summary>
        private DevRelatedInfo DevRel => DataContext as DevRelatedInfo;
       
        private DevMess CurMess => (DevRel ?? CSysMess.CurDevRel)?.Mess;

        /// <summary>The input of the strip: Channel "01" is IN1.</summary>
        private string InChannel => "IN" + (int.TryParse(Channel, out int n) ? n : 1);

        private bool reseting;

        public string Channel
        {
            get { return GetValue(ChannelProperty) as string; }
            set { SetValue(ChannelProperty, value); }
        }

        static AutoMixChannel()
        {
            // Channel defaults to "01", which InChannel turns into IN1. A Channel of "12" gives
            // IN12, and text that is not a number gives IN1.
            ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(string), typeof(AutoMixChannel), "01");
        }

        public void ResetButton()
        {
            // Clears every control. The device-change handler sets reseting around this call, so
            // the slider handlers raised here send nothing.
            this.btnBypass.IsSelected = false;
            this.btnMute.IsSelected = false;
            this.btnPR.IsSelected = false;
            this.sliderGain.Value = 0;
            this.sliderEx.Value = 0;
            this.sliderPR.Value = 0;
        }
        public AutoMixChannel()
        {
            InitializeComponent();
            
            SetLanguage();
            this.Loaded += AutoMixChannel_Loaded;


        }

        private void AutoMixChannel_Loaded(object sender, RoutedEventArgs e)
        {
            // An empty Channel goes back to the default "01".
            if (String.IsNullOrEmpty(this.Channel))
                this.Channel = "01";
            // BeginInvoke queues each event onto the UI thread, because the strip's controls may
            // only be touched there.
            CSysMess.CurDeviceChanged += (guid, rel, dm) => Dispatcher.BeginInvoke(new Action(() => CSysMess_CurDeviceChanged(guid, rel, dm)));
            CSysMess.CurDMChanged += (guid, rel, dm) => Dispatcher.BeginInvoke(new Action(() => CSysMess_CurDMChanged(guid, rel, dm)));
            ShowBlock();
        }

        /// <summary>
        /// Sets a field of the strip's auto-mix block (AUTOMIXINEX, else AUTOMIXIN) and sends it.
        /// </summary>
        private bool SetValue(string field, object value)
        {
            // Because of short-circuit evaluation, AUTOMIXIN is tried only when the AUTOMIXINEX
            // write returns false. Nothing is sent while reseting or when there is no device.
            return !reseting && CurMess != null
                && (DevCmd.SetValue(CurMess, "AUTOMIXINEX", InChannel, field, value) || DevCmd.SetValue(CurMess, "AUTOMIXIN", InChannel, field, value));
        }

        /// <summary>The strip shows its block: gain (the minimum is muted), priority (0: PR off), slope, and bypass (not enabled).</summary>
        private void ShowBlock()
        {
            ProAutoMix mix;
            // A channel missing from the map leaves the strip unchanged, and reseting is never
            // set.
            if (CurMess == null || !CurMess.ProAutoMixMap.TryGetValue(InChannel, out mix))
            {
                return;
            }
            reseting = true;
            ProAutoMix_In_Set_Ex ex = mix.Block as ProAutoMix_In_Set_Ex;
            ProAutoMix_In_Set plain = mix.Block as ProAutoMix_In_Set;
            // Gain and priority come from the extended block when there is one, and otherwise from
            // the plain block.
            float gain = ex?.Gain ?? plain.Gain, priority = ex?.Priority ?? plain.Priority;
            this.btnBypass.IsSelected = !mix.Enabled;
            this.sliderGain.Value = gain;
            // The sign always shows except at zero: 3 reads "+3.0", -2.5 reads "-2.5", and 0 reads
            // "0.0".
            this.tbxGain.Text = gain.ToString("+0.0;-0.0;0.0");
            // Mute is derived, not stored: a gain at or below the slider minimum shows as muted.
            this.btnMute.IsSelected = gain <= this.sliderGain.Minimum;
            this.btnPR.IsSelected = priority != 0;
            // Priority 0 means PR is off. The PR slider then keeps its last value, so turning PR
            // on again sends that value.
            if (priority != 0) this.sliderPR.Value = priority;
            // Only the extended block has a slope. With the plain block, the slope slider keeps
            // its value.
            if (ex != null) this.sliderEx.Value = ex.Slope;
            reseting = false;
        }

        /// <summary>The priority reaches the device while PR is on.</summary>
        private void SliderPR_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // With PR off the device priority stays 0, so moving the slider sends nothing.
            if (this.btnPR.IsSelected)
                SetValue("Priority", (float)e.NewValue);
        }

        private void SliderEx_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SetValue("Slope", (float)e.NewValue);
        }

        private void SliderGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The text is not overwritten while the user is typing in the box. tbxGain_LostFocus
            // shows the slider value afterwards.
            if (this.tbxGain != null && !this.tbxGain.IsFocused)
                this.tbxGain.Text = e.NewValue.ToString("+0.0;-0.0;0.0");
            // While muted, slider moves stay local so the device stays at the minimum. A move down
            // to the minimum is still sent.
            if (!this.btnMute.IsSelected || e.NewValue <= this.sliderGain.Minimum)
                SetValue("Gain", (float)e.NewValue);
        }

        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            // Clearing the strip sends nothing to the new device; it then shows that device's block.
            reseting = true;
            ResetButton();
            reseting = false;
            ShowBlock();
        }

        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            // Redraws only when the shown device's own message carries an auto-mix input block,
            // whatever its channel.
            if (dm == CurMess && (dm.Mess is ProAutoMix_In_Set || dm.Mess is ProAutoMix_In_Set_Ex))
                ShowBlock();
        }

        /// <summary>Mute sends the gain minimum; unmute sends the slider's gain again.</summary>
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            this.btnMute.IsSelected = !this.btnMute.IsSelected;
            // Unmute sends the current slider value, which may have moved while muted without
            // being sent.
            SetValue("Gain", (float)(this.btnMute.IsSelected ? this.sliderGain.Minimum : this.sliderGain.Value));
        }

        /// <summary>A bypassed channel takes no part in the auto-mix (Enable 0).</summary>
        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
            this.btnBypass.IsSelected = !this.btnBypass.IsSelected;
            SetValue("Enable", !this.btnBypass.IsSelected);
        }

        /// <summary>Leaving the box shows the slider's gain again.</summary>
        private void tbxGain_LostFocus(object sender, RoutedEventArgs e)
        {
            this.tbxGain.Text = this.sliderGain.Value.ToString("+0.0;-0.0;0.0");
        }

        private void tbxGain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (!XmlHelper.PermiCheck("tbxGain_KeyDown"))
                {
                    return;
                }
                if (this.tbxGain == null)
                {
                    return;
                }
                int s;
                double f;
                // An integer is taken as it is. Other text is tried as a double and falls back to
                // 0, and the box then shows the formatted value, so "abc" becomes "0.0" and "2.5"
                // becomes "+2.5".
                if (int.TryParse(this.tbxGain.Text, out s))
                {
                    f = s;
                }
                else
                {
                    if (!Double.TryParse(this.tbxGain.Text, out f))
                        f = 0;
                    
                    this.tbxGain.Text = f.ToString("+0.0;-0.0;0.0");

                }
                // The value is clamped to the range -11 to 12: "20" gives 12 and "-30" gives -11.
                f = Math.Max(Math.Min(f, 12), -11);
                // An unchanged value does nothing, even while muted.
                if (this.sliderGain.Value != f)
                {
                    if (btnMute.IsSelected)
                    {
                        // While muted, any value other than -11 clears mute so the new gain can be
                        // sent. A value of -11 goes to the slider's SendGainMinimum, and the
                        // slider value stays as it was.
                        if (f != -11)
                        {
                            btnMute.IsSelected = false;
                        }
                        else
                        {
                            this.sliderGain.SendGainMinimum(sender);
                            return;
                        }
                    }
                    if (btnPR.IsSelected)
                    {
                        // Only the PR button is cleared here, and no priority is sent.
                        btnPR.IsSelected = false;
                    }
                    this.sliderGain.Value = f;
                }

            }
        }

        private void tbxGain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = ControlExtend.PreviewText(this.tbxGain, e.Key);
        }

        /// <summary>PR on sends the PR slider's priority, off sends 0.</summary>
        private void btnPR_Click(object sender, RoutedEventArgs e)
        {
            this.btnPR.IsSelected = !this.btnPR.IsSelected;
            SetValue("Priority", (float)(this.btnPR.IsSelected ? this.sliderPR.Value : 0));
        }

        /// <summary>The buttons' texts (the key itself where the language file lacks it).</summary>
        public void SetLanguage()
        {
            this.btnBypass.Content = Lang.FindResource("Bypass");
            this.btnMute.Content = Lang.FindResource("Mute");
            this.btnPR.Content = Lang.FindResource("PR");
        }
    }

}
