using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using DeviceSim;
using DevOperate;
using DevOperate.UdpBroadcastLib;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>What the tests against the device stand-in share: the product data, the played device and its clean-up.</summary>
    public abstract class StandInTest : IDisposable
    {
        protected Device dev;

        protected StandInTest(bool productData = true)
        {
            if (productData) CSysMess.LoadProductData();
        }

        public virtual void Dispose()
        {
            TcpOpr.AllTaskClose();
            ScanNetWorkDev.clearSocket();
            dev?.Stop();
        }

        protected static ushort Md(uint proid, string module, string channel, int nth = 0)
        {
            return CSysMess.ModuleDt[proid].Where(r => r.module == module && r.channel == channel).ElementAt(nth).mdindex;
        }

        protected static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 50 && !done(); i++) Thread.Sleep(100);
            Assert.True(done(), "not within 5 s");
        }

        /// <summary>The block the played device holds under (mdindex, fun), null when it holds none.</summary>
        protected byte[] Held(ushort md, CFunIndex fun = CFunIndex.PL_FUN_AM_SET)
        {
            lock (dev.Blocks) return dev.Blocks.TryGetValue((md, (ushort)fun), out byte[] b) ? b : null;
        }

        /// <summary>That block once it satisfies done; asserts that it does within 5 s.</summary>
        protected byte[] Held(ushort md, CFunIndex fun, Func<byte[], bool> done)
        {
            byte[] held = null;
            WaitFor(() => (held = Held(md, fun)) != null && done(held));
            return held;
        }

        /// <summary>Reads length coefficients of FIR channel ch back from the device: the chunks by index, and how often the read finished.</summary>
        protected static ConcurrentDictionary<int, float[]> ReadFir(DevRelatedInfo rel, ushort ch, int length, out int finished)
        {
            var chunks = new ConcurrentDictionary<int, float[]>();
            int end = 0;
            DataReceive.FirGetDataEvents got = (r, f) => { if (r == rel && f.Channel == ch) chunks[f.Index] = f.Data; };
            DataReceive.FirGetEvents done = (r, p, chunk) => { if (r == rel && p.channlIndex == ch && chunk == Order.FINISHED_CHK) end++; };
            DataReceive.Inst.FirGetDataEvent += got;
            DataReceive.Inst.FirGetEvent += done;
            try
            {
                Assert.True(FirTransfer.Read(rel.Guid, ch, length));
                WaitFor(() => end != 0);
            }
            finally
            {
                DataReceive.Inst.FirGetDataEvent -= got;
                DataReceive.Inst.FirGetEvent -= done;
            }
            finished = end;
            return chunks;
        }

        /// <summary>Plays product proid (one device a test), registers it as a found device with a fresh model; connected when asked.</summary>
        protected DevRelatedInfo Register(uint proid, bool connect = true, string name = "DEV")
        {
            dev = dev ?? new Device(name + "-" + proid, 0, 0, proid);
            var bigMac = new BigMac("127.0.0.1:" + dev.TcpPort, BigMac.EthrType.UDP_CLI);
            CSysMess.GuidAndDevRel.TryRemove(bigMac.Key, out _);   // an earlier test's device on this port
            DevRelatedInfo rel = DevRelatedInfo.NotFoundSQ.Registration(bigMac, DataReceive.Inst, null, new ProDevInf { DevName = name, ProductId = proid }, null, null);
            if (connect) Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            return rel;
        }

        /// <summary>A fresh model of the device behind rel: the same address and product, nothing read yet.</summary>
        protected static DevRelatedInfo Fresh(DevRelatedInfo rel)
        {
            CSysMess.GuidAndDevRel.TryRemove(rel.Guid, out _);
            return DevRelatedInfo.NotFoundSQ.Registration(rel.BigMac, DataReceive.Inst, null, new ProDevInf { DevName = "DEV", ProductId = rel.ModelID }, null, null);
        }

        /// <summary>Plays product proid, registers it as a found device, connects and selects it.</summary>
        protected DevRelatedInfo Connected(uint proid, string name = "DEV")
        {
            DevRelatedInfo rel = Register(proid, true, name);
            CSysMess.CurMess = rel.Mess;
            CSysMess.CurDevRel = rel;
            return rel;
        }
    }
}
