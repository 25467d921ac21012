/*
 * Reads and edits a network device's address settings. When the device is open, the constructor
 * subscribes to the device's save-parameter callback, asks the device to parse all its info, and
 * waits up to a second. If the callback signals within that time, the reported values fill the
 * form. The mode combo switches between static and DHCP, and DHCP disables the address fields. OK
 * validates the input, writes it through NetOpr.SetIP, shows the result and closes only on
 * success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using DevOperate;
using Newtonsoft.Json;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmNetSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmNetSetting : FrmWinBase
    {
        #region 属性定义
        // 父窗口
        private MainWindow _win;
        private DevRelatedInfo _related;
        private NetDev _netDev;

        // 保存基本信息是否成功
        private bool SetStandParaSucc = false;

        // 保存端口信息是否成功
        private bool SetPortParaSucc = false;

        // 重启是否成功
        private bool RestartDevSucc = false;

        // 导入信息，只导入一次
        private static ManualResetEvent saveDone = new ManualResetEvent(false);
        #endregion

        #region 构造函数
        // 构造函数
        public FrmNetSetting(DevRelatedInfo related, NetDev netDev, MainWindow win)
        {
            InitializeComponent();
            _win = win;
            _related = related;
            _netDev = netDev;
            
            // A closed device or a null netDev skips the query, so the fields stay empty and the
            // title stays as it is.
            if (DevRelatedInfo.GetIsOpened(related) == true
                 && netDev != null)
            {
                // Resets before subscribing and requesting, so a signal left over from an earlier
                // window cannot satisfy this wait.
                saveDone.Reset();
                // 参数赋值
                netDev.NetDeviceSaveParaCallBackEvents += new NetDev.NetDeviceSaveParaCallBack(ScanNetWorkDev_NetDeviceSaveParaCallBackEvents);
                netDev.ParseNetDeviceAllInfo();

                Thread.Sleep(10);
                // Blocks the constructor for at most 1000 ms. On a timeout the form is not filled,
                // but the handler is still removed.
                if (saveDone.WaitOne(1000))
                {
                    this.LoadDevInfo(netDev);
                }
                // Removal works with a new delegate instance, because delegates compare equal by
                // target and method.
                netDev.NetDeviceSaveParaCallBackEvents -= new NetDev.NetDeviceSaveParaCallBack(ScanNetWorkDev_NetDeviceSaveParaCallBackEvents);
            }
        }
        #endregion

        #region 保存按钮按下
        // 保存
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (_netDev == null || !InputValidate())
            {
                WPFMessageBox.ShowError(AppCommon.GetText("InputError"));
                return;
            }
            // Saved with the net module's SET, then the device restarts (NetOpr).
            NetOpr opr = new NetOpr(_related, _netDev, _win);
            // Index 1 is the DHCP entry added in the Loaded handler, so true means DHCP. The text
            // fields are passed even in DHCP mode.
            opr.SetIP(comMode.SelectedIndex == 1, tbxIP.Text, tbxSubnetmask.Text, tbxGateway.Text, tbxMac.Text);
            opr.Dispose();
            System.Windows.MessageBox.Show(opr.Result.ToString());
            if (opr.Succeeded)
                Close();
        }
        #endregion

        #region 退出按钮按下 
        // 取消
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region 窗口加载
        // 窗口加载
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, so the items are added only when the box is empty.
            // Setting SelectedIndex raises comMode_SelectionChanged, which sets the field states
            // for the device's current mode.
            if (comMode.Items.Count == 0)
            {
                comMode.Items.Add(AppCommon.GetText("Static"));
                comMode.Items.Add("DHCP");
                comMode.SelectedIndex = _netDev != null && _netDev.Dhcp ? 1 : 0;
            }
        }
        #endregion

        #region 读取各参数
        private void LoadDevInfo(NetDev netDev)
        {
            // What the device reports of itself: its name, address and TCP port, and its network settings (ReadNetPara).
            Title = netDev.device_name + " " + (netDev.IpAddress ?? netDev.IP) + ":" + netDev.Port;
            // Prefers NetIP, then IpAddress, then IP, so the box shows the first of the three
            // addresses that is not null.
            tbxIP.Text = netDev.NetIP ?? netDev.IpAddress ?? netDev.IP;
            tbxSubnetmask.Text = netDev.Mask;
            tbxGateway.Text = netDev.Gateway;
            tbxMac.Text = netDev.Mac;
        }
        #endregion

        #region 输入值检查
        private bool InputValidate()
        {
            // The checks short-circuit left to right. The gateway uses the same check as the
            // address, and the MAC is checked whatever the mode.
            return ValidateIP(tbxIP.Text) && ValidateSubnetmask(tbxSubnetmask.Text) && ValidateIP(tbxGateway.Text) && ValidateMAC(tbxMac.Text);
        }
        #endregion

        #region IP验证
        /// <summary>
        /// 是否是IP?
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        private bool ValidateIP(string validateString)
        {
            return IPText.TryParse(validateString, out _);
        }
        #endregion

        #region 子网掩码验证
        /// <summary>
        /// 是否是Submask?
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        private bool ValidateSubnetmask(string validateString)
        {
            return IPText.IsSubnetMask(validateString);
        }
        #endregion

        #region 物理地址验证
        /// <summary>
        /// 是否是物理地址?
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        private bool ValidateMAC(string validateString)
        {
            return IPText.IsMac(validateString);
        }
        #endregion

        #region 端口号验证
        /// <summary>
        /// 端口号
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        private bool ValidatePortNo(string validateString)
        {
            return IPText.IsPort(validateString);
        }
        #endregion

        #region 参数读取回调
        /// <summary>
        /// saveDone is static; the constructor resets it before each query, so WaitOne waits for
        /// the new reply.
        /// </summary>
        private void ScanNetWorkDev_NetDeviceSaveParaCallBackEvents(byte[] buffer)
        {
            try
            {
                // The buffer is ignored. The callback only releases the constructor's wait, and
                // LoadDevInfo then reads the values from the NetDev object.
                saveDone.Set();
            }
            catch (Exception ex)
            {
                // 写入日志
                NetMonitor.AddString(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name + ": " + ex.Message, NetMonitor.LogLevel.Default);
            }
            finally
            {
            }
        }
        #endregion

        /// <summary>With DHCP the device takes its address, mask and gateway from the network.</summary>
        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 (DHCP) disables the address, mask and gateway. The MAC box stays editable in
            // both modes.
            tbxIP.IsEnabled = tbxSubnetmask.IsEnabled = tbxGateway.IsEnabled = comMode.SelectedIndex != 1;
        }
    }
}
