/*
 * The left cell of a FIR channel: it shows the channel's name and bypass state and draws an
 * orange-red border while selected. It reports bypass, import and selection through three events,
 * and holds no channel data beyond its key. The cell never deselects itself; IsSelected has to be
 * set false from outside.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfApp.Control
{
    /// <summary>
    /// The left cell of a FIR channel on FrmNewFIR and FrmFIRDesigner: the channel's name, its bypass
    /// and import buttons; a click selects the channel.
    /// </summary>
    public partial class LeftFirControl : System.Windows.Controls.UserControl
    {
        public LeftFirControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each event passes the cell itself, so one handler can serve every channel's cell.
        /// </summary>
        public event Action<LeftFirControl> BypassClick;
        public event Action<LeftFirControl> ImportBtnClick;
        public event Action<LeftFirControl> SelectedChanged;

        /// <summary>The channel key (the key of DevMess._dicFir).</summary>
        public string Channel { get; set; }

        public string ChannelName
        {
            get { return txtChan.Text; }
            set { txtChan.Text = value; }
        }

        public bool IsBypass
        {
            get { return btnBypass.IsChecked; }
            set { btnBypass.IsChecked = value; }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // The border is the only visual sign of selection and is reapplied on every set,
                // even when the value is unchanged.
                bdFir.BorderBrush = value ? Brushes.OrangeRed : Brushes.Gray;
            }
        }

        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
            // IsBypass is flipped before the event, so BypassClick handlers read the new state.
            IsBypass = !IsBypass;
            BypassClick?.Invoke(this);
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            ImportBtnClick?.Invoke(this);
        }

        private void LeftFirControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click on a cell that is already selected does nothing, so SelectedChanged fires
            // only on a change from unselected to selected.
            if (IsSelected) return;
            IsSelected = true;
            SelectedChanged?.Invoke(this);
        }
    }
}
