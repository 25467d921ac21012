using System;
using System.Linq;
using System.Threading;
using DeviceSim;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The device side of the matrix mixing page (FrmMatrixMix), automix, AEC, AFC and ANC against the stand-in.</summary>
    public class G14bTests : IDisposable
    {
        private Device dev;

        public G14bTests()
        {
            CSysMess.LoadProductData();
        }

        public void Dispose()
        {
            TcpOpr.AllTaskClose();
            dev?.Stop();
        }

        private static ushort Md(uint proid, string module, string channel)
        {
            return CSysMess.ModuleDt[proid].First(r => r.module == module && r.channel == channel).mdindex;
        }

        private DevRelatedInfo Connect(uint proid)
        {
            dev = new Device("DEV-" + proid, 0, 0, proid);
            var bigMac = new BigMac("127.0.0.1:" + dev.TcpPort, BigMac.EthrType.UDP_CLI);
            DevRelatedInfo rel = DevRelatedInfo.NotFoundSQ.Registration(bigMac, DataReceive.Inst, null, new ProDevInf { DevName = "DEV", ProductId = proid }, null, null);
            Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            CSysMess.CurMess = rel.Mess;
            CSysMess.CurDevRel = rel;
            return rel;
        }

        /// <summary>The block the stand-in holds under (mdindex, fun) once it satisfies done.</summary>
        private byte[] Held(ushort md, CFunIndex fun, Func<byte[], bool> done)
        {
            for (int i = 0; i < 50; i++)
            {
                lock (dev.Blocks) if (dev.Blocks.TryGetValue((md, (ushort)fun), out byte[] b) && done(b)) return b;
                Thread.Sleep(100);
            }
            return null;
        }

        [Fact]
        public void MatrixRestoreAndRoutingReachDevice()
        {
            Connect(78);
            ushort mixer = Md(78, "MIXER", "ALL");

            // btnClear_Click in a virtual mode: route_initial sets the work mode and 0 dB, route_all_off mutes every crosspoint.
            Assert.True(DevSettings.SendDMessage(DevSettings.CurrentType, "route_initial Matrix 0", string.Empty));
            Assert.True(DevSettings.SendDMessage(DevSettings.CurrentType, "route_all_off Matrix 0", string.Empty));
            Assert.False(DevSettings.SendDMessage(DevSettings.CurrentType, "route_all_off Nothing 0", string.Empty));
            Assert.NotNull(Held(0, CFunIndex.PL_FUN_OPERATION_MODE_SET, b => b[0] == (byte)ProWorkMode.Matrix));
            Assert.Equal(ProWorkMode.Matrix, DevSettings.CurrentType);
            Assert.Equal("CMD_VIRTUAL", DevSettings.ModeMap[DevSettings.GetDisplayCommandString(DevSettings.EnModes[DevSettings.CurrentType])]);
            // A virtual mode has no stereo pairs; a stereo one opens input n on output n.
            Assert.False(DevSettings.setStereoMute(false, "Matrix"));
            Assert.True(DevSettings.setStereoMute(false, "SEP"));

            // Btn_Click on OUT1 / IN2: the RefNo parameter that names "in2" gives the crosspoint SetValueByGuid opens.
            Param name = DevSettings.GetParamByName("OUT1", new[] { 0x37, 0x20b }, EffectorType.GuiNodeMixing, "RefNo1");
            Param value = DevSettings.GetParamByName("OUT1", new[] { 0x37, 0x20e }, EffectorType.GuiNodeMixing, "RefNo1");
            Assert.Equal("in2", name.Value.ToString());
            Assert.Null(DevSettings.GetParamByName("OUT1", new[] { 0x37, 0x20e }, EffectorType.GuiNodeMixing, "RefNo2"));
            Assert.True(DevSettings.SetValueByGuid("OUT1", (uint)value.Value));

            // Two inputs: OUT1/IN1 0, OUT1/IN2 1, OUT2/IN1 2, OUT2/IN2 3; the rest of the block stays muted.
            byte[] held = Held(mixer, CFunIndex.PL_FUN_AM_SET, b => b[33] == 0);
            Assert.NotNull(held);
            Assert.Equal(new byte[] { 0, 0, 1, 0, 1, 1, 1, 1 }, held.Skip(32).Take(8).ToArray());
        }
    }
}
