using System.Collections.Generic;

namespace AppHelper
{
    /// <summary>A point of MyBigEqualizer: a PEQ band (frequency, gain, Q) or a high/low pass (Angle = slope dB/oct, CurveType).</summary>
    public class EqPoint
    {
        public float ParamFreq;
        public float EqDB;
        public float Q;
        public int Angle;
        public int CurveType;
        public bool Bypass;

        public EqPoint(double freq, double db, double q)
        {
            ParamFreq = (float)freq;
            EqDB = (float)db;
            Q = (float)q;
        }
    }

    /// <summary>A mouse position handed from a WPF host to a GDI+ drawer.</summary>
    public class Point2D
    {
        public double X;
        public double Y;

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public static class Log
    {
        public static void d(string msg)
        {
            System.Diagnostics.Debug.WriteLine(msg);
        }
    }

    /// <summary>Names of the FIR designer's high/low pass: which one, and the filter types (index + 1 is EqPoint.CurveType).</summary>
    public static class DevCtn
    {
        public const string HorL_HP = "HP";
        public const string HorL_LP = "LP";
        public static readonly Dictionary<string, int> HlpfTypeToParamDic = new Dictionary<string, int>
        {
            { "Butterworth", 0 }, { "Bessel", 1 }, { "Linkwitz-Riley", 2 }
        };
    }
}
