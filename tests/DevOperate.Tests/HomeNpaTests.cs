using System;
using System.Linq;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The amplifier input page's master gain fader (DataCtrl.SetGGain) to the stand-in and back.</summary>
    public class HomeNpaTests : StandInTest
    {
        [Fact]
        public void MasterGainKeepsTheMuteTheDeviceHolds()
        {
            DevRelatedInfo rel = Connected(29, "NPA");
            ushort set = (ushort)CFunIndex.PL_FUN_DEV_GAIN_VALUE_SET;
            // The block holds the gain as four float bytes, then a mute byte of 1 at offset 4,
            // which is checked at the end.
            lock (dev.Blocks) dev.Blocks[(0, set)] = BitConverter.GetBytes(-3.5f).Concat(new byte[] { 1 }).ToArray();
            Assert.True(rel.dataCtrl.ReadGGainCmd());
            WaitFor(() => CSysMess.GetGGain().Val == -3.5f);

            // Only the gain changes. The next read must return -12.5 while the device's mute byte
            // stays 1.
            Assert.True(rel.dataCtrl.SetGGain(-12.5f, CSysMess.CurSubNet));
            Assert.True(rel.dataCtrl.ReadGGainCmd());
            WaitFor(() => CSysMess.GetGGain().Val == -12.5f);
            Assert.Equal(-12.5f, CSysMess.GetGGain().Val);
            // the muted device stays muted
            lock (dev.Blocks) Assert.Equal(1, dev.Blocks[(0, set)][4]);
        }
    }
}
