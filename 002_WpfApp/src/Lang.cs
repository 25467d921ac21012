using AppHelper;

namespace WpfApp
{
    /// <summary>The texts of the AEC/AFC controls: the current language's text of a key (the key itself when missing).</summary>
    public static class Lang
    {
        public static object FindResource(string key)
        {
            return Language.Instance().GetItemString(key);
        }
    }
}
