using System;
using System.Linq;
using APDefine;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The rules the AFC / AEC / ANC page (FrmAFCECNC) reads from the device side, against the stand-in.</summary>
    public class AfcPageTests : StandInTest
    {
        [Fact]
        public void LevelBlockReadBackIsReportedUnderItsFinAddress()
        {
            // Product 29 has no AEC or ANC levels: the page keeps its tabs covered.
            Connected(29);
            Assert.False(UP_SET.LOAD_AEC_COEF_COMPLETE || UP_SET.LOAD_ANC_COEF_COMPLETE);
            TcpOpr.AllTaskClose();
            dev.Stop();
            dev = null;

            DevRelatedInfo rel = Connected(11);
            Assert.True(UP_SET.LOAD_AEC_COEF_COMPLETE && UP_SET.LOAD_ANC_COEF_COMPLETE);
            Assert.Equal(DEVOPType.MESS_INFO, rel.Mess.Operate);

            // The device holds AEC level 3 (enabled); reading it reports the AEC FIN address, a block message.
            ushort md = Md(11, "AECLEVEL", "ALL");
            lock (dev.Blocks) dev.Blocks[(md, 5)] = BitConverter.GetBytes(3f).Concat(new byte[] { 1 }).ToArray();
            string adr = null;
            Action<string, DevRelatedInfo, DevMess> got = (guid, r, dm) => { if (dm.Operate == DEVOPType.MESS_DM) adr = r.DMAdr; };
            CSysMess.CurDMChanged += got;
            try
            {
                Assert.True(DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_AM_GET, md));
                WaitFor(() => adr != null);
            }
            finally
            {
                CSysMess.CurDMChanged -= got;
            }
            Assert.Equal(G3SMDefine.DM_AEC_FIN_ADDR, adr);
            Assert.Equal(3f, ((ProAEC_Level_Set)rel.Mess.Blocks[md]).Level);

            // The page's ANC bypass: the noise level block off, as the device then holds it.
            Assert.True(DevCmd.SetValue(rel.Mess, G3SMDefine.DM_ANC_FIN_ADDR, "ALL", "Enable", false));
            Assert.Equal(G3SMDefine.DM_ANC_FIN_ADDR, rel.DMAdr);
            WaitFor(() => Held(Md(11, "ANCLEVEL", "ALL"))?[4] == 0);
            lock (dev.Blocks) Assert.Equal(0, dev.Blocks[(Md(11, "ANCLEVEL", "ALL"), 5)][4]);
        }
    }
}
