namespace DevOperate.MessageClass
{
    /// <summary>Answer to an unlock (PL_FUN_DEVICE_LOCK_UNCLOCK): 0 = unlocked, else the password was wrong.</summary>
    public class DeviceLock_UnlockAck { public byte Result; }
}
