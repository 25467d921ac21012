using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfApp.Control
{
    /// <summary>
    /// Raised while a handle of a Chart is dragged (update false) and once when it is let go
    /// (update true); pos is the handle's new place in chart units.
    /// </summary>
    public delegate void ChartPointMovedHandler(int idx, Point pos, bool update);

    /// <summary>How an added line runs: Parallel a level line at its end value (or its function), XAxis its function over X.</summary>
    public enum ChartLineOrientation { Parallel, XAxis }

    /// <summary>The pen styles of added lines.</summary>
    public enum LineBrushStyle { BrushStyle7, BrushStyle16, BrushStyle17 }

    /// <summary>
    /// The transfer curve of the dynamics pages (compressor, limiter, noise gate): input level on X,
    /// output level on Y, both over Range = { xMin, xMax, yMin, yMax }. The curve runs through the
    /// handles ArrayPoint (the pages set them; SetPoints shows only the points it is given); the
    /// user drags a handle within Range and not left of ArrayMin[idx], and PointMoved reports it.
    /// A vertical marker shows the measured level DrcRmsValue while DrcRmsIsVisibility is Visible.
    /// </summary>
    public class Chart : FrameworkElement
    {
        private const double HandleRadius = 5;

        private double[] range = { -100, 20, -100, 20 };
        private int shown;
        private int dragged = -1;

        public Chart()
        {
            ArrayPoint = new Point[4];
            ArrayMin = new double[] { double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity };
            shown = ArrayPoint.Length;
        }

        public event ChartPointMovedHandler PointMoved;

        /// <summary>The stage a selected line belongs to (SetSelectLineValue).</summary>
        public enum DevType { AGC }

        /// <summary>The first handle (the noise gate's threshold point).</summary>
        public Point Point1
        {
            get { return ArrayPoint[0]; }
            set
            {
                ArrayPoint[0] = value;
                InvalidateVisual();
            }
        }

        /// <summary>Which of the chart's layers the page shows.</summary>
        public bool[] AutoLayers { get; } = new bool[5];

        private readonly System.Collections.Generic.List<Tuple<Func<Point, double>, Color, double, double, LineBrushStyle>> lines =
            new System.Collections.Generic.List<Tuple<Func<Point, double>, Color, double, double, LineBrushStyle>>();

        /// <summary>Removes the added lines.</summary>
        public void ClearLines()
        {
            lines.Clear();
            InvalidateVisual();
        }

        /// <summary>
        /// Adds a line: y = f(x) over the X range, or without f a level line at y1; from x = x0 on (Parallel lines
        /// run across the whole range). Returns the index of the line.
        /// </summary>
        public int AddLine(Func<Point, double> f, Color color, double width, double x0, double y1, ChartLineOrientation orientation, int count, LineBrushStyle style, object tag)
        {
            lines.Add(Tuple.Create(f ?? (p => y1), color, width, orientation == ChartLineOrientation.XAxis ? x0 : range[0], style));
            InvalidateVisual();
            return lines.Count - 1;
        }

        public int AddLine(Func<Point, double> f, Color color, double width, double x0, double y1, ChartLineOrientation orientation, LineBrushStyle style)
        {
            return AddLine(f, color, width, x0, y1, orientation, 1, style, null);
        }

        /// <summary>The output channel the chart's curve belongs to.</summary>
        public string CurOutput { get; set; }

        /// <summary>Whether the release threshold text shows.</summary>
        public bool TxtReleaseThreshold { get; set; }

        /// <summary>AGC: the attack threshold (X of handle 0) and the target threshold (Y of handle 1).</summary>
        public double TL_10X { get { return ArrayPoint[0].X; } }
        public double TT_10X { get { return ArrayPoint[1].Y; } }

        /// <summary>Moves the level line idx of the stage (AGC: 1 = target threshold) to value.</summary>
        public void SetSelectLineValue(DevType type, int idx, double value)
        {
            ArrayPoint[idx] = new Point(ArrayPoint[idx].X, value);
            InvalidateVisual();
        }

        /// <summary>
        /// The handles, in chart units.
        /// </summary>
        public Point[] ArrayPoint { get; private set; }

        /// <summary>
        /// Least X each handle may be dragged to.
        /// </summary>
        public double[] ArrayMin { get; private set; }

        /// <summary>
        /// Axis range { xMin, xMax, yMin, yMax }.
        /// </summary>
        public double[] Range
        {
            get { return range; }
            set
            {
                range = value;
                InvalidateVisual();
            }
        }

        private double drcRmsValue;
        public double DrcRmsValue
        {
            get { return drcRmsValue; }
            set
            {
                drcRmsValue = value;
                InvalidateVisual();
            }
        }

        private Visibility drcRmsIsVisibility = Visibility.Hidden;
        public Visibility DrcRmsIsVisibility
        {
            get { return drcRmsIsVisibility; }
            set
            {
                drcRmsIsVisibility = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Shows only the given points: they become the first handles and the curve runs through
        /// them alone.
        /// </summary>
        public void SetPoints(Point[] points)
        {
            shown = Math.Min(points.Length, ArrayPoint.Length);
            Array.Copy(points, ArrayPoint, shown);
            InvalidateVisual();
        }

        private Point ToPixel(Point p)
        {
            return new Point(ChartScale.ToPixel(p.X, range[0], range[1], ActualWidth, false),
                ChartScale.ToPixel(p.Y, range[2], range[3], ActualHeight, true));
        }

        protected override void OnRender(DrawingContext dc)
        {
            Pen axis = new Pen(Brushes.Gray, 1);
            dc.DrawRectangle(Brushes.Black, axis, new Rect(0, 0, ActualWidth, ActualHeight));
            // a grid line every 10 units
            for (double x = Math.Ceiling(range[0] / 10) * 10; x < range[1]; x += 10)
            {
                double px = ChartScale.ToPixel(x, range[0], range[1], ActualWidth, false);
                dc.DrawLine(axis, new Point(px, 0), new Point(px, ActualHeight));
            }
            for (double y = Math.Ceiling(range[2] / 10) * 10; y < range[3]; y += 10)
            {
                double py = ChartScale.ToPixel(y, range[2], range[3], ActualHeight, true);
                dc.DrawLine(axis, new Point(0, py), new Point(ActualWidth, py));
            }
            foreach (var l in lines)
            {
                Pen pen = new Pen(new SolidColorBrush(l.Item2), l.Item3);
                if (l.Item5 != LineBrushStyle.BrushStyle7)
                    pen.DashStyle = DashStyles.Dash;
                double step = (range[1] - l.Item4) / 50;
                for (double x = Math.Max(l.Item4, range[0]); step > 0 && x + step <= range[1]; x += step)
                    dc.DrawLine(pen, ToPixel(new Point(x, l.Item1(new Point(x, 0)))), ToPixel(new Point(x + step, l.Item1(new Point(x + step, 0)))));
            }
            Pen curve = new Pen(Brushes.Orange, 2);
            for (int i = 1; i < shown; i++)
                dc.DrawLine(curve, ToPixel(ArrayPoint[i - 1]), ToPixel(ArrayPoint[i]));
            for (int i = 0; i < shown; i++)
                dc.DrawEllipse(Brushes.White, curve, ToPixel(ArrayPoint[i]), HandleRadius, HandleRadius);
            if (DrcRmsIsVisibility == Visibility.Visible)
            {
                double px = ChartScale.ToPixel(DrcRmsValue, range[0], range[1], ActualWidth, false);
                dc.DrawLine(new Pen(Brushes.LimeGreen, 2), new Point(px, 0), new Point(px, ActualHeight));
                dc.DrawText(new FormattedText(DrcRmsValue.ToString("F1", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight, new Typeface("Segoe UI"), 10, Brushes.LimeGreen), new Point(px + 2, 2));
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Point m = e.GetPosition(this);
            double[] xs = new double[shown], ys = new double[shown];
            for (int i = 0; i < shown; i++)
            {
                Point p = ToPixel(ArrayPoint[i]);
                xs[i] = p.X;
                ys[i] = p.Y;
            }
            dragged = ChartScale.HitIndex(xs, ys, shown, m.X, m.Y, HandleRadius * 2);
            if (dragged >= 0)
            {
                CaptureMouse();
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragged >= 0)
                MoveDragged(e.GetPosition(this), false);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (dragged < 0)
                return;
            MoveDragged(e.GetPosition(this), true);
            dragged = -1;
            ReleaseMouseCapture();
        }

        private void MoveDragged(Point m, bool update)
        {
            double x = ValueRange.Clamp(ChartScale.ToValue(m.X, range[0], range[1], ActualWidth, false), range[0], range[1]);
            double y = ValueRange.Clamp(ChartScale.ToValue(m.Y, range[2], range[3], ActualHeight, true), range[2], range[3]);
            if (dragged < ArrayMin.Length)
                x = Math.Max(x, ArrayMin[dragged]);
            int idx = dragged;
            ArrayPoint[idx] = new Point(x, y);
            InvalidateVisual();
            if (PointMoved != null)
                PointMoved(idx, ArrayPoint[idx], update);
        }
    }
}
