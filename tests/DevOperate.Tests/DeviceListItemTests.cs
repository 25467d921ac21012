/*
 * Covers what the device list item needs from the core. LinkStatus follows the TCP session, and
 * master gain and mute are applied to the outputs only. A full read answers once per block plus
 * once for the preset information. DevControl keeps a per-IP protocol lock table. The read test
 * counts answers from three static events (block received, error ack, preset info), which are
 * subscribed only for the length of the test.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The device list item's device side: the link while a session is open, master gain and mute on the outputs, the locks.</summary>
    public class DeviceListItemTests : StandInTest
    {
        [Fact]
        public void MasterGainAndMuteReachTheOutputsOfTheLinkedDevice()
        {
            var rel = Register(29, false);
            // Right after Register(29, false) there is no link, so LinkStatus is null and becomes
            // non-null only after ConnectTCP.
            Assert.Null(rel.LinkStatus);
            Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            Assert.NotNull(rel.LinkStatus);
            Assert.True(rel.IsRelateDev);

            // SetGain keeps the requested 26 in its current data, while the read-back below finds
            // the outputs at 6 dB and muted and the inputs still at 0 dB and unmuted.
            rel.SetAndUploadGain(rel.GID, new ProGain { G = 26, GS = true }, true);
            Assert.Equal(26, rel.SetGain.CurrData.AsDevData<DevOption<DevGainOption>>().Data.G.Value);
            var rows = CSysMess.ModuleDt[29].Where(r => r.module == "GAIN").ToList();
            // a fresh model reads back what the device now holds: outputs at +6 dB and muted, inputs as they were
            DevRelatedInfo fresh = Fresh(rel);
            // out1 is taken before any read and polled after later reads, so the test relies on
            // reads filling this same block object in place.
            ProGain out1 = (ProGain)fresh.Mess.Blocks[rows.First(r => r.channel == "OUT1").mdindex];
            DevCmd.ReadAll(fresh.Mess);
            // ReadAll only starts the read, so the loop waits until every OUT row reports Mute 1
            // before checking the values.
            WaitFor(() => rows.Where(r => r.channel.StartsWith("OUT")).All(r => ((ProGain)fresh.Mess.Blocks[r.mdindex]).Mute == 1));
            foreach (var r in rows)
            {
                ProGain g = (ProGain)fresh.Mess.Blocks[r.mdindex];
                Assert.Equal(r.channel.StartsWith("OUT") ? 6f : 0f, g.Gain);
                Assert.Equal(r.channel.StartsWith("OUT") ? 1 : 0, g.Mute);
            }

            // Unmuting through the device's address must clear mute and leave the 6 dB gain as it
            // was; the next read confirms both.
            DevControl.ActiveNetDevMuteState(rel.IPAddr, 26, false);
            DevCmd.ReadAll(fresh.Mess);
            WaitFor(() => out1.Mute == 0);
            Assert.Equal(0, out1.Mute);
            Assert.Equal(6f, out1.Gain);

            // Closing the session clears LinkStatus again, the reverse of the connect step.
            TcpOpr.CloseTCP(rel.Guid);
            Assert.Null(rel.LinkStatus);
        }

        [Fact]
        public void ReadAllAnswersThePresetInformationAndEveryBlock()
        {
            // DevDataOpr.BeginRead counts these answers (a block, the preset information, or an error ack) to raise ReadDevFinished
            var rel = Register(29, false);
            Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            // OUT1's block on the device is preset to -4 dB (the float followed by two zero
            // bytes). A read-back of -4 therefore shows that device data replaced the model's.
            ushort out1 = CSysMess.ModuleDt[29].First(r => r.module == "GAIN" && r.channel == "OUT1").mdindex;
            lock (dev.Blocks) dev.Blocks[(out1, 5)] = BitConverter.GetBytes(-4f).Concat(new byte[] { 0, 0 }).ToArray();
            int answers = 0;
            // Only ReceiveSuccess messages for this Guid count. The counter is bumped with
            // Interlocked because the handlers may run off the test thread.
            Action<string, DevRelatedInfo, DevMess> onBlock = (k, r, dm) => { if (k == rel.Guid && dm.MessType == MessageObjs.DevMessType.ReceiveSuccess) Interlocked.Increment(ref answers); };
            DataReceive.AckEvents onAck = (k, err) => { if (k == rel.Guid && err != 0) Interlocked.Increment(ref answers); };
            DataReceive.RecEvents onPreset = k => { if (k == rel.Guid) Interlocked.Increment(ref answers); };
            CSysMess.CurDMChanged += onBlock;
            DataReceive.RecAckEvents += onAck;
            DataReceive.PresetValidGet += onPreset;
            try
            {
                DevUdp.rxc_all_read(rel.PDevice, 0);
                // The expected total is one answer per block plus the preset information, so with
                // N blocks the wait ends at N + 1.
                WaitFor(() => answers >= rel.Mess.Blocks.Count + 1);
                // The extra 300 ms lets any surplus answers arrive, so the equality check catches
                // double counting and not just a minimum.
                Thread.Sleep(300);
                Assert.Equal(rel.Mess.Blocks.Count + 1, answers);
                Assert.Equal(-4f, ((ProGain)rel.Mess.Blocks[out1]).Gain);
            }
            finally
            {
                CSysMess.CurDMChanged -= onBlock;
                DataReceive.RecAckEvents -= onAck;
                DataReceive.PresetValidGet -= onPreset;
            }
        }

        [Fact]
        public void ProLocksAreKeptPerDeviceAndTypeUntilAskedAgain()
        {
            DevControl.UpdateProLock("10.0.0.1", LockParamType.Gain, true);
            DevControl.UpdateProLock("10.0.0.2", LockParamType.Mute, false);
            Assert.True(DevControl.ExistProLock("10.0.0.1"));
            Assert.True(DevControl.GetProEQLock("10.0.0.1", LockParamType.Gain));
            Assert.False(DevControl.GetProEQLock("10.0.0.1", LockParamType.Delay));
            Assert.False(DevControl.ExistProLock("10.0.0.2"));
            Assert.False(DevControl.ExistProLock("10.0.0.11"));
            // RemoveRequest drops everything held for that IP, so ExistProLock turns false.
            DevControl.RemoveRequest("10.0.0.1");
            Assert.False(DevControl.ExistProLock("10.0.0.1"));
        }
    }
}
