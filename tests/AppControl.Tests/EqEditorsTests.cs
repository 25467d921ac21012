/*
 * Exercises the EQ editors (MyEqualizer, Equalizer, EqualizerList, MyEqIcon, MyEqControl) by
 * setting bands, simulating the mouse and reading the results back from private fields. Mouse
 * input reaches a control either through a small subclass that exposes its protected handlers, or
 * through the Mouse helper, which invokes Control's protected handlers by reflection. Curves are
 * read from the private _yOutList array of dB values, and drawn positions from _eqPointList.
 * Indexes into both are worked out from the logarithmic 20 Hz..20 kHz axis. Most tests size and
 * parent a control, call InlitDrawParameters and create its bands before any band or mouse call;
 * MyEqIcon is set up in its own order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace AppControl.Tests
{
    /// <summary>The EQ editors used as the program uses them: bands set, dragged and switched, curves from the math.</summary>
    public class EqEditorsTests
    {
        /// <summary>
        /// Exposes the protected mouse handlers. Down truncates its float point to whole pixels.
        /// </summary>
        private class Eq : MyEqualizer
        {
            public void Down(PointF p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, (int)p.X, (int)p.Y, 0)); }
            public void Drag(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
            public void Up(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        }

        /// <summary>
        /// Type.GetField does not return private fields declared on a base class, so the base type
        /// is searched first; this finds fields of MyEqualizer through the Eq subclass. When that
        /// lookup gives null, the control's own type is searched instead.
        /// </summary>
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().BaseType.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(o)
            ?? (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>Magnitude (dB) of MyEqualizer's curve at fc: one point per table pixel, 20 Hz..20 kHz log.</summary>
        private static float CurveAt(MyEqualizer eq, float fc)
        {
            var y = Field<float[]>(eq, "_yOutList");
            // Fraction of the three decades above 20 Hz, times the pixel count. For example, 200
            // Hz gives log(10)/log(1000) = 1/3 of _pixl.
            return y[(int)Math.Round(Math.Log(fc / 20.0) / Math.Log(1000.0) * eq._pixl)];
        }

        /// <summary>
        /// Gain axis from -tick to +tick in steps of 2, one visible channel "A", five bands and the
        /// pass filters. The order is parent, then InlitDrawParameters, then InitiPeq and InitiHlp.
        /// </summary>
        private static Eq NewEq(Form form, int tick = 20)
        {
            var eq = new Eq { Dock = DockStyle.None, Bounds = new Rectangle(0, 0, 560, 300), CurChannel = "A", MinTickGain = -tick, MaxTickGain = tick, SteptGain = 2,
                VisibleList = new Dictionary<string, bool> { { "A", true } } };
            form.Controls.Add(eq);
            eq.InlitDrawParameters();
            eq.InitiPeq(5, 5);
            eq.InitiHlp();
            return eq;
        }

        [Fact]
        public void MyEqualizerDragMovesTheBandAndItsCurve()
        {
            using (var form = new Form())
            {
                var eq = NewEq(form, 12);
                Assert.False(eq.AllByPass);                     // every channel of the list shown
                // Band 1 becomes a peaking band at 1 kHz with gain 0, so the curve is flat there
                // before the drag.
                eq.SetEq(1, 0, 1000, 0, 2f, 0);
                Assert.Equal(0f, CurveAt(eq, 1000), 1);
                var moved = new List<object>();
                eq.PeqMoved += (s, e) => moved.Add(s);

                var item = eq.EqItems[1];
                // Presses at the centre of band 1's point, which selects it for the drag.
                eq.Down(new PointF(item.Rect.X + item.Rect.Width / 2, item.Rect.Y + item.Rect.Height / 2));
                // 200 Hz sits a third of the way across (20 Hz..20 kHz), +6 dB a quarter of the way down (±12 dB).
                int x = (int)(eq.TableLeft + eq.TableWidth / 3), y = (int)(eq.TableTop + eq.TableHeight / 4);
                // A single move is enough: the drop point decides both the frequency and the gain.
                eq.Drag(x, y);
                eq.Up(x, y);

                var peq = eq.PeqList["A"][1];
                Assert.InRange(peq.Fc, 195u, 205u);
                // Gain is stored in hundredths of a dB, so 590..610 means 6 dB ± 0.1.
                Assert.InRange(peq.Gain, 590f, 610f);           // 0.01 dB
                Assert.Same(item, moved.Single());
                // The bell has moved with the band: 6 dB at its new frequency and flat again at
                // the old 1 kHz.
                Assert.Equal(6f, CurveAt(eq, peq.Fc), 0);
                Assert.Equal(0f, CurveAt(eq, 1000), 0);
                // The point is drawn where it was dropped; each paint frees the buffer of the one before.
                var buffer = Field<Bitmap>(eq, "bmpBuff");
                // Reading Width of a disposed Bitmap throws ArgumentException, so the assertion
                // after this paint proves the earlier buffer was freed.
                eq.DrawToBitmap(new Bitmap(560, 300), new Rectangle(0, 0, 560, 300));
                Assert.Throws<ArgumentException>(() => buffer.Width);
                // Redrawing into a fresh Graphics places the points again; the band's point must
                // land within 2 px of where it was dropped.
                eq.DrawCurve(Graphics.FromImage(new Bitmap(560, 300)));
                Assert.InRange(eq.EqItems[1].Rect.X + eq.EqItems[1].Rect.Width / 2, x - 2, x + 2);
                Assert.InRange(eq.EqItems[1].Rect.Y + eq.EqItems[1].Rect.Height / 2, y - 2, y + 2);

                // a press made in code (x in the table's pixels, y from 0 at its bottom to 1 at its top) hits the point there
                object pressed = null;
                eq.EqPressed += (s, e) => pressed = s;
                // The drop point is a quarter of the way down the table, so it is passed as 1 -
                // 0.25 = 0.75.
                eq.CallMouseDown(true, false, false, x, 1.0 - (y - eq.TableTop) / eq.TableHeight);
                Assert.Same(eq.EqItems[1], pressed);
            }
        }

        [Fact]
        public void MyEqualizerDefaultBandsLieOnTheFrequencyAxis()
        {
            using (var form = new Form())
            {
                var eq = new Eq { Dock = DockStyle.None, Bounds = new Rectangle(0, 0, 560, 300), CurChannel = "A", MinTickGain = -20, MaxTickGain = 20, SteptGain = 2,
                    VisibleList = new Dictionary<string, bool> { { "A", true } } };
                form.Controls.Add(eq);
                eq.InlitDrawParameters();
                // With 31 bands, only the first five defaults are pinned; the rest must stay
                // inside 20 Hz..20 kHz.
                eq.InitiPeq(31, 31);                            // the control's default band count
                var fcs = eq.PeqList["A"].Select(p => p.Fc).ToArray();
                Assert.Equal(new uint[] { 100, 400, 1500, 4000, 10000 }, fcs.Take(5));
                Assert.All(fcs, fc => Assert.InRange(fc, 20u, 20000u));
            }
        }

        [Fact]
        public void MyEqualizerMenuQBypassAndTypeReachTheCurve()
        {
            using (var form = new Form())
            {
                var eq = NewEq(form, 12);
                // Gain 600 in hundredths is a 6 dB bell at 1 kHz with Q 1.
                eq.SetEq(2, 0, 1000, 600, 1f, 0);
                Assert.Equal(6f, CurveAt(eq, 1000), 1);
                // Sampled half an octave above the centre, where a narrower bell reads lower.
                float halfOctave = CurveAt(eq, 1414);
                var menu = (MyContextMenuStrip)eq.ContextMenuStrip;
                // The menu acts on its SelectedItem, which is set here instead of by a right
                // click.
                menu.SelectedItem = eq.EqItems[2];

                // One Q step is 0.1, so Q goes from 1 to 1.1.
                menu.item7_q.PerformClick();                        // Q up: narrower bell
                Assert.Equal(1.1f, eq.PeqList["A"][2].Q, 3);
                Assert.True(CurveAt(eq, 1414) < halfOctave - 0.1f);

                menu.item9.PerformClick();                          // bypass
                Assert.Equal(1, eq.PeqList["A"][2].Bypass);
                Assert.Equal(0f, CurveAt(eq, 1000), 2);
                menu.item10.PerformClick();                         // enable
                Assert.Equal(6f, CurveAt(eq, 1000), 1);

                // gain up / down in steps of 0.5 dB, held at the chart's ±12 dB
                eq.SetEq(2, 0, 1000, 1150, 1.1f, 0);
                menu.item2_gain.PerformClick();
                menu.item2_gain.PerformClick();
                Assert.Equal(1200f, eq.PeqList["A"][2].Gain, 1);      // 0.01 dB
                Assert.Equal(12f, CurveAt(eq, 1000), 1);
                eq.SetEq(2, 0, 1000, -1150, 1.1f, 0);
                menu.item3_gain.PerformClick();
                menu.item3_gain.PerformClick();
                Assert.Equal(-1200f, eq.PeqList["A"][2].Gain, 1);
                eq.SetEq(2, 0, 1000, 600, 1.1f, 0);

                // Type 1 turns the band into a low shelf: +6 dB deep in the bass and 0 dB high up.
                menu.item3.PerformClick();                          // type: shelf
                Assert.Equal(1, eq.PeqList["A"][2].Type);
                Assert.Equal(6f, CurveAt(eq, 25), 0);               // a low shelf lifts the bass
                Assert.Equal(0f, CurveAt(eq, 15000), 0);
                // each label names the type the curve draws: the 2nd-order high and low pass at the band's 1 kHz
                menu.item4.PerformClick();
                Assert.Equal(("High Pass", 11), (menu.item4.Text, (int)eq.PeqList["A"][2].Type));
                Assert.Equal(0f, CurveAt(eq, 15000), 0);
                // 100 Hz is a decade below the 1 kHz corner; a 2nd-order high pass is about 40 dB
                // down there.
                Assert.True(CurveAt(eq, 100) < -30);                // 40 dB a decade below the corner
                menu.item5.PerformClick();
                Assert.Equal(("Low Pass", 10), (menu.item5.Text, (int)eq.PeqList["A"][2].Type));
                Assert.Equal(0f, CurveAt(eq, 100), 0);
                Assert.True(CurveAt(eq, 10000) < -30);
            }
        }

        /// <summary>Runs a control's own mouse handler (OnMouseMove, OnMouseWheel, ...) as Windows Forms would.</summary>
        internal static void Mouse(Control c, string handler, PointF p, int delta = 0, MouseButtons b = MouseButtons.None)
        {
            // Clicks is 1 when a button is given and 0 otherwise. Invoking the virtual handler
            // through its MethodInfo dispatches to the control's override.
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(b, b == MouseButtons.None ? 0 : 1, (int)p.X, (int)p.Y, delta) });
        }

        /// <summary>
        /// Centre of an item's bounds in floats, so half-pixel centres are kept.
        /// </summary>
        private static PointF Centre(IItem item) => new PointF(item.Bounds.X + item.Bounds.Width / 2f, item.Bounds.Y + item.Bounds.Height / 2f);

        [Fact]
        public void MyEqualizerWheelStepsTheQOfTheBandUnderTheCursor()
        {
            using (var form = new Form())
            {
                var eq = NewEq(form);
                eq.SetEq(2, 0, 1000, 600, 1f, 0);
                float before = CurveAt(eq, 1414);
                var moved = new List<object>();
                eq.PeqMoved += (s, e) => moved.Add(s);

                // A wheel notch up over band 2 raises Q from 1 to 1.1, makes band 2 current and
                // raises PeqMoved once.
                Mouse(eq, "OnMouseWheel", Centre(eq.EqItems[2]), 120);
                Assert.Equal(1.1f, eq.PeqList["A"][2].Q, 3);
                Assert.Equal(2, eq.CurrEqIndex);
                Assert.Same(eq.EqItems[2], moved.Single());
                Assert.True(CurveAt(eq, 1414) < before - 0.1f);     // narrower bell
                Assert.Equal(6f, CurveAt(eq, 1000), 1);

                // 20 is the top of the Q range, so a notch up leaves it at 20.
                eq.SetEq(2, 0, 1000, 600, 20f, 0);
                Mouse(eq, "OnMouseWheel", Centre(eq.EqItems[2]), 120);
                Assert.Equal(20f, eq.PeqList["A"][2].Q, 3);         // held at the top of its range
            }
        }

        [Fact]
        public void EqualizerMakesItsPointsWhichDragAndWheelMoveWithTheCurve()
        {
            using (var form = new Form())
            {
                // InitiPeq(5, 5) spreads the points evenly on the log axis: 20·1000^(k/4) gives
                // 20, 112, 632, 3557 and 20000 Hz.
                var eq = new Equalizer();
                form.Controls.Add(eq);
                eq.InlitDrawParameters();
                eq.InitiPeq(5, 5);
                Assert.Equal(new[] { 20f, 112f, 632f, 3557f, 20000f }, eq.EqItems.Select(i => (float)Math.Round(i.Fc)).ToArray());
                Assert.Equal(632u, eq.PeqList[0][2].Fc);
                var moved = new List<object>();
                eq.PeqMoved += (s, e) => moved.Add(s);
                // Repaints so that _yOutList is current, then reads it at the band's step times
                // OffsetX. The step is 10·log10(f / 20), for example 1 kHz ≈ 17 and 200 Hz = 10.
                Func<float, float> curveAt = f =>
                {
                    eq.DrawToBitmap(new Bitmap(eq.Width, eq.Height), new Rectangle(Point.Empty, eq.Size));
                    return Field<float[]>(eq, "_yOutList")[(int)Math.Round(DataSwitch.GetIndexByFc(f) * eq.OffsetX)];
                };
                // where the curve is drawn at x: points and curve share one gain axis
                Func<float, int> curveY = x0 => Field<Point[]>(eq, "_eqPointList")[(int)Math.Round(x0 - eq.TableLeft)].Y;

                var item = eq.EqItems[2];
                curveAt(632);
                // Before any drag, band 2's point already lies within 2 px of the curve at its own
                // x.
                Assert.InRange(item.Location.Y, curveY(item.Location.X) - 2, curveY(item.Location.X) + 2);
                // hover, press, drag: the band takes the frequency and gain of where it is dropped
                Mouse(eq, "OnMouseMove", Centre(item));
                Mouse(eq, "OnMouseDown", Centre(item), 0, MouseButtons.Left);
                float x = eq.TableLeft + 10 * eq.OffsetX;                    // step 10: 200 Hz
                int y = (int)(eq.TableTop + eq.TableHeight / 4);             // MinGain + 12 steps: +21 dB
                Mouse(eq, "OnMouseMove", new PointF(x, y), 0, MouseButtons.Left);
                Mouse(eq, "OnMouseUp", new PointF(x, y), 0, MouseButtons.Left);
                Assert.InRange(eq.PeqList[0][2].Fc, 198u, 201u);
                // The dropped gain snaps to a whole number of gain steps above MinGain.
                Assert.Equal(eq.MinGain + 12 * eq.SteptGain, eq.PeqList[0][2].Gain, 0);
                Assert.Same(item, moved.Single());
                Assert.Equal(eq.PeqList[0][2].Gain, curveAt(200), 0);
                Assert.InRange(curveY(x), y - 2, y + 2);                     // the curve peaks at the point

                // a band set from outside takes its point there (1 kHz: step 17), on the curve; the curve spans the table
                eq.SetEq(2, 0, 1000, 6, 1f, 0);
                // 1 kHz is step 10·log10(50) = 16.99, so the point lies between 16.9 and 17 steps
                // across.
                Assert.InRange(item.Location.X - eq.TableLeft, 16.9f * eq.OffsetX, 17f * eq.OffsetX);
                Assert.Equal(6f, curveAt(1000), 0);
                Assert.InRange(item.Location.Y, curveY(item.Location.X) - 2, curveY(item.Location.X) + 2);
                eq.SetEq(3, 0, 8000, -6, 2f, 0);
                Assert.Equal(-6f, curveAt(8000), 0);
                Assert.InRange(eq.EqItems[3].Location.Y, curveY(eq.EqItems[3].Location.X) - 2, curveY(eq.EqItems[3].Location.X) + 2);

                // the wheel over the (still selected) point narrows it
                float before = curveAt(1414);
                // Band 2 is still current from the drag, and the wheel over it raises Q to 1.1.
                Mouse(eq, "OnMouseWheel", Centre(item), 120);
                Assert.Equal(1.1f, eq.PeqList[0][2].Q, 3);
                Assert.Same(item, moved.Last());
                Assert.True(curveAt(1414) < before - 0.1f);
                Assert.Equal(6f, curveAt(1000), 0);

                // a low pass set from outside (5 kHz) holds a band dragged beyond it (10 kHz: step 27)
                eq.SetHlpFc(0, "L", 5000);
                Mouse(eq, "OnMouseMove", Centre(item));
                Mouse(eq, "OnMouseDown", Centre(item), 0, MouseButtons.Left);
                Mouse(eq, "OnMouseMove", new PointF(eq.TableLeft + 27 * eq.OffsetX, y), 0, MouseButtons.Left);
                Mouse(eq, "OnMouseUp", new PointF(eq.TableLeft + 27 * eq.OffsetX, y), 0, MouseButtons.Left);
                Assert.Equal(5000u, eq.PeqList[0][2].Fc);
            }
        }

        [Fact]
        public void EqualizerPassHandlesDragAndStopAtTheirPartner()
        {
            using (var form = new Form())
            {
                var eq = new Equalizer { Size = new Size(640, 340) };
                form.Controls.Add(eq);
                eq.InlitDrawParameters();
                Assert.NotEqual(IntPtr.Zero, eq.Handle);                    // the stops are posted with BeginInvoke
                Func<HlpItem, int, int> drag = (handle, step) =>
                {
                    Mouse(eq, "OnMouseMove", Centre(handle));
                    Mouse(eq, "OnMouseDown", Centre(handle), 0, MouseButtons.Left);
                    int x = (int)(eq.TableLeft + step * eq.OffsetX);         // step n: 20 Hz · 10^(n / 10)
                    Mouse(eq, "OnMouseMove", new PointF(x, handle.Location.Y), 0, MouseButtons.Left);
                    Mouse(eq, "OnMouseUp", new PointF(x, handle.Location.Y), 0, MouseButtons.Left);
                    // Runs the callbacks posted with BeginInvoke, so a stop is applied before the
                    // handle's position is read.
                    Application.DoEvents();
                    return x;
                };
                // The expected stop is the pixel of step 17, 0.5 px subtracted and truncated, then
                // 26 px further left. Both handles are checked against this same x.
                int stop = (int)(eq.TableLeft + 17 * eq.OffsetX - 0.5) - 26;  // 26 px left of step 17 (1 kHz)

                // the high pass goes where it is dropped below its low pass (1 kHz), and stops there above it
                var hp = eq.HlpItems[0];
                // With the low pass at 1 kHz, a high pass dropped at 200 Hz lands exactly at the
                // drop x, while a drop at 2 kHz is held at the stop.
                eq.SetHlpFc(0, "L", 1000);
                Assert.Equal(drag(hp, 10), hp.Location.X);                  // 200 Hz
                drag(hp, 20);                                               // 2 kHz
                Assert.Equal(stop, hp.Location.X);
                // Sets the low pass frequency back to 0 before the mirrored check of the low-pass
                // handle.
                eq.SetHlpFc(0, "L", 0);

                // the low pass likewise above its high pass (1 kHz), and stops there below it
                var lp = eq.HlpItems[1];
                eq.SetHlpFc(0, "H", 1000);
                Assert.Equal(drag(lp, 20), lp.Location.X);
                drag(lp, 10);
                Assert.Equal(stop, lp.Location.X);
            }
        }

        [Fact]
        public void EqualizerListWheelStepsTheHoveredBandsQ()
        {
            using (var form = new Form())
            {
                var eq = new EqualizerList { Size = new Size(600, 200), CurveCount = 1, HLpCount = 1, EqItemSize = new Size(20, 20), ColorList = new Dictionary<int, Color> { { 0, Color.Orange } } };
                form.Controls.Add(eq);
                eq.InlitDrawParameters();
                var item = eq.EqItems.Last(i => i.Visible);                  // the topmost point under the cursor
                // The band is written straight into PeqList; the repaint inside curve() is what
                // makes it show.
                eq.PeqList[0][item.index] = new EqualizerList.Peq { Fc = 1000, Gain = 6, Q = 1, Type = 0, Bypass = 0 };
                int moved = 0;
                eq.PeqMoved += (s, e) => moved++;
                Func<float[]> curve = () =>
                {
                    eq.DrawToBitmap(new Bitmap(eq.Width, eq.Height), new Rectangle(Point.Empty, eq.Size));
                    return Field<float[]>(eq, "_yOutList");                 // 30 points, 20 Hz..20 kHz log: point 20 = 2 kHz
                };
                // Point 20 is 2 kHz, an octave above the 1 kHz bell, where a change of width
                // shows.
                float before = curve()[20];

                Mouse(eq, "OnMouseMove", Centre(item));
                // A notch down (-120) lowers Q from 1 to 0.9 and makes the hovered band current.
                Mouse(eq, "OnMouseWheel", Centre(item), -120);
                Assert.Equal(0.9f, eq.PeqList[0][item.index].Q, 3);
                Assert.Equal(item.index, eq.CurrEqIndex);
                Assert.Equal(1, moved);
                Assert.True(curve()[20] > before + 0.1f);                   // wider bell
            }
        }

        [Fact]
        public void EqualizerListDragStoresTheDropInTheBandAndItsCurve()
        {
            using (var form = new Form())
            {
                var eq = new EqualizerList { Size = new Size(600, 200), CurveCount = 1, HLpCount = 1, EqItemSize = new Size(20, 20), ColorList = new Dictionary<int, Color> { { 0, Color.Orange } } };
                form.Controls.Add(eq);
                eq.InlitDrawParameters();
                var item = eq.EqItems.Last(i => i.Visible);
                eq.PeqList[0][item.index] = new EqualizerList.Peq { Fc = 500, Gain = 3, Q = 2, Type = 0, Bypass = 0 };
                var events = new List<string>();
                eq.PeqMoved += (s, e) => events.Add("moved");
                eq.EqMouseUp += (s, e) => events.Add("up");
                Func<float[]> curve = () =>
                {
                    eq.DrawToBitmap(new Bitmap(eq.Width, eq.Height), new Rectangle(Point.Empty, eq.Size));
                    return Field<float[]>(eq, "_yOutList");                 // point 20 = 2 kHz
                };
                Assert.Equal(0f, curve()[20], 0);

                // 2 kHz two thirds across (20 Hz..20 kHz log); +6 dB 39 px above the middle (±15 dB on 98 px)
                Mouse(eq, "OnMouseMove", Centre(item));
                Mouse(eq, "OnMouseDown", Centre(item), 0, MouseButtons.Left);
                // x = 400 of 600 px is 20·1000^(2/3) = 2 kHz. y: the middle is 100, and +6 dB is
                // 6·98/15 ≈ 39 px above it.
                Mouse(eq, "OnMouseMove", new PointF(400, 100 - 39), 0, MouseButtons.Left);
                Mouse(eq, "OnMouseUp", new PointF(400, 100 - 39), 0, MouseButtons.Left);
                var band = eq.PeqList[0][item.index];
                Assert.InRange(band.Fc, 1990u, 2010u);
                Assert.Equal(6f, band.Gain, 0);
                // The point item keeps its own copy of frequency and gain, and it must match the
                // stored band.
                Assert.Equal((band.Fc, band.Gain), ((uint)item.Freq, item.Gain));
                // PeqMoved fires before EqMouseUp.
                Assert.Equal(new[] { "moved", "up" }, events);
                Assert.Equal(6f, curve()[20], 0);
                // the curve's peak is drawn where the point was dropped, and the point stays there
                Assert.Equal(new Point(400, 100 - 39), ListCurveAt(eq, 20), new PointsWithin(3));
                Assert.Equal(new Point(400, 100 - 39), Point.Round(Centre(item)), new PointsWithin(1));

                // a right click during a drag puts the point, its band and the curve back
                Mouse(eq, "OnMouseDown", Centre(item), 0, MouseButtons.Left);
                Mouse(eq, "OnMouseMove", new PointF(200, 150), 0, MouseButtons.Left);
                // Releasing with the right button instead of the left cancels the drag, so the
                // band keeps the values of the earlier drop.
                Mouse(eq, "OnMouseUp", new PointF(200, 150), 0, MouseButtons.Right);
                Assert.Equal((band.Fc, band.Gain), (eq.PeqList[0][item.index].Fc, eq.PeqList[0][item.index].Gain));
                Assert.Equal(6f, curve()[20], 0);
                Assert.Equal(new Point(400, 100 - 39), Point.Round(Centre(item)), new PointsWithin(1));
            }
        }

        /// <summary>Where EqualizerList draws its curve's sample i (of 30, 20 Hz..20 kHz log); the curve is drawn y-flipped about TableHeight / 2.</summary>
        private static Point ListCurveAt(EqualizerList eq, int i)
        {
            // The point for sample i is stored at i + 1. Y is flipped about TableHeight / 2 to
            // match the control's drawing.
            var p = Field<Point[]>(eq, "_eqPointList")[i + 1];
            return new Point(p.X, (int)(eq.TableHeight / 2 - p.Y));
        }

        /// <summary>
        /// Compares points within a pixel tolerance. GetHashCode returns 0 for every point, so
        /// every comparison falls through to the tolerant Equals.
        /// </summary>
        private class PointsWithin : IEqualityComparer<Point>
        {
            private readonly int _px;
            public PointsWithin(int px) { _px = px; }
            public bool Equals(Point a, Point b) => Math.Abs(a.X - b.X) <= _px && Math.Abs(a.Y - b.Y) <= _px;
            public int GetHashCode(Point p) => 0;
        }

        [Fact]
        public void EqualizerListPlacesItsPointsAtTheirBandOnTheCurve()
        {
            using (var form = new Form())
            {
                var eq = new EqualizerList { Size = new Size(600, 200), CurveCount = 1, HLpCount = 1, EqItemSize = new Size(20, 20), ColorList = new Dictionary<int, Color> { { 0, Color.Orange } } };
                form.Controls.Add(eq);
                eq.InlitDrawParameters();
                eq.PeqList[0][14] = new EqualizerList.Peq { Fc = 500, Gain = 3, Q = 2, Type = 0, Bypass = 0 };
                // The band is both written directly and passed through SetEq, so that the point
                // item is placed as well.
                eq.SetEq(14, 0, 500, 3, 2, 0);
                eq.DrawToBitmap(new Bitmap(eq.Width, eq.Height), new Rectangle(Point.Empty, eq.Size));

                // 500 Hz: log(25) / log(1000) of 600 px = 280; +3 dB: 3 · 98 / 15 = 20 px above the middle
                Assert.Equal(new Point(280, 100 - 20), Point.Round(Centre(eq.EqItems[14])), new PointsWithin(1));
                // Samples lie at 20·1000^(i/30) Hz: sample 14 is 20·10^1.4 ≈ 502 Hz, next to the
                // band's 500 Hz.
                Assert.Equal(3f, Field<float[]>(eq, "_yOutList")[14], 0);                  // sample 14: 502 Hz
                Assert.Equal(new Point(280, 100 - 20), ListCurveAt(eq, 14), new PointsWithin(3));
            }
        }

        [Fact]
        public void EqualizerListColumnsSpanTheControlWidth()
        {
            var eq = new EqualizerList { Size = new Size(600, 200), CurveCount = 1, HLpCount = 1, EqItemSize = new Size(20, 20), ColorList = new Dictionary<int, Color> { { 0, Color.Orange } } };
            eq.InlitDrawParameters();
            // each column is its tick interval's share of 20 Hz..20 kHz: 20..25 Hz is 5 / 19980 of 600 px, 16..20 kHz 4000 / 19980
            Assert.Equal(30, eq.pStepList.Length);
            // The first column covers 20..25 Hz and the last covers 16..20 kHz, each as its share
            // of 19980 Hz over 600 px; together they sum to the full width.
            Assert.Equal(600f * 5 / 19980, eq.pStepList[0], 3);
            Assert.Equal(600f * 4000 / 19980, eq.pStepList[29], 3);
            Assert.Equal(600f, eq.pStepList.Sum(), 2);
        }

        [Fact]
        public void EqualizerListPaintsWithItsLabelTexts()
        {
            using (var form = new Form())
            {
                var eq = new EqualizerList { Size = new Size(600, 200), CurveCount = 1, HLpCount = 1, EqItemSize = new Size(20, 20), ColorList = new Dictionary<int, Color> { { 0, Color.Orange } } };
                form.Controls.Add(eq);
                eq.InlitDrawParameters();
                // Labelling before any band is selected or current must not throw.
                Assert.Null(Record.Exception(() => eq.SetLableText("none")));   // no band selected or current yet: nothing to label
                var item = eq.EqItems[14];
                eq.DrawToBitmap(new Bitmap(eq.Width, eq.Height), new Rectangle(Point.Empty, eq.Size));
                Mouse(eq, "OnMouseMove", Centre(item));
                eq.CurrEqIndex = item.index;
                // the band names ("Eq0", "HP", ...) and the texts set here are drawn with the grid
                eq.SetLableText("1000Hz");
                var buffer = Field<Bitmap>(eq, "bmpBuff");
                eq.DrawToBitmap(new Bitmap(eq.Width, eq.Height), new Rectangle(Point.Empty, eq.Size));
                Assert.Throws<ArgumentException>(() => buffer.Width);          // each paint frees the buffer of the one before
                eq.SetLableText("Vocal");
                eq.DrawToBitmap(new Bitmap(eq.Width, eq.Height), new Rectangle(Point.Empty, eq.Size));
                Assert.Equal("Vocal", eq.GetLableText());
                // the text goes to the band the pointer selects now, not to the one before
                Mouse(eq, "OnMouseMove", Centre(eq.EqItems[20]));
                eq.SetLableText("Bass");
                Assert.Equal("Bass", eq.GetLableText());
                eq.CurrEqIndex = item.index;
                Assert.Equal("Vocal", eq.GetLableText());
            }
        }

        [Fact]
        public void MyEqIconWheelStepsTheQOfTheBandUnderTheCursor()
        {
            using (var form = new Form())
            {
                var icon = new MyEqIcon { Size = new Size(560, 240) };
                // MyEqIcon's order: bands first, one colour per band, then InlitDrawParameters,
                // and the parent last.
                icon.InitiPeq(2);
                icon.PeqBtnColorList = new List<Color> { Color.Red, Color.Red };
                icon.InlitDrawParameters();
                form.Controls.Add(icon);
                icon.SetEq(0, 0, 100, 6, 1f, 0);
                Func<float> at141 = () =>
                {
                    icon.DrawToBitmap(new Bitmap(icon.Width, icon.Height), new Rectangle(Point.Empty, icon.Size));
                    var y = Field<float[]>(icon, "_yOutList");
                    // Sample index from the log position over len - 1. 141 Hz lies half an octave
                    // above the 100 Hz band.
                    return y[(int)Math.Round(Math.Log(141 / 20.0) / Math.Log(1000.0) * (y.Length - 1))];
                };
                float before = at141();
                // the handle sits on the curve at its band: 100 Hz is the curve's sample k = 290 · log(5) / log(1000),
                // drawn at OffsetX + k · TableWidth / 289, where the curve is at the band's +6 dB (56 of -50..50 up the table)
                double k = 290 * Math.Log(5) / Math.Log(1000);
                Assert.Equal(6f, Field<float[]>(icon, "_yOutList")[(int)Math.Round(k)], 0);
                var handle = new PointF((float)(icon.OffsetX + k * icon.TableWidth / 289), icon.OffsetY - 56 * icon.TableHeight / 100);

                // A notch 30 px right of the handle misses it, so Q stays 1.
                Mouse(icon, "OnMouseWheel", new PointF(handle.X + 30, handle.Y), 120);
                Assert.Equal(1f, icon.PeqList[0].QValue, 3);                // not over the handle
                Mouse(icon, "OnMouseWheel", handle, 120);
                Assert.Equal(1.1f, icon.PeqList[0].QValue, 3);
                Assert.True(at141() < before - 0.1f);
            }
        }

        [Fact]
        public void MyEqualizerHighPassActsUnlessBypassed()
        {
            using (var form = new Form())
            {
                var eq = NewEq(form);
                // Slope 1 is 12 dB/oct Butterworth. Two octaves below, the response is -10·log10(1
                // + 4^4) ≈ -24 dB.
                eq.SetHlp("A", "Hp", 1000, 1, 0);                   // 12 dB/oct Butterworth
                Assert.Equal(-3f, CurveAt(eq, 1000), 0);
                Assert.Equal(-24f, CurveAt(eq, 250), 0);
                // Once bypassed, the high pass adds nothing at 250 Hz.
                eq.SetHlpBypass("A", "Hp", 1);
                Assert.Equal(0f, CurveAt(eq, 250), 1);
            }
        }

        [Fact]
        public void EqControlTellsWhichValueChangedAndTogglesBypass()
        {
            using (var c = new MyEqControl())
            {
                var events = new List<string>();
                c.GainValueChanged += (s, e) => events.Add("gain");
                c.ByPassButtonClick += (s, e) => events.Add("bypass");
                c.ValueChanged += (s, e) => events.Add("value");
                var flags = BindingFlags.NonPublic | BindingFlags.Instance;
                var gain = (MyUpDownText)typeof(MyEqControl).GetField("txt_Gain", flags).GetValue(c);
                // One step above the minimum raises GainValueChanged, then ValueChanged.
                gain.Value = gain.MinValue + 1;
                Assert.Equal(MyEqControl.ValueType.Gain, c.ChangeValue);

                var bypass = (MyBaseButton)typeof(MyEqControl).GetField("btn_Bypass", flags).GetValue(c);
                byte before = c.ByPassValue;
                // Invoking the button's protected OnClick toggles ByPassValue between 0 and 1 and
                // records ByPass as the changed value.
                typeof(Control).GetMethod("OnClick", flags).Invoke(bypass, new object[] { EventArgs.Empty });
                Assert.Equal(1 - before, c.ByPassValue);
                Assert.Equal(MyEqControl.ValueType.ByPass, c.ChangeValue);
                typeof(Control).GetMethod("OnClick", flags).Invoke(bypass, new object[] { EventArgs.Empty });
                Assert.Equal(before, c.ByPassValue);
                // Each specific event comes before its ValueChanged.
                Assert.Equal(new[] { "gain", "value", "bypass", "value", "bypass", "value" }, events);
                // the boxes hold a band: 2500 Hz, Q 0.5, -4.5 dB
                c.FreqValue = 2500;
                c.QValue = 0.5f;
                c.GainValue = -4.5f;
                Assert.Equal((2500f, 0.5f, -4.5f), (c.FreqValue, c.QValue, c.GainValue));
            }
        }

        [Fact]
        public void MyEqIconDrawsItsHighPassAndBands()
        {
            using (var form = new Form())
            {
                var icon = new MyEqIcon { Size = new Size(300, 150) };
                icon.InitiPeq(2);
                icon.PeqBtnColorList = new List<Color> { Color.Red, Color.Red };
                icon.InlitDrawParameters();
                form.Controls.Add(icon);
                icon.SetEq(0, 0, 1000, 6, 1f, 0);
                // A high pass at 100 Hz is -3 dB at its corner and leaves 20 kHz nearly flat,
                // which a low pass would not.
                icon.SetHlp("H", 100, 1, 0);
                icon.DrawToBitmap(new Bitmap(icon.Width, icon.Height), new Rectangle(Point.Empty, icon.Size));
                var y = Field<float[]>(icon, "_yOutList");
                Func<double, float> at = f => y[(int)Math.Round(Math.Log(f / 20.0) / Math.Log(1000.0) * (y.Length - 1))];
                Assert.Equal(6f, at(1000), 0);
                Assert.Equal(-3f, at(100), 0);                      // high pass, not a low pass
                Assert.True(at(20000) > -1f);
            }
        }
    }
}
