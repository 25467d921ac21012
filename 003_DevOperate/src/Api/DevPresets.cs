using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    // The preset grid DevDataOpr reads and writes (factory load/save, read flags, channel sync): per channel the rows of
    // parameters of each preset, the first of a row a StringParam naming the channel.

    public partial class DevMess
    {
        /// <summary>Per channel, the parameter rows of each preset (row [preset][0] is the channel's StringParam).</summary>
        public List<Param[][]> _devPreset = new List<Param[][]>();
        /// <summary>The values a factory file or a sync gives each channel, by channel name.</summary>
        public Dictionary<string, object> _dicPreset = new Dictionary<string, object>();
        /// <summary>Parameters are being loaded into the model (not sent while set).</summary>
        public bool _isSyning;
        public int TotalRowCount;
        public int _totalColumnCount;
        /// <summary>The device's address (pBim).</summary>
        public byte LocalAddr { get { return pBim.LocalAddr; } }
        /// <summary>The FIR frames waiting to be sent to the device.</summary>
        public Queue<DataFrame> FrameList = new Queue<DataFrame>();
        /// <summary>A channel link is being set up (cleared when reads are cancelled).</summary>
        public static bool _isInitLink;
    }

    public partial class Param
    {
        /// <summary>The parameter was changed and is to be written / read.</summary>
        public bool KeyChanged;
        public ParamProperty FromProperty = new ParamProperty();
    }

    /// <summary>A parameter's value as the preset grid keeps it: operation, sign (what reads it), value, value before the change.</summary>
    public class ParamProperty
    {
        public string Oper = "";
        public string Sign = "";
        public object Value;
        public object OldValue;
    }

    /// <summary>The first parameter of a preset row: the channel's name.</summary>
    public class StringParam : Param
    {
        public string ChnName;
    }

    public partial class DevLinkGroup
    {
        /// <summary>The devices of the group as sources: each member device (Guid) with its kind ("Input").</summary>
        public List<SourceAccess> SourceIct { get { return chans.Select(c => new SourceAccess { Guid = Guid, Type = c.StartsWith("IN") ? "Input" : "Output" }).ToList(); } }
    }

    public class SourceAccess
    {
        public string Guid;
        public string Type;
    }

    public partial class BaseMode
    {
        /// <summary>The device has analog inputs (products with IN rows).</summary>
        public byte adMode { get { return (byte)(CSysMess.ModuleDt.TryGetValue(ProductId, out List<ModIndex> rows) && rows.Any(r => r.channel.StartsWith("IN")) ? 1 : 0); } }
        /// <summary>The coefficients of each FIR channel of the product (a chunk of Order.FIR_LEN per FIR row).</summary>
        public int[] firDepth { get { return CSysMess.ModuleDt.TryGetValue(ProductId, out List<ModIndex> rows) ? rows.Where(r => r.module == "FIR").Select(r => (int)Order.FIR_LEN).ToArray() : new int[0]; } }
    }

    public partial class DevRelatedInfo
    {
        /// <summary>The last acknowledge result of the device.</summary>
        public NetExact NET_Exact = new NetExact();
    }

    public class NetExact
    {
        public uint NetErrStatus;
    }

    public partial class DataFrame
    {
        /// <summary>Byte i of the frame as sent.</summary>
        public byte this[int i] { get { return ToBytes()[i]; } }
    }
}
