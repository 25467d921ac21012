/*
 * Drives the remaining commands of the NPA amplifier (product 29) through DevOperate and checks
 * what the device dev then holds or answers. Each test first gets a connected device from the base
 * class. It then sends through dataCtrl, p_wndSfm, the message client or DevCmd. Finally it either
 * reads dev.Blocks under their lock or waits for the device's reply frame through Answer. Module
 * indexes are looked up in CSysMess.ModuleDt[29], so a channel name that the product lacks makes
 * First throw.
 */
using System;
using System.Linq;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The amplifier pages' remaining commands (source, sensitivity, master gain, shutdown state, V/I set, protection), through the core to the stand-in and read back.</summary>
    public class AmplifierCommandsTests : StandInTest
    {
        /// <summary>
        /// Waits until this device's frame list in TcpOpr.DevFrameList holds a frame that matches
        /// both the function and the module index, then returns the latest such frame. The
        /// assignment inside the lambda carries that frame out of WaitFor. Matching on md as well
        /// keeps a reply for another input from being taken.
        /// </summary>
        private DataFrame Answer(DevRelatedInfo rel, CFunIndex fun, ushort md)
        {
            DataFrame answer = null;
            WaitFor(() => (answer = TcpOpr.DevFrameList[rel.Guid].LastOrDefault(f => f.Fun == fun && f.MdIndex == md)) != null);
            return answer;
        }

        /// <summary>
        /// Turns input number n into the module index of the GAIN row whose channel is "IN"+n; for
        /// example, In(2) finds the row for "IN2".
        /// </summary>
        private static ushort In(int n)
        {
            return CSysMess.ModuleDt[29].First(r => r.module == "GAIN" && r.channel == "IN" + n).mdindex;
        }

        [Fact]
        public void SourceAndSensitivityReachInputAndReadBack()
        {
            DevRelatedInfo rel = Connected(29, "NPA");
            // the source combo of input 2 ("1") and the text command name the same block
            Assert.True(rel.dataCtrl.SetSource(3, "1", CSysMess.CurSubNet));
            // The channel argument is zero-based, so "1" reaches IN2, and IN2's answer carries the
            // source 3 as a single byte.
            Assert.Equal(new byte[] { 3 }, Answer(rel, CFunIndex.PL_FUN_EXTRA_CH1_6_GET, In(2)).Data);
            Assert.True(rel.dataCtrl.WriteCmd(0, "set ChaDin01 2\r\n"));
            // The text command ChaDin01 sets source 2 on input 1, so IN1's answer must carry 2.
            // This shows that the text path and the API path write the same per-input block.
            Assert.Equal(new byte[] { 2 }, Answer(rel, CFunIndex.PL_FUN_EXTRA_CH1_6_GET, In(1)).Data);

            Assert.True(rel.dataCtrl.SetSensLevel("M", "0", CSysMess.CurSubNet));
            // The sensitivity comes back as the ASCII byte of its letter, so channel "0" (IN1)
            // decodes to "M".
            Assert.Equal("M", System.Text.Encoding.ASCII.GetString(Answer(rel, CFunIndex.PL_FUN_SENSITIVITY_ONOFF_GET, In(1)).Data));
            // the amplifier has no ninth input
            Assert.False(rel.dataCtrl.SetSensLevel("H", "8", CSysMess.CurSubNet));
        }

        [Fact]
        public void MasterGainReadAndMuteKeepTheGain()
        {
            DevRelatedInfo rel = Connected(29, "NPA");
            // Gives the device a known master gain under module index 0: a four-byte float -3.5,
            // followed by one flag byte 0.
            lock (dev.Blocks) dev.Blocks[(0, (ushort)CFunIndex.PL_FUN_DEV_GAIN_VALUE_SET)] = BitConverter.GetBytes(-3.5f).Concat(new byte[] { 0 }).ToArray();
            string came = null;
            DataReceive.ReadReceiveEventHander read = (key, err) => came = key;
            rel.dataCtrl.ReadGGainEvents += read;
            try
            {
                Assert.True(rel.dataCtrl.ReadGGainCmd());
                WaitFor(() => came != null);
            }
            finally
            {
                rel.dataCtrl.ReadGGainEvents -= read;
            }
            Assert.Equal(rel.Guid, came);
            Assert.Equal(-3.5f, CSysMess.GetGGain().Val);

            Assert.True(rel.dataCtrl.SetGGainMute(1, CSysMess.CurSubNet));
            // Muting must keep the gain. The test waits until byte 4, the flag after the float, is
            // 1, and the first four bytes must still read -3.5.
            byte[] held = Held(0, CFunIndex.PL_FUN_DEV_GAIN_VALUE_SET, b => b[4] == 1);
            Assert.Equal(-3.5f, BitConverter.ToSingle(held, 0));
            Assert.Equal(1, held[4]);
        }

        [Fact]
        public void ShutdownStateFollowsWorkStatus()
        {
            DevRelatedInfo rel = Connected(29, "NPA");
            Message mim = Message.Ach.Manage.GetClient(rel.IP);
            // The state key is the device's KeyRoot followed by "_COM_IsShutDowm", spelled as the
            // code spells it. It reads empty until a standby command has been answered.
            string state = rel.Mess.KeyRoot + "_COM_IsShutDowm";
            Assert.Equal("", Message.Ach.Manage.GetState(state));
            // Work status 0x00 makes the state "1", and 0x02 below turns it back to "0".
            Assert.True(mim.Send(rel.Mess.KeyRoot + "_COM_STANBY_SET(0x00)"));
            WaitFor(() => Message.Ach.Manage.GetState(state) != "");
            Assert.Equal("1", Message.Ach.Manage.GetState(state));
            Assert.True(mim.Send(rel.Mess.KeyRoot + "_COM_STANBY_SET(0x02)"));
            WaitFor(() => Message.Ach.Manage.GetState(state) == "0");
            Assert.Equal("0", Message.Ach.Manage.GetState(state));
        }

        [Fact]
        public void VoltageAndCurrentSetShareOneBlockAndProtectionMask()
        {
            DevRelatedInfo rel = Connected(29, "NPA");
            ushort md = CSysMess.ModuleDt[29].First(r => r.module == "GAIN" && r.channel == "OUT1").mdindex;
            // G1's voltage and current share one block of OUT1's GAIN row. The read returns 70 as
            // the first uint32 and 12 as the second, at bytes 0 and 4.
            Assert.Equal(0, CSysMess.p_wndSfm.SetChannelVoltageSet("G1", 70));
            Assert.Equal(0, CSysMess.p_wndSfm.SetChannelCurrent("G1", 12));
            Assert.True(DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_DEV_V_I_P_UPPER_GET, md));
            DataFrame answer = Answer(rel, CFunIndex.PL_FUN_DEV_V_I_P_UPPER_GET, md);
            Assert.Equal(70u, BitConverter.ToUInt32(answer.Data, 0));
            Assert.Equal(12u, BitConverter.ToUInt32(answer.Data, 4));

            // The protection mask is device-wide (module index 0) and must read back as the same
            // uint32.
            Assert.Equal(0, CSysMess.p_wndSfm.SetLimit(0x80600000));
            WaitFor(() => { lock (dev.Blocks) return dev.Blocks.ContainsKey((0, (ushort)CFunIndex.PL_FUN_PROTECT_SET)); });
            lock (dev.Blocks) Assert.Equal(0x80600000u, BitConverter.ToUInt32(dev.Blocks[(0, (ushort)CFunIndex.PL_FUN_PROTECT_SET)], 0));
        }

        [Fact]
        public void RenameReachesDeviceAndTheDeviceListQuery()
        {
            DevRelatedInfo rel = Connected(29, "NPA");
            Sql.Path = System.IO.Path.GetTempFileName();
            // Deletes the new temp file so that nothing exists at Sql.Path before the rename; the
            // finally block removes whatever is left there.
            System.IO.File.Delete(Sql.Path);
            try
            {
                Assert.True(Dev.ModifyName(rel, "AMP-A"));
                Assert.True(DevCmd.Send(rel.Guid, CFunIndex.PL_FUN_DEVNAME_GET, 0));
                DataFrame answer = Answer(rel, CFunIndex.PL_FUN_DEVNAME_GET, 0);
                // Trailing NUL bytes are trimmed from the name answer before it is compared.
                Assert.Equal("AMP-A", System.Text.Encoding.ASCII.GetString(answer.Data).TrimEnd('\0'));

                // the device info page's reload, as written
                System.Data.DataTable rows = null;
                // Devices are joined to their rooms and tables and ordered by table, room and
                // device position. The callback keeps the first table and returns whether one came
                // back.
                Assert.True(Sql.Query("SELECT a.* FROM dev_link_device a LEFT JOIN dev_link_room c USING('GUID_ROOM','GUID_TABLE') LEFT JOIN dev_link_table b USING('GUID_TABLE') WHERE 1 ORDER BY b.POSITION ASC,c.POSITION ASC, a.POSITION ASC", ds => (rows = ds.Tables[0]) != null));
                Assert.Single(rows.Rows);
                Assert.Equal("AMP-A", rows.Rows[0]["NAME"]);
                Assert.Equal(rel.Guid, rows.Rows[0]["GUID"]);
                // a filter that matches no row
                Assert.True(Sql.Query("select * from dev_link_device where NAME = 'none'", ds => (rows = ds.Tables[0]) != null));
                // A filter that matches no row still returns a table, with zero rows in it.
                Assert.Empty(rows.Rows);
            }
            finally
            {
                System.IO.File.Delete(Sql.Path);
            }
        }
    }
}
