using System.Diagnostics;

namespace WpfApp
{
    public enum EOperationType { Click }

    /// <summary>
    /// The log of the user's operations on the pages (what was clicked and set). Nothing reads it back, so it goes
    /// to System.Diagnostics.Trace like SQLiteHelper's call log.
    /// </summary>
    public class OpLogUpload
    {
        /// <summary>Writes the operation, its text and the values sent with it.</summary>
        public void UploadOPLog(EOperationType type, string text, params object[] values)
        {
            Trace.WriteLine(type + ": " + text + (values.Length > 0 ? " (" + string.Join(", ", values) + ")" : ""));
        }
    }

    /// <summary>The one operation log the pages write to (MainWindow.xaml.cs holds the rest of the window).</summary>
    public partial class MainWindow
    {
        public static readonly OpLogUpload opLogUploadInstance = new OpLogUpload();
    }
}
