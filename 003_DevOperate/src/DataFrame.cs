using System;
using System.Collections.Generic;
using System.Reflection;

namespace DevOperate
{
    /// <summary>
    /// One TCP frame to or from a device (layout in the README):
    /// 55 AA | len u16 | addr u8 | fun u16 (CFunIndex) | mdindex u16 | data | check u8,
    /// little-endian; len counts addr..data, check is the 8-bit sum of the bytes from len to the end of data.
    /// </summary>
    public partial class DataFrame
    {
        public const int HeadLength = 9;
        public byte Addr;
        public CFunIndex Fun;
        public ushort MdIndex;
        public byte[] Data = new byte[0];

        public DataFrame() { }

        public DataFrame(CFunIndex fun, ushort mdindex, byte[] data = null)
        {
            Fun = fun;
            MdIndex = mdindex;
            Data = data ?? new byte[0];
        }

        /// <summary>A frame that carries the fields of a parameter block, in declaration order.</summary>
        public DataFrame(CFunIndex fun, ushort mdindex, object block) : this(fun, mdindex, ObjectToBytes(block)) { }

        /// <summary>A request for count values of the module (channel) mdindex, frameLen values per answer frame.</summary>
        public static DataFrame GetReadDataFrame(int mdindex, CFunIndex fun, int count, uint frameLen)
        {
            byte[] data = new byte[4];
            BitConverter.GetBytes((ushort)count).CopyTo(data, 0);
            BitConverter.GetBytes((ushort)frameLen).CopyTo(data, 2);
            return new DataFrame(fun, (ushort)mdindex, data);
        }

        public byte[] ToBytes()
        {
            byte[] buf = new byte[HeadLength + Data.Length + 1];
            int len = 5 + Data.Length;
            buf[0] = 0x55; buf[1] = 0xAA;
            buf[2] = (byte)len; buf[3] = (byte)(len >> 8);
            buf[4] = Addr;
            buf[5] = (byte)Fun; buf[6] = (byte)((ushort)Fun >> 8);
            buf[7] = (byte)MdIndex; buf[8] = (byte)(MdIndex >> 8);
            Buffer.BlockCopy(Data, 0, buf, HeadLength, Data.Length);
            buf[buf.Length - 1] = CheckSum(buf, 2, buf.Length - 3);
            return buf;
        }

        /// <summary>Reads a frame that starts at index and has passed its check.</summary>
        public static DataFrame Parse(byte[] buf, int index)
        {
            DataFrame f = new DataFrame
            {
                Addr = buf[index + 4],
                Fun = (CFunIndex)BitConverter.ToUInt16(buf, index + 5),
                MdIndex = BitConverter.ToUInt16(buf, index + 7),
                Data = new byte[FrameLength(buf, index) - HeadLength - 1]
            };
            Buffer.BlockCopy(buf, index + HeadLength, f.Data, 0, f.Data.Length);
            return f;
        }

        /// <summary>Whole length of the frame whose header is at index (its len field must be there).</summary>
        public static int FrameLength(byte[] buf, int index)
        {
            return 2 + 2 + BitConverter.ToUInt16(buf, index + 2) + 1;
        }

        public static byte CheckSum(byte[] buf, int start, int count)
        {
            byte sum = 0;
            for (int i = start; i < start + count; i++) sum += buf[i];
            return sum;
        }

        /// <summary>Public fields of a block in declaration order; the one layout that RestoreObject reads back.</summary>
        public static FieldInfo[] BlockFields(Type t)
        {
            FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance);
            Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
            return fields;
        }

        public static byte[] ObjectToBytes(object obj)
        {
            List<byte> bytes = new List<byte>();
            foreach (FieldInfo fi in BlockFields(obj.GetType()))
            {
                object v = fi.GetValue(obj);
                if (v is Array arr) foreach (object e in arr) bytes.AddRange(ValueToBytes(e));
                else bytes.AddRange(ValueToBytes(v));
            }
            return bytes.ToArray();
        }

        private static byte[] ValueToBytes(object v)
        {
            switch (v)
            {
                case byte b: return new[] { b };
                case sbyte sb: return new[] { (byte)sb };
                case bool bo: return new[] { (byte)(bo ? 1 : 0) };
                case short s: return BitConverter.GetBytes(s);
                case ushort us: return BitConverter.GetBytes(us);
                case int i: return BitConverter.GetBytes(i);
                case uint ui: return BitConverter.GetBytes(ui);
                case float f: return BitConverter.GetBytes(f);
                case Enum e: return ValueToBytes(Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType())));
                default: throw new NotSupportedException(v?.GetType().Name);
            }
        }
    }
}
