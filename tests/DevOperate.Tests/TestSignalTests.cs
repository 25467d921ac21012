using System.Collections;
using System.Collections.Generic;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The test signal dialog (FrmTestSignal_DAP): its White / Pink / Sine buttons queue, its timer sends the queue.</summary>
    public class TestSignalTests : StandInTest
    {
        [Fact]
        public void GeneratorButtonsQueueTheEnablesThatTheTimerSends()
        {
            DevRelatedInfo rel = Connected(11);
            var dicStack = new Dictionary<string, Stack>();
            string com = DataOperate.MacManage.comSndSignalTest;
            // Pink, then Sine before the timer ran: the later choice replaces the queued one.
            Para.QueueSignal(dicStack, 2);
            Para.QueueSignal(dicStack, 3);
            DataOperate.WriteQueued(com, dicStack);
            Assert.Empty(dicStack["Dan"]);
            // ProSineWave: Freq, Level (floats), Enable; ProPinkNoise / ProWhiteNoise: Level, Enable.
            Held(Md(11, "SINE", "ALL"), CFunIndex.PL_FUN_AM_SET, b => b[8] == 1);
            Assert.Equal(0, Held(Md(11, "PINK", "ALL"))[4]);
            Assert.Equal(0, Held(Md(11, "WHITE", "ALL"))[4]);

            // Pink after it: read back from the device into a fresh model, the page's signal type is pink.
            Para.QueueSignal(dicStack, 2);
            DataOperate.WriteQueued(com, dicStack);
            Held(Md(11, "SINE", "ALL"), CFunIndex.PL_FUN_AM_SET, b => b[8] == 0);
            DevRelatedInfo fresh = Fresh(rel);
            DevCmd.ReadAll(fresh.Mess);
            CSysMess.CurMess = fresh.Mess;
            WaitFor(() => Para.GetSignalType() == 2);

            // A second click on the lit button turns every generator off; only the generators take these commands.
            Para.QueueSignal(dicStack, 0);
            DataOperate.WriteQueued(com, dicStack);
            Held(Md(11, "PINK", "ALL"), CFunIndex.PL_FUN_AM_SET, b => b[4] == 0);
            Assert.False(DataOperate.WriteCmd(com, "set INSRC Enable 1"));
            Assert.Null(Held(Md(11, "INSRC", "ALL")));
        }
    }
}
