namespace DevOperate
{
    /// <summary>Names the AGC/AEC/AFC controls look their stage up by: the module and its on-off field.</summary>
    public static class DataDefine
    {
        public const string AGC = "AGC";
        public const string ByPass = "Enable";
        /// <summary>Resource key of the control's device label.</summary>
        public const string ChannelItem = "ChannelItem";
    }
}
