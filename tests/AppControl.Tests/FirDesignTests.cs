using System;
using System.Linq;
using Xunit;

namespace AppControl.Tests
{
    /// <summary>
    /// The FIR designer's magnitude-and-phase-to-FIR step (FirDesign, in place of MagAndPhToFir.dll)
    /// against hand-checkable responses and a known filter from the curve math.
    /// </summary>
    public class FirDesignTests
    {
        #pragma warning disable CS0649
        struct Peq { public uint Fc; public float Gain; public float Q; public byte Type; public byte Bypass; }
#pragma warning restore CS0649
        struct Hlp { public ushort Fc; public byte Type; public byte Slope; public byte Enable; }

        // Magnitude in dB of the FIR at f for the sample rate fs.
        internal static double Db(float[] fir, double f, double fs)
        {
            double re = 0, im = 0;
            for (int n = 0; n < fir.Length; n++)
            {
                re += fir[n] * Math.Cos(2 * Math.PI * f * n / fs);
                im -= fir[n] * Math.Sin(2 * Math.PI * f * n / fs);
            }
            return 10 * Math.Log10(re * re + im * im);
        }

        [Fact]
        public void FlatResponseGivesAUnitImpulseAtTheDelay()
        {
            var fir = FirDesign.MagAndPhToFir(65, new double[257], new double[257], 1, 0);
            Assert.Equal(65, fir.Length);
            Assert.Equal(1.0, fir[32], 4);
            Assert.All(fir.Where((v, i) => i != 32), v => Assert.Equal(0.0, v, 4));
        }

        [Fact]
        public void LinearPhaseLowPassHasUnitDcGainAndStopsAboveTheCutoff()
        {
            // 0 dB up to a quarter of the band, -120 dB above; zero phase.
            var mag = Enumerable.Range(0, 513).Select(k => k < 128 ? 0.0 : -120.0).ToArray();
            var fir = FirDesign.MagAndPhToFir(255, mag, new double[513], 4, 80);
            Assert.Equal(1.0, fir.Sum(), 3);
            // Symmetric taps: linear phase.
            for (int n = 0; n < 127; n++) Assert.Equal(fir[n], fir[254 - n], 5);
            Assert.True(Db(fir, 0.4, 2) < -60);
            Assert.Equal(0.0, Db(fir, 0.1, 2), 1);
        }

        [Fact]
        public void FirFromAButterworthLowPassFollowsItsCurve()
        {
            // A 24 dB/oct low-pass at 1 kHz from the EQ curve math, sampled on 0..48 kHz
            // (the curve math runs at 96 kHz), designed with 2047 taps and a Hann window.
            var hlp = new[] { new Hlp { Type = 1, Fc = 1000, Slope = 3, Enable = 1 } };
            int m = 2049;
            double fs = 96000;
            var mag = new double[m];
            var pha = new double[m];
            var y = new float[1];
            for (int k = 0; k < m; k++)
            {
                float f = (float)Math.Max(k * fs / 2 / (m - 1), 1);
                FilterDll.FilterY(new Peq[0], 0, hlp, 1, ref y[0], 1, f, 2 * f);
                mag[k] = y[0];
                FilterDll.FilterPhaseY(new Peq[0], 0, hlp, 1, ref y[0], 1, f, 2 * f);
                pha[k] = y[0];
            }
            var fir = FirDesign.MagAndPhToFir(2047, mag, pha, 1, 0);
            foreach (float f in new[] { 100f, 1000f, 4000f })
            {
                FilterDll.FilterY(new Peq[0], 0, hlp, 1, ref y[0], 1, f, 2 * f);
                Assert.Equal(y[0], Db(fir, f, fs), 0.1);      // within 0.1 dB
            }
            Assert.True(y[0] < -40);
        }
    }
}
