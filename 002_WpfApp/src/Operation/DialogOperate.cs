using System.Collections.Generic;
using DevOperate;
using WpfApp.Control;

namespace WpfApp
{
    /// <summary>What the amplifier pages' settings share: the ranges they take and their channels' combo boxes.</summary>
    public static class DialogOperate
    {
        /// <summary>
        /// The ranges a typed limit must lie in: current 5 ... 2000 (the floor and top step the status page's
        /// ResetTextBox keeps to), power up to that current at the 40.5 V voltage ceiling.
        /// </summary>
        public const decimal CurrentLimitMin = 5, CurrentLimitMax = 2000, VoltageLimitMin = 0, PowerLimitMin = 0, PowerLimitMax = 81000;

        /// <summary>The channels' combo boxes of a device value, by its DevMess member name ("CHANNEL_IMPEDANCE_MODE").</summary>
        public static readonly Dictionary<string, Dictionary<string, MyComboBox>> ComboBoxes = new Dictionary<string, Dictionary<string, MyComboBox>>();

        /// <summary>Shows the current device's value of each channel in its box: item value - offset.</summary>
        public static void ResetComboBox(string[] chans, string name, int offset)
        {
            if (CSysMess.CurDM == null || !ComboBoxes.TryGetValue(name, out Dictionary<string, MyComboBox> boxes)) return;
            var values = (ChannelValues<uint>)typeof(DevMess).GetProperty(name).GetValue(CSysMess.CurDM);
            foreach (string ch in chans)
            {
                if (boxes.TryGetValue(ch, out MyComboBox box) && values.TryGetValue(ch, out uint v)) box.SelectedIndex = (int)v - offset;
            }
        }
    }
}
