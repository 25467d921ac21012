using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>GPIO and control codes of the device dialogs, sent to the current device.</summary>
    public static class Protocol
    {
        /// <summary>Sets what a GPIO pin does (PL_FUN_GPIO_PARAM_SET).</summary>
        public static bool setGpioParam(byte gpioNo, byte type, byte value)
        {
            return DevCmd.Send(CSysMess.CurGUID, CFunIndex.PL_FUN_GPIO_PARAM_SET, 0, new ProGPIO { Index = gpioNo, Type = type, Value = value });
        }

        /// <summary>A control code for a central controller: head, the value (one byte, or two big-endian above 255), end; e.g. 7E-01-7D.</summary>
        public static byte[] Control(byte[] frameHead, byte frameEnd, ushort valType)
        {
            List<byte> code = new List<byte>(frameHead);
            if (valType > 0xFF) code.Add((byte)(valType >> 8));
            code.Add((byte)valType);
            code.Add(frameEnd);
            return code.ToArray();
        }

        /// <summary>The input channels of the current device (answer: Res_8.res_model, one byte per channel).</summary>
        public static bool GetAudioinChannelSetting(int index, ref DvAudInChSetting by) { return ChannelSetting("IN", ref by); }
        public static bool GetAudioOutChannelSetting(int index, ref DvAudInChSetting by) { return ChannelSetting("OUT", ref by); }

        private static bool ChannelSetting(string side, ref DvAudInChSetting by)
        {
            DevMess dm = CSysMess.CurMess;
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out List<ModIndex> rows)) return false;
            List<byte> data = new List<byte>(Res_8.res_model.getHeader());
            foreach (ModIndex r in rows)
                if (r.module == "GAIN" && r.channel.StartsWith(side) && byte.TryParse(r.channel.Substring(side.Length), out byte n)) data.Add(n);
            by.arrBuffer = data.ToArray();
            return data.Count > Res_8.res_model.getHeader().Length;
        }
    }

    /// <summary>An audio channel setting as read: the answer's bytes.</summary>
    public class DvAudInChSetting { public byte[] arrBuffer = new byte[0]; }

    public static class Res_8
    {
        /// <summary>Answer of a channel setting read: header 8, then one value of getSize() bytes per channel.</summary>
        public class res_model : FirmwareUpdate.IFixStructure
        {
            public List<byte> value = new List<byte>();
            public static int getSize() { return 1; }
            public static byte[] getHeader() { return new byte[] { 8 }; }
            public void Load(byte[] data, int size)
            {
                for (int i = 0; i + size <= data.Length; i += size) value.Add(data[i]);
            }
        }
    }

    public static partial class FirmwareUpdate
    {
        /// <summary>A structure read from an answer's bytes after its header.</summary>
        public interface IFixStructure { void Load(byte[] data, int size); }

        public static class ByteUtils
        {
            /// <summary>Reads T from buffer when it starts with header; output is the bytes after the header (null when it doesn't).</summary>
            public static T GetFixStructure<T>(int size, byte[] header, out byte[] output, byte[] buffer) where T : IFixStructure, new()
            {
                T t = new T();
                output = null;
                if (buffer == null || buffer.Length < header.Length) return t;
                for (int i = 0; i < header.Length; i++) if (buffer[i] != header[i]) return t;
                output = new byte[buffer.Length - header.Length];
                System.Array.Copy(buffer, header.Length, output, 0, output.Length);
                t.Load(output, size);
                return t;
            }
        }
    }

    /// <summary>Commands of the work mode page (SmallWorkMode), sent with DevRelatedInfo.SendCmd.</summary>
    public static class ProtocolNode
    {
        public static DataFrame Set_WorkMode_Single(int mode)
        {
            return new DataFrame(CFunIndex.PL_FUN_OPERATION_MODE_SET, 0, new ProAMPOutMode { Mode = (byte)mode });
        }

        /// <summary>
        /// Splits a route lock "routes,input,output": the route digit of each input, the locked input
        /// and the locked output (1-based). Anything else gives three empty strings (no lock).
        /// </summary>
        public static string RouteLock_Bit(string routeLock, out string innum, out string outnum)
        {
            innum = outnum = "";
            string[] parts = (routeLock ?? "").Split(',');
            if (parts.Length != 3)
                return "";
            innum = parts[1];
            outnum = parts[2];
            return parts[0];
        }
    }
}
