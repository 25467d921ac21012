using System;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The channel strips (GainControl) and their delay dialog: the API calls their handlers make, to the stand-in and back.</summary>
    public class ChannelStripCallsTests : StandInTest
    {
        /// <summary>A model of the same device, filled by reading every block from it.</summary>
        private static DevMess ReadBack(DevRelatedInfo rel, Func<DevMess, bool> done)
        {
            DevRelatedInfo fresh = Fresh(rel);
            DevCmd.ReadAll(fresh.Mess);
            WaitFor(() => done(fresh.Mess));
            return fresh.Mess;
        }

        private static T Block<T>(DevMess dm, string module, string channel)
        {
            return (T)dm.Blocks[DevCmd.Row(dm, module, channel).mdindex];
        }

        [Fact]
        public void StripGainMuteAndPhaseReachDeviceAndReadBack()
        {
            DevRelatedInfo rel = Connected(29);
            // GainControl: the slider sends a double, the switches a byte, to "IN"/"OUT" + channel.
            Assert.True(DevCmd.SetChannelValue(rel.Mess, "IN1", Param.GAIN, -6.5));
            Assert.True(DevCmd.SetChannelValue(rel.Mess, "IN1", Param.MUTE, (byte)1));
            Assert.True(DevCmd.SetChannelValue(rel.Mess, "OUT2", Param.OUTPHASE, (byte)1));
            // A strip whose channel the product lacks sends nothing.
            Assert.False(DevCmd.SetChannelValue(rel.Mess, "IN9", Param.MUTE, (byte)1));

            DevMess back = ReadBack(rel, dm => Block<ProGain>(dm, "GAIN", "OUT2").Phase == 1 && Block<ProGain>(dm, "GAIN", "IN1").Mute == 1);
            Assert.Equal(-6.5f, Block<ProGain>(back, "GAIN", "IN1").Gain);
            Assert.Equal(1, Block<ProGain>(back, "GAIN", "IN1").Mute);
            Assert.Equal(1, Block<ProGain>(back, "GAIN", "OUT2").Phase);
            Assert.Equal(0, Block<ProGain>(back, "GAIN", "OUT2").Mute);
        }

        [Fact]
        public void AnalogInputSourceAndAfcLevelReachDevice()
        {
            DevRelatedInfo rel = Connected(11);
            // ALInputControl: AES is source 2 of the device-wide INSRC block; Lv2 is AFC value 3 of the strip's row.
            Assert.True(DM.SetAsylumValue("CH2", 2, EDMControlProp.DCP_IN_DIGIMODE));
            Assert.True(CommDataMessage.SetAFCBypass(rel.Mess, 1, 0, 3, out _));
            Assert.Equal(2, Para.GetInputSourceMode());
            lock (dev.Blocks)
            {
                Assert.Equal(new byte[] { 2 }, dev.Blocks[(DevCmd.Row(rel.Mess, "INSRC", "ALL").mdindex, 5)]);
                Assert.Equal(3, dev.Blocks[(DevCmd.Row(rel.Mess, "AFC", "IN2").mdindex, 5)][0]);
            }
        }

        [Fact]
        public void DelayDialogValueReachesDeviceAndReadsBack()
        {
            DevRelatedInfo rel = Connected(29);
            // DelayDialog: Enter sends the Delay of the channel's DELAY block; an input has none.
            Assert.True(DevCmd.SetValue(rel.Mess, "DELAY", "OUT1", "Delay", 20.25));
            Assert.False(DevCmd.SetValue(rel.Mess, "DELAY", "IN1", "Delay", 5));
            DevMess back = ReadBack(rel, dm => Block<ProDelay>(dm, "DELAY", "OUT1").Delay != 0);
            Assert.Equal(20.25f, Block<ProDelay>(back, "DELAY", "OUT1").Delay);
        }
    }
}
