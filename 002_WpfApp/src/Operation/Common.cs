using System.Windows;
using WpfApp.Control;

namespace WpfApp
{
    /// <summary>Small helpers the dialogs share: message boxes and number boxes.</summary>
    public static class Common
    {
        public static void ShowMsgBox(string text)
        {
            MessageBox.Show(text);
        }

        /// <summary>
        /// Keeps the box to whole numbers from start to start + count - 1: on leaving it, other text
        /// becomes the nearest of those numbers (start where it is no number).
        /// </summary>
        public static void ValidNumber(MyTextBox box, int count, int start)
        {
            box.LostFocus += (s, e) =>
            {
                int v;
                if (!int.TryParse(box.Text, out v)) v = start;
                if (v < start) v = start;
                if (v > start + count - 1) v = start + count - 1;
                box.Text = v.ToString();
            };
        }

        /// <summary>The home page's lock grid: the input and output blocks share its lock state.</summary>
        public static FrameworkElement gridLock;

        public static bool IsInputChan(string chan)
        {
            return chan != null && (chan.StartsWith("IN") || chan.StartsWith("CH"));
        }

        public static bool IsOutputChan(string chan)
        {
            return chan != null && chan.StartsWith("OUT");
        }

        /// <summary>The output channel a pre-out feeds: Preout0 is OUT1.</summary>
        public static string GetOutputChan(OutputType type)
        {
            return "OUT" + ((int)type + 1);
        }
    }
}
