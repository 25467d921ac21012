// Stand-in for filter.dll, the native EQ curve library the first commit's EQ editors import (outside code that is
// not here); compiled into AppControl (AppControl.csproj links it). What it computes is below.
using System;
using System.Runtime.InteropServices;

namespace AppControl
{
    /// <summary>
    /// Managed replacement for the native filter.dll that the EQ editors import: the same four
    /// functions, computed by BiquadCoeffCalc. Like the native library, it reads each band array
    /// by its field layout (Peq: uint Fc, float Gain, float Q, byte Type, byte Bypass; Hlp: ushort Fc,
    /// byte Type, byte Slope, byte Enable), so every control's own band structs can be passed, and
    /// writes pixel floats from y_Out on: magnitude in dB or phase in degrees, at point k of the
    /// log axis minHz·(maxHz/minHz)^(k/pixel), 20 Hz to 20 kHz where no range is given.
    /// Peq.Type is BiquadCoeffCalc.eEqType (0 bell, 1 low shelf, 2 high shelf, ...), a band with
    /// Bypass != 0 is skipped; Hlp.Type 0 is a high pass and 1 a low pass, Slope is
    /// BiquadCoeffCalc.eHLPFType (0 = 6 dB/oct ... 5 = 48 dB/oct Butterworth), and only a filter
    /// with Enable != 0 acts.
    /// </summary>
    public static class FilterDll
    {
        private struct Peq
        {
            public uint Fc;
            public float Gain;
            public float Q;
            public byte Type;
            public byte Bypass;
        }

        private struct Hlp
        {
            public ushort Fc;
            public byte Type;
            public byte Slope;
            public byte Enable;
        }

        public static void FilterCurve<TPeq, THlp>(TPeq[] peq, int peq_size, THlp[] hlp, int hlp_size, ref float y_Out, int pixel)
            where TPeq : struct where THlp : struct
        {
            Curve(peq, peq_size, hlp, hlp_size, ref y_Out, pixel, 20, 20000, false);
        }

        public static void FilterPhaseCurve<TPeq, THlp>(TPeq[] peq, int peq_size, THlp[] hlp, int hlp_size, ref float y_Out, int pixel)
            where TPeq : struct where THlp : struct
        {
            Curve(peq, peq_size, hlp, hlp_size, ref y_Out, pixel, 20, 20000, true);
        }

        public static void FilterY<TPeq, THlp>(TPeq[] peq, int peq_size, THlp[] hlp, int hlp_size, ref float y_Out, int pixel, float minHz, float maxHz)
            where TPeq : struct where THlp : struct
        {
            Curve(peq, peq_size, hlp, hlp_size, ref y_Out, pixel, minHz, maxHz, false);
        }

        public static void FilterPhaseY<TPeq, THlp>(TPeq[] peq, int peq_size, THlp[] hlp, int hlp_size, ref float y_Out, int pixel, float minHz, float maxHz)
            where TPeq : struct where THlp : struct
        {
            Curve(peq, peq_size, hlp, hlp_size, ref y_Out, pixel, minHz, maxHz, true);
        }

        private static unsafe void Curve<TPeq, THlp>(TPeq[] peq, int peq_size, THlp[] hlp, int hlp_size, ref float y_Out, int pixel, double minHz, double maxHz, bool phase)
            where TPeq : struct where THlp : struct
        {
            var eqs = Array.ConvertAll(Read<TPeq, Peq>(peq, peq_size), p => new BiquadCoeffCalc.tEqParam
            {
                type = (BiquadCoeffCalc.eEqType)p.Type, cFreq = (int)p.Fc, gain = p.Gain, Q = p.Q, bypass = p.Bypass != 0
            });
            var hlps = Array.ConvertAll(Read<THlp, Hlp>(hlp, hlp_size), h => new BiquadCoeffCalc.tHlpfParam
            {
                hlpf = (BiquadCoeffCalc.eHLPF)h.Type, cFreq = h.Fc, filterType = (BiquadCoeffCalc.eHLPFType)h.Slope, bypass = h.Enable == 0
            });
            double[] mag = new double[pixel], pha = new double[pixel];
            new BiquadCoeffCalc().FilterCurve(eqs, eqs.Length, hlps, hlps.Length, mag, pha, pixel, minHz, maxHz);

            double[] src = phase ? pha : mag;
            fixed (float* y = &y_Out)
            {
                for (int i = 0; i < pixel; i++)
                    y[i] = (float)src[i];
            }
        }

        // Copies the first count bands (at most the array's length) through their native layout.
        private static T[] Read<TIn, T>(TIn[] src, int count) where TIn : struct where T : struct
        {
            var dst = new T[Math.Max(0, Math.Min(count, src.Length))];
            IntPtr buf = Marshal.AllocHGlobal(Math.Max(Marshal.SizeOf(typeof(TIn)), Marshal.SizeOf(typeof(T))));
            try
            {
                for (int i = 0; i < dst.Length; i++)
                {
                    Marshal.StructureToPtr(src[i], buf, false);
                    dst[i] = Marshal.PtrToStructure<T>(buf);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
            }
            return dst;
        }
    }
}
