using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using WpfApp.Control;
using Xunit;

namespace WpfApp.Tests
{
    // The WPF-free rules of the pages that the main window opens: the AGC control's channel buttons.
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
    }
}
