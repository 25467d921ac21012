using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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
        /// discovery port of BroadCaster), takes its name and TCP port and its network settings (ReadNetPara),
        /// then raises NetDeviceSaveParaCallBackEvents.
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
                ReadNetPara();
                NetDeviceSaveParaCallBackEvents?.Invoke(Encoding.UTF8.GetBytes(dev.device_name));
            };
            ScanNetWorkDev.GetNetDeviceParaEvents += found;
            scan = scan ?? new ScanNetWorkDev();
            scan.ScanStart(new byte[] { 0x55, 0xAA, 0x0F }, ip, BroadCaster.Inst.RemoteRcPort);
        }

        /// <summary>The network settings the device reported (ReadNetPara): DHCP on, address, subnet mask, gateway, MAC.</summary>
        public bool Dhcp;
        public string NetIP, Mask, Gateway, Mac;

        /// <summary>
        /// A net module command to the device's discovery port: 55 AA cmd [data] (Net_Module_cmd). The device answers
        /// 55 AA (cmd + 0x80) [data] (Net_Module_ack), or 55 AA (0xC0 + cmd) when it refuses (Net_Module_nak);
        /// null: no answer within a second.
        /// </summary>
        public byte[] NetModuleCmd(Net_Module_cmd cmd, byte[] data = null)
        {
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                udp.Client.ReceiveTimeout = 1000;
                byte[] req = new byte[] { 0x55, 0xAA, (byte)cmd }.Concat(data ?? new byte[0]).ToArray();
                IPEndPoint ep = new IPEndPoint(IPAddress.Parse(IpAddress ?? IP), BroadCaster.Inst.RemoteRcPort);
                udp.Send(req, req.Length, ep);
                try
                {
                    while (true)
                    {
                        byte[] got = udp.Receive(ref ep);
                        if (got.Length >= 3 && got[0] == 0x55 && got[1] == 0xAA && (got[2] == ((byte)cmd | 0x80) || got[2] == (0xC0 | (byte)cmd))) return got;
                    }
                }
                catch (SocketException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Saves the network settings (SET, data: mode u8 (1 DHCP), IP, mask, gateway 4 bytes each, MAC 6 bytes); the answer goes
        /// to NetDeviceSaveParaCallBackEvents. True when the device acknowledges.
        /// </summary>
        public bool SaveNetPara(bool dhcp, string ip, string mask, string gw, string mac)
        {
            byte[] data = new[] { (byte)(dhcp ? 1 : 0) }.Concat(IPAddress.Parse(ip).GetAddressBytes()).Concat(IPAddress.Parse(mask).GetAddressBytes())
                .Concat(IPAddress.Parse(gw).GetAddressBytes()).Concat(mac.Split('-', ':').Select(h => Convert.ToByte(h, 16))).ToArray();
            byte[] answer = NetModuleCmd(Net_Module_cmd.NET_MODULE_CMD_SET, data);
            NetDeviceSaveParaCallBackEvents?.Invoke(answer);
            return answer != null && answer[2] == (byte)Net_Module_ack.NET_MODULE_ACK_SET;
        }

        /// <summary>Reads the network settings (GET; answered with the SET layout) into Dhcp, NetIP, Mask, Gateway and Mac.</summary>
        public bool ReadNetPara()
        {
            byte[] a = NetModuleCmd(Net_Module_cmd.NET_MODULE_CMD_GET);
            if (a == null || a[2] != (byte)Net_Module_ack.NET_MODULE_ACK_GET || a.Length < 22) return false;
            Dhcp = a[3] == 1;
            NetIP = new IPAddress(a.Skip(4).Take(4).ToArray()).ToString();
            Mask = new IPAddress(a.Skip(8).Take(4).ToArray()).ToString();
            Gateway = new IPAddress(a.Skip(12).Take(4).ToArray()).ToString();
            Mac = BitConverter.ToString(a, 16, 6);
            return true;
        }

        /// <summary>Restarts the device (RESET), which then works with the settings saved; the answer goes to NetDeviceSaveParaCallBackEvents.</summary>
        public bool RestartDev()
        {
            byte[] answer = NetModuleCmd(Net_Module_cmd.NET_MODULE_CMD_RESET);
            NetDeviceSaveParaCallBackEvents?.Invoke(answer);
            return answer != null && answer[2] == (byte)Net_Module_ack.NET_MODULE_ACK_RESET;
        }
    }
}
