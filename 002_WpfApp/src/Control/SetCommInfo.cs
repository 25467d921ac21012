using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>How SetCommInfo picks the channels it keeps a value for: the channel with its links, or its position only.</summary>
    public enum ValueType { Link, Pos }

    /// <summary>The channel look-up and model keeping of the AGC/AEC/AFC controls.</summary>
    public static class SetCommInfoExtend
    {
        /// <summary>The channel number a button names ("0".."15") and the device's control chip.</summary>
        public static void GetControlChannel(this UserControl ctl, string chantype, string channel, out ushort channNO, out int chipID, bool chanLink = true)
        {
            ushort.TryParse(channel, out channNO);
            chipID = CSysMess.CurMess == null ? 0 : (int)CSysMess.CurMess.CtrChipID;
        }

        /// <summary>Keeps the value of the stage's field for the channel in the current device's model.</summary>
        public static bool SetCommInfo(this UserControl ctl, string chantype, string field, uint val, string channel, ValueType type = ValueType.Link)
        {
            ctl.GetControlChannel(chantype, channel, out ushort channNO, out int chipID, type == ValueType.Link);
            return CommDataMessage.KeepValue(CSysMess.CurMess, chantype, channNO, field, val);
        }
    }
}
