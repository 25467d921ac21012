/*
 * Builds equalizer item collections over channel dictionaries of Peq and Hlp arrays passed by ref.
 * Edits made through items are expected in those arrays, and array edits reach the items through
 * RefreshFilter. Also covers hit-testing and selection, and dragging with its cancel and its end
 * on the owner's left mouse-up.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace AppControl.Tests
{
    /// <summary>The equalizer item model: items bound to Peq/Hlp data, hit-testing, selection and dragging.</summary>
    public class ItemTests
    {
        private static EqItemCollection EqItems(out Dictionary<string, MyEqualizer.Peq[]> peq)
        {
            // Channel "A" holds two peaking bands, and the reads below show Gain stored in
            // hundredths of a dB: 150 becomes 1.5 and -300 becomes -3.
            peq = new Dictionary<string, MyEqualizer.Peq[]>
            {
                { "A", new[] { new MyEqualizer.Peq { Fc = 100, Gain = 150, Q = 1, Type = 0 }, new MyEqualizer.Peq { Fc = 1000, Gain = -300, Q = 0.15f, Type = 0 } } }
            };
            return new EqItemCollection(ref peq);
        }

        [Fact]
        public void EqItemsReadAndWriteTheirPeq()
        {
            var items = EqItems(out var peq);
            Assert.Equal("A", items.CurChannel);
            Assert.Equal(2, items.Count);
            Assert.Equal((100f, 1.5f, 1), (items[0].Fc, items[0].Gain, items[1].index));

            // GainUp raises the stored gain from 150 to 200, a 0.5 dB step.
            items[0].GainUp();
            Assert.Equal(200f, peq["A"][0].Gain);
            // The second band starts at Q 0.15, and two steps down must stop at EqItem.MinQ rather
            // than going below it.
            items[1].QDw();
            items[1].QDw();
            Assert.Equal(EqItem.MinQ, peq["A"][1].Q);

            // The menu item's text is turned back into type 2, the second-order high pass.
            items[1].GetTypeFromString(new ToolStripMenuItem(IItem.GetTypeString(2)));
            Assert.Equal((byte)BiquadCoeffCalc.eEqType.EQ_TYPE_2ORDER_HP, peq["A"][1].Type);
            // Once the mode is ByPass, the band's Bypass byte must read 1 after the next gain
            // step.
            items[1].Mode = EqNodeMode.ByPass;
            items[1].GainDowm();
            Assert.Equal(1, peq["A"][1].Bypass);

            // Data set on the Peq reaches the item through RefreshFilter.
            peq["A"][0].Fc = 5000;
            items[0].RefreshFilter(null, null);
            Assert.Equal(5000f, items[0].Fc);
        }

        [Fact]
        public void MovingAnEqItemSetsFrequencyAndGainFromThePosition()
        {
            var items = EqItems(out var peq);
            // The gain axis is the host's tick range: a quarter down a ±12 dB axis is +6 dB.
            var area = new RectangleF(0, 0, 300, 400);
            // The area is 300 wide and 400 tall. y 100 is a quarter down, so the gain is 12 -
            // 0.25·24 = +6 dB, stored as 600. x 150 is half the width, about 632 Hz, the geometric
            // mean of 20 Hz and 20 kHz, stored as 632.
            items[0].Move(150, 100, area, -12, 12);
            Assert.Equal(632.5f, items[0].Fc, 0);
            Assert.Equal(6f, items[0].Gain, 3);
            Assert.Equal((632u, 600f), (peq["A"][0].Fc, peq["A"][0].Gain));

            // Positions beyond the area are held at its edges: 20 kHz and -12 dB.
            items[0].Move(900, 900, area, -12, 12);
            // (900, 900) lies past both edges and is held to 20000 Hz and -12 dB, stored as -1200.
            Assert.Equal((20000u, -1200f), (peq["A"][0].Fc, peq["A"][0].Gain));
        }

        [Fact]
        public void HitTestFindsTheTopVisibleItem()
        {
            var items = EqItems(out _);
            items[0].Rect = new RectangleF(10, 10, 20, 20);
            items[1].Rect = new RectangleF(20, 20, 20, 20);
            // (25, 25) lies in both rects, and the later item wins the hit and becomes
            // SelectedItem.
            Assert.Same(items[1], items.GetObjectAtPoint(new Point(25, 25)));
            Assert.Same(items[1], items.SelectedItem);
            Assert.Same(items[0], items.GetObjectAtPoint(new Point(12, 12)));
            Assert.Equal(new[] { items[0] }, items.SelectedObjects);
            // A miss returns null and also empties the selection.
            Assert.Null(items.GetObjectAtPoint(new Point(60, 60)));
            Assert.Empty(items.SelectedObjects);
            // A hidden state or Visible false takes an item out of hit-testing.
            items[1].State = ItemState.Hidden;
            Assert.Same(items[0], items.GetObjectAtPoint(new Point(25, 25)));
            items[0].Visible = false;
            Assert.Null(items.GetObjectAtPoint(new Point(25, 25)));

            // Without a Rect the item is hit over Location and Size.
            var hlp = new HlpItemCollection((Control)null) { new HlpItem { Location = new Point(100, 0), Size = new Size(30, 16) } };
            // Location 100 with width 30 puts the right edge at 130: 129 hits and 131 misses.
            Assert.Same(hlp[0], hlp.GetObjectAtPoint(new Point(129, 15)));
            Assert.Null(hlp.GetObjectAtPoint(new Point(131, 15)));
        }

        [Fact]
        public void DragMovesTheFocusedItemAndCancelRestoresIt()
        {
            var items = EqItems(out _);
            items[1].Rect = new RectangleF(20, 20, 20, 20);
            items[1].Selected = true;
            Assert.Same(items[1], items.SelectedItem);
            Assert.Equal(new[] { items[1] }, items.SelectedObjects);

            // After both calls the item is Focused, and its Rect and Location sit at the first
            // point.
            items.MoveItem(items.SelectedObjects[0], new Point(100, 50), true);
            items.MoveItem(items[1], new Point(110, 60), true);
            Assert.Same(items[1], items.Focused);
            Assert.Equal(new RectangleF(100, 50, 20, 20), items[1].Rect);
            Assert.Equal(new Point(100, 50), items[1].Location);

            // CancelMove drops focus and puts the Rect back where it was before the drag.
            items.CancelMove();
            Assert.Null(items.Focused);
            Assert.Equal(new RectangleF(20, 20, 20, 20), items[1].Rect);
        }

        private class Owner : Control
        {
            /// <summary>
            /// This exposes the protected OnMouseUp so the test can release a button without a
            /// window.
            /// </summary>
            public void Up(MouseButtons b) { OnMouseUp(new MouseEventArgs(b, 1, 0, 0, 0)); }
        }

        [Fact]
        public void ReleasingTheLeftButtonOnTheOwnerEndsTheDrag()
        {
            using (var owner = new Owner())
            {
                var items = new HlpItemCollection(owner) { new HlpItem { Rect = new RectangleF(0, 0, 10, 10) } };
                // With false as the last argument, the 10×10 rect ends centred on (50, 50), which
                // puts its corner at (45, 45).
                items.MoveItem(items[0], new Point(50, 50), false);
                // A right-button release leaves the drag going, and only the left button ends it.
                owner.Up(MouseButtons.Right);
                Assert.Same(items[0], items.Focused);
                owner.Up(MouseButtons.Left);
                Assert.Null(items.Focused);
                Assert.Equal(new RectangleF(45, 45, 10, 10), items[0].Rect);
            }
        }

        [Fact]
        public void HlpItemsWriteFrequencySlopeAndEnableBack()
        {
            var hlp = new Dictionary<string, MyEqualizer.Hlp[]>
            {
                { "B", new[] { new MyEqualizer.Hlp { Fc = 20, Type = 0, Slope = 1 }, new MyEqualizer.Hlp { Fc = 20000, Type = 1, Enable = 1 } } }
            };
            var items = new HlpItemCollection(ref hlp);
            // Type 0 reads as "Hp" and type 1 as "Lp". An Enable byte of 1 reads as true.
            Assert.Equal(("Hp", false), (items[0].HLType, items[0].IsLowPass));
            Assert.Equal(("Lp", true, true), (items[1].HLType, items[1].IsLowPass, items[1].Enable));

            items[1].Fc = 8000;
            items[1].Slope = 3;
            items[1].Enable = false;
            // The Fc, Slope and Enable set on the item are checked in the array after
            // RefreshFilter.
            items[1].RefreshFilter(null, null);
            Assert.Equal((8000, 3, 0), ((int)hlp["B"][1].Fc, (int)hlp["B"][1].Slope, (int)hlp["B"][1].Enable));

            // Moving to the area's left edge gives the 20 Hz bottom of the axis.
            items[0].Move(0, 0, new RectangleF(0, 0, 300, 100));
            Assert.Equal(20, hlp["B"][0].Fc);
        }
    }
}
