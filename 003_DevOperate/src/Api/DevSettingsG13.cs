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
    }
}
