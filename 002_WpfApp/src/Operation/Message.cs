using AppHelper;

namespace WpfApp
{
    /// <summary>Message texts of the dialogs, from the language files.</summary>
    public static class Message
    {
        public static string FrmPlayProcessMsg_0001 { get { return Language.Instance().GetMessage("FrmPlayProcessMsg_0001"); } }
        public static string FrmPlayProcessMsg_0013 { get { return Language.Instance().GetMessage("FrmPlayProcessMsg_0013"); } }
    }
}
