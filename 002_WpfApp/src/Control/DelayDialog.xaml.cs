using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// The delay of one strip's channel (GainControl's delay button): the Delay of the channel's DELAY block,
    /// sent to the device on Enter. Created once by the main window and shown again for each channel.
    /// </summary>
    public partial class DelayDialog : Window
    {
        /// <summary>The delay's parameter row (limits, unit); null takes the current product's row.</summary>
        public Param Param;
        public string unit;
        /// <summary>The device's channel name ("OUT1", ...).</summary>
        public string Channel;
        private DevMess dm;

        public DelayDialog()
        {
            InitializeComponent();
        }

        public void UpdateDataContext(DevMess dm, object channelData, DevRelatedInfo rel)
        {
            this.dm = dm;
            DataContext = channelData;
        }

        /// <summary>Shows the delay the device model holds for the channel.</summary>
        public void InitControlValue()
        {
            Param = Param ?? DevCmd.ParamRow(dm, "DELAY", "Delay");
            unit = unit ?? Param?.unit ?? "ms";
            txtUnit.Text = unit;
            ModIndex row = DevCmd.Row(dm, "DELAY", Channel);
            txtDelay.Text = row != null && dm.Blocks.TryGetValue(row.mdindex, out object block) ? ((ProDelay)block).Delay.ToString() : string.Empty;
        }

        private void txtDelay_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter || !double.TryParse(txtDelay.Text, out double value))
                return;
            if (Param != null)
                value = Math.Max(Param.minvalue, Math.Min(Param.maxvalue, value));
            DevCmd.SetValue(dm, "DELAY", Channel, "Delay", value);
            InitControlValue();
        }

        /// <summary>The main window keeps one dialog: closing hides it.</summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
