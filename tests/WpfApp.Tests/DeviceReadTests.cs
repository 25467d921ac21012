using System;
using System.Threading;
using DeviceSim;
using DevOperate;
using WpfApp.Operation;
using Xunit;

// the tests share TcpOpr's sessions (EqPresetTests closes them all when it ends)
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WpfApp.Tests
{
    /// <summary>
    /// A found device's read as the device item joins it: Connect opens the session (TcpOpr.ConnectTCP) and begins the read
    /// (DevDataOpr.BeginRead); the disconnect (MainWindow.OfflineDevice) closes the session, and DevDataOpr hears of it through
    /// TcpOpr.DevOffLine.
    /// </summary>
    public class DeviceReadTests
    {
        private static void Connect(DevRelatedInfo rel)
        {
            Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            // online as the item shows it (MainWindow reads OnlineTestList), so that a disconnect takes it offline
            for (int i = 0; i < 50 && !(TcpOpr.OnlineTestList.TryGetValue(rel.Guid, out bool on) && on); i++) Thread.Sleep(100);
        }

        [Fact]
        public void AReconnectReadsAgain()
        {
            CSysMess.LoadProductData();
            var dev = new Device("DEV-29", 0, 0, 29);
            var bigMac = new BigMac("127.0.0.1:" + dev.TcpPort, BigMac.EthrType.UDP_CLI);
            CSysMess.GuidAndDevRel.TryRemove(bigMac.Key, out _);   // an earlier test's device on this port
            DevRelatedInfo rel = DevRelatedInfo.NotFoundSQ.Registration(bigMac, DataReceive.Inst, null, new ProDevInf { DevName = "DEV", ProductId = 29 }, null, null);
            try
            {
                Connect(rel);
                Assert.True(DevDataOpr.Inst.BeginRead(rel));
                // while its read runs no second one begins (here the read does not end: its FIR step looks the device up in
                // MainWindow, which does not load under Mono, so the read task stops there)
                Assert.False(DevDataOpr.Inst.BeginRead(rel));

                TcpOpr.CloseTCP(rel.Guid);
                Connect(rel);
                Assert.True(DevDataOpr.Inst.BeginRead(rel));
            }
            finally
            {
                TcpOpr.CloseTCP(rel.Guid);
                dev.Stop();
            }
        }
    }
}
