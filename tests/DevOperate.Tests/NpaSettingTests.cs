using System;
using System.Linq;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The amplifier settings page's jobs (work / standby, wiring check, howl mark, mains), through the core to the stand-in and read back.</summary>
    public class NpaSettingTests : StandInTest
    {
        [Fact]
        public void WorkStatusAndWiringCheckReadBackApart()
        {
            DevRelatedInfo rel = Connected(29, "NPA");
            Message mim = Message.GetClientByIp(rel.IP);
            // Wraps the device's model as an NPA status view, which is off until a status arrives.
            DevTypeReceived info = new DevTypeReceived(rel.Mess, DevModelType.NPA);
            Assert.False(info.ON);
            string online = null;
            DataReceive.RecEvents seen = key => online = key;
            DataReceive.OnLineState += seen;
            try
            {
                // INIT is sent before STANBY, and the online event must name this device's GUID.
                Assert.True(mim.Send(rel.Mess.KeyRoot + "_COM_INIT_SET(0x01)"));
                Assert.True(mim.Send(rel.Mess.KeyRoot + "_COM_STANBY_SET(0x02)"));
                WaitFor(() => online != null);
                Assert.Equal(rel.Guid, online);
                lock (dev.Blocks) Assert.Equal(new byte[] { 1 }, dev.Blocks[(0, (ushort)CFunIndex.PL_FUN_INIT_STATUS_SET)]);
                // Both values arrive asynchronously. Standby 0x02 shows as status 2, which counts
                // as on, and the mark status becomes 1.
                WaitFor(() => info.Device.Status != 0 && rel.Mess.Mark.MarkStatus != 0);
                Assert.Equal(2, info.Device.Status);
                Assert.True(info.ON);
                Assert.Equal(1, rel.Mess.Mark.MarkStatus);

                // What the page sets stands until the device answers again; a state read gets both states back apart.
                info.Device.Status = 4;
                Assert.Equal(4, info.Device.Status);
                // Counts the frames received so far. The state read is done once at least three
                // more have come in.
                int frames = TcpOpr.DevFrameList[rel.Guid].Count;
                Assert.True(mim.Send(rel.Mess.KeyRoot + "_DB_STATE_READ"));
                WaitFor(() => TcpOpr.DevFrameList[rel.Guid].Count >= frames + 3);
                // The state read puts back the device's status 2 in place of the 4 set locally.
                Assert.Equal(2, info.Device.Status);
                // Arguments are kept as two-digit text, per command key.
                Assert.Equal("02", mim.CmdStatus.List[rel.Guid + "_COM_STANBY_SET"].Args[0]);
                Assert.Equal("01", rel.Mess.States["COM_INIT_SET"].Args[0]);
            }
            finally
            {
                DataReceive.OnLineState -= seen;
            }
        }

        [Fact]
        public void MainsReadAndHowlMarkComeBack()
        {
            DevRelatedInfo rel = Connected(29, "NPA");
            dev.MainsVoltage = 231.5f;
            dev.MainsCurrent = 1.25f;
            Message mim = Message.GetClientByIp(rel.IP);
            string read = null;
            DataReceive.AckEvents mains = (key, err) => read = key;
            DataReceive.ReadMainsEvents += mains;
            try
            {
                // No mains entry exists before the read, so the entry found later comes from this
                // read.
                Assert.False(mim.CmdMain.List.ContainsKey(rel.Key + "_DB_MAINS_READ"));
                Assert.True(mim.Send(rel.Mess.KeyRoot + "_DB_MAINS_READ"));
                WaitFor(() => mim.CmdMain.List.ContainsKey(rel.Key + "_DB_MAINS_READ"));
                Assert.Equal(rel.Guid, read);
                // Voltage and current are at positions 2 and 3 of the stored arguments, as text.
                string[] args = mim.CmdMain.List[rel.Key + "_DB_MAINS_READ"].Args;
                Assert.Equal("231.5", args[2]);
                Assert.Equal("1.25", args[3]);
            }
            finally
            {
                DataReceive.ReadMainsEvents -= mains;
            }

            Assert.False(rel.Mess.States.ContainsKey("SET_361"));
            // The howl mark command, sent with the argument `*`, is stored under its name once the
            // device answers.
            Assert.True(mim.Send(rel.Mess.KeyRoot + "_SET_361(*)"));
            WaitFor(() => rel.Mess.States.ContainsKey("SET_361"));
            Assert.True(rel.Mess.States.ContainsKey("SET_361"));
            // an unknown read is no command
            Assert.False(mim.Send(rel.Mess.KeyRoot + "_DB_NOTHING_READ"));
        }
    }
}
