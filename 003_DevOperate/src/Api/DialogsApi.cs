using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    public partial class DevLinkGroup
    {
        /// <summary>Net link: the linked devices (GUIDs), the main device (Guid) first.</summary>
        public List<string> devs = new List<string>();
        /// <summary>Net link: per channel type ("IN", "OUT") the linked modules, each with its parameter names.</summary>
        public Dictionary<string, Dictionary<string, ArrayList>> linkParas = new Dictionary<string, Dictionary<string, ArrayList>>();
        /// <summary>Net link: each change sent to the main device also goes to the members as it is made (else only when applied).</summary>
        public bool Asyn;
    }

    /// <summary>
    /// Net link groups (FrmNetLink): devices of one product whose linked modules take the main device's parameters,
    /// sent through the core (PL_FUN_AM_SET); a device is in one net group at most.
    /// </summary>
    public partial class LinkOpr
    {
        public static List<DevLinkGroup> NetGroups = new List<DevLinkGroup>();
        private readonly bool net;

        static LinkOpr()
        {
            CSysMess.CurDMChanged += Follow;
        }

        /// <summary>Edits the net link groups.</summary>
        public LinkOpr()
        {
            net = true;
            Groups = NetGroups.Select(g => new DevLinkGroup
            {
                Guid = g.Guid, name = g.name, devs = new List<string>(g.devs), Asyn = g.Asyn,
                linkParas = g.linkParas.ToDictionary(p => p.Key, p => new Dictionary<string, ArrayList>(p.Value))
            }).ToList();
        }

        /// <summary>The devices here of a product.</summary>
        public static List<DevRelatedInfo> Devices(uint proid)
        {
            return CSysMess.GuidAndDevRel.Values.Where(r => r.ModelID == proid && r.Mess != null).OrderBy(r => r.Guid).ToList();
        }

        /// <summary>The modules of a channel type of the product, each with its parameter names (ParamsDefMap).</summary>
        public static Dictionary<string, ArrayList> Modules(uint proid, string side)
        {
            CSysMess.ModuleDt.TryGetValue(proid, out List<ModIndex> rows);
            CSysMess.ParamsDefMap.TryGetValue(proid, out List<Param> pars);
            return (rows ?? new List<ModIndex>()).Where(r => r.channel.StartsWith(side) && r.channel.Length > side.Length && char.IsDigit(r.channel[side.Length]))
                .Select(r => r.module).Distinct()
                .ToDictionary(m => m, m => new ArrayList((pars ?? new List<Param>()).Where(p => p.module == m).Select(p => p.parmname).ToList()));
        }

        /// <summary>Links the devices into a new group with main first, taking them out of their groups; fewer than two give no group.</summary>
        public DevLinkGroup UnionDevices(string main, IEnumerable<string> guids)
        {
            List<string> list = new[] { main }.Concat(guids).Where(g => g != null).Distinct().ToList();
            if (list.Count < 2) return null;
            foreach (DevLinkGroup g in Groups) g.devs.RemoveAll(list.Contains);
            Groups.RemoveAll(g => g.devs.Count < 2);
            DevLinkGroup group = new DevLinkGroup { Guid = main, name = string.Join("+", list.Select(g => CSysMess.GuidAndDevRel.TryGetValue(g, out DevRelatedInfo r) ? r.DeviceName ?? g : g)), devs = list };
            Groups.Add(group);
            return group;
        }

        /// <summary>Makes guid the group's main device (it must be a member).</summary>
        public static void SetMain(DevLinkGroup group, string guid)
        {
            if (!group.devs.Remove(guid)) return;
            group.devs.Insert(0, guid);
            group.Guid = guid;
        }

        /// <summary>Puts the edited net groups in place and sends each main device's linked modules to its members.</summary>
        private void ApplyNet()
        {
            NetGroups = Groups;
            foreach (DevLinkGroup g in NetGroups) Sync(g);
        }

        /// <summary>
        /// The main device's blocks of the linked modules (of one module index where given) go into the members' models
        /// and to the members; the count of blocks sent.
        /// </summary>
        public static int Sync(DevLinkGroup g, ushort? mdindex = null)
        {
            if (!CSysMess.GuidAndDevRel.TryGetValue(g.Guid, out DevRelatedInfo main) || main.Mess == null) return 0;
            List<DevPreset> presets = ProjectFile.Presets(main.Mess).Where(p => (mdindex == null || p.MdIndex == mdindex)
                && g.linkParas.Any(s => p.Chane.StartsWith(s.Key) && s.Value.ContainsKey(p.Module))).ToList();
            int n = 0;
            foreach (string guid in g.devs.Where(d => d != g.Guid))
            {
                if (!CSysMess.GuidAndDevRel.TryGetValue(guid, out DevRelatedInfo member) || member.Mess == null || member.ModelID != main.ModelID) continue;
                ProjectFile.Apply(member.Mess, presets);
                n += ProjectFile.Send(member.Mess, new Queue<DataFrame>(presets.Select(p => new DataFrame(CFunIndex.PL_FUN_AM_SET, p.MdIndex, p.Value))));
            }
            return n;
        }

        /// <summary>A block sent to the main device of a group that follows it at once goes to the members too.</summary>
        private static void Follow(string guid, DevRelatedInfo rel, DevMess dm)
        {
            if (dm.MessType != MessageObjs.DevMessType.SendSuccess) return;
            foreach (DevLinkGroup g in NetGroups.Where(g => g.Asyn && g.Guid == guid).ToList()) Sync(g, (ushort)((uint)dm.Code & 0xFFFF));
        }
    }
}
