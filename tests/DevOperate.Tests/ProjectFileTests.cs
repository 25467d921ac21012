using System.IO;
using System.Linq;
using System.Text;
using DevOperate;
using Newtonsoft.Json;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>Project files (ProjectFile, behind AppCommon): save, open into fresh models and send; channel copy; channel names.</summary>
    public class ProjectFileTests : StandInTest
    {
        /// <summary>
        /// Each test gets its own temp file, because xUnit builds a new instance for every test;
        /// Dispose deletes it.
        /// </summary>
        private readonly string path = Path.GetTempFileName();

        /// <summary>
        /// The base Dispose stops the sessions and the played device. Resetting Current keeps names
        /// set in one test from showing up in the next.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            File.Delete(path);
            ProjectFile.Current = new SysPreset();
        }

        [Fact]
        public void SavedProjectOpensIntoFreshModelAndReachesDevice()
        {
            // Not connected yet, so the edits below change only the model and nothing is sent.
            DevRelatedInfo rel = Register(29, false);
            ProGain gain = (ProGain)rel.Mess.Blocks[Md(29, "GAIN", "OUT1")];
            gain.Gain = -7.5f; gain.Mute = 1;
            ProPeq band = (ProPeq)rel.Mess.Blocks[Md(29, "PEQ", "IN2", 1)];
            band.Fc = 2500; band.Q = 4.2f; band.Gain = 3f;
            ProjectFile.Current.InCHNames["IN1"] = "Vocal";
            ProjectFile.Save(path, ProjectFile.BuildProject(new[] { rel }));

            // Register drops the earlier entry for this address, so Open fills the fresh model,
            // and this time it connects.
            ProjectFile.Current = new SysPreset();
            DevRelatedInfo fresh = Register(29);
            Assert.NotSame(rel.Mess, fresh.Mess);
            // Open answers 1 here, for the one saved device.
            Assert.Equal(1, ProjectFile.Open(path, new[] { "127.0.0.1:1" }));

            ProGain g = (ProGain)fresh.Mess.Blocks[Md(29, "GAIN", "OUT1")];
            ProPeq b = (ProPeq)fresh.Mess.Blocks[Md(29, "PEQ", "IN2", 1)];
            // Comparing as object arrays also checks the types: Mute must be a byte and Fc a uint.
            Assert.Equal(new object[] { -7.5f, (byte)1, 2500u, 4.2f, 3f }, new object[] { g.Gain, g.Mute, b.Fc, b.Q, b.Gain });
            Assert.Equal("Vocal", ProjectFile.Current.InCHNames["IN1"]);
            // The address given to Open must not be left with pause enabled.
            Assert.False(DataReceive.IsEnablePause("127.0.0.1:1"));

            // The opened model was sent to the connected device.
            WaitFor(() => Held(Md(29, "PEQ", "IN2", 1)) != null);
            Assert.Equal(DataFrame.ObjectToBytes(b), Held(Md(29, "PEQ", "IN2", 1)));
            Assert.Equal(DataFrame.ObjectToBytes(g), Held(Md(29, "GAIN", "OUT1")));
        }

        [Fact]
        public void OpenSkipsBlocksOfAnotherLayoutAndUnknownDevices()
        {
            DevRelatedInfo rel = Register(29, false);
            ushort md = Md(29, "GAIN", "IN1");
            SysPreset ps = ProjectFile.BuildProject(new[] { rel });
            // A two-byte value cannot fill the GAIN block.
            ps.Devices[0].Presets.First(p => p.MdIndex == md).Value = new byte[] { 1, 2 };
            // Model 999 has no layout, so this second device cannot be matched.
            ps.Devices.Add(new DevArchive { Guid = "10.0.0.9:5000", ModelNo = 999, Presets = ps.Devices[0].Presets });
            ((ProGain)rel.Mess.Blocks[md]).Gain = -3f;
            ProjectFile.Save(path, ps);

            // Only the model-29 device counts; the one with model 999 is skipped.
            Assert.Equal(1, ProjectFile.Open(path));
            Assert.Equal(-3f, ((ProGain)rel.Mess.Blocks[md]).Gain);
        }

        [Fact]
        public void CopiedChannelPastesIntoAnotherChannelAndReachesDevice()
        {
            DevRelatedInfo rel = Register(29);
            ProPeq src = (ProPeq)rel.Mess.Blocks[Md(29, "PEQ", "IN1", 1)];
            src.Fc = 800; src.Gain = -6f;
            ((ProGain)rel.Mess.Blocks[Md(29, "GAIN", "IN1")]).Gain = -20f;

            // Only IN1's PEQ blocks are copied, and Paste answers 2 for them.
            Assert.Equal(2, ProjectFile.Paste(rel.Mess, "IN2", ProjectFile.Presets(rel.Mess, "IN1", "PEQ")));
            ProPeq dst = (ProPeq)rel.Mess.Blocks[Md(29, "PEQ", "IN2", 1)];
            Assert.Equal(new object[] { 800u, -6f }, new object[] { dst.Fc, dst.Gain });
            // The IN1 gain change must not follow, because GAIN was not among the copied modules.
            Assert.NotEqual(-20f, ((ProGain)rel.Mess.Blocks[Md(29, "GAIN", "IN2")]).Gain);
            WaitFor(() => Held(Md(29, "PEQ", "IN2", 1)) != null);
            Assert.Equal(DataFrame.ObjectToBytes(dst), Held(Md(29, "PEQ", "IN2", 1)));
        }

        [Fact]
        public void EmptyOrNullHoldingFileIsRefusedLikeABrokenOne()
        {
            // AppCommon.OpenProSave answers false for a JsonException; anything else would end the program
            foreach (string text in new[] { "{\"Devices\": [", "", "{\"Devices\": null}", "{\"Devices\": [{\"Guid\": \"g\", \"ModelNo\": 29, \"Presets\": null}]}" })
            {
                File.WriteAllText(path, text);
                Assert.ThrowsAny<JsonException>(() => ProjectFile.Open(path));
            }
        }

        [Fact]
        public void MenuCopyFromAStripsChannelCopiesThatInput()
        {
            // The channel menu copies FrmBase.InChannel, which a strip click sets to its number ("1": IN1), every module.
            DevRelatedInfo rel = Register(29, false);
            ((ProGain)rel.Mess.Blocks[Md(29, "GAIN", "IN1")]).Gain = -20f;
            // "1" names the strip, and "" selects every module. The count must equal that of the
            // named channel.
            var copied = ProjectFile.Presets(rel.Mess, "1", "");
            Assert.Equal(ProjectFile.Presets(rel.Mess, "IN1").Count, copied.Count);
            Assert.True(ProjectFile.Paste(rel.Mess, "IN2", copied) > 0);
            Assert.Equal(-20f, ((ProGain)rel.Mess.Blocks[Md(29, "GAIN", "IN2")]).Gain);
        }

        [Fact]
        public void ChannelNamesReachTheDeviceAndShowOnStripsAndPages()
        {
            DevRelatedInfo rel = Register(11);
            ProjectFile.Current.InCHNames["IN1"] = "Vocal";
            ProjectFile.Current.OutCHNames["OUT2"] = "Main";
            // Answers 2 here, with two names set.
            Assert.Equal(2, ProjectFile.SendNames(rel.Mess));
            // Waits until the first byte is non-zero, which means a name has replaced the empty
            // block.
            byte[] held = Held(Md(11, "NAME", "IN1"), CFunIndex.PL_FUN_AM_SET, b => b[0] != 0);
            // The name is GB2312 text padded with zero bytes, hence the TrimEnd.
            Assert.Equal("Vocal", Encoding.GetEncoding("GB2312").GetString(held).TrimEnd('\0'));

            // the input strip "1" (its tag), the amplifier input and status pages; a channel without a name shows itself
            Assert.Equal("Vocal", GainSet.Query(rel.Mess, "1").tag);
            Assert.Equal("Vocal", rel.Mess.paramDic["In"].First(p => p.Channel == "Ch1").Text);
            // G1 has no name, so it shows its own channel.
            Assert.Equal(new[] { "OUT1", "Main" }, new[] { rel.Mess.CHANNEL_NAME["G1"], rel.Mess.CHANNEL_NAME["G2"] });
            Assert.Equal("IN2", ProjectFile.ChannelName(rel.Mess, "IN2"));
        }

        [Fact]
        public void ChannelNamesDialogStartsFromTheDevicesNames()
        {
            // The device holds "Vocal" on IN1, the project no names: FrmChannelNames' boxes start from ChannelName, and
            // OK without a change sends them back (SendNames) in row order, leaving "Vocal".
            DevRelatedInfo rel = Register(11);
            lock (dev.Blocks) dev.Blocks[(Md(11, "NAME", "IN1"), (ushort)CFunIndex.PL_FUN_AM_SET)] = DevCmd.NameBytes("Vocal");
            DevCmd.ReadAll(rel.Mess);
            // ReadAll runs asynchronously, so this waits until the model reports the name.
            WaitFor(() => ProjectFile.ChannelName(rel.Mess, "IN1") == "Vocal");
            foreach (string chan in ProjectFile.Channels(rel.Mess, "IN"))
                ProjectFile.Current.InCHNames[chan] = ProjectFile.ChannelName(rel.Mess, chan);
            Assert.Equal(2, ProjectFile.SendNames(rel.Mess));
            Held(Md(11, "NAME", "IN2"), CFunIndex.PL_FUN_AM_SET, b => b[0] != 0);
            // IN2 is the later row, so once its block arrives IN1's has already been sent.
            Assert.Equal("Vocal", Encoding.GetEncoding("GB2312").GetString(Held(Md(11, "NAME", "IN1"))).TrimEnd('\0'));
        }
    }
}
