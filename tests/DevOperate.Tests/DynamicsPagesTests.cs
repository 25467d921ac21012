/*
 * Drives the compressor, limiter, AGC and noise-gate pages through their static helpers
 * (OpDevViewToGui, OpDevBase, OpDevViewToView, CommDataMessage, DevSettings). It then inspects the
 * raw block the device holds for the channel at fixed float offsets. Finally it reads every block
 * back with ReadBack and checks the page getters. ReadBack zeroes the float fields of the model's
 * copy first, so a nonzero value afterwards must have come from the device. Most tests also try a
 * channel or name that the call refuses, and expect false.
 */
using System;
using System.Linq;
using DevOperate;
using DevProperty;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The dynamics pages (compressor, limiter, AGC): values through the core to the stand-in, and read back from it.</summary>
    public class DynamicsPagesTests : StandInTest
    {
        /// <summary>Forgets the model's copy of a block, reads every block from the device and waits for it.</summary>
        private static void ReadBack(DevMess dm, ushort mdindex, Func<bool> arrived)
        {
            // The block object itself is kept so the arrived check can watch the fields the read
            // later fills.
            object block = dm.Blocks[mdindex];
            // Only float fields are zeroed, through reflection; byte fields such as Bypass keep
            // their value, so tests that wait on Bypass reset it themselves first.
            foreach (var fi in block.GetType().GetFields().Where(f => f.FieldType == typeof(float))) fi.SetValue(block, 0f);
            // ReadAll must return more than zero, and it only starts the read, hence the wait that
            // follows.
            Assert.True(DevCmd.ReadAll(dm) > 0);
            WaitFor(arrived);
        }

        [Fact]
        public void CompressorNegativeThresholdAndRatioReadBackFromDevice()
        {
            DevRelatedInfo rel = Connected(29);
            // The curve's threshold point can lie below 0 dB: it reaches the device as -10, not as a wrapped 65526.
            Assert.True(OpDevViewToGui.SetDataGridComp("OUT1", DevDefine.piThreshold, -10));
            Assert.True(OpDevViewToGui.SetDataGridComp("OUT1", DevDefine.piRatio, 4));
            // pt_DPK_RL_V_x carries the release, which is read back below through ptRelease and
            // piRelease.
            Assert.True(OpDevViewToGui.SetDataGridComp("OUT1", DevDefine.pt_DPK_RL_V_x, 200));
            ushort md = Md(29, "COMP", "OUT1");
            // Threshold is the wait signal; after zeroing, it is nonzero only once the device's
            // -10 arrives.
            ReadBack(rel.Mess, md, () => ((ProRmsDrc)rel.Mess.Blocks[md]).Threshold != 0);
            Assert.Equal(-10, OpDevViewToGui.GetFromViewValue("OUT1", DevDefine.ptComp, DevDefine.piThreshold));
            Assert.Equal(4, OpDevViewToGui.GetFromViewValue("OUT1", DevDefine.ptComp, DevDefine.piRatio));
            Assert.Equal(200, OpDevViewToGui.GetFromViewValue("OUT1", DevDefine.ptRelease, DevDefine.piRelease));
        }

        [Fact]
        public void LimiterValuesReachDeviceAndReadBack()
        {
            DevRelatedInfo rel = Connected(11);
            Assert.True(OpDevBase.SetRealMessView(rel.Mess.GUID, "OUT2", "OUT2", DevDefine.ptLimit, DevDefine.piLimit, -6));
            Assert.True(OpDevBase.SetRealMessView(rel.Mess.GUID, "OUT2", "OUT2", DevDefine.ptLimit, DevDefine.piSetReleaseTime, 250));
            // Bypass is set through the generic channel setter and lands in the byte after the
            // three floats.
            Assert.True(DevCmd.SetChannelValue(rel.Mess, "OUT2", Param.LIMIT, 1));
            // IN1 has no limiter, so the set is refused and no IN1 block is written.
            Assert.False(OpDevBase.SetRealMessView(rel.Mess.GUID, "IN1", "IN1", DevDefine.ptLimit, DevDefine.piLimit, -6));
            ushort md = Md(11, "LIMIT", "OUT2");
            lock (dev.Blocks)
            {
                // ProPeakDrc: Threshold, Attack, Release (floats), Bypass.
                byte[] held = dev.Blocks[(md, 5)];
                // Threshold sits at offset 0 and Release at 8; Attack at 4 is not touched by this
                // test.
                Assert.Equal(-6f, BitConverter.ToSingle(held, 0));
                Assert.Equal(250f, BitConverter.ToSingle(held, 8));
                Assert.Equal(1, held[12]);
                Assert.False(dev.Blocks.ContainsKey((Md(11, "LIMIT", "OUT1"), 5)));
            }
            // Release is the wait signal because it held 250 before ReadBack zeroed it.
            ReadBack(rel.Mess, md, () => ((ProPeakDrc)rel.Mess.Blocks[md]).Release != 0);
            Assert.Equal(-6, OpDevViewToGui.GetFromViewValue("OUT2", DevDefine.ptLimit, DevDefine.piLimit));
            Assert.Equal(250, OpDevViewToGui.GetFromViewValue("OUT2", DevDefine.ptLimit, DevDefine.piRelease));
        }

        [Fact]
        public void EachAgcSliderReachesItsOwnFieldAndReadsBack()
        {
            DevRelatedInfo rel = Connected(11);
            // Channel index 1 is IN2, as the Md lookup below shows, and index 2 is refused.
            Assert.True(CommDataMessage.SetAGCBypass(rel.Mess, 1, 0, 1, out _));
            Assert.True(CommDataMessage.SetAGCValue(rel.Mess, 1, 0, "Target", -20));
            Assert.True(CommDataMessage.SetAGCValue(rel.Mess, 1, 0, "Attack", 50));
            Assert.True(CommDataMessage.SetAGCValue(rel.Mess, 1, 0, "Release", 500));
            Assert.True(CommDataMessage.SetAGCValue(rel.Mess, 1, 0, "Ratio", 3));
            Assert.True(CommDataMessage.SetAGCValue(rel.Mess, 1, 0, "Threshold", -30));
            Assert.False(CommDataMessage.SetAGCValue(rel.Mess, 2, 0, "Target", -20));
            ushort md = Md(11, "AGC", "IN2");
            lock (dev.Blocks)
            {
                // ProAGC: Target, Attack, Release, Ratio, Threshold (floats), Enable; the sliders leave Enable alone.
                byte[] held = dev.Blocks[(md, 5)];
                // Five floats at 4-byte steps, offsets 0 to 16; byte 20 still holds the 1 set by
                // SetAGCBypass.
                Assert.Equal(new[] { -20f, 50f, 500f, 3f, -30f }, Enumerable.Range(0, 5).Select(i => BitConverter.ToSingle(held, i * 4)));
                Assert.Equal(1, held[20]);
            }
            ProAGC agc = (ProAGC)rel.Mess.Blocks[md];
            // Threshold is polled because it is the last field set and nonzero only after the
            // read.
            ReadBack(rel.Mess, md, () => agc.Threshold != 0);
            Assert.Equal(new[] { -20f, 50f, 500f, 3f, -30f }, new[] { agc.Target, agc.Attack, agc.Release, agc.Ratio, agc.Threshold });
        }

        [Fact]
        public void NoiseGateSlidersReachTheChannelsGateAndReadBack()
        {
            DevRelatedInfo rel = Connected(11);
            // The page hands on the slider's text and picks the parameter by name, stage and channel.
            Func<string, Func<Param, bool>> named = name => p => p.Name == name && p.ParamType == EffectorType.GuiNodeDynamicProcessorNoiseGate && p.ChannelIndex == "in2";
            Assert.True(DevSettings.SetParamByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, "in2", named("NG Threshold"), "-50"));
            Assert.True(DevSettings.SetParamByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, "in2", named("NG Attack"), "5"));
            Assert.True(DevSettings.SetParamByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, "in2", named("NG Release"), "300"));
            // The call returns false for NG Knee, and the block check below shows only the three
            // gate fields were written.
            Assert.False(DevSettings.SetParamByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, "in2", named("NG Knee"), "3"));
            // The predicate still requires in2, so passing in1 as the channel finds nothing and
            // writes no IN1 block.
            Assert.False(DevSettings.SetParamByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, "in1", named("NG Threshold"), "-50"));
            ushort md = Md(11, "NG", "IN2");
            lock (dev.Blocks)
            {
                // ProRmsDrc: Threshold, Ratio, Attack, Release (floats), ...
                byte[] held = dev.Blocks[(md, 5)];
                // Offsets 0, 8 and 12 are Threshold, Attack and Release; Ratio at 4 is skipped
                // because no slider set it.
                Assert.Equal(new[] { -50f, 5f, 300f }, new[] { 0, 8, 12 }.Select(o => BitConverter.ToSingle(held, o)));
                Assert.False(dev.Blocks.ContainsKey((Md(11, "NG", "IN1"), 5)));
            }
            ProRmsDrc ng = (ProRmsDrc)rel.Mess.Blocks[md];
            // Release is polled since it was 300 before zeroing.
            ReadBack(rel.Mess, md, () => ng.Release != 0);
            Assert.Equal(new[] { -50f, 5f, 300f }, new[] { ng.Threshold, ng.Attack, ng.Release });
        }
    
        [Fact]
        public void AgcControlReadsTheChannelsValuesTenfoldFromTheDevice()
        {
            DevRelatedInfo rel = Connected(11);
            Assert.True(CommDataMessage.SetAGCValue(rel.Mess, 1, 0, "Target", -20));
            Assert.True(CommDataMessage.SetAGCBypass(rel.Mess, 1, 0, 1, out _));
            ProAGC agc = (ProAGC)rel.Mess.Blocks[Md(11, "AGC", "IN2")];
            // Enable is cleared in the model so that waiting for Enable == 1 proves the value came
            // from the device.
            agc.Enable = 0;
            ReadBack(rel.Mess, Md(11, "AGC", "IN2"), () => agc.Target != 0 && agc.Enable == 1);
            // The control's sliders take a tenth of these: "AGC0" the target, "AGC7" the enable, of the button's row.
            Assert.Equal(-200, CSysMess.GetChanInfo(rel.Mess.GUID, DataDefine.AGC + "0", 1).Value);
            // The Target of -20 reads as -200 and the Enable of 1 as 10, the tenfold scale the
            // control divides back.
            Assert.Equal(10, CSysMess.GetChanInfo(rel.Mess.GUID, DataDefine.AGC + "7", 1).Value);
            // Row 0 is the unset channel and reads 0; MinValue -600 is on the same tenfold scale.
            Assert.Equal(0, CSysMess.GetChanInfo(rel.Mess.GUID, DataDefine.AGC + "0", 0).Value);
            Assert.Equal(-600, CSysMess.GetChanInfo(rel.Mess.GUID, DataDefine.AGC + "0", 1).MinValue);
        }

        [Fact]
        public void NoiseGateOnOffReachesTheDeviceAndThePageReadsItBack()
        {
            DevRelatedInfo rel = Connected(11);
            // The page's on-off button: the gate of in2 goes off (Bypass 1); in1 is left alone.
            Assert.True(DevSettings.SetParamsByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, "in2", p => p.Name == "NG Bypass", true));
            // Only Bypass switches the gate, so the NG Enable name is refused.
            Assert.False(DevSettings.SetParamsByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, "in2", p => p.Name == "NG Enable", true));
            ushort md = Md(11, "NG", "IN2");
            lock (dev.Blocks)
                Assert.Equal(1, dev.Blocks[(md, 5)][20]);
            ((ProRmsDrc)rel.Mess.Blocks[md]).Bypass = 0;
            // ResetNG reads the gates of both inputs; the page shows what comes back, and the poll notes the read.
            Assert.Equal(2, DevSettings.ResetNG());
            WaitFor(() => Convert.ToInt32(DevSettings.GetValueByName("in2", "NG Bypass")) == 1);
            Assert.Equal(1, Convert.ToInt32(DevSettings.GetValueByName("in2", "NG Bypass")));
            Assert.Equal(0, Convert.ToInt32(DevSettings.GetValueByName("in1", "NG Bypass")));
            // An UpdateTime within the last ten seconds shows the read was noted on in2's map
            // entry.
            Assert.True(DevSettings.ChanelMap[DevSettings.CurrentType].First(c => c.In1 == "in2").UpdateTime > DateTime.Now.AddSeconds(-10));
        }

        [Fact]
        public void CompressorOnOffAndLinkedChannelsReachTheDevice()
        {
            DevRelatedInfo rel = Connected(11);
            // The group links OUT1, OUT2 and IN1. GetLinkChans returns OUT2 followed by its linked
            // channels that have a compressor, and returns only IN2 for the ungrouped IN2.
            CSysMess.GroupList.Add(new DevLinkGroup { Guid = rel.Mess.GUID, chans = { "OUT1", "OUT2", "IN1" } });
            // The release of OUT2 is copied to the channels linked with it that have a compressor (IN1 has none).
            Assert.Equal(new[] { "OUT2", "OUT1" }, OpDevBase.GetLinkChans(DevDefine.ptComp, "OUT2"));
            Assert.Equal(new[] { "IN2" }, OpDevBase.GetLinkChans(DevDefine.ptComp, "IN2"));
            // OUT2's compressor is switched through the view helper; IN1 has no compressor, so
            // that call is false.
            Assert.True(OpDevViewToView.SetCompres(null, "OUT2", 1));
            Assert.False(OpDevViewToView.SetCompres(null, "IN1", 1));
            ushort md = Md(11, "COMP", "OUT2");
            lock (dev.Blocks)
                Assert.Equal(1, dev.Blocks[(md, 5)][20]);
            ((ProRmsDrc)rel.Mess.Blocks[md]).Bypass = 0;
            // piViaEC reports the block's Bypass, so waiting for it to equal 1 after the model was
            // set to 0 shows byte 20 came back from the device.
            ReadBack(rel.Mess, md, () => OpDevViewToGui.GetFromViewValue("OUT2", DevDefine.ptComp, DevDefine.piViaEC) == 1);
            Assert.Equal(1, OpDevViewToGui.GetFromViewValue("OUT2", DevDefine.ptComp, DevDefine.piViaEC));
        }

        [Fact]
        public void LimiterOnOffReachesTheDevice()
        {
            DevRelatedInfo rel = Connected(11);
            Assert.True(OpDevViewToView.SetLimitCommand("OUT1", 1));
            Assert.False(OpDevViewToView.SetLimitCommand("IN1", 1));
            ushort md = Md(11, "LIMIT", "OUT1");
            lock (dev.Blocks)
                Assert.Equal(1, dev.Blocks[(md, 5)][12]);
            ((ProPeakDrc)rel.Mess.Blocks[md]).Bypass = 0;
            // Bypass was reset to 0 in the model, so reaching 1 can only come from the read.
            ReadBack(rel.Mess, md, () => ((ProPeakDrc)rel.Mess.Blocks[md]).Bypass == 1);
            Assert.Equal(1, OpDevViewToGui.GetFromViewValue("OUT1", DevDefine.ptLimit, DevDefine.piViaEC));
        }

        [Fact]
        public void LimiterUnitsConvertAroundDBu()
        {
            // 0 dBu is 0.775 V; 0 dBV is 2.214 dBu; 1 mW into 8 ohms is 0.0894 V, -18.755 dBu.
            Assert.Equal(0.775, OpDevBase.DBuToV(0).dBu, 4);
            Assert.Equal(0, OpDevBase.VToDBu(0.775).dBu, 4);
            Assert.Equal(2.214, OpDevBase.DBToDBu(0).dBu, 3);
            Assert.Equal(-2.214, OpDevBase.DBToDBuV(0).dBu, 3);
            Assert.Equal(-18.755, OpDevBase.WToDBu(1, 8).dBu, 3);
            // Power to dBu and back round-trips 1 W into 8 ohms to six decimal places.
            Assert.Equal(1, OpDevBase.DBuToW(OpDevBase.WToDBu(1, 8).dBu, 8).dBu, 6);
            // DBuToDB also returns the voltage: -6 dB gives 0.775 × 10^(-6/20) ≈ 0.775 × 0.5012 ≈
            // 0.3884 V.
            Assert.Equal(-6, OpDevBase.DBuToDB(-6, out double volts).dB);
            Assert.Equal(0.3884, volts, 4);
        }
    }
}
