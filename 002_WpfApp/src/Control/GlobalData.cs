using System.Windows;

namespace WpfApp.Control
{
    /// <summary>What the program's controls share.</summary>
    public static class GlobalData
    {
        /// <summary>The main window: its dispatcher runs what a worker thread shows.</summary>
        public static Window MainControl { get { return Application.Current.MainWindow; } }
    }
}
