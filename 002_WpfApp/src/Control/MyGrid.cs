using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Control
{
    /// <summary>
    /// The channel-selector grid of the DSP pages; a Grid that pages lay out in XAML. It also holds
    /// the border colours its pages give a text box with and without focus.
    /// </summary>
    public class MyGrid : Grid
    {
        public static readonly DependencyProperty tbx_FocusBorderBrushProperty = ControlExtend.RegisterProperty("tbx_FocusBorderBrush", typeof(Brush), typeof(MyGrid), SystemColors.HighlightBrush);
        public static readonly DependencyProperty tbx_LostFokusBorderBrushProperty = ControlExtend.RegisterProperty("tbx_LostFokusBorderBrush", typeof(Brush), typeof(MyGrid), SystemColors.ControlDarkBrush);

        /// <summary>The input channel (1 = "in1") the page shows.</summary>
        public int CurrentInChanel { get; set; } = 1;

        public Brush tbx_FocusBorderBrush
        {
            get { return (Brush)GetValue(tbx_FocusBorderBrushProperty); }
            set { SetValue(tbx_FocusBorderBrushProperty, value); }
        }

        public Brush tbx_LostFokusBorderBrush
        {
            get { return (Brush)GetValue(tbx_LostFokusBorderBrushProperty); }
            set { SetValue(tbx_LostFokusBorderBrushProperty, value); }
        }
    }
}
