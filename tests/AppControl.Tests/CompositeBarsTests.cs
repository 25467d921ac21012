/*
 * Each test builds one composite bar, sets a value through the bar, its slider (TkBar) or its
 * up/down box, and checks that the other two parts follow. Mouse and key input is raised by
 * calling the protected handlers by name, through EqEditorsTests.Mouse or reflection. Private
 * parts (the value bar's slider, its label, the high/low panel, the box's text field) are read by
 * reflection. Event handlers count ValueChanged and UpDowClick so that the number of notifications
 * can be checked.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace AppControl.Tests
{
    /// <summary>The slider and the up/down box of the composite bars stay in step through the bars' own wiring.</summary>
    public class CompositeBarsTests
    {
        [Fact]
        public void NiceTextBarSliderFollowsTheBoxButtons()
        {
            using (var bar = new MyNiceTextBar { MinValue = -20, MaxValue = 20 })
            {
                int clicks = 0;
                bar.UpDowClick += (s, e) => clicks++;
                // With the range set to -20..20 first, 5 is inside it and reaches both the slider
                // and the box.
                bar.Value = 5;
                Assert.Equal((5f, 5f), (bar.TkBar.Value, bar.UpDownText.Value));
                // 50 lies outside MinValue..MaxValue, and the next assertion shows the slider
                // keeps 5 rather than taking or clamping to it.
                bar.Value = 50;
                Assert.Equal(5f, bar.TkBar.Value);

                bar.UpDownText.Increment = 2;
                // One step down at Increment 2 takes the box from 5 to 3. The slider must pick
                // that up, and UpDowClick must be raised exactly once for the button press.
                bar.UpDownText.Step(-1);
                Assert.Equal((3f, 3f), (bar.UpDownText.Value, bar.TkBar.Value));
                Assert.Equal(1, clicks);
            }
        }

        [Fact]
        public void HorizontalTextBarTakesTheWheelOnItsSlider()
        {
            using (var bar = new MyHorizontalTextBar { MaxValue = 100, MinValue = 0 })
            {
                bar.Value = 40;
                bar.TkBar.SmallChange = 5;
                // One wheel notch (delta 120) with SmallChange 5 moves the slider from 40 to 45,
                // and the bar's Value and the box must follow it.
                EqEditorsTests.Mouse(bar.TkBar, "OnMouseWheel", PointF.Empty, 120);
                Assert.Equal((45f, 45f, 45f), (bar.Value, bar.TkBar.Value, bar.UpDownText.Value));

                // This runs the other way: the box is set directly and the bar and slider take the
                // value from it.
                bar.UpDownText.Value = 70;
                Assert.Equal((70f, 70f), (bar.Value, bar.TkBar.Value));
            }
        }

        [Fact]
        public void TextBarSliderDragMovesValueAndBox()
        {
            using (var bar = new MyTextBar { Size = new System.Drawing.Size(900, 80), MinValue = -60, MaxValue = 12 })
            {
                int changed = 0;
                bar.ValueChanged += (s, e) => changed++;
                var tBar = bar.TkBar;
                // This gives the slider's pixel for -20 on the -60..12 range. The pixel is the
                // coordinate along the slider's orientation, and the cross coordinate is fixed at
                // 3.
                int p = tBar.ValueToPosition(-20);
                int x = tBar.Orientation == Orientation.Vertical ? 3 : p, y = tBar.Orientation == Orientation.Vertical ? p : 3;
                // A press then release at the same point acts as a click on the track, with no
                // drag between.
                foreach (var handler in new[] { "OnMouseDown", "OnMouseUp" })
                    EqEditorsTests.Mouse(tBar, handler, new PointF(x, y), 0, MouseButtons.Left);
                // The ±1 window allows for rounding the pixel back to a value.
                Assert.InRange(bar.Value, -21f, -19f);
                Assert.Equal(bar.Value, bar.UpDownText.Value);
                Assert.True(changed >= 1);
            }
        }

        [Fact]
        public void ValueBarShowsTheValueItsSliderIsDraggedTo()
        {
            using (var bar = new MyValueBar { Size = new System.Drawing.Size(300, 50) })
            {
                int changed = 0;
                bar.ValueChanged += (s, e) => changed++;
                // The value bar does not expose its slider, so the private tBar field is read by
                // reflection.
                var tBar = (MyNewTrackBar)typeof(MyValueBar).GetField("tBar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bar);
                int x = tBar.ValueToPosition(1500);
                foreach (var handler in new[] { "OnMouseDown", "OnMouseUp" })
                    EqEditorsTests.Mouse(tBar, handler, new PointF(x, 5), 0, MouseButtons.Left);
                Assert.InRange(bar.Value, 1480f, 1520f);         // 0..2000 over the slider's length
                var value = (Control)typeof(MyValueBar).GetField("lbl_Value", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bar);
                // The label is expected to show Value formatted with the current culture's
                // ToString.
                Assert.Equal(bar.Value.ToString(), value.Text);
                Assert.True(changed >= 1);
            }
        }

        [Fact]
        public void HighLowBarKeepsItsPartsShownAndTakesTheMouseAtItsDefaultRange()
        {
            // The bar is hosted on a shown form because a child control's Visible reads false
            // while its parent is hidden.
            using (var form = new Form { Size = new Size(400, 300) })
            {
                var bar = new MyHighLowTextBar { Bounds = new Rectangle(0, 0, 230, 175), SlopeItems = new[] { "6", "12", "18", "24", "36", "48", "FC" } };
                form.Controls.Add(bar);
                form.Show();
                var panel = (Control)typeof(MyHighLowTextBar).GetField("pnl_Control", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bar);
                // Bypass is switched on and then off, and afterwards the panel and slider must
                // both be visible again.
                bar.BypassValue = 1;
                bar.BypassValue = 0;
                Assert.True(panel.Visible && bar.TkBar.Visible);

                bar.SlopeId = 6;                      // FC hides the frequency parts, another slope shows them again
                Assert.False(bar.UpDownText.Visible);
                bar.SlopeId = 1;
                Assert.True(bar.UpDownText.Visible && bar.TkBar.Visible);

                EqEditorsTests.Mouse(bar.TkBar, "OnMouseMove", new PointF(5, 5));   // MaxValue is still 0
                Assert.Equal(0f, bar.MaxValue);
                form.Close();
            }
        }

        [Fact]
        public void NiceTextBarLetsItsBoxTakeKeysOtherThanTheArrows()
        {
            using (var bar = new MyNiceTextBar { MinValue = -20, MaxValue = 20, SmallChange = 1 })
            {
                bar.Value = 5;
                Func<Keys, bool> key = k =>
                {
                    // 0x100 is WM_KEYDOWN. ProcessCmdKey returns true only for keys the bar
                    // handles itself.
                    var msg = Message.Create(IntPtr.Zero, 0x100, (IntPtr)k, IntPtr.Zero);
                    return (bool)typeof(MyNiceTextBar).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bar, new object[] { msg, k });
                };
                // Digits and Enter return false, so they go on to the box. Up is taken by the bar
                // and moves the slider by SmallChange 1, from 5 to 6.
                Assert.False(key(Keys.D7));
                Assert.False(key(Keys.Enter));
                Assert.True(key(Keys.Up));
                Assert.Equal(6f, bar.TkBar.Value);
            }
        }

        [Fact]
        public void HorizontalTextBarTakesATypedValueOnEnter()
        {
            using (var bar = new MyHorizontalTextBar { MaxValue = 100, MinValue = 0 })
            {
                int changed = 0;
                bar.ValueChanged += (s, e) => changed++;
                // The typed text lives in the box's private TextBox.
                var txt = (TextBox)typeof(MyUpDownText).GetField("txt", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bar.UpDownText);
                txt.Text = "250";
                // Calling OnKeyPress with '\r' stands in for pressing Enter, which commits the
                // text.
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(txt, new object[] { new KeyPressEventArgs('\r') });
                // The typed 250 is clamped to MaxValue 100, and ValueChanged fires only once for
                // it.
                Assert.Equal((100f, 100f, 1), (bar.Value, bar.TkBar.Value, changed));
            }
        }
    }
}
