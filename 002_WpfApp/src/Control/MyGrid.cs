using System.Collections.Generic;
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

        /// <summary>The inputs of the page (FrmMatrixMix: one crosspoint column each) and the input a crosspoint click routes.</summary>
        public int ChannelCount { get; set; } = 16;
        public string CurrentInChanelName { get; set; } = "in1";
        /// <summary>What the grid lays out (GridAttribute); AutoLayout: the page lays it out again when the device changes.</summary>
        public int AttributeMap { get; set; }
        public bool AutoLayout { get; set; } = true;
        /// <summary>The outputs the page shows, in order.</summary>
        public List<string> Outs { get; } = new List<string>();

        public void AddOuts(List<string> outs)
        {
            Outs.Clear();
            Outs.AddRange(outs);
        }

        /// <summary>Unselects every button of the grid.</summary>
        public void ClearBtns()
        {
            foreach (SelectableButton btn in Buttons(this)) btn.IsSelected = false;
        }

        private static IEnumerable<SelectableButton> Buttons(DependencyObject parent)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is SelectableButton btn) yield return btn;
                if (child is DependencyObject d) foreach (SelectableButton b in Buttons(d)) yield return b;
            }
        }
    }
}

namespace WpfApp.Control
{
    /// <summary>What a MyGrid lays out (MyGrid.AttributeMap).</summary>
    public static class GridAttribute
    {
        public const int outputs = 1;
    }
}
