using System.Text;
using DevOperate.UdpBroadcastLib;

namespace DevOperate
{
    public partial class DevRelatedInfo
    {
        /// <summary>The device has an open session (its network settings can be asked).</summary>
        public static bool GetIsOpened(DevRelatedInfo rel)
        {
            return rel != null && TcpOpr.ditTcpObj.TryGetValue(rel.Guid, out AsyncTcpSession session) && session.IsConnected;
        }
    }

    public partial class NetDev
    {
        public delegate void NetDeviceSaveParaCallBack(byte[] buffer);
        /// <summary>Raised when the device has answered ParseNetDeviceAllInfo; buffer is the name it reported.</summary>
        public event NetDeviceSaveParaCallBack NetDeviceSaveParaCallBackEvents;
        private static ScanNetWorkDev scan;

        /// <summary>
        /// Asks the device at IP for what it reports of itself (the discovery request 55 AA 0F, sent to the
        /// discovery port of BroadCaster), takes its name and TCP port, then raises NetDeviceSaveParaCallBackEvents.
        /// No function code carries IP mode, mask, gateway or MAC, so those are not read.
        /// </summary>
        public void ParseNetDeviceAllInfo()
        {
            string ip = IpAddress ?? IP;
            ScanNetWorkDev.NetDeviceEvents found = null;
            found = (s, dev) =>
            {
                if (dev.IP != ip) return;
                ScanNetWorkDev.GetNetDeviceParaEvents -= found;
                device_name = dev.device_name;
                Port = dev.Port;
                NetDeviceSaveParaCallBackEvents?.Invoke(Encoding.UTF8.GetBytes(dev.device_name));
            };
            ScanNetWorkDev.GetNetDeviceParaEvents += found;
            scan = scan ?? new ScanNetWorkDev();
            scan.ScanStart(new byte[] { 0x55, 0xAA, 0x0F }, ip, BroadCaster.Inst.RemoteRcPort);
        }
    }
}
