namespace DevOperate
{
    /// <summary>Names the AGC/AEC/AFC controls look their stage up by: the module and its on-off field.</summary>
    public static class DataDefine
    {
        public const string AGC = "AGC";
        public const string ByPass = "Enable";
        /// <summary>Resource key of the control's device label.</summary>
        public const string ChannelItem = "ChannelItem";
        public const string AFC = "AFC";
        public const string AEC = "AEC";
        /// <summary>The channel types of the AEC routing: local inputs, remote inputs, outputs (AudioOutput + output group).</summary>
        public const string LocalDataki0 = "LocalDataki0";
        public const string RmtDataki0 = "RmtDataki0";
        public const string AudioOutput = "AudioOutput";
        /// <summary>Resource keys of the AEC panel: the automix values and the title (AEC + Title).</summary>
        public const string LocalData = "LocalData";
        public const string RmtData = "RmtData";
        public const string Title = "Title";
        /// <summary>Devices whose type starts with this are AEC mixers.</summary>
        public const string DevMixName = "Mix";

        /// <summary>The AEC level (the level box's position) of the current device, sent to it.</summary>
        public static bool SetAECLevel(int level)
        {
            return SetLevel("AECLEVEL", level);
        }

        /// <summary>The noise compensation level of the current device, sent to it.</summary>
        public static bool SetNoiseLevel(int level)
        {
            return SetLevel("ANCLEVEL", level);
        }

        private static bool SetLevel(string module, int level)
        {
            DevMess dm = CSysMess.CurMess;
            return level >= 0 && DevCmd.SetValue(dm, module, "ALL", "Level", (float)level) && DevCmd.SetValue(dm, module, "ALL", "Enable", 1);
        }
    }
}
