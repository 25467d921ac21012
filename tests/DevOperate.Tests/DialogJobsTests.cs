using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DeviceSim;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>Device side of the menu dialogs: net link groups (FrmNetLink through LinkOpr) against two stand-ins.</summary>
    public class DialogJobsTests : StandInTest
    {
        private Device other;

        public override void Dispose()
        {
            LinkOpr.NetGroups = new List<DevLinkGroup>();
            base.Dispose();
            other?.Stop();
        }

        private static byte[] Held(Device d, ushort md)
        {
            lock (d.Blocks) return d.Blocks.TryGetValue((md, (ushort)CFunIndex.PL_FUN_AM_SET), out byte[] b) ? b : null;
        }

        [Fact]
        public void NetLinkSendsTheMainDevicesLinkedModulesToTheMembers()
        {
            DevRelatedInfo main = Register(29, true, "MAIN");
            other = dev;
            dev = null;
            DevRelatedInfo member = Register(29, true, "MEMBER");
            ((ProGain)main.Mess.Blocks[Md(29, "GAIN", "IN1")]).Gain = -6f;
            ((ProGain)main.Mess.Blocks[Md(29, "GAIN", "OUT1")]).Gain = -9f;

            var op = new LinkOpr();
            Assert.Null(op.UnionDevices(main.Guid, new[] { main.Guid }));
            DevLinkGroup group = op.UnionDevices(member.Guid, new[] { main.Guid, member.Guid });
            LinkOpr.SetMain(group, main.Guid);
            Assert.Equal(new[] { main.Guid, member.Guid }, group.devs);
            group.linkParas["IN"] = new Dictionary<string, ArrayList> { { "GAIN", LinkOpr.Modules(29, "IN")["GAIN"] } };
            Assert.Empty(LinkOpr.NetGroups);
            op.Apply();

            // The linked input gains went into the member's model and to the member; its outputs did not.
            WaitFor(() => Held(dev, Md(29, "GAIN", "IN2")) != null);
            Assert.Equal(-6f, ((ProGain)member.Mess.Blocks[Md(29, "GAIN", "IN1")]).Gain);
            Assert.Equal(DataFrame.ObjectToBytes(main.Mess.Blocks[Md(29, "GAIN", "IN1")]), Held(dev, Md(29, "GAIN", "IN1")));
            Assert.Null(Held(dev, Md(29, "GAIN", "OUT1")));
            Assert.NotEqual(-9f, ((ProGain)member.Mess.Blocks[Md(29, "GAIN", "OUT1")]).Gain);

            // A group that follows its main device: a change sent to the main goes to the member as it is made.
            LinkOpr.NetGroups.Single().Asyn = true;
            Assert.True(DevCmd.SetValue(main.Mess, "GAIN", "IN2", "Gain", -3f));
            WaitFor(() => ((ProGain)member.Mess.Blocks[Md(29, "GAIN", "IN2")]).Gain == -3f && Held(dev, Md(29, "GAIN", "IN2"))?.Take(4).SequenceEqual(System.BitConverter.GetBytes(-3f)) == true);
            Assert.Equal(System.BitConverter.GetBytes(-3f), Held(dev, Md(29, "GAIN", "IN2")).Take(4).ToArray());
            // An output change isn't linked.
            Assert.True(DevCmd.SetValue(main.Mess, "GAIN", "OUT2", "Gain", -1f));
            Assert.NotEqual(-1f, ((ProGain)member.Mess.Blocks[Md(29, "GAIN", "OUT2")]).Gain);
        }
    }
}
