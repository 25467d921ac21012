namespace DevOperate
{
    /// <summary>Names the AGC/AEC/AFC controls look their stage up by: the module and its on-off field.</summary>
    public static class DataDefine
    {
        public const string AGC = "AGC";
        public const string AFC = "AFC";
        public const string ByPass = "Enable";
        /// <summary>Resource key of the control's device label.</summary>
        public const string ChannelItem = "ChannelItem";
        /// <summary>The channel type of local inputs (AFCControl.InChannel: local or remote labels).</summary>
        public const string LocalDataki0 = "LocalDataki0";
    }
}
