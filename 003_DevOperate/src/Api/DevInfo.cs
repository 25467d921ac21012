namespace DevOperate
{
    /// <summary>Texts the channel controls share: the separator of channel lists and the name prefix of devices without channel stages.</summary>
    /// <summary>Texts the channel controls share: the separator of channel lists, the name prefix of devices without channel stages, the AEC mixer types.</summary>
    public static class DevInfo
    {
        public const string SplitStr = "/";
        public const string DevDTCSName = "DTCS";
        public const string DevMix = "Mix";
        public const string DevMixPro = "MixPro";
    }
}
