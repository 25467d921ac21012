using System.Collections.Generic;
using AppHelper;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The WPF-free steps of the program's start: version check, themes, language files.</summary>
    public class StartupTests
    {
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
