using DevOperate.UdpBroadcastLib;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The GPIO dialog's channel lists: the current device's input and output channels.</summary>
    public class G16bTests
    {
        public G16bTests()
        {
            CSysMess.LoadProductData();
        }

        private static byte[] Channels(DvAudInChSetting by)
        {
            var model = FirmwareUpdate.ByteUtils.GetFixStructure<Res_8.res_model>(Res_8.res_model.getSize(), Res_8.res_model.getHeader(), out byte[] output, by.arrBuffer);
            return model.value.ToArray();
        }

        [Fact]
        public void ChannelSettingsListTheCurrentProductsChannels()
        {
            var bigMac = new BigMac("127.0.0.1:1", BigMac.EthrType.UDP_CLI);
            DevRelatedInfo rel = DevRelatedInfo.NotFoundSQ.Registration(bigMac, DataReceive.Inst, null, new ProDevInf { DevName = "DEV", ProductId = 29 }, null, null);
            CSysMess.CurMess = rel.Mess;
            var by = new DvAudInChSetting();
            Assert.True(Protocol.GetAudioinChannelSetting(0, ref by));
            Assert.Equal(new byte[] { 1, 2 }, Channels(by));
            by = new DvAudInChSetting();
            Assert.True(Protocol.GetAudioOutChannelSetting(0, ref by));
            Assert.Equal(new byte[] { 1, 2 }, Channels(by));

            CSysMess.CurMess = null;
            Assert.False(Protocol.GetAudioinChannelSetting(0, ref by));
        }

        [Fact]
        public void AnswerWithoutItsHeaderGivesNoChannels()
        {
            var model = FirmwareUpdate.ByteUtils.GetFixStructure<Res_8.res_model>(1, Res_8.res_model.getHeader(), out byte[] output, new byte[] { 1, 2 });
            Assert.Empty(model.value);
            Assert.Null(output);
        }
    }
}
