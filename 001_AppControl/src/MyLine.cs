/*
 * Draws one straight line through the middle of a PictureBox, horizontally or vertically, in a
 * chosen colour and pen width. Each setter stores its value and invalidates, so OnPaint redraws
 * with the current settings; choosing an orientation also widens the pen to at least the control's
 * cross dimension, so the line fills it.
 */
namespace AppControl
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class MyLine : PictureBox
    {
        private Color _lineColor;

        private int _lineWith;

        private Orientation _orientation;

        public MyLine()
        {
            // Default colours are system colours darkened and made more transparent through
            // GetColor.
            this.BackColor = MyLine.GetColor(SystemColors.ActiveCaptionText, 100, 26, 26, 26);
            this.LineColor = MyLine.GetColor(SystemColors.ControlLightLight, 0xc8, 0xff, 0xff, 0xff);
            this.LineWith = 1;
            base.Margin = new Padding(0);
            base.Padding = new Padding(0);
            this.Orientation = Orientation.Horizontal;
        }

        [Category("附加属性"), Description("线条颜色"), DefaultValue(typeof(Color))]
        public Color LineColor
        {
            get => 
                this._lineColor;
            set
            {
                this._lineColor = value;
                base.Invalidate();
            }
        }

        [Description("线条宽度"), Category("附加属性")]
        public int LineWith
        {
            get => 
                this._lineWith;
            set
            {
                this._lineWith = value;
                base.Invalidate();
            }
        }

        [Description("线条方向"), DefaultValue(typeof(Orientation)), Category("附加属性")]
        public Orientation Orientation
        {
            get => 
                this._orientation;
            set
            {
                this._orientation = value;
                // Widening the pen to the control's width or height lets the line fill it: Height
                // 20 makes a horizontal pen at least 20 pixels wide. This happens only here, so a
                // later resize leaves LineWith unchanged.
                if (this._orientation == Orientation.Vertical)
                {
                    this.LineWith = Math.Max(base.Width, this.LineWith);
                }
                else
                {
                    this.LineWith = Math.Max(base.Height, this.LineWith);
                }
                base.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            using (Pen pen = new Pen(this.LineColor, (float) this.LineWith))
            {
                switch (this.Orientation)
                {
                    case Orientation.Horizontal:
                        // The pen is centred on the line, so it runs through the middle whatever its
                        // width. For example, Height 20 gives y = 10.
                        graphics.DrawLine(pen, new Point(0, base.Height / 2), new Point(base.Width, base.Height / 2));
                        break;

                    case Orientation.Vertical:
                        graphics.DrawLine(pen, new Point(base.Width / 2, 0), new Point(base.Width / 2, base.Height));
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Subtracts a from alpha and r, g, b from the colour channels, each floored at 0, with
        /// alpha 0 when a exceeds it. Example: (255, 255, 255, 255) with 100, 26, 26, 26 gives
        /// (155, 229, 229, 229).
        /// </summary>
        internal static Color GetColor(Color colorBase, int a, int r, int g, int b) => 
            (colorBase.A >= a) ?
                Color.FromArgb(colorBase.A - a, Math.Max(colorBase.R - r, 0), Math.Max(colorBase.G - g, 0), Math.Max(colorBase.B - b, 0)) :
                Color.FromArgb(0, Math.Max(colorBase.R - r, 0), Math.Max(colorBase.G - g, 0), Math.Max(colorBase.B - b, 0));
    }
}
