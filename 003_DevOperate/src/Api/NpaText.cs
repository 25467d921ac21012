using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DevOperate
{
    /// <summary>
    /// The amplifier (NPA) pages' text commands, each mapped to a frame of the one core (DevCmd):
    /// "KEYROOT_COM_STANBY_SET(0x02)" work / standby, "KEYROOT_COM_INIT_SET(0x01)" the wiring check, "KEYROOT_SET_364(0x01)" power LED, "KEYROOT_SET_361(*)" marks the
    /// device, "set ChaDgvIn03 2.5" input gain, "set ChaDin03 1" input source; the state "KEYROOT_COM_IsShutDowm".
    /// </summary>
    public static class NpaText
    {
        private static readonly Regex Code = new Regex(@"^(?<key>.+)_(?<cmd>COM_STANBY_SET|COM_INIT_SET|SET_364|SET_361)\((?<val>0x[0-9A-Fa-f]+|\d+|\*)\)$");
        private static readonly Regex Set = new Regex(@"^set ChaDgvIn(?<ch>\d+) (?<val>-?[\d.]+)\s*$");
        private static readonly Regex SetDin = new Regex(@"^set ChaDin(?<ch>\d+) (?<val>\d+)\s*$");

        /// <summary>The set and get function codes of each state name (a mark has no get).</summary>
        private static CFunIndex[] Funs(string cmd)
        {
            switch (cmd)
            {
                case "COM_STANBY_SET": return new[] { CFunIndex.PL_FUN_WORK_STATUS_SET, CFunIndex.PL_FUN_WORK_STATUS_GET };
                case "COM_INIT_SET": return new[] { CFunIndex.PL_FUN_INIT_STATUS_SET, CFunIndex.PL_FUN_INIT_STATUS_GET };
                case "SET_364": return new[] { CFunIndex.PL_FUN_PWR_LED_STATUS_SET, CFunIndex.PL_FUN_PWR_LED_STATUS_GET };
                case "SET_361": return new[] { CFunIndex.PL_FUN_DEVICE_MARK };
                default: return null;
            }
        }

        /// <summary>Sends the command to device key (its own key for the "KEYROOT_" form), then reads the state back.</summary>
        public static bool Send(string key, string text)
        {
            bool? read = NpaSetting.Read(text.Trim());
            if (read != null) return read.Value;
            Match m = Code.Match(text.Trim());
            if (m.Success)
            {
                string val = m.Groups["val"].Value;
                byte b = val == "*" ? (byte)1 : val.StartsWith("0x") ? byte.Parse(val.Substring(2), NumberStyles.HexNumber) : byte.Parse(val);
                CFunIndex[] funs = Funs(m.Groups["cmd"].Value);
                key = m.Groups["key"].Value;
                return DevCmd.Send(key, new DataFrame(funs[0], 0, new[] { b })) && (funs.Length < 2 || DevCmd.Send(key, funs[1], 0));
            }
            m = Set.Match(text);
            if (m.Success)
            {
                float gain = float.Parse(m.Groups["val"].Value, CultureInfo.InvariantCulture);
                return DevCmd.SetValue(CSysMess.GetMessForGUID(key), "GAIN", "IN" + int.Parse(m.Groups["ch"].Value), "Gain", gain);
            }
            m = SetDin.Match(text);
            return m.Success && SendIn(key, int.Parse(m.Groups["ch"].Value), CFunIndex.PL_FUN_EXTRA_CH1_6_SET, CFunIndex.PL_FUN_EXTRA_CH1_6_GET, new[] { byte.Parse(m.Groups["val"].Value) });
        }

        /// <summary>Asks the device for the state "KEYROOT_COM_STANBY_SET" (its get code); false for a state without one.</summary>
        public static bool ReadState(string state)
        {
            int cut = state.IndexOf('_');
            CFunIndex[] funs = cut < 0 ? null : Funs(state.Substring(cut + 1));
            return funs != null && funs.Length > 1 && DevCmd.Send(state.Substring(0, cut), funs[1], 0);
        }

        /// <summary>A block to input n (the module index of its INn gain row), then read back with get.</summary>
        public static bool SendIn(string key, int n, CFunIndex fun, CFunIndex get, byte[] data)
        {
            ModIndex row = DevCmd.Row(CSysMess.GetMessForGUID(key), "GAIN", "IN" + n);
            return row != null && DevCmd.Send(key, new DataFrame(fun, row.mdindex, data)) && DevCmd.Send(key, get, row.mdindex);
        }

        /// <summary>The state "KEYROOT_COM_STANBY_SET": the bytes of the device's last answer, "02,..." ("" before one came).</summary>
        public static string GetState(string state)
        {
            int cut = state.IndexOf('_');
            // Shut down: the last work status the device answered is 0 (neither standby 0x01 nor a work mode).
            if (cut > 0 && state.Substring(cut + 1) == "COM_IsShutDowm")
            {
                string work = GetState(state.Substring(0, cut) + "_COM_STANBY_SET");
                return work == "" ? "" : work.Split(',')[0] == "00" ? "1" : "0";
            }
            CFunIndex[] funs = cut < 0 ? null : Funs(state.Substring(cut + 1));
            DataFrame last = funs == null || funs.Length < 2 ? null : NpaSetting.Last(state.Substring(0, cut), funs[1]);
            return last == null ? "" : string.Join(",", last.Data.Select(b => b.ToString("X2")));
        }
    }

    /// <summary>The master gain of an amplifier (dB).</summary>
    public class Gain
    {
        public float Val;
    }

    /// <summary>The amplifier input page's commands to one device (its key): text commands and the input channels' gain block ("0" = IN1).</summary>
    public partial class DataCtrl
    {
        public string Key;

        public bool WriteCmd(int subnet, string cmd)
        {
            return NpaText.Send(Key, cmd);
        }

        public bool SetMute(uint mute, string chan, uint subnet)
        {
            return DevCmd.SetValue(CSysMess.GetMessForGUID(Key), "GAIN", "IN" + (int.Parse(chan) + 1), "Mute", mute);
        }

        public bool SetPhase(uint phase, string chan, uint subnet)
        {
            return DevCmd.SetValue(CSysMess.GetMessForGUID(Key), "GAIN", "IN" + (int.Parse(chan) + 1), "Phase", phase);
        }

        /// <summary>The sensitivity level code ("L", "M", "H" ...) of input chan + 1 ("0" is IN1).</summary>
        public bool SetSensLevel(string level, string chan, uint subnet)
        {
            return NpaText.SendIn(Key, int.Parse(chan) + 1, CFunIndex.PL_FUN_SENSITIVITY_ONOFF_SET, CFunIndex.PL_FUN_SENSITIVITY_ONOFF_GET, System.Text.Encoding.ASCII.GetBytes(level));
        }

        /// <summary>The source of input chan + 1 ("0" is IN1): the same as "set ChaDinNN source".</summary>
        public bool SetSource(uint source, string chan, uint subnet)
        {
            return WriteCmd((int)subnet, $"set ChaDin{int.Parse(chan) + 1:00} {source}");
        }

        /// <summary>The master gain block (PL_FUN_DEV_GAIN_VALUE): gain float + mute byte; the gain is the last one read.</summary>
        public bool SetGGainMute(uint mute, uint subnet)
        {
            byte[] data = BitConverter.GetBytes(CSysMess.GetGGain(Key).Val).Concat(new[] { (byte)mute }).ToArray();
            return DevCmd.Send(Key, new DataFrame(CFunIndex.PL_FUN_DEV_GAIN_VALUE_SET, 0, data));
        }

        /// <summary>The master gain block with gain (dB) and the mute the device last answered.</summary>
        public bool SetGGain(float gain, uint subnet)
        {
            DataFrame last = NpaSetting.Last(Key, CFunIndex.PL_FUN_DEV_GAIN_VALUE_GET);
            byte mute = last != null && last.Data.Length > 4 ? last.Data[4] : (byte)0;
            return DevCmd.Send(Key, new DataFrame(CFunIndex.PL_FUN_DEV_GAIN_VALUE_SET, 0, BitConverter.GetBytes(gain).Concat(new[] { mute }).ToArray()));
        }

        /// <summary>Reads the master gain; ReadGGainEvents tells when it came.</summary>
        public bool ReadGGainCmd()
        {
            return DevCmd.Send(Key, CFunIndex.PL_FUN_DEV_GAIN_VALUE_GET, 0);
        }

        public event DataReceive.ReadReceiveEventHander ReadGGainEvents
        {
            add { DataReceive.ReadGGainEvents += new DataReceive.AckEvents(value); }
            remove { DataReceive.ReadGGainEvents -= new DataReceive.AckEvents(value); }
        }
    }

    public partial class DataReceive
    {
        public delegate void ReadReceiveEventHander(string key, uint err);
    }

    public partial class CSysMess
    {
        /// <summary>The subnet the amplifier pages address (their commands carry it; one device is one session here).</summary>
        public static uint CurSubNet;

        /// <summary>The master gain the device key (else the current device) last answered (0 before one came).</summary>
        public static Gain GetGGain(string key = null)
        {
            DataFrame last = NpaSetting.Last(key ?? CurDevRel?.Guid, CFunIndex.PL_FUN_DEV_GAIN_VALUE_GET, null, 4);
            return new Gain { Val = last == null ? 0 : BitConverter.ToSingle(last.Data, 0) };
        }
    }

    /// <summary>The text-command client of one amplifier, by IP: its commands go through NpaText to the one core.</summary>
    public partial class Message
    {
        public static readonly MessageAch Ach = new MessageAch();
        /// <summary>The device's session key ("ip:port").</summary>
        public string Key;

        public AsyncTcpSession RsSocket
        {
            get { return TcpOpr.ditTcpObj.TryGetValue(Key, out AsyncTcpSession s) ? s : null; }
        }

        public static Message GetClientByIp(string ip)
        {
            return Ach.Manage.GetClient(ip);
        }

        /// <summary>Sends the command; done gets the command and whether it was sent.</summary>
        public bool Send(string text, Action<string, bool> done = null)
        {
            bool sent = NpaText.Send(Key, text);
            done?.Invoke(text, sent);
            return sent;
        }
    }

    public class MessageAch
    {
        public readonly MessageManage Manage = new MessageManage();
    }

    /// <summary>The clients of the connected amplifiers, by IP, and their states.</summary>
    public class MessageManage
    {
        private static string KeyOf(string ip)
        {
            return TcpOpr.ditTcpObj.Keys.FirstOrDefault(k => k.Split(':')[0] == ip);
        }

        public bool ContainsKey(string ip)
        {
            return KeyOf(ip) != null;
        }

        public Message GetClient(string ip)
        {
            string key = KeyOf(ip);
            return key == null ? null : new Message { Key = key };
        }

        public string GetState(string state)
        {
            return NpaText.GetState(state);
        }
    }
}
