using System;
using System.Linq;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The device side of the matrix mixing page (FrmMatrixMix), automix, AEC, AFC and ANC against the stand-in.</summary>
    public class MixingPagesTests : StandInTest
    {
        [Fact]
        public void MatrixRestoreAndRoutingReachDevice()
        {
            Connected(78);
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

        [Fact]
        public void AutoMixStripReachesDeviceAndReadsBack()
        {
            DevRelatedInfo rel = Connected(11);
            ushort md = Md(11, "AUTOMIXIN", "IN2");

            // AutoMixChannel "02": the gain slider, PR on with its priority, bypass (Enable 0).
            Assert.True(DevCmd.SetValue(rel.Mess, "AUTOMIXIN", "IN2", "Gain", -4f));
            Assert.True(DevCmd.SetValue(rel.Mess, "AUTOMIXIN", "IN2", "Priority", 3f));
            Assert.True(DevCmd.SetValue(rel.Mess, "AUTOMIXIN", "IN2", "Enable", false));
            Assert.False(DevCmd.SetValue(rel.Mess, "AUTOMIXINEX", "IN2", "Slope", 1f));
            byte[] held = Held(md, CFunIndex.PL_FUN_AM_SET, b => b[0] == 0 && BitConverter.ToSingle(b, 5) == -4f);
            Assert.NotNull(held);
            Assert.Equal(3f, BitConverter.ToSingle(held, 1));

            // A fresh model of the device reads the strip back.
            DevRelatedInfo fresh = Fresh(rel);
            ProAutoMix_In_Set block = (ProAutoMix_In_Set)fresh.Mess.Blocks[md];
            block.Enable = 1;
            Assert.True(DevCmd.Send(fresh.Guid, CFunIndex.PL_FUN_AM_GET, md));
            WaitFor(() => block.Gain == -4f);
            Assert.False(fresh.Mess.ProAutoMixMap["IN2"].Enabled);
            Assert.Equal(-4f, block.Gain);
        }

        [Fact]
        public void AncPanelReachesDevice()
        {
            DevRelatedInfo rel = Connected(11);

            // ANCControl: noise level 5, AI AFC level 3, ANC on OUT1 (Bypass 0), output automix on.
            Assert.True(DevCmd.SetValue(rel.Mess, "ANCLEVEL", "ALL", "Level", 5f));
            Assert.True(DevCmd.SetValue(rel.Mess, "AI_AFC", "ALL", "Level", 3));
            Assert.True(DevCmd.SetValue(rel.Mess, "ANC", "OUT1", "Bypass", false));
            Assert.True(DevCmd.SetValue(rel.Mess, "AUTOMIXOUT", "ALL", "Enable", true));
            Assert.False(DevCmd.SetValue(rel.Mess, "ANC", "OUT3", "Bypass", false));
            Assert.NotNull(Held(Md(11, "ANCLEVEL", "ALL"), CFunIndex.PL_FUN_AM_SET, b => BitConverter.ToSingle(b, 0) == 5f));
            Assert.NotNull(Held(Md(11, "AI_AFC", "ALL"), CFunIndex.PL_FUN_AM_SET, b => BitConverter.ToSingle(b, 0) == 3f));
            Assert.NotNull(Held(Md(11, "ANC", "OUT1"), CFunIndex.PL_FUN_AM_SET, b => b[0] == 0));
            Assert.NotNull(Held(Md(11, "AUTOMIXOUT", "ALL"), CFunIndex.PL_FUN_AM_SET, b => b[8] == 1));
        }

        [Fact]
        public void AfcPriorityReachesDeviceAndShowsFromReadBack()
        {
            DevRelatedInfo rel = Connected(11);
            ushort md = Md(11, "AFC", "IN2");

            // AFCControl on the second input: btn1 sends 2 (priority pause).
            Assert.True(CommDataMessage.SetAFCBypass(rel.Mess, 1, 1, 2, out uint sent));
            Assert.NotNull(Held(md, CFunIndex.PL_FUN_AM_SET, b => b[0] == 2));

            // ResetSmallAFC reads the value of the channel's position from a model read back from the device.
            DevRelatedInfo fresh = Fresh(rel);
            Assert.Equal(0u, InfoDeal.FindCurComm(fresh.Mess, DataDefine.AFC).Parameters[1].Value);
            Assert.True(DevCmd.Send(fresh.Guid, CFunIndex.PL_FUN_AM_GET, md));
            CommParam par = null;
            WaitFor(() => (par = InfoDeal.FindCurComm(fresh.Mess, DataDefine.AFC).Parameters.Find(p => p.Channel == 1 && p.ChipID == 1))?.Value == 2);
            Assert.Equal(2u, par.Value);
            Assert.Null(InfoDeal.FindCurComm(fresh.Mess, "MIXER"));
        }

        [Fact]
        public void AecRoutingLevelsAndAutomixReachDevice()
        {
            DevRelatedInfo rel = Connected(11);
            Assert.True(CSysMess.CurDeviceIsMaster());
            Assert.Null(rel.Mess.InfoGUID);
            foreach (ModIndex row in CSysMess.ModuleDt[11].Where(r => r.module == DataDefine.AEC))
                ((ProBypass)rel.Mess.Blocks[row.mdindex]).Bypass = 1;

            // AECControl: local input 2 and remote input 1 connected, output 3 (the device has two) refused.
            Assert.True(CSysMess.DevMapConnect(rel.Mess, rel.DevSerialNO, DataDefine.LocalDataki0, "1", true));
            Assert.True(CSysMess.DevMapConnect(rel.Mess, rel.DevSerialNO, DataDefine.RmtDataki0, "0", true));
            Assert.False(CSysMess.DevMapConnect(rel.Mess, rel.DevSerialNO, DataDefine.AudioOutput + 0, "2", true));
            Assert.NotNull(Held(Md(11, "AEC", "IN2"), CFunIndex.PL_FUN_AM_SET, b => b[0] == 0));
            Assert.NotNull(Held(Md(11, "AEC", "RIN1"), CFunIndex.PL_FUN_AM_SET, b => b[0] == 0));
            Assert.Equal(new[] { "LocalIn1", "RemoteIn0" }, rel.ChanInfo.Select(c => c.ChanGuid).ToArray());
            Assert.Equal(DataDefine.RmtDataki0, rel.ChanInfo[1].ChanType);

            // The level boxes and the automix switch.
            Assert.True(DataDefine.SetAECLevel(2));
            Assert.True(DataDefine.SetNoiseLevel(3));
            Assert.True(SocketMessageManager.SendMessage(new CommData { FirstKi = 2, FirstKo = 25, TouchKi = 2, Data = new byte[] { 1 }, Value = 1 }));
            Assert.NotNull(Held(Md(11, "AECLEVEL", "ALL"), CFunIndex.PL_FUN_AM_SET, b => BitConverter.ToSingle(b, 0) == 2f && b[4] == 1));
            Assert.NotNull(Held(Md(11, "ANCLEVEL", "ALL"), CFunIndex.PL_FUN_AM_SET, b => BitConverter.ToSingle(b, 0) == 3f));
            Assert.NotNull(Held(Md(11, "AUTOMIXOUT", "ALL"), CFunIndex.PL_FUN_AM_SET, b => b[8] == 1));
        }

        [Fact]
        public void PermissionCheckRefusesUnlessAdministrator()
        {
            bool admin = CSysMess.IsAdmin;
            try
            {
                CSysMess.IsAdmin = false;
                Assert.False(XmlHelper.PermiCheck("OutputBtn_Click"));
                CSysMess.IsAdmin = true;
                Assert.True(XmlHelper.PermiCheck("tbxGain_KeyDown"));
                Assert.False(XmlHelper.PermiCheck(""));
            }
            finally
            {
                CSysMess.IsAdmin = admin;
            }
        }
    }
}
