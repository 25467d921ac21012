using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>The values of one stage of a device (InfoDeal.FindCurComm): one parameter per channel row.</summary>
    public class CommInfo
    {
        public string Module;
        public List<CommParam> Parameters = new List<CommParam>();
    }

    /// <summary>A channel's value of the stage (its on-off field): Channel is the row's position, ChipID the device's control chip.</summary>
    public class CommParam
    {
        public ushort Channel;
        public int ChipID;
        public uint Value;
    }
}
