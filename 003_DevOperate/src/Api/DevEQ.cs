using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// The EQ page's device access: the PEQ bands and the high/low-pass of a channel are the blocks of its
    /// PEQ, HPF and LPF rows in the device model; each change goes into the block and to the device (DevCmd,
    /// PL_FUN_AM_SET), a read asks the device for them (PL_FUN_AM_GET).
    /// </summary>
    public static class DevEQ
    {
        /// <summary>The input (IN..) or output (OUT..) channels of the device that have bands or a pass filter, in row order.</summary>
        public static List<string> Channels(DevMess dm, bool input)
        {
            if (dm == null || !CSysMess.ModuleDt.TryGetValue((uint)dm.ModelNo, out var rows)) return new List<string>();
            return rows.Where(r => (r.module == "PEQ" || r.module == "HPF" || r.module == "LPF") && r.channel.StartsWith(input ? "IN" : "OUT"))
                .Select(r => r.channel).Distinct().ToList();
        }

        /// <summary>The PEQ band rows of a channel ("IN1", "OUT2", "CH1"), in band order.</summary>
        public static List<ModIndex> BandRows(DevMess dm, string channel)
        {
            return DevCmd.ChannelRows(dm, "PEQ", channel);
        }

        /// <summary>The band blocks of a channel in the model (what the device last reported or was sent).</summary>
        public static List<ProPeq> Bands(DevMess dm, string channel)
        {
            return BandRows(dm, channel).Select(r => dm.Blocks.TryGetValue(r.mdindex, out object b) ? b as ProPeq : null).Where(b => b != null).ToList();
        }

        /// <summary>Sets band <paramref name="band"/> (from 0) of the channel; false when the channel has no such band or no session.</summary>
        public static bool SetBand(DevMess dm, string channel, int band, uint fc, float gain, float q, byte type, byte bypass)
        {
            ModIndex row = BandRows(dm, channel).ElementAtOrDefault(band);
            if (row == null || !(dm.Blocks.TryGetValue(row.mdindex, out object b) && b is ProPeq peq)) return false;
            peq.Fc = fc; peq.Gain = gain; peq.Q = q; peq.Type = type; peq.Bypass = bypass;
            return DevCmd.SendBlock(dm, row.mdindex, peq);
        }

        /// <summary>
        /// The EQ page's chart (AppControl.MyEqualizer) keeps a band's gain in 0.01 dB (it draws Gain / 100), the model in dB:
        /// the channel's bands shown on the chart, and a band of the chart set on the device.
        /// </summary>
        public static void ShowBands(DevMess dm, string channel, AppControl.MyEqualizer eq)
        {
            List<ProPeq> bands = Bands(dm, channel);
            for (int i = 0; i < bands.Count; i++)
                eq.SetOtherEq(channel, i, bands[i].Type, bands[i].Fc, bands[i].Gain * 100f, bands[i].Q, bands[i].Bypass);
        }

        public static bool SetBand(DevMess dm, string channel, int band, AppControl.MyEqualizer.Peq p)
        {
            return SetBand(dm, channel, band, p.Fc, p.Gain / 100f, p.Q, p.Type, p.Bypass);
        }

        /// <summary>Bypasses (1) or enables (0) every band of the channel.</summary>
        public static bool SetBypass(DevMess dm, string channel, byte bypass)
        {
            return DevCmd.SetChannelValue(dm, channel, "PEQ.Bypass", bypass);
        }

        /// <summary>The high-pass ("HPF") or low-pass ("LPF") block of the channel, null when it has none.</summary>
        public static ProHlpf Pass(DevMess dm, string module, string channel)
        {
            ModIndex row = DevCmd.Row(dm, module, channel);
            return row != null && dm.Blocks.TryGetValue(row.mdindex, out object b) ? b as ProHlpf : null;
        }

        /// <summary>Sets the high-pass ("HPF") or low-pass ("LPF") of the channel.</summary>
        public static bool SetPass(DevMess dm, string module, string channel, ushort fc, byte type, byte slope, byte enable)
        {
            ModIndex row = DevCmd.Row(dm, module, channel);
            if (row == null || !(dm.Blocks.TryGetValue(row.mdindex, out object b) && b is ProHlpf hlp)) return false;
            hlp.Fc = fc; hlp.Type = type; hlp.Slope = slope; hlp.Enable = enable;
            return DevCmd.SendBlock(dm, row.mdindex, hlp);
        }

        /// <summary>Asks the device for the channel's bands and pass filters; the answers land in the model (DataReceive).</summary>
        public static int Read(DevMess dm, string channel)
        {
            var rows = BandRows(dm, channel);
            rows.AddRange(new[] { DevCmd.Row(dm, "HPF", channel), DevCmd.Row(dm, "LPF", channel) }.Where(r => r != null));
            return rows.Count(r => DevCmd.Send(dm.GUID, CFunIndex.PL_FUN_AM_GET, r.mdindex));
        }
    }
}
