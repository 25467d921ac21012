using System.Drawing;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>标签, 可透明; TitilText 为标题文本 (即 Text)</summary>
    public class MyLable : Label
    {
        public MyLable()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public string TitilText { get { return Text; } set { Text = value; } }
    }

    /// <summary>渐变圆角面板: 从 StartColor 到 EndColor 竖直渐变, 圆角半径 CornerRadius</summary>
    public class MyPanel : Panel
    {
        public MyPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public int CornerRadius { get; set; }
        public Color StartColor { get; set; } = Color.Empty;
        public Color EndColor { get; set; } = Color.Empty;

        /// <summary>宿主控件可直接调用以绘制面板</summary>
        public new void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // If either color is empty or the control has no size, only the base painting happens.
            if (StartColor.IsEmpty || EndColor.IsEmpty || Width <= 0 || Height <= 0) return;
            // The rectangle is one pixel smaller so the path's right and bottom edges stay inside
            // the control.
            var r = new Rectangle(0, 0, Width - 1, Height - 1);
            using (var path = MyBaseButton.RoundRect(r, CornerRadius))
            using (var b = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, Width, Height), StartColor, EndColor, 90f))
                e.Graphics.FillPath(b, path);
        }
    }
}
