using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DevOperate
{
    /// <summary>Where a device's model data is kept.</summary>
    public enum DataSetType { UserMem }

    /// <summary>The link mode a device works in.</summary>
    public enum eMode { MODE_Dif440, MODE_Dif440AB, MODE_AVB, MODE_LE70 }

    /// <summary>The link modes a found device reports in BaseMode.Mode (0: a plain device).</summary>
    public static class ModeName
    {
        public const byte Dif440 = 1;
        public const byte Dif440AB = 2;
        public const byte Avb = 3;
    }

    /// <summary>BaseMode.UseMode of a device used through an extension unit.</summary>
    public static class DevUseMode
    {
        public const byte Ext = 1;
    }

    /// <summary>The connection of a device: its address, whether through an extension unit, and the unit.</summary>
    public class ConnCollect
    {
        public string Address;
        public bool Ext;
        public uint? Unit;
    }

    public static class ConnHelper
    {
        public static ConnCollect BuidensNew(string address, bool ext, uint? unit)
        {
            return new ConnCollect { Address = address, Ext = ext, Unit = unit };
        }
    }

    /// <summary>A product a link offers: its id and where its data is kept.</summary>
    public class DevDataSet
    {
        public uint DevId;
        public DataSetType DataType;
    }

    /// <summary>The products of a link family (from the device list rows).</summary>
    public class DevLinkSet
    {
        private readonly string family;

        public DevLinkSet(string family)
        {
            this.family = family;
        }

        public List<DevDataSet> GetDataSet()
        {
            return CSysMess.DevListDt.Where(d => family == null || (d.devname ?? "").StartsWith(family))
                .Select(d => new DevDataSet { DevId = d.proId, DataType = DataSetType.UserMem }).ToList();
        }
    }

    /// <summary>A product that can be added as a new device (NewDev: its key), and the link version of a device.</summary>
    public class DevLinkInfo
    {
        public string NewDev;
        public int TupVersion;
        public Content.DevLink.BasicUtility.DevLinkNuber DevLink;
    }

    /// <summary>The link families and the products a new device can be made of.</summary>
    public static class DevLink
    {
        public static readonly DevLinkSet Dif440 = new DevLinkSet("DIF440");
        public static readonly DevLinkSet Dif440AB = new DevLinkSet("DIF440AB");
        public static readonly DevLinkSet Dif430lb = new DevLinkSet("DIF430");

        /// <summary>One entry per product of the device list.</summary>
        public static List<DevLinkInfo> DevLinks
        {
            get { return CSysMess.DevListDt.Select(d => new DevLinkInfo { NewDev = d.devname }).ToList(); }
        }

        /// <summary>
        /// The link of a registered device: version 0 (all products), its channels (the GAIN rows of its product)
        /// on one device; null for an unknown key.
        /// </summary>
        public static DevLinkInfo GetDevLink(string guid)
        {
            if (guid == null || !CSysMess.GuidAndDevRel.TryGetValue(guid, out DevRelatedInfo rel))
                return null;
            CSysMess.ModuleDt.TryGetValue(rel.ModelID, out List<ModIndex> rows);
            int channels = rows == null ? 0 : rows.Count(r => r.module == "GAIN");
            return new DevLinkInfo { TupVersion = 0, DevLink = new Content.DevLink.BasicUtility.DevLinkNuber { CN = channels, DN = 1 } };
        }
    }

    public static class DevLinkAll
    {
        public static DevLinkSet GetDevLink(int version)
        {
            return new DevLinkSet(null);
        }
    }

    /// <summary>A device's model data, and adding an offline device of a product.</summary>
    public class DataManager
    {
        public DevMess DDM = new DevMess();
        private readonly uint proid;

        public DataManager(uint proid)
        {
            this.proid = proid;
        }

        /// <summary>Registers the device key as an offline device of the product, its model built from the product's rows.</summary>
        public DevRelatedInfo ReadDeviceInf(string key)
        {
            DevList row = CSysMess.DevListDt.Find(d => d.proId == proid);
            return DevRelatedInfo.NotFoundSQ.Registration(new BigMac(key, BigMac.EthrType.UDP_CLI), DataReceive.Inst, null, new ProDevInf { DevName = row?.devname, ProductId = proid }, null, null);
        }
    }

    public static class DataControlFactory
    {
        private static int offline;

        /// <summary>The products a new device can be made of, by name.</summary>
        public static Dictionary<string, uint> KeyMap
        {
            get { return CSysMess.DevListDt.Where(d => d.devname != null).GroupBy(d => d.devname).ToDictionary(g => g.Key, g => g.First().proId); }
        }

        public static DataManager CreateManager(DataSetType type)
        {
            return new DataManager(0);
        }

        /// <summary>
        /// A manager for a new offline device of product name; key: the device's key (address 0.0.0.0, no session,
        /// a port number of its own).
        /// </summary>
        public static DataManager CreateDataManager(string name, out string key)
        {
            key = "0.0.0.0:" + Interlocked.Increment(ref offline);
            return new DataManager(KeyMap[name]);
        }
    }

    public partial class DevRelatedInfo
    {
        public ConnCollect ConnCollect;
        public eMode Mode;
        public DevMess DataSet;
        public ProDevInf DevInf;
        public byte UseMode;
        public int Version;
        public Content.DevLink.BasicUtility.DevLinkNuber DevLinkNuber;
        public DataSetType DataType;
        /// <summary>The product (ModelID).</summary>
        public uint DevId { get { return ModelID; } set { ModelID = value; } }
    }
}

namespace DevOperate.Content
{
    /// <summary>The names the new-device menu shows: each product's name.</summary>
    public static class BasicConfig
    {
        public static Dictionary<string, string> DevNameExCommon
        {
            get { return DataControlFactory.KeyMap.Keys.ToDictionary(k => k, k => k); }
        }
    }
}

namespace DevOperate.Content.DevLink
{
    public static class BasicUtility
    {
        /// <summary>The channel (CN) and device (DN) counts of a link.</summary>
        public class DevLinkNuber
        {
            public int CN;
            public int DN;
        }
    }
}
