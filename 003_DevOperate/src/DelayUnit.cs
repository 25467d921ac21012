namespace DevOperate
{
    public enum DelayUnit
    {
        /// <summary>
        /// The default value 0 is MS, so an unset field reads as milliseconds.
        /// </summary>
        MS = 0,
        CM = 1,
        FT = 2,
        M = 3,
        // The names the screens use.
        Millisecond = MS,
        Centimeter = CM,
        Feet = FT,
        Meter = M
    }
    


}
