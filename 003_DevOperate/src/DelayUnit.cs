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

    /// <summary>
    /// Delay time and distance (the delay page's units): sound travels 343 m/s, 34.3 cm per ms; 1 m is 3.28084 ft.
    /// </summary>
    public static class DelayConvert
    {
        public static double MsToOther(double ms, DelayUnit unit)
        {
            switch (unit)
            {
                case DelayUnit.CM: return ms * 34.3f;
                case DelayUnit.M: return ms * 0.343f;
                case DelayUnit.FT: return ms * 0.343f * 3.28084f;
                default: return ms;
            }
        }

        public static double OtherToMs(double val, DelayUnit unit)
        {
            switch (unit)
            {
                case DelayUnit.CM: return val / 34.3f;
                case DelayUnit.M: return val / 0.343f;
                case DelayUnit.FT: return val / 0.343f / 3.28084f;
                default: return val;
            }
        }
    }
}
