using System;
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
