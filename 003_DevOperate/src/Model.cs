using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>A found device and its link.</summary>
    public partial class DevRelatedInfo
    {
        /// <summary>What a page is told instead of a device: the current device changed (PathChanged), a message of it (DevMess).</summary>
        public static readonly DevRelatedInfo PathChanged = new DevRelatedInfo(), DevMess = new DevRelatedInfo();
        public uint ModelID;
        public string DeviceName;
        public ProductInfo Prod = new ProductInfo();
        public string IP;
        public int Port;
        public string Guid;
        public DevMess Mess;
        /// <summary>The key "ip:port" split (discovery).</summary>
        public BigMac BigMac;
        /// <summary>Address, preset and product the device reported (discovery).</summary>
        public BaseMode proMode = new BaseMode();
        /// <summary>Preset (project) number the device works with.</summary>
        public byte PProject;
        public string statu;
        public int rel;
        public int blk;
        public bool IsRefreshed;
        /// <summary>The home page follows this device's changes: its channel blocks and its overview.</summary>
        public bool RefreshChannel = true;
        public bool RefreshHomePage = true;
        /// <summary>Position of the channel of the block last changed among the rows of its module (CSysMess.DMChanged).</summary>
        public int ChannelIndex;
        public string DeviceGroup;
        public string FactoryName;
        /// <summary>The master this device is mapped onto (null: it sends its own settings; no device here is cascaded).</summary>
        public DevMess Relateor;
        /// <summary>The device's serial: its session key.</summary>
        public string DevSerialNO { get { return Guid; } }
        /// <summary>The channels connected to the device's AEC (AECControl).</summary>
        public List<DevChanInfo> ChanInfo { get { return CSysMess.AecConnections(Mess); } }

        // Other names the screens use for the same members.
        public string DevGuid { get { return Guid; } set { Guid = value; } }
        public string key { get { return Guid; } }
        public string name { get { return DeviceName; } set { DeviceName = value; } }
        public string Name { get { return DeviceName; } set { DeviceName = value; } }
        public DevMess devMess { get { return Mess; } set { Mess = value; } }
        public DevMess CurMess { get { return Mess; } }
        /// <summary>The device type of its product (DevList.devtype); 0 for a product the list lacks.</summary>
        public int ProductType { get { DevList d = CSysMess.DevListDt.Find(x => x.proId == ModelID); return d == null ? 0 : d.devtype; } }
        /// <summary>The device as DevUdp addresses it: its session key.</summary>
        public string PDevice { get { return Guid; } }
        /// <summary>The product's name and the device's cascade (link) address.</summary>
        public string ModelName { get { return CSysMess.DevListDt?.Find(d => d.proId == ModelID)?.devname; } }
        public byte LinkID { get { return proMode.LocalAddr; } }
        /// <summary>The amplifier input page's commands to this device.</summary>
        public DataCtrl dataCtrl { get { return new DataCtrl { Key = Guid }; } }

        /// <summary>Sends a command to this device.</summary>
        public bool SendCmd(DataFrame cmd, DevMess dm)
        {
            return DevCmd.Send(Guid, cmd);
        }

        /// <summary>Registration of a device that a discovery found.</summary>

        public static class NotFoundSQ
        {
            /// <summary>
            /// The found device, keyed by its "ip:port", with a device model built from its product's module rows,
            /// entered in CSysMess (GuidAndDevRel, GuidAndMess). A device found again with the same product keeps its
            /// one DevRelatedInfo and model (what was read into it).
            /// </summary>
            public static DevRelatedInfo Registration(BigMac bigMac, DataReceive receive, object owner, ProDevInf inf, System.Net.IPEndPoint localep, System.Net.IPEndPoint remoteep)
            {
                if (CSysMess.GuidAndDevRel.TryGetValue(bigMac.Key, out DevRelatedInfo known) && known.ModelID == inf.ProductId)
                    return known;
                DevRelatedInfo rel = new DevRelatedInfo
                {
                    Guid = bigMac.Key, BigMac = bigMac, IP = bigMac.AddrInf, Port = bigMac.Port,
                    ModelID = inf.ProductId, DeviceName = inf.DevName,
                    proMode = new BaseMode { LocalAddr = 1, Preset = 1, ProductId = inf.ProductId }
                };
                if (CSysMess.ModuleDt.TryGetValue(inf.ProductId, out List<ModIndex> rows) && CSysMess.ProInterface.TryGetValue(inf.ProductId, out DevInterface itfc))
                    CSysMess.GuidAndMess[rel.Guid] = DevHelper.InlitDevMess(rows, rel, itfc);
                CSysMess.GuidAndDevRel[rel.Guid] = rel;
                CSysMess.AddGuidAndIP(rel.Guid, rel.IP);
                return rel;
            }
        }
    }

    public class ProductInfo
    {
        public string Dev_Name;
        public string Dev_Address;
        public string Fact_Name;
    }

    /// <summary>The saved system settings that CSysMess mirrors.</summary>
    public class SystemSet
    {
        public int EqPresetCount;
        public int PresetLockMax;
        public string CurGUID;
        public string LastCom;
        public int LastComBaud;
        public bool IsConnected;
        public bool IsSaved;
        public bool IsAddNew;
        public bool IsEditAddress;
        public bool IsConnecting;
        public string ReadPath;
        public string Language;
        public bool IsAdmin;
    }

    /// <summary>Devices whose channels are linked.</summary>
    public partial class DevLinkGroup
    {
        public string Guid;
        public string name;
        public List<string> chans = new List<string>();
    }

    public class PresetLockStatu
    {
        public bool IsLocked;
    }

    /// <summary>Database links of the original program; the product data now comes from a data file (CSysMess.LoadProductData).</summary>
    public class DbOleCtrl { }

    public class SqliteCtrl { }

    public class DevCFun
    {
        public uint proid;
        public CFunIndex fun;
    }

    public class ControlTypeAndParam
    {
        public CentralControl ControlType;
        public string ControlVal;
    }

    public enum CentralControl { List, Limit, Level, CheckBox }

    public class ChannelPreset
    {
        public string Name;
        public byte[] Data = new byte[0];
    }

    public class FIRParam
    {
        public int channlIndex;
        public string FirFileName;
        public List<float> FirValue = new List<float>();
    }

    /// <summary>A preset packet format; V0 pairs the B and D ports with their A and C ports.</summary>
    public class FormatPresetPacketFun
    {
        public string Name;
    }

    public static class SubUpper
    {
        public static List<FormatPresetPacketFun> FormatPresetPacketFunList = new List<FormatPresetPacketFun>
        {
            new FormatPresetPacketFun { Name = "FormatPresetPacketFun_V0" },
            new FormatPresetPacketFun { Name = "FormatPresetPacketFun_V1" }
        };
    }

    /// <summary>A row of the host address table: a channel and whether it is bridged with its pair.</summary>
    public class Addr_V0
    {
        public string Match;
        public bool ChelPair;
    }

    /// <summary>Channel and bridge rules of one device interface (row "Interface" of the product data).</summary>
    public class DevInterfaceInfo
    {
        public DevInterface Name;
        public char BridgePortMarkA;
        public char BridgePortMarkB;
        public int ReleaseA2PortFlag;
        public int ReleaseB2PortFlag;
        public int WorkVersion;
        public int BridgeIndexWhenStereo;
        public int BridgeIndexNotStereo;

        /// <summary>Splits a channel such as "CH1A" into its prefix "CH1" and number 1.</summary>
        public bool ChannelDecode(string channel, out string prefix, out uint num)
        {
            prefix = channel.TrimEnd(BridgePortMarkA, (char)(BridgePortMarkA + 1), BridgePortMarkB, (char)(BridgePortMarkB + 1));
            num = 0;
            return prefix.StartsWith("CH") && prefix != channel && uint.TryParse(prefix.Substring(2), out num);
        }
    }
}
