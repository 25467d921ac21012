using System.Windows;

namespace WpfApp.Operation
{
    public static class WPFHelper
    {
        /// <summary>The element can be used: enabled and shown.</summary>
        public static bool GetIsEnabled(UIElement element)
        {
            return element.IsEnabled && element.IsVisible;
        }
    }
}
