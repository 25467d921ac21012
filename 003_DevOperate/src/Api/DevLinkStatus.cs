using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DevOperate
{
    // The link model of the device list (DeviceItem): a device's master gain (G steps, 20 = 0 dB, on every output GAIN
    // block) and mute (GS, the outputs' Mute), its link while a session is open, its lock state.

    public class NotifyValue<T>
    {
        public T Value { get; set; }
        public void SetWithoutNotify(T value) { Value = value; }
    }

    public class DevLinkParam
    {
        /// <summary>The device locks the parameter against changes from the panel.</summary>
        public bool IsProLock;
    }

    public class DevGain : DevLinkParam
    {
        public string Gid;
        public NotifyValue<int> G = new NotifyValue<int> { Value = 20 };
        public NotifyValue<bool> GS = new NotifyValue<bool>();
        /// <summary>The gain is for every device of the task.</summary>
        public bool IsAll;

        public DevGain(string gid) { Gid = gid; }
        public DevGainOption ToOption() { return new DevGainOption { G = { Value = G.Value }, GS = { Value = GS.Value } }; }
        public DevGain Clone() { return new DevGain(Gid) { G = { Value = G.Value }, GS = { Value = GS.Value }, IsAll = IsAll }; }
        public static explicit operator ProGain(DevGain g) { return new ProGain { G = g.G.Value, GS = g.GS.Value }; }
    }

    public class DevMuteGroup : DevLinkParam { }
    public class DevGainDly : DevLinkParam { }
    public class DevSwitch : DevLinkParam { }
    public class DevICGain : DevLinkParam { }
    public class DevWAH : DevLinkParam { }

    public class DevGainOption
    {
        public int Id;
        public NotifyValue<int> G = new NotifyValue<int> { Value = 20 };
        public NotifyValue<bool> GS = new NotifyValue<bool>();
        /// <summary>This option with the values of gain.</summary>
        public DevGainOption UpdateValue(DevGain gain) { return new DevGainOption { Id = Id, G = { Value = gain.G.Value }, GS = { Value = gain.GS.Value } }; }
    }

    public class DevOption<T> where T : new()
    {
        public T Data = new T();
    }

    /// <summary>What was last set on a device (an option such as DevOption&lt;DevGainOption&gt;).</summary>
    public class DevData
    {
        public object Option;
        public T AsDevData<T>() where T : class { return Option as T; }
    }

    /// <summary>The product of a device, and its logo where a device file gives one.</summary>
    public class DevProductInfo
    {
        public string ProductName;
        public DevLogo DevLogo;
    }

    public class DevLogo
    {
        public LogoSize Size;
        public int Type;
        public string FileName;
        public byte[] FileStream;
    }

    public class LogoSize { public double Width, Height; }

    public class NetDevs
    {
        public DevProductInfo DevInfo;
    }

    public partial class NetDev
    {
        [JsonIgnore] public NetDevs Devs;
        /// <summary>A device at this address has an open session.</summary>
        [JsonIgnore] public bool IsOnline { get { return CSysMess.GuidAndDevRel.Values.Any(r => r.IP == (IpAddress ?? IP) && TcpOpr.ditTcpObj.ContainsKey(r.Guid)); } }

        /// <summary>Asks each device at this address for its lock state (DataReceive_DeviceLockGetStatus answers).</summary>
        public void LockCheckTimerStart()
        {
            foreach (DevRelatedInfo r in CSysMess.GuidAndDevRel.Values.Where(r => r.IP == (IpAddress ?? IP)))
                DevCmd.Send(r.Guid, CFunIndex.PL_FUN_DEVICE_LOCK_STATE_GET, 0);
        }
    }

    public partial class ProGain
    {
        /// <summary>The gain in master-gain steps (20 = 0 dB) and the mute as a switch.</summary>
        public int G { get { return (int)Gain + 20; } set { Gain = value - 20; } }
        public bool GS { get { return Mute != 0; } set { Mute = (byte)(value ? 1 : 0); } }
    }

    /// <summary>A device's link while its session is open.</summary>
    public class LinkStatus
    {
        private readonly DevRelatedInfo rel;
        public LinkStatus(DevRelatedInfo rel) { this.rel = rel; }
        public string IPAddr { get { return rel.IP; } }
        public string ConnectionStatus { get { return rel.IP + ":" + rel.Port; } }
        public DevGain TempGain;
        /// <summary>The parameter the link last changed (null: none).</summary>
        public DevLinkParam Param;
        /// <summary>Devices of other kinds (cameras, DAUs) with their own web pages: none here.</summary>
        public bool IsCameraSet, IsCameraUpgBios, IsFIFALL5320, IsFIFALL5320_DAU, IsSecondDau;
        public void SendLockedRequest() { DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_DEVICE_LOCK_STATE_GET, 0); }
    }

    public enum LockParamType { Gain, Mute, Delay, Buzz }

    public partial class DevRelatedInfo
    {
        public DevGain TempGain { get { return _tempGain ?? (_tempGain = new DevGain(Guid)); } }
        private DevGain _tempGain;
        private LinkStatus _link;
        /// <summary>The link while a session to the device is open, else null.</summary>
        public LinkStatus LinkStatus { get { return Guid != null && TcpOpr.ditTcpObj.ContainsKey(Guid) ? _link ?? (_link = new LinkStatus(this)) : null; } }
        public GainSet SetGain { get; } = new GainSet();
        public string GID { get { return Guid; } }
        public string IPAddr { get { return IP; } }
        /// <summary>The device is linked: its session is open.</summary>
        public bool IsRelateDev { get { return Guid != null && TcpOpr.ditTcpObj.ContainsKey(Guid); } }
        /// <summary>The product of the device (its name in the device list).</summary>
        public DevProductInfo DevInfo { get { return new DevProductInfo { ProductName = CSysMess.DevListDt.Find(d => d.proId == ModelID)?.devname ?? DeviceName }; } }

        /// <summary>Sets the output gain blocks of the device at ip to the master gain and sends them.</summary>
        public static void PostGain(string ip, DevGain gain)
        {
            foreach (DevRelatedInfo rel in CSysMess.GuidAndDevRel.Values.Where(r => r.IP == ip && r.Mess != null))
            {
                rel.OutGains(b => b.G = gain.G.Value);
                rel.SetGain.CurrData = new DevData { Option = new DevOption<DevGainOption> { Data = gain.ToOption() } };
                rel.SetGain.IsChanged = false;
            }
        }

        /// <summary>Mutes (gs) or unmutes the outputs of this device (its master mute).</summary>
        public void ActiveNetDevMuteState(string ip, int g, bool gs)
        {
            if (Mess != null)
                OutGains(b => b.GS = gs);
        }

        /// <summary>Takes gain as the master gain and mute; sends both when upload.</summary>
        public void SetAndUploadGain(string gid, ProGain gain, bool upload)
        {
            TempGain.G.Value = gain.G;
            TempGain.GS.Value = gain.GS;
            SetGain.IsChanged = !upload;
            if (!upload) return;
            PostGain(IP, TempGain);
            ActiveNetDevMuteState(IP, gain.G, gain.GS);
        }

        /// <summary>Changes and sends every output GAIN block of the device.</summary>
        internal void OutGains(System.Action<ProGain> change)
        {
            if (!CSysMess.ModuleDt.TryGetValue(ModelID, out List<ModIndex> rows)) return;
            foreach (ModIndex r in rows.Where(r => r.module == "GAIN" && r.channel.StartsWith("OUT")))
                if (Mess.Blocks.TryGetValue(r.mdindex, out object b) && b is ProGain pg)
                {
                    change(pg);
                    DevCmd.SendBlock(Mess, r.mdindex, pg);
                }
        }
    }

    /// <summary>Device-side actions of the device list: mute, re-send the gain, the locks the devices report.</summary>
    public static class DevControl
    {
        private static readonly ConcurrentDictionary<string, bool> proLocks = new ConcurrentDictionary<string, bool>();

        public static void ActiveNetDevMuteState(string ip, int g, bool gs)
        {
            foreach (DevRelatedInfo rel in CSysMess.GuidAndDevRel.Values.Where(r => r.IP == ip && r.Mess != null))
                rel.OutGains(b => b.GS = gs);
        }

        /// <summary>Sends the gain last set on the device again.</summary>
        public static void SetGain(string gid)
        {
            if (CSysMess.GuidAndDevRel.TryGetValue(gid, out DevRelatedInfo rel))
                DevRelatedInfo.PostGain(rel.IP, rel.TempGain);
        }

        public static bool ExistProLock(string ip) { return proLocks.Any(kv => kv.Key.StartsWith(ip + "/") && kv.Value); }
        public static bool GetProEQLock(string ip, LockParamType type) { return proLocks.TryGetValue(ip + "/" + type, out bool v) && v; }
        public static void UpdateProLock(string ip, LockParamType type, bool locked) { proLocks[ip + "/" + type] = locked; }
        /// <summary>Forgets the locks reported for the device at ip (they are asked again).</summary>
        public static void RemoveRequest(string ip)
        {
            foreach (string k in proLocks.Keys.Where(k => k.StartsWith(ip + "/")).ToList()) proLocks.TryRemove(k, out _);
        }
    }
}
