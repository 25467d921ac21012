namespace DevOperate
{
    /// <summary>The operator's permission for guarded operations (AutoMixChannel gain entry, ANCControl outputs).</summary>
    public static class XmlHelper
    {
        /// <summary>An operation guarded by a permission check runs only for the administrator (CSysMess.IsAdmin); it refuses otherwise.</summary>
        public static bool PermiCheck(string operation)
        {
            return !string.IsNullOrEmpty(operation) && CSysMess.IsAdmin;
        }
    }
}
