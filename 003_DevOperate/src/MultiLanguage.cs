using AppHelper;

namespace DevOperate
{
    /// <summary>The front language (the texts' file) and lookups by section and key ("section:key").</summary>
    public static class MultiLanguage
    {
        /// <summary>In the order of FrmLanguageSetting's list (中文, English), whose index the dialog casts to this.</summary>
        public enum FrontLanguageType { zh_CN, en_US }

        public static FrontLanguageType GetFrontLanguageType()
        {
            return Language.Instance().Code == FrontLanguageType.zh_CN.ToString() ? FrontLanguageType.zh_CN : FrontLanguageType.en_US;
        }

        public static void SetFrontLanguage(FrontLanguageType type)
        {
            Language.Instance().Load(type.ToString());
            // the open pages and strips are told, as by the language menu
            CSysMess.SysLang = type.ToString();
        }

        /// <summary>The text under "section:key"; the key itself where the file lacks it.</summary>
        public static string Find(string section, string key)
        {
            string full = section + ":" + key;
            string text = Language.Instance().GetText(full);
            return text == full ? key : text;
        }
    }
}
