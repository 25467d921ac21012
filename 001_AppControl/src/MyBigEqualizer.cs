using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AppHelper;

namespace AppControl
{
    /// <summary>One channel's curve in MyBigEqualizer: high pass, low pass and PEQ points.</summary>
    public class MyEqItem
    {
        public string Channel;
        public bool Visible = true;
        public Color Color = Color.SteelBlue;
        public MyBigEqualizer.HlpfItem Hlpf = new MyBigEqualizer.HlpfItem();
    }

    /// <summary>
    /// The FIR designer's equalizer as a GDI+ drawer for a WPF host: one curve per channel (ItemDict),
    /// computed by FilterDll from its points, drawn into the host's Graphics; the host hands on the mouse.
    /// Peq and Hlp are EqualizerList's band structs.
    /// </summary>
    public class MyBigEqualizer : EqualizerList
    {
        public class Item : MyEqItem { }

        /// <summary>PEQ points of a channel.</summary>
        public class PeqItems
        {
            public List<EqPoint> Points = new List<EqPoint>();
            public EqPoint GetItem(int idx) { return Points[idx]; }
            public void SetItem(int idx, EqPoint p) { Points[idx] = p; }
        }

        public class HlpfItem
        {
            public EqPoint Hp = new EqPoint(20, 0, 0.707);
            public EqPoint Lp = new EqPoint(20000, 0, 0.707);
            public PeqItems Peq = new PeqItems();
        }

        public const float MinHz = 20, MaxHz = 20000, MaxDb = 24;
        public int PeqNum = 10;
        public EqPoint EqPForAll { get; set; }
        public Rectangle Matrix { get; private set; }
        public int UpdateCount { get; private set; }
        public Dictionary<string, Item> ItemDict = new Dictionary<string, Item>();
        public new event EventHandler PeqMoved;
        public event EventHandler HlpMoved;
        public event Action<MyEqItem> EqItemChanged;
        private Item dragItem;
        private EqPoint dragPoint;

        public MyBigEqualizer(int width, int height)
        {
            Size = new Size(width, height);
            EqPForAll = new EqPoint(1000, 0, 1.0);
        }

        /// <summary>Adds a channel with PeqNum points, each a copy of EqPForAll.</summary>
        public Item AddItem(string channel)
        {
            var itm = new Item { Channel = channel };
            for (int i = 0; i < PeqNum; i++)
                itm.Hlpf.Peq.Points.Add(new EqPoint(EqPForAll.ParamFreq, EqPForAll.EqDB, EqPForAll.Q));
            ItemDict[channel] = itm;
            UpdateCount++;
            return itm;
        }

        /// <summary>The item's bands as the structs FilterDll reads.</summary>
        public static Peq[] ToPeq(MyEqItem itm)
        {
            return itm.Hlpf.Peq.Points.Select(p => new Peq { Fc = (uint)p.ParamFreq, Gain = p.EqDB, Q = p.Q, Type = (byte)p.CurveType, Bypass = (byte)(p.Bypass ? 1 : 0) }).ToArray();
        }

        public static Hlp[] ToHlp(MyEqItem itm)
        {
            return new[] { ToHlp(itm.Hlpf.Hp, 0), ToHlp(itm.Hlpf.Lp, 1) };
        }

        // PEQ points: CurveType is the band type (BiquadCoeffCalc.eEqType). High/low pass: CurveType 0 off, 1 Butterworth, 2 Bessel, 3 Linkwitz-Riley; Angle: slope in dB/oct.
        private static Hlp ToHlp(EqPoint p, byte type)
        {
            int[] ranks = p.CurveType == 3 ? new[] { 12, 24, 36, 48 } : new[] { 6, 12, 18, 24, 36, 48 };
            int slope = Math.Max(0, Array.IndexOf(ranks, p.Angle)) + (p.CurveType == 2 ? 6 : p.CurveType == 3 ? 12 : 0);
            return new Hlp { Fc = (ushort)p.ParamFreq, Type = type, Slope = (byte)slope, Enable = (byte)(p.CurveType > 0 && !p.Bypass ? 1 : 0) };
        }

        /// <summary>The bands of ToPeq / ToHlp back into the item (an undo step, an EQ file).</summary>
        public static void SetBands(MyEqItem itm, Peq[] peqs, Hlp[] hlps)
        {
            itm.Hlpf.Peq.Points = peqs.Select(b => new EqPoint(b.Fc, b.Gain, b.Q) { CurveType = b.Type, Bypass = b.Bypass != 0 }).ToList();
            EqPoint[] hl = { itm.Hlpf.Hp, itm.Hlpf.Lp };
            for (int i = 0; i < 2 && i < hlps.Length; i++)
            {
                int s = hlps[i].Slope;
                hl[i].ParamFreq = hlps[i].Fc;
                hl[i].CurveType = hlps[i].Enable == 0 ? 0 : s < 6 ? 1 : s < 12 ? 2 : 3;
                hl[i].Angle = s < 12 ? new[] { 6, 12, 18, 24, 36, 48 }[s % 6] : new[] { 12, 24, 36, 48 }[Math.Min(3, s - 12)];
            }
        }

        /// <summary>Magnitude (dB) and phase (degrees) of the item at pixel points of the log axis MinHz..MaxHz.</summary>
        public static void Curve(MyEqItem itm, float[] mag, float[] pha)
        {
            Peq[] peq = ToPeq(itm);
            Hlp[] hlp = ToHlp(itm);
            FilterDll.FilterY(peq, peq.Length, hlp, hlp.Length, ref mag[0], mag.Length, MinHz, MaxHz);
            FilterDll.FilterPhaseY(peq, peq.Length, hlp, hlp.Length, ref pha[0], pha.Length, MinHz, MaxHz);
        }

        /// <summary>The item's response at points frequencies of the log axis, as a MagPhaseToFir table.</summary>
        public static System.Data.DataTable CurveTable(MyEqItem itm, int points)
        {
            var mag = new float[points];
            var pha = new float[points];
            Curve(itm, mag, pha);
            var dt = MagPhaseToFir.GetDataStructure();
            for (int k = 0; k < points; k++)
                dt.Rows.Add(MinHz * Math.Pow(MaxHz / MinHz, (double)k / points), mag[k], pha[k]);
            return dt;
        }

        private float X(float hz) { return (float)(Math.Log(hz / MinHz) / Math.Log(MaxHz / MinHz) * Matrix.Width) + Matrix.Left; }
        private float Hz(float x) { return (float)(MinHz * Math.Pow(MaxHz / MinHz, (x - Matrix.Left) / Math.Max(1, Matrix.Width))); }
        private float Y(float db) { return Matrix.Top + Matrix.Height / 2f - db / MaxDb * Matrix.Height / 2f; }

        public void Draw(Graphics g)
        {
            Matrix = new Rectangle(0, 20, Math.Max(1, Width), Math.Max(1, Height - 20));
            g.FillRectangle(Brushes.Black, Matrix);
            using (var pen = new Pen(Color.FromArgb(60, 60, 60)))
            {
                foreach (float hz in new float[] { 50, 100, 200, 500, 1000, 2000, 5000, 10000 })
                    g.DrawLine(pen, X(hz), Matrix.Top, X(hz), Matrix.Bottom);
                for (float db = -MaxDb; db <= MaxDb; db += 6)
                    g.DrawLine(pen, Matrix.Left, Y(db), Matrix.Right, Y(db));
            }
            var mag = new float[Matrix.Width];
            var pha = new float[Matrix.Width];
            foreach (Item itm in ItemDict.Values.Where(i => i.Visible))
            {
                Curve(itm, mag, pha);
                using (var pen = new Pen(itm.Color, 1.5f))
                {
                    if (mag.Length > 1)
                        g.DrawLines(pen, mag.Select((m, i) => new PointF(Matrix.Left + i, Y(Math.Max(-MaxDb, Math.Min(MaxDb, m))))).ToArray());
                    foreach (EqPoint p in Points(itm))
                        g.DrawEllipse(pen, X(p.ParamFreq) - 5, Y(p.EqDB) - 5, 10, 10);
                }
            }
        }

        private static IEnumerable<EqPoint> Points(Item itm)
        {
            return itm.Hlpf.Peq.Points.Concat(new[] { itm.Hlpf.Hp, itm.Hlpf.Lp });
        }

        public void SetMouseDown(Point2D pt)
        {
            dragPoint = null;
            foreach (Item itm in ItemDict.Values.Where(i => i.Visible))
                foreach (EqPoint p in Points(itm))
                    if (Math.Abs(X(p.ParamFreq) - pt.X) < 8 && Math.Abs(Y(p.EqDB) - pt.Y) < 8)
                    {
                        dragItem = itm;
                        dragPoint = p;
                    }
        }

        /// <summary>Drags the point taken in SetMouseDown: frequency from x, gain from y (PEQ points only).</summary>
        public void SetMouseMove(Point2D pt)
        {
            if (dragPoint == null || pt == null)
                return;
            dragPoint.ParamFreq = (float)Math.Round(Math.Max(MinHz, Math.Min(MaxHz, Hz((float)pt.X))));
            bool isHlp = dragPoint == dragItem.Hlpf.Hp || dragPoint == dragItem.Hlpf.Lp;
            if (!isHlp)
                dragPoint.EqDB = (float)Math.Round(Math.Max(-MaxDb, Math.Min(MaxDb, (Matrix.Top + Matrix.Height / 2f - pt.Y) / (Matrix.Height / 2f) * MaxDb)), 1);
            UpdateCount++;
            (isHlp ? HlpMoved : PeqMoved)?.Invoke(dragItem, EventArgs.Empty);
            EqItemChanged?.Invoke(dragItem);
        }

        /// <summary>Ends a drag; null when the mouse left the control.</summary>
        public void SetMouseUp(Point2D pt)
        {
            if (pt != null)
                SetMouseMove(pt);
            dragPoint = null;
        }
    }
}
