using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>A found device and its link.</summary>
    public class DevRelatedInfo
    {
        public uint ModelID;
        public string DeviceName;
        public ProductInfo Prod = new ProductInfo();
        public string IP;
        public int Port;
        public string Guid;
        public DevMess Mess;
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
    public class DevLinkGroup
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
