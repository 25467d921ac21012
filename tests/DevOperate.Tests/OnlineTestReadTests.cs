/*
 * Checks the joint test read from end to end: a parameter block is written to a played product 29
 * device, a read is requested, and the answer raised through DataReceive.ReadJointTestParam is
 * caught and compared field by field.
 */
using System.Collections.Concurrent;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>Device side of the main window's online test: the joint test read, through the core to the stand-in.</summary>
    public class OnlineTestReadTests : StandInTest
    {
        [Fact]
        public void JointTestReadGivesTheStrategyOfItsChannelOnly()
        {
            DevRelatedInfo rel = Register(29);
            // The answer comes back through an event, so a blocking collection lets the test wait
            // for it with TryTake, for up to 5 s.
            var answers = new BlockingCollection<ProJointTestParmaStatusRead>();
            DataReceive.ReadJointTestParamFunc on = j => answers.Add(j);
            DataReceive.ReadJointTestParam += on;
            try
            {
                // Each field gets a different value, so every R_ field can be matched to the value
                // sent for it.
                var sent = new ProJointTestParmaStatusRead { Enable = 1, Channel = 1, Strategy = 4, WaveType = 2, Wn = 1000f, BandWidth = 2.5f, BandWidth2 = 3f, LowGain = -6f, HighGain = 3.5f };
                Assert.True(DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_JOINT_TEST_PARAM_SET, 0, sent));
                Assert.True(new DataReadTask().ReadJointTestParam(rel.Guid));
                Assert.True(answers.TryTake(out ProJointTestParmaStatusRead back, 5000));

                // Channel 1 is the right one: only its strategy is given, with the values sent.
                Assert.Null(back.L_strategy);
                Assert.Null(back.mono_strategy);
                Assert.Equal((byte?)4, back.R_strategy);
                Assert.Equal(1000f, back.R_wn);
                Assert.Equal(2.5f, back.R_bandWidth);
                Assert.Equal(3f, back.R_bandWidth2);
                Assert.Equal(-6f, back.R_lowGain);
                Assert.Equal(3.5f, back.R_highGain);
                Assert.Equal(2, back.R_waveType);
            }
            finally
            {
                // The handler is removed even when an assertion fails, so that later tests raising
                // the same event do not add to this collection.
                DataReceive.ReadJointTestParam -= on;
            }
        }
    }
}
