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
        private class Eq : MyEqualizer
        {
            public void Down(PointF p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, (int)p.X, (int)p.Y, 0)); }
            public void Drag(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
            public void Up(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        }

        private static T Field<T>(object o, string name) =>
            (T)o.GetType().BaseType.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(o)
            ?? (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>Magnitude (dB) of MyEqualizer's curve at fc: one point per table pixel, 20 Hz..20 kHz log.</summary>
        private static float CurveAt(MyEqualizer eq, float fc)
        {
            var y = Field<float[]>(eq, "_yOutList");
            return y[(int)Math.Round(Math.Log(fc / 20.0) / Math.Log(1000.0) * eq._pixl)];
        }

        private static Eq NewEq(Form form)
        {
            var eq = new Eq { Dock = DockStyle.None, Bounds = new Rectangle(0, 0, 560, 300), CurChannel = "A", MinTickGain = -20, MaxTickGain = 20, SteptGain = 2,
                VisibleList = new Dictionary<string, bool> { { "A", true } } };
            eq.AllByPass = false;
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
                var eq = NewEq(form);
                eq.SetEq(1, 0, 1000, 0, 2f, 0);
                Assert.Equal(0f, CurveAt(eq, 1000), 1);
                var moved = new List<object>();
                eq.PeqMoved += (s, e) => moved.Add(s);

                var item = eq.EqItems[1];
                eq.Down(new PointF(item.Rect.X + item.Rect.Width / 2, item.Rect.Y + item.Rect.Height / 2));
                // 100 Hz sits a third of the way across (20 Hz..20 kHz), +10 dB a quarter of the way down (±20 dB).
                int x = (int)(eq.TableLeft + eq.TableWidth / 3), y = (int)(eq.TableTop + eq.TableHeight / 4);
                eq.Drag(x, y);
                eq.Up(x, y);

                var peq = eq.PeqList["A"][1];
                Assert.InRange(peq.Fc, 195u, 205u);
                Assert.InRange(peq.Gain, 990f, 1010f);          // 0.01 dB
                Assert.Same(item, moved.Single());
                Assert.Equal(10f, CurveAt(eq, peq.Fc), 0);
                Assert.Equal(0f, CurveAt(eq, 1000), 0);
                // The point is drawn where it was dropped.
                eq.DrawCurve(Graphics.FromImage(new Bitmap(560, 300)));
                Assert.InRange(eq.EqItems[1].Rect.X + eq.EqItems[1].Rect.Width / 2, x - 2, x + 2);
            }
        }

        [Fact]
        public void MyEqualizerMenuQBypassAndTypeReachTheCurve()
        {
            using (var form = new Form())
            {
                var eq = NewEq(form);
                eq.SetEq(2, 0, 1000, 600, 1f, 0);
                Assert.Equal(6f, CurveAt(eq, 1000), 1);
                float halfOctave = CurveAt(eq, 1414);
                var menu = (MyContextMenuStrip)eq.ContextMenuStrip;
                menu.SelectedItem = eq.EqItems[2];

                menu.item7_q.PerformClick();                        // Q up: narrower bell
                Assert.Equal(1.1f, eq.PeqList["A"][2].Q, 3);
                Assert.True(CurveAt(eq, 1414) < halfOctave - 0.1f);

                menu.item9.PerformClick();                          // bypass
                Assert.Equal(1, eq.PeqList["A"][2].Bypass);
                Assert.Equal(0f, CurveAt(eq, 1000), 2);
                menu.item10.PerformClick();                         // enable
                Assert.Equal(6f, CurveAt(eq, 1000), 1);

                menu.item3.PerformClick();                          // type: shelf
                Assert.Equal(1, eq.PeqList["A"][2].Type);
                Assert.Equal(6f, CurveAt(eq, 25), 0);               // a low shelf lifts the bass
                Assert.Equal(0f, CurveAt(eq, 15000), 0);
            }
        }

        [Fact]
        public void MyEqualizerHighPassActsUnlessBypassed()
        {
            using (var form = new Form())
            {
                var eq = NewEq(form);
                eq.SetHlp("A", "Hp", 1000, 1, 0);                   // 12 dB/oct Butterworth
                Assert.Equal(-3f, CurveAt(eq, 1000), 0);
                Assert.Equal(-24f, CurveAt(eq, 250), 0);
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
                gain.Value = gain.MinValue + 1;
                Assert.Equal(MyEqControl.ValueType.Gain, c.ChangeValue);

                var bypass = (MyBaseButton)typeof(MyEqControl).GetField("btn_Bypass", flags).GetValue(c);
                byte before = c.ByPassValue;
                typeof(Control).GetMethod("OnClick", flags).Invoke(bypass, new object[] { EventArgs.Empty });
                Assert.Equal(1 - before, c.ByPassValue);
                Assert.Equal(MyEqControl.ValueType.ByPass, c.ChangeValue);
                typeof(Control).GetMethod("OnClick", flags).Invoke(bypass, new object[] { EventArgs.Empty });
                Assert.Equal(before, c.ByPassValue);
                Assert.Equal(new[] { "gain", "value", "bypass", "value", "bypass", "value" }, events);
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
