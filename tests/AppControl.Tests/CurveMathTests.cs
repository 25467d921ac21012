using System;
using System.Linq;
using Xunit;

namespace AppControl.Tests
{
    /// <summary>
    /// The EQ curve math (FilterDll over BiquadCoeffCalc) against values worked out by hand from
    /// the formulas, with band structs laid out like the editors' Peq and Hlp.
    /// </summary>
    public class CurveMathTests
    {
        struct Peq { public uint Fc; public float Gain; public float Q; public byte Type; public byte Bypass; }
        struct Hlp { public ushort Fc; public byte Type; public byte Slope; public byte Enable; }

        static Peq Band(byte type, uint fc, float gain, float q) => new Peq { Type = type, Fc = fc, Gain = gain, Q = q };
        static Hlp Pass(byte type, ushort fc, byte slope) => new Hlp { Type = type, Fc = fc, Slope = slope, Enable = 1 };

        static float[] Sweep(Peq[] peq, Hlp[] hlp, int pixel, float minHz, float maxHz, bool phase = false)
        {
            var y = new float[pixel];
            if (phase)
                FilterDll.FilterPhaseY(peq, peq.Length, hlp, hlp.Length, ref y[0], pixel, minHz, maxHz);
            else
                FilterDll.FilterY(peq, peq.Length, hlp, hlp.Length, ref y[0], pixel, minHz, maxHz);
            return y;
        }

        // The first point of the axis lies exactly at minHz.
        static float At(float hz, Peq[] peq, Hlp[] hlp, bool phase = false) => Sweep(peq, hlp, 1, hz, 2 * hz, phase)[0];

        [Fact]
        public void PeakingBandHasItsGainAtTheCentreAndNoneFarAway()
        {
            var peq = new[] { Band(0, 1000, 6f, 1.41f) };
            Assert.Equal(6.0, At(1000, peq, new Hlp[0]), 0.01);
            Assert.Equal(0.0, At(10, peq, new Hlp[0]), 0.1);
            Assert.Equal(0.0, At(40000, peq, new Hlp[0]), 0.1);
            // The curve sweeps the axis: 1, 2, 4 kHz fall away from the centre.
            var y = Sweep(peq, new Hlp[0], 3, 1000, 8000);
            Assert.True(y[0] > y[1] && y[1] > y[2] && y[2] > 0);
        }

        [Fact]
        public void ShelvesReachTheirGainInTheShelfBandAndHalfOfItAtTheCorner()
        {
            var low = new[] { Band(1, 100, 6f, 0.707f) };
            Assert.Equal(6.0, At(2, low, new Hlp[0]), 0.1);
            Assert.Equal(3.0, At(100, low, new Hlp[0]), 0.01);
            Assert.Equal(0.0, At(20000, low, new Hlp[0]), 0.1);

            var high = new[] { Band(2, 1000, -6f, 0.707f) };
            Assert.Equal(-6.0, At(47000, high, new Hlp[0]), 0.1);
            Assert.Equal(-3.0, At(1000, high, new Hlp[0]), 0.01);
            Assert.Equal(0.0, At(20, high, new Hlp[0]), 0.1);
        }

        [Fact]
        public void Butterworth12dBIsDown3dBAtTheCutoffWithPlusMinus90Degrees()
        {
            var hp = new[] { Pass(0, 1000, 1) };
            var lp = new[] { Pass(1, 1000, 1) };
            Assert.Equal(-3.01, At(1000, new Peq[0], hp), 0.01);
            Assert.Equal(-3.01, At(1000, new Peq[0], lp), 0.01);
            Assert.Equal(90.0, At(1000, new Peq[0], hp, true), 0.1);
            Assert.Equal(-90.0, At(1000, new Peq[0], lp, true), 0.1);
            Assert.Equal(0.0, At(20000, new Peq[0], hp), 0.1);
            Assert.Equal(0.0, At(20, new Peq[0], lp), 0.1);
        }

        [Theory]
        [InlineData(0, 6)]
        [InlineData(1, 12)]
        [InlineData(2, 18)]
        [InlineData(3, 24)]
        [InlineData(4, 36)]
        [InlineData(5, 48)]
        public void ButterworthHighPassFallsBySlopePerOctave(byte slope, double dbPerOctave)
        {
            // Far below the cutoff each order adds 20·log10(2) ≈ 6.02 dB per octave.
            var hp = new[] { Pass(0, 2000, slope) };
            double fall = At(125, new Peq[0], hp) - At(62.5f, new Peq[0], hp);
            Assert.Equal(dbPerOctave * 6.0206 / 6, fall, 0.15);
        }

        [Fact]
        public void AllPassBandsAreFlatAndShiftThePhaseOnly()
        {
            var none = new Hlp[0];
            // 1st order (type 3): H = (c + z^-1) / (1 + c·z^-1), the image of (1 - s) / (1 + s):
            // |H| = 1, phase -2·atan(f / fc): -11.42 degrees at fc / 10, -90 at fc.
            var ap = new[] { Band(3, 1000, 0f, 1f) };
            foreach (float hz in new[] { 20f, 1000f, 20000f })
                Assert.Equal(0.0, At(hz, ap, none), 0.01);
            Assert.Equal(-90.0, At(1000, ap, none, true), 0.1);
            Assert.Equal(-11.42, At(100, ap, none, true), 0.1);
            // Phase (type 5): the gain field holds the phase at fc in degrees.
            var phase = new[] { Band(5, 1000, -60f, 1f) };
            foreach (float hz in new[] { 20f, 1000f, 20000f })
                Assert.Equal(0.0, At(hz, phase, none), 0.01);
            Assert.Equal(-60.0, At(1000, phase, none, true), 0.1);
        }

        [Fact]
        public void NotchCutsItsCentreAndIsDown3dBAtTheEdgesQSets()
        {
            var none = new Hlp[0];
            var notch = new[] { Band(14, 1000, 0f, 1f) };
            Assert.True(At(1000, notch, none) < -40);
            // Q 1: edges at fc·(sqrt(1 + 1/4Q²) ± 1/2Q) = 618 and 1618 Hz; 0 dB far away.
            Assert.Equal(-3.01, At(618, notch, none), 0.05);
            Assert.Equal(-3.01, At(1618, notch, none), 0.05);
            Assert.Equal(0.0, At(20, notch, none), 0.05);
            Assert.Equal(0.0, At(20000, notch, none), 0.05);
        }

        // An octave past the cutoff: the low pass at 2 kHz, the high pass at 500 Hz (fc 1 kHz).
        static void PassAt(byte slope, double atFc, double octave, double tolerance)
        {
            var none = new Peq[0];
            Assert.Equal(atFc, At(1000, none, new[] { Pass(0, 1000, slope) }), 0.05);
            Assert.Equal(atFc, At(1000, none, new[] { Pass(1, 1000, slope) }), 0.05);
            Assert.Equal(octave, At(500, none, new[] { Pass(0, 1000, slope) }), tolerance);
            Assert.Equal(octave, At(2000, none, new[] { Pass(1, 1000, slope) }), tolerance);
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(1, 2)]
        [InlineData(2, 3)]
        [InlineData(3, 4)]
        [InlineData(4, 6)]
        [InlineData(5, 8)]
        public void ButterworthOfEveryOrderIsDown3dBAtTheCutoff(byte slope, int order)
        {
            // |H|² = 1 / (1 + (f/fc)^2n)
            PassAt(slope, -3.01, -10 * Math.Log10(1 + Math.Pow(4, order)), 0.1);
        }

        [Theory]
        [InlineData(12, 1)]
        [InlineData(13, 2)]
        [InlineData(14, 3)]
        [InlineData(15, 4)]
        public void LinkwitzRileyIsTwoButterworthsDown6dBAtTheCutoff(byte slope, int half)
        {
            // |H| = 1 / (1 + (f/fc)^2n), n half the order
            double octave = -20 * Math.Log10(1 + Math.Pow(4, half));
            PassAt(slope, -6.02, octave, 0.1);
            if (half == 1)
            {
                // the "elliptic" band types 6 (low) and 7 (high) are this 2nd-order section
                Assert.Equal(-6.02, At(1000, new[] { Band(6, 1000, 0f, 1f) }, new Hlp[0]), 0.05);
                Assert.Equal(-6.02, At(1000, new[] { Band(7, 1000, 0f, 1f) }, new Hlp[0]), 0.05);
                Assert.Equal(octave, At(2000, new[] { Band(6, 1000, 0f, 1f) }, new Hlp[0]), 0.1);
                Assert.Equal(octave, At(500, new[] { Band(7, 1000, 0f, 1f) }, new Hlp[0]), 0.1);
            }
        }

        [Theory]
        [InlineData(7, -9.82)]
        [InlineData(8, -12.00)]
        [InlineData(9, -13.41)]
        [InlineData(10, -14.17)]
        [InlineData(11, -13.68)]
        public void BesselOfEveryOrderIsDown3dBAtTheCutoff(byte slope, double octave)
        {
            // |θn(0) / θn(jΩ)| of the reverse Bessel polynomial, Ω scaled to -3 dB at fc; order 2:
            // 3 / |3 - Ω² + 3jΩ| at Ω = 2·1.3617 gives -9.82 dB an octave past.
            PassAt(slope, -3.01, octave, 0.1);
        }

        [Fact]
        public void BypassedBandsAndDisabledPassFiltersAddNothing()
        {
            var peq = new[] { Band(0, 1000, 12f, 1f) };
            peq[0].Bypass = 1;
            var hlp = new[] { new Hlp { Type = 0, Fc = 1000, Slope = 3, Enable = 0 } };
            Assert.All(Sweep(peq, hlp, 40, 20, 20000), v => Assert.Equal(0f, v));
        }

        [Fact]
        public void TwoBandsCombineByAddingInDecibelsAndDegrees()
        {
            Peq a = Band(0, 1000, 6f, 2f), b = Band(0, 3000, -4f, 1f);
            var hp = new[] { Pass(0, 80, 1) };
            var none = new Hlp[0];
            foreach (bool phase in new[] { false, true })
            {
                var both = Sweep(new[] { a, b }, hp, 60, 20, 20000, phase);
                var sum = Sweep(new[] { a }, none, 60, 20, 20000, phase)
                    .Zip(Sweep(new[] { b }, none, 60, 20, 20000, phase), (x, y) => x + y)
                    .Zip(Sweep(new Peq[0], hp, 60, 20, 20000, phase), (x, y) => x + y).ToArray();
                for (int i = 0; i < both.Length; i++)
                    Assert.Equal(sum[i], both[i], 0.001);
            }
        }
    }
}
