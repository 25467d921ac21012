using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The work mode control's route lock (ProtocolNode.RouteLock_Bit).</summary>
    public class RaTests
    {
        [Fact]
        public void RouteLockSplitsIntoRoutesInputAndOutput()
        {
            string innum, outnum;
            Assert.Equal("21", ProtocolNode.RouteLock_Bit("21,1,2", out innum, out outnum));
            Assert.Equal("1", innum);
            Assert.Equal("2", outnum);
            // No lock (the device model's start value) and a malformed value give three empty parts.
            Assert.Equal("", ProtocolNode.RouteLock_Bit(new DevMess().RouteLock, out innum, out outnum));
            Assert.Equal("", innum + outnum);
            Assert.Equal("", ProtocolNode.RouteLock_Bit("21,1", out innum, out outnum));
            Assert.Equal("", innum + outnum);
        }
    }
}
