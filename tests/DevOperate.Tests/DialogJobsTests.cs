/*
 * Exercises net link groups and network settings. In the link test, two model 29 devices are
 * grouped with LinkOpr, MAIN is made the main device, and only the input GAIN modules are linked.
 * The test then checks the one-off copy made by Apply and, in follow mode, the copying of later
 * changes. The settings test talks to a Device over UDP through NetDev and checks the held bytes,
 * the read-back fields and the answer codes. Dispose resets the static NetGroups list so that
 * groups do not carry over into other tests.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DeviceSim;
using DevOperate.UdpBroadcastLib;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>Device side of the menu dialogs: net link groups (FrmNetLink through LinkOpr), network settings (FrmNetSetting, NetOpr).</summary>
    public class DialogJobsTests : StandInTest
    {
        private Device other;

        public override void Dispose()
        {
            LinkOpr.NetGroups = new List<DevLinkGroup>();
            base.Dispose();
            other?.Stop();
        }

        [Fact]
        public void NetLinkSendsTheMainDevicesLinkedModulesToTheMembers()
        {
            DevRelatedInfo main = Register(29, true, "MAIN");
            // The first device is kept in other so Dispose can stop it, and dev is cleared before
            // the second Register.
            other = dev;
            dev = null;
            DevRelatedInfo member = Register(29, true, "MEMBER");
            ((ProGain)main.Mess.Blocks[Md(29, "GAIN", "IN1")]).Gain = -6f;
            ((ProGain)main.Mess.Blocks[Md(29, "GAIN", "OUT1")]).Gain = -9f;

            var op = new LinkOpr();
            // A group of the main device alone is not formed: the union returns null.
            Assert.Null(op.UnionDevices(main.Guid, new[] { main.Guid }));
            DevLinkGroup group = op.UnionDevices(member.Guid, new[] { main.Guid, member.Guid });
            LinkOpr.SetMain(group, main.Guid);
            Assert.Equal(new[] { main.Guid, member.Guid }, group.devs);
            // Only the IN entry's GAIN modules are linked, which is why OUT1's -9 dB must not
            // reach the member.
            group.linkParas["IN"] = new Dictionary<string, ArrayList> { { "GAIN", LinkOpr.Modules(29, "IN")["GAIN"] } };
            // Groups are built on the LinkOpr instance and reach the static NetGroups only when
            // Apply runs.
            Assert.Empty(LinkOpr.NetGroups);
            op.Apply();

            // The linked input gains went into the member's model and to the member; its outputs did not.
            WaitFor(() => Held(Md(29, "GAIN", "IN2")) != null);
            Assert.Equal(-6f, ((ProGain)member.Mess.Blocks[Md(29, "GAIN", "IN1")]).Gain);
            Assert.Equal(DataFrame.ObjectToBytes(main.Mess.Blocks[Md(29, "GAIN", "IN1")]), Held(Md(29, "GAIN", "IN1")));
            Assert.Null(Held(Md(29, "GAIN", "OUT1")));
            Assert.NotEqual(-9f, ((ProGain)member.Mess.Blocks[Md(29, "GAIN", "OUT1")]).Gain);

            // A group that follows its main device: a change sent to the main goes to the member as it is made.
            LinkOpr.NetGroups.Single().Asyn = true;
            Assert.True(DevCmd.SetValue(main.Mess, "GAIN", "IN2", "Gain", -3f));
            // Both the member's model and its held block must show -3 dB; the block is compared on
            // its first four bytes, the float gain.
            WaitFor(() => ((ProGain)member.Mess.Blocks[Md(29, "GAIN", "IN2")]).Gain == -3f && Held(Md(29, "GAIN", "IN2"))?.Take(4).SequenceEqual(System.BitConverter.GetBytes(-3f)) == true);
            Assert.Equal(System.BitConverter.GetBytes(-3f), Held(Md(29, "GAIN", "IN2")).Take(4).ToArray());
            // An output change isn't linked.
            Assert.True(DevCmd.SetValue(main.Mess, "GAIN", "OUT2", "Gain", -1f));
            Assert.NotEqual(-1f, ((ProGain)member.Mess.Blocks[Md(29, "GAIN", "OUT2")]).Gain);
        }

        [Fact]
        public void NetSettingsAreSavedToTheDeviceAndReadBack()
        {
            dev = new Device("NET-SIM", 0, 0, 29);
            BroadCaster.Inst.RemoteRcPort = dev.UdpPort;
            var netDev = new NetDev { IP = "127.0.0.1" };
            byte[] answer = null;
            netDev.NetDeviceSaveParaCallBackEvents += b => answer = b;
            // The five settings become the 19 bytes checked below: 1 for DHCP, four bytes each for
            // IP, mask and gateway, then the six MAC bytes.
            Assert.True(netDev.SaveNetPara(true, "192.168.10.20", "255.255.255.0", "192.168.10.1", "00-1A-2B-3C-4D-5E"));
            // The answer's third byte differs by outcome: 0x81 after this save, 0x83 after the
            // restart, and 0xC1 after the refused save.
            Assert.Equal(0x81, answer[2]);
            Assert.Equal(new byte[] { 1, 192, 168, 10, 20, 255, 255, 255, 0, 192, 168, 10, 1, 0, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E }, dev.NetPara);
            Assert.True(netDev.ReadNetPara());
            Assert.Equal(new object[] { true, "192.168.10.20", "255.255.255.0", "192.168.10.1", "00-1A-2B-3C-4D-5E" },
                new object[] { netDev.Dhcp, netDev.NetIP, netDev.Mask, netDev.Gateway, netDev.Mac });
            Assert.True(netDev.RestartDev());
            Assert.Equal(0x83, answer[2]);

            // Settings of another length are refused; those held stay.
            Assert.False(netDev.SaveNetPara(false, "10.0.0.2", "255.0.0.0", "10.0.0.1", "00-11-22"));
            Assert.Equal(0xC1, answer[2]);
            Assert.Equal(1, dev.NetPara[0]);
        }
    }
}
