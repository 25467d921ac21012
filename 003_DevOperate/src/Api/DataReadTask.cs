namespace DevOperate
{
    /// <summary>Reads the main window asks of a device (work mode, scene action, remote control, presets); the answers come as DataReceive events.</summary>
    public class DataReadTask
    {
        /// <summary>Answer: DataReceive.ReadWorkModeEvents.</summary>
        public bool GetWorkMode(string guid)
        {
            return DevCmd.Send(guid, CFunIndex.PL_FUN_OPERATION_MODE_GET, 0);
        }

        /// <summary>The online test's state and strategy; answer: DataReceive.ReadJointTestParam.</summary>
        public bool ReadJointTestParam(string guid)
        {
            return DevCmd.Send(guid, CFunIndex.PL_FUN_JOINT_TEST_PARAM_GET, 0);
        }

        /// <summary>Answer: DataReceive.ReadStByActEvents.</summary>
        public bool BindData2StByAct(string guid)
        {
            return DevCmd.Send(guid, CFunIndex.PL_FUN_STBY_ACT_TYPE_GET, 0);
        }

        /// <summary>Answer: DataReceive.ReadRemoteCtrl.</summary>
        public bool GetRemoteCtrl(string guid)
        {
            return DevCmd.Send(guid, CFunIndex.PL_FUN_REMOTE_CTRL_GET, 0);
        }

        /// <summary>Which presets hold data; answer: DataReceive.PresetValidGet, DevMess.PresetValid.</summary>
        public bool BindData2PreLP(string guid)
        {
            return DevCmd.Send(guid, CFunIndex.PL_FUN_PRESET_INFO_GET, 0);
        }
    }
}
