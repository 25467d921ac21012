using System;
using System.Windows.Forms;
using Xunit;

namespace AppControl.Tests
{
    /// <summary>Value ranges and steps of the up/down box, the sliders and the knob.</summary>
    public class BarsAndBoxesTests
    {
        /// <summary>
        /// The subclasses only expose the controls' protected mouse handlers to the tests. Press
        /// sends a down and an up at one point, which is a click with no travel.
        /// </summary>
        private class Track : MyNewTrackBar
        {
            public void Press(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        }

        private class Bar : MyTrackBar
        {
            public void Wheel(int delta) { OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta)); }
        }

        private class Knob : MyKnobButton
        {
            /// <summary>
            /// One press, one move and one release. x stays at 5, so only the vertical distance
            /// counts.
            /// </summary>
            public void Drag(int fromY, int toY)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, fromY, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 5, toY, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 5, toY, 0));
            }
            public void Wheel(int delta) { OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta)); }
        }

        [Fact]
        public void UpDownTextClampsStepsAndShowsItsText()
        {
            using (var box = new MyUpDownText { MinValue = -10, MaxValue = 10, Increment = 2.5f, Places = 1, Unit = "dB" })
            {
                int changed = 0, clicks = 0;
                box.ValueChanged += (s, e) => changed++;
                box.Click += (s, e) => clicks++;
                // 50 clamps to MaxValue 10, then -50 clamps to MinValue -10. Each counts as a
                // change.
                box.Value = 50;
                Assert.Equal(10f, box.Value);
                box.Value = -50;
                Assert.Equal(-10f, box.Value);
                // One step adds one Increment: -10 + 2.5 = -7.5. It raises Click as well as
                // ValueChanged, so the counts are three changes and one click.
                box.Step(1);
                Assert.Equal(-7.5f, box.Value);
                // The text is the value with Places decimals followed by Unit, with no space.
                Assert.Equal("-7.5dB", box.Text);
                Assert.Equal((3, 1), (changed, clicks));
                // Setting the value it already holds raises no ValueChanged.
                box.Value = -7.5f;
                Assert.Equal(3, changed);

                // Raising the minimum above the value pulls the value up with it.
                box.MinValue = 0;
                Assert.Equal(0f, box.Value);
                // The value sits at the minimum (0), so MinValueText is shown in place of the
                // number.
                box.MinValueText = "自动";
                Assert.Equal("自动", box.Text);

                box.ReadOnly = true;
                // ReadOnly turns Step into a no-op.
                box.Step(1);
                Assert.Equal(0f, box.Value);

                // The designer's values arrive between BeginInit and EndInit without events.
                box.BeginInit();
                box.Value = 4;
                box.EndInit();
                // The 4 includes the earlier pull-up to the new minimum. The value set inside
                // BeginInit/EndInit adds nothing.
                Assert.Equal((4f, 4), (box.Value, changed));
            }
        }

        [Fact]
        public void NewTrackBarMapsValueToPositionBothWays()
        {
            using (var bar = new Track { Width = 110, Height = 20, Minimum = -20, Maximum = 20 })
            {
                // The thumb travels from x 5 to x 105 (100 px for 40 units).
                Assert.Equal(5, bar.ValueToPosition(-20));
                Assert.Equal(55, bar.ValueToPosition(0));
                Assert.Equal(105, bar.ValueToPosition(20));
                // (80 - 5) / 100 · 40 - 20 = 10.
                Assert.Equal(10f, bar.PositionToValue(80), 3);
                // A position past the track clamps to Maximum.
                Assert.Equal(20f, bar.PositionToValue(500));

                int scrolls = 0;
                bar.Scroll += (s, e) => scrolls++;
                // The Value setter clamps to 20 and raises no Scroll; only mouse input does.
                bar.Value = 99;
                Assert.Equal(20f, bar.Value);
                Assert.Equal(0, scrolls);
                // x 30: (30 - 5) / 100 · 40 - 20 = -10, and one Scroll.
                bar.Press(30, 10);
                Assert.Equal(-10f, bar.Value, 3);
                Assert.Equal(1, scrolls);

                bar.Locked = true;
                // While Locked, a press at the far end leaves the value alone.
                bar.Press(105, 10);
                Assert.Equal(-10f, bar.Value, 3);

                // Vertical: the maximum is at the top.
                bar.Locked = false;
                bar.Orientation = Orientation.Vertical;
                // The track length comes from the height once the bar is vertical.
                bar.Height = 110;
                Assert.Equal(5, bar.ValueToPosition(20));
                Assert.Equal(105, bar.ValueToPosition(-20));
            }
        }

        [Fact]
        public void TrackBarWheelStepsWithinRangeUnlessDisabled()
        {
            using (var bar = new Bar { Width = 110, MinValue = 0, MaxValue = 10, SmallChange = 4 })
            {
                int scrolls = 0, wheels = 0;
                bar.Scroll += (s, e) => scrolls++;
                bar.BarMouseWheel += (s, e) => wheels++;
                // Each notch adds SmallChange 4: 0 → 4 → 8 → 12, which clamps to 10.
                bar.Wheel(120);
                bar.Wheel(120);
                bar.Wheel(120);
                Assert.Equal(10f, bar.Value);
                bar.Wheel(-120);
                Assert.Equal(6f, bar.Value);
                // The clamped third notch still raises both events, so there are four of each.
                Assert.Equal((4, 4), (scrolls, wheels));
                // Maximum follows MaxValue.
                Assert.Equal(10, bar.Maximum);

                bar.TrackerEnable = TextBoxMode.Enter;
                // In Enter mode the wheel no longer moves the value but still raises
                // BarMouseWheel.
                bar.Wheel(-120);
                Assert.Equal(6f, bar.Value);
                Assert.Equal(5, wheels);
            }
        }

        [Fact]
        public void KnobDragsByAHundredthOfTheRangePerPixelAndWheelsByTick()
        {
            using (var knob = new Knob { Minimum = 0, Maximum = 200, TickFrequency = 5 })
            {
                int changed = 0;
                knob.ValueChanged += (s, e) => changed++;
                // A range of 200 gives 2 units per pixel, so 10 px up gives +20.
                knob.Drag(50, 40);
                Assert.Equal(20f, knob.Value);
                // The sweep is 270 degrees from -135: -135 + 270 · 20/200 = -108.
                Assert.Equal(-135f + 270f * 20 / 200, knob.Angle, 3);
                // One notch down steps by TickFrequency: 20 - 5 = 15.
                knob.Wheel(-120);
                Assert.Equal(15f, knob.Value);
                // 50 px down would be -100; the value clamps at 0. One ValueChanged per gesture
                // gives 3.
                knob.Drag(50, 100);
                Assert.Equal(0f, knob.Value);
                Assert.Equal(3, changed);
            }
        }
    }
}
