using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// The channel codes of the text commands: the AGC channels the second AGC page (FrmAGC) addresses by name
    /// ("in0": the row of the AGC module), the path stages whose bypass FrmDEQ shows (indexes of DevAuto.Bypass),
    /// and the first dynamic EQ channel (FrmDEQ's "2-&lt;PEQ_rx0 + n&gt;").
    /// </summary>
    public enum ChannelTypeInt
    {
        in0, in1, in2, in3, in4, in5, in6, in7, in8, in9, in10, in11, in12, in13, in14, in15,
        Dante_Tx, EQ_Tx, DRC_Tx, Gain_Tx, Dante_Rx, EQ_Rx, DRC_Rx, Gain_Rx, PEQ_rx0 = 31
    }

    /// <summary>An audio channel of a networked path device: its number, whether it is on, its colour (name) and its link.</summary>
    public class AudioChannel
    {
        public int ChanID;
        public bool ChanEnable;
        public string ChanColor;
        public string ChanType;
        public string[] LinkActiveChans = new string[0];
    }

    /// <summary>A named parameter of a path device, with the value it had before a channel took it over (Origin).</summary>
    public class Param<T>
    {
        public string ParamName;
        public object Value;
        public double? Origin;
    }

    /// <summary>A networked path device (audio network transmitter) the AGC page links channels through.</summary>
    public class PathDevice
    {
        public string TxIP;
        public bool DanteRxBypass;
        public bool DanteTxBypass;
        public List<AudioChannel> ChannelList = new List<AudioChannel>();
        public List<Param<double>> ParamList = new List<Param<double>>();
    }
}
