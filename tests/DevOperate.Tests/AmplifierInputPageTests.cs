using System.Linq;
using System.Threading;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The amplifier input page: its gain command reaches the stand-in and its parameter model reads the device's blocks.</summary>
    public class AmplifierInputPageTests : StandInTest
    {
        [Fact]
        public void InputGainAndMuteReadBackIntoParamModel()
        {
            DevRelatedInfo rel = Register(29, name: "NPA");
            ushort md = CSysMess.ModuleDt[29].First(r => r.module == "GAIN" && r.channel == "IN2").mdindex;
            Assert.True(rel.dataCtrl.SetGain("1", -4.5, 0));
            Assert.True(rel.dataCtrl.SetMute(1, "1", 0));
            Assert.True(rel.dataCtrl.SetSensLevel("H", "1", 0));

            // Clear the model's block, then read the device's block back into it.
            ProGain gain = (ProGain)rel.Mess.Blocks[md];
            gain.Gain = 0; gain.Mute = 0;
            Thread.Sleep(300);
            DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_AM_GET, md);
            WaitFor(() => gain.Mute == 1 && rel.Mess.paramDic["AdjustInOut"].Single(x => x.Channel == "Ch2").Val_str == "H");
            Assert.Equal("", rel.Mess.paramDic["AdjustInOut"].Single(x => x.Channel == "Ch1").Val_str);

            Param p = rel.Mess.paramDic["In"].Single(x => x.Channel == "Ch2");
            Assert.Equal(-4.5, p.Getdouble(p.Val));
            Assert.Equal(1, rel.Mess.paramDic["InOutput"].Single(x => x.Channel == "Ch2" && x.Tag == "Mute").Val);
            Assert.Equal(0, rel.Mess.paramDic["InOutput"].Single(x => x.Channel == "Ch1" && x.Tag == "Mute").Val);
            // the gain rows carry the product's limits for the page's boxes
            Assert.True(rel.Mess.Getdouble(p.C_max, double.NaN) > rel.Mess.Getdouble(p.C_min, double.NaN));
        }
    }
}
