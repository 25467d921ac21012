/*
 * Reading EnabledMouseWheel always gives true, whatever value is assigned to it.
 */
using System.Windows.Controls;

namespace WpfApp.Operation
{
    public static class ScrollBarThumb
    {
        private static bool enabledMouseWheel = true;
        public static bool EnabledMouseWheel
        {
            get { return true; }
            set { }
        }
    }
}
