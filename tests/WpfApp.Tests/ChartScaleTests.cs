using WpfApp.Control;
using Xunit;

namespace WpfApp.Tests
{
    // The scale and handle rules behind Chart.
    public class ChartScaleTests
    {
        [Fact]
        public void ValuesAndPixelsMapBothWaysOnBothAxes()
        {
            // X: -100..20 dB on 240 px, left to right
            Assert.Equal(200, ChartScale.ToPixel(0, -100, 20, 240, false));
            Assert.Equal(0, ChartScale.ToValue(200, -100, 20, 240, false));
            // Y runs upwards: the top pixel is the maximum
            Assert.Equal(0, ChartScale.ToPixel(20, -100, 20, 240, true));
            Assert.Equal(240, ChartScale.ToPixel(-100, -100, 20, 240, true));
            Assert.Equal(-40, ChartScale.ToValue(120, -100, 20, 240, true));
        }

        [Fact]
        public void HitIndexFindsTheNearestShownHandleWithinTheRadius()
        {
            double[] xs = { 10, 14, 100 };
            double[] ys = { 10, 10, 100 };
            Assert.Equal(1, ChartScale.HitIndex(xs, ys, 3, 13, 10, 10));
            Assert.Equal(-1, ChartScale.HitIndex(xs, ys, 3, 50, 50, 10));
            // a handle beyond the shown count is not hit
            Assert.Equal(-1, ChartScale.HitIndex(xs, ys, 2, 100, 100, 10));
        }
    }
}
