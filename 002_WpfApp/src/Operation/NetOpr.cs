using System.Text;
using System.Threading;
using DevOperate;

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
        /// Static, so every NetOpr instance shares one signal for save completion.
        /// </summary>
        private static ManualResetEvent saveDone = new ManualResetEvent(false);
        public StringBuilder Result;

        public NetOpr(DevRelatedInfo devRel, NetDev netDev, MainWindow win)
        { }

        //释放对象占用的非托管资源，以及释放非托管资源
        public void Dispose()
        { }

        //设置网络设备的网络参数
        public void SetIP(bool dhcp, string ip, string netmask, string gw, string mac)
        { }

        //校验输入的网络参数
        private bool InputValidate(string ip, string netmask, string gw)
        { return default(bool); }

        //校验ip
        private bool ValidateIP(string validateString)
        { return default(bool); }

        //校验子网掩码
        private bool ValidateSubnetmask(string validateString)
        { return default(bool); }

        //校验MAC
        private bool ValidateMAC(string validateString)
        { return default(bool); }

        //校验端口号
        private bool ValidatePortNo(string validateString)
        { return default(bool); }

        /// <summary>
        /// Receives the device's reply to a save request; sets success flags that the waiting code
        /// reads after saveDone is signalled.
        /// </summary>
        private void ScanNetWorkDev_NetDeviceSaveParaCallBackEvents(byte[] buffer)
        { }
    }
}
