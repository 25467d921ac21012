using System;
using System.IO;
using System.Linq;
using DeviceSim;
using DevOperate;
using DevOperate.MessageClass;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>EQ presets: a channel's bands saved to a preset file, read back and used on a channel through DevEQ to the stand-in.</summary>
    public class EqPresetTests : IDisposable
    {
        private readonly Device dev;
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "IN2Preset_EQ1.bin");

        public EqPresetTests()
        {
            CSysMess.LoadProductData();
            dev = new Device("DEV-29", 0, 0, 29);
        }

        public void Dispose()
        {
            TcpOpr.AllTaskClose();
            dev.Stop();
            File.Delete(file);
        }

        [Fact]
        public void PresetSavedIsReadBackAndUsedOnTheChannel()
        {
            var bigMac = new BigMac("127.0.0.1:" + dev.TcpPort, BigMac.EthrType.UDP_CLI);
            DevRelatedInfo rel = DevRelatedInfo.NotFoundSQ.Registration(bigMac, DataReceive.Inst, null, new ProDevInf { DevName = "DEV", ProductId = 29 }, null, null);
            Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            Assert.True(DevEQ.SetBand(rel.Mess, "IN2", 1, 2500, -6.5f, 2.5f, 1, 0));

            PersistenceProxy.Save(file, EQPartManager<BandEQ>.Read(rel.Mess, "IN2", "Preset 1"));
            // the band is changed on the device, then the preset is used: the saved band comes back
            Assert.True(DevEQ.SetBand(rel.Mess, "IN2", 1, 100, 3f, 1f, 0, 1));
            PresetXML px = PersistenceProxy.Load<PresetXML>(file, false);
            Assert.Equal("Preset 1", px.Name);
            Assert.Equal(2, EQPartManager<BandEQ>.Apply(rel.Mess, "IN2", EQPartManager<BandEQ>.Convert(px)));
            lock (dev.Blocks)
            {
                ushort md = CSysMess.ModuleDt[29].Where(r => r.module == "PEQ" && r.channel == "IN2").ElementAt(1).mdindex;
                byte[] band = dev.Blocks[(md, 5)];
                Assert.Equal(2500u, BitConverter.ToUInt32(band, 0));
                Assert.Equal(-6.5f, BitConverter.ToSingle(band, 4));
                Assert.Equal(2.5f, BitConverter.ToSingle(band, 8));
                Assert.Equal(0, band[13]);
            }
            // a missing preset file is an error, unless a new preset is asked for
            File.Delete(file);
            Assert.Throws<FileNotFoundException>(() => PersistenceProxy.Load<PresetXML>(file, false));
            Assert.Empty(PersistenceProxy.Load<PresetXML>(file, true).Bands);
        }
    }
}
