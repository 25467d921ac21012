namespace DevOperate
{
    public enum Net_Module_Verify
    {
        /// <summary>
        /// No parity is 0x04, not 0, so zero means odd parity and an all-zero field does not mean
        /// no parity.
        /// </summary>
        NET_MODULE_VERIFY_NULL = 0x04,      // 串口校验类型 无校验
        NET_MODULE_VERIFY_ODD = 0x00,       // 串口校验类型 奇  
        NET_MODULE_VERIFY_EVEN = 0x01,      // 串口校验类型 偶
        NET_MODULE_VERIFY_MARK = 0x02,      // 串口校验类型 标记
        NET_MODULE_VERIFY_SPACE = 0x03      // 串口校验类型 空格
    }
    



}
