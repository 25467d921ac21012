/*
 * Sends a lock or unlock command carrying a password to the current device, choosing the command
 * from the device state it is given. The two-argument constructor localises the window, sets the
 * title from that state and subscribes to unlock acknowledgements. It closes the window when an
 * acknowledgement for the current device arrives. Two helper buttons fill the password box from
 * the current factory data, the admin one only after frmAdminPassword confirms. Ctrl plus a
 * configurable key toggles a preset password, and the parameterless constructor skips all of this
 * setup.
 */
using System;
using AppHelper;
using AppControl;
using DevOperate.MessageClass;
using DevOperate;
using System.Configuration;
using System.Windows.Input;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmDeviceLockUnLock.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDeviceLockUnLock : FrmWinBase
    {
        /// <summary>
        /// Compared case-insensitively with Key.ToString() in frm_PreviewKeyDown; when the
        /// ShowPassword setting is absent it is F3. Being static, it is read once per process.
        /// </summary>
        public static string ShortKey = ConfigurationManager.AppSettings["ShowPassword"] == null ? "F3" : ConfigurationManager.AppSettings["ShowPassword"].ToString();
        /// <summary>
        /// frm_PreviewKeyDown reacts to the shortcut only while this is false.
        /// </summary>
        private bool isCtrl = false;
        private bool isAlt = false;
        private bool isShift = false;
        public FrmDeviceLockUnLock()
        {
            InitializeComponent();
        }

        /// <summary>
        /// btnOK_Click reads i_activelock from this to choose unlock or lock; with the
        /// parameterless constructor it stays null and OK sends a lock.
        /// </summary>
        private DevMess dm;

        public FrmDeviceLockUnLock(DevRelatedInfo related, DevMess dm)
        {
            InitializeComponent();
            this.dm = dm;

            // Acknowledgements for every device come through this shared receiver; the handler
            // filters them by key.
            Para.DataReceive.UnLockAckEvents += new DataReceive.UnLockAckEvent(DataReceive_UnLockAckEvents);

           
            if (dm.i_activelock == true)
            {
                this.Title = App.CommonLanguage.GetMessage("m_w_text_2a");
            }
            else
            {
                this.Title = App.CommonLanguage.GetMessage("m_w_text_2b");
            }
            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(frm_PreviewKeyDown);

            btnOK.ImageSource = "yes";
            btnCancel.ImageSource = "no";

            btnOK.Content = App.CommonLanguage.GetMessage("m_w_Button_OK");
            btnCancel.Content = App.CommonLanguage.GetMessage("m_w_Button_Cancel");

            txtText.Text = App.CommonLanguage.GetMessage("m_w_Label_Password");
            txtPwd.Text = App.CommonLanguage.GetMessage("m_w_Label_Pass");

            txtMsg.Text = App.CommonLanguage.GetMessage("FrmDeviceLock_txtMsg");

            btnPwd.Content = App.CommonLanguage.GetMessage("FrmDeviceLock_btnPwd");
            btnAdminPwd.Content = App.CommonLanguage.GetMessage("FrmDeviceLock_btnAdminPwd");

            // Hiding the box does not change OK, which still sends whatever tbxPwd.Password holds.
            if (App.IsConsumption)
            {
                tbxPwd.Visibility = System.Windows.Visibility.Collapsed;
                grdPassword.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A locked device is unlocked with the password, an unlocked one locked with it; the device checks it.
            if (dm != null && dm.i_activelock)
                Para.DeviceUnLock(tbxPwd.Password);
            else
                Para.DeviceLock(tbxPwd.Password);
            // True means the command was sent, not that the device accepted it; the device's
            // answer arrives later through DataReceive_UnLockAckEvents.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 解锁返回信息
        /// </summary>
        /// <param name="unLockAck"></param>
        void DataReceive_UnLockAckEvents(string key, DeviceLock_UnlockAck unLockAck)
        {
            // Acknowledgements for other devices, and null ones, are ignored. Close goes through
            // Dispatcher.Invoke so it runs on the window's thread, whichever thread raises the
            // event.
            if (key != Para.rel.key)
                return;
            if (unLockAck != null)
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    this.Close();
                }));

            }
        }

        void tbxPwd_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter acts as OK; passing null is fine because btnOK_Click reads neither argument.
            if (e.Key == System.Windows.Input.Key.Enter)
                btnOK_Click(null,null);
        }

        private void btnPwd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Takes the unlock password from the first parameter block of the first playD5001
            // entry; with no current factory the box is left as it is.
            DevFactory fac = Para.GetCurDevFac();
            if(fac != null)
                this.tbxPwd.Password = fac.playD5001[0].parameters[0].unLockpassword;
        }

        private void btnAdminPwd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            frmAdminPassword frm = new frmAdminPassword();

            frm.Owner = this;

            // Only a true result from the admin-password dialog lets the stored password be
            // copied; cancelling leaves the box unchanged.
            if (frm.ShowDialog() != true)
                return;

            DevFactory fac = Para.GetCurDevFac();
            if (fac != null)
            {
                this.tbxPwd.Password = fac.playD5001[0].parameters[0].password;
            }

        }


        private void frm_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Fires only for ShortKey with Ctrl as the sole modifier: with the default F3, Ctrl+F3
            // toggles and Ctrl+Shift+F3 does nothing. An empty box gets a fixed preset, and any
            // content is cleared.
            if ((!isCtrl) && (string.Compare(e.Key.ToString(), ShortKey, true) == 0 && Keyboard.Modifiers == ModifierKeys.Control))
            {
                if (this.tbxPwd.Password == "")
                {
                    this.tbxPwd.Password = "示例电子";
                }
                else
                {
                    this.tbxPwd.Password = "";
                }
            }
        }
    }
}
