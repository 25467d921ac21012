using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// One device's parameters: a block per module row of its product, keyed by module index (DevHelper.InlitDevMess).
    /// </summary>
    public class DevMess
    {
        public string GUID;
        public int ModelNo;
        public int PresetLockMax;
        public Dictionary<ushort, object> Blocks = new Dictionary<ushort, object>();
        /// <summary>Presets that hold data (PL_FUN_PRESET_INFO_GET), one bit each.</summary>
        public bool[] PresetValid = new bool[32];
        /// <summary>The device is locked with a password (lock state, lock and unlock answers; FrmDeviceLockUnLock).</summary>
        public bool i_activelock;
        /// <summary>Address, preset and product of the device (DevUdp.rxc_device_init).</summary>
        public BaseMode pBim = new BaseMode();
        /// <summary>The channel link groups of all devices (CSysMess.GroupList).</summary>
        public static IEnumerable<DevLinkGroup> _devLinkGroups { get { return CSysMess.GroupList; } }
        /// <summary>The block last sent to or received from the device, and which of the two (CSysMess.CurDMChanged).</summary>
        public object Mess;
        public MessageObjs.DevMessType MessType;
        /// <summary>The FIR channels of the device (its FIR module rows), keyed by channel (FIR pages, DevDataOpr).</summary>
        public Dictionary<string, FIRParam> _dicFir = new Dictionary<string, FIRParam>();
        /// <summary>The same value as GUID.</summary>
        public string Guid { get { return GUID; } }
    }
}
