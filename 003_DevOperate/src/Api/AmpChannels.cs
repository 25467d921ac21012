using System;
using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// The amplifier status page's channel settings (CSysMess.p_wndSfm) on the current device: amplifier channel n
    /// is its output n (the module index of its OUTn gain row). Each answers 0 when sent, -1 when not.
    /// </summary>
    public class AmpChannels
    {
        private static int Send(string ch, CFunIndex fun, byte[] data)
        {
            DevMess dm = CSysMess.CurDm;
            string digits = new string((ch ?? "").Where(char.IsDigit).ToArray());
            ModIndex row = digits == "" ? null : DevCmd.Row(dm, "GAIN", "OUT" + int.Parse(digits));
            return row != null && DevCmd.Send(dm.GUID, new DataFrame(fun, row.mdindex, data)) ? 0 : -1;
        }

        public int SetChannelPowerLimit(string ch, decimal value)
        {
            return Send(ch, CFunIndex.PL_FUN_POWER_LIMIT_SET, BitConverter.GetBytes((uint)value));
        }

        public int SetChannelPower(string ch, decimal value)
        {
            return Send(ch, CFunIndex.PL_FUN_POWER_SET, BitConverter.GetBytes((uint)value));
        }

        public int SetChannelVoltageLimit(string ch, decimal value)
        {
            return Send(ch, CFunIndex.PL_FUN_VOLTAGE_LIMIT_SET, BitConverter.GetBytes((uint)value));
        }

        /// <summary>The voltage and current set of each channel ("ip:port" + channel), sent together (PL_FUN_DEV_V_I_P_UPPER_SET).</summary>
        private readonly Dictionary<string, uint[]> viSet = new Dictionary<string, uint[]>();

        private int SetVI(string ch, int i, decimal value)
        {
            string key = CSysMess.CurDm?.GUID + ch;
            if (!viSet.TryGetValue(key, out uint[] vi)) viSet[key] = vi = new uint[2];
            vi[i] = (uint)value;
            return Send(ch, CFunIndex.PL_FUN_DEV_V_I_P_UPPER_SET, vi.SelectMany(BitConverter.GetBytes).ToArray());
        }

        public int SetChannelVoltageSet(string ch, decimal value)
        {
            return SetVI(ch, 0, value);
        }

        public int SetChannelCurrent(string ch, decimal value)
        {
            return SetVI(ch, 1, value);
        }

        /// <summary>The protection switches (a bit each, Protect.BIT_MASK) of the current device.</summary>
        public int SetLimit(uint mask)
        {
            return DevCmd.Send(CSysMess.CurDm?.GUID, new DataFrame(CFunIndex.PL_FUN_PROTECT_SET, 0, BitConverter.GetBytes(mask))) ? 0 : -1;
        }

        public int SetChannelCurrentLimit(string ch, decimal value)
        {
            return Send(ch, CFunIndex.PL_FUN_CURRENT_LIMIT_SET, BitConverter.GetBytes((uint)value));
        }

        /// <summary>The channel's output (work) mode.</summary>
        public int SetChannelWmod(string ch, uint mode)
        {
            return Send(ch, CFunIndex.PL_FUN_OPERATION_MODE_SET, new[] { (byte)mode });
        }

        /// <summary>The channel's impedance mode.</summary>
        public int SetChannelIMod(string ch, uint mode)
        {
            return Send(ch, CFunIndex.PL_FUN_IMPEDANCE_SET, new[] { (byte)mode });
        }
    }

    public partial class CSysMess
    {
        public static AmpChannels p_wndSfm { get; } = new AmpChannels();
    }
}
