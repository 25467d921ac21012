using System.Linq;

namespace DevOperate
{
    /// <summary>The device side of the matrix mixing page.</summary>
    public static partial class DevSettings
    {
        /// <summary>
        /// Mutes (1) or opens (0) the crosspoint of input inChannel on output outChannel: entry (out - 1) * inputs + (in - 1)
        /// of the MIXER block of the current device (channel outChannel, or one block "ALL"), sent to the device.
        /// </summary>
        public static bool setMute(string outChannel, string inChannel, int mute)
        {
            DevMess dm = CSysMess.CurMess;
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out var rows)) return false;
            ModIndex row = DevCmd.Row(dm, "MIXER", outChannel) ?? DevCmd.Row(dm, "MIXER", "ALL");
            if (row == null || !dm.Blocks.TryGetValue(row.mdindex, out object block) || !(block is ProMixer mixer)) return false;
            int inputs = rows.Count(r => r.module == "GAIN" && r.channel.StartsWith("IN"));
            int index = int.Parse(new string(inChannel.Where(char.IsDigit).ToArray())) - 1;
            if (row.channel == "ALL") index += (int.Parse(new string(outChannel.Where(char.IsDigit).ToArray())) - 1) * inputs;
            if (index < 0 || index >= mixer.Mute.Length) return false;
            mixer.Mute[index] = (byte)mute;
            return DevCmd.SendBlock(dm, row.mdindex, mixer);
        }
    }
}
