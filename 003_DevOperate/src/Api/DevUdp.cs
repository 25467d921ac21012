using System;

namespace DevOperate
{
    /// <summary>Codes and timing of the FIR transfer (DevDataOpr).</summary>
    public static class Order
    {
        /// <summary>Reads the coefficients of a FIR channel.</summary>
        public const CFunIndex CHANNEL_WR = CFunIndex.PL_FUN_FIR_DATA_GET;
        /// <summary>Coefficients per frame.</summary>
        public const uint FIR_LEN = 69;
        /// <summary>The chunk number FirGetEvent passes when the device has sent the last one (PL_FUN_FIR_GET_END).</summary>
        public const int FINISHED_CHK = -1;
        public static TimeSpan Timeout = TimeSpan.FromSeconds(5);

        public static bool TimeoutSpan(DateTime lastTime)
        {
            return DateTime.Now - lastTime > Timeout;
        }
    }

    /// <summary>
    /// Device commands of the main window and DevDataOpr; a device is addressed by its session key
    /// (DevRelatedInfo.PDevice). Each goes to the device through DevCmd.
    /// </summary>
    public static class DevUdp
    {
        /// <summary>The device's address; 0xff while it has no session.</summary>
        public static byte getAdress(DevRelatedInfo rel)
        {
            return rel != null && TcpOpr.ditTcpObj.ContainsKey(rel.Guid) ? rel.proMode.LocalAddr : (byte)0xff;
        }

        public static int getPort(DevRelatedInfo rel)
        {
            return rel.Port;
        }

        /// <summary>Reads every block of the device (from preset presetNo when not 0) into its DevMess.</summary>
        public static void rxc_all_read(string pDevice, byte presetNo)
        {
            if (presetNo != 0) DevCmd.Send(pDevice, CFunIndex.PL_FUN_PRESET_LOAD, 0, new ArrayByte { Data = new[] { presetNo } });
            DevCmd.Send(pDevice, CFunIndex.PL_FUN_PRESET_INFO_GET, 0);
            DevCmd.ReadAll(CSysMess.GetMessForGUID(pDevice));
        }

        /// <summary>Whether the blocks of key can be written now: the current device has a session.</summary>
        public static bool GetWriteStatu2(string key)
        {
            return CSysMess.CurGUID != null && TcpOpr.ditTcpObj.ContainsKey(CSysMess.CurGUID);
        }

        /// <summary>Sends one frame; 0 when sent, 1 when the device has no session.</summary>
        public static byte rxc_datafrm_send(string pDevice, DataFrame frame)
        {
            return DevCmd.Send(pDevice, frame) ? (byte)0 : (byte)1;
        }

        /// <summary>Gives the device at address addr (254: any) the address in bm.</summary>
        public static void rxc_device_init(string pDevice, byte addr, BaseMode bm)
        {
            DevCmd.Send(pDevice, new DataFrame(CFunIndex.PL_FUN_DEV_ADDR_SET, 0, new ArrayByte { Data = new[] { bm.LocalAddr } }) { Addr = addr });
        }

        /// <summary>Resets the device's DSP data.</summary>
        public static void rxc_system_clear(string pDevice, byte address)
        {
            DevCmd.Send(pDevice, new DataFrame(CFunIndex.PL_FUN_DSP_TARGET_RESET, 0, new ArrayByte { Data = new byte[] { 1 } }) { Addr = address });
        }

        /// <summary>Loads the preset (project) the device works with.</summary>
        public static void SetProject(string pDevice, byte project)
        {
            DevCmd.Send(pDevice, CFunIndex.PL_FUN_PRESET_LOAD, 0, new ArrayByte { Data = new[] { project } });
        }
    }
}
