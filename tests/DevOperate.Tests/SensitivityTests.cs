using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>Input sensitivity (FrmInput's boxes, the analog strips' sensitivity box) and what the strips show, to the stand-in and back.</summary>
    public class SensitivityTests : StandInTest
    {
        public SensitivityTests()
        {
            DM.CurMp = new MpState();
        }

        /// <summary>A fresh model of the played device reads all its blocks back and becomes the current one.</summary>
        private DevMess ReadBack(DevRelatedInfo rel)
        {
            DevRelatedInfo fresh = Fresh(rel);
            CSysMess.CurMess = fresh.Mess;
            DevCmd.ReadAll(fresh.Mess);
            return fresh.Mess;
        }

        [Fact]
        public void SensitivityOfAnInputReachesDeviceAndReadsBack()
        {
            DevRelatedInfo rel = Connected(11);
            // comSens_SelectionChanged: level 2 of input 2; the page learns the sensitivity item changed.
            Assert.True(DM.SetAsylumValue("CH2", 2, EDMControlProp.DCP_IN_DIGISENSITIVE));
            Assert.Equal(DevItemNames.IN_SENSITIVITY, rel.Mess.para[0].Name);
            WaitFor(() => { lock (dev.Blocks) return dev.Blocks.ContainsKey((Md(11, "INSENS", "IN2"), 5)); });
            lock (dev.Blocks) Assert.Equal(new byte[] { 2 }, dev.Blocks[(Md(11, "INSENS", "IN2"), 5)]);

            ReadBack(rel);
            WaitFor(() => DM.GetValue("CH2", EDMControlProp.DCP_IN_DIGISENSITIVE) == 2);
            Assert.Equal(2, DM.GetValue("CH2", EDMControlProp.DCP_IN_DIGISENSITIVE));
            Assert.Equal(0, DM.GetValue("CH1", EDMControlProp.DCP_IN_DIGISENSITIVE));
        }

        [Fact]
        public void AnalogStripsShowTheSourceAndSensitivityTheDeviceAnswers()
        {
            DevRelatedInfo rel = Connected(11);
            // btn_AES_Click on strip 1: the device's source (its one INSRC block).
            Assert.True(DM.SetAsylumValue("CH1", 2, EDMControlProp.DCP_IN_DIGIMODE));

            // FrmALInput.ResetSlider: every strip's source is the device's; a strip without the input has no sensitivity.
            ReadBack(rel);
            WaitFor(() => DM.GetValue("CH1", EDMControlProp.DCP_IN_DIGIMODE) == 2);
            Assert.Equal(2, DM.GetValue("CH1", EDMControlProp.DCP_IN_DIGIMODE));
            Assert.Equal(2, DM.GetValue("CH8", EDMControlProp.DCP_IN_DIGIMODE));
            Assert.Null(DM.GetValue("CH8", EDMControlProp.DCP_IN_DIGISENSITIVE));
        }
    }
}
