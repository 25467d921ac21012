using System.Collections.Generic;
using System.Linq;
using DevOperate;

namespace WpfApp.Form
{
    /// <summary>The input channels a change on the input page applies to: the picked one and those linked with it.</summary>
    public static class DataHelper
    {
        /// <summary>The current input channel ("CH" + FrmBase.InChannel) and its linked channels.</summary>
        public static List<string> GetCurrentChannels()
        {
            return GetSyncChannel("CH" + FrmBase.InChannel);
        }

        /// <summary>The channel first, then the other channels of the current device's link groups that hold it.</summary>
        public static List<string> GetSyncChannel(string chan)
        {
            var list = new List<string> { chan };
            string guid = CSysMess.CurMess == null ? null : CSysMess.CurMess.GUID;
            foreach (DevLinkGroup g in CSysMess.GroupList.Where(g => g.Guid == guid && g.chans.Contains(chan)))
                list.AddRange(g.chans.Where(c => !list.Contains(c)));
            return list;
        }
    }
}
