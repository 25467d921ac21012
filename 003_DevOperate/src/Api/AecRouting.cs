using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// The AEC / gated automix routing (AECControl): a local input, remote input or output is connected to the AEC when
    /// its AEC block (module AEC: channel INn, RINn or OUTn) is not bypassed.
    /// </summary>
    public partial class CSysMess
    {
        private static readonly Dictionary<string, AbstractDevice> devices = new Dictionary<string, AbstractDevice>();

        /// <summary>The devices and the device each one is mapped onto: its master, else itself.</summary>
        public static Topology CurTopo
        {
            get { return new Topology { DevMaps = GuidAndDevRel.ToDictionary(d => d.Key, d => d.Value.Relateor ?? d.Value.Mess) }; }
        }

        /// <summary>The cached values of a device (tempValue), made on first use.</summary>
        public static AbstractDevice GetDevByGuid(string guid)
        {
            lock (devices)
            {
                if (!devices.TryGetValue(guid, out AbstractDevice dev)) devices[guid] = dev = new AbstractDevice();
                return dev;
            }
        }

        public static void SaveValueToMem(DevMess dm, string key, int value)
        {
            GetDevByGuid(dm.Guid).tempValue[key] = value;
        }

        /// <summary>The current device sends its own settings: it is not mapped onto a master.</summary>
        public static bool CurDeviceIsMaster()
        {
            return CurDevRel != null && CurDevRel.Relateor == null;
        }

        /// <summary>Connects (or cuts) channel id ("0".."15") of a channel type to the AEC of the device, sent to it.</summary>
        public static bool DevMapConnect(DevMess dm, string serial, string chanType, string id, bool connect)
        {
            if (dm == null || !int.TryParse(id, out int n)) return false;
            string prefix = chanType == DataDefine.LocalDataki0 ? "IN" : chanType == DataDefine.RmtDataki0 ? "RIN" : chanType.StartsWith(DataDefine.AudioOutput) ? "OUT" : null;
            ModIndex row = prefix == null ? null : DevCmd.Row(dm, DataDefine.AEC, prefix + (n + 1));
            return row != null && row.channel.StartsWith(prefix) && DevCmd.SetValue(dm, DataDefine.AEC, row.channel, "Bypass", connect ? 0 : 1);
        }

        /// <summary>The channels connected to the AEC of a device, as AECControl lights them ("LocalIn0", "RemoteIn0", "Out0").</summary>
        public static List<DevChanInfo> AecConnections(DevMess dm)
        {
            var list = new List<DevChanInfo>();
            if (dm == null || !ModuleDt.TryGetValue((uint)dm.ModelNo, out List<ModIndex> rows)) return list;
            foreach (ModIndex row in rows.Where(r => r.module == DataDefine.AEC))
            {
                if (!(dm.Blocks.TryGetValue(row.mdindex, out object b) && b is ProBypass bp && bp.Bypass == 0)) continue;
                string digits = new string(row.channel.Where(char.IsDigit).ToArray());
                int n = int.Parse(digits) - 1;
                string letters = row.channel.Substring(0, row.channel.Length - digits.Length);
                if (letters == "IN") list.Add(new DevChanInfo { DevGuid = dm.Guid, ChanType = DataDefine.LocalDataki0, ChanGuid = "LocalIn" + n });
                else if (letters == "RIN") list.Add(new DevChanInfo { DevGuid = dm.Guid, ChanType = DataDefine.RmtDataki0, ChanGuid = "RemoteIn" + n });
                else if (letters == "OUT") list.Add(new DevChanInfo { DevGuid = dm.Guid, ChanType = DataDefine.AudioOutput + 0, ChanGuid = "Out" + n });
            }
            return list;
        }
    }

    public class Topology
    {
        public Dictionary<string, DevMess> DevMaps;
    }

    /// <summary>A device's values the AEC panel keeps between refreshes (the automix switch under LocalData and RmtData).</summary>
    public class AbstractDevice
    {
        public Dictionary<string, int> tempValue = new Dictionary<string, int> { { DataDefine.LocalData, 0 }, { DataDefine.RmtData, 0 } };
    }

    /// <summary>A channel of a device connected to its AEC.</summary>
    public class DevChanInfo
    {
        public string DevGuid;
        public string ChanType;
        public string ChanGuid;
    }

    /// <summary>
    /// A command of the AEC panel: the automix switch (Data[0] 1 on, 0 off) of the device Source_DevMess. The addressing
    /// fields (FirstKi, FirstKo, TouchKi, TouchKo, MsgType, ModuleID) name the automix of the outputs.
    /// </summary>
    public class CommData
    {
        public int FirstKi, FirstKo, TouchKi, TouchKo, MsgType, ModuleID, Value;
        public byte[] Data;
        public DevMess Source_DevMess = CSysMess.CurMess;
    }

    public static class SocketMessageManager
    {
        /// <summary>Sends the command to its device: the automix switch sets the Enable of the device's AUTOMIXOUT block.</summary>
        public static bool SendMessage(CommData cd)
        {
            return cd.Source_DevMess != null && cd.Data != null && cd.Data.Length == 1
                && DevCmd.SetValue(cd.Source_DevMess, "AUTOMIXOUT", "ALL", "Enable", cd.Data[0]);
        }
    }
}
