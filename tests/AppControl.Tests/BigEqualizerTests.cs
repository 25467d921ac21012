using System;
using System.Drawing;
using AppHelper;
using Xunit;

namespace AppControl.Tests
{
    /// <summary>The FIR designer's equalizer (MyBigEqualizer): a point dragged, and bands kept for undo and the EQ file.</summary>
    public class BigEqualizerTests
    {
        [Fact]
        public void DraggedPointTakesFrequencyAndGainAndReportsItsChannel()
        {
            var eq = new MyBigEqualizer(600, 320);
            MyBigEqualizer.Item itm = eq.AddItem("OUT1");
            object moved = null;
            MyEqItem changed = null;
            eq.PeqMoved += (s, e) => moved = s;
            eq.EqItemChanged += i => changed = i;
            using (var bmp = new Bitmap(600, 320))
            using (var g = Graphics.FromImage(bmp))
                eq.Draw(g);
            // The count is taken after the first Draw, so only the press and release can raise it.
            int count = eq.UpdateCount;

            // EqPForAll puts every band at 1 kHz, 0 dB: x = log(1000/20)/log(1000) of the width, y = the middle.
            float x = (float)(Math.Log(50) / Math.Log(1000) * 600), y = 20 + 150;
            // The press lands on the bands stacked at 1 kHz. The release moves the held point
            // without any move event in between.
            eq.SetMouseDown(new Point2D(x, y));
            eq.SetMouseUp(new Point2D(600 * 2 / 3.0, 20 + 75));   // 20 Hz * 1000^(2/3) = 2 kHz, +12 dB

            // All bands share one spot, so the band that was taken is the last in the list.
            EqPoint p = itm.Hlpf.Peq.Points[itm.Hlpf.Peq.Points.Count - 1];
            Assert.InRange(p.ParamFreq, 1990, 2010);
            Assert.InRange(p.EqDB, 11.9f, 12.1f);
            Assert.Same(itm, moved);
            Assert.Same(itm, changed);
            Assert.True(eq.UpdateCount > count);

            // The move changes nothing, because the release let go of the point.
            eq.SetMouseMove(new Point2D(10, 10));   // no point held after the mouse is up
            Assert.InRange(p.ParamFreq, 1990, 2010);
        }

        [Fact]
        public void BandsSavedAndSetBackAreUnchanged()
        {
            var itm = new MyEqItem();
            itm.Hlpf.Peq.Points.Add(new EqPoint(250, -4.5, 2.5) { CurveType = 1 });
            itm.Hlpf.Peq.Points.Add(new EqPoint(8000, 3, 0.7) { Bypass = true });
            // For the pass filters, CurveType is the filter's index in HlpfTypeToParamDic plus
            // one. The asserts below expect 3 and 2 back, with Angle carried through.
            itm.Hlpf.Hp = new EqPoint(80, 0, 0.707) { CurveType = DevCtn.HlpfTypeToParamDic["Linkwitz-Riley"] + 1, Angle = 36 };
            itm.Hlpf.Lp = new EqPoint(16000, 0, 0.707) { CurveType = DevCtn.HlpfTypeToParamDic["Bessel"] + 1, Angle = 12 };

            var back = new MyEqItem();
            // This is a round trip: the bands go into the PEQ and HLP forms and then back into an
            // empty item.
            MyBigEqualizer.SetBands(back, MyBigEqualizer.ToPeq(itm), MyBigEqualizer.ToHlp(itm));

            Assert.Equal(2, back.Hlpf.Peq.Points.Count);
            for (int i = 0; i < 2; i++)
            {
                EqPoint a = itm.Hlpf.Peq.Points[i], b = back.Hlpf.Peq.Points[i];
                // Object arrays compare each field with Equals, so the value types must match as
                // well as the numbers.
                Assert.Equal(new object[] { a.ParamFreq, a.EqDB, a.Q, a.CurveType, a.Bypass }, new object[] { b.ParamFreq, b.EqDB, b.Q, b.CurveType, b.Bypass });
            }
            Assert.Equal(new[] { 80f, 3, 36 }, new[] { back.Hlpf.Hp.ParamFreq, back.Hlpf.Hp.CurveType, back.Hlpf.Hp.Angle });
            Assert.Equal(new[] { 16000f, 2, 12 }, new[] { back.Hlpf.Lp.ParamFreq, back.Hlpf.Lp.CurveType, back.Hlpf.Lp.Angle });
            // 64 curve points. Equal magnitudes show that nothing reaching the response was lost.
            // The phase arrays are filled but not compared.
            float[] m1 = new float[64], p1 = new float[64], m2 = new float[64], p2 = new float[64];
            MyBigEqualizer.Curve(itm, m1, p1);
            MyBigEqualizer.Curve(back, m2, p2);
            Assert.Equal(m1, m2);
        }
    }
}
