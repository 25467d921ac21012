using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace DevOperate
{
    /// <summary>
    /// Project and preset files (.plt, .pea; AppCommon): the devices' blocks saved as a SysPreset (JSON), loaded back
    /// into the devices' models and sent to connected devices; copying a channel's blocks to another channel or device.
    /// </summary>
    public static class ProjectFile
    {
        /// <summary>The project in use: its channel names (AppCommon.Current).</summary>
        public static SysPreset Current = new SysPreset();

        /// <summary>The blocks of the device (of one channel, a strip's "3" or "IN3", and of one module, where given) as file entries.</summary>
        public static List<DevPreset> Presets(DevMess dm, string channel = null, string module = null)
        {
            channel = GainSet.DevChannel(channel);
            return DevCmd.Rows(dm).Where(r => dm.Blocks.ContainsKey(r.mdindex) && (channel == null || r.channel == channel) && (string.IsNullOrEmpty(module) || r.module == module))
                .Select(r => new DevPreset { Chane = r.channel, Module = r.module, MdIndex = r.mdindex, Value = DataFrame.ObjectToBytes(dm.Blocks[r.mdindex]) }).ToList();
        }

        /// <summary>The channels of the device whose name starts with prefix ("IN", "OUT"), in module row order.</summary>
        public static List<string> Channels(DevMess dm, string prefix)
        {
            return DevCmd.Rows(dm).Select(r => r.channel).Where(c => c.StartsWith(prefix)).Distinct().ToList();
        }

        /// <summary>
        /// The name channel chan ("IN1", "OUT2") of the device shows: the text of its NAME block, else the project's name
        /// for it, else chan itself.
        /// </summary>
        public static string ChannelName(DevMess dm, string chan)
        {
            string name = DevCmd.GetValue(dm, DevItemNames.IN_NAME, chan, "Name") is byte[] text ? Encoding.GetEncoding("GB2312").GetString(text).TrimEnd('\0') : "";
            if (name == "" && chan != null) Names(chan).TryGetValue(chan, out name);
            return string.IsNullOrEmpty(name) ? chan : name;
        }

        private static Dictionary<string, string> Names(string chan)
        {
            return chan.StartsWith("OUT") ? Current.OutCHNames : Current.InCHNames;
        }

        /// <summary>Puts the project's channel names into the device's NAME blocks (16 bytes GB2312) and sends them; the count sent.</summary>
        public static int SendNames(DevMess dm)
        {
            int n = 0;
            foreach (ModIndex row in DevCmd.Rows(dm).Where(r => r.module == DevItemNames.IN_NAME && dm.Blocks.ContainsKey(r.mdindex)))
            {
                if (!Names(row.channel).TryGetValue(row.channel, out string name)) continue;
                ((ProChanel_Name_Set)dm.Blocks[row.mdindex]).Name = DevCmd.NameBytes(name);
                if (DevCmd.SendBlock(dm, row.mdindex, dm.Blocks[row.mdindex])) n++;
            }
            return n;
        }

        public static DevArchive Build(DevRelatedInfo rel)
        {
            return new DevArchive { Guid = rel.Guid, Name = rel.DeviceName, ModelNo = (uint)rel.Mess.ModelNo, Presets = Presets(rel.Mess) };
        }

        /// <summary>The project: every device that has a model, with the current channel names.</summary>
        public static SysPreset BuildProject(IEnumerable<DevRelatedInfo> rels)
        {
            return new SysPreset { InCHNames = Current.InCHNames, OutCHNames = Current.OutCHNames, Devices = rels.Where(r => r.Mess != null).Select(Build).ToList() };
        }

        public static void Save(string path, SysPreset ps)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(ps, Formatting.Indented));
        }

        /// <summary>The file's project; an empty file, or one without its devices or a device's blocks, is refused as broken (JsonException).</summary>
        public static SysPreset Load(string path)
        {
            SysPreset ps = JsonConvert.DeserializeObject<SysPreset>(File.ReadAllText(path));
            if (ps?.Devices == null || ps.Devices.Any(d => d?.Presets == null)) throw new JsonSerializationException(path + ": no devices or blocks");
            return ps;
        }

        /// <summary>Puts the file's blocks into the blocks of the model with the same module index; the count put.</summary>
        public static int Apply(DevMess dm, IEnumerable<DevPreset> presets)
        {
            int n = 0;
            foreach (DevPreset p in presets)
            {
                if (!dm.Blocks.TryGetValue(p.MdIndex, out object block) || p.Value == null || p.Value.Length != DataFrame.ObjectToBytes(block).Length) continue;
                DataReceive.RestoreObject(block, p.Value, 0);
                n++;
            }
            return n;
        }

        /// <summary>
        /// Frames of the device's blocks (of one channel where given): a write with the block for PL_FUN_AM_SET, else a read.
        /// </summary>
        public static Queue<DataFrame> Frames(DevMess dm, CFunIndex fun, string channel = null)
        {
            return new Queue<DataFrame>(Presets(dm, channel).Select(p => fun == CFunIndex.PL_FUN_AM_SET ? new DataFrame(fun, p.MdIndex, p.Value) : new DataFrame(fun, p.MdIndex)));
        }

        /// <summary>Sends the frames to the device; a written block tells the pages (CSysMess.DMChanged). The count sent.</summary>
        public static int Send(DevMess dm, Queue<DataFrame> frames)
        {
            int n = 0;
            foreach (DataFrame f in frames)
            {
                if (!DevCmd.Send(dm.GUID, f)) continue;
                if (f.Fun == CFunIndex.PL_FUN_AM_SET) CSysMess.DMChanged(dm.GUID, f.MdIndex, MessageObjs.DevMessType.SendSuccess);
                n++;
            }
            return n;
        }

        /// <summary>
        /// Opens a project or preset file: each device of the file goes into the model of the device with its GUID (else
        /// of the first other device of its model), which is then sent to the device when it is connected. The devices
        /// others (GUIDs) are paused meanwhile (DataReceive.SetPause) and resumed after. The count of devices loaded.
        /// </summary>
        public static int Open(string path, IEnumerable<string> others = null)
        {
            return Resolve(Load(path), others);
        }

        /// <summary>Puts a loaded project into the devices' models and sends them (Open).</summary>
        public static int Resolve(SysPreset ps, IEnumerable<string> others = null)
        {
            List<string> paused = (others ?? Enumerable.Empty<string>()).ToList();
            paused.ForEach(DataReceive.SetPause);
            try
            {
                Current.InCHNames = ps.InCHNames ?? new Dictionary<string, string>();
                Current.OutCHNames = ps.OutCHNames ?? new Dictionary<string, string>();
                List<DevMess> used = new List<DevMess>();
                foreach (DevArchive arc in ps.Devices)
                {
                    DevMess dm = CSysMess.GetMessForGUID(arc.Guid ?? "");
                    if (dm == null || used.Contains(dm))
                        dm = CSysMess.GuidAndMess.Values.FirstOrDefault(d => (uint)d.ModelNo == arc.ModelNo && !used.Contains(d) && ps.Devices.All(a => a.Guid != d.GUID));
                    if (dm == null || Apply(dm, arc.Presets) == 0) continue;
                    used.Add(dm);
                    Send(dm, Frames(dm, CFunIndex.PL_FUN_AM_SET));
                }
                return used.Count;
            }
            finally
            {
                paused.ForEach(DataReceive.SetResume);
            }
        }

        /// <summary>
        /// Pastes copied blocks into a channel of a device: each goes into the block of the same module at the same place
        /// among that module's blocks of the channel (EQ bands), and is sent. The count pasted.
        /// </summary>
        public static int Paste(DevMess dm, string channel, List<DevPreset> copied)
        {
            channel = GainSet.DevChannel(channel);
            List<ModIndex> rows = DevCmd.Rows(dm).Where(r => r.channel == channel && dm.Blocks.ContainsKey(r.mdindex)).ToList();
            List<DevPreset> moved = copied.GroupBy(p => p.Module).SelectMany(g =>
            {
                List<ModIndex> targets = rows.Where(r => r.module == g.Key).ToList();
                return g.Take(targets.Count).Select((p, i) => new DevPreset { Chane = channel, Module = p.Module, MdIndex = targets[i].mdindex, Value = p.Value });
            }).ToList();
            int n = Apply(dm, moved);
            Send(dm, new Queue<DataFrame>(moved.Select(p => new DataFrame(CFunIndex.PL_FUN_AM_SET, p.MdIndex, dm.Blocks[p.MdIndex]))));
            return n;
        }
    }
}
