using System.Collections.Concurrent;
using System.Linq;
using DeviceSim;
using DevOperate;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DevOperate.Tests
{
    /// <summary>Discovery, sessions and parameter blocks through 003's classes against the stand-in.</summary>
    public class DeviceCoreTests : StandInTest
    {
        public DeviceCoreTests() : base(false)
        {
            dev = new Device("DSP-T1");
        }

        private static T Wait<T>(BlockingCollection<T> got) where T : class
        {
            // Returns null after 5 s, so an event that never fires fails the next assert instead
            // of hanging the run.
            return got.TryTake(out T item, 5000) ? item : null;
        }

        [Fact]
        public void ScanFindsDeviceWithNameAndPort()
        {
            var found = new BlockingCollection<NetDev>();
            // One handler is attached to both discovery events, so whichever one a scan command
            // raises, its NetDev lands in the same queue and is taken in order.
            ScanNetWorkDev.NetDeviceEvents onFound = (s, d) => found.Add(d);
            ScanNetWorkDev.GetNetDeviceParaEvents += onFound;
            ScanNetWorkDev.FoundNetDeviceEvents += onFound;
            try
            {
                var scan = new ScanNetWorkDev();
                scan.ScanStart(new byte[] { 0x55, 0xAA, 0x0F }, "127.0.0.1", dev.UdpPort, "127.0.0.1");
                NetDev para = Wait(found);
                Assert.Equal("DSP-T1", para.device_name);
                Assert.Equal(dev.TcpPort, para.Port);
                Assert.Equal("127.0.0.1", para.IP);

                scan.ScanStart(new byte[] { 0x55, 0xAA, 0x01 }, "127.0.0.1", dev.UdpPort, "127.0.0.1");
                NetDev info = Wait(found);
                Assert.EndsWith("DSP-T1", info.device_name);
                Assert.Equal("SN" + dev.TcpPort, info.SN);
                Assert.Equal("115200", info.BaudrateName);
            }
            finally
            {
                // The events are static; a handler left attached would keep adding to this test's
                // queue during later tests.
                ScanNetWorkDev.GetNetDeviceParaEvents -= onFound;
                ScanNetWorkDev.FoundNetDeviceEvents -= onFound;
            }
        }

        [Fact]
        public void ConnectSetsOnlineAndCloseSetsOffline()
        {
            var online = new BlockingCollection<string>();
            var offline = new BlockingCollection<string>();
            Reconnect onOn = k => online.Add(k);
            OffLine onOff = k => offline.Add(k);
            TcpOpr.DevReconnect += onOn;
            TcpOpr.DevOffLine += onOff;
            try
            {
                // TcpOpr keys its dictionaries and its online and offline events by "ip:port", so
                // this key is what the events must report.
                string key = "127.0.0.1:" + dev.TcpPort;
                Assert.True(TcpOpr.ConnectTCP("127.0.0.1", dev.TcpPort));
                Assert.Equal(key, Wait(online));
                Assert.True(TcpOpr.OnlineTestList[key]);

                TcpOpr.CloseTCP(key);
                Assert.Equal(key, Wait(offline));
                Assert.False(TcpOpr.OnlineTestList[key]);
                // Nothing listens on loopback port 1, so the connect attempt reports failure.
                Assert.False(TcpOpr.ConnectTCP("127.0.0.1", 1));
            }
            finally
            {
                TcpOpr.DevReconnect -= onOn;
                TcpOpr.DevOffLine -= onOff;
            }
        }

        [Fact]
        public void IdleStatusReachesThePeerWithItsChineseText()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var session = new AsyncTcpSession("127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port) { GUID = "G1" };
                session.Connect();
                using (var peer = listener.AcceptTcpClient())
                {
                    session.Send();
                    string expected = "ASIMC_SMTealim为閒置状态G1";
                    // The buffer is sized in UTF-8 bytes, not characters, because each Chinese
                    // character takes more than one byte.
                    var got = new byte[System.Text.Encoding.UTF8.GetByteCount(expected)];
                    peer.GetStream().ReadTimeout = 5000;
                    // Reads until the expected byte count arrives, or stops when Read returns 0
                    // because the peer closed.
                    for (int n = 0, r = 1; n < got.Length && r > 0; n += r)
                        r = peer.GetStream().Read(got, n, got.Length - n);
                    Assert.Equal(expected, System.Text.Encoding.UTF8.GetString(got));
                }
                session.Close();
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void SetIsAckedAndGetReturnsTheSameBlock()
        {
            var acks = new BlockingCollection<string>();
            DataReceive.AckEvents onAck = (k, err) => acks.Add(k + "/" + err);
            DataReceive.RecAckEvents += onAck;
            try
            {
                string key = "127.0.0.1:" + dev.TcpPort;
                Assert.True(TcpOpr.ConnectTCP("127.0.0.1", dev.TcpPort));
                // Mask and levels get distinct, non-default values, so a round trip that loses or
                // swaps a field fails.
                var vu = new ProDspVu { Mask = 0x8001 };
                for (int i = 0; i < vu.Level.Length; i++) vu.Level[i] = -60f + i * 3.5f;

                TcpOpr.ditTcpObj[key].Send(new DataFrame(CFunIndex.PL_FUN_AM_SET, 7, vu).ToBytes());
                // Acks are reported as "key/error"; error 0 means the SET was accepted.
                Assert.Equal(key + "/0", Wait(acks));

                TcpOpr.ditTcpObj[key].Send(new DataFrame(CFunIndex.PL_FUN_AM_GET, 7).ToBytes());
                DataFrame back = null;
                // The GET reply is stored in the key's DevFrameList, so this polls for the frame
                // with the same function and block index.
                WaitFor(() => (back = TcpOpr.DevFrameList[key].FirstOrDefault(f => f.Fun == CFunIndex.PL_FUN_AM_GET && f.MdIndex == 7)) != null);
                var got = new ProDspVu();
                // Decoding starts after the frame header, at DataFrame.HeadLength.
                DataReceive.RestoreObject(got, back.ToBytes(), DataFrame.HeadLength);
                Assert.Equal(vu.Mask, got.Mask);
                Assert.Equal(vu.Level, got.Level);

                // A read of a block the device does not hold is answered with an error ack.
                TcpOpr.ditTcpObj[key].Send(new DataFrame(CFunIndex.PL_FUN_AM_GET, 8).ToBytes());
                Assert.Equal(key + "/1", Wait(acks));
            }
            finally
            {
                DataReceive.RecAckEvents -= onAck;
            }
        }
    }

    /// <summary>Reassembly and checks of DataReceive on the bytes of one device key.</summary>
    public class ReceiveBufferTests
    {
        private static byte[] Frame(ushort md, params byte[] data)
        {
            return new DataFrame(CFunIndex.PL_FUN_AM_GET, md, data).ToBytes();
        }

        private static byte[][] Feed(string key, params byte[][] reads)
        {
            // Each call gives the key a new frame queue, so the result holds only frames completed
            // by these reads. Partial bytes from earlier reads stay inside DataReceive, which the
            // split test depends on.
            var frames = DataReceive.dictReceiveBuffer[key] = new BlockingCollection<byte[]>();
            foreach (byte[] r in reads) DataReceive.MReceiveData(key, r);
            return frames.ToArray();
        }

        [Fact]
        public void FrameSplitOverTwoReadsIsJoined()
        {
            byte[] f = Frame(3, 1, 2, 3, 4, 5, 6);
            // Only 5 bytes arrive first, so no frame can complete until the rest is fed.
            Assert.Empty(Feed("split", f.Take(5).ToArray()));
            byte[][] got = Feed("split", f.Skip(5).ToArray());
            Assert.Single(got);
            Assert.Equal(f, got[0]);
        }

        [Fact]
        public void TwoFramesInOneReadAreSeparated()
        {
            byte[] a = Frame(3, 0x55, 0xAA, 9), b = Frame(4, 7);
            // Two junk bytes lead the read, and a's payload repeats the bytes 0x55 0xAA; both
            // frames must still come out whole and in order.
            byte[][] got = Feed("two", new byte[] { 0, 1 }.Concat(a).Concat(b).ToArray());
            Assert.Equal(new[] { a, b }, got);
        }

        [Fact]
        public void FrameWithBadCheckIsDropped()
        {
            byte[] bad = Frame(3, 1, 2), good = Frame(4, 3);
            // Flipping every bit of the last byte makes isPassReceive reject the frame; the good
            // frame right after it must still be found.
            bad[bad.Length - 1] ^= 0xFF;
            Assert.False(DataReceive.isPassReceive(bad, 0));
            byte[][] got = Feed("bad", bad.Concat(good).ToArray());
            Assert.Equal(new[] { good }, got);
        }
    }
}
