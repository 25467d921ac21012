/*
 * Checks the channel lists and the link groups. With a product 29 device as `CSysMess.CurMess`,
 * the input and output channel reads each give channels 1 and 2, and the same read fails once
 * `CurMess` is null. An answer smaller than its header parses to no channels. `LinkOpr` edits its
 * own copy of `CSysMess.GroupList`, which changes only on `Apply`. The tests share the static
 * `CurMess` and `GroupList`, so each test sets up or resets what it uses.
 */
using System.Collections.Concurrent;
using System.Linq;
using DevOperate.UdpBroadcastLib;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The GPIO dialog's channel lists; the channel link groups (LinkOpr).</summary>
    public class GpioChannelsAndLinksTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the product tables are loaded again before
        /// every test.
        /// </summary>
        public GpioChannelsAndLinksTests()
        {
            CSysMess.LoadProductData();
        }

        private static byte[] Channels(DvAudInChSetting by)
        {
            // Parses the buffer the read filled as a `res_model`, using its fixed size and header,
            // and returns the channel numbers held in its value.
            var model = FirmwareUpdate.ByteUtils.GetFixStructure<Res_8.res_model>(Res_8.res_model.getSize(), Res_8.res_model.getHeader(), out byte[] output, by.arrBuffer);
            return model.value.ToArray();
        }

        [Fact]
        public void ChannelSettingsListTheCurrentProductsChannels()
        {
            var bigMac = new BigMac("127.0.0.1:1", BigMac.EthrType.UDP_CLI);
            // Registers a product 29 device at a loopback endpoint and makes its model current, so
            // the channel reads below have a product to look up.
            DevRelatedInfo rel = DevRelatedInfo.NotFoundSQ.Registration(bigMac, DataReceive.Inst, null, new ProDevInf { DevName = "DEV", ProductId = 29 }, null, null);
            CSysMess.CurMess = rel.Mess;
            var by = new DvAudInChSetting();
            Assert.True(Protocol.GetAudioinChannelSetting(0, ref by));
            Assert.Equal(new byte[] { 1, 2 }, Channels(by));
            by = new DvAudInChSetting();
            Assert.True(Protocol.GetAudioOutChannelSetting(0, ref by));
            Assert.Equal(new byte[] { 1, 2 }, Channels(by));

            // `by` still holds the previous answer, so a false here comes from the missing current
            // device and not from an empty buffer.
            CSysMess.CurMess = null;
            Assert.False(Protocol.GetAudioinChannelSetting(0, ref by));
        }

        [Fact]
        public void AnswerWithoutItsHeaderGivesNoChannels()
        {
            // The declared size of 1 is smaller than the header, so the parse gives an empty value
            // and a null output.
            var model = FirmwareUpdate.ByteUtils.GetFixStructure<Res_8.res_model>(1, Res_8.res_model.getHeader(), out byte[] output, new byte[] { 1, 2 });
            Assert.Empty(model.value);
            Assert.Null(output);
        }

        [Fact]
        public void LinkOprMovesChannelsBetweenGroupsAndKeepsOnlyOnApply()
        {
            var other = new DevLinkGroup { Guid = "B", name = "IN1+IN2", chans = { "IN1", "IN2" } };
            CSysMess.GroupList = new ConcurrentBag<DevLinkGroup>(new[] { other, new DevLinkGroup { Guid = "A", name = "IN1+IN2", chans = { "IN1", "IN2" } } });
            var op = new LinkOpr("A");
            // A single channel makes no link, so no group comes back.
            Assert.Null(op.Union(new[] { "IN3" }));
            DevLinkGroup group = op.Union(new[] { "IN2", "IN3" });
            // IN2 left the first group, which kept one channel and is gone
            Assert.Equal(new[] { "IN2", "IN3" }, op.Groups.Single().chans);
            // Before `Apply`, the shared list still has group A as it was.
            Assert.Equal(new[] { "IN1", "IN2" }, CSysMess.GroupList.Single(g => g.Guid == "A").chans);
            op.Apply();
            Assert.Equal(new[] { "IN2", "IN3" }, CSysMess.GroupList.Single(g => g.Guid == "A").chans);
            Assert.Contains(other, CSysMess.GroupList);
            // `Break` dissolves the group in the working copy, and only the `Apply` after it
            // removes A from the shared list.
            op.Break(group);
            op.Apply();
            Assert.DoesNotContain(CSysMess.GroupList, g => g.Guid == "A");
            // Empties the static list so later tests don't see these groups.
            CSysMess.GroupList = new ConcurrentBag<DevLinkGroup>();
        }

        [Fact]
        public void LinkChannelsAreTheProductsChannelsOfOneSide()
        {
            var bigMac = new BigMac("127.0.0.1:1", BigMac.EthrType.UDP_CLI);
            DevRelatedInfo rel = DevRelatedInfo.NotFoundSQ.Registration(bigMac, DataReceive.Inst, null, new ProDevInf { DevName = "DEV", ProductId = 29 }, null, null);
            // For product 29 each side has two channels, named with the side prefix and a number
            // starting at 1.
            Assert.Equal(new[] { "IN1", "IN2" }, LinkOpr.Channels(rel.Mess, "IN"));
            Assert.Equal(new[] { "OUT1", "OUT2" }, LinkOpr.Channels(rel.Mess, "OUT"));
        }
    }
}
