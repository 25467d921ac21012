using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// The channel-selector grid of the DSP pages; a Grid that pages lay out in XAML.
    /// </summary>
    public class MyGrid : Grid
    {
    }
}
