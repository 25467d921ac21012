namespace DevOperate
{
    /// <summary>The items a device report names (DevMess.para): the module of the block that changed.</summary>
    public static class DevItemNames
    {
        public const string IN_VOLUME = "GAIN";
        public const string IN_INPUT_MODE = "INMODE";
        public const string IN_SENSITIVITY = "INSENS";
        public const string IN_NAME = "NAME";
        public const string IN_48V = "PHANTOM";
        public const string SYS_POWER = "PHANTOM";
        public const string OUT_OUTPUT_TEST_STATUS = "PINK";
    }

    public class DevItem { public string Name; }

    /// <summary>The relays of a channel ("all": every channel) that the input page restores after a power change.</summary>
    public class RestoreRelay
    {
        public string Channel;

        public RestoreRelay(string channel)
        {
            Channel = channel;
        }
    }
}
