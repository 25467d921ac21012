using System;
using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>The device side of the noise gate page: the parameters of a stage by channel.</summary>
    public static partial class DevSettings
    {
        /// <summary>The module that holds each stage's blocks.</summary>
        private static readonly Dictionary<EffectorType, string> StageModules = new Dictionary<EffectorType, string>
        {
            { EffectorType.GuiNodeDynamicProcessorNoiseGate, "NG" },
            { EffectorType.GuiNodeDynamicProcessorDrc, "COMP" }
        };

        /// <summary>
        /// The parameters of a stage of the current device: a field of the stage's block per channel of its module
        /// ("NG Threshold" of "in1").
        /// </summary>
        public static List<Param> GetParamsByType(EffectorType type)
        {
            DevMess dm = CSysMess.CurMess;
            if (dm == null || !StageModules.TryGetValue(type, out string module) || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out var rows))
                return new List<Param>();
            return rows.Where(r => r.module == module && dm.Blocks.ContainsKey(r.mdindex))
                .SelectMany(r => dm.Blocks[r.mdindex].GetType().GetFields().Where(f => !f.FieldType.IsArray)
                    .Select(f => new Param { module = module, parmname = f.Name, ParamType = type, ChannelIndex = r.channel.ToLower() }))
                .ToList();
        }

        /// <summary>Sets the first parameter of the channel's stage that match picks and sends its block.</summary>
        public static bool SetParamByChannel(EffectorType type, string channel, Func<Param, bool> match, object value)
        {
            Param p = GetParamsByType(type).FirstOrDefault(r => r.ChannelIndex == channel && match(r));
            return p != null && DevCmd.SetValue(CSysMess.CurMess, p.module, channel.ToUpper(), p.parmname, value);
        }

        /// <summary>Sets every parameter of the channel's stage that match picks and sends their blocks.</summary>
        public static bool SetParamsByChannel(EffectorType type, string channel, Func<Param, bool> match, object value)
        {
            List<Param> ps = GetParamsByType(type).Where(r => r.ChannelIndex == channel && match(r)).ToList();
            return ps.Count > 0 && ps.All(p => DevCmd.SetValue(CSysMess.CurMess, p.module, channel.ToUpper(), p.parmname, value));
        }

        /// <summary>The value the current device's model holds for the named parameter ("NG Threshold") of the channel; null when it has none.</summary>
        public static object GetValueByName(string channel, string name)
        {
            DevMess dm = CSysMess.CurMess;
            ModIndex row = dm == null ? null : DevCmd.Row(dm, name.Split(' ')[0], (channel ?? "").ToUpper());
            return row == null || !dm.Blocks.TryGetValue(row.mdindex, out object block) ? null
                : block.GetType().GetField(name.Substring(name.IndexOf(' ') + 1))?.GetValue(block);
        }

        private static Dictionary<ProWorkMode, List<ChanelInfo>> chanelMap = new Dictionary<ProWorkMode, List<ChanelInfo>>();
        private static DevMess chanelMapOf;

        /// <summary>The channels (GAIN rows) of the current device, under its work mode (DevSettings.CurrentType).</summary>
        public static Dictionary<ProWorkMode, List<ChanelInfo>> ChanelMap
        {
            get
            {
                DevMess dm = CSysMess.CurMess;
                if (dm != chanelMapOf || !chanelMap.ContainsKey(CurrentType))
                {
                    chanelMapOf = dm;
                    chanelMap.Clear();
                    chanelMap[CurrentType] = DevCmd.Rows(dm)
                        .Where(r => r.module == "GAIN")
                        .Select(r => new ChanelInfo { Name = r.channel, In1 = r.channel.StartsWith("IN") ? r.channel.ToLower() : null, Out1 = r.channel.StartsWith("OUT") ? r.channel.ToLower() : null }).ToList();
                }
                return chanelMap;
            }
        }

        /// <summary>Asks the device for the channel's block of the stage (PL_FUN_AM_GET) and notes the time in ChanelMap.</summary>
        public static bool ReadStage(EffectorType type, string channel)
        {
            DevMess dm = CSysMess.CurMess;
            ModIndex row = dm == null || !StageModules.TryGetValue(type, out string module) ? null : DevCmd.Row(dm, module, (channel ?? "").ToUpper());
            if (row == null) return false;
            foreach (ChanelInfo c in ChanelMap[CurrentType].Where(c => c.In1 == channel || c.Out1 == channel)) c.UpdateTime = DateTime.Now;
            return DevCmd.Send(dm.GUID, CFunIndex.PL_FUN_AM_GET, row.mdindex);
        }

        /// <summary>Reads the gates of every input of the current device back, so the pages show what the device holds.</summary>
        public static int ResetNG()
        {
            return GetParamsByType(EffectorType.GuiNodeDynamicProcessorNoiseGate).Select(p => p.ChannelIndex).Distinct()
                .Count(ch => ReadStage(EffectorType.GuiNodeDynamicProcessorNoiseGate, ch));
        }

        /// <summary>The number of input channels of a product.</summary>
        public static int GetInChannelCount(ProWorkMode type)
        {
            return ChanelMap.TryGetValue(type, out var chans) ? chans.Count(c => c.In1 != null) : 0;
        }
    }
}
