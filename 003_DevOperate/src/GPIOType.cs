using System;

namespace DevOperate
{
    /// <summary>
    /// What a GPIO parameter control picks: an input or an output channel (FrmGPIO).
    /// </summary>
    public enum GPIOType
    {
        Input,
        Output
    }
}
