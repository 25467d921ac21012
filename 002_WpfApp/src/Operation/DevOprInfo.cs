using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using Newtonsoft.Json.Linq;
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

        /// <summary>The kinds of channel rows: inputs, outputs, the system (state) rows.</summary>
        public List<DefIdx> Defidx { get; } = new List<DefIdx> { new DefIdx { Type = 1, Name = "IN" }, new DefIdx { Type = 2, Name = "OUT" }, new DefIdx { Type = 3, Name = "SYS" } };

        /// <summary>Where a channel number stands in a block of the key: its first byte.</summary>
        public int GetSegAddr(string key)
        {
            return 0;
        }

        public static class DeviceService
        {
            /// <summary>
            /// Copies channel oriChn of the device to each of dstChns (json of DevDataOpr.SysnChannel: names, or numbers of
            /// channels of kind chnType) and sends them; the count of blocks copied.
            /// </summary>
            public static string DevOprSyncChannel(string guid, uint proid, int count, string json, byte address)
            {
                DevMess dm = CSysMess.GuidAndDevRel[guid].Mess;
                JObject o = JObject.Parse(json);
                string kind = (string)o["chnType"];
                List<string> chans = ProjectFile.Channels(dm, kind);
                if (chans.Count == 0) chans = ProjectFile.Channels(dm, Encoding.Default.GetString(Convert.FromBase64String(kind)));  // bytes of the kind
                Func<JToken, string> name = t => t.Type == JTokenType.String ? (string)t : chans.ElementAtOrDefault((int)t);
                List<DevPreset> copied = ProjectFile.Presets(dm, name(o["oriChn"]));
                int n = 0;
                // channel numbers as bytes come as one base64 string
                IEnumerable<JToken> dsts = o["dstChns"].Type == JTokenType.String ? Convert.FromBase64String((string)o["dstChns"]).Select(b => (JToken)(int)b) : o["dstChns"];
                foreach (var dst in dsts)
                    if (name(dst) != null) n += ProjectFile.Paste(dm, name(dst), copied);
                return n.ToString();
            }

            /// <summary>The values of a preset row of the channels as json.</summary>
            public static string DevGetPresetJson(uint proid, string[] chns, Param[] row)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(new { proid, chns, values = row.Select(p => p.FromProperty.Value) });
            }

            /// <summary>
            /// Writes the product's default blocks to the device guid (a fresh model of the product holds them) and
            /// takes that model as the device's; returns the preset's description json.
            /// </summary>
            public static string DevOprAddDefaultPreset(string guid, uint proid, string ver, int count, string json, byte address)
            {
                DevRelatedInfo rel = CSysMess.GuidAndDevRel[guid];
                DevMess fresh = CSysMess.GuidAndMess[guid] = DevHelper.InlitDevMess(CSysMess.ModuleDt[proid], rel, CSysMess.ProInterface[proid]);
                foreach (var block in fresh.Blocks)
                    DevCmd.SendBlock(fresh, block.Key, block.Value);
                return json;
            }
        }
    }

    public class DefIdx
    {
        public int Type;
        public string Name;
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
