using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>
    /// 电平表: Value (dB) 在 MinValue..MaxValue 中的比例画成从 StartColor 到 EndColor 的渐变条;
    /// ShowClipping 时 Value 不小于 0 dB 画红色削波灯。
    /// </summary>
    public class MyLevel : Control
    {
        public const float MinValue = -60f, MaxValue = 20f;
        private float _value = MinValue;

        public MyLevel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public float Value
        {
            get { return _value; }
            set { _value = Math.Max(MinValue, Math.Min(MaxValue, value)); Invalidate(); }
        }

        public string Unit { get; set; } = "dB";
        public bool TitleVisible { get; set; } = true;
        public Color StartColor { get; set; } = Color.Green;
        public Color EndColor { get; set; } = Color.Red;
        public bool ShowClipping { get; set; }
        public bool ShowTicks { get; set; }
        public EnumMeterStyle Style { get; set; } = EnumMeterStyle.Horizontal;
        public int TopOffset { get; set; }

        /// <summary>只读显示: 不画标题</summary>
        public void ReadOnly()
        {
            TitleVisible = false;
            Invalidate();
        }

        /// <summary>Value 在量程中的比例 0..1</summary>
        public float Fraction { get { return (_value - MinValue) / (MaxValue - MinValue); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int left = 0;
            if (TitleVisible)
            {
                // The title takes the left third of the width, and the meter uses the rest.
                left = Width / 3;
                TextRenderer.DrawText(g, Text, Font, new Rectangle(0, 0, left, Height), ForeColor, TextFormatFlags.VerticalCenter);
            }
            bool horizontal = Style == EnumMeterStyle.Horizontal;
            // Max(1, ...) keeps the area at least one pixel wide and high, so the gradient brush
            // always gets a non-empty rectangle.
            var area = new Rectangle(left, TopOffset, Math.Max(1, Width - left), Math.Max(1, Height - TopOffset));
            // The length is truncated to whole pixels. The bar grows from the left, or from the
            // bottom when vertical.
            int len = (int)((horizontal ? area.Width : area.Height) * Fraction);
            Rectangle bar = horizontal ? new Rectangle(area.X, area.Y, len, area.Height)
                                       : new Rectangle(area.X, area.Bottom - len, area.Width, len);
            // A zero-length bar is skipped rather than filled.
            if (len > 0)
                using (var b = new LinearGradientBrush(area, StartColor, EndColor, horizontal ? 0f : 270f))
                    g.FillRectangle(b, bar);
            if (ShowTicks)
                for (float db = MinValue; db <= MaxValue; db += 10)
                {
                    int t = (int)((db - MinValue) / (MaxValue - MinValue) * (horizontal ? area.Width : area.Height));
                    if (horizontal) g.DrawLine(Pens.Gray, area.X + t, area.Bottom - 3, area.X + t, area.Bottom);
                    else g.DrawLine(Pens.Gray, area.X, area.Bottom - t, area.X + 3, area.Bottom - t);
                }
            // Clipping is flagged at 0 dB and above, drawn as a 4-pixel strip at the right end, or
            // at the top when vertical.
            if (ShowClipping && _value >= 0f)
                g.FillRectangle(Brushes.Red, horizontal ? new Rectangle(area.Right - 4, area.Y, 4, area.Height) : new Rectangle(area.X, area.Y, area.Width, 4));
        }
    }
}
