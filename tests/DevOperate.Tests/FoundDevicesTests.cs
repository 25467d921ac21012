using System;
using System.Collections.Concurrent;
using System.Linq;
using DeviceSim;
using DevOperate;
using DevOperate.UdpBroadcastLib;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>
    /// Devices found, connected and read as the main window joins it: discovery (BroadCaster) registers each answer
    /// (BiultNet: NotFoundSQ.Registration), DeviceItem.Connect opens the session and the read-all fills the model.
    /// </summary>
    public class FoundDevicesTests : StandInTest
    {
        private Device other;
        /// <summary>The base mode of the last answer Find registered.</summary>
        private static BaseMode foundMode;

        public override void Dispose()
        {
            base.Dispose();
            other?.Stop();
        }

        /// <summary>One discovery of d (a Refresh), its answer registered as BiultNet registers it.</summary>
        private static DevRelatedInfo Find(Device d)
        {
            var got = new BlockingCollection<DevRelatedInfo>();
            BroadCaster.Inst.RemoteRcPort = d.UdpPort;
            BroadCaster.Inst.Broadcast(null, (err, key, bm, inf) =>
            {
                foundMode = bm;
                got.Add(err != 0 ? null : DevRelatedInfo.NotFoundSQ.Registration(new BigMac(key, BigMac.EthrType.UDP_CLI), DataReceive.Inst, null, inf, null, null));
            }, false);
            Assert.True(got.TryTake(out DevRelatedInfo found, 5000));
            Assert.NotNull(found);   // not dropped
            return found;
        }

        /// <summary>Plays a device of product on free ports, none registered under its key yet.</summary>
        private static Device Play(string name, uint product)
        {
            var d = new Device(name, 0, 0, product);
            CSysMess.GuidAndDevRel.TryRemove("127.0.0.1:" + d.TcpPort, out _);   // an earlier test's device on this port
            return d;
        }

        /// <summary>The GAIN block of chan that d holds, null when it holds none.</summary>
        private static ProGain Gain(Device d, string chan)
        {
            byte[] held;
            lock (d.Blocks)
                if (!d.Blocks.TryGetValue((Md(d.Product, "GAIN", chan), 5), out held)) return null;
            return new ProGain { Gain = BitConverter.ToSingle(held, 0), Mute = held[4] };
        }

        private static void Hold(Device d, string chan, float gain, byte mute)
        {
            lock (d.Blocks) d.Blocks[(Md(d.Product, "GAIN", chan), 5)] = BitConverter.GetBytes(gain).Concat(new byte[] { mute, 0 }).ToArray();
        }

        private static ProGain Model(DevRelatedInfo rel, string chan)
        {
            return (ProGain)rel.Mess.Blocks[Md(rel.ModelID, "GAIN", chan)];
        }

        [Fact]
        public void DevicesFoundInTurnKeepOneModelThatTheReadFills()
        {
            // the product comes from the device's answer: neither name ends with its product's name
            dev = Play("DSP-SIM", 29);
            other = Play("AMP-NPA-29", 11);
            DevRelatedInfo a = Find(dev);
            DevRelatedInfo b = Find(other);
            Assert.Equal(29u, a.ModelID);
            Assert.Equal(11u, b.ModelID);
            Assert.Equal("127.0.0.1:" + other.TcpPort, b.Guid);

            // found again (a second Refresh): the same entry and model
            DevRelatedInfo again = Find(dev);
            Assert.Same(a, again);
            Assert.Same(a.Mess, again.Mess);
            Assert.Same(a.Mess, CSysMess.GetMessForGUID(a.Guid));

            // connect and read: the model the item holds is the one filled
            Hold(dev, "IN1", -3, 0);
            Assert.True(TcpOpr.ConnectTCP(a.IP, a.Port));
            DevUdp.rxc_all_read(a.PDevice, 0);
            WaitFor(() => Model(a, "IN1").Gain == -3);

            // selecting it (the item's click) tells the pages its GUID and that model
            string changed = null;
            DevMess shown = null;
            Action<string, DevRelatedInfo, DevMess> onChanged = (guid, rel, dm) => { changed = guid; shown = dm; };
            CSysMess.CurDeviceChanged += onChanged;
            try
            {
                CSysMess.CurMess = a.Mess;
                CSysMess.CurDevRel = a;
            }
            finally
            {
                CSysMess.CurDeviceChanged -= onChanged;
            }
            Assert.Equal(a.Guid, changed);
            Assert.Same(a.Mess, shown);

            // offline under its GUID (DevDataOpr ends its read by it); changed meanwhile, a reconnect reads it again
            var offline = new BlockingCollection<string>();
            OffLine onOff = k => offline.Add(k);
            TcpOpr.DevOffLine += onOff;
            try
            {
                TcpOpr.CloseTCP(a.Guid);
                Assert.True(offline.TryTake(out string key, 5000));
                Assert.Equal(a.Guid, key);
            }
            finally
            {
                TcpOpr.DevOffLine -= onOff;
            }
            Hold(dev, "IN1", -9, 0);
            Assert.True(TcpOpr.ConnectTCP(a.IP, a.Port));
            DevUdp.rxc_all_read(a.PDevice, 0);
            WaitFor(() => Model(a, "IN1").Gain == -9);
        }

        [Fact]
        public void ConnectingChangesNothingAndTheMuteGoesToItsDeviceOnly()
        {
            dev = Play("DSP-A", 29);
            other = Play("DSP-B", 29);
            Hold(dev, "OUT1", -2, 1);
            Hold(other, "OUT2", -4, 1);
            DevRelatedInfo a = Find(dev), b = Find(other);
            foreach (DevRelatedInfo rel in new[] { a, b })
            {
                Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
                DevUdp.rxc_all_read(rel.PDevice, 0);
            }
            WaitFor(() => Model(a, "OUT1").Mute == 1 && Model(b, "OUT2").Mute == 1);
            // connecting and reading wrote nothing
            Assert.Equal(1, Gain(dev, "OUT1").Mute);
            Assert.Null(Gain(dev, "OUT2"));
            Assert.Null(Gain(other, "OUT1"));

            // the mute button of A (DeviceItem.btnMute_Click): A's outputs, not B's at the same address
            a.ActiveNetDevMuteState(a.IP, a.TempGain.G.Value, true);
            WaitFor(() => Gain(dev, "OUT2")?.Mute == 1);
            a.ActiveNetDevMuteState(a.IP, a.TempGain.G.Value, false);
            WaitFor(() => Gain(dev, "OUT1").Mute == 0 && Gain(dev, "OUT2").Mute == 0);
            Assert.Equal(-2f, Gain(dev, "OUT1").Gain);
            Assert.Null(Gain(other, "OUT1"));
            Assert.Equal(1, Gain(other, "OUT2").Mute);
        }

        [Fact]
        public void AFoundDevicesNewAddressGoesToItAndTheSelectedOneStaysAsItWas()
        {
            // A selected and connected; B found (with the same local address, another product) and connected
            DevRelatedInfo a = Connected(29, "DSP-A");
            other = Play("DSP-B", 11);
            DevRelatedInfo b = Find(other);
            Assert.Equal(1, foundMode.LocalAddr);
            Assert.True(TcpOpr.ConnectTCP(b.IP, b.Port));
            Assert.Equal(a.Guid, CSysMess.CurGUID);
            byte[][] before;
            lock (dev.Blocks) before = dev.Blocks.Values.ToArray();

            // BiultNet.AddNewDevice sends the drawn address to the device it found
            DevUdp.rxc_device_init(b.PDevice, 254, new BaseMode { LocalAddr = 7, Preset = 1, ProductId = 11 });
            WaitFor(() => { lock (other.Blocks) return other.Blocks.TryGetValue((0, (ushort)CFunIndex.PL_FUN_DEV_ADDR_SET), out byte[] addr) && addr.SequenceEqual(new byte[] { 7 }); });
            lock (dev.Blocks) Assert.Equal(before, dev.Blocks.Values.ToArray());
            // the next Refresh finds it under its new address, so it is not drawn again
            Assert.Same(b, Find(other));
            Assert.Equal(7, foundMode.LocalAddr);
        }

        [Fact]
        public void LevelsFollowTheDevice()
        {
            DevRelatedInfo rel = Connected(29);
            var level = InputLevelChecker.getInstance(rel.Mess, null, "Input");
            Hold(dev, "IN1", -6, 0);
            DataReceive.AsyncReadVu(rel.Guid);
            WaitFor(() => Math.Abs(level.ReadValue(1) - Math.Pow(10, -6 / 20.0)) < 1e-6);
            Hold(dev, "IN1", -12, 0);
            DataReceive.AsyncReadVu(rel.Guid);
            WaitFor(() => Math.Abs(level.ReadValue(1) - Math.Pow(10, -12 / 20.0)) < 1e-6);
        }
    }
}
