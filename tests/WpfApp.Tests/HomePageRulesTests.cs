using System.Collections.Generic;
using DevOperate;
using DevOperate.UdpBroadcastLib;
using WpfApp.Homepage;
using Xunit;

namespace WpfApp.Tests
{
    // The home page's rules: the matrix points its cells show and switch, and its channels' EQ state.
    public class HomePageRulesTests
    {
        [Fact]
        public void MixerPointFindsTheBlockAndIndexOfACell()
        {
            var all = new ProMixer();
            // one block for all outputs: row by row, 3 inputs a row -> (1, 2) is point 5
            Assert.Same(all, HomeRules.MixerPoint(new Dictionary<string, ProMixer> { { "ALL", all } }, 1, 2, 3, out int index));
            Assert.Equal(5, index);
            // beyond the block's 8 points
            Assert.Null(HomeRules.MixerPoint(new Dictionary<string, ProMixer> { { "ALL", all } }, 2, 2, 3, out index));

            // a block per output: row 1 is the second block, the column its point
            var out1 = new ProMixer();
            var out2 = new ProMixer();
            Assert.Same(out2, HomeRules.MixerPoint(new Dictionary<string, ProMixer> { { "OUT1", out1 }, { "OUT2", out2 } }, 1, 2, 3, out index));
            Assert.Equal(2, index);
            Assert.Null(HomeRules.MixerPoint(new Dictionary<string, ProMixer> { { "OUT1", out1 } }, 1, 0, 3, out index));
        }

        [Fact]
        public void ChannelsAndEqStateComeFromTheDeviceModel()
        {
            CSysMess.LoadProductData();
            DevRelatedInfo rel = DevRelatedInfo.NotFoundSQ.Registration(new BigMac("127.0.0.1:1", BigMac.EthrType.UDP_CLI), DataReceive.Inst, null, new ProDevInf { DevName = "NPA", ProductId = 29 }, null, null);
            DevMess dm = rel.Mess;
            Assert.Equal(new[] { "IN1", "IN2" }, HomeRules.Channels(dm, "IN"));
            Assert.Equal(new[] { "OUT1", "OUT2" }, HomeRules.Channels(dm, "OUT"));

            // flat bands are no EQ; a band with gain is, until it is bypassed
            Assert.False(HomeRules.EqActive(dm, "IN1"));
            ProPeq band = HomeRules.Block<ProPeq>(dm, "PEQ", "IN1");
            band.Gain = 3;
            Assert.True(HomeRules.EqActive(dm, "IN1"));
            Assert.False(HomeRules.EqActive(dm, "IN2"));
            band.Bypass = 1;
            Assert.False(HomeRules.EqActive(dm, "IN1"));
        }
    }
}
