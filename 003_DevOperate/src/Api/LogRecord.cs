namespace DevOperate
{
    /// <summary>The error log of the pages and controls (the trace listeners of the program).</summary>
    public static class LogRecord
    {
        public static void LogError(string message)
        {
            System.Diagnostics.Trace.TraceError(message);
        }
    }
}
