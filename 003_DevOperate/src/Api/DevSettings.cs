using System.Linq;

namespace DevOperate
{
    /// <summary>The device side of the matrix mixing page.</summary>
    public static partial class DevSettings
    {
        /// <summary>
        /// The crosspoint of input inChannel on output outChannel: entry (out - 1) * inputs + (in - 1) of the MIXER block
        /// of the current device (channel outChannel, or one block "ALL"); -1 when the device has none.
        /// </summary>
        public static int Crosspoint(string outChannel, string inChannel, out ProMixer mixer, out ushort mdindex)
        {
            mixer = null;
            mdindex = 0;
            DevMess dm = CSysMess.CurMess;
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out var rows)) return -1;
            ModIndex row = DevCmd.Row(dm, "MIXER", outChannel) ?? DevCmd.Row(dm, "MIXER", "ALL");
            if (row == null || !dm.Blocks.TryGetValue(row.mdindex, out object block) || !(block is ProMixer)) return -1;
            mixer = (ProMixer)block;
            mdindex = row.mdindex;
            int inputs = rows.Count(r => r.module == "GAIN" && r.channel.StartsWith("IN"));
            int index = int.Parse(new string(inChannel.Where(char.IsDigit).ToArray())) - 1;
            if (row.channel == "ALL") index += (int.Parse(new string(outChannel.Where(char.IsDigit).ToArray())) - 1) * inputs;
            return index < 0 || index >= mixer.Mute.Length ? -1 : index;
        }

        /// <summary>Mutes (1) or opens (0) the crosspoint of input inChannel on output outChannel, sent to the device.</summary>
        public static bool setMute(string outChannel, string inChannel, int mute)
        {
            int index = Crosspoint(outChannel, inChannel, out ProMixer mixer, out ushort mdindex);
            if (index < 0) return false;
            mixer.Mute[index] = (byte)mute;
            return DevCmd.SendBlock(CSysMess.CurMess, mdindex, mixer);
        }

        /// <summary>Sets the gain (dB) of the crosspoint of input inChannel on output outChannel, sent to the device.</summary>
        public static bool setGain(string outChannel, string inChannel, float gain)
        {
            int index = Crosspoint(outChannel, inChannel, out ProMixer mixer, out ushort mdindex);
            if (index < 0) return false;
            mixer.Gain[index] = gain;
            return DevCmd.SendBlock(CSysMess.CurMess, mdindex, mixer);
        }
    }
}
