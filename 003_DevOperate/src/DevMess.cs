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
        /// <summary>
        /// The code of Mess: PL_FUN_AM_SET in the high word and its module index in the low word (as DeviceCmdCode, FrmMatrixMix),
        /// or the command of a zoned product's last text report (FrmOutput); Source is Mess.
        /// </summary>
        public Command Code;
        public object Source { get { return Mess; } }
        /// <summary>The last text report of a zoned product: its one-byte value, its text fields (FrmOutput).</summary>
        public byte Byte;
        public string[] Str;
        /// <summary>The items of the block last changed (Mess): its module (DevItemNames); null before a change.</summary>
        public List<DevItem> para
        {
            get
            {
                ushort md = Blocks.FirstOrDefault(kv => kv.Value == Mess && Mess != null).Key;
                ModIndex row = DevCmd.Rows(this).Find(r => r.mdindex == md);
                return row == null ? null : new List<DevItem> { new DevItem { Name = row.module } };
            }
        }
        /// <summary>The work mode the matrix page last sent to the device (ProtocolNode.Set_WorkMode_Single).</summary>
        public ProWorkMode WorkMode;
        /// <summary>The route lock as "routes,input,output" (ProtocolNode.RouteLock_Bit); empty while no read of it exists.</summary>
        public string RouteLock = "";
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
        /// <summary>The sources the dynamic EQ page's buttons pick (FrmDEQ), and the Dante channel it picked last.</summary>
        public const string AudioInChannel = "AudioIn", AnalogInChannel = "AnalogIn", DanteInChannel = "DanteIn", LocalOutChannel = "LocalOut", MonitorOutChannel = "MonitorOut", DanteOutChannel = "DanteOut";
        public static int DanteChan;
        /// <summary>The paths the device has (a flag per ChannelTypeInt tx/rx code); none until a device reports one.</summary>
        public DevAuto DevAuto = new DevAuto();
        /// <summary>Linked (a TCP session is open) or not.</summary>
        public DevDetailType UIType { get { return TcpOpr.ditTcpObj.ContainsKey(GUID ?? "") ? DevDetailType.Dev_Connect : DevDetailType.Dev_Disconnect; } }
        /// <summary>The same value as GUID.</summary>
        public string Guid { get { return GUID; } }
        /// <summary>The control chip the channel controls address (a device here has one).</summary>
        public uint CtrChipID = 1;
        /// <summary>The product family (DevList devinterface), how the device is reached, its firmware ("Virtual" for a device without hardware).</summary>
        public string DevType { get { return CSysMess.ProInterface.TryGetValue((uint)ModelNo, out DevInterface itfc) ? itfc.ToString() : ""; } }
        public string ConnectType { get { return "TCP"; } }
        public string FW = "";
        /// <summary>The GUID while no session to the device is connected (the device is known only from its information), else null.</summary>
        public string InfoGUID { get { return GUID != null && TcpOpr.ditTcpObj.TryGetValue(GUID, out var session) && session.IsConnected ? null : GUID; } }
        /// <summary>The root of the amplifier pages' text commands and states ("KEYROOT_COM_STANBY_SET(0x02)"): the GUID.</summary>
        public string KeyRoot { get { return GUID; } }
        /// <summary>The auto-mix switches of the inputs, by channel (the home page).</summary>
        public Dictionary<string, ProAutoMix> ProAutoMixMap { get { return ProAutoMix.Map(this); } }
        /// <summary>The matrices and their mixer blocks (the home page): input mixer, pre-amp mixer, pre-stage mixer.</summary>
        public List<MatrixInfo> matrixList { get { return MatrixInfo.List(this); } }
        public Dictionary<string, ProMixer> InputMixerMap { get { return MatrixInfo.MixerMap(this, 0); } }
        public Dictionary<string, ProMixer> ProcFrgPaMixerMap { get { return MatrixInfo.MixerMap(this, 1); } }
        public Dictionary<string, ProMixer> ProcFrgMixerMap { get { return MatrixInfo.MixerMap(this, 2); } }
        /// <summary>The networked path devices by GUID (none are found on this product line: the AGC page then links no channels).</summary>
        public static Dictionary<string, PathDevice> DevList = new Dictionary<string, PathDevice>();
        /// <summary>The AGC on-off of the receive and transmit paths when no path device is known.</summary>
        public static bool DanteRxBypass, DanteTxBypass;
        /// <summary>The channel names of the inputs and outputs by their colour (button text).</summary>
        public static Dictionary<string, string> InputchannelDictionary = new Dictionary<string, string>();
        public static Dictionary<string, string> OutputchannelDictionary = new Dictionary<string, string>();
        /// <summary>The device's name (its DevRelatedInfo's DeviceName).</summary>
        public string DevName { get { return CSysMess.GuidAndDevRel.TryGetValue(GUID ?? "", out DevRelatedInfo rel) ? rel.DeviceName ?? "" : ""; } }
        /// <summary>The number of input channels (GAIN rows of the inputs).</summary>
        public uint ChannelNum { get { return (uint)(GainRows("IN") ?? 0); } }
    }
}
