using System.Linq;

namespace DevOperate
{
    /// <summary>Unpacks a block of the device model into its field values, in frame order (FrmMatrixMix.GetInputMode).</summary>
    public class DevProtocol
    {
        private object source;

        public void SetRecSource(object block)
        {
            source = block;
        }

        public object[] UnPack()
        {
            return source == null ? new object[0] : source.GetType().GetFields().Select(f => f.GetValue(source)).ToArray();
        }
    }

    /// <summary>A device message's code (DevMess.Code: function code in the high word, module index in the low word).</summary>
    public class DeviceCmdCode
    {
        public CFunIndex Type;
        /// <summary>The two bytes of the module index, high first.</summary>
        public int[] IDs;

        public static explicit operator DeviceCmdCode(uint code)
        {
            return new DeviceCmdCode { Type = (CFunIndex)(code >> 16), IDs = new[] { (int)(code >> 8) & 0xFF, (int)code & 0xFF } };
        }

        public static explicit operator DeviceCmdCode(Command code)
        {
            return (DeviceCmdCode)(uint)code;
        }
    }

    /// <summary>The memory and input mode bytes of a device message, as the device numbers them.</summary>
    public enum Mem : byte { }
    public enum InputMode : byte { }

    public static partial class DevSettings
    {
        /// <summary>The function code of the blocks a device reports for its channels.</summary>
        public const CFunIndex ChildTypeDevice = CFunIndex.PL_FUN_AM_SET;
    }
}
