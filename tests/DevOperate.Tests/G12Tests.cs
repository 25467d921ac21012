using System;
using DevOperate;
using DevOperate.MessageClass;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The EQ page's device side (DevEQ) through the core to the stand-in.</summary>
    public class G12Tests : StandInTest
    {
        [Fact]
        public void BandAndPassEditsReachTheDeviceAndReadBack()
        {
            DevRelatedInfo rel = Connected(29);
            Assert.True(DevEQ.SetBand(rel.Mess, "IN2", 1, 2500, -6.5f, 2.5f, 1, 0));
            Assert.True(DevEQ.SetPass(rel.Mess, "LPF", "OUT1", 8000, 1, 3, 1));
            // IN2 has two bands; a third does not exist and sends nothing.
            Assert.False(DevEQ.SetBand(rel.Mess, "IN2", 2, 100, 0, 1, 0, 0));
            lock (dev.Blocks)
            {
                byte[] band = dev.Blocks[(Md(29, "PEQ", "IN2", 1), 5)];
                Assert.Equal(2500u, BitConverter.ToUInt32(band, 0));
                Assert.Equal(-6.5f, BitConverter.ToSingle(band, 4));
                Assert.False(dev.Blocks.ContainsKey((Md(29, "PEQ", "IN2", 0), 5)));
            }

            // A fresh model of the device reads the channel's EQ back.
            DevRelatedInfo fresh = Fresh(rel);
            // OUT1 has a high- and a low-pass, IN2 two bands.
            Assert.Equal(2, DevEQ.Read(fresh.Mess, "OUT1"));
            Assert.Equal(2, DevEQ.Read(fresh.Mess, "IN2"));
            ProPeq read = DevEQ.Bands(fresh.Mess, "IN2")[1];
            WaitFor(() => read.Fc == 2500);
            Assert.Equal(2500u, read.Fc);
            Assert.Equal(2.5f, read.Q);
            Assert.Equal(1, read.Type);
            ProHlpf lpf = DevEQ.Pass(fresh.Mess, "LPF", "OUT1");
            WaitFor(() => lpf.Fc == 8000);
            Assert.Equal(3, lpf.Slope);
            Assert.Equal(1, lpf.Enable);
        }

        [Fact]
        public void BypassReachesEveryBandOfTheChannelOnly()
        {
            DevRelatedInfo rel = Connected(29);
            // the input page lists the inputs with bands, the output page the outputs with pass filters
            Assert.Equal(new[] { "IN1", "IN2" }, DevEQ.Channels(rel.Mess, true));
            Assert.Equal(new[] { "OUT1", "OUT2" }, DevEQ.Channels(rel.Mess, false));
            Assert.True(DevEQ.SetBypass(rel.Mess, "IN1", 1));
            lock (dev.Blocks)
            {
                // ProPeq: Fc, Gain, Q (4 bytes each), Type, then Bypass at byte 13.
                Assert.Equal(1, dev.Blocks[(Md(29, "PEQ", "IN1", 0), 5)][13]);
                Assert.Equal(1, dev.Blocks[(Md(29, "PEQ", "IN1", 1), 5)][13]);
                Assert.False(dev.Blocks.ContainsKey((Md(29, "PEQ", "IN2", 0), 5)));
            }
        }
    }
}
