namespace DevOperate
{
    /// <summary>The text reports of a zoned product that the output page follows (DevMess.Code); 0 is none.</summary>
    public enum Command
    {
        CMD_ANT_MUTE = 1,
        CMD_DANTE_VOL
    }
}
