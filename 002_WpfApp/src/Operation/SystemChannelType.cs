namespace WpfApp
{
    /// <summary>The side of a channel: its gain strip is gainIn n or gainOut n.</summary>
    public enum SystemChannelType
    {
        Input,
        Output,
    }
}
