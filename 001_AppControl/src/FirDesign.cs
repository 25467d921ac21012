using System;

namespace AppControl
{
    /// <summary>
    /// Managed replacement for the native MagAndPhToFir.dll (mathfir) that the FIR designer imports:
    /// frequency-sampling design. magnitude (dB) and phase (degrees) are sampled on a uniform grid of
    /// magnitude.Length points from 0 Hz to half the sample rate. The response is delayed by
    /// (taps - 1) / 2 samples so that a zero-phase target gives a causal, linear-phase filter, turned
    /// into an impulse response by an inverse DFT, and windowed: windowType 0 rectangular, 1 Hann,
    /// 2 Hamming, 3 Blackman, 4 Kaiser with alt as the stop-band attenuation in dB.
    /// </summary>
    public static class FirDesign
    {
        public static float[] MagAndPhToFir(int taps, double[] magnitude, double[] phase, int windowType, float alt)
        {
            int m = magnitude.Length;
            int len = 2 * (m - 1);
            double delay = (taps - 1) / 2.0;
            double[] re = new double[m];
            double[] im = new double[m];
            for (int k = 0; k < m; k++)
            {
                double a = Math.Pow(10, magnitude[k] / 20);
                double ph = phase[k] * Math.PI / 180 - 2 * Math.PI * k * delay / len;
                re[k] = a * Math.Cos(ph);
                im[k] = a * Math.Sin(ph);
            }
            float[] fir = new float[taps];
            for (int n = 0; n < taps && n < len; n++)
            {
                // Real inverse DFT of a Hermitian spectrum: DC and Nyquist once, the others twice.
                double sum = re[0] + re[m - 1] * (n % 2 == 0 ? 1 : -1);
                for (int k = 1; k < m - 1; k++)
                {
                    double w = 2 * Math.PI * k * n / len;
                    sum += 2 * (re[k] * Math.Cos(w) - im[k] * Math.Sin(w));
                }
                fir[n] = (float)(sum / len * Window(windowType, alt, n, taps));
            }
            return fir;
        }

        /// <summary>
        /// A response table (MagPhaseToFir) designed into taps coefficients: resampled at points
        /// frequencies from 0 Hz to fs / 2 (at least taps / 2 + 1), then MagAndPhToFir.
        /// </summary>
        public static float[] MagAndPhToFir(int taps, System.Data.DataTable dtResult, double fs, int points, int windowType, float alt)
        {
            var dt = MagPhaseToFir.GetMoreData(dtResult, 0, fs / 2, points);
            double[] mag = new double[points], pha = new double[points];
            for (int i = 0; i < points; i++)
            {
                mag[i] = (double)dt.Rows[i]["Magnitude"];
                pha[i] = (double)dt.Rows[i]["Phase"];
            }
            return MagAndPhToFir(taps, mag, pha, windowType, alt);
        }

        public static double Window(int type, float alt, int n, int taps)
        {
            if (taps < 2) return 1;
            double x = 2 * Math.PI * n / (taps - 1);
            switch (type)
            {
                case 1: return 0.5 - 0.5 * Math.Cos(x);
                case 2: return 0.54 - 0.46 * Math.Cos(x);
                case 3: return 0.42 - 0.5 * Math.Cos(x) + 0.08 * Math.Cos(2 * x);
                case 4:
                    double beta = alt > 50 ? 0.1102 * (alt - 8.7) : alt >= 21 ? 0.5842 * Math.Pow(alt - 21, 0.4) + 0.07886 * (alt - 21) : 0;
                    double r = 2.0 * n / (taps - 1) - 1;
                    return BesselI0(beta * Math.Sqrt(1 - r * r)) / BesselI0(beta);
                default: return 1;
            }
        }

        private static double BesselI0(double x)
        {
            double sum = 1, term = 1;
            for (int k = 1; k < 50; k++)
            {
                term *= x / (2 * k) * (x / (2 * k));
                sum += term;
            }
            return sum;
        }
    }
}
