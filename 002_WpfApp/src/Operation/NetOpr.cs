/*
 * Applies network settings to a device through NetDev and reports the outcome as localized text in
 * Result. SetIP validates the addresses, asks NetDev to save them, and waits up to one second for
 * the save acknowledgement. It then asks for a restart and waits again. The callback records which
 * acknowledgement codes arrived and wakes the waiting thread, so SetIP blocks its caller for up to
 * about two seconds.
 */
using System.Text;
using System.Threading;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Operation
{
    /// <summary>
    /// 将一些经常被调用的方法，放在NetOpr类中，实例化放在Operater中，这样可以避免重复实例化，节约资源
    /// </summary>
    public class NetOpr
    {
        private MainWindow _win;
        private bool SetStandParaSucc;//保存参数成功标识
        private bool SetPortParaSucc;//保存端口设置成功标识
        private bool RestartDevSucc;//重启设备成功标识
        /// <summary>
        /// Static, so every NetOpr instance waits on and signals the same event.
        /// </summary>
        private static ManualResetEvent saveDone = new ManualResetEvent(false);
        public StringBuilder Result;
        private NetDev _netDev;
        /// <summary>The last SetIP saved the settings and restarted the device.</summary>
        public bool Succeeded { get { return SetStandParaSucc && RestartDevSucc; } }

        public NetOpr(DevRelatedInfo devRel, NetDev netDev, MainWindow win)
        {
            _win = win;
            _netDev = netDev;
            Result = new StringBuilder();
            _netDev.NetDeviceSaveParaCallBackEvents += ScanNetWorkDev_NetDeviceSaveParaCallBackEvents;
        }

        //释放对象占用的非托管资源，以及释放非托管资源
        public void Dispose()
        {
            _netDev.NetDeviceSaveParaCallBackEvents -= ScanNetWorkDev_NetDeviceSaveParaCallBackEvents;
        }

        //设置网络设备的网络参数
        public void SetIP(bool dhcp, string ip, string netmask, string gw, string mac)
        {
            Result.Clear();
            if (!InputValidate(ip, netmask, gw) || !ValidateMAC(mac))
            {
                Result.Append(AppCommon.GetText("InputError"));
                return;
            }
            // The callback only ever sets these flags, so they are cleared before each attempt to
            // keep an earlier success from counting.
            SetStandParaSucc = RestartDevSucc = false;
            saveDone.Reset();
            _netDev.SaveNetPara(dhcp, ip, netmask, gw, mac);
            // The device takes the settings when it restarts.
            if (saveDone.WaitOne(1000) && SetStandParaSucc)
            {
                // Reset again so the signal left by the save acknowledgement does not end the
                // restart wait at once.
                saveDone.Reset();
                _netDev.RestartDev();
                saveDone.WaitOne(1000);
            }
            Result.Append(AppCommon.GetText(Succeeded ? "Success" : "Failed"));
        }

        //校验输入的网络参数
        private bool InputValidate(string ip, string netmask, string gw)
        { return ValidateIP(ip) && ValidateSubnetmask(netmask) && ValidateIP(gw); }

        //校验ip
        private bool ValidateIP(string validateString)
        { return IPText.TryParse(validateString, out _); }

        //校验子网掩码
        private bool ValidateSubnetmask(string validateString)
        { return IPText.IsSubnetMask(validateString); }

        //校验MAC
        private bool ValidateMAC(string validateString)
        { return IPText.IsMac(validateString); }

        //校验端口号
        private bool ValidatePortNo(string validateString)
        { return IPText.IsPort(validateString); }

        private void ScanNetWorkDev_NetDeviceSaveParaCallBackEvents(byte[] buffer)
        {
            if (buffer != null && buffer.Length >= 3)
            {
                // Byte 2 holds the acknowledgement code: NET_MODULE_ACK_SET there marks the save
                // and NET_MODULE_ACK_RESET marks the restart. A null or short buffer changes no
                // flag yet still wakes the waiter.
                SetStandParaSucc |= buffer[2] == (byte)Net_Module_ack.NET_MODULE_ACK_SET;
                RestartDevSucc |= buffer[2] == (byte)Net_Module_ack.NET_MODULE_ACK_RESET;
            }
            saveDone.Set();
        }
    }
}
