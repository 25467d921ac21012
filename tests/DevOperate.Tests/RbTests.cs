using System.Threading;
using DeviceSim;
using DevOperate.UdpBroadcastLib;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>Network settings dialog: what the device reports of itself.</summary>
    public class RbTests : StandInTest
    {
        [Fact]
        public void ParseNetDeviceAllInfoTakesNameAndPortFromTheDevice()
        {
            dev = new Device("NET-SIM", 0, 0, 29);
            BroadCaster.Inst.RemoteRcPort = dev.UdpPort;
            var netDev = new NetDev { IP = "127.0.0.1" };
            var done = new ManualResetEvent(false);
            netDev.NetDeviceSaveParaCallBackEvents += b => done.Set();
            netDev.ParseNetDeviceAllInfo();
            Assert.True(done.WaitOne(5000));
            Assert.Equal(dev.TcpPort, netDev.Port);
            Assert.EndsWith("NET-SIM", netDev.device_name);
        }

        [Fact]
        public void GetIsOpenedOnlyWhileTheSessionIsOpen()
        {
            DevRelatedInfo rel = Register(29, false);
            Assert.False(DevRelatedInfo.GetIsOpened(rel));
            Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            Assert.True(DevRelatedInfo.GetIsOpened(rel));
        }
    }
}
