/*
 * Sends the NPA amplifier's text-style commands (standby, power LED, device mark, channel power
 * limit, impedance mode, and input gain, mute and phase) for product 29. It checks both the blocks
 * the device dev holds and what the core reads back. Commands go through the message client from
 * Message.Ach.Manage, the p_wndSfm window and dataCtrl. Read-backs come from
 * Message.Ach.Manage.GetState, TcpOpr.DevFrameList, or a PL_FUN_AM_GET into the model's ProGain.
 */
using System;
using System.Linq;
using System.Threading;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The amplifier (NPA) pages' text commands, through the core to the stand-in and read back.</summary>
    public class AmplifierTextCommandsTests : StandInTest
    {
        [Fact]
        public void StandbyAndPowerLedReachDeviceAndReadBack()
        {
            DevRelatedInfo rel = Register(29, name: "NPA");
            // Registering the device creates a message client keyed by its IP, here the loopback
            // address.
            Assert.True(Message.Ach.Manage.ContainsKey("127.0.0.1"));
            Message mim = Message.Ach.Manage.GetClient(rel.IP);
            Assert.Equal("", Message.Ach.Manage.GetState(rel.Mess.KeyRoot + "_COM_STANBY_SET"));

            Assert.True(mim.Send(rel.Mess.KeyRoot + "_COM_STANBY_SET(0x04)"));
            Assert.True(mim.Send(rel.Mess.KeyRoot + "_SET_364(0x01)"));
            WaitFor(() => Message.Ach.Manage.GetState(rel.Mess.KeyRoot + "_SET_364") != "");
            lock (dev.Blocks)
            {
                Assert.Equal(new byte[] { 4 }, dev.Blocks[(0, (ushort)CFunIndex.PL_FUN_WORK_STATUS_SET)]);
                Assert.Equal(new byte[] { 1 }, dev.Blocks[(0, (ushort)CFunIndex.PL_FUN_PWR_LED_STATUS_SET)]);
            }
            // Once answered, the standby state is a comma-separated string whose first field is
            // the hex value "04".
            Assert.Equal("04", Message.Ach.Manage.GetState(rel.Mess.KeyRoot + "_COM_STANBY_SET").Split(',')[0]);
            Assert.Equal("01", Message.Ach.Manage.GetState(rel.Mess.KeyRoot + "_SET_364"));

            // A mark has no state to read.
            Assert.True(mim.Send(rel.Mess.KeyRoot + "_SET_361(*)"));
            // The mark takes "*" instead of a value. The device stores the single byte 1 for it,
            // so the test waits on the block rather than on a state.
            WaitFor(() => { lock (dev.Blocks) return dev.Blocks.ContainsKey((0, (ushort)CFunIndex.PL_FUN_DEVICE_MARK)); });
            lock (dev.Blocks) Assert.Equal(new byte[] { 1 }, dev.Blocks[(0, (ushort)CFunIndex.PL_FUN_DEVICE_MARK)]);

            // A command the channel doesn't know is not sent.
            Assert.False(mim.Send(rel.Mess.KeyRoot + "_SET_999(0x01)"));
        }

        [Fact]
        public void AmpChannelLimitsAndModesReachDeviceAndReadBack()
        {
            DevRelatedInfo rel = Register(29, name: "NPA");
            // The p_wndSfm calls below take no device argument, so this device is made current
            // first.
            CSysMess.CurMess = rel.Mess;
            CSysMess.CurDevRel = rel;
            ushort md = CSysMess.ModuleDt[29].First(r => r.module == "GAIN" && r.channel == "OUT2").mdindex;
            // A return of 0 means success and -1 means a channel the product lacks. "CH2"
            // addresses OUT2's GAIN row.
            Assert.Equal(0, CSysMess.p_wndSfm.SetChannelPowerLimit("CH2", 350));
            Assert.Equal(0, CSysMess.p_wndSfm.SetChannelIMod("CH2", 1));
            // the NPA has two channels
            Assert.Equal(-1, CSysMess.p_wndSfm.SetChannelPowerLimit("CH3", 350));

            // a read of the limit is answered with what the device holds for that channel
            Assert.True(DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_POWER_LIMIT_GET, md));
            DataFrame answer = null;
            // Takes the latest POWER_LIMIT_GET frame for any module; its MdIndex is then checked
            // to be OUT2's.
            WaitFor(() => (answer = TcpOpr.DevFrameList[rel.Guid].LastOrDefault(f => f.Fun == CFunIndex.PL_FUN_POWER_LIMIT_GET)) != null);
            Assert.Equal(md, answer.MdIndex);
            Assert.Equal(350u, BitConverter.ToUInt32(answer.Data, 0));
            // The impedance mode is stored per channel, as one byte under OUT2's module index.
            lock (dev.Blocks) Assert.Equal(new byte[] { 1 }, dev.Blocks[(md, (ushort)CFunIndex.PL_FUN_IMPEDANCE_SET)]);
        }

        [Fact]
        public void InputGainMuteAndPhaseReachDeviceAndReadBack()
        {
            DevRelatedInfo rel = Register(29, name: "NPA");
            ushort md = CSysMess.ModuleDt[29].First(r => r.module == "GAIN" && r.channel == "IN2").mdindex;
            // ChaDgvIn02 sets IN2's gain. SetMute and SetPhase reach the same input through the
            // zero-based channel "1"; "8" is out of range and returns false.
            Assert.True(rel.dataCtrl.WriteCmd(0, "set ChaDgvIn02 -6.5\r\n"));
            Assert.True(rel.dataCtrl.SetMute(1, "1", 0));
            Assert.True(rel.dataCtrl.SetPhase(1, "1", 0));
            Assert.False(rel.dataCtrl.SetMute(1, "8", 0));

            // Clear the model's block, then read the device's block back into it.
            ProGain gain = (ProGain)rel.Mess.Blocks[md];
            // Zeroing the model's ProGain makes the values that arrive from the read visible, and
            // the sleep gives the earlier sets time to reach the device.
            gain.Gain = 0; gain.Mute = 0; gain.Phase = 0;
            Thread.Sleep(300);
            DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_AM_GET, md);
            // Phase is the field waited on; gain and mute are expected from the same block read.
            WaitFor(() => gain.Phase == 1);
            Assert.Equal(-6.5f, gain.Gain);
            Assert.Equal(1, gain.Mute);
            Assert.Equal(1, gain.Phase);
        }
    }
}
