using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using AppHelper;
using DevOperate;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The WPF-free steps of the program's start: version check, themes, language files, product data, resources.</summary>
    public class StartupTests
    {
        /// <summary>The program's folder (WpfApp.exe and what is copied beside it), as App.OnStartup takes it.</summary>
        private static string ProgramDir => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>A file of the checkout (the folder that holds DspConfig.sln).</summary>
        private static string Source(string rel)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "DspConfig.sln")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, rel);
        }

        private static string Read(string rel) => File.ReadAllText(Source(rel));

        [Fact]
        public void Start_LoadsProductDataBesideProgram_AndLanguageChangeReachesPages()
        {
            ProductData before = CSysMess.ProductData;
            var seen = new List<string>();
            Action onChange = () => seen.Add(CSysMess.SysLang);
            CSysMess.CurLanguageChanged += onChange;
            try
            {
                AppCommon.InitiSystemSet(ProgramDir);   // as App.OnStartup, before the main window builds its menus
                Assert.NotSame(before, CSysMess.ProductData);
                // the new-device menu (InitNewDevices) lists every product of the file beside the program
                var names = DevLink.DevLinks.Select(d => d.NewDev).Distinct().Where(DataControlFactory.KeyMap.ContainsKey).ToList();
                Assert.NotEmpty(names);
                Assert.Equal(CSysMess.ProductData.DevList.Select(d => d.devname).Distinct(), names);

                // the language popup (Item_Click) sets SysLang: the pages hear of it once and read the new language
                string other = CSysMess.SysLang == "zh_CN" ? "en_US" : "zh_CN";
                CSysMess.SysLang = other;
                CSysMess.SysLang = other;
                Assert.Equal(new[] { other }, seen);
            }
            finally
            {
                CSysMess.CurLanguageChanged -= onChange;
                CSysMess.SystemSet = null;
            }
        }

        [Fact]
        public void LanguageFiles_HoldEveryKeyTheCodeReads()
        {
            string code = Read("002_WpfApp/src/MainWindow.xaml.cs");
            string en = Regex.Match(Read("002_WpfApp/src/MainWindow.xaml"), "x:Name=\"EN\"[^>]*?Text=\"([^\"]*)\"").Groups[1].Value;
            Assert.NotEqual("", en);
            // dicLang[...] (InitLanguage, SetLanguage for a language other than English): literals and EN.Text joined by +
            var keys = Regex.Matches(code, @"dicLang\[([^\]]+)\]").Cast<Match>()
                .Select(m => string.Concat(m.Groups[1].Value.Split('+').Select(p => p.Trim()).Select(p => p.EndsWith("EN.Text") ? en : p.Trim('"')))).ToList();
            foreach (string path in Directory.GetFiles(Source("002_WpfApp/src"), "*.cs", SearchOption.AllDirectories))
            {
                string src = File.ReadAllText(path);
                string xaml = path.Substring(0, path.Length - 3), view = File.Exists(xaml) ? File.ReadAllText(xaml) : "";
                // the lookups of a text by the keys they are given (a literal, either of a choice, not a part joined by +);
                // two literals are "section:key" (AppCommon.GetText(type, key), MultiLanguage.Find)
                foreach (Match m in Regex.Matches(src, @"\b(?:GetText|GetMessage|GetItemString|Lang\.FindResource|LanguageManager\.GetValue|SR\.GetString|_langMan\.GetString|MultiLanguage\.Find)\(([^()]*)\)"))
                {
                    var literals = Regex.Matches(m.Groups[1].Value, @"(?<!\+\s*)""([^""]*)""(?!\s*\+)").Cast<Match>().Select(l => l.Groups[1].Value).ToList();
                    keys.AddRange(Regex.IsMatch(m.Groups[1].Value, "^\\s*\"[^\"]*\"\\s*,\\s*\"") ? new[] { literals[0] + ":" + literals[1] } : literals);
                }
                // languageHelper's map is the section of the window's Name (its view's root x:Name): its texts, and the
                // options addOptions adds, "<combo name>_<i>" for each row of a ScanBase.json table (FrmCenterControl, FrmGPIO)
                string section = Regex.Match(view, "x:Name=\"(\\w+)\"").Groups[1].Value + ":";
                keys.AddRange(Regex.Matches(src, @"languageHelper\.GetString\(languageMap, ""([^""]+)""\)").Cast<Match>().Select(m => section + m.Groups[1].Value));
                foreach (Match m in Regex.Matches(src, @"i < scanBase\.(\w+)\.Count; i\+\+\)\s*\{\s*addOptions\((\w+), i,"))
                    keys.AddRange(Enumerable.Range(0, ((IList)typeof(scanBase).GetField(m.Groups[1].Value).GetValue(null)).Count).Select(i => section + m.Groups[2].Value + "_" + i));
                // FrmInputSetting's sensitivity options, FrmDeviceInfo's labels ("Page:name"), FrmAMPStatus's texts
                keys.AddRange(Regex.Matches(src, @"CreateComboBoxItem\(\w+, ""[^""]*"", ""([^""]+)""\)").Cast<Match>().Select(m => m.Groups[1].Value));
                Match labels = Regex.Match(src, @"GetTexts\(nameof\((\w+)\)\);\s*foreach \(\w+ \w+ in new\[\] \{ ([^}]+) \}");
                keys.AddRange(labels.Groups[2].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(n => labels.Groups[1].Value + ":" + n.Trim()));
                keys.AddRange(Regex.Matches(src, @"Texts = ""([^""]+)""\.Split").Cast<Match>().SelectMany(m => m.Groups[1].Value.Split(' ')));
            }
            // a page's Title, which FrmBase.SetLanguage looks up as a key
            foreach (string path in Directory.GetFiles(Source("002_WpfApp/src"), "*.xaml", SearchOption.AllDirectories))
                keys.AddRange(Regex.Matches(File.ReadAllText(path), @"^\s*<\w+:FrmBase\b[^>]*?\sTitle=""([^""]+)""").Cast<Match>().Select(m => m.Groups[1].Value));
            // Lang.FindResource(name) of the band table's column headers (FrmFIRDesigner.btnColumns_Click)
            string grid = Regex.Match(Read("002_WpfApp/src/Form/FrmFIRDesigner.xaml"), "x:Name=\"EQDataGrid\".*?</DataGrid>", RegexOptions.Singleline).Value;
            keys.AddRange(Regex.Matches(grid, "Header=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value));
            foreach (string key in new[] { en + ":Minimize", "Minimize", "MsgOnLine", "Progress:Progress", "MsgBox:SecondOperateYES", "frm:CTRL_List", "frm:comControlType_3", "SensLevel1", "FrmDeviceInfo:txtIP", "Comm18", "Freq", "AFC_EC_NC" })
                Assert.Contains(key, keys);
            Dictionary<string, string> file = Language.ReadFile(Path.Combine(ProgramDir, "Languages_en_US.json"));
            Dictionary<string, string> zh = Language.ReadFile(Path.Combine(ProgramDir, "Languages_zh_CN.json"));
            // both files hold every key the code reads, and the Chinese one every key of the English one
            Assert.Empty(keys.Distinct().Where(k => !file.ContainsKey(k)));
            Assert.Empty(keys.Concat(file.Keys).Distinct().Where(k => !zh.ContainsKey(k)));
            // the other branch shows Chinese, the one other language: "<EN.Text>:<key>" holds the Chinese file's text of <key>
            Assert.Empty(keys.Where(k => k.StartsWith(en + ":") && (!zh.TryGetValue(k.Substring(en.Length + 1), out string text) || file[k] != text)));
        }

        [Fact]
        public void MergedDictionaries_PointAtCompiledPages()
        {
            var compiled = new HashSet<string>();
            using (var reader = new ResourceReader(typeof(AppCommon).Assembly.GetManifestResourceStream("WpfApp.g.resources")))
                foreach (DictionaryEntry e in reader)
                    compiled.Add((string)e.Key);
            string project = Read("002_WpfApp/WpfApp.csproj");
            var sources = new List<string>();
            foreach (string file in Directory.GetFiles(Source("002_WpfApp/src"), "*.xaml", SearchOption.AllDirectories))
            {
                string rel = file.Substring(Source("002_WpfApp").Length + 1).Replace('\\', '/');
                // where the page is compiled: its path, or its Link
                Match link = Regex.Match(project, "Update=\"" + Regex.Escape(rel.Replace('/', '\\')) + "\" Link=\"([^\"]+)\"");
                string dir = Path.GetDirectoryName(link.Success ? link.Groups[1].Value.Replace('\\', '/') : rel).Replace('\\', '/');
                foreach (Match m in Regex.Matches(File.ReadAllText(file), "ResourceDictionary Source=\"([^\"]+)\""))
                    sources.Add(m.Groups[1].Value.StartsWith("/") ? m.Groups[1].Value : (dir == "" ? "" : dir + "/") + m.Groups[1].Value);
            }
            foreach (string file in Directory.GetFiles(Source("002_WpfApp/src"), "*.cs", SearchOption.AllDirectories))
                sources.AddRange(Regex.Matches(File.ReadAllText(file), "new Uri\\(\"(/WpfApp;component/[^\"]+\\.xaml)\"").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("/WpfApp;component/src/Themes/Icons.xaml", sources);
            var missing = sources.Select(s => s.Replace("/WpfApp;component/", "").TrimStart('/').ToLowerInvariant().Replace(".xaml", ".baml")).Where(b => !compiled.Contains(b)).ToList();
            Assert.Empty(missing);
        }

        [Fact]
        public void ResourceKeys_LookedUpByCode_AreDefinedWhereTheCodeFindsThem()
        {
            string src = Source("002_WpfApp/src");
            Func<string, IEnumerable<string>> keysOf = xaml => Regex.Matches(xaml, @"x:Key=""([^""]+)""").Cast<Match>().Select(m => m.Groups[1].Value);
            string[] xamls = Directory.GetFiles(src, "*.xaml", SearchOption.AllDirectories);
            ILookup<string, string> views = xamls.Select(File.ReadAllText).ToLookup(x => Regex.Match(x, @"x:Class=""(?:[\w.]*\.)?(\w+)""").Groups[1].Value);
            // the dictionaries App.OnStartup merges into the application's resources
            var app = new HashSet<string>(Regex.Matches(Read("002_WpfApp/src/App.xaml.cs"), @"new Uri\(""/WpfApp;component/([^""]+)""").Cast<Match>()
                .SelectMany(m => keysOf(Read("002_WpfApp/" + m.Groups[1].Value))));
            var lookups = new List<string>();
            var missing = new List<string>();
            foreach (string file in Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories))
            {
                string code = File.ReadAllText(file);
                // a class that fills its own resources in code under computed keys (FrmAMPStatus.LoadTexts) is left to that code
                if (Regex.IsMatch(code, @"Resources\[key\]\s*="))
                    continue;
                string view = string.Concat(Regex.Matches(code, @"partial class (\w+)").Cast<Match>().SelectMany(m => views[m.Groups[1].Value]));
                var own = new HashSet<string>(keysOf(view));
                // FindResource throws on a key it does not find: the element's view or the application's resources
                // (Application.Current: the latter only); a key of a prefix and a channel number ("c" + n) once per
                // channel the view names ("CH<n>"). Lang.FindResource is the language file's; TryFindResource does not throw.
                foreach (Match m in Regex.Matches(code, @"([\w.]*)FindResource\(""([^""]+)""(\s*\+)?"))
                {
                    string by = m.Groups[1].Value;
                    if (by.EndsWith("Try") || by.EndsWith("Lang."))
                        continue;
                    List<string> keys = m.Groups[3].Success
                        ? Regex.Matches(view, @"""CH(\d+)""").Cast<Match>().Select(c => m.Groups[2].Value + c.Groups[1].Value).Distinct().ToList()
                        : new List<string> { m.Groups[2].Value };
                    Assert.NotEmpty(keys);
                    lookups.AddRange(keys);
                    missing.AddRange(keys.Where(k => !app.Contains(k) && (by.EndsWith("Current.") || !own.Contains(k))).Select(k => Path.GetFileName(file) + ": " + k));
                }
                // Resources["key"] dereferenced: the element's own resources (a missing key gives null)
                foreach (Match m in Regex.Matches(code, @"Resources\[""([^""]+)""\]\."))
                {
                    lookups.Add(m.Groups[1].Value);
                    if (!own.Contains(m.Groups[1].Value))
                        missing.Add(Path.GetFileName(file) + ": " + m.Groups[1].Value);
                }
            }
            // {StaticResource key} in a view: that view or the application's resources
            foreach (string file in xamls)
            {
                string xaml = File.ReadAllText(file);
                missing.AddRange(Regex.Matches(xaml, @"\{StaticResource ([^}]+)\}").Cast<Match>().Select(m => m.Groups[1].Value)
                    .Where(k => !app.Contains(k) && !keysOf(xaml).Contains(k)).Select(k => Path.GetFileName(file) + ": " + k));
            }
            Assert.Contains("c6", lookups);
            Assert.Contains("HelveticaNeue-LightA", lookups);
            Assert.Contains("themeRedBrush", lookups);
            Assert.Empty(missing);
        }

        [Fact]
        public void VersionCheck_PassesFrom452On()
        {
            // what GetVersionFromRegistry lists on a machine with 4.8, and with 4.5.1 only
            Assert.True(FrameworkVersion.IsNet452OrLater(new List<string> { "v2.0.50727 2.0.50727.4927 SP2", "v4 4.8.09032", "v4.0 4.0.0.0" }));
            Assert.True(FrameworkVersion.IsNet452OrLater(new List<string> { "v4 4.5.51209" }));
            Assert.False(FrameworkVersion.IsNet452OrLater(new List<string> { "v4 4.5.50938", "v4.0 4.0.0.0", "v3.5 3.5.30729.4926 SP1" }));
        }

        [Fact]
        public void ThemeList_GroupsPathsByNameAndIndex()
        {
            var map = AppThemes.Parse("<Themes><Theme Name=\"Precise\" ColorDefinePath=\"a.png\"/>"
                + "<Theme Name=\"Precise\" ColorDefinePath=\"b.png\" Index=\"2\"/><Theme Name=\"Dark\" ColorDefinePath=\"c.png\" Index=\"x\"/></Themes>");
            Assert.Equal(2, map.Count);
            Assert.Equal("a.png", map["Precise"].PathList[1]);
            Assert.Equal("b.png", map["Precise"].PathList[2]);
            // an index that is no number falls back to 0
            Assert.Equal("c.png", map["Dark"].PathList[0]);
        }

        [Fact]
        public void LanguageFiles_ShippedBesideProgram_HoldStartKeys()
        {
            var lang = new Language();
            lang.Load("zh_CN");
            Assert.Equal("zh_CN", lang.GetText("Language:中文（简体）_Name"));
            Assert.Equal("在线", lang.GetText("DeviceOnline"));
            // a key the file lacks shows as itself
            Assert.Equal("NoSuchKey", lang.GetText("NoSuchKey"));
            lang.Load("en_US");
            Assert.Equal("en_US", lang.GetText("Language:English_Name"));
        }
    }
}
