using System.Collections.Generic;
using DevOperate;

namespace WpfApp.Operation
{
    /// <summary>The device the main window operates on, and the services that write a device's presets.</summary>
    public class DevOprInfo
    {
        /// <summary>The current device as DevUdp addresses it.</summary>
        public string PDevice { get { return CSysMess.CurGUID; } }

        /// <summary>The found network devices (the NetDev table).</summary>
        public List<NetDev> NetDevList { get { return AppDbHelper.DbNet.Table<NetDev>(); } }

        public static class DeviceService
        {
            /// <summary>
            /// Writes the product's default blocks to the device guid (a fresh model of the product holds them) and
            /// takes that model as the device's; returns the preset's description json.
            /// </summary>
            public static string DevOprAddDefaultPreset(string guid, uint proid, string ver, int count, string json, byte address)
            {
                DevRelatedInfo rel = CSysMess.GuidAndDevRel[guid];
                DevRelatedInfo fresh = DevRelatedInfo.NotFoundSQ.Registration(rel.BigMac, DataReceive.Inst, null, new ProDevInf { DevName = rel.DeviceName, ProductId = proid }, null, null);
                foreach (var block in fresh.Mess.Blocks)
                    DevCmd.SendBlock(fresh.Mess, block.Key, block.Value);
                return json;
            }
        }
    }

    /// <summary>Registration of found devices.</summary>
    public class DeviceHelper
    {
        /// <summary>A new GUID for a found device of a product the program knows (has its module rows), else null.</summary>
        public string AddNewDevice(BaseMode bm, uint proid)
        {
            return CSysMess.ModuleDt.ContainsKey(proid) ? System.Guid.NewGuid().ToString() : null;
        }
    }

    /// <summary>The local settings discovery hands on.</summary>
    public class AppConfigMag
    {
        /// <summary>Where the device list goes after a discovery (the monitor).</summary>
        public static MonitorHelper _monitorHelper = new MonitorHelper();

        /// <summary>The local web address (App.config WebServer) the discovery request carries.</summary>
        public string GetConnStr()
        {
            return System.Configuration.ConfigurationManager.AppSettings["WebServer"] ?? "";
        }
    }

    /// <summary>The program's monitor link, when one was set up (none in this program).</summary>
    public static class AppHelp
    {
        public static MonitorHelper _monitorHelper;
    }
}
