/*
 * Shows and edits the current device's remote-control settings. Loading subscribes to
 * ReadRemoteCtrl and asks the device for them; the answer fills the hardware-right box and the mic
 * number, and OK sends both back with PL_FUN_REMOTE_CTRL_SET before closing. Closing detaches the
 * handler so the closed window gets no more answers.
 */
using System.Windows;
using DevOperate;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp.Form.SubForm
{
    /// <summary>Remote control of the current device (PL_FUN_REMOTE_CTRL_SET / GET): hardware right and microphone.</summary>
    public partial class UDPRemote : FrmWinBase
    {
        public UDPRemote()
        {
            InitializeComponent();
            Title = AppCommon.GetText("RemoteControl");
            chkHardRight.Content = AppCommon.GetText("HardwareRight");
            txtMic.Text = AppCommon.GetText("Mic");
        }

        private void frm_Loaded(object sender, RoutedEventArgs e)
        {
            DataReceive.ReadRemoteCtrl += DataReceive_ReadRemoteCtrl;
            new DataReadTask().GetRemoteCtrl(CSysMess.CurGUID);
        }

        private void frm_Closed(object sender, System.EventArgs e)
        {
            DataReceive.ReadRemoteCtrl -= DataReceive_ReadRemoteCtrl;
        }

        private void DataReceive_ReadRemoteCtrl(string key, ProRemoteCtrl prc)
        {
            // Answers may come for any device, so only the current device's are shown.
            if (key != CSysMess.CurGUID)
                return;
            Dispatcher.Invoke(() =>
            {
                chkHardRight.IsChecked = prc.IshardRightEnble != 0;
                numMic.Text = prc.Mic.ToString();
            });
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            byte mic;
            // Text that is no byte (empty, over 255, not a number) leaves mic at 0, and that 0 is
            // sent.
            byte.TryParse(numMic.Text, out mic);
            DevCmd.Send(CSysMess.CurGUID, CFunIndex.PL_FUN_REMOTE_CTRL_SET, 0, new ProRemoteCtrl { IshardRightEnble = (byte)(chkHardRight.IsChecked == true ? 1 : 0), Mic = mic });
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
