/*
 * Tests for the static number helpers behind the value controls (ValueRange) and the address
 * helpers behind IPTextBox (IPText), called with plain values and no WPF elements. Each fact sets
 * one rule, such as parsing, clamping, snapping, fader mapping or formatting, with worked numbers.
 */
using WpfApp.Control;
using Xunit;

namespace WpfApp.Tests
{
    // The number rules behind NumberTextBox, TextSlider and NewSlider.
    public class ValueRangeTests
    {
        [Fact]
        public void CommitParsesClampsAndSnapsTypedText()
        {
            // a delay box: 0..500 ms in steps of 0.01
            Assert.Equal(12.35, ValueRange.Commit("12.346", 0, 0, 500, 0.01));
            Assert.Equal(500, ValueRange.Commit("900", 0, 0, 500, 0.01));
            // A number out of range is clamped, so -3 gives the minimum 0 and not the last value
            // 7.
            Assert.Equal(0, ValueRange.Commit("-3", 7, 0, 500, 0.01));
            // a unit after the number and a decimal comma are read
            Assert.Equal(3.5, ValueRange.Commit(" 3,5 ms", 0, 0, 500, 0.01));
        }

        [Fact]
        public void CommitKeepsTheLastValueWhenTextIsNoNumber()
        {
            // Only text with no number keeps the last value; empty text does the same.
            Assert.Equal(-6, ValueRange.Commit("abc", -6, -80, 12, 0.5));
            Assert.Equal(-6, ValueRange.Commit("", -6, -80, 12, 0.5));
        }

        [Fact]
        public void SnapCountsStepsFromTheMinimum()
        {
            // steps of 3 from 1: 1, 4, 7, 10 -> 8 goes to 7, 9 to 10
            Assert.Equal(7, ValueRange.Snap(8, 1, 20, 3));
            // 9 lies 8 above the minimum 1, which is 2.67 steps of 3 and rounds to 3, so 1 + 9 =
            // 10.
            Assert.Equal(10, ValueRange.Snap(9, 1, 20, 3));
            // no step: unrounded but clamped
            Assert.Equal(2.345, ValueRange.Snap(2.345, 0, 10, 0));
            Assert.Equal(10, ValueRange.Snap(11, 0, 10, 0));
            // decimal steps give clean values, also from a minimum off the step's grid
            Assert.Equal(0.3, ValueRange.Snap(0.29, 0, 1, 0.1));
            // (0.16 - 0.05) / 0.1 is 1.1, which rounds to 1 step, giving 0.15; exact equality
            // means the result must carry no floating-point residue.
            Assert.Equal(0.15, ValueRange.Snap(0.16, 0.05, 1, 0.1));
        }

        [Fact]
        public void ClampReadsAReversedRange()
        {
            // The bounds are read in either order, so the range is -5..5 and 9 becomes 5.
            Assert.Equal(5, ValueRange.Clamp(9, 5, -5));
            // NaN compares false with both bounds and comes out as the lower bound -5.
            Assert.Equal(-5, ValueRange.Clamp(double.NaN, -5, 5));
        }

        [Fact]
        public void NumberInputAdmitsOnlyTheStartOfANumber()
        {
            Assert.True(ValueRange.IsNumberInput("12", 2, ".", false));
            // The last argument admits a minus sign, which passes only at position 0 with that
            // flag set; a second decimal point is refused.
            Assert.False(ValueRange.IsNumberInput("1.2", 3, ".", false));
            Assert.True(ValueRange.IsNumberInput("12", 0, "-", true));
            Assert.False(ValueRange.IsNumberInput("12", 0, "-", false));
            Assert.False(ValueRange.IsNumberInput("12", 1, "-", true));
            Assert.False(ValueRange.IsNumberInput("12", 2, "a", true));
        }

        [Fact]
        public void FaderPositionAndValueMapBothWays()
        {
            // a 200 px fader from -80 to 20 dB: the top is 20, the middle -30
            Assert.Equal(20, ValueRange.PointYToValue(0, 200, -80, 20));
            // A y of 100 is half of 200 px, so the value is 20 - 0.5 × 100 = -30.
            Assert.Equal(-30, ValueRange.PointYToValue(100, 200, -80, 20));
            Assert.Equal(-80, ValueRange.PointYToValue(250, 200, -80, 20));
            Assert.Equal(100, ValueRange.ValueToPointY(-30, 200, -80, 20));
            // A value below the minimum maps to the bottom of the fader, 200.
            Assert.Equal(200, ValueRange.ValueToPointY(-99, 200, -80, 20));
        }

        [Fact]
        public void FormatUsesTheFormatOrTheDecimalsOfTheStep()
        {
            // A step of 0.01 has two decimals, so 1.5 shows as "1.50"; a given format such as
            // "0.0" overrides the step.
            Assert.Equal("1.50", ValueRange.Format(1.5, null, 0.01));
            Assert.Equal("2", ValueRange.Format(2, "", 1));
            Assert.Equal("1.5", ValueRange.Format(1.5, "0.0", 1));
            // no step: the value as it is
            Assert.Equal("12.25", ValueRange.Format(12.25, null, 0));
        }
    }

    // The address rules behind IPTextBox.
    public class IPTextTests
    {
        [Fact]
        public void PartialAddressesGrowOnlyIntoValidOnes()
        {
            Assert.True(IPText.IsPartial("192.168."));
            Assert.True(IPText.IsPartial(""));
            // Each part must fit a byte, so 256 is refused, as are a fifth part and four digits.
            Assert.False(IPText.IsPartial("192.256"));
            Assert.False(IPText.IsPartial("1.2.3.4.5"));
            Assert.False(IPText.IsPartial("1a"));
            Assert.False(IPText.IsPartial("1234"));
        }

        [Fact]
        public void TryParseNeedsFourParts()
        {
            byte[] b;
            Assert.True(IPText.TryParse("127.0.0.1", out b));
            Assert.Equal(new byte[] { 127, 0, 0, 1 }, b);
            Assert.False(IPText.TryParse("127.0.0", out b));
            Assert.False(IPText.TryParse("127.0..1", out b));
            // A failed parse leaves the out bytes null.
            Assert.Null(b);
        }
    }
}
