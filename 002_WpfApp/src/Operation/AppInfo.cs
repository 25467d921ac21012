namespace WpfApp.Operation
{
    /// <summary>What the program knows about its setup.</summary>
    public static class AppInfo
    {
        /// <summary>The device carries a Dante card (its channel names are edited the same way).</summary>
        public static bool IsCardDante;
        /// <summary>The progress window now open, if any.</summary>
        public static System.Windows.Window ProgressForm;
    }
}
