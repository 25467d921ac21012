/*
 * Draws the FIR panels from short coefficient sets and turns plotted Y coordinates back into dB
 * through the plot's gain range and area. The results are compared with closed-form responses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

namespace AppControl.Tests
{
    /// <summary>The FIR panel draws the response of the coefficients it is given.</summary>
    public class FirPanelTests
    {
        [Fact]
        public void FirPanelLineIsTheResponseOfItsCoefficients()
        {
            var fir = new MyFIRPannel { Size = new Size(900, 300), SampleRate = 48, CurChannel = "Data",
                VisibleList = new Dictionary<string, bool> { { "HeadphoneFIRData", true } } };
            // At 20 kHz with SampleRate 48, the two-tap average gives cos(π·20/48) = cos 75° ≈
            // 0.2588, about -11.74 dB.
            fir.Data["HeadphoneFIRData"] = new[] { 0.5f, 0.5f };        // two-tap average: |cos(πf/fs)|
            fir.Data["Impulse"] = new[] { 0f, 1f };                     // a one-sample delay: flat
            using (var bmp = new Bitmap(900, 300))
            using (var g = Graphics.FromImage(bmp))
                fir.DrawCurve(g);

            // This inverts the linear dB-to-pixel map, where the area's top is MaxDB and its
            // height spans MaxDB down to MinDB.
            Func<string, int, float> db = (key, j) =>
                GraphicsUtils.MaxDB - (fir.MagLineData[key][j].Y - GraphicsUtils.Area.Top) / GraphicsUtils.Area.Height * (GraphicsUtils.MaxDB - GraphicsUtils.MinDB);
            int last = GraphicsUtils.dF.Length - 1;                      // 20 kHz
            Assert.Equal(20 * Math.Log10(Math.Cos(Math.PI * 20 / 48)), db("HeadphoneFIRData", last), 2);
            Assert.Equal(0.0, db("HeadphoneFIRData", 0), 2);
            Assert.All(Enumerable.Range(0, last + 1), j => Assert.Equal(0.0, db("Impulse", j), 3));
        }

        [Fact]
        public void BigFirPanelDrawsTheDesignedFilterOnItsTable()
        {
            var fir = new MyBigFIRPannel { Size = new Size(440, 330), FS = 48000, desgnFir = new[] { 0.5f, 0.5f } };
            var mag = fir.GetFIRPoint(fir.desgnFir);
            // For the 440-wide control, the table runs from x 40 to x 430, as the X assertion
            // below shows.
            Assert.Equal(390, mag.Length);                              // one point per table pixel
            Func<Point, double> db = p => fir.MaxGain - (p.Y - fir.TableTop) / fir.TableHeight * (fir.MaxGain - fir.MinGain);
            Assert.Equal(0.0, db(mag[0]), 0);
            Assert.Equal(20 * Math.Log10(Math.Cos(Math.PI * 20 / 48)), db(mag[mag.Length - 1]), 0);
            Assert.Equal((40, 430), (mag[0].X, mag[mag.Length - 1].X));
            // A null coefficient set returns null rather than throwing.
            Assert.Null(fir.GetFIRPoint(null));

            // The painted picture carries the line: the 20 kHz end sits lower than the 20 Hz end.
            using (var bmp = new Bitmap(440, 330))
            {
                fir.PaintToBitmap(bmp);
                // The pixel just right of the first point, at the second point's height, must be
                // drawn in orange.
                Assert.Equal(Color.Orange.ToArgb(), bmp.GetPixel(mag[0].X + 1, mag[1].Y).ToArgb());
            }
        }
    }
}
