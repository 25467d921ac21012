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
            ProChanel_Name_Set block = HomeRules.Block<ProChanel_Name_Set>(CSysMess.CurDm, "NAME", chan);
            if (block == null) return chan;
            string name = Encoding.GetEncoding("GB2312").GetString(block.Name).TrimEnd('\0');
            return name == "" ? chan : name;
        }
    }
}
