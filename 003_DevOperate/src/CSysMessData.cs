using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace DevOperate
{
    /// <summary>The product data file (ProductData.json): device list, module index rows, parameter rows and the rules per interface.</summary>
    public class ProductData
    {
        public List<DevList> DevList = new List<DevList>();
        public List<ModIndex> ModIndex = new List<ModIndex>();
        public List<Param> Param = new List<Param>();
        /// <summary>Module name to the Pro* block type that holds its parameters.</summary>
        public Dictionary<string, string> Blocks = new Dictionary<string, string>();
        public List<DevInterfaceInfo> Interface = new List<DevInterfaceInfo>();
        public List<Addr_V0> HostAddress = new List<Addr_V0>();
    }

    public partial class CSysMess
    {
        public static ProductData ProductData { get; private set; } = new ProductData();

        public static string ProductDataPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProductData.json"); }
        }

        /// <summary>Loads the product data file into the tables the device model is built from.</summary>
        public static void LoadProductData(string path = null)
        {
            ProductData data = JsonConvert.DeserializeObject<ProductData>(File.ReadAllText(path ?? ProductDataPath));
            ProductData = data;
            DevListDt = data.DevList;
            ModuleDt = data.ModIndex.GroupBy(r => r.proid).ToDictionary(g => g.Key, g => g.OrderBy(r => r.xh).ToList());
            ModuleNameDt = ModuleDt.ToDictionary(p => p.Key, p => p.Value.ToDictionary(r => (uint)r.mdindex, r => r.module));
            ModuleChannelDt = ModuleDt.ToDictionary(p => p.Key, p => p.Value.ToDictionary(r => (uint)r.mdindex, r => r.channel));
            ParamsDefMap = data.Param.GroupBy(p => (uint)p.proid).ToDictionary(g => g.Key, g => g.ToList());
            ProInterface = data.DevList.ToDictionary(d => d.proId, d => d.devinterface);
            AddrForGUID = new ArrayList();
        }

        /// <summary>The preset packet format in use; IsStereo chooses V0 on its first call.</summary>
        public static FormatPresetPacketFun FormatPresetPacketFun { get; set; }

        /// <summary>The same object as CurMess.</summary>
        public static DevMess CurDM
        {
            get { return CurMess; }
            set { CurMess = value; }
        }

        /// <summary>The same object as CurMess.</summary>
        public static DevMess CurDm
        {
            get { return CurMess; }
            set { CurMess = value; }
        }

        /// <summary>The same object as CurDevRel.</summary>
        public static DevRelatedInfo CurDevRelated
        {
            get { return CurDevRel; }
            set { CurDevRel = value; }
        }

        /// <summary>
        /// A block of the device guid was sent or received: DevMess.Mess / MessType and DevRelatedInfo.ChannelIndex tell which,
        /// and CurDMChanged tells the pages.
        /// </summary>
        public static void DMChanged(string guid, ushort mdindex, MessageObjs.DevMessType type)
        {
            DevMess dm = GetMessForGUID(guid);
            if (dm == null || !dm.Blocks.TryGetValue(mdindex, out object block)) return;
            GuidAndDevRel.TryGetValue(guid, out DevRelatedInfo rel);
            if (rel != null && ModuleDt.TryGetValue((uint)dm.ModelNo, out List<ModIndex> rows))
            {
                ModIndex row = rows.Find(r => r.mdindex == mdindex);
                rel.ChannelIndex = rows.Where(r => r.module == row.module).Select(r => r.channel).Distinct().ToList().IndexOf(row.channel);
                rel.DMAdr = row.module;
            }
            dm.Mess = block;
            dm.Code = (Command)((uint)CFunIndex.PL_FUN_AM_SET << 16 | mdindex);
            dm.MessType = type;
            dm.Operate = APDefine.DEVOPType.MESS_DM;
            CurDMChanged?.Invoke(guid, rel, dm);
        }

        /// <summary>A device with a matrix mixer module.</summary>
        public static bool IsMatrixMixer
        {
            get { return CurMess.Blocks.Values.Any(b => b is ProMixer); }
        }

        /// <summary>The host address table (Addr_V0 rows) of the product data.</summary>
        public static ArrayList GetHostAddress(string ip)
        {
            return new ArrayList(ProductData.HostAddress);
        }

        public static DevInterfaceInfo GetDevInterface(uint modelID)
        {
            return ProInterface.TryGetValue(modelID, out DevInterface itfc) ? ProductData.Interface.Find(i => i.Name == itfc) : null;
        }
    }
}
