using System;
using System.Windows;

namespace WpfApp.Control
{
    /// <summary>
    /// The right cell of a FIR channel on FrmNewFIR and FrmFIRDesigner: what the channel holds (number of
    /// coefficients, file) and the button that opens the designer for it.
    /// </summary>
    public partial class NewFirControl : System.Windows.Controls.UserControl
    {
        public NewFirControl()
        {
            InitializeComponent();
        }

        public event Action<NewFirControl> CreateButtonClick;

        /// <summary>The channel key (the key of DevMess._dicFir).</summary>
        public string Channel { get; set; }

        public string Info
        {
            get { return txtInfo.Text; }
            set { txtInfo.Text = value; }
        }

        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            CreateButtonClick?.Invoke(this);
        }
    }
}
