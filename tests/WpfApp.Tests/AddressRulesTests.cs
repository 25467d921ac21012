/*
 * Feeds fixed strings to IPText's mask, MAC and port checks and to two Methods helpers, asserting
 * accept or reject case by case, with no device or shared state involved.
 */
using WpfApp.Control;
using Xunit;

namespace WpfApp.Tests
{
    // The address rules of the network setting and device management dialogs.
    public class AddressRulesTests
    {
        [Fact]
        public void SubnetMaskNeedsContiguousOnes()
        {
            Assert.True(IPText.IsSubnetMask("255.255.255.0"));
            // 23 ones followed by zeros is still a valid mask.
            Assert.True(IPText.IsSubnetMask("255.255.254.0"));
            // A run of zeros between ones is refused, as is a mask with no ones at all.
            Assert.False(IPText.IsSubnetMask("255.0.255.0"));
            Assert.False(IPText.IsSubnetMask("0.0.0.0"));
            Assert.False(IPText.IsSubnetMask("255.255.255"));
        }

        [Fact]
        public void MacIsSixHexPairs()
        {
            Assert.True(IPText.IsMac("00-1A-2b-3C-4D-5E"));
            Assert.True(IPText.IsMac("00:1A:2B:3C:4D:5E"));
            Assert.False(IPText.IsMac("00-1A-2B-3C-4D"));
            Assert.False(IPText.IsMac("00-1A-2B-3C-4D-5G"));
            // Twelve hex digits are not enough; each group must be exactly two.
            Assert.False(IPText.IsMac("001-A-2B-3C-4D-5E"));
        }

        [Fact]
        public void PortIsOneTo65535()
        {
            Assert.True(IPText.IsPort("34001"));
            // 0 and 65536 sit just outside the accepted range on each side.
            Assert.False(IPText.IsPort("0"));
            Assert.False(IPText.IsPort("65536"));
            Assert.False(IPText.IsPort("80a"));
        }

        [Fact]
        public void ParseParamReadsNamedPairs()
        {
            // Parts split on ';'. Spaces around '=' are trimmed, and a part without '=' is
            // dropped.
            var map = Methods.parseParam("ctrl1_0=3; ctrl2_0 = 1;2");
            Assert.Equal(2, map.Count);
            Assert.Equal("3", map["ctrl1_0"]);
            Assert.Equal("1", map["ctrl2_0"]);
            Assert.Empty(Methods.parseParam("2"));
        }

        [Fact]
        public void HexTextToBytes()
        {
            Assert.Equal(new byte[] { 0x7E, 0x01 }, Methods.hexStrToByteArray("7e 01"));
            Assert.Equal(new byte[] { 0x7E, 0x01 }, Methods.hexStrToByteArray("7E-01"));
            // An odd digit count is padded on the left: "123" becomes 0x01 0x23.
            Assert.Equal(new byte[] { 0x01, 0x23 }, Methods.hexStrToByteArray("123"));
        }
    }
}
