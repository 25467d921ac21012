/*
 * Builds device models from the product tables in CSysMess (ModuleDt, ProInterface) and checks
 * them against a Device of model 29. A changed gain block is sent as a raw frame over the TCP
 * session and read back into a second, freshly built model. VU levels come back through
 * DataReceive.DspVuEvents. The model-type predicates and the bridge and stereo rules follow
 * CSysMess.CurMess and the settings. Build stores each model in GuidAndMess under its key, and the
 * assertions show that answers land in the model built last for that key.
 */
using System.Collections.Concurrent;
using DeviceSim;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The device model built from the shipped product data, over the core to the stand-in and back.</summary>
    public class DeviceModelTests : StandInTest
    {
        private const uint Npa = 29;

        public DeviceModelTests()
        {
            // Each test gets its own Device reporting model Npa, so its block layout matches the
            // models built from the model 29 rows.
            dev = new Device("NPA-29", 0, 0, Npa);
        }

        /// <summary>
        /// Fills a DevMess from proid's module rows and interface, then stores it in GuidAndMess
        /// under key, replacing any model already held there.
        /// </summary>
        private static DevMess Build(uint proid, string key)
        {
            DevInterface itfc = CSysMess.ProInterface[proid];
            DevMess dm = DevHelper.InlitDevMess(CSysMess.ModuleDt[proid], new DevRelatedInfo { ModelID = proid, Guid = key }, itfc);
            CSysMess.GuidAndMess[key] = dm;
            return dm;
        }

        [Fact]
        public void ParameterChangedInModelIsReadBackIntoFreshModel()
        {
            // The key has the address:port form that the session is later looked up by in
            // ditTcpObj.
            string key = "127.0.0.1:" + dev.TcpPort;
            DevMess dm = Build(Npa, key);
            ProGain gain = (ProGain)dm.Blocks[Md(Npa, "GAIN", "OUT1")];
            ProRmsDrc comp = (ProRmsDrc)dm.Blocks[Md(Npa, "COMP", "OUT2")];
            Assert.Equal(-10f, comp.Threshold);   // default of the product's parameter rows
            // Only the model's object changes here; nothing reaches the device until the AM_SET
            // frame below.
            gain.Gain = -12.5f;
            gain.Mute = 1;

            var levels = new BlockingCollection<ProDspVu>();
            DataReceive.VuEvents onVu = (k, vu, mask) => levels.Add(vu);
            DataReceive.DspVuEvents += onVu;
            try
            {
                Assert.True(TcpOpr.ConnectTCP("127.0.0.1", dev.TcpPort));
                AsyncTcpSession session = TcpOpr.ditTcpObj[key];
                session.Send(new DataFrame(CFunIndex.PL_FUN_AM_SET, Md(Npa, "GAIN", "OUT1"), gain).ToBytes());

                // Built after the set, fresh takes over the key, so its OUT1 gain stays at the
                // default 0 until the AM_GET answer is copied in.
                DevMess fresh = Build(Npa, key);
                ProGain back = (ProGain)fresh.Blocks[Md(Npa, "GAIN", "OUT1")];
                Assert.Equal(0f, back.Gain);
                session.Send(new DataFrame(CFunIndex.PL_FUN_AM_GET, Md(Npa, "GAIN", "OUT1")).ToBytes());
                // Mute is the wait signal because it goes from 0 to 1 only once the answer has
                // been applied.
                WaitFor(() => back.Mute != 0);
                Assert.Equal(-12.5f, back.Gain);
                Assert.Equal(1, back.Mute);

                // The stand-in reports the level of each gain it holds (OUT1 is the third GAIN row).
                session.Send(new DataFrame(CFunIndex.PL_FUN_AM_GET, Md(Npa, "VU", "ALL")).ToBytes());
                Assert.True(levels.TryTake(out ProDspVu got, 5000));
                // 4 has only bit 2 set, the same index as the one level that isn't -100.
                Assert.Equal(4u, got.Mask);
                Assert.Equal(new[] { -100f, -100f, -12.5f, -100f }, got.Level);
                // The VU object passed to the event is the same instance now stored in the newest
                // model, not a copy.
                Assert.Same(got, fresh.Blocks[Md(Npa, "VU", "ALL")]);
            }
            finally
            {
                DataReceive.DspVuEvents -= onVu;
            }
        }

        [Fact]
        public void ModelPredicatesFollowModelNo()
        {
            // Each id is built and made current in turn, and each predicate must hold for exactly
            // the ids listed: for example, 246 counts as both IsPA and IsAMPDevice, and 78 as both
            // IsGPA and IsGPAMatrixMixer.
            foreach (uint id in new uint[] { 78, 29, 11, 7, 246 })
            {
                CSysMess.CurMess = Build(id, "model" + id);
                Assert.Equal(id == 78, CSysMess.IsGPA);
                Assert.Equal(id == 29, CSysMess.IsNPA);
                Assert.Equal(id == 11, CSysMess.IsDAP);
                Assert.Equal(id == 7 || id == 246, CSysMess.IsPA);
                Assert.Equal(id == 246, CSysMess.IsAMPDevice);
                Assert.Equal(id == 78, CSysMess.IsGPAMatrixMixer);
            }
        }

        [Fact]
        public void BridgeAndStereoRulesFollowSettingsAndInterface()
        {
            // Clearing the format function lets the test see the first IsStereo call choose it
            // again.
            CSysMess.FormatPresetPacketFun = null;
            Assert.True(CSysMess.IsStereo("CH1B"));
            // The first IsStereo call takes the address and port from the settings and chooses format V0.
            Assert.Equal("127.0.0.1", CSysMess.IPAddress);
            Assert.Equal(34001, CSysMess.IPPortNo);
            Assert.Equal("FormatPresetPacketFun_V0", CSysMess.FormatPresetPacketFun.Name);

            // The bridge queries read CurMess, CurDevRel and SystemSet, so all three are set
            // before asking.
            DevMess npa = Build(Npa, "bridge");
            CSysMess.DevMessList.Add(npa);
            CSysMess.CurMess = npa;
            CSysMess.CurDevRel = new DevRelatedInfo { ModelID = Npa, DeviceName = "NPA-29", Mess = npa };
            CSysMess.SystemSet = new SystemSet();
            Assert.True(CSysMess.IsBridge("CH1B"));      // paired in the host address table
            Assert.False(CSysMess.IsBridge("CH2B"));
            Assert.Equal("CH1C", CSysMess.BridgeOtherChan("CH1B"));
            Assert.True(CSysMess.GetChannelIsLock("CH1B"));  // NPA: stereo bridge index 12

            // With a model 78 model current, the same channel name no longer counts as locked.
            CSysMess.CurMess = Build(78, "bridge78");
            Assert.False(CSysMess.GetChannelIsLock("CH1B")); // GPA models rename CH1 first
        }
    }
}
