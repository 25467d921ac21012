/*
 * Exercises the device API that the screens call, end to end against the device dev. It covers UDP
 * discovery and registration, value sets through DM and DevCmd, and CommDataMessage switches. It
 * also covers Para's lock/unlock, test signals and device name, pausing and resuming receive
 * dispatch, GPIO and work mode, compressor and matrix values, and the CurDMChanged notifications.
 * Most tests connect a product (29, 11 or 78), call the API, then inspect dev.Blocks under their
 * lock, take an event result queued in a BlockingCollection, or read the block back into a model.
 * Each handler the tests add is removed in a finally block, so it cannot fire during later tests.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using DeviceSim;
using DevOperate;
using DevOperate.MessageClass;
using DevOperate.UdpBroadcastLib;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The device API the screens call (discovery, DevUdp, DM, CommDataMessage, Para), through the core to the stand-in.</summary>
    public class DeviceApiTests : StandInTest
    {
        [Fact]
        public void BroadcastFindsDeviceAndReadAllFillsItsModel()
        {
            // Builds the device directly instead of calling Connected, so that discovery itself is
            // tested. The broadcaster is aimed at the device's UDP port, and each reply's error,
            // key and info are queued.
            dev = new Device("NPA-29", 0, 0, 29);
            var found = new BlockingCollection<Tuple<uint, string, ProDevInf>>();
            BroadCaster.Inst.RemoteRcPort = dev.UdpPort;
            BroadCaster.Inst.Broadcast(null, (err, key, bm, inf) => found.Add(Tuple.Create(err, key, inf)), false);
            Assert.True(found.TryTake(out var answer, 5000));
            Assert.Equal(0u, answer.Item1);
            Assert.Equal("127.0.0.1:" + dev.TcpPort, answer.Item2);
            Assert.Equal(29u, answer.Item3.ProductId);

            DevRelatedInfo rel = DevRelatedInfo.NotFoundSQ.Registration(new BigMac(answer.Item2, BigMac.EthrType.UDP_CLI), DataReceive.Inst, null, answer.Item3, null, null);
            Assert.Same(rel.Mess, CSysMess.GetMessForGUID(answer.Item2));
            // getAdress reports 0xff while the device is registered but not connected, and 1 once
            // ConnectTCP has succeeded.
            Assert.Equal(0xff, DevUdp.getAdress(rel));
            Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            Assert.Equal(1, DevUdp.getAdress(rel));

            // The device holds a gain for OUT1 (-7.5 dB, muted); a read-all brings it into the model.
            lock (dev.Blocks) dev.Blocks[(Md(29, "GAIN", "OUT1"), 5)] = BitConverter.GetBytes(-7.5f).Concat(new byte[] { 1, 0 }).ToArray();
            ProGain gain = (ProGain)rel.Mess.Blocks[Md(29, "GAIN", "OUT1")];
            DevUdp.rxc_all_read(rel.PDevice, 0);
            // rxc_all_read asks for every block. Waiting on Mute alone is enough, because the gain
            // float arrives in the same GAIN block.
            WaitFor(() => gain.Mute == 1);
            Assert.Equal(-7.5f, gain.Gain);
            Assert.Equal(1, gain.Mute);
        }

        [Fact]
        public void InputPageValuesReachDeviceAndReadBack()
        {
            DevRelatedInfo rel = Connected(29);
            // DCP_IN_VOLUME and DCP_IN_NPHASE on CH1 set IN1's gain and phase, and SetParamValue
            // mutes IN2.
            Assert.True(DM.SetAsylumValue("CH1", -12.5, EDMControlProp.DCP_IN_VOLUME));
            Assert.True(DM.SetAsylumValue("CH1", 1, EDMControlProp.DCP_IN_NPHASE));
            Assert.True(DM.SetParamValue(EDeviceType.DT_STK_IN, "IN2", "Mute", true));
            // The product has no module for the sensitivity: nothing is sent.
            Assert.False(DM.SetAsylumValue("CH1", 2, EDMControlProp.DCP_IN_DIGISENSITIVE));
            // The page's volume map keeps the value that was set, independently of any device
            // answer.
            Assert.Equal(-12.5, DM.CurMp.InVolMap["CH1"].SValue);

            // A fresh model of the device reads back what the device now holds.
            DevRelatedInfo fresh = Fresh(rel);
            ProGain in1 = (ProGain)fresh.Mess.Blocks[Md(29, "GAIN", "IN1")];
            ProGain in2 = (ProGain)fresh.Mess.Blocks[Md(29, "GAIN", "IN2")];
            // The fresh model starts without these values. IN2's mute is awaited as the last of
            // the three.
            DevCmd.ReadAll(fresh.Mess);
            WaitFor(() => in2.Mute == 1);
            Assert.Equal(-12.5f, in1.Gain);
            Assert.Equal(1, in1.Phase);
            Assert.Equal(1, in2.Mute);
        }

        [Fact]
        public void AgcAndAfcOnOffReachTheChannelsModule()
        {
            DevRelatedInfo rel = Connected(11);
            // Channel 1 reaches IN2 and 0 reaches IN1, and value reports the enable written.
            // Channel 5 has no AGC row on product 11, so the call returns false; only IN2's AGC
            // block is ever written, so IN1's stays absent.
            Assert.True(CommDataMessage.SetAGCBypass(rel.Mess, 1, 0, 1, out uint value));
            Assert.Equal(1u, value);
            Assert.True(CommDataMessage.SetAFCBypass(rel.Mess, 0, 0, 1, out _));
            Assert.False(CommDataMessage.SetAGCBypass(rel.Mess, 5, 0, 1, out _));
            lock (dev.Blocks)
            {
                // ProAGC: five floats, then Enable; ProFeedBack: Enable first.
                Assert.Equal(1, dev.Blocks[(Md(11, "AGC", "IN2"), 5)][20]);
                Assert.False(dev.Blocks.ContainsKey((Md(11, "AGC", "IN1"), 5)));
                Assert.Equal(1, dev.Blocks[(Md(11, "AFC", "IN1"), 5)][0]);
            }
        }

        [Fact]
        public void UnlockNeedsThePasswordTheDeviceWasLockedWith()
        {
            Connected(29);
            var locks = new BlockingCollection<byte>();
            var unlocks = new BlockingCollection<DeviceLock_UnlockAck>();
            DataReceive.DeviceLockSetEvents onLock = (k, result) => locks.Add(result);
            DataReceive.UnLockAckEvent onUnlock = (k, a) => unlocks.Add(a);
            DataReceive.DeviceLockSetAckEvents += onLock;
            Para.DataReceive.UnLockAckEvents += onUnlock;
            try
            {
                // Locking with "1234" is acknowledged with result 0.
                Assert.True(Para.DeviceLock("1234"));
                Assert.True(locks.TryTake(out byte locked, 5000));
                Assert.Equal(0, locked);

                // A wrong password gives result 1 and leaves the device's LockPassword set. Only
                // the matching password clears it, with result 0.
                Assert.True(Para.DeviceUnLock("0000"));
                Assert.True(unlocks.TryTake(out DeviceLock_UnlockAck wrong, 5000));
                Assert.Equal(1, wrong.Result);
                Assert.NotNull(dev.LockPassword);

                Assert.True(Para.DeviceUnLock("1234"));
                Assert.True(unlocks.TryTake(out DeviceLock_UnlockAck right, 5000));
                Assert.Equal(0, right.Result);
                Assert.Null(dev.LockPassword);
            }
            finally
            {
                DataReceive.DeviceLockSetAckEvents -= onLock;
                Para.DataReceive.UnLockAckEvents -= onUnlock;
            }
        }
            [Fact]
        public void PausedDeviceIsDispatchedAfterResumeAndGainReadFillsModel()
        {
            DevRelatedInfo rel = Connected(29);
            var acks = new BlockingCollection<uint>();
            DataReceive.AckEvents onAck = (k, err) => acks.Add(err);
            DataReceive.RecAckEvents += onAck;
            try
            {
                // While the device is paused the set still returns true, but no ack is dispatched
                // within 500 ms. After resume, the ack arrives with error 0.
                DataReceive.SetPause(rel.Guid);
                Assert.True(DataReceive.IsEnablePause(rel.Guid));
                Assert.True(DM.SetAsylumValue("OUT2", -3.0, EDMControlProp.DCP_IN_VOLUME));
                Assert.False(acks.TryTake(out _, 500));
                DataReceive.SetResume(rel.Guid);
                Assert.False(DataReceive.IsEnablePause(rel.Guid));
                Assert.True(acks.TryTake(out uint err, 5000));
                Assert.Equal(0u, err);
            }
            finally
            {
                DataReceive.RecAckEvents -= onAck;
            }
            ProGain out2 = (ProGain)rel.Mess.Blocks[Md(29, "GAIN", "OUT2")];
            // Zeroing the model's gain lets the awaited read show the -3 dB that the paused set
            // stored on the device.
            out2.Gain = 0;
            DataReceive.AsyncReadOuptGain(rel.Guid, "OUT2").Wait();
            WaitFor(() => out2.Gain != 0);
            Assert.Equal(-3f, out2.Gain);
        }

        [Fact]
        public void GpioAndWorkModeCommandsReachDevice()
        {
            DevRelatedInfo rel = Connected(29);
            // The three GPIO arguments are stored in order as three bytes of a device-wide block,
            // and the work mode is stored as one byte.
            Assert.True(Protocol.setGpioParam(2, 1, 5));
            Assert.True(rel.SendCmd(ProtocolNode.Set_WorkMode_Single((int)ProWorkMode.Matrix), rel.Mess));
            lock (dev.Blocks)
            {
                Assert.Equal(new byte[] { 2, 1, 5 }, dev.Blocks[(0, (ushort)CFunIndex.PL_FUN_GPIO_PARAM_SET)]);
                Assert.Equal(new byte[] { (byte)ProWorkMode.Matrix }, dev.Blocks[(0, (ushort)CFunIndex.PL_FUN_OPERATION_MODE_SET)]);
            }
            // Protocol.Control is a byte function and is checked here without the device.
            Assert.Equal(new byte[] { 0x7E, 0x01, 0x7D }, Protocol.Control(new byte[] { 0x7E }, 0x7D, 1));
        }
            [Fact]
        public void CompressorValuesReachDeviceAndModel()
        {
            DevRelatedInfo rel = Connected(29);
            // The threshold lands at byte 0 and the attack at byte 8 of OUT2's ProRmsDrc floats.
            // Knee with piCkneeK16 returns false. GetFromViewValue reads the threshold from the
            // view model.
            Assert.True(OpDevViewToGui.SetDataGridComp("OUT2", DevProperty.DevDefine.piThreshold, -20));
            Assert.True(OpDevViewToGui.SetDataGridComp("OUT2", DevProperty.DevDefine.ptAttack, DevProperty.DevDefine.pt_DPK_AT_V_x, 15));
            Assert.False(OpDevViewToGui.SetDataGridComp("OUT2", DevProperty.DevDefine.ptKnee, DevProperty.DevDefine.piCkneeK16, 3));
            Assert.Equal(-20, OpDevViewToGui.GetFromViewValue("OUT2", DevProperty.DevDefine.ptComp, DevProperty.DevDefine.piThreshold));
            lock (dev.Blocks)
            {
                // ProRmsDrc: Threshold, Ratio, Attack, ... as floats.
                byte[] held = dev.Blocks[(Md(29, "COMP", "OUT2"), 5)];
                Assert.Equal(-20f, BitConverter.ToSingle(held, 0));
                Assert.Equal(15f, BitConverter.ToSingle(held, 8));
            }
        }
            [Fact]
        public void MatrixCrosspointMuteReachesDevice()
        {
            DevRelatedInfo rel = Connected(78);
            // A missing output returns false. With two inputs per output, OUT2/IN1 is entry
            // (2-1)*2+(1-1)=2, so only the third of the mute bytes that follow the 32 bytes of
            // gains is 1.
            Assert.True(DevSettings.setMute("OUT2", "IN1", 1));
            Assert.False(DevSettings.setMute("OUT9", "IN1", 1));
            lock (dev.Blocks)
            {
                // ProMixer: 8 gains (floats), then 8 mutes; OUT2 / IN1 of two inputs is entry 2.
                byte[] held = dev.Blocks[(Md(78, "MIXER", "ALL"), 5)];
                Assert.Equal(new byte[] { 0, 0, 1, 0, 0, 0, 0, 0 }, held.Skip(32).ToArray());
            }
        }
            [Fact]
        public void TestSignalLevelsReachDeviceAndTypeFollowsTheModel()
        {
            DevRelatedInfo rel = Connected(11);
            // The argument ranges and the unit come from product 11's rows, and its default noise
            // level is -20.
            Assert.Equal(-60, Para.NoiseArg.min);
            Assert.Equal(20000, Para.SineFreqArg.max);
            Assert.Equal("Hz", Para.SineFreqUnit);
            Assert.Equal(-20, Para.GetNoiseValue());   // the product's default
            // One noise level is written to both the WHITE and the PINK block.
            Assert.True(Para.SetNoiseValue(-30));
            Assert.True(Para.SetSineFreq(440));
            Assert.Equal(0, Para.GetSignalType());
            ((ProPinkNoise)rel.Mess.Blocks[Md(11, "PINK", "ALL")]).Enable = 1;
            // GetSignalType follows the model: it is 0 here and becomes 2 once PINK's Enable is
            // set locally, without any device round trip.
            Assert.Equal(2, Para.GetSignalType());
            lock (dev.Blocks)
            {
                Assert.Equal(-30f, BitConverter.ToSingle(dev.Blocks[(Md(11, "WHITE", "ALL"), 5)], 0));
                Assert.Equal(-30f, BitConverter.ToSingle(dev.Blocks[(Md(11, "PINK", "ALL"), 5)], 0));
                Assert.Equal(440f, BitConverter.ToSingle(dev.Blocks[(Md(11, "SINE", "ALL"), 5)], 0));
            }
        }
            [Fact]
        public void StripSwitchesReachEveryBlockOfTheChannelsModule()
        {
            DevRelatedInfo rel = Connected(29);
            // "CH2" with EQ sets every PEQ band of IN2. Bypass sits at byte 13 (4+4+4 bytes, then
            // the Type byte), and IN1's bands stay unwritten. COMPRESS sets byte 20 of OUT1's COMP
            // block, MUTE sets byte 4 of its GAIN block, and LIMIT returns false.
            Assert.True(DevCmd.SetChannelValue(rel.Mess, "CH2", Param.EQ, 1));
            Assert.True(DevCmd.SetChannelValue(rel.Mess, "OUT1", Param.COMPRESS, 1));
            Assert.True(DevCmd.SetChannelValue(rel.Mess, "OUT1", Param.MUTE, 1));
            Assert.False(DevCmd.SetChannelValue(rel.Mess, "OUT1", Param.LIMIT, 1));   // the product has no limiter
            lock (dev.Blocks)
            {
                // Both EQ bands of IN2 (ProPeq: Fc u32, Gain, Q floats, Type, Bypass).
                foreach (ModIndex band in CSysMess.ModuleDt[29].Where(r => r.module == "PEQ" && r.channel == "IN2"))
                    Assert.Equal(1, dev.Blocks[(band.mdindex, 5)][13]);
                Assert.False(dev.Blocks.ContainsKey((Md(29, "PEQ", "IN1"), 5)));
                Assert.Equal(1, dev.Blocks[(Md(29, "COMP", "OUT1"), 5)][20]);
                Assert.Equal(1, dev.Blocks[(Md(29, "GAIN", "OUT1"), 5)][4]);
            }
        }
            [Fact]
        public void PagesAreToldOfEachBlockSentAndReceived()
        {
            DevRelatedInfo rel = Connected(29);
            var told = new BlockingCollection<Tuple<object, DevOperate.MessageObjs.DevMessType, int>>();
            // Each notification is reduced to the block object, its message type and the channel
            // index of the DevRelatedInfo passed with it.
            Action<string, DevRelatedInfo, DevMess> onDm = (g, r, dm) => told.Add(Tuple.Create(dm.Mess, dm.MessType, r.ChannelIndex));
            CSysMess.CurDMChanged += onDm;
            try
            {
                Assert.True(DevCmd.SetValue(rel.Mess, "DELAY", "OUT2", "Delay", 12.5));
                Assert.True(told.TryTake(out var sent, 5000));
                Assert.Equal(DevOperate.MessageObjs.DevMessType.SendSuccess, sent.Item2);
                Assert.Equal(12.5f, ((ProDelay)sent.Item1).Delay);
                Assert.Equal(1, sent.Item3);   // OUT2 is the second DELAY channel

                // A gain of -1 followed by two zero bytes. The receive notification must carry the
                // model's own block instance, not another object.
                lock (dev.Blocks) dev.Blocks[(Md(29, "GAIN", "OUT1"), 5)] = BitConverter.GetBytes(-1f).Concat(new byte[2]).ToArray();
                DataReceive.AsyncReadOuptGain(rel.Guid, "OUT1").Wait();
                Assert.True(told.TryTake(out var got, 5000));
                Assert.Equal(DevOperate.MessageObjs.DevMessType.ReceiveSuccess, got.Item2);
                Assert.Same(rel.Mess.Blocks[Md(29, "GAIN", "OUT1")], got.Item1);
            }
            finally
            {
                CSysMess.CurDMChanged -= onDm;
            }
        }
            [Fact]
        public void DeviceNameIsSavedOnDeviceAndReadBack()
        {
            // FrmDeviceName saves the name of the device it is given, not the current device's.
            DevRelatedInfo rel = Register(29);
            // The current device is set to a separate fresh model, so a name taken from the
            // current device would not be the one set on rel.
            CSysMess.CurDevRel = Fresh(rel);
            var names = new BlockingCollection<string>();
            DataReceive.ReadNameEvents onName = (k, name) => names.Add(name);
            DataReceive.ReadNameEvent += onName;
            try
            {
                rel.name = "Hall-2";
                Assert.True(Para.SaveDeviceName(rel));
                Assert.True(DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_DEVNAME_GET, 0));
                Assert.True(names.TryTake(out string back, 5000));
                Assert.Equal("Hall-2", back);
                // A name of more than 16 bytes is cut to 16.
                rel.name = "Conference-Room-12";
                // "Conference-Room-12" has 18 characters, so only its first 16,
                // "Conference-Room-", come back.
                Assert.True(Para.SaveDeviceName(rel));
                Assert.True(DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_DEVNAME_GET, 0));
                Assert.True(names.TryTake(out back, 5000));
                Assert.Equal("Conference-Room-", back);
            }
            finally
            {
                DataReceive.ReadNameEvent -= onName;
            }
        }
    }
}
