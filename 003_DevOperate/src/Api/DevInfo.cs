namespace DevOperate
{
    /// <summary>Texts the channel controls share: the separator of channel lists and the name prefix of devices without channel stages.</summary>
    public static class DevInfo
    {
        public const string SplitStr = "/";
        public const string DevDTCSName = "DTCS";
    }
}
