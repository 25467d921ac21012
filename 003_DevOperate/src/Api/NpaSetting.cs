using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// The amplifier settings page's reads, NPA text commands as well: "KEY_DB_MAINS_READ" asks for the mains voltage and
    /// current (PL_FUN_MAINS_VOL_GET / PL_FUN_MAINS_CUR_GET, a float each), "KEY_DB_STATE_READ" for the work status, the
    /// power LED and the wiring check (their get codes). The answers stand in Message.CmdMain / CmdStatus and DevMess.States.
    /// </summary>
    public static class NpaSetting
    {
        private static readonly string[] States = { "COM_STANBY_SET", "SET_364", "COM_INIT_SET" };

        /// <summary>Sends the read; null when the text is no read command.</summary>
        public static bool? Read(string text)
        {
            int cut = text.IndexOf("_DB_", StringComparison.Ordinal);
            if (cut <= 0) return null;
            string key = text.Substring(0, cut);
            switch (text.Substring(cut + 4))
            {
                case "MAINS_READ": return DevCmd.Send(key, CFunIndex.PL_FUN_MAINS_VOL_GET, 0) && DevCmd.Send(key, CFunIndex.PL_FUN_MAINS_CUR_GET, 0);
                case "STATE_READ": return States.All(s => NpaText.ReadState(key + "_" + s));
                default: return null;
            }
        }

        /// <summary>The last answer of device key with code fun (at module index md, with at least minLength data bytes, where given), else null.</summary>
        public static DataFrame Last(string key, CFunIndex fun, ushort? md = null, int minLength = 0)
        {
            return key != null && TcpOpr.DevFrameList.TryGetValue(key, out ConcurrentQueue<DataFrame> frames)
                ? frames.LastOrDefault(f => f.Fun == fun && (md == null || f.MdIndex == md) && f.Data.Length >= minLength) : null;
        }

        /// <summary>The states device key answered, by name ("SET_364" ...: the answer's bytes in hex); "SET_361" once a mark was acked.</summary>
        public static Dictionary<string, CmdEntry> StateList(string key)
        {
            var list = States.Select(s => new { s, v = NpaText.GetState(key + "_" + s) }).Where(x => x.v != "")
                .ToDictionary(x => x.s, x => new CmdEntry { Args = x.v.Split(',') });
            DataFrame ack = key != null && TcpOpr.DevFrameList.TryGetValue(key, out ConcurrentQueue<DataFrame> frames)
                ? frames.LastOrDefault(f => f.Fun == CFunIndex.PL_FUN_ACK && f.Data.Length >= 3 && BitConverter.ToUInt16(f.Data, 0) == (ushort)CFunIndex.PL_FUN_DEVICE_MARK && f.Data[2] == 0) : null;
            if (ack != null) list["SET_361"] = new CmdEntry { Args = new[] { "00" } };
            return list;
        }
    }

    /// <summary>A text command's last answer: its values (Args).</summary>
    public class CmdEntry
    {
        public string[] Args;
    }

    /// <summary>The answers of one amplifier's text commands, by command ("KEY_DB_MAINS_READ", "KEY_SET_364" ...).</summary>
    public class CmdTable
    {
        public Dictionary<string, CmdEntry> List = new Dictionary<string, CmdEntry>();
    }

    public partial class Message
    {
        /// <summary>The mains reading, once voltage and current came: "KEY_DB_MAINS_READ", Args DB, MAINS_READ, voltage (V), current (A).</summary>
        public CmdTable CmdMain
        {
            get
            {
                CmdTable t = new CmdTable();
                DataFrame v = NpaSetting.Last(Key, CFunIndex.PL_FUN_MAINS_VOL_GET), c = NpaSetting.Last(Key, CFunIndex.PL_FUN_MAINS_CUR_GET);
                if (v != null && c != null && v.Data.Length >= 4 && c.Data.Length >= 4)
                    t.List[Key + "_DB_MAINS_READ"] = new CmdEntry { Args = new[] { "DB", "MAINS_READ", Inv(BitConverter.ToSingle(v.Data, 0)), Inv(BitConverter.ToSingle(c.Data, 0)) } };
                return t;
            }
        }

        /// <summary>The states the device answered: "KEY_SET_364", "KEY_COM_STANBY_SET", "KEY_COM_INIT_SET" with the answer's bytes.</summary>
        public CmdTable CmdStatus
        {
            get
            {
                CmdTable t = new CmdTable();
                foreach (var kv in NpaSetting.StateList(Key)) t.List[Key + "_" + kv.Key] = kv.Value;
                return t;
            }
        }

        private static string Inv(float f)
        {
            return f.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The wiring (line) check of an amplifier: MarkStatus is the first byte of its last wiring check answer
    /// (PL_FUN_INIT_STATUS_GET; 0 none, 1 line good, STATUS_OVERLOAD and above a fault); IsCheck while the page polls.
    /// </summary>
    public class Mark
    {
        public const int STATUS_OVERLOAD = 2;
        public string Key;
        public bool IsCheck;

        public int MarkStatus
        {
            get
            {
                DataFrame last = NpaSetting.Last(Key, CFunIndex.PL_FUN_INIT_STATUS_GET);
                return last == null || last.Data.Length == 0 ? 0 : last.Data[0];
            }
        }
    }

    public enum DevModelType
    {
        NPA,
        XAMP
    }

    /// <summary>A device's state as the settings page shows it: Status / ComSoc the work status (SOC: 01 standby, 02 / 04 work, 00 off).</summary>
    public class DevState
    {
        public int Status;
        public int ComSoc;
        /// <summary>Mode tracking (0 off, 1 on): no answer of the device carries it here, so it stays off.</summary>
        public int SignalValue;
    }

    /// <summary>What the amplifier settings page knows of one device: its model, its link, and its state as last answered.</summary>
    public class DevTypeReceived
    {
        public readonly DevMess Mess;
        public readonly DevModelType ModelType;
        private readonly DevState device = new DevState();
        private DataFrame seen;

        public DevTypeReceived(DevMess mess, DevModelType type)
        {
            Mess = mess;
            ModelType = type;
        }

        public DevRelatedInfo Rel { get { return CSysMess.GuidAndDevRel.TryGetValue(Mess.GUID ?? "", out DevRelatedInfo rel) ? rel : null; } }
        public DataReceive DataReceive { get { return DataReceive.Inst; } }

        /// <summary>The state: a new work status answer replaces what the page set since the last one.</summary>
        public DevState Device
        {
            get
            {
                DataFrame last = NpaSetting.Last(Mess.GUID, CFunIndex.PL_FUN_WORK_STATUS_GET);
                if (last != null && last != seen && last.Data.Length > 0)
                {
                    seen = last;
                    device.Status = device.ComSoc = last.Data[0];
                }
                return device;
            }
        }

        /// <summary>Powered: any work status but off.</summary>
        public bool ON { get { return Device.Status != 0; } }

        /// <summary>A state of the device ("DM_SET_N3" ...), as NpaText holds it ("" before an answer).</summary>
        public string GetState(string name)
        {
            return NpaText.GetState(Mess.KeyRoot + "_" + name);
        }
    }

    public partial class DataReceive
    {
        /// <summary>Asks the device again for the (debug) work state "KEYROOT_SET_..." (NpaText.ReadState).</summary>
        public bool GetState_Debug_WORK(string state)
        {
            return NpaText.ReadState(state);
        }
    }

    /// <summary>The Send callbacks of the amplifier pages: a command that could not be sent goes to the log.</summary>
    public class DataInfo
    {
        public void DataDispos(string cmd, bool sent)
        {
            if (!sent) NetMonitor.AddString("未发送 " + cmd, NetMonitor.LogLevel.Default);
        }
    }

    public static partial class DM
    {
        /// <summary>The run mode and debug states ("KEYROOT_SET_RUN_MODE"): no function code carries them, so they stay unanswered ("").</summary>
        public const string DM_COM_RUN_MODE = "RUN_MODE";
        public const string DM_COM_DEBUG_SUB_ONOFF = "DEBUG_SUB_ONOFF";
    }

    /// <summary>The devices grouped with a device, by IP and by type (a type not held yet reads as an empty group).</summary>
    public class DevGroup
    {
        public Dictionary<string, DevRelatedInfo> Rels = new Dictionary<string, DevRelatedInfo>();
        public GroupTypes Tys = new GroupTypes();
    }

    public class GroupTypes : Dictionary<string, DevGroup>
    {
        public new DevGroup this[string type]
        {
            get
            {
                if (!TryGetValue(type, out DevGroup g)) Add(type, g = new DevGroup());
                return g;
            }
        }
    }

    public partial class DevRelatedInfo
    {
        public string Key { get { return Guid; } }
        public string LinkIDString { get { return LinkID.ToString(); } }
        public DevGroup Group = new DevGroup();
        /// <summary>The work status (SOC) the wiring check dialog last read.</summary>
        public int SocValue;
    }

    public partial class DevMess
    {
        public DevMess() { }

        /// <summary>A group's model from its row of the local device list (its GUID); a missing row gives an empty model.</summary>
        public DevMess(DataRow row)
        {
            if (row != null && row.Table.Columns.Contains("GUID")) GUID = row["GUID"] as string;
        }

        /// <summary>The text states the device answered (NpaSetting.StateList).</summary>
        public Dictionary<string, CmdEntry> States { get { return NpaSetting.StateList(GUID); } }
        /// <summary>A group of devices (List: their link IDs, comma-separated); no device here is a group.</summary>
        public bool IsGroup;
        public string List = "";
        /// <summary>No virtual mix is built for a device here.</summary>
        public object VirtualMix;
        /// <summary>An amplifier (NPA) has the wiring check.</summary>
        public Mark Mark { get { return DevType == DevInterface.NPA.ToString() ? new Mark { Key = GUID } : null; } }
        /// <summary>The product's parameter set: no custom model ("") and the product.</summary>
        public string CustomModel = "";
        public int ProCur { get { return ModelNo; } }
        /// <summary>The key the device's receive events carry.</summary>
        public string KeyLinkIDPtl { get { return GUID; } }
    }

    /// <summary>The products' parameter sets: Pro[product], CustomModelDM[custom model][product] ("" the products' own).</summary>
    public class ProGames
    {
        public ProGameList Pro { get; } = new ProGameList();
        public Dictionary<string, ProGameList> CustomModelDM { get { return new Dictionary<string, ProGameList> { [""] = Pro }; } }
    }

    public class ProGameList
    {
        public ProGame this[int proid]
        {
            get { return new ProGame { Params = CSysMess.ParamsDefMap.TryGetValue((uint)proid, out List<Param> p) ? p : new List<Param>() }; }
        }
    }

    /// <summary>A product's parameters and property tables; "amp_enable": the amplifier functions it enables by key (the product data lists none).</summary>
    public class ProGame
    {
        public List<Param> Params;
        public Dictionary<string, object> Props = new Dictionary<string, object> { ["amp_enable"] = new Dictionary<string, ProAMPEnable>() };
    }

    public class ProAMPEnable
    {
        public ushort SKeyC;
    }

    public partial class AsyncTcpSession
    {
        /// <summary>The device's address while the session is connected, else null.</summary>
        public System.Net.EndPoint RemoteEndPoint { get { return IsConnected ? new System.Net.IPEndPoint(System.Net.IPAddress.Parse(IP), PortNo) : null; } }
    }

    public partial class SysMessCur
    {
        /// <summary>The current device's key.</summary>
        public string DevID { get { return CSysMess.CurDevRel?.Guid; } }
        public ProGames Games { get; } = new ProGames();
        /// <summary>Before the current device changes: its row and the next one's in the local device list.</summary>
        public event Action<DataRow, DataRow> CurDeviceBeforeChange;
    }
}
