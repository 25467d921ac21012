/*
 * Lets the user choose an RS232 and an RS485 baud rate from one fixed list of rates. On Loaded,
 * the code localises the labels and fills both combo boxes. It then preselects the RS232 box with
 * the current system rate. OK refuses to close until both boxes have a selection, then writes the
 * RS232 rate to the system settings.
 */
using AppHelper;
using AppControl;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmComSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmComSetting : FrmWinBase
    {
        /// <summary>
        /// Stays false unless OK passes both selection checks; Cancel and any other way of closing
        /// leave it false.
        /// </summary>
        public bool returnResult = false;

        /// <summary>The baud rates offered for RS232 and RS485.</summary>
        private static readonly int[] Bauds = { 2400, 4800, 9600, 19200, 38400, 57600, 115200 };

        public FrmComSetting()
        {
            InitializeComponent();
        }

        public FrmComSetting(string key)
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Each box has its own message when empty, and either failure leaves the dialog open.
            if (comBaute.SelectedItem == null)
            {
                Common.ShowMsgBox(Message.FrmPlayProcessMsg_0001);
                return;
            }

            if (comBaute485.SelectedItem == null)
            {
                Common.ShowMsgBox(Message.FrmPlayProcessMsg_0013);
                return;
            }

            // Callers read returnResult after Close to tell OK from Cancel, since this dialog does
            // not set DialogResult. The RS232 rate is the system's COM baud rate.
            DevOperate.CSysMess.BaudRate = (int)comBaute.SelectedItem;
            returnResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {

            returnResult = false;
            this.Close();
        }



        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = App.CommonLanguage.GetMessage("main_Com_Group");
            //波特率
            txtBaute.Text = App.CommonLanguage.GetMessage("Com_Setting_Baute");
            txtBaute485.Text = App.CommonLanguage.GetMessage("Com_Setting_Baute485");
            // Both boxes hold the same boxed int items, so a selected item casts straight back to
            // int.
            foreach (int baud in Bauds)
            {
                comBaute.Items.Add(baud);
                comBaute485.Items.Add(baud);
            }
            // Selection matches by value: a stored rate of 9600 selects that entry, while a rate
            // outside the list, say 1200, leaves the box empty so OK asks for a choice. The RS485
            // box starts with no selection.
            comBaute.SelectedItem = DevOperate.CSysMess.BaudRate;
        }
    }
}
