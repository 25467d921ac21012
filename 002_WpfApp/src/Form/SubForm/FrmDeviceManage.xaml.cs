namespace WpfApp.Form.SubForm
{
    using AppControl;
    using AppHelper;
    using DevOperate;
    using SuperSocket.ClientEngine;
    using System.Collections.Generic;
    using System.Linq;
    using System.Configuration;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WpfApp.Control;
    using WpfApp.Form;
    using WpfApp.Operation;

    public partial class FrmDeviceManage : FrmWinBase
    {
        /// <summary>
        /// Shared by all instances and read once, when the type is first used.
        /// </summary>
        public static string ShortKey;

        private ProPassword deviceLockSet;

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

        /// <summary>The current device's network settings as it reported them (SetDeviceInfo).</summary>
        private NetDev netDev;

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
            InitializeComponent();
        }

        /// <summary>
        /// Takes the devices keyed by string so the device selector can be filled from them.
        /// </summary>
        public FrmDeviceManage(Dictionary<string, NetDev> netDevList) : this()
        {
            foreach (NetDev dev in netDevList.Values)
                comDevice.Items.Add(new ComboBoxItem { Content = dev.device_name ?? dev.IP, Tag = dev });
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            DataReceive.DeviceLockSetAckEvents += DataReceive_LockSetEvents;
            Closed += (s, a) => DataReceive.DeviceLockSetAckEvents -= DataReceive_LockSetEvents;
            if (comDevice.Items.Count > 0)
                comDevice.SelectedIndex = 0;
            else if (Para.rel != null)
                SetDeviceInfo(Para.rel);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnDeletePassword_Click(object sender, RoutedEventArgs e)
        {
            // The device checks the password it was locked with.
            if (Para.rel != null)
                Para.DeviceUnLock(txtPassword.Text);
        }

        private void btnDHCP_Click(object sender, RoutedEventArgs e)
        {
            // The device takes its address from the network; mask, gateway and MAC stay.
            SaveNetPara(true, netDev?.NetIP);
        }

        private void btnStaticIP_Click(object sender, RoutedEventArgs e)
        {
            // The device keeps the address it has as a fixed one.
            SaveNetPara(false, netDev?.NetIP);
        }

        private void btnUpdateIP_Click(object sender, RoutedEventArgs e)
        {
            SaveNetPara(false, txtIP.Text.Trim());
        }

        /// <summary>
        /// Saves the settings read from the device with the mode and address given, then restarts it
        /// (NetOpr, as FrmNetSetting does).
        /// </summary>
        private void SaveNetPara(bool dhcp, string ip)
        {
            if (netDev == null)
                return;
            NetOpr opr = new NetOpr(Para.rel, netDev, Owner as MainWindow);
            opr.SetIP(dhcp, ip, netDev.Mask, netDev.Gateway, netDev.Mac);
            opr.Dispose();
            txtResult.Text = opr.Result.ToString();
        }

        private void btnUpdateName_Click(object sender, RoutedEventArgs e)
        {
            if (Para.rel == null || !isUpdateName || !ValidateTxtName(txtName))
                return;
            Para.rel.name = txtName.Text.Trim();
            isUpdateName = !Para.SaveDeviceName();
        }

        private void btnUpdatePassword_Click(object sender, RoutedEventArgs e)
        {
            UpdatePassword();
        }

        private void comDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The chosen device becomes the current one: name and password go to it.
            NetDev dev = (comDevice.SelectedItem as ComboBoxItem)?.Tag as NetDev;
            DevRelatedInfo rel = dev == null ? null : CSysMess.GuidAndDevRel.Values.FirstOrDefault(r => r.IP == dev.IP);
            if (rel == null)
                return;
            CSysMess.CurDevRel = rel;
            SetDeviceInfo(rel);
        }

        private void DataReceive_LockSetEvents(string key, byte result)
        {
            Dispatcher.Invoke(() => txtResult.Text = result == 0 ? "OK" : "Failed");
        }

        private void frm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Whether the address box holds an address.
        /// </summary>
        private bool InputValidate()
        {
            return ValidateIP(txtIP.Text);
        }

        private void ScanNetWorkDev_NetDeviceSaveParaCallBackEvents(byte[] buffer)
        {
            saveDone.Set();
        }

        private void SetDeviceInfo(DevRelatedInfo rel)
        {
            txtName.Text = rel.name;
            txtIP.Text = rel.IP;
            isUpdateName = false;
            // Its network settings, asked as FrmNetSetting asks them (answer: ScanNetWorkDev_NetDeviceSaveParaCallBackEvents).
            netDev = (comDevice.SelectedItem as ComboBoxItem)?.Tag as NetDev ?? new NetDev { IP = rel.IP };
            if (!DevRelatedInfo.GetIsOpened(rel))
                return;
            saveDone.Reset();
            netDev.NetDeviceSaveParaCallBackEvents += ScanNetWorkDev_NetDeviceSaveParaCallBackEvents;
            netDev.ParseNetDeviceAllInfo();
            if (saveDone.WaitOne(1000) && netDev.NetIP != null)
                txtIP.Text = netDev.NetIP;
            netDev.NetDeviceSaveParaCallBackEvents -= ScanNetWorkDev_NetDeviceSaveParaCallBackEvents;
        }

        private void txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            isUpdateName = true;
        }

        private void txtPassword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                UpdatePassword();
        }

        private void UpdatePassword()
        {
            // Locks the current device with the password (answer: DataReceive_LockSetEvents).
            if (Para.rel != null && txtPassword.Text.Length > 0)
                Para.DeviceLock(txtPassword.Text);
        }

        /// <summary>
        /// Whether the text is a dotted address.
        /// </summary>
        private bool ValidateIP(string validateString)
        {
            return IPText.TryParse(validateString, out _);
        }

        /// <summary>
        /// Whether the text is a subnet mask.
        /// </summary>
        private bool ValidateSubnetmask(string validateString)
        {
            return IPText.IsSubnetMask(validateString);
        }

        /// <summary>
        /// A name is not blank and fits the device's 16 bytes.
        /// </summary>
        private bool ValidateTxtName(TextBox txtControl)
        {
            string name = txtControl.Text.Trim();
            return name.Length > 0 && System.Text.Encoding.GetEncoding("GB2312").GetByteCount(name) <= 16;
        }
    }
}
