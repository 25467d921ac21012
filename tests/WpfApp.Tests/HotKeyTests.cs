using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    // The main window's hot key: the virtual-key code of the current device's family from App.config.
    public class HotKeyTests
    {
        [Fact]
        public void HotKeyIsTheFamilysCodeElseA()
        {
            Assert.Equal(65, HotKeyCode.For(false, "65", "67"));
            Assert.Equal(67, HotKeyCode.For(true, "65", "67"));
            // A setting that is no virtual-key code falls back to 'A'.
            Assert.Equal(65, HotKeyCode.For(true, "65", "F4"));
            Assert.Equal(65, HotKeyCode.For(false, "300", "67"));
            Assert.Equal(65, HotKeyCode.For(false, null, "67"));
        }
    }
}
