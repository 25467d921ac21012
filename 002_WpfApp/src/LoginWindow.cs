using AppHelper;

namespace WpfApp
{
    /// <summary>The texts the work mode controls read (LoginWindow.language): the program's language files.</summary>
    public static class LoginWindow
    {
        public static Language language { get { return Language.Instance(); } }
    }
}
