using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AppHelper;
using DevOperate;
using WpfApp.Control;
using Xunit;

namespace WpfApp.Tests
{
    // The WPF-free rules of the pages and dialogs that the main window opens: the AGC control's channel buttons, the
    // language dialog's choice.
    public class DialogPagesTests
    {
        /// <summary>A view of the program as it stands in the source tree.</summary>
        private static XDocument View(string path)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "002_WpfApp")))
                dir = dir.Parent;
            return XDocument.Load(Path.Combine(dir.FullName, "002_WpfApp", path));
        }

        [Fact]
        public void EveryAgcChannelButtonIsFoundByItsButtonType()
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var buttons = View("src/Control/AGCControl.xaml").Descendants().Where(e => e.Attribute("ButtonType") != null).ToList();
            Assert.Equal(16, buttons.Count);
            // btnChanList is keyed by the names; a click looks its button up by the ButtonType it carries.
            foreach (XElement b in buttons)
                Assert.Equal((string)b.Attribute(x + "Name"), AgcChannelKey.Of((string)b.Attribute("ButtonType")));
        }

        [Fact]
        public void LanguageDialogsChoiceLoadsThatLanguage_AndReachesThePages()
        {
            var items = View("src/Form/SubForm/FrmLanguageSetting.xaml").Descendants().Where(e => e.Name.LocalName == "ComboBoxItem").Select(e => (string)e.Attribute("Content")).ToList();
            // FrmLanguageSetting.btnOK_Click casts the chosen item's index to the front language and sets it
            Action<string> choose = item => MultiLanguage.SetFrontLanguage((MultiLanguage.FrontLanguageType)items.IndexOf(item));
            // an open page redoes its texts when told (CurLanguageChanged), in the language SysLang names
            var seen = new List<string>();
            Action onChange = () => seen.Add(CSysMess.SysLang + " " + Language.Instance().GetText("Save"));
            SystemSet before = CSysMess.SystemSet;
            CSysMess.SystemSet = new SystemSet();   // as App.OnStartup
            choose("English");
            CSysMess.CurLanguageChanged += onChange;
            try
            {
                choose("中文");
                Assert.Equal(MultiLanguage.FrontLanguageType.zh_CN, MultiLanguage.GetFrontLanguageType());
                // the code the language menu sets for the same language (its item's Name, from the language file)
                var file = Language.ReadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages_en_US.json"));
                Assert.Equal(file["Language:中文（简体）_Name"], CSysMess.SysLang);
                choose("English");
                Assert.Equal(file["Language:English_Name"], CSysMess.SysLang);
                Assert.Equal(new[] { "zh_CN 保存", "en_US Save" }, seen);
            }
            finally
            {
                CSysMess.CurLanguageChanged -= onChange;
                MultiLanguage.SetFrontLanguage((MultiLanguage.FrontLanguageType)items.IndexOf("English"));
                CSysMess.SystemSet = before;
            }
            Assert.Equal("en_US", Language.Instance().Code);
        }
    }
}
