using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Linq;
using System.Net;

namespace DevOperate
{
    /// <summary>A found device's key "ip:port" (its TCP session key), split.</summary>
    public class BigMac
    {
        public enum EthrType { UDP_CLI }

        public string Key;
        public IPAddress Ip;
        /// <summary>The device's IP address as text.</summary>
        public string AddrInf;
        public int Port;
        public EthrType Type;

        public BigMac(string key, EthrType type)
        {
            Key = key;
            Type = type;
            string[] parts = key.Split(':');
            AddrInf = parts[0];
            Ip = IPAddress.Parse(parts[0]);
            Port = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        }
    }

    /// <summary>What a discovery answer tells of a device: its name and product.</summary>
    public class ProDevInf
    {
        public string DevName;
        public uint ProductId;
    }
}

namespace DevOperate.UdpBroadcastLib
{
    /// <summary>The endpoints of the last discovery request.</summary>
    public static class UdpBroadCater
    {
        public static IPEndPoint LocalEp;
        public static IPEndPoint RemoteEp;
    }

    /// <summary>
    /// Discovery: sends the search request (55 AA 0F) through ScanNetWorkDev to the App.config address `IP`,
    /// port `UDPServerPort`, asks the device that answers for its information (55 AA 01), and calls back once per
    /// answer with the device's key "ip:port", base mode and product.
    /// </summary>
    public class BroadCaster
    {
        public static BroadCaster Inst { get; } = new BroadCaster();

        public delegate void BroadcastCallback(uint err, string key, BaseMode bm, ProDevInf inf);

        public bool IsSending;
        /// <summary>Local port the request goes out from (0 = any).</summary>
        public int StandbyPort;
        /// <summary>The device's discovery port.</summary>
        public int RemoteRcPort = int.Parse(ConfigurationManager.AppSettings["UDPServerPort"] ?? "34001");
        public string Ip = ConfigurationManager.AppSettings["IP"] ?? "127.0.0.1";
        /// <summary>How long a waiting Broadcast waits for the first answer.</summary>
        public int WaitMs = 3000;

        private readonly ScanNetWorkDev scan = new ScanNetWorkDev();
        private ScanNetWorkDev.NetDeviceEvents pending, pendingInfo;

        /// <param name="url">the local web address (not used by the device search)</param>
        /// <param name="wait">true: return at once; false: wait for the first answer (or WaitMs)</param>
        public void Broadcast(string url, BroadcastCallback callback, bool wait)
        {
            var first = new BlockingCollection<NetDev>();
            ScanNetWorkDev.NetDeviceEvents found = null;
            found = (s, dev) =>
            {
                if (dev.IP == null) return;
                ScanNetWorkDev.GetNetDeviceParaEvents -= found;
                IsSending = false;
                // The answer carries name and TCP port; the product is the one the device reports in its
                // information (55 AA 01: name, product, serial...), asked for next.
                ScanNetWorkDev.NetDeviceEvents info = null;
                info = (s1, about) =>
                {
                    if (about.IP != dev.IP) return;
                    ScanNetWorkDev.FoundNetDeviceEvents -= info;
                    uint proid = about.ProductId;
                    DevList row = CSysMess.DevListDt.Find(d => d.proId == proid);
                    // A device found by unicast: the address it reported, preset 1.
                    BaseMode bm = new BaseMode { LocalAddr = about.LocalAddr, Preset = 1, ProductId = proid };
                    callback(row == null ? 1u : 0u, dev.IP + ":" + dev.Port, bm, new ProDevInf { DevName = row?.devname ?? dev.device_name, ProductId = proid });
                    first.Add(dev);
                };
                ScanNetWorkDev.FoundNetDeviceEvents -= pendingInfo;
                pendingInfo = info;
                ScanNetWorkDev.FoundNetDeviceEvents += info;
                scan.ScanStart(new byte[] { 0x55, 0xAA, 0x01 }, dev.IP, RemoteRcPort);
            };
            // A new request replaces one still waiting for its answer.
            ScanNetWorkDev.GetNetDeviceParaEvents -= pending;
            pending = found;
            ScanNetWorkDev.GetNetDeviceParaEvents += found;
            IsSending = true;
            UdpBroadCater.LocalEp = new IPEndPoint(IPAddress.Any, StandbyPort);
            UdpBroadCater.RemoteEp = new IPEndPoint(IPAddress.Parse(Ip), RemoteRcPort);
            scan.LocalPort = StandbyPort;
            scan.ScanStart(new byte[] { 0x55, 0xAA, 0x0F }, Ip, RemoteRcPort);
            if (!wait && !first.TryTake(out _, WaitMs))
            {
                ScanNetWorkDev.GetNetDeviceParaEvents -= found;
                IsSending = false;
            }
        }
    }
}
