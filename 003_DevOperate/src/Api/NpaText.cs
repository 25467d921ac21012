using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DevOperate
{
    /// <summary>
    /// The amplifier (NPA) pages' text commands, each mapped to a frame of the one core (DevCmd):
    /// "KEYROOT_COM_STANBY_SET(0x02)" work / standby, "KEYROOT_SET_364(0x01)" power LED, "KEYROOT_SET_361(*)" marks the
    /// device, "set ChaDgvIn03 2.5" input gain.
    /// </summary>
    public static class NpaText
    {
        private static readonly Regex Code = new Regex(@"^(?<key>.+)_(?<cmd>COM_STANBY_SET|SET_364|SET_361)\((?<val>0x[0-9A-Fa-f]+|\d+|\*)\)$");
        private static readonly Regex Set = new Regex(@"^set ChaDgvIn(?<ch>\d+) (?<val>-?[\d.]+)\s*$");

        /// <summary>The set and get function codes of each state name (a mark has no get).</summary>
        private static CFunIndex[] Funs(string cmd)
        {
            switch (cmd)
            {
                case "COM_STANBY_SET": return new[] { CFunIndex.PL_FUN_WORK_STATUS_SET, CFunIndex.PL_FUN_WORK_STATUS_GET };
                case "SET_364": return new[] { CFunIndex.PL_FUN_PWR_LED_STATUS_SET, CFunIndex.PL_FUN_PWR_LED_STATUS_GET };
                case "SET_361": return new[] { CFunIndex.PL_FUN_DEVICE_MARK };
                default: return null;
            }
        }

        /// <summary>Sends the command to device key (its own key for the "KEYROOT_" form), then reads the state back.</summary>
        public static bool Send(string key, string text)
        {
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
            return false;
        }

        /// <summary>The state "KEYROOT_COM_STANBY_SET": the bytes of the device's last answer, "02,..." ("" before one came).</summary>
        public static string GetState(string state)
        {
            int cut = state.IndexOf('_');
            CFunIndex[] funs = cut < 0 ? null : Funs(state.Substring(cut + 1));
            if (funs == null || funs.Length < 2 || !TcpOpr.DevFrameList.TryGetValue(state.Substring(0, cut), out ConcurrentQueue<DataFrame> frames)) return "";
            DataFrame last = frames.LastOrDefault(f => f.Fun == funs[1]);
            return last == null ? "" : string.Join(",", last.Data.Select(b => b.ToString("X2")));
        }
    }

    /// <summary>The master gain of an amplifier (dB).</summary>
    public class Gain
    {
        public float Val;
    }

    /// <summary>The amplifier input page's commands to one device (its key): text commands and the input channels' gain block ("Ch1" = IN1).</summary>
    public class DataCtrl
    {
        public string Key;

        public bool WriteCmd(int subnet, string cmd)
        {
            return NpaText.Send(Key, cmd);
        }

        public bool SetMute(uint mute, string chan, uint subnet)
        {
            return DevCmd.SetValue(CSysMess.GetMessForGUID(Key), "GAIN", chan.ToUpper(), "Mute", mute);
        }

        public bool SetPhase(uint phase, string chan, uint subnet)
        {
            return DevCmd.SetValue(CSysMess.GetMessForGUID(Key), "GAIN", chan.ToUpper(), "Phase", phase);
        }
    }

    /// <summary>The text-command client of one amplifier, by IP: its commands go through NpaText to the one core.</summary>
    public class Message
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
