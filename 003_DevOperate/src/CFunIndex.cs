/*
 * Defines the numeric function codes as an enum backed by ushort, so each code fits in 16 bits.
 * Entries are grouped by name, not sorted by value, and the numbering has gaps. Two names can
 * share one number, and the order of SET and GET in a pair varies. Code that maps a received
 * number back to a name must allow for all of these.
 */
namespace DevOperate
{
    /// <summary>
    /// Because the underlying type is ushort, casting a member to ushort gives its code. A value
    /// above 65535 would not compile here.
    /// </summary>
    public enum CFunIndex : ushort
    {
        PL_FUN_ACK = 1,
        PL_FUN_DSP_TARGET_RESET = 2,
        PL_FUN_DEV_INFO_GET = 3,
        PL_FUN_LINK_STATUS_GET = 4,
        PL_FUN_AM_SET = 5,
        PL_FUN_AM_GET = 6,
        PL_FUN_PRESET_INFO_SET = 7,
        PL_FUN_PRESET_INFO_GET = 8,
        PL_FUN_PRESET_SAVE = 9,
        PL_FUN_PRESET_LOAD = 10,
        PL_FUN_BUAD_SET = 11,
        PL_FUN_BUAD_GET = 12,
        /// <summary>
        /// These two are declared among the codes 11 to 14 by name, but their values 1072 and 1073
        /// sit in the 1024-and-up camera range. Declaration order is therefore not value order.
        /// </summary>
        PL_FUN_CAM_COM_BAUD_SET = 1072,
        PL_FUN_CAM_COM_BAUD_GET = 1073,
        PL_FUN_DEV_ADDR_SET = 13,
        PL_FUN_DEV_ADDR_GET = 14,
        PL_FUN_PRESET_WR = 15,
        PL_FUN_PRESET_RD = 16,
        PL_FUN_GET_PRESET_NAME = 17,
        PL_FUN_PRESET_DEL = 18,
        PL_FUN_DEV_INFO_SET = 19,
        PL_FUN_MCU_SET = 20,
        PL_FUN_MCU_GET = 21,
        PL_FUN_MCU_EXP_SET = 22,
        PL_FUN_MCU_EXP_GET = 23,
        PL_FUN_DORMANCY_SET = 514,
        PL_FUN_DORMANCY_GET = 515,
        PL_FUN_OPERATION_MODE_SET = 516,
        PL_FUN_OPERATION_MODE_GET = 517,
        PL_FUN_POWER_SET = 518,
        PL_FUN_POWER_GET = 519,
        PL_FUN_TEMPERATURE_GET = 520,
        PL_FUN_DEVNAME_GET = 523,
        /// <summary>
        /// In this pair SET (522) is one below GET (523). In INIT_STATUS, GET (96) is the lower
        /// one, and FIR_PARAM has SET 128 and GET 131. A get code therefore can't be worked out
        /// from its set code by a fixed offset across the enum.
        /// </summary>
        PL_FUN_DEVNAME_SET = 522,
        PL_FUN_PASSWORD_GET = 528,
        PL_FUN_PASSWORD_SET = 527,
        PL_FUN_EXTRA_MUTE_SET = 529,
        PL_FUN_EXTRA_CH1_6_SET = 540,
        PL_FUN_EXTRA_CH1_6_GET = 541,
        PL_FUN_EXTRA_CH7_8_SET = 542,
        PL_FUN_EXTRA_CH7_8_GET = 543,
        PL_FUN_EXTRA_AUX_SET = 544,
        PL_FUN_EXTRA_AUX_GET = 545,
        PL_FUN_EXTRA_OPTIX_COAX_SET = 546,
        PL_FUN_EXTRA_OPTIX_COAX_GET = 547,
        PL_FUN_EXTRA_REMOUT_SET = 548,
        PL_FUN_EXTRA_REMOUT_GET = 549,
        /// <summary>
        /// Codes 256 to 260 form one contiguous block of their own, apart from the PL_FUN_ codes.
        /// </summary>
        PL_START_REQUEST = 256,
        PL_DATA_SIZE = 257,
        PL_DATA = 258,
        PL_ERASE_FLASH = 259,
        PL_START_BLOCK_REQUEST = 260,
        PL_FUN_BOARDCAST_ACT_SET = 32,
        PL_FUN_BOARDCAST_ACT_GET = 33,
        PL_FUN_FACTORY_NAME_SET = 34,
        PL_FUN_FACTORY_NAME_GET = 35,
        PL_FUN_EQ_BYPASS_SET = 48,
        PL_FUN_EQ_NOT_BYPASS_SET = 49,
        /// <summary>
        /// 20 and 21 are also the values of PL_FUN_MCU_SET and PL_FUN_MCU_GET. A switch can't list
        /// both names of one value as separate cases. ToString on 20 or 21 may also return either
        /// name.
        /// </summary>
        PL_FUN_HARDWARE_REV_GET = 20,
        PL_FUN_HARDWARE_REV_SET = 21,
        PL_CAM_MOTION_SET = 1024,
        PL_CAM_ZOOM_SET = 1025,
        PL_CAM_FOCUS_SET = 1026,
        PL_CAM_IRIS_SET = 1027,
        PL_CAM_PRESET_SET = 1028,
        PL_CAM_TRACK_COMM_PARAM_SET = 1040,
        PL_CAM_TRACK_COMM_PARAM_GET = 1041,
        PL_CAMERA_TRACK_MIC_SET = 1056,
        PL_CAMERA_TRACK_MIC_GET = 1057,
        PL_FUN_REMOTE_CTRL_SET = 769,
        PL_FUN_REMOTE_CTRL_GET = 770,
        PL_FUN_PRESET_LOCK_SET = 1280,
        PL_FUN_PRESET_UNLOCK_SET = 1281,
        PL_FUN_GPIO_PARAM_SET = 1296,
        PL_FUN_GPIO_PARAM_GET = 1297,
        PL_FUN_INIT_STATUS_GET = 96,
        PL_FUN_INIT_STATUS_SET = 97,
        PL_FUN_WORK_STATUS_GET = 98,
        PL_FUN_WORK_STATUS_SET = 99,
        PL_FUN_DEVICE_MARK = 100,
        PL_FUN_PROTECT_GET = 101,
        PL_FUN_PROTECT_SET = 102,
        PL_FUN_PROTECT_STATUS_GET = 114,
        PL_FUN_AMP_TEMPERATURE_GET = 103,
        PL_FUN_TEMP_LIMIT_GET = 104,
        PL_FUN_TEMP_LIMIT_SET = 105,
        PL_FUN_IMPEDANCE_GET = 106,
        PL_FUN_IMPEDANCE_SET = 107,
        PL_FUN_VOLTAGE_GET = 108,
        PL_FUN_VOLTAGE_LIMIT_GET = 109,
        PL_FUN_VOLTAGE_LIMIT_SET = 110,
        PL_FUN_AMP_POWER_GET = 111,
        PL_FUN_POWER_LIMIT_GET = 112,
        PL_FUN_POWER_LIMIT_SET = 113,
        PL_FUN_PWR_LED_STATUS_GET = 115,
        PL_FUN_PWR_LED_STATUS_SET = 116,
        PL_FUN_AMP_CURRENT_GET = 117,
        PL_FUN_CURRENT_LIMIT_GET = 118,
        PL_FUN_CURRENT_LIMIT_SET = 119,
        /// <summary>
        /// The set steps use 128 to 130 and the get steps use 131 to 133. Within this group, each
        /// get code is its set code plus 3, for example DATA_SET 129 becomes DATA_GET 132.
        /// </summary>
        PL_FUN_FIR_PARAM_SET = 128,
        PL_FUN_FIR_PARAM_GET = 131,
        PL_FUN_FIR_DATA_SET = 129,
        PL_FUN_FIR_DATA_GET = 132,
        PL_FUN_FIR_SET_END = 130,
        PL_FUN_FIR_GET_END = 133,
        PL_FUN_FIR_ACK = 134,
        PL_FUN_FIR_FORCE_END = 135,
        PL_FUN_ALL_CH_GAIN_GET = 120,
        PL_FUN_JOINT_TEST_PARAM_GET = 121,
        PL_FUN_JOINT_TEST_PARAM_SET = 122,
        PL_FUN_25Q64_PRESET_INFO_GET = 123,
        PL_FUN_25Q64_PRESET_INFO_SET = 124,
        PL_FUN_25Q64_PRESET_INFO_DELETE = 125,
        PL_FUN_CHECKED_IMPEDANCE_GET = 126,
        /// <summary>
        /// 1282 to 1285 continue directly after the preset lock codes 1280 and 1281. The
        /// control-lock codes start separately at 1312.
        /// </summary>
        PL_FUN_DEVICE_LOCK_SET = 1282,
        PL_FUN_DEVICE_LOCK_STATE_GET = 1283,
        PL_FUN_DEVICE_LOCK_UNCLOCK = 1284,
        PL_FUN_DEVICE_LOCK_ADMIN_UNCLOCK = 1285,
        PL_FUN_DEVICE_LOCK_FOR_CONTROL_SET = 1312,
        PL_FUN_DEVICE_LOCK_FOR_CONTROL_STATE_GET = 1313,
        PL_FUN_DEVICE_LOCK_FOR_CONTROL_UNCLOCK = 1314,
        PL_FUN_MAINS_VOL_GET = 144,
        PL_FUN_MAINS_CUR_GET = 145,
        PL_FUN_STBY_ACT_TYPE_GET = 146,
        PL_FUN_AMP_FAULT_STA_GET = 147,
        PL_FUN_DEV_V_I_P_UPPER_GET = 160,
        PL_FUN_DEV_V_I_P_UPPER_SET = 161,
        /// <summary>
        /// The V2 pair uses 174 and 175, not values next to 160 and 161. Callers must pick the V1
        /// or V2 number explicitly.
        /// </summary>
        PL_FUN_DEV_V_I_P_UPPER_GET_V2 = 174,
        PL_FUN_DEV_V_I_P_UPPER_SET_V2 = 175,
        PL_FUN_DEV_GAIN_VALUE_GET = 162,
        PL_FUN_DEV_GAIN_VALUE_SET = 163,
        PL_FUN_TEMPERATURE_CTL_GET = 164,
        PL_FUN_TEMPERATURE_CTL_SET = 165,
        PL_FUN_AMP_MATCH_FUNC_GET = 166,
        PL_FUN_AMP_MATCH_FUNC_SET = 167,
        PL_FUN_VIRTUAL_VI_FUNC_GET = 168,
        PL_FUN_VIRTUAL_VI_FUNC_SET = 169,
        PL_FUN_POWER_ON_EXTRA_DELAY_GET = 170,
        PL_FUN_POWER_ON_EXTRA_DELAY_SET = 171,
        PL_FUN_SENSITIVITY_ONOFF_GET = 172,
        PL_FUN_SENSITIVITY_ONOFF_SET = 173,
        PL_FUN_NO_SIGNAL_LOCK_GET = 176,
        PL_FUN_NO_SIGNAL_LOCK_SET = 177,
        /// <summary>
        /// 185 is the highest code in this range, and no codes are defined from 178 to 184.
        /// </summary>
        PL_FUN_PRESET_ALL_AM_PARAM_GET = 185,
    }
    

}
