using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>GPIO and control codes of the device dialogs, sent to the current device.</summary>
    public static class Protocol
    {
        /// <summary>Sets what a GPIO pin does (PL_FUN_GPIO_PARAM_SET).</summary>
        public static bool setGpioParam(byte gpioNo, byte type, byte value)
        {
            return DevCmd.Send(CSysMess.CurGUID, CFunIndex.PL_FUN_GPIO_PARAM_SET, 0, new ProGPIO { Index = gpioNo, Type = type, Value = value });
        }

        /// <summary>A control code for a central controller: head, the value (one byte, or two big-endian above 255), end; e.g. 7E-01-7D.</summary>
        public static byte[] Control(byte[] frameHead, byte frameEnd, ushort valType)
        {
            List<byte> code = new List<byte>(frameHead);
            if (valType > 0xFF) code.Add((byte)(valType >> 8));
            code.Add((byte)valType);
            code.Add(frameEnd);
            return code.ToArray();
        }
    }

    /// <summary>Commands of the work mode page (SmallWorkMode), sent with DevRelatedInfo.SendCmd.</summary>
    public static class ProtocolNode
    {
        public static DataFrame Set_WorkMode_Single(int mode)
        {
            return new DataFrame(CFunIndex.PL_FUN_OPERATION_MODE_SET, 0, new ProAMPOutMode { Mode = (byte)mode });
        }
    }
}
