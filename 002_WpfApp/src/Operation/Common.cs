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
    }
}
