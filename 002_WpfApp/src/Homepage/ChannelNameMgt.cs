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

        /// <summary>The name the channel of the current device shows (ProjectFile.ChannelName).</summary>
        public string GetDisplayChanName(string chan)
        {
            return ProjectFile.ChannelName(CSysMess.CurDm, chan);
        }
    }
}
