using WpfApp.Operation;

namespace WpfApp
{
    /// <summary>The program's texts by id: the current language's text of the key (AppCommon.GetText).</summary>
    static class SR
    {
        public static string GetString(string id) { return AppCommon.GetText(id); }
    }

    /// <summary>Text ids of SR.</summary>
    static class SRID
    {
        public const string Dev_ResetPathCheck = "Dev_ResetPathCheck";
    }
}
