using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace SubModule
{
    /// <summary>The load (impedance) reading shown for a channel: none.</summary>
    public static class OutRState
    {
        public const int ROUTNOTHING = 0;
    }
}

namespace DevOperate
{
    /// <summary>
    /// The amplifier status page's reads: amplifier channel "Gn" is the device's output n (the module index of its OUTn
    /// gain row). Read asks the device for each channel's readings, limits and modes and for its temperatures and
    /// protection; the DevMess members below give what the device last answered (TcpOpr.DevFrameList).
    /// </summary>
    public static class NpaStatus
    {
        /// <summary>What is read of each channel: readings, limits, set values and modes.</summary>
        public static readonly CFunIndex[] ChannelReads =
        {
            CFunIndex.PL_FUN_AMP_POWER_GET, CFunIndex.PL_FUN_VOLTAGE_GET, CFunIndex.PL_FUN_AMP_CURRENT_GET, CFunIndex.PL_FUN_CHECKED_IMPEDANCE_GET,
            CFunIndex.PL_FUN_POWER_LIMIT_GET, CFunIndex.PL_FUN_VOLTAGE_LIMIT_GET, CFunIndex.PL_FUN_CURRENT_LIMIT_GET,
            CFunIndex.PL_FUN_POWER_GET, CFunIndex.PL_FUN_DEV_V_I_P_UPPER_GET, CFunIndex.PL_FUN_IMPEDANCE_GET
        };

        /// <summary>What is read of the device as a whole: temperatures, temperature limit, protection switches and faults.</summary>
        public static readonly CFunIndex[] DeviceReads =
        {
            CFunIndex.PL_FUN_AMP_TEMPERATURE_GET, CFunIndex.PL_FUN_TEMPERATURE_GET, CFunIndex.PL_FUN_TEMP_LIMIT_GET, CFunIndex.PL_FUN_PROTECT_GET, CFunIndex.PL_FUN_AMP_FAULT_STA_GET
        };

        /// <summary>Asks the device for its status; false when it has no session.</summary>
        public static bool Read(DevMess dm)
        {
            if (dm == null || !DeviceReads.All(f => DevCmd.Send(dm.GUID, f, 0))) return false;
            return dm.AmpRows().Values.All(row => ChannelReads.All(f => DevCmd.Send(dm.GUID, f, row.mdindex)));
        }

        /// <summary>The channel key ("Gn") of module index mdindex of device key, else "".</summary>
        public static string Channel(string key, ushort mdindex)
        {
            DevMess dm = CSysMess.GetMessForGUID(key);
            return dm == null ? "" : dm.AmpRows().FirstOrDefault(r => r.Value.mdindex == mdindex).Key ?? "";
        }
    }

    /// <summary>The amplifier status page's conversions between device values and shown values.</summary>
    public static class Operate
    {
        /// <summary>A device value as shown: to the device's resolution (thousandths).</summary>
        public static double TToV(double t)
        {
            return Math.Round(t, 3);
        }

        /// <summary>A shown value as written in a box: two decimals.</summary>
        public static double VToT(double v)
        {
            return Math.Round(v, 2);
        }

        /// <summary>The isolated channels' fault word in its parts, four bits each from the lowest (1 = fault).</summary>
        public static uint[] IsolatedAMPErr(uint word)
        {
            return Enumerable.Range(0, 8).Select(i => (word >> (4 * i)) & 0xF).ToArray();
        }

        /// <summary>A shown value of a channel in device units: divided by the amplifiers' and the device's magnification.</summary>
        public static decimal DividDeviceAndOutModMultip(decimal val, string channel)
        {
            decimal mag = (decimal)CSysMess.AllDM.AMP_MAGNIFICATION * (decimal)(CSysMess.CurDM?.AMP_DEVICE_MAGNIFICATION ?? 1);
            return mag == 0 ? val : val / mag;
        }
    }

    /// <summary>The channels as the page's texts name them.</summary>
    public static class ParamDefaultMap
    {
        /// <summary>The number of channel "G1" ... ("1" ...).</summary>
        public static string KeyValueI(string chan)
        {
            return new string((chan ?? "").Where(char.IsDigit).ToArray());
        }
    }

    public partial class DataReceive
    {
        /// <summary>A channel's output (impedance) mode came (PL_FUN_IMPEDANCE_GET); the key is the channel ("G1" ...).</summary>
        public static event AckEvents ReadOutModeEvents;
    }

    /// <summary>A value of each amplifier channel ("G1" ...), in channel order.</summary>
    public class ChannelValues<T> : Dictionary<string, T>
    {
        public T GetParamValue(string key)
        {
            return TryGetValue(key, out T v) ? v : default(T);
        }

        public U GetParamValue<U>(string key)
        {
            return (U)Convert.ChangeType(GetParamValue(key), typeof(U));
        }

        public Dictionary<string, U> GetParamMap<U>()
        {
            return this.ToDictionary(p => p.Key, p => (U)Convert.ChangeType(p.Value, typeof(U)));
        }

        public string GetParamKey(int i)
        {
            return Keys.ElementAtOrDefault(i);
        }

        /// <summary>The i-th channel: its value (Key) and its channel key (Value).</summary>
        public KeyValuePair<T, string> this[int i]
        {
            get { return new KeyValuePair<T, string>(Values.ElementAt(i), Keys.ElementAt(i)); }
        }
    }

    /// <summary>A limit and whether it is on (a value of 0 is off).</summary>
    public class ChannelLimit
    {
        public bool Enable;
        public float Value;
    }

    public partial class Param
    {
        private string key;
        /// <summary>The channel of an enable row (POWER_LIMIT_EVENTS_ENABLE; Value tells whether it is on); else module_parmname.</summary>
        public string Key { get { return key ?? module + "_" + parmname; } set { key = value; } }
    }

    public partial class DevMess
    {
        /// <summary>The amplification of the device (its outputs' readings are multiplied by it).</summary>
        public double AMP_DEVICE_MAGNIFICATION = 1;

        /// <summary>Amplifier channel "Gn" and the module row of output n.</summary>
        internal Dictionary<string, ModIndex> AmpRows()
        {
            var rows = new Dictionary<string, ModIndex>();
            if (CSysMess.ModuleDt.TryGetValue((uint)ModelNo, out List<ModIndex> all))
                foreach (ModIndex r in all.Where(r => r.module == "GAIN" && r.channel.StartsWith("OUT"))) rows["G" + r.channel.Substring(3)] = r;
            return rows;
        }

        /// <summary>The data (at least minLength bytes) of the device's last answer with code fun at module index md, else null.</summary>
        private byte[] Answer(CFunIndex fun, ushort? md = null, int minLength = 4)
        {
            return NpaSetting.Last(GUID, fun, md, minLength)?.Data;
        }

        /// <summary>Each channel's value in the last answer with code fun (channels without one are left out).</summary>
        private ChannelValues<T> Values<T>(CFunIndex fun, Func<byte[], T> read, int minLength = 4)
        {
            var map = new ChannelValues<T>();
            foreach (var row in AmpRows())
            {
                byte[] data = Answer(fun, row.Value.mdindex, minLength);
                if (data != null) map[row.Key] = read(data);
            }
            return map;
        }

        private ChannelValues<float> Floats(CFunIndex fun)
        {
            return Values(fun, d => BitConverter.ToSingle(d, 0));
        }

        /// <summary>Limits and set values travel as u32 (AmpChannels).</summary>
        private ChannelValues<float> Words(CFunIndex fun)
        {
            return Values(fun, d => (float)BitConverter.ToUInt32(d, 0));
        }

        /// <summary>A mode is the first byte of its answer.</summary>
        private ChannelValues<uint> Modes(CFunIndex fun)
        {
            return Values(fun, d => (uint)d[0], 1);
        }

        public ChannelValues<float> CHANNEL_P { get { return Floats(CFunIndex.PL_FUN_AMP_POWER_GET); } }
        public ChannelValues<float> CHANNEL_U { get { return Floats(CFunIndex.PL_FUN_VOLTAGE_GET); } }
        public ChannelValues<float> CHANNEL_I { get { return Floats(CFunIndex.PL_FUN_AMP_CURRENT_GET); } }
        /// <summary>The load impedance the device measured (ProAMPImpedance.RealTimeImpedance).</summary>
        public ChannelValues<float> CHANNEL_R { get { return Floats(CFunIndex.PL_FUN_CHECKED_IMPEDANCE_GET); } }
        public ChannelValues<float> CHANNEL_R_SET { get { return CHANNEL_R; } }
        public ChannelValues<float> CHANNEL_P_LIMIT { get { return Words(CFunIndex.PL_FUN_POWER_LIMIT_GET); } }
        public ChannelValues<float> CHANNEL_V_LIMIT { get { return Words(CFunIndex.PL_FUN_VOLTAGE_LIMIT_GET); } }
        public ChannelValues<float> CHANNEL_I_LIMIT { get { return Words(CFunIndex.PL_FUN_CURRENT_LIMIT_GET); } }
        public ChannelValues<float> CHANNEL_P_SET { get { return Words(CFunIndex.PL_FUN_POWER_GET); } }
        /// <summary>The voltage of the voltage / current set block (PL_FUN_DEV_V_I_P_UPPER_SET).</summary>
        public ChannelValues<float> CHANNEL_V_SET { get { return Words(CFunIndex.PL_FUN_DEV_V_I_P_UPPER_GET); } }
        /// <summary>The output (work) mode of each channel.</summary>
        public ChannelValues<uint> CHANNEL_WORK { get { return Modes(CFunIndex.PL_FUN_OPERATION_MODE_GET); } }
        public ChannelValues<uint> CHANNEL_IMPEDANCE_MODE { get { return Modes(CFunIndex.PL_FUN_IMPEDANCE_GET); } }

        /// <summary>Each channel's protection switch: its bit (channel n is bit n - 1) of the protection mask (PL_FUN_PROTECT_SET).</summary>
        public ChannelValues<int> CHANNEL_INFI_PROTECT
        {
            get
            {
                byte[] mask = Answer(CFunIndex.PL_FUN_PROTECT_GET);
                var map = new ChannelValues<int>();
                foreach (string ch in AmpRows().Keys)
                    map[ch] = mask == null ? 0 : (int)(BitConverter.ToUInt32(mask, 0) >> (int.Parse(ch.Substring(1)) - 1)) & 1;
                return map;
            }
        }

        /// <summary>The power limit of channel index "0" ... "3" (on when not 0).</summary>
        public Dictionary<string, ChannelLimit> CHANNEL_REALTIMEP_LIMIT
        {
            get
            {
                ChannelValues<float> limits = CHANNEL_P_LIMIT;
                return Enumerable.Range(0, 4).ToDictionary(i => i.ToString(), i => new ChannelLimit { Value = limits.GetParamValue("G" + (i + 1)), Enable = limits.GetParamValue("G" + (i + 1)) != 0 });
            }
        }

        /// <summary>The temperature limit (on when the device answered one that is not 0).</summary>
        public ChannelLimit HC_LIMIT
        {
            get
            {
                byte[] data = Answer(CFunIndex.PL_FUN_TEMP_LIMIT_GET);
                float v = data == null ? 0 : BitConverter.ToUInt32(data, 0);
                return new ChannelLimit { Value = v, Enable = v != 0 };
            }
        }

        /// <summary>Whether each channel has a power limit.</summary>
        public List<Param> POWER_LIMIT_EVENTS_ENABLE
        {
            get { return CHANNEL_P_LIMIT.Select(p => new Param { Key = p.Key, Value = p.Value != 0 }).ToList(); }
        }

        /// <summary>The name of channels G1 ... G4: the name its output shows (ProjectFile.ChannelName; empty where the device has fewer).</summary>
        public Dictionary<string, string> CHANNEL_NAME
        {
            get
            {
                Dictionary<string, ModIndex> rows = AmpRows();
                return Enumerable.Range(1, 4).ToDictionary(n => "G" + n, n => rows.TryGetValue("G" + n, out ModIndex r) ? ProjectFile.ChannelName(this, r.channel) : "");
            }
        }

        /// <summary>The amplifier temperature (PL_FUN_AMP_TEMPERATURE_GET) and the device's (PL_FUN_TEMPERATURE_GET).</summary>
        public double TT { get { return Temperature(CFunIndex.PL_FUN_AMP_TEMPERATURE_GET); } }
        public double RT { get { return Temperature(CFunIndex.PL_FUN_TEMPERATURE_GET); } }

        private double Temperature(CFunIndex fun)
        {
            byte[] data = Answer(fun);
            return data == null ? 0 : BitConverter.ToSingle(data, 0);
        }

        public string GetChannelName(string ch)
        {
            return CHANNEL_NAME.TryGetValue(ch, out string name) ? name : "";
        }

        public decimal? GetChannelP(string ch) { return Reading(CHANNEL_P, ch); }
        public decimal? GetChannelU(string ch) { return Reading(CHANNEL_U, ch); }
        public decimal? GetChannelI(string ch) { return Reading(CHANNEL_I, ch); }

        public double? GetChannelR(string ch)
        {
            return CHANNEL_R.TryGetValue(ch, out float v) ? v : (double?)null;
        }

        private static decimal? Reading(ChannelValues<float> map, string ch)
        {
            return map.TryGetValue(ch, out float v) ? (decimal)v : (decimal?)null;
        }
    }

    /// <summary>The connected devices as the amplifier status page sees them together (CSysMess.AllDM).</summary>
    public class AllDevMess
    {
        /// <summary>The amplification of the amplifiers (their readings are multiplied by it).</summary>
        public double AMP_MAGNIFICATION = 1;

        /// <summary>The devices with a session, in key order.</summary>
        public List<string> OptDevGuidList { get { return TcpOpr.ditTcpObj.Keys.OrderBy(k => k).ToList(); } }
        public bool IS_REPORTA { get { return CSysMess.IsReportA; } }
        public ChannelValues<float> CHANNEL_I_LIMIT { get { return CSysMess.CurDM?.CHANNEL_I_LIMIT ?? new ChannelValues<float>(); } }
    }

    /// <summary>A magnification answer: the amplifier's and the device's factor, each times a million.</summary>
    public class ReadAMPMagnification
    {
        public long ReturnParam1;
        public long ReturnParam2;
    }

    public partial class CSysMess
    {
        public static AllDevMess AllDM { get; } = new AllDevMess();
        /// <summary>Readings and limits in thousandths (mW, mA) rather than in units.</summary>
        public static bool IsReportA;
        /// <summary>The answers that carry more than a block, by key (ReadAMPMagnification).</summary>
        public static ConcurrentDictionary<string, object> AESResponseMap = new ConcurrentDictionary<string, object>();

        /// <summary>Settings may be changed on the current device.</summary>
        public static bool OPERATE_SETTING { get { return CurDM?.CanOperate == true; } }

        /// <summary>The current language by its name in the language menu ("English" for en_US), which the pages compare with.</summary>
        public static string Language { get { return SysLang == "en_US" ? "English" : SysLang; } }

        /// <summary>The highest voltage limit of the current device's channels (0 before one was read).</summary>
        public static decimal ChannelVoltageU()
        {
            ChannelValues<float> v = CurDM?.CHANNEL_V_LIMIT;
            return v == null || v.Count == 0 ? 0 : (decimal)v.Values.Max();
        }

        public static decimal ChannelVoltageU0()
        {
            return ChannelVoltageU();
        }
    }

    public partial class DevRelatedInfo
    {
        /// <summary>The place of the device among those with a session (AllDM.OptDevGuidList), else -1.</summary>
        public int DeviceIndex { get { return CSysMess.AllDM.OptDevGuidList.IndexOf(Guid); } }
        /// <summary>The amplifier channels ("G1" ...) of the device.</summary>
        public List<string> OsId { get { return Mess?.AmpRows().Keys.ToList() ?? new List<string>(); } }
    }
}
