using DevOperate;

namespace WpfApp.Homepage
{
    /// <summary>The lock state the home page's blocks ask for: the program's preset lock (CSysMess.PresetLockStatus).</summary>
    public class SelectableButtonCache
    {
        private static readonly SelectableButtonCache instance = new SelectableButtonCache();

        public static SelectableButtonCache GetInstance()
        {
            return instance;
        }

        /// <summary>Whether the block element may not be changed.</summary>
        public bool GetIsLock(object element)
        {
            return CSysMess.PresetLockStatus.IsLocked;
        }
    }
}
