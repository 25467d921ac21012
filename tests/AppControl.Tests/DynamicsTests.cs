/*
 * Drives three dynamics editors with simulated input and checks each value against one worked out
 * by hand. The compressor curve is reached through a subclass that exposes its protected mouse
 * handlers. The threshold slider and the noise knob are private, so they are pulled out by
 * reflection and driven through EqEditorsTests.Mouse. Handlers are called directly rather than
 * through window messages, so every effect can be asserted right after the call. Expected values
 * come from the axis scale (200 px for 0..100) and from the compression formula, output =
 * threshold + (input - threshold) / ratio.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace AppControl.Tests
{
    /// <summary>The compressor curve: its handles show and edit threshold and ratio, the curve follows the values.</summary>
    public class DynamicsTests
    {
        /// <summary>
        /// Subclassed only so the test can call the protected OnMouseDown/Move/Up handlers.
        /// </summary>
        private class Comp : MyCompRatio
        {
            /// <summary>
            /// Replays press, a move at the press point, a move to the target, and release. Both
            /// moves count: the last assertion of the handle test expects one moved event per move,
            /// so two per drag.
            /// </summary>
            public void Drag(Point from, Point to)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, from.X, from.Y, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
            }
        }

        [Fact]
        public void DrcSliderSetsTheThresholdAndTheBoxesCarryTheTimes()
        {
            using (var form = new Form())
            {
                // Threshold 100 in a 0..280 range; the attack and release maxima of 6 set the
                // clamp that is checked further down.
                var drc = new MyDrcControl { ThrdMaxValue = 280, ThrdMinValue = 0, ThrdValue = 100, AttackMaxValue = 6, ReleaseMaxValue = 6 };
                form.Controls.Add(drc);
                drc.Initi();
                var bar = (MyNewTrackBar)typeof(MyDrcControl).GetField("tBar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(drc);
                // The slider runs inverted against the threshold: 280 - 100 = 180.
                Assert.Equal(180f, bar.Value);                  // the slider stands at max - threshold
                int changed = 0;
                drc.ValueChanged += (s, e) => changed++;

                // Pressing at the slider position of value 80 sets the threshold to 280 - 80 = 200
                // and raises ValueChanged exactly once.
                int y = bar.ValueToPosition(80);
                EqEditorsTests.Mouse(bar, "OnMouseDown", new PointF(5, y), 0, MouseButtons.Left);
                EqEditorsTests.Mouse(bar, "OnMouseUp", new PointF(5, y), 0, MouseButtons.Left);
                Assert.InRange(drc.ThrdValue, 199f, 201f);      // 280 - 80
                Assert.Equal(1, changed);

                // 9 lies above AttackMaxValue 6, so the read-back is 6; release 4 is in range and
                // is kept.
                drc.AttackValue = 9;                            // clamped to its range
                drc.ReleaseValue = 4;
                Assert.Equal((6u, 4u), (drc.AttackValue, drc.ReleaseValue));

                // Text names each box, also now that the threshold's label shows a reading: it reads back as written
                drc.Text = "Thrd=150,Ratio=2,Hold=1,Attack=3,Release=4,Knee=5";
                Assert.Equal("Thrd=150,Ratio=2,Hold=1,Attack=3,Release=4,Knee=5", drc.Text);
            }
        }

        [Fact]
        public void NoiseGainBoxIsClampedAndTurnsTheKnob()
        {
            // Gain range 0..20 for the clamping checks below.
            using (var noise = new MyNoiseControl { GainMinValue = 0, GainMaxValue = 20 })
            {
                var knob = (MyKnobButton)typeof(MyNoiseControl).GetField("kobBtn", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(noise);
                int changed = 0;
                noise.ValueChanged += (s, e) => changed++;
                // 12 is in range: the box and the knob both read 12, and one ValueChanged is
                // raised.
                noise.GainValue = 12;
                Assert.Equal((12f, 12f, 1), (noise.GainValue, knob.Value, changed));
                // 30 clamps to the maximum of 20; this set also raises ValueChanged, which is why
                // the count reaches 3 after the wheel turn.
                noise.GainValue = 30;
                Assert.Equal((20f, 20f), (noise.GainValue, knob.Value));

                // a turn of the knob reaches the box: a ValueChanged handler reads the new gain
                float seen = -1;
                noise.ValueChanged += (s, e) => seen = noise.GainValue;
                // With a tick of 2, one wheel notch down (-120) turns the knob from 20 to 18. The
                // box follows, and the third ValueChanged handler sees 18.
                noise.GainTickFrequency = 2;
                EqEditorsTests.Mouse(knob, "OnMouseWheel", PointF.Empty, -120);
                Assert.Equal((18f, 18f, 18f, 3), (knob.Value, noise.GainValue, seen, changed));
            }
        }

        /// <summary>
        /// Integer division: the centre is rounded down to a whole pixel.
        /// </summary>
        private static Point Centre(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

        [Fact]
        public void CompRatioCurveAndHandlesFollowThresholdRatioAndKnee()
        {
            // A knee of 0 gives a hard knee. Per the drag comment, the curve table is 200 px wide
            // for the 0..100 range.
            var c = new Comp { Size = new Size(206, 208), Bypass = false, Knee = 0 };
            // Threshold 60, ratio 4. Inputs below 60 pass 1:1, and 100 maps to 60 + 40 / 4 = 70.
            c.drawCurve(null, 60, 4);
            Assert.Equal(50f, c.Output(50));                    // below threshold: 1:1
            Assert.Equal(70f, c.Output(100));                   // 60 + 40 / 4
            c.Knee = 20;
            // Knee 20 at input 60 gives a half-knee of 10: 60 + (1/4 - 1)·10² / (2·20) = 60 -
            // 1.875.
            Assert.Equal(60f - 1.875f, c.Output(60), 3);        // soft knee: 60 + (1/4 - 1)·10²/40
            c.Bypass = true;
            Assert.Equal(100f, c.Output(100));

            // The purple handle moves the threshold along the input axis, the red one sets the ratio.
            c.Bypass = false;
            c.Knee = 0;
            // Redraws at threshold 60 and ratio 4 so that the handle rectangles sit where the
            // drags below expect them.
            c.drawCurve(null, 60, 4);
            int thdMoved = 0, rateMoved = 0;
            c.ButtonThdMoved += (s, e) => thdMoved++;
            c.ButtonRateMoved += (s, e) => rateMoved++;
            // BtnList is private; its keys are "Threshold" and "Rato", spelled as they are stored.
            var d = (System.Collections.Generic.Dictionary<string, CpRItem>)typeof(MyCompRatio)
                .GetField("BtnList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(c);
            var thd = Centre(d["Threshold"].BtnRect);
            // At 2 px per unit, moving 40 px left lowers the threshold from 60 to 40.
            c.Drag(thd, new Point(thd.X - 40, thd.Y));        // pWidth 200 for 0..100: 40 px = 20
            Assert.Equal(40f, c.Threshold, 0);
            Assert.Equal(55f, c.Output(100));                   // 40 + 60 / 4
            var rate = Centre(d["Rato"].BtnRect);
            // Screen y of output 70: TableTop, plus a 2 px offset, plus 200·(100 - 70)/100 = 60 px
            // down.
            int yOut70 = (int)(c.TableTop + 2 + 200 * (100 - 70) / 100f);
            c.Drag(rate, new Point(rate.X, yOut70));            // output 70 at full input: (100-40)/(70-40) = 2:1
            Assert.Equal(2f, c.Ratio, 1);
            Assert.Equal((2, 2), (thdMoved, rateMoved));   // two moves per drag
            Assert.Equal(2.0, d["Rato"].Value, 1);
        }
    }
}
