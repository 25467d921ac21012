using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// Master gain of a device: a vertical fader with the current value shown under it
    /// (uCurrentValue). Gain is the fader's value, in [Minimum, Maximum].
    /// </summary>
    public class MainGainControl : UserControl
    {
        private readonly NewSlider slider = new NewSlider { Orientation = Orientation.Vertical, Minimum = 0, Maximum = 100 };

        public MainGainControl()
        {
            uCurrentValue = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(uCurrentValue, Dock.Bottom);
            panel.Children.Add(uCurrentValue);
            panel.Children.Add(slider);
            Content = panel;
            slider.ValueChanged += (s, e) => uCurrentValue.Text = ValueRange.Format(e.NewValue, null, 1);
            slider.ValueChanged += (s, e) => GainChanged?.Invoke(this, e);
            uCurrentValue.Text = ValueRange.Format(slider.Value, null, 1);
        }

        /// <summary>
        /// The text under the fader that shows the gain.
        /// </summary>
        public TextBlock uCurrentValue { get; private set; }

        public double Gain
        {
            get { return slider.Value; }
            set { slider.Value = value; }
        }

        /// <summary>
        /// Same as Gain.
        /// </summary>
        public double Value
        {
            get { return Gain; }
            set { Gain = value; }
        }

        public double Minimum
        {
            get { return slider.Minimum; }
            set { slider.Minimum = value; }
        }

        public double Maximum
        {
            get { return slider.Maximum; }
            set { slider.Maximum = value; }
        }

        /// <summary>The fader moved (the device item sends the gain).</summary>
        public event RoutedPropertyChangedEventHandler<double> GainChanged;

        /// <summary>The fader can't be moved while the device locks the gain.</summary>
        public bool LockInterface
        {
            get { return !slider.IsEnabled; }
            set { slider.IsEnabled = !value; }
        }

        /// <summary>The device the popup shows: its product as the tooltip.</summary>
        public DevOperate.DevProductInfo Info
        {
            get { return ToolTip == null ? null : new DevOperate.DevProductInfo { ProductName = ToolTip as string }; }
            set { ToolTip = value?.ProductName; }
        }

        /// <summary>Opening the popup: the value shows in the plain colour until it is moved off the neutral gain.</summary>
        public void InitFloat()
        {
            uCurrentValue.ClearValue(TextBlock.ForegroundProperty);
        }

        public void SetVisible(Visibility visibility)
        {
            Visibility = visibility;
        }
    }
}
