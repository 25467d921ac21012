using System;
using System.Collections.Generic;
using System.Threading;
using DeviceSim;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The channel strips (GainControl): switches and gain to the stand-in, and what the strip reads back (switches, gain, level, links).</summary>
    public class ChannelStripReadBackTests : StandInTest
    {
        public override void Dispose()
        {
            while (CSysMess.GroupList.TryTake(out _)) { }
            base.Dispose();
        }

        [Fact]
        public void SwitchesAndGainSentByStripReadBackFromDevice()
        {
            DevRelatedInfo rel = Connected(11);
            DevMess dm = rel.Mess;
            // btnMute_Click and the fader of input 2, btnCompress_Click of output 1 (GainControl.UpdateGainValue, SliderGain_SliderValueChanged).
            Assert.True(DevCmd.SetChannelValue(dm, "IN2", Param.MUTE, (byte)1));
            Assert.True(DevCmd.SetChannelValue(dm, "OUT1", Param.COMPRESS, (byte)1));
            Assert.True(DevCmd.SetChannelValue(dm, "IN2", Param.GAIN, -7.0));
            Thread.Sleep(300);
            // Forget them here; the device's answers bring them back.
            DevCmd.SetField(dm.Blocks[DevCmd.Row(dm, "GAIN", "IN2").mdindex], "Mute", 0);
            DevCmd.SetField(dm.Blocks[DevCmd.Row(dm, "GAIN", "IN2").mdindex], "Gain", 0);
            DevCmd.SetField(dm.Blocks[DevCmd.Row(dm, "COMP", "OUT1").mdindex], "Bypass", 0);
            ChannelData cd = dm.inPut.GetChannelData("2", "In"), outCd = dm.inPut.GetChannelData("1", "Out");
            Assert.Equal(0, cd.fader_Mute);
            Assert.Equal(0, outCd.comp_mode);
            DevCmd.ReadAll(dm);
            WaitFor(() => cd.fader_Mute == 1 && outCd.comp_mode == 1 && dm.GetGain("2", "In") == -7);
            Assert.Equal(1, cd.fader_Mute);
            Assert.Equal(1, outCd.comp_mode);
            Assert.Equal(0, outCd.limit_mode);
            Assert.Equal(0, outCd.fader_Mute);
            Assert.Equal(-7, dm.GetGain("2", "In"));
            Assert.Null(dm.inPut.GetChannelData("9", "In"));
        }

        [Fact]
        public void InputStripShowsGateAfcPhaseAndEqAsTheDeviceHoldsThem()
        {
            DevRelatedInfo rel = Connected(11);
            DevMess dm = rel.Mess;
            // Output 1 has no gate or AFC block: UpdateButton keeps those buttons hidden on its strip.
            Assert.IsNotType<Dev_8430_ChannelData>(dm.inPut.GetChannelData("1", "Out"));
            // btnNG_Click "ON" then "NK", btnAFC_Click "AFC" then "HOLD", btnPhase_Click and btnEQ_Click checked then not, on input 2
            // (GainControl.UpdateGainValue); the strip of one fresh model reads each back as UpdateButton shows it.
            DevRelatedInfo fresh = Fresh(rel);
            var cd = Assert.IsType<Dev_8430_ChannelData>(fresh.Mess.inPut.GetChannelData("2", "In"));
            ushort md = DevCmd.Row(dm, "NG", "IN2").mdindex;
            foreach ((byte state, byte on) in new[] { ((byte)1, (byte)1), ((byte)2, (byte)0) })
            {
                Assert.True(DevCmd.SetChannelValue(dm, "IN2", Param.NG, state));
                Assert.True(DevCmd.SetChannelValue(dm, "IN2", Param.AFC, state));
                Assert.True(DevCmd.SetChannelValue(dm, "IN2", Param.INPHASE, on));
                Assert.True(DevCmd.SetChannelValue(dm, "IN2", Param.EQ, on));
                // ProRmsDrc: five floats, then the switch.
                Held(md, CFunIndex.PL_FUN_AM_SET, b => b[20] == state);
                DevCmd.ReadAll(fresh.Mess);
                WaitFor(() => cd.noise_sw == state && cd.feedback_suppressor == state && cd.eq_calc_Flg == 1 - on && cd.input_invert == 1 - on && cd.output_invert == 1 - on);
            }
            Assert.Null(Held(DevCmd.Row(dm, "NG", "IN1").mdindex));
        }

        [Fact]
        public void OutputStripsTakeTheGainRowsRangeAndNegativeGainsReadBack()
        {
            DevRelatedInfo rel = Connected(11);
            DevMess dm = rel.Mess;
            // FrmOutput.OnDeviceChanged: the strips' range is the product's GAIN row, so a fader at 50 sends nothing (no +50 dB).
            Param row = DevCmd.ParamRow(dm, "GAIN", "Gain");
            Assert.Equal((-60.0, 12.0), (row.minvalue, row.maxvalue));
            Assert.Null(DevCmd.ParamRow(dm, "GAIN", "Knee"));
            // SliderValueChanged in that range: a negative gain reaches output 1 and a fresh model reads it back as it is.
            foreach (double gain in new[] { -20.5, 6.0 })
            {
                Assert.True(DevCmd.SetChannelValue(dm, "OUT1", Param.GAIN, gain));
                Held(DevCmd.Row(dm, "GAIN", "OUT1").mdindex, CFunIndex.PL_FUN_AM_SET, b => BitConverter.ToSingle(b, 0) == gain);
                DevRelatedInfo fresh = Fresh(rel);
                DevCmd.ReadAll(fresh.Mess);
                WaitFor(() => Convert.ToDouble(DevCmd.GetValue(fresh.Mess, "GAIN", "OUT1", "Gain")) == gain);
            }
        }

        [Fact]
        public void LevelOfInputIsGainAgainstMaximumAndZeroWithoutBlock()
        {
            DevRelatedInfo rel = Connected(11);
            DevMess dm = rel.Mess;
            Assert.True(DevCmd.SetChannelValue(dm, "IN1", Param.GAIN, -8.0));
            Thread.Sleep(300);
            // RefreshVU: the gain set of the strip's path, the VU block read from the device, the level against MaxInput.
            GainSet gs = GainSet.Query(dm, dm.inPut.GetChannelData("1", "In").dspSignalPath);
            Assert.Equal("Input", gs.type);
            Assert.Equal("Output", GainSet.Query(dm, "OUT1").type);
            Assert.Null(GainSet.Query(dm, "IN7"));
            ModIndex vuRow = DevCmd.Row(dm, "VU", "ALL") ?? CSysMess.ModuleDt[11].Find(r => r.module == "VU");
            Assert.True(DevCmd.Send(dm.GUID, CFunIndex.PL_FUN_AM_GET, vuRow.mdindex));
            var checker = InputLevelChecker.getInstance(dm, CSysMess.CurDevInfo, gs.type);
            WaitFor(() => checker.ReadValue(int.Parse(gs.channel)) > 0);
            double vu = checker.ReadValue(int.Parse(gs.channel)) * 100 / VolumeConsult.getInstance().getVolume(dm.devType, CSysMess.CurDevInfo).MaxInput;
            // -8 dB against the product's 12 dB most: 100 * 10^(-20/20).
            Assert.Equal(10.0, vu, 3);
            // Input 2 holds no gain block on the device: no level.
            Assert.Equal(0, checker.ReadValue(2));
        }

        [Fact]
        public void GainReachesLinkedChannelOnly()
        {
            DevRelatedInfo rel = Connected(11);
            DevMess dm = rel.Mess;
            CSysMess.GroupList.Add(new DevLinkGroup { Guid = dm.GUID, chans = new List<string> { "IN1", "IN2" } });
            Assert.True(DevCmd.SetChannelValue(dm, "IN1", Param.GAIN, -5.0));
            var changed = new List<string>();
            string[] link = InputChannelLink.getInstance().GetLinkChans(dm.devType, rel, 1, "In", changed);
            Assert.Equal(new[] { "IN1", "IN2" }, link);
            Assert.Equal(new[] { "2" }, changed);
            byte[] held = Held(DevCmd.Row(dm, "GAIN", "IN2").mdindex, CFunIndex.PL_FUN_AM_SET, b => true);
            Assert.Equal(-5f, BitConverter.ToSingle(held, 0));
            // Output 1 is in no group: nothing else changes.
            changed.Clear();
            Assert.Equal(new[] { "OUT1" }, InputChannelLink.getInstance().GetLinkChans(dm.devType, rel, 1, "Out", changed));
            Assert.Empty(changed);
        }
    }
}
