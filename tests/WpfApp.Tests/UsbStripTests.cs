using NAudio.CoreAudioApi;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    // The USB strip's endpoint (NAudioDevice) as GainControl.StartUsbDevice starts it.
    public class UsbStripTests
    {
        [Fact]
        public void StartWithoutAnAudioEndpointGoesOnWithoutIt()
        {
            // This machine has no Windows audio endpoint: the start says so instead of throwing, and the strip's level reads 0.
            NAudioDevice usb = new NAudioDevice(DataFlow.Render, 0);
            Assert.False(usb.Start());
            Assert.Null(usb.USBDevice);
            Assert.Equal(0, usb.MeterLevel);
        }
    }
}
