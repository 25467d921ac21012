using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using AppHelper;
using Xunit;

namespace AppControl.Tests
{
    /// <summary>
    /// The FIR designer's magnitude / phase grids: rows of frequency ranges in which the speaker's
    /// response is corrected (MagOrPhaProperty, MagPhaseToFir.Sum2Data1), the path the designer takes
    /// from the EQ curve to the designed FIR.
    /// </summary>
    public class FirDesignerTests
    {
        static MagOrPhaProperty Row(int min, int max, bool on)
        {
            var r = new MagOrPhaProperty { MinValue = 20, MaxValue = 20000, MinFreq = 20, MaxFreq = 20000, ON = on };
            r.SetFreq("MaxFreq", max.ToString());
            r.SetFreq("MinFreq", min.ToString());
            return r;
        }

        // The value of column col in the first row at or above f.
        static double At(DataTable dt, double f, int col)
        {
            return (double)dt.Rows.Cast<DataRow>().First(r => (double)r[0] >= f)[col];
        }

        static double Db(float[] fir, double f, double fs) => FirDesignTests.Db(fir, f, fs);

        [Fact]
        public void SpeakerIsCorrectedInsideTheOnRowsOnlyAndARowEditChangesTheFir()
        {
            // A flat EQ channel as the designer holds it, a speaker 6 dB loud with 30 degrees of phase.
            var itm = new MyEqItem();
            for (int i = 0; i < 10; i++)
                itm.Hlpf.Peq.Points.Add(new EqPoint(1000, 0, 1));
            DataTable eq = MyBigEqualizer.CurveTable(itm, 512);
            DataTable sp = MagPhaseToFir.GetDataStructure();
            sp.Rows.Add(20.0, 6.0, 30.0);
            sp.Rows.Add(20000.0, 6.0, 30.0);
            DataTable inverse = MagPhaseToFir.MirrorMagnitude(MagPhaseToFir.MirrorMagnitude(sp, MagnitudeOrPhase.Magnitude), MagnitudeOrPhase.Phase);
            var magOC = new ObservableCollection<MagOrPhaProperty> { Row(100, 1000, true), Row(2000, 5000, false) };
            var phaOC = new ObservableCollection<MagOrPhaProperty> { Row(2000, 5000, true) };

            DataTable res = MagPhaseToFir.Sum2Data1(eq, inverse, magOC, phaOC, MagnitudeOrPhase.Magnitude);
            res = MagPhaseToFir.Sum2Data1(res, inverse, magOC, phaOC, MagnitudeOrPhase.Phase);
            Assert.Equal(-6, At(res, 500, 1), 3);
            Assert.Equal(0, At(res, 3000, 1), 3);
            Assert.Equal(0, At(res, 50, 1), 3);
            Assert.Equal(0, At(res, 500, 2), 3);
            Assert.Equal(-30, At(res, 3000, 2), 3);
            // Without a list (Mag off) the whole band is corrected.
            Assert.Equal(-6, At(MagPhaseToFir.Sum2Data1(eq, inverse, null, null, MagnitudeOrPhase.Magnitude), 3000, 1), 3);

            var fir = FirDesign.MagAndPhToFir(2047, res, 48000, 2049, 1, 0);
            Assert.InRange(Db(fir, 400, 48000), -6.3, -5.7);
            Assert.InRange(Db(fir, 3000, 48000), -0.3, 0.3);

            // The row edited in the grid down to 300 Hz: 400 Hz is no longer corrected.
            Assert.True(magOC[0].SetFreq("MaxFreq", "300"));
            fir = FirDesign.MagAndPhToFir(2047, MagPhaseToFir.Sum2Data1(eq, inverse, magOC, phaOC, MagnitudeOrPhase.Magnitude), 48000, 2049, 1, 0);
            Assert.InRange(Db(fir, 600, 48000), -0.3, 0.3);
            Assert.InRange(Db(fir, 200, 48000), -6.3, -5.7);
        }

        [Fact]
        public void GridValuesAreNumbersKeptInTheBandWithTheLowerEdgeBelowTheUpper()
        {
            var r = Row(100, 1000, true);
            Assert.False(r.SetFreq("MinFreq", "abc"));
            Assert.Equal(100, r.MinFreq);
            Assert.True(r.SetFreq("MaxFreq", "30000"));
            Assert.Equal(20000, r.MaxFreq);
            Assert.True(r.SetFreq("MinFreq", "5"));
            Assert.Equal(20, r.MinFreq);
            r.SetFreq("MaxFreq", "1000");
            r.SetFreq("MinFreq", "5000");
            Assert.Equal(1000, r.MinFreq);
            r.SetFreq("MinFreq", "500");
            r.SetFreq("MaxFreq", "200");
            Assert.Equal(500, r.MaxFreq);
        }
    }
}
