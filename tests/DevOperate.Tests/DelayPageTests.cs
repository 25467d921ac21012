using System;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The delay page's device side: a delay in another unit reaches the stand-in as ms, and reads back.</summary>
    public class DelayPageTests : StandInTest
    {
        [Fact]
        public void DelaySetInCentimetersReachesDeviceAsMsAndReadsBack()
        {
            DevRelatedInfo rel = Register(29);

            // FrmDelay: 343 cm is 10 ms; the mute button sets the delay's bypass.
            Assert.True(DevCmd.SetValue(rel.Mess, "DELAY", "OUT2", "Delay", (float)DelayConvert.OtherToMs(343, DelayUnit.Centimeter)));
            Assert.True(DevCmd.SetValue(rel.Mess, "DELAY", "OUT2", "Bypass", (byte)1));
            byte[] held = Held(Md(29, "DELAY", "OUT2"), CFunIndex.PL_FUN_AM_SET, b => b[4] == 1);
            Assert.NotNull(held);
            Assert.Equal(10f, BitConverter.ToSingle(held, 0), 3);

            // The refresh button reads the block back into a fresh model of the device.
            DevRelatedInfo fresh = Fresh(rel);
            ProDelay delay = (ProDelay)fresh.Mess.Blocks[Md(29, "DELAY", "OUT2")];
            Assert.True(DevCmd.Send(fresh.Guid, CFunIndex.PL_FUN_AM_GET, Md(29, "DELAY", "OUT2")));
            WaitFor(() => delay.Bypass != 0);
            Assert.Equal(1, delay.Bypass);
            Assert.Equal(343, DelayConvert.MsToOther(delay.Delay, DelayUnit.Centimeter), 2);
        }

        [Fact]
        public void MatrixCrosspointGainReachesDeviceAndReadsBack()
        {
            DevRelatedInfo rel = Connected(78);

            // MatrixMixControl's slider on the crosspoint OUT2 / IN2 (two inputs: entry 3 of the ALL block).
            Assert.True(DevSettings.setGain("OUT2", "IN2", -6.5f));
            Assert.False(DevSettings.setGain("OUT5", "IN2", -6.5f));
            byte[] held = Held(Md(78, "MIXER", "ALL"), CFunIndex.PL_FUN_AM_SET, b => true);
            Assert.NotNull(held);
            Assert.Equal(-6.5f, BitConverter.ToSingle(held, 12));

            ProMixer mixer = (ProMixer)rel.Mess.Blocks[Md(78, "MIXER", "ALL")];
            mixer.Gain[3] = 0;
            Assert.True(DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_AM_GET, Md(78, "MIXER", "ALL")));
            WaitFor(() => mixer.Gain[3] != 0);
            Assert.Equal(3, DevSettings.Crosspoint("OUT2", "IN2", out ProMixer read, out _));
            Assert.Equal(-6.5f, read.Gain[3]);
        }

        [Theory]
        [InlineData(DelayUnit.Meter, 3.43)]
        [InlineData(DelayUnit.Feet, 11.2533)]
        [InlineData(DelayUnit.Millisecond, 10)]
        public void DelayUnitsConvertBothWays(DelayUnit unit, double tenMs)
        {
            Assert.Equal(tenMs, DelayConvert.MsToOther(10, unit), 3);
            Assert.Equal(10, DelayConvert.OtherToMs(tenMs, unit), 3);
        }
    }
}
