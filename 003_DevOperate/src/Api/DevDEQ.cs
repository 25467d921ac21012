using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>A value of a dynamic EQ block: the field between "DEQ" and "Value" of its ProDeq (DEQGainValue is the most gain).</summary>
    public enum Tag
    {
        DEQModeValue, DEQThresholdValue, DEQQValue, DEQRatioValue, DEQGainValue, DEQAttackValue, DEQFcValue, DEQReleaseValue, DEQTypeValue, DEQBypassValue
    }

    public enum DevDetailType { Dev_Connect, Dev_Disconnect }

    public class DevAuto { public bool[] Bypass = new bool[(int)ChannelTypeInt.Gain_Rx + 1]; }

    /// <summary>
    /// The dynamic EQ page's device access: the DEQ blocks of a channel are its DEQ rows in the device model,
    /// block xh (from 0) in row order; a change goes into the block and to the device (DevCmd, PL_FUN_AM_SET), a read
    /// asks the device for them (PL_FUN_AM_GET).
    /// </summary>
    public static class DevDEQ
    {
        /// <summary>Block xh (from 0) of the channel's DEQ rows, null when it has none.</summary>
        private static ModIndex Row(DevMess dm, string channel, int xh)
        {
            return DevCmd.ChannelRows(dm, "DEQ", channel).ElementAtOrDefault(xh);
        }

        private static string Field(Tag tag)
        {
            string name = tag.ToString();
            return name.Substring(3, name.Length - 8);
        }

        /// <summary>The value of block xh of the channel as the model holds it, null when there is no such block.</summary>
        public static object GetTagValue(this DevMess dm, Tag tag, string channel, int xh)
        {
            ModIndex row = Row(dm, channel, xh);
            return row != null && dm.Blocks.TryGetValue(row.mdindex, out object b) ? b.GetType().GetField(Field(tag)).GetValue(b) : null;
        }

        /// <summary>Sets the value in block xh of the channel and sends the block; false when there is no such block or no session.</summary>
        public static bool SetTagValue(this DevMess dm, Tag tag, string channel, int xh, object value)
        {
            ModIndex row = Row(dm, channel, xh);
            return row != null && dm.Blocks.TryGetValue(row.mdindex, out object b) && DevCmd.SetField(b, Field(tag), value) && DevCmd.SendBlock(dm, row.mdindex, b);
        }

        /// <summary>The channels with DEQ blocks, in row order.</summary>
        public static List<string> Channels(DevMess dm)
        {
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out var rows)) return new List<string>();
            return rows.Where(r => r.module == "DEQ").OrderBy(r => r.xh).Select(r => r.channel).Distinct().ToList();
        }

        /// <summary>
        /// The page's text command as frames: "2-&lt;PEQ_rx0 + n&gt;" reads the DEQ blocks of channel n. The count of reads
        /// sent; other commands name nothing this device model holds and send none.
        /// </summary>
        public static int NetSend(DevMess dm, string cmd)
        {
            string[] p = cmd.Split('-');
            string channel = p.Length == 2 && p[0] == "2" && int.TryParse(p[1], out int code) ? Channels(dm).ElementAtOrDefault(code - (int)ChannelTypeInt.PEQ_rx0) : null;
            return channel == null ? 0 : Enumerable.Range(0, 3).Count(xh => Read(dm, channel, xh));
        }

        /// <summary>Asks the device for block xh of the channel; the answer lands in the model (DataReceive).</summary>
        public static bool Read(DevMess dm, string channel, int xh)
        {
            ModIndex row = Row(dm, channel, xh);
            return row != null && DevCmd.Send(dm.GUID, CFunIndex.PL_FUN_AM_GET, row.mdindex);
        }
    }
}
