using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>The matrix mixing page's routing, restore and work modes (FrmMatrixMix), as frames through DevCmd.</summary>
    public static partial class DevSettings
    {
        /// <summary>A routing message: "type mode value" (route_initial: the mode's routing at value dB; route_all_off: every crosspoint muted).</summary>
        public const string DmPara = "DM_TYPE DM_NAME DM_VALUE";

        /// <summary>The command of each work mode of the device (ProtocolNode.Set_WorkMode_Single).</summary>
        public static readonly Dictionary<ProWorkMode, string> EnModes = new Dictionary<ProWorkMode, string>
        {
            { ProWorkMode.SEP, "CMD_SEP" }, { ProWorkMode.THCV, "CMD_THCV" }, { ProWorkMode.VGA4K, "CMD_VGA4K" },
            { ProWorkMode.OTHER, "CMD_OTHER" }, { ProWorkMode.Matrix, "CMD_Matrix" }, { ProWorkMode.merge, "CMD_merge" }
        };

        /// <summary>The shown name of a work mode to its family: stereo (in n to out n) or virtual (any routing).</summary>
        public static readonly Dictionary<string, string> ModeMap = EnModes.ToDictionary(
            m => GetDisplayCommandString(m.Value), m => m.Key < ProWorkMode.Matrix ? "CMD_STEREO" : "CMD_VIRTUAL");

        /// <summary>The mode each family starts with.</summary>
        public static readonly Dictionary<string, string> LangModes = new Dictionary<string, string>
        {
            { "LANG_STEREO", EnModes[ProWorkMode.SEP] }, { "LANG_VIRTUAL", EnModes[ProWorkMode.Matrix] }
        };

        /// <summary>The work mode of the current device.</summary>
        public static ProWorkMode CurrentType { get { return CSysMess.CurMess?.WorkMode ?? ProWorkMode.SEP; } }

        /// <summary>The shown name of a mode command ("CMD_SEP" shows "SEP").</summary>
        public static string GetDisplayCommandString(string command)
        {
            return command.StartsWith("CMD_") ? command.Substring(4) : command;
        }

        /// <summary>
        /// A parameter of output outChannel's mixing: without a name, whether the output has crosspoints; with "RefNo{i}",
        /// 0x20d / 0x20b give the name of input i + 1 ("in1"), 0x20e its crosspoint (input number) for SetValueByGuid.
        /// </summary>
        public static Param GetParamByName(string outChannel, int[] ids, EffectorType type = EffectorType.GuiNodeMixing, string name = "")
        {
            if (CSysMess.CurMess == null || ids.Length != 2 || type != EffectorType.GuiNodeMixing || Crosspoint(outChannel, "IN1", out _, out _) < 0) return null;
            if (string.IsNullOrEmpty(name)) return new Param { module = "MIXER", parmname = outChannel, ParamType = type };
            if (!name.StartsWith("RefNo") || !int.TryParse(name.Substring(5), out int i) || i >= (CSysMess.CurMess.MatrixIn ?? 0)) return null;
            object value = ids[1] == 0x20e ? (object)(uint)(i + 1) : ids[1] == 0x20d || ids[1] == 0x20b ? "in" + (i + 1) : null;
            return value == null ? null : new Param { module = "MIXER", parmname = name, ParamType = type, ChannelIndex = outChannel, Value = value };
        }

        /// <summary>Routes input number input to output outChannel: opens its crosspoint, sent to the device.</summary>
        public static bool SetValueByGuid(string outChannel, uint input)
        {
            return setMute(outChannel, "IN" + input, 0);
        }

        /// <summary>Sends a routing message (DmPara) of the given mode; route_initial also sets the device's work mode.</summary>
        public static bool SendDMessage(ProWorkMode type, string message, string extra)
        {
            string[] parts = message.Split(' ');
            DevMess dm = CSysMess.CurMess;
            if (dm == null || parts.Length != 3 || !float.TryParse(parts[2], out float value)) return false;
            KeyValuePair<ProWorkMode, string> mode = EnModes.FirstOrDefault(m => GetDisplayCommandString(m.Value) == parts[1]);
            if (mode.Value == null) return false;
            if (parts[0] == "route_initial")
            {
                if (!DevCmd.Send(dm.GUID, ProtocolNode.Set_WorkMode_Single((int)mode.Key))) return false;
                dm.WorkMode = mode.Key;
                return ForEachCrosspoint(dm, (mixer, i) => mixer.Gain[i] = value);
            }
            return parts[0] == "route_all_off" && ForEachCrosspoint(dm, (mixer, i) => mixer.Mute[i] = 1);
        }

        /// <summary>A stereo mode routes input n to output n: opens (mute false) or mutes those crosspoints.</summary>
        public static bool setStereoMute(bool mute, string mode)
        {
            DevMess dm = CSysMess.CurMess;
            if (dm == null || !ModeMap.TryGetValue(mode, out string family) || family != "CMD_STEREO") return false;
            int n = System.Math.Min(dm.MatrixIn ?? 0, dm.MatrixOut ?? 0);
            return n > 0 && Enumerable.Range(1, n).All(c => setMute("OUT" + c, "IN" + c, mute ? 1 : 0));
        }

        /// <summary>Changes every crosspoint of the device's mixer blocks and sends each block once.</summary>
        private static bool ForEachCrosspoint(DevMess dm, System.Action<ProMixer, int> change)
        {
            var rows = DevCmd.Rows(dm).Where(x => x.module == "MIXER").ToList();
            return rows.Count > 0 && rows.All(row =>
            {
                if (!(dm.Blocks.TryGetValue(row.mdindex, out object block) && block is ProMixer mixer)) return false;
                for (int i = 0; i < mixer.Mute.Length; i++) change(mixer, i);
                return DevCmd.SendBlock(dm, row.mdindex, mixer);
            });
        }
    }
}
