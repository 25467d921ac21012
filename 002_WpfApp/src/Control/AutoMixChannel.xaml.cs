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

        private DevRelatedInfo DevRel => DataContext as DevRelatedInfo;
       
        private DevMess CurMess => DevRel as DevMess;

        public string Channel
        {
            get { return GetValue(ChannelProperty) as string; }
            set { SetValue(ChannelProperty, value); }
        }

        static AutoMixChannel()
        {
            ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(string), typeof(AutoMixChannel), "01");
        }

        /// <summary>
        /// Clears all three buttons and sets every slider back to 0.
        /// </summary>
        public void ResetButton()
        {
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

        /// <summary>
        /// Falls back to channel "01", the registered default, when the binding leaves Channel
        /// empty.
        /// </summary>
        private void AutoMixChannel_Loaded(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(this.Channel))
                this.Channel = "01";
        }

        private void SliderPR_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private void SliderEx_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private void SliderGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
        }

        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
        }

        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
        }

        private void tbxGain_LostFocus(object sender, RoutedEventArgs e)
        {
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
                // Integer text is kept as typed; other text is parsed as a double, falls back to 0
                // if unreadable, and is rewritten with a sign and one decimal, so "abc" shows
                // "0.0" and "3.25" shows "+3.3".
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
                // Clamps to the slider range of -11 to 12, so 20 becomes 12 and -30 becomes -11.
                f = Math.Max(Math.Min(f, 12), -11);
                // Nothing happens if the clamped value equals the current slider value, so
                // re-entering the same gain keeps mute and PR as they are.
                if (this.sliderGain.Value != f)
                {
                    // While muted, a value above the minimum lifts the mute, but reaching -11 only
                    // resends the minimum and returns, so the slider value is not set again.
                    if (btnMute.IsSelected)
                    {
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
                    // A manual gain entry clears PR before the slider takes the new value.
                    if (btnPR.IsSelected)
                    {
                        btnPR.IsSelected = false;
                    }
                    this.sliderGain.Value = f;
                }

            }
        }

        private void tbxGain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Lets ControlExtend.PreviewText decide which keys the gain box accepts before KeyDown
            // sees them.
            e.Handled = ControlExtend.PreviewText(this.tbxGain, e.Key);
        }

        private void btnPR_Click(object sender, RoutedEventArgs e)
        {
        }

        public void SetLanguage()
        {

        }
    }

}
