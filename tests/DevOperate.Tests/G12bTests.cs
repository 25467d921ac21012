using System;
using System.Linq;
using System.Threading;
using DeviceSim;
using DevOperate;
using DevOperate.MessageClass;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The dynamic EQ page's device side (DevDEQ) through the core to the stand-in.</summary>
    public class G12bTests : IDisposable
    {
        private Device dev;

        public G12bTests()
        {
            CSysMess.LoadProductData();
        }

        public void Dispose()
        {
            TcpOpr.AllTaskClose();
            dev?.Stop();
        }

        [Fact]
        public void DeqValueReachesItsBlockAndReadsBack()
        {
            dev = new Device("DEV-29", 0, 0, 29);
            var bigMac = new BigMac("127.0.0.1:" + dev.TcpPort, BigMac.EthrType.UDP_CLI);
            DevRelatedInfo rel = DevRelatedInfo.NotFoundSQ.Registration(bigMac, DataReceive.Inst, null, new ProDevInf { DevName = "DEV", ProductId = 29 }, null, null);
            Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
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
            DevRelatedInfo fresh = DevRelatedInfo.NotFoundSQ.Registration(rel.BigMac, DataReceive.Inst, null, new ProDevInf { DevName = "DEV", ProductId = 29 }, null, null);
            Assert.True(DevDEQ.Read(fresh.Mess, "IN2", 2));
            for (int i = 0; i < 50 && (byte)fresh.Mess.GetTagValue(Tag.DEQTypeValue, "IN2", 2) != 3; i++) Thread.Sleep(100);
            Assert.Equal((byte)3, fresh.Mess.GetTagValue(Tag.DEQTypeValue, "IN2", 2));
            Assert.Equal(-20.5f, fresh.Mess.GetTagValue(Tag.DEQThresholdValue, "IN2", 2));
            Assert.Null(fresh.Mess.GetTagValue(Tag.DEQTypeValue, "OUT1", 0));
        }
    }
}
