using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The test signal buttons (FrmTestSignal_DAP, the AL input strip's ChangeAudioNoise): Para.SetSignalType.</summary>
    public class TestSignalTests : StandInTest
    {
        [Fact]
        public void GeneratorButtonsSwitchTheGeneratorBlocks()
        {
            DevRelatedInfo rel = Connected(11);
            // ProSineWave: Freq, Level (floats), Enable; ProPinkNoise / ProWhiteNoise: Level, Enable.
            Para.SetSignalType(2);
            Held(Md(11, "PINK", "ALL"), CFunIndex.PL_FUN_AM_SET, b => b[4] == 1);
            Held(Md(11, "WHITE", "ALL"), CFunIndex.PL_FUN_AM_SET, b => b[4] == 0);
            Held(Md(11, "SINE", "ALL"), CFunIndex.PL_FUN_AM_SET, b => b[8] == 0);

            // Sine after it turns pink off; read back from the device into a fresh model, the page's signal type is sine.
            Para.SetSignalType(3);
            Held(Md(11, "SINE", "ALL"), CFunIndex.PL_FUN_AM_SET, b => b[8] == 1);
            Held(Md(11, "PINK", "ALL"), CFunIndex.PL_FUN_AM_SET, b => b[4] == 0);
            DevRelatedInfo fresh = Fresh(rel);
            DevCmd.ReadAll(fresh.Mess);
            CSysMess.CurMess = fresh.Mess;
            WaitFor(() => Para.GetSignalType() == 3);

            // A second click on the lit button turns every generator off.
            Para.SetSignalType(0);
            Held(Md(11, "SINE", "ALL"), CFunIndex.PL_FUN_AM_SET, b => b[8] == 0);
        }
    }
}
