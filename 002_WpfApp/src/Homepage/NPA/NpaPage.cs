using System.Windows;

namespace WpfApp.Homepage.NPA
{
    /// <summary>Rules the amplifier pages share.</summary>
    public static class NpaPage
    {
        /// <summary>A language change redoes the labels of a page that is loaded (an unloaded one gets them when built).</summary>
        public static bool ValidateTextForLanguage(this FrameworkElement page)
        {
            return page.IsLoaded;
        }
    }
}
