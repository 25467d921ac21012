using System;

namespace WpfApp.Control
{
    /// <summary>
    /// Scale and handle rules of Chart: value/pixel conversion on an axis and finding the handle
    /// under the mouse. Holds no WPF type.
    /// </summary>
    public static class ChartScale
    {
        /// <summary>
        /// Pixel of value v on an axis of length pixels showing [min, max]; with flip the axis runs
        /// upwards (max at pixel 0), as a Y axis does.
        /// </summary>
        public static double ToPixel(double v, double min, double max, double length, bool flip)
        {
            if (max == min)
                return 0;
            double p = (v - min) / (max - min) * length;
            return flip ? length - p : p;
        }

        /// <summary>
        /// Inverse of ToPixel.
        /// </summary>
        public static double ToValue(double pixel, double min, double max, double length, bool flip)
        {
            if (length <= 0)
                return min;
            if (flip)
                pixel = length - pixel;
            return min + pixel / length * (max - min);
        }

        /// <summary>
        /// Index of the handle nearest to (x, y) within radius pixels, or -1. Only the first count
        /// handles are shown and can be hit.
        /// </summary>
        public static int HitIndex(double[] xs, double[] ys, int count, double x, double y, double radius)
        {
            int best = -1;
            double bestDist = radius * radius;
            for (int i = 0; i < Math.Min(count, Math.Min(xs.Length, ys.Length)); i++)
            {
                double d = (xs[i] - x) * (xs[i] - x) + (ys[i] - y) * (ys[i] - y);
                if (d <= bestDist)
                {
                    best = i;
                    bestDist = d;
                }
            }
            return best;
        }
    }
}
