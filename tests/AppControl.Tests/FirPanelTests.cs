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
            fir.Data["HeadphoneFIRData"] = new[] { 0.5f, 0.5f };        // two-tap average: |cos(πf/fs)|
            fir.Data["Impulse"] = new[] { 0f, 1f };                     // a one-sample delay: flat
            using (var bmp = new Bitmap(900, 300))
            using (var g = Graphics.FromImage(bmp))
                fir.DrawCurve(g);

            Func<string, int, float> db = (key, j) =>
                GraphicsUtils.MaxDB - (fir.MagLineData[key][j].Y - GraphicsUtils.Area.Top) / GraphicsUtils.Area.Height * (GraphicsUtils.MaxDB - GraphicsUtils.MinDB);
            int last = GraphicsUtils.dF.Length - 1;                      // 20 kHz
            Assert.Equal(20 * Math.Log10(Math.Cos(Math.PI * 20 / 48)), db("HeadphoneFIRData", last), 2);
            Assert.Equal(0.0, db("HeadphoneFIRData", 0), 2);
            Assert.All(Enumerable.Range(0, last + 1), j => Assert.Equal(0.0, db("Impulse", j), 3));
        }
    }
}
