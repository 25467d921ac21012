using System.Linq;
using System.Text;
using DevOperate;
using Newtonsoft.Json;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    // The channel sync DevDataOpr.SysnChannel hands to the device service: a channel's blocks copied to other channels.
    public class ChannelSyncTests
    {
        [Fact]
        public void SyncChannelCopiesTheChannelByNameAndByNumber()
        {
            CSysMess.LoadProductData();
            var rel = DevRelatedInfo.NotFoundSQ.Registration(new BigMac("127.0.0.1:29031", BigMac.EthrType.UDP_CLI), DataReceive.Inst, null, new ProDevInf { DevName = "DEV", ProductId = 29 }, null, null);
            ProGain Gain(string chn) => (ProGain)rel.Mess.Blocks[CSysMess.ModuleDt[29].First(r => r.module == "GAIN" && r.channel == chn).mdindex];
            Gain("IN1").Gain = -3;
            Gain("IN1").Mute = 1;

            string byName = JsonConvert.SerializeObject(new { chnType = "IN", oriChn = "IN1", dstChns = new[] { "IN2" }, oriNdx = 0 });
            Assert.NotEqual("0", DevOprInfo.DeviceService.DevOprSyncChannel(rel.Guid, 29, 2, byName, 1));
            Assert.Equal(-3f, Gain("IN2").Gain);
            Assert.Equal(1, Gain("IN2").Mute);
            Assert.Equal(0f, Gain("OUT1").Gain);

            // the channel kind as bytes, the channels as numbers (0 = the first of the kind)
            Gain("IN2").Gain = -9;
            string byNumber = JsonConvert.SerializeObject(new { chnType = Encoding.Default.GetBytes("IN"), oriChn = (byte)1, dstChns = new[] { (byte)0 } });  // as SysnChannel sends them
            DevOprInfo.DeviceService.DevOprSyncChannel(rel.Guid, 29, 2, byNumber, 1);
            Assert.Equal(-9f, Gain("IN1").Gain);
        }
    }
}
