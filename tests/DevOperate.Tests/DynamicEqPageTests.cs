using System;
using DevOperate;
using DevOperate.MessageClass;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The dynamic EQ page's device side (DevDEQ) through the core to the stand-in.</summary>
    public class DynamicEqPageTests : StandInTest
    {
        [Fact]
        public void DeqValueReachesItsBlockAndReadsBack()
        {
            DevRelatedInfo rel = Register(29);
            // the third block of IN2 (mdindex 23) gets the threshold and the type
            Assert.True(rel.Mess.SetTagValue(Tag.DEQThresholdValue, "IN2", 2, -20.5));
            Assert.True(rel.Mess.SetTagValue(Tag.DEQTypeValue, "IN2", 2, 3));
            // a channel has three blocks: a fourth does not exist and sends nothing
            Assert.False(rel.Mess.SetTagValue(Tag.DEQTypeValue, "IN2", 3, 1));
            lock (dev.Blocks)
            {
                byte[] block = dev.Blocks[(23, 5)];
                Assert.Equal(-20.5f, BitConverter.ToSingle(block, 12));
                Assert.Equal(3, block[block.Length - 1]);
                Assert.False(dev.Blocks.ContainsKey((22, 5)));
            }

            // a fresh model of the device reads the block back
            DevRelatedInfo fresh = Fresh(rel);
            Assert.True(DevDEQ.Read(fresh.Mess, "IN2", 2));
            WaitFor(() => (byte)fresh.Mess.GetTagValue(Tag.DEQTypeValue, "IN2", 2) == 3);
            Assert.Equal((byte)3, fresh.Mess.GetTagValue(Tag.DEQTypeValue, "IN2", 2));
            Assert.Equal(-20.5f, fresh.Mess.GetTagValue(Tag.DEQThresholdValue, "IN2", 2));
            Assert.Null(fresh.Mess.GetTagValue(Tag.DEQTypeValue, "OUT1", 0));
        }

        [Fact]
        public void PageTextCommandReadsTheBlocksOfItsChannel()
        {
            DevRelatedInfo rel = Register(29);
            Assert.True(rel.Mess.SetTagValue(Tag.DEQQValue, "IN2", 1, 4.5));
            ((ProDeq)rel.Mess.Blocks[22]).Q = 1;
            // PEQ_rx0 + 1: the second channel with DEQ blocks (IN2), its three blocks
            Assert.Equal(new[] { "IN1", "IN2" }, DevDEQ.Channels(rel.Mess));
            Assert.Equal(3, DevDEQ.NetSend(rel.Mess, "2-" + ((int)ChannelTypeInt.PEQ_rx0 + 1)));
            WaitFor(() => ((ProDeq)rel.Mess.Blocks[22]).Q == 4.5f);
            Assert.Equal(4.5f, ((ProDeq)rel.Mess.Blocks[22]).Q);
            // a code before PEQ_rx0, past the channels, or a set command reads nothing
            Assert.Equal(0, DevDEQ.NetSend(rel.Mess, "2-30"));
            Assert.Equal(0, DevDEQ.NetSend(rel.Mess, "2-" + ((int)ChannelTypeInt.PEQ_rx0 + 2)));
            Assert.Equal(0, DevDEQ.NetSend(rel.Mess, "1-uint8-122-0"));
        }
    }
}
