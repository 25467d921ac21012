using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DevOperate
{
    /// <summary>
    /// The one way the device API classes (DM, DevUdp, CommDataMessage, Para, ...) reach a device: a frame with
    /// its function code and module index, sent on the device's session in TcpOpr (key "ip:port", the GUID of
    /// its DevMess and DevRelatedInfo).
    /// </summary>
    public static class DevCmd
    {
        public static bool Send(string key, DataFrame frame)
        {
            if (key == null || !TcpOpr.ditTcpObj.TryGetValue(key, out AsyncTcpSession session) || !session.IsConnected) return false;
            session.Send(frame.ToBytes());
            return true;
        }

        /// <summary>A write when block is given, else a read.</summary>
        public static bool Send(string key, CFunIndex fun, ushort mdindex, object block = null)
        {
            return Send(key, block == null ? new DataFrame(fun, mdindex) : new DataFrame(fun, mdindex, block));
        }

        /// <summary>The module rows of the device's product (none for no device or an unknown product).</summary>
        public static List<ModIndex> Rows(DevMess dm)
        {
            return dm != null && CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out List<ModIndex> rows) ? rows : new List<ModIndex>();
        }

        /// <summary>The module row of the device's product; "CHn" names input n ("INn").</summary>
        public static ModIndex Row(DevMess dm, string module, string channel)
        {
            string alias = channel != null && channel.StartsWith("CH") ? "IN" + channel.Substring(2) : channel;
            return Rows(dm).Find(r => r.module == module && (r.channel == channel || r.channel == alias));
        }

        /// <summary>Every row of the module for the channel (named as Row takes it), in band order; none when it has none.</summary>
        public static List<ModIndex> ChannelRows(DevMess dm, string module, string channel)
        {
            ModIndex first = Row(dm, module, channel);
            return first == null ? new List<ModIndex>() : Rows(dm).Where(r => r.module == module && r.channel == first.channel).OrderBy(r => r.xh).ToList();
        }

        /// <summary>The parameter row (range, step, unit) of a module's field for the device's product; null when it has none.</summary>
        public static Param ParamRow(DevMess dm, string module, string parmname)
        {
            return dm != null && CSysMess.ParamsDefMap != null && CSysMess.ParamsDefMap.TryGetValue((uint)dm.ModelNo, out List<Param> rows) ? rows.Find(r => r.module == module && r.parmname == parmname) : null;
        }

        /// <summary>A name as a device keeps it: 16 bytes GB2312, cut or padded with NULs.</summary>
        public static byte[] NameBytes(string name)
        {
            byte[] data = new byte[16], text = System.Text.Encoding.GetEncoding("GB2312").GetBytes(name ?? "");
            Array.Copy(text, data, Math.Min(text.Length, data.Length));
            return data;
        }

        /// <summary>Sets one field of a block of the device model and sends the block (PL_FUN_AM_SET).</summary>
        public static bool SetValue(DevMess dm, string module, string channel, string field, object value)
        {
            ModIndex row = Row(dm, module, channel);
            if (row == null || !dm.Blocks.TryGetValue(row.mdindex, out object block)) return false;
            return SetField(block, field, value) && SendBlock(dm, row.mdindex, block);
        }

        /// <summary>One field of a block of the device model; null when the product has no such row, the model no such block or the block no such field.</summary>
        public static object GetValue(DevMess dm, string module, string channel, string field)
        {
            ModIndex row = Row(dm, module, channel);
            return row != null && dm.Blocks.TryGetValue(row.mdindex, out object block) ? block.GetType().GetField(field)?.GetValue(block) : null;
        }

        /// <summary>Sends a block of the model (PL_FUN_AM_SET) and tells the pages (CSysMess.DMChanged).</summary>
        public static bool SendBlock(DevMess dm, ushort mdindex, object block)
        {
            if (!Send(dm.GUID, CFunIndex.PL_FUN_AM_SET, mdindex, block)) return false;
            CSysMess.DMChanged(dm.GUID, mdindex, MessageObjs.DevMessType.SendSuccess);
            return true;
        }

        /// <summary>
        /// Sets a field of the channel and sends its block: "MODULE.Field" (Param.MUTE, ...) sets it in every block of
        /// that module of the channel (EQ bands), a plain field name in the first block of the channel that has it.
        /// </summary>
        public static bool SetChannelValue(DevMess dm, string channel, string field, object value)
        {
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out var rows)) return false;
            string[] parts = field.Split('.');
            if (parts.Length == 2)
            {
                List<ModIndex> bands = ChannelRows(dm, parts[0], channel);
                return bands.Count > 0 && bands.All(r => dm.Blocks.TryGetValue(r.mdindex, out object b) && SetField(b, parts[1], value) && SendBlock(dm, r.mdindex, b));
            }
            ModIndex row = rows.FirstOrDefault(r => Row(dm, r.module, channel) == r && dm.Blocks.TryGetValue(r.mdindex, out object b) && b.GetType().GetField(field) != null);
            return row != null && SetValue(dm, row.module, row.channel, field, value);
        }

        public static bool SetField(object block, string field, object value)
        {
            FieldInfo fi = block.GetType().GetField(field);
            if (fi == null || fi.FieldType.IsArray) return false;
            if (value is bool b) value = b ? 1 : 0;
            fi.SetValue(block, fi.FieldType.IsEnum ? Enum.ToObject(fi.FieldType, value) : Convert.ChangeType(value, fi.FieldType));
            return true;
        }

        /// <summary>Reads every block of the device model (PL_FUN_AM_GET); the answers land in its blocks (DataReceive).</summary>
        public static int ReadAll(DevMess dm)
        {
            return dm == null ? 0 : dm.Blocks.Keys.ToList().Count(md => Send(dm.GUID, CFunIndex.PL_FUN_AM_GET, md));
        }
    }
}
