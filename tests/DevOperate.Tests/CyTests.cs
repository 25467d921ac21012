using System;
using System.Collections.Concurrent;
using System.Threading;
using DeviceSim;
using DevOperate;
using DevOperate.UdpBroadcastLib;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>Device side of the main window's online test: the joint test read, through the core to the stand-in.</summary>
    public class CyTests : IDisposable
    {
        private Device dev;

        public CyTests()
        {
            CSysMess.LoadProductData();
        }

        public void Dispose()
        {
            TcpOpr.AllTaskClose();
            ScanNetWorkDev.clearSocket();
            dev?.Stop();
        }

        [Fact]
        public void JointTestReadGivesTheStrategyOfItsChannelOnly()
        {
            dev = new Device("DEV-29", 0, 0, 29);
            var bigMac = new BigMac("127.0.0.1:" + dev.TcpPort, BigMac.EthrType.UDP_CLI);
            DevRelatedInfo rel = DevRelatedInfo.NotFoundSQ.Registration(bigMac, DataReceive.Inst, null, new ProDevInf { DevName = "DEV", ProductId = 29 }, null, null);
            Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            var answers = new BlockingCollection<ProJointTestParmaStatusRead>();
            DataReceive.ReadJointTestParamFunc on = j => answers.Add(j);
            DataReceive.ReadJointTestParam += on;
            try
            {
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
                DataReceive.ReadJointTestParam -= on;
            }
        }
    }
}
