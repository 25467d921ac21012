using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// Edits the channel link groups of one device (CSysMess.GroupList, which the pages follow when
    /// a linked channel changes): a channel is in one group at most; Apply keeps the edit.
    /// </summary>
    public partial class LinkOpr
    {
        private readonly string guid;
        public List<DevLinkGroup> Groups;

        public LinkOpr(string guid)
        {
            this.guid = guid;
            Groups = CSysMess.GroupList.Where(g => g.Guid == guid)
                .Select(g => new DevLinkGroup { Guid = g.Guid, name = g.name, chans = new List<string>(g.chans) }).ToList();
        }

        /// <summary>The channels of a side ("IN", "OUT") of the device's product, in order.</summary>
        public static List<string> Channels(DevMess dm, string side)
        {
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out List<ModIndex> rows)) return new List<string>();
            return rows.Where(r => r.module == "GAIN" && r.channel.StartsWith(side) && char.IsDigit(r.channel[side.Length]))
                .Select(r => r.channel).Distinct().ToList();
        }

        /// <summary>Links the channels into a new group, taking them out of the groups they were in; fewer than two give no group.</summary>
        public DevLinkGroup Union(IEnumerable<string> chans)
        {
            List<string> list = chans.Distinct().ToList();
            if (list.Count < 2) return null;
            foreach (DevLinkGroup g in Groups) g.chans.RemoveAll(list.Contains);
            Groups.RemoveAll(g => g.chans.Count < 2);
            DevLinkGroup group = new DevLinkGroup { Guid = guid, name = string.Join("+", list), chans = list };
            Groups.Add(group);
            return group;
        }

        public void Break(DevLinkGroup group)
        {
            Groups.Remove(group);
        }

        /// <summary>Puts the edited groups in place of the device's groups.</summary>
        public void Apply()
        {
            if (net)
            {
                ApplyNet();
                return;
            }
            CSysMess.GroupList = new ConcurrentBag<DevLinkGroup>(CSysMess.GroupList.Where(g => g.Guid != guid).Concat(Groups));
        }
    }
}
