using System.Collections.Generic;
using System.Text;

namespace DevOperate
{
    /// <summary>What the device dialogs share: the current device, its link groups and the receive side; device lock and unlock.</summary>
    public static class Para
    {
        public static DevRelatedInfo rel { get { return CSysMess.CurDevRel; } }
        public static List<DevLinkGroup> devLst = new List<DevLinkGroup>();
        public static DataReceive DataReceive { get { return DataReceive.Inst; } }

        /// <summary>Locks the current device with a password (answer: DataReceive.DeviceLockSetAckEvents).</summary>
        public static bool DeviceLock(string password)
        {
            return DevCmd.Send(rel?.Guid, CFunIndex.PL_FUN_DEVICE_LOCK_SET, 0, Password(password));
        }

        /// <summary>Unlocks the current device; the device checks the password (answer: DataReceive.Inst.UnLockAckEvents).</summary>
        public static bool DeviceUnLock(string password)
        {
            return DevCmd.Send(rel?.Guid, CFunIndex.PL_FUN_DEVICE_LOCK_UNCLOCK, 0, Password(password));
        }

        private static ProPassword Password(string password)
        {
            ProPassword pwd = new ProPassword();
            byte[] text = Encoding.ASCII.GetBytes(password ?? "");
            System.Array.Copy(text, pwd.Password, System.Math.Min(text.Length, pwd.Password.Length));
            return pwd;
        }
    }
}
