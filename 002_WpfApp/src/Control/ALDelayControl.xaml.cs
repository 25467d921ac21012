using System;
using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// One delay strip of FrmALDelay: the delay of its channel in the page's unit, its mute (the delay's bypass) and
    /// a refresh that reads the channel's delay from the device.
    /// </summary>
    public partial class ALDelayControl : UserControl
    {
        private string _channel;
        private bool resetting;

        public ALDelayControl()
        {
            InitializeComponent();
        }

        /// <summary>The device channel of the strip ("IN1", "OUT3", ...).</summary>
        public string Channel
        {
            get { return _channel; }
            set { _channel = value; txtChannel.Text = value; }
        }

        /// <summary>Raised with the channel when the user moves the delay.</summary>
        public event Action<string> DelayChanged;

        /// <summary>The delay, in the page's unit.</summary>
        public double Value { get { return sliderDelay.Value; } }

        public TextSlider Slider { get { return sliderDelay; } }

        public bool Mute
        {
            get { return btnMute.IsSelected; }
            set { btnMute.IsSelected = value; }
        }

        /// <summary>Shows a value of the device (no DelayChanged).</summary>
        public void SetValue(double value)
        {
            resetting = true;
            sliderDelay.Value = value;
            resetting = false;
        }

        /// <summary>Reads the channel's delay block; the answer reaches the page through its OnDMChanged.</summary>
        public void Refresh()
        {
            DevMess dm = CSysMess.CurMess;
            ModIndex row = DevCmd.Row(dm, "DELAY", Channel);
            if (row != null) DevCmd.Send(dm.GUID, CFunIndex.PL_FUN_AM_GET, row.mdindex);
        }

        private void sliderDelay_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!resetting) DelayChanged?.Invoke(Channel);
        }

        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            Mute = !Mute;
            WpfApp.Form.FrmDelay.SetDelayBypass(Channel, null, (byte)(Mute ? 1 : 0));
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
    }
}
