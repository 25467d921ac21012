using System.Text;
using DevOperate;

namespace WpfApp.Homepage
{
    /// <summary>The names the channels of the selected device show.</summary>
    public class ChannelNameMgt
    {
        private static readonly ChannelNameMgt instance = new ChannelNameMgt();

        public static ChannelNameMgt GetInstance()
        {
            return instance;
        }

        /// <summary>The name the device holds for the channel (its NAME block), else the channel itself.</summary>
        public string GetDisplayChanName(string chan)
        {
            DevMess dm = CSysMess.CurDm;
            ModIndex row = DevCmd.Row(dm, "NAME", chan);
            object block;
            if (row == null || !dm.Blocks.TryGetValue(row.mdindex, out block) || !(block is ProChanel_Name_Set)) return chan;
            string name = Encoding.GetEncoding("GB2312").GetString(((ProChanel_Name_Set)block).Name).TrimEnd('\0');
            return name == "" ? chan : name;
        }
    }
}
