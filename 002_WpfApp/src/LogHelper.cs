/*
 * Writes log lines to System.Diagnostics.Trace through one shared writer.
 */
using System;
using System.Diagnostics;

namespace WpfApp
{
    /// <summary>The program's error log (FrmMatrixMix, FrmDeviceSetting): lines to System.Diagnostics.Trace.</summary>
    public static class LogHelper
    {
        public static readonly LogWriter Logger = new LogWriter();

        public static void Error(string message)
        {
            Logger.Log("Error", message);
        }

        public class LogWriter
        {
            public void Log(string level, string message)
            {
                // Each line is the local time in the sortable "s" form, then the level and the
                // message.
                Trace.WriteLine(DateTime.Now.ToString("s") + " " + level + ": " + message);
            }
        }
    }
}
