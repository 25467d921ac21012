/*
 * Feeds command strings to AgcTextCommand.TryParse and checks the channel, field name and value it
 * yields, or that it refuses.
 */
using DevOperate;
using WpfApp.Form;
using Xunit;

namespace WpfApp.Tests
{
    // The text commands of the AGC page (FrmAGC): which field of which channel's AGC block they set.
    public class AgcTextCommandTests
    {
        [Fact]
        public void AgcCommandsNameTheirChannelFieldAndSignedValue()
        {
            // Code 41 names Target. The doubled dash before the last part makes the value
            // negative: -20.5.
            Assert.True(AgcTextCommand.TryParse("in1-41--120--20.5", out ChannelTypeInt chan, out string field, out double value));
            Assert.Equal(ChannelTypeInt.in1, chan);
            Assert.Equal("Target", field);
            Assert.Equal(-20.5, value);
            // Code 52 names Threshold; its last part has a single dash, so the value is a positive
            // 6.
            Assert.True(AgcTextCommand.TryParse("in0-52--120-6", out chan, out field, out value));
            Assert.Equal(("Threshold", 6.0), (field, value));
            // on-off
            Assert.True(AgcTextCommand.TryParse("in3-1", out chan, out field, out value));
            // The two-part form sets Enable, here to 1.
            Assert.Equal((ChannelTypeInt.in3, "Enable", 1.0), (chan, field, value));
        }

        [Fact]
        public void AgcCommandsOfUnknownCodesOrChannelsAreRefused()
        {
            // These are refused: unknown code 99, an out channel, a two-part value other than 0 or
            // 1, and a longer form.
            Assert.False(AgcTextCommand.TryParse("in0-99--120-6", out _, out _, out _));
            Assert.False(AgcTextCommand.TryParse("out0-41--120-6", out _, out _, out _));
            Assert.False(AgcTextCommand.TryParse("in0-2", out _, out _, out _));
            Assert.False(AgcTextCommand.TryParse("2-31-82-in_tx0-43-0", out _, out _, out _));
        }
    }
}
