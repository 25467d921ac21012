using System;
using System.Linq;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The amplifier status page's reads (NpaStatus): from the stand-in through the core to the channel values it shows.</summary>
    public class NpaStatusTests : StandInTest
    {
        /// <summary>
        /// Builds a reading from a float's `BitConverter` bytes followed by any extra status bytes.
        /// </summary>
        private static byte[] Bytes(float v, params byte[] more)
        {
            return BitConverter.GetBytes(v).Concat(more).ToArray();
        }

        [Fact]
        public void StatusReadsReachDeviceAndComeBackPerChannel()
        {
            DevRelatedInfo rel = Register(29, false, "NPA");
            // no session: nothing is asked
            Assert.False(NpaStatus.Read(rel.Mess));
            Assert.True(TcpOpr.ConnectTCP(rel.IP, rel.Port));
            // The reads and the limit setters act on the current device, so both the model and its
            // record are set here.
            CSysMess.CurMess = rel.Mess;
            CSysMess.CurDevRel = rel;
            ushort out1 = Md(29, "GAIN", "OUT1"), out2 = Md(29, "GAIN", "OUT2");
            // Keeps the output gain to show later that the status reads don't overwrite it.
            float gain = ((ProGain)rel.Mess.Blocks[out1]).Gain;

            // what the amplifier measures, and the limits, mode and protection it was set to
            lock (dev.Blocks)
            {
                dev.Readings[(out1, (ushort)CFunIndex.PL_FUN_AMP_POWER_GET)] = Bytes(12.5f);
                dev.Readings[(out1, (ushort)CFunIndex.PL_FUN_VOLTAGE_GET)] = Bytes(20.25f);
                dev.Readings[(out1, (ushort)CFunIndex.PL_FUN_AMP_CURRENT_GET)] = Bytes(0.75f);
                // The impedance of 8 is followed by a status byte of 1, which comes back as the
                // `ProAMPImpedance.Status` of G2.
                dev.Readings[(out2, (ushort)CFunIndex.PL_FUN_CHECKED_IMPEDANCE_GET)] = Bytes(8f, 1);
                // The temperature is read from module 0, the device as a whole, and shows as
                // `dm.TT`.
                dev.Readings[(0, (ushort)CFunIndex.PL_FUN_AMP_TEMPERATURE_GET)] = Bytes(41.5f, 0);
                // Per the last assertions, this fault word gives 1, 0, 0, 1, 0 as the first five
                // flags of `IsolatedAMPErr`.
                dev.Readings[(0, (ushort)CFunIndex.PL_FUN_AMP_FAULT_STA_GET)] = BitConverter.GetBytes(0x1001u);
            }
            // Each setter returns 0 here. The limits and modes set are checked later in the
            // channel tables.
            Assert.Equal(0, CSysMess.p_wndSfm.SetChannelPowerLimit("G1", 350));
            Assert.Equal(0, CSysMess.p_wndSfm.SetChannelCurrentLimit("G1", 12));
            Assert.Equal(0, CSysMess.p_wndSfm.SetChannelIMod("G2", 1));
            // Only bit 1 is set in 0x2, and per the last assertions it turns protection on for G2
            // and leaves G1 off.
            Assert.Equal(0, CSysMess.p_wndSfm.SetLimit(0x2));

            string powerChannel = null, faults = null;
            ProAMPImpedance load = null;
            DataReceive.AckEvents onPower = (key, err) => powerChannel = key;
            DataReceive.AckEvents onFault = (key, err) => faults = key;
            // Impedance answers come for each channel. Only G2's is kept, since only G2 has a
            // reading.
            Action<string, ProAMPImpedance> onLoad = (key, imp) => { if (key == "G2") load = imp; };
            DataReceive.ReadPowerEvents += onPower;
            DataReceive.ReadAMPFaultStaEvents += onFault;
            DataReceive.ReadImpedanceEvent += onLoad;
            try
            {
                Assert.True(NpaStatus.Read(rel.Mess));
                DevMess dm = CSysMess.CurDM;
                // The answers come asynchronously. The test waits until the impedance mode, the G2
                // load, the fault word and a nonzero temperature are all in.
                WaitFor(() => dm.CHANNEL_IMPEDANCE_MODE.ContainsKey("G2") && load != null && faults != null && dm.TT != 0);

                Assert.Equal("G1", powerChannel);
                // Power, voltage and current come back as decimals, and resistance as a double.
                Assert.Equal(12.5m, dm.GetChannelP("G1"));
                Assert.Equal(20.25m, dm.GetChannelU("G1"));
                Assert.Equal(0.75m, dm.GetChannelI("G1"));
                // channel 2 measures no power: the device answered none
                Assert.Null(dm.GetChannelP("G2"));
                Assert.Equal(8d, dm.GetChannelR("G2"));
                Assert.Equal(1, load.Status);
                Assert.Equal(350f, dm.CHANNEL_P_LIMIT["G1"]);
                Assert.Equal(12f, dm.CHANNEL_I_LIMIT.GetParamValue("G1"));
                Assert.Equal(1u, dm.CHANNEL_IMPEDANCE_MODE["G2"]);
                Assert.Equal(new[] { 0, 1 }, new[] { dm.CHANNEL_INFI_PROTECT["G1"], dm.CHANNEL_INFI_PROTECT["G2"] });
                Assert.Equal(41.5, dm.TT);
                // The fault event passes the word as decimal text, which is parsed back to a
                // `uint`.
                Assert.Equal(new uint[] { 1, 0, 0, 1, 0 }, Operate.IsolatedAMPErr(uint.Parse(faults)).Take(5));
                // a reading is no gain: the output's gain block stays as it was
                Assert.Equal(gain, ((ProGain)rel.Mess.Blocks[out1]).Gain);
            }
            finally
            {
                // Removes the handlers from the static events so they can't fire in later tests.
                DataReceive.ReadPowerEvents -= onPower;
                DataReceive.ReadAMPFaultStaEvents -= onFault;
                DataReceive.ReadImpedanceEvent -= onLoad;
            }
        }
    }
}
