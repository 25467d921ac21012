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
            // Loading can block the UI thread for up to about one second while it waits for the
            // device reply.
            InitializeComponent();
            _win = win;
            
            // Only an opened device is queried; otherwise the fields stay empty.
            if (DevRelatedInfo.GetIsOpened(related) == true
                 && netDev != null)
            {
                // 参数赋值
                netDev.NetDeviceSaveParaCallBackEvents += new NetDev.NetDeviceSaveParaCallBack(ScanNetWorkDev_NetDeviceSaveParaCallBackEvents);
                // The parse is expected to raise the save-para callback, which sets saveDone.
                netDev.ParseNetDeviceAllInfo();

                Thread.Sleep(10);
                // A one-second time-out skips LoadDevInfo but still removes the handler.
                if (saveDone.WaitOne(1000))
                {
                    this.LoadDevInfo(netDev);
                }
                // Removing a new delegate of the same method detaches the one added above.
                netDev.NetDeviceSaveParaCallBackEvents -= new NetDev.NetDeviceSaveParaCallBack(ScanNetWorkDev_NetDeviceSaveParaCallBackEvents);
            }
        }
        #endregion

        #region 保存按钮按下
        // 保存
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // No function code carries IP mode, IP, mask, gateway or MAC, so nothing can be saved to the device.
            WPFMessageBox.ShowError("The device takes no network settings from this program; nothing was saved.");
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
        }
        #endregion

        #region 读取各参数
        private void LoadDevInfo(NetDev netDev)
        {
            // Only what the device reports of itself: its name, address and TCP port.
            Title = netDev.device_name + " " + (netDev.IpAddress ?? netDev.IP) + ":" + netDev.Port;
            tbxIP.Text = netDev.IpAddress ?? netDev.IP;
        }
        #endregion

        #region 输入值检查
        private bool InputValidate()
        {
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
        /// saveDone is static and is never reset here, so after the first reply later WaitOne calls
        /// return at once.
        /// </summary>
        private void ScanNetWorkDev_NetDeviceSaveParaCallBackEvents(byte[] buffer)
        {
            try
            {
                // The buffer is ignored; the callback only signals that the reply arrived.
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

        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
