namespace WpfApp.Form.SubForm
{
    using AppControl;
    using AppHelper;
    using DevOperate;
    using SuperSocket.ClientEngine;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WpfApp.Control;
    using WpfApp.Form;

    public class FrmDeviceManage : FrmWinBase
    {
        /// <summary>
        /// Shared by all instances and read once, when the type is first used.
        /// </summary>
        public static string ShortKey;

        private ProDeviceLockSet deviceLockSet;

        private bool isUpdateName;

        /// <summary>
        /// Modifier-key flags, kept between key events so a key combination can be recognised
        /// across separate presses.
        /// </summary>
        private bool isCtrl;

        private bool isAlt;

        private bool isShift;

        /// <summary>
        /// These three flags record the outcome of the separate steps of an address change:
        /// standard parameters, port parameters and restart.
        /// </summary>
        private bool SetStandParaSucc;

        private bool SetPortParaSucc;

        private bool RestartDevSucc;

        private static ManualResetEvent saveDone;

        static FrmDeviceManage()
        {
            // The key comes from the SHORT_KEY_SETTING app setting, falling back to a fixed
            // default when the setting is absent.
            ShortKey = (ConfigurationManager.AppSettings["SHORT_KEY_SETTING"] ?? "SHORT_KEY_DEFAULT").ToString();
            // Created unsignaled and static, so every window instance shares one save-completion
            // signal; waiters block until it is set.
            saveDone = new ManualResetEvent(false);
        }

        public FrmDeviceManage()
        {
        }

        /// <summary>
        /// Takes the devices keyed by string so the device selector can be filled from them.
        /// </summary>
        public FrmDeviceManage(Dictionary<string, NetDev> netDevList)
        {
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnDeletePassword_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnDHCP_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnStaticIP_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnUpdateIP_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnUpdateName_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnUpdatePassword_Click(object sender, RoutedEventArgs e)
        {
        }

        private void comDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void DataReceive_LockSetEvents(string key, byte result)
        {
        }

        private void frm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// As written, this always reports the input as valid.
        /// </summary>
        private bool InputValidate()
        {
            return true;
        }

        private void ScanNetWorkDev_NetDeviceSaveParaCallBackEvents(byte[] buffer)
        {
        }

        private void SetDeviceInfo(DevRelatedInfo rel)
        {
        }

        private void txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void txtPassword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void UpdatePassword()
        {
        }

        /// <summary>
        /// Always returns true as written, so any text passes as an address.
        /// </summary>
        private bool ValidateIP(string validateString)
        {
            return true;
        }

        /// <summary>
        /// Always returns true as written, so any subnet mask text is accepted.
        /// </summary>
        private bool ValidateSubnetmask(string validateString)
        {
            return true;
        }

        /// <summary>
        /// Always returns true as written, whatever the text box holds.
        /// </summary>
        private bool ValidateTxtName(TextBox txtControl)
        {
            return true;
        }
    }
}
