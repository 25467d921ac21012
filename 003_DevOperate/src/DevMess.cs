namespace DevOperate
{
    /// <summary>
    /// One device's parameters.
    /// </summary>
    public class DevMess
    {
        public string GUID;
        public int ModelNo;
        public int PresetLockMax;
    }
}
