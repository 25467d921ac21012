using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace AppHelper
{
    /// <summary>
    /// The program's texts: Languages_&lt;code&gt;.json (a flat map of key to text) beside the program.
    /// A key that the file lacks gives the key itself.
    /// </summary>
    public class Language
    {
        private static Language _inst;
        private Dictionary<string, string> _texts = new Dictionary<string, string>();

        public string Code { get; private set; }

        public static Language Instance()
        {
            if (_inst == null)
            {
                _inst = new Language();
                _inst.Load("en_US");
            }
            return _inst;
        }

        /// <summary>Reads Languages_&lt;code&gt;.json from the program's folder; a missing file leaves no texts.</summary>
        public void Load(string code)
        {
            Code = code;
            _texts = ReadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages_" + code + ".json"));
        }

        public static Dictionary<string, string> ReadFile(string path)
        {
            if (!File.Exists(path))
                return new Dictionary<string, string>();
            var ser = new DataContractJsonSerializer(typeof(Dictionary<string, string>),
                new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(File.ReadAllText(path, Encoding.UTF8))))
                return (Dictionary<string, string>)ser.ReadObject(ms);
        }

        public string GetText(string key)
        {
            string text;
            return key != null && _texts.TryGetValue(key, out text) ? text : key;
        }

        /// <summary>The dialogs' name for <see cref="GetText"/>.</summary>
        public string GetMessage(string key)
        {
            return GetText(key);
        }

        /// <summary>The work mode controls' name for <see cref="GetText"/>.</summary>
        public string GetItemString(string key)
        {
            return GetText(key);
        }

        /// <summary>The texts of one form: the keys "&lt;form&gt;:&lt;key&gt;", without the prefix.</summary>
        public Dictionary<string, string> GetTexts(string form)
        {
            var map = new Dictionary<string, string>();
            foreach (var kv in _texts)
                if (kv.Key.StartsWith(form + ":"))
                    map[kv.Key.Substring(form.Length + 1)] = kv.Value;
            return map;
        }
    }

    /// <summary>Per-form text maps, read through <see cref="Language"/>.</summary>
    public class LanguageHelper
    {
        public static readonly LanguageHelper languageHelper = new LanguageHelper();

        public Dictionary<string, string> GetLanguageListByFormKey(string form)
        {
            return Language.Instance().GetTexts(form);
        }

        public string GetString(Dictionary<string, string> map, string key)
        {
            string text;
            return map != null && map.TryGetValue(key, out text) ? text : key;
        }
    }

    /// <summary>Lenient conversions of setting texts.</summary>
    public static class DataOpr
    {
        public static int ToInt32(string value, int def)
        {
            int v;
            return int.TryParse(value, out v) ? v : def;
        }

        public static bool ToBoolean(string value, bool def)
        {
            bool b;
            int v;
            if (bool.TryParse(value, out b)) return b;
            return int.TryParse(value, out v) ? v != 0 : def;
        }
    }
}
