using System.Windows.Forms;
using AppControl;
using Xunit;

namespace AppControl.Tests
{
    public class MyLineTests
    {
        [Fact]
        public void OrientationWidensTheLineToTheCrossDimension()
        {
            using (var line = new MyLine { Width = 40, Height = 6, LineWith = 1 })
            {
                line.Orientation = Orientation.Vertical;
                Assert.Equal(40, line.LineWith);
                line.LineWith = 2;
                line.Orientation = Orientation.Horizontal;
                Assert.Equal(6, line.LineWith);
            }
        }
    }
}
