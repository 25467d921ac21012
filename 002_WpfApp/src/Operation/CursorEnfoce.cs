using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WpfApp.Operation
{
    /// <summary>Whether the cursor is confined to a part of the screen (a clip rectangle is set).</summary>
    public class CursorEnfoce
    {
        public bool isCursorPosEnfoced;

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int Left, Top, Right, Bottom; }

        [DllImport("user32.dll")]
        private static extern bool GetClipCursor(out RECT rect);

        /// <summary>True while the cursor's clip rectangle is smaller than the whole desktop.</summary>
        public bool isCursorPos()
        {
            if (!GetClipCursor(out RECT r))
                return false;
            var all = SystemInformation.VirtualScreen;
            return r.Left > all.Left || r.Top > all.Top || r.Right < all.Right || r.Bottom < all.Bottom;
        }
    }
}

namespace WpfApp.Center
{
    /// <summary>The lock the main window's link builds share.</summary>
    public static class CenterHelper
    {
        public static readonly object threadLock = new object();
    }
}
