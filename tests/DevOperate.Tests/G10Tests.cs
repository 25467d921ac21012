using System;
using System.IO;
using System.Linq;
using System.Threading;
using DeviceSim;
using DevOperate;
using DevOperate.UdpBroadcastLib;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>Project files (ProjectFile, behind AppCommon): save, open into fresh models and send; channel copy.</summary>
    public class G10Tests : IDisposable
    {
        private Device dev;
        private readonly string path = Path.GetTempFileName();

        public G10Tests()
        {
            CSysMess.LoadProductData();
        }

        public void Dispose()
        {
            TcpOpr.AllTaskClose();
            dev?.Stop();
            File.Delete(path);
        }

        private static ushort Md(string module, string channel, int band = 0)
        {
            return CSysMess.ModuleDt[29].Where(r => r.module == module && r.channel == channel).ElementAt(band).mdindex;
        }

        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 50 && !done(); i++) Thread.Sleep(100);
        }

        /// <summary>A device of product 29 played by the stand-in, registered with a fresh model; connected when asked.</summary>
        private DevRelatedInfo Register(bool connect)
        {
            dev = dev ?? new Device("DEV-29", 0, 0, 29);
            var bigMac = new BigMac("127.0.0.1:" + dev.TcpPort, BigMac.EthrType.UDP_CLI);
            DevRelatedInfo rel = DevRelatedInfo.NotFoundSQ.Registration(bigMac, DataReceive.Inst, null, new ProDevInf { DevName = "DEV", ProductId = 29 }, null, null);
            if (connect) Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            return rel;
        }

        private byte[] Held(ushort md)
        {
            lock (dev.Blocks) return dev.Blocks.TryGetValue((md, (ushort)CFunIndex.PL_FUN_AM_SET), out byte[] b) ? b : null;
        }

        [Fact]
        public void SavedProjectOpensIntoFreshModelAndReachesDevice()
        {
            DevRelatedInfo rel = Register(false);
            ProGain gain = (ProGain)rel.Mess.Blocks[Md("GAIN", "OUT1")];
            gain.Gain = -7.5f; gain.Mute = 1;
            ProPeq band = (ProPeq)rel.Mess.Blocks[Md("PEQ", "IN2", 1)];
            band.Fc = 2500; band.Q = 4.2f; band.Gain = 3f;
            ProjectFile.Current.InCHNames["IN1"] = "Vocal";
            ProjectFile.Save(path, ProjectFile.BuildProject(new[] { rel }));

            ProjectFile.Current = new SysPreset();
            DevRelatedInfo fresh = Register(true);
            Assert.NotSame(rel.Mess, fresh.Mess);
            Assert.Equal(1, ProjectFile.Open(path, new[] { "127.0.0.1:1" }));

            ProGain g = (ProGain)fresh.Mess.Blocks[Md("GAIN", "OUT1")];
            ProPeq b = (ProPeq)fresh.Mess.Blocks[Md("PEQ", "IN2", 1)];
            Assert.Equal(new object[] { -7.5f, (byte)1, 2500u, 4.2f, 3f }, new object[] { g.Gain, g.Mute, b.Fc, b.Q, b.Gain });
            Assert.Equal("Vocal", ProjectFile.Current.InCHNames["IN1"]);
            Assert.False(DataReceive.IsEnablePause("127.0.0.1:1"));

            // The opened model was sent to the connected device.
            WaitFor(() => Held(Md("PEQ", "IN2", 1)) != null);
            Assert.Equal(DataFrame.ObjectToBytes(b), Held(Md("PEQ", "IN2", 1)));
            Assert.Equal(DataFrame.ObjectToBytes(g), Held(Md("GAIN", "OUT1")));
        }

        [Fact]
        public void OpenSkipsBlocksOfAnotherLayoutAndUnknownDevices()
        {
            DevRelatedInfo rel = Register(false);
            ushort md = Md("GAIN", "IN1");
            SysPreset ps = ProjectFile.BuildProject(new[] { rel });
            ps.Devices[0].Presets.First(p => p.MdIndex == md).Value = new byte[] { 1, 2 };
            ps.Devices.Add(new DevArchive { Guid = "10.0.0.9:5000", ModelNo = 999, Presets = ps.Devices[0].Presets });
            ((ProGain)rel.Mess.Blocks[md]).Gain = -3f;
            ProjectFile.Save(path, ps);

            Assert.Equal(1, ProjectFile.Open(path));
            Assert.Equal(-3f, ((ProGain)rel.Mess.Blocks[md]).Gain);
        }

        [Fact]
        public void CopiedChannelPastesIntoAnotherChannelAndReachesDevice()
        {
            DevRelatedInfo rel = Register(true);
            ProPeq src = (ProPeq)rel.Mess.Blocks[Md("PEQ", "IN1", 1)];
            src.Fc = 800; src.Gain = -6f;
            ((ProGain)rel.Mess.Blocks[Md("GAIN", "IN1")]).Gain = -20f;

            Assert.Equal(2, ProjectFile.Paste(rel.Mess, "IN2", ProjectFile.Presets(rel.Mess, "IN1", "PEQ")));
            ProPeq dst = (ProPeq)rel.Mess.Blocks[Md("PEQ", "IN2", 1)];
            Assert.Equal(new object[] { 800u, -6f }, new object[] { dst.Fc, dst.Gain });
            Assert.NotEqual(-20f, ((ProGain)rel.Mess.Blocks[Md("GAIN", "IN2")]).Gain);
            WaitFor(() => Held(Md("PEQ", "IN2", 1)) != null);
            Assert.Equal(DataFrame.ObjectToBytes(dst), Held(Md("PEQ", "IN2", 1)));
        }
    }
}
