using System;
using System.Data;
using System.Linq;
using AppControl;
using AppHelper;
using DevOperate;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The FIR designer's job: EQ bands -> magnitude/phase -> FIR -> written to the device's FIR channel and read back.</summary>
    public class FirDesignerJobTests : StandInTest
    {
        // Gain in dB of the FIR at f Hz (sample rate fs).
        private static double Response(float[] fir, double f, double fs)
        {
            double re = 0, im = 0;
            for (int n = 0; n < fir.Length; n++)
            {
                re += fir[n] * Math.Cos(2 * Math.PI * f * n / fs);
                im -= fir[n] * Math.Sin(2 * Math.PI * f * n / fs);
            }
            return 20 * Math.Log10(Math.Sqrt(re * re + im * im));
        }

        [Fact]
        public void FirDesignedFromEqBandsHasTheirResponseAndReachesTheDevice()
        {
            var itm = new MyEqItem();
            itm.Hlpf.Peq.Points.Add(new EqPoint(4000, 6, 1.0));
            itm.Hlpf.Peq.Points.Add(new EqPoint(12000, -6, 2.0) { Bypass = true });
            itm.Hlpf.Hp.ParamFreq = 500;
            itm.Hlpf.Hp.CurveType = DevCtn.HlpfTypeToParamDic["Butterworth"] + 1;
            itm.Hlpf.Hp.Angle = 24;
            // FrmFIRDesigner.GeneralEQLine and GenFIR: the channel's curve, designed at 48 kHz.
            float[] fir = FirDesign.MagAndPhToFir(1024, MyBigEqualizer.CurveTable(itm, 512), 48000, 2049, 2, 0);

            Assert.Equal(1024, fir.Length);
            Assert.InRange(Response(fir, 4000, 48000), 5.5, 6.5);   // the 6 dB band
            Assert.InRange(Response(fir, 12000, 48000), 0, 1.5);    // the bypassed -6 dB band is left out
            Assert.True(Response(fir, 100, 48000) < -40);           // below the high pass
            double[] at = { 500, 1000, 4000, 12000 };
            DataTable curve = MagPhaseToFir.GetMoreData(MyBigEqualizer.CurveTable(itm, 512), at);
            for (int i = 0; i < at.Length; i++)
                Assert.InRange(Response(fir, at[i], 48000) - (double)curve.Rows[i]["Magnitude"], -0.5, 0.5);

            DevRelatedInfo rel = Register(29);
            FIRParam out1 = rel.Mess._dicFir["OUT1"];
            ushort ch = (ushort)out1.channlIndex;
            Assert.True(FirTransfer.Write(rel.Guid, ch, fir));

            var chunks = ReadFir(rel, ch, fir.Length, out _);
            Assert.Equal(fir, chunks.OrderBy(c => c.Key).SelectMany(c => c.Value).ToArray());
        }
    }
}
