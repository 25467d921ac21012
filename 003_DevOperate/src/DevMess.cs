using System.Linq;
using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// One device's parameters: a block per module row of its product, keyed by module index (DevHelper.InlitDevMess).
    /// </summary>
    public partial class DevMess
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
        /// <summary>The work mode the matrix page last sent to the device (ProtocolNode.Set_WorkMode_Single).</summary>
        public ProWorkMode WorkMode;
        /// <summary>Inputs and outputs of the matrix: the product's GAIN rows of inputs and of outputs.</summary>
        public int? MatrixIn { get { return GainRows("IN"); } }
        public int? MatrixOut { get { return GainRows("OUT"); } }

        private int? GainRows(string dir)
        {
            if (!CSysMess.ModuleDt.TryGetValue((uint)ModelNo, out List<ModIndex> rows)) return null;
            return rows.Count(r => r.module == "GAIN" && r.channel.StartsWith(dir));
        }
        /// <summary>The FIR channels of the device (its FIR module rows), keyed by channel (FIR pages, DevDataOpr).</summary>
        public Dictionary<string, FIRParam> _dicFir = new Dictionary<string, FIRParam>();
        /// <summary>The same value as GUID.</summary>
        public string Guid { get { return GUID; } }
        /// <summary>The root of the amplifier pages' text commands and states ("KEYROOT_COM_STANBY_SET(0x02)"): the GUID.</summary>
        public string KeyRoot { get { return GUID; } }
        /// <summary>The auto-mix switches of the inputs, by channel (the home page).</summary>
        public Dictionary<string, ProAutoMix> ProAutoMixMap { get { return ProAutoMix.Map(this); } }
        /// <summary>The matrices and their mixer blocks (the home page): input mixer, pre-amp mixer, pre-stage mixer.</summary>
        public List<MatrixInfo> matrixList { get { return MatrixInfo.List(this); } }
        public Dictionary<string, ProMixer> InputMixerMap { get { return MatrixInfo.MixerMap(this, 0); } }
        public Dictionary<string, ProMixer> ProcFrgPaMixerMap { get { return MatrixInfo.MixerMap(this, 1); } }
        public Dictionary<string, ProMixer> ProcFrgMixerMap { get { return MatrixInfo.MixerMap(this, 2); } }
    }
}
