/*
 * Checks what the network settings side learns from a device. A broadcast info query takes the
 * name and TCP port from a simulated device, and the open state follows the TCP session. Binding
 * virtual devices maps only active channels into the MAC's signal table.
 */
using System.Threading;
using DeviceSim;
using DevOperate.UdpBroadcastLib;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>Network settings dialog: what the device reports of itself.</summary>
    public class NetSettingDeviceTests : StandInTest
    {
        [Fact]
        public void ParseNetDeviceAllInfoTakesNameAndPortFromTheDevice()
        {
            dev = new Device("NET-SIM", 0, 0, 29);
            // Points the broadcaster at the simulated device's UDP port so the info query reaches
            // it.
            BroadCaster.Inst.RemoteRcPort = dev.UdpPort;
            var netDev = new NetDev { IP = "127.0.0.1" };
            var done = new ManualResetEvent(false);
            // The save-parameters callback marks the end of the answer. The test waits up to 5
            // seconds for it.
            netDev.NetDeviceSaveParaCallBackEvents += b => done.Set();
            netDev.ParseNetDeviceAllInfo();
            Assert.True(done.WaitOne(5000));
            Assert.Equal(dev.TcpPort, netDev.Port);
            Assert.EndsWith("NET-SIM", netDev.device_name);
        }

        [Fact]
        public void GetIsOpenedOnlyWhileTheSessionIsOpen()
        {
            // Registers without a session, so the device reads as not opened until the TCP
            // connect.
            DevRelatedInfo rel = Register(29, false);
            Assert.False(DevRelatedInfo.GetIsOpened(rel));
            Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            Assert.True(DevRelatedInfo.GetIsOpened(rel));
        }

        [Fact]
        public void BindVirtualDeviceBindsOnlyActiveChannels()
        {
            // Only the active channel should be bound. Its entry key is the channel id, then "I"
            // and the bind id in two digits, so id 3 with bind 2 gives "3:I02".
            var on = new DevChannel { id = 3, isActive = true, bindChs = { new DevBind { id = 2, name = "Pink" } } };
            var off = new DevChannel { id = 4, bindChs = { new DevBind { id = 1, name = "Sine" } } };
            Para.devLst.Add(new VirtualDevice { mac = "00-11", chans = { on, off } });
            try
            {
                DataOperate.MacManage.BindVirtualDevice();
                var sig = DataOperate.MacManage.macLstSignal["00-11"];
                Assert.Equal("Pink", sig["3:I02"].ChannelName);
                Assert.False(sig.ContainsKey("4:I01"));
                on.isActive = false;
                DataOperate.MacManage.BindVirtualDevice();
                // Binding again after the channel goes inactive removes its entry from the same
                // table fetched above.
                Assert.False(sig.ContainsKey("3:I02"));
            }
            finally { Para.devLst.Clear(); }
        }
    }
}
