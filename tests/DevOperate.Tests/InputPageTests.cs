using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The input page (FrmInput): 48 V, Mic/Line mode and test noise, to the stand-in and back.</summary>
    public class InputPageTests : StandInTest
    {
        public InputPageTests()
        {
            DM.CurMp = new MpState();
        }

        /// <summary>The block the stand-in holds for the row (PL_FUN_AM_SET), once one came.</summary>
        private byte[] Held(DevMess dm, string module, string channel)
        {
            return Held(DevCmd.Row(dm, module, channel).mdindex, CFunIndex.PL_FUN_AM_SET, b => true);
        }

        [Fact]
        public void PhantomPowerOfEachInputGoesToItsOwnPlaceAndReadsBack()
        {
            DevRelatedInfo rel = Connected(11);
            // btn48V_Click on input 1, then on input 2: each switches on its own byte of the device-wide PHANTOM block.
            DM.UpdateMpInTest("CH1", EProInTest.EIT_48V);
            DM.UpdateMpInTest("CH2", EProInTest.EIT_48V);
            Assert.Equal(1, DM.CurMp.inVolType);
            WaitFor(() => Held(rel.Mess, "PHANTOM", "ALL")[1] == 1);
            Assert.Equal(new byte[] { 1, 1, 0, 0, 0, 0, 0, 0 }, Held(rel.Mess, "PHANTOM", "ALL"));
            // Input 2 again: off, input 1 stays on.
            DM.UpdateMpInTest("CH2", EProInTest.EIT_48V);
            Assert.Equal(0, DM.CurMp.inVolType);
            WaitFor(() => Held(rel.Mess, "PHANTOM", "ALL")[1] == 0);
            Assert.Equal(1, Held(rel.Mess, "PHANTOM", "ALL")[0]);

            // A fresh model of the device: the page (EIT_UpdatePhantomV) reads the block back, each input shows its own.
            CSysMess.CurMess = Fresh(rel).Mess;
            Assert.Equal(0, DM.LoadPhantom("CH1"));
            DM.UpdateMpInTest("CH1", EProInTest.EIT_UpdatePhantomV);
            WaitFor(() => DM.LoadPhantom("CH1") == 1);
            Assert.Equal(0, DM.LoadPhantom("CH2"));
        }

        [Fact]
        public void MicLineModeAndTestNoiseReachDeviceAndReadBack()
        {
            DevRelatedInfo rel = Connected(11);
            // btnMic_IsSelectedChanged: Mode 2 of the channel's INMODE block; the page learns which item changed.
            Assert.True(DM.SetParamValue(EDeviceType.DT_STK_IN, "CH1", "Mode", 2));
            Assert.Equal(DevItemNames.IN_INPUT_MODE, rel.Mess.para[0].Name);
            // btnLine_Click on input 2, and the test noise (comSrc index 0) on the device's pink noise.
            Assert.True(DM.SetAsylumValue("CH2", true, EDMControlProp.DCP_IN_LINE_NG));
            Assert.True(DM.SetAsylumValue("CH1", true, EDMControlProp.DCP_IN_NOISEGENTEST));
            Assert.Equal(new byte[] { 2 }, Held(rel.Mess, "INMODE", "IN1"));
            Assert.Equal(new byte[] { 1 }, Held(rel.Mess, "INMODE", "IN2"));
            Assert.Equal(1, Held(rel.Mess, "PINK", "ALL")[4]);

            // A fresh model of the device reads the modes back.
            DevRelatedInfo fresh = Fresh(rel);
            DevCmd.ReadAll(fresh.Mess);
            ushort inMode = DevCmd.Row(fresh.Mess, "INMODE", "IN1").mdindex;
            WaitFor(() => ((ProInputMode)fresh.Mess.Blocks[inMode]).Mode == 2);
            Assert.Equal(2, ((ProInputMode)fresh.Mess.Blocks[inMode]).Mode);
        }
    }
}
