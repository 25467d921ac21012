using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>
    /// 自绘滑块: 值在 Minimum..Maximum 之间, 滑块位置与值成正比 (竖直时最大值在上)。
    /// 鼠标拖动改变值并触发 Scroll; 代码设置 Value 不触发 Scroll。
    /// </summary>
    public class MyNewTrackBar : Control
    {
        private const int ThumbSize = 10;
        private float _value, _min, _max = 100f;
        private bool _dragging;

        // 刻度绘制用, 宿主控件直接读写
        public bool _buttonImage;
        public Point _startPos;
        public Point _endPos;
        public int _step = 1;
        public Rectangle _tickBounds;
        public Color _tickColor = Color.Gray;
        public int _tickFrequency = 1;

        public MyNewTrackBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public event EventHandler Scroll;

        public float Value
        {
            get { return _value; }
            set
            {
                float v = Math.Max(_min, Math.Min(_max, value));
                if (v != _value) { _value = v; Invalidate(); }
            }
        }

        public float Minimum
        {
            get { return _min; }
            // Raising Minimum past Maximum drags Maximum along, and Value is re-clamped. No Scroll
            // is raised.
            set { _min = value; if (_max < _min) _max = _min; Value = _value; Invalidate(); }
        }

        public float Maximum
        {
            get { return _max; }
            set { _max = value; if (_min > _max) _min = _max; Value = _value; Invalidate(); }
        }

        /// <summary>
        /// The setter truncates: 2.7 becomes 2, and anything below 1 becomes 0 or less, which turns
        /// the ticks off in OnPaint.
        /// </summary>
        public float TickFrequency { get { return _tickFrequency; } set { _tickFrequency = (int)value; Invalidate(); } }
        public float SmallChange { get; set; }
        public uint LargeChange { get; set; } = 5;
        public TickStyle TickStyle { get; set; } = TickStyle.None;
        public Orientation Orientation { get; set; } = Orientation.Horizontal;
        public int TickLargeStep { get; set; } = 10;
        public int TickSmallStep { get; set; } = 1;
        public Color TrackColor { get; set; } = Color.DimGray;
        public Color ElapsedInnerColor { get; set; } = Color.SteelBlue;
        public Color BarInnerColor { get; set; } = Color.DimGray;
        public Color BackColored { get; set; } = Color.Silver;
        /// <summary>Locked 时滑块的颜色</summary>
        public Color ByPassColor { get; set; } = Color.Gray;
        public int BarHeight { get; set; } = 4;
        public int LeftOffset { get; set; }
        public int TopOffset { get; set; }
        public int TextOffset { get; set; }
        public RightToLeft TextRightToLeft { get; set; }
        public LeftRightAlignment LeftToRight { get; set; }
        /// <summary>锁定: 不响应鼠标, 以 ByPassColor 绘制</summary>
        public bool Locked { get; set; }
        public bool ReadOnly { get; set; }

        public Rectangle tickBounds { get { return _tickBounds; } }

        private bool Vertical { get { return Orientation == Orientation.Vertical; } }

        /// <summary>滑块可走的长度 (像素)</summary>
        private int TrackLength { get { return Math.Max(1, (Vertical ? Height - TopOffset : Width - LeftOffset) - ThumbSize); } }

        /// <summary>值对应的滑块中心位置</summary>
        public int ValueToPosition(float value)
        {
            // An empty range maps every value to the start. Example, horizontal, LeftOffset 0,
            // Width 110: TrackLength is 110 - 10 = 100, so Value 25 of 0..100 sits at 5 + 25 = 30.
            float f = _max > _min ? (value - _min) / (_max - _min) : 0f;
            // Vertical positions are inverted, so Maximum is at the top.
            return Vertical ? TopOffset + ThumbSize / 2 + (int)Math.Round((1 - f) * TrackLength)
                            : LeftOffset + ThumbSize / 2 + (int)Math.Round(f * TrackLength);
        }

        /// <summary>位置对应的值, 限制在范围内</summary>
        public float PositionToValue(int pos)
        {
            // This is the inverse of ValueToPosition. With the numbers above, X 30 gives (30 - 5)
            // / 100 = 0.25, i.e. 25. TrackLength is at least 1, so there is no division by zero.
            float f = Vertical ? 1 - (pos - TopOffset - ThumbSize / 2f) / TrackLength
                               : (pos - LeftOffset - ThumbSize / 2f) / TrackLength;
            // Clicks beyond either end give Minimum or Maximum.
            f = Math.Max(0f, Math.Min(1f, f));
            return _min + f * (_max - _min);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Locked or ReadOnly stops the drag from starting, so later mouse moves do nothing
            // either.
            if (Locked || ReadOnly || e.Button != MouseButtons.Left) return;
            _dragging = true;
            MoveTo(e.Location);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging) MoveTo(e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Any button release ends the drag.
            _dragging = false;
            base.OnMouseUp(e);
        }

        private void MoveTo(Point p)
        {
            Value = PositionToValue(Vertical ? p.Y : p.X);
            // Scroll is raised on every mouse step while dragging, even when the value did not
            // change. Setting Value from code raises nothing.
            Scroll?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // This covers only the span the thumb centre can reach. Hosts read it through
            // tickBounds after layout.
            _tickBounds = Vertical ? new Rectangle(0, TopOffset + ThumbSize / 2, Width, TrackLength)
                                   : new Rectangle(LeftOffset + ThumbSize / 2, 0, TrackLength, Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int pos = ValueToPosition(_value);
            int start = ValueToPosition(_min);
            Rectangle bar, elapsed, thumb;
            if (Vertical)
            {
                int x = (Width - BarHeight) / 2;
                bar = new Rectangle(x, TopOffset + ThumbSize / 2, BarHeight, TrackLength);
                // The filled part runs from Minimum's position to the thumb. Vertically, Minimum
                // is at the bottom, so start - pos is the height.
                elapsed = new Rectangle(x, pos, BarHeight, start - pos);
                thumb = new Rectangle(0, pos - ThumbSize / 2, Width - 1, ThumbSize);
            }
            else
            {
                int y = (Height - BarHeight) / 2;
                bar = new Rectangle(LeftOffset + ThumbSize / 2, y, TrackLength, BarHeight);
                elapsed = new Rectangle(start, y, pos - start, BarHeight);
                thumb = new Rectangle(pos - ThumbSize / 2, 0, ThumbSize, Height - 1);
            }
            using (var b = new SolidBrush(BarInnerColor)) g.FillRectangle(b, bar);
            using (var b = new SolidBrush(Locked ? ByPassColor : ElapsedInnerColor)) g.FillRectangle(b, elapsed);
            if (TickStyle != TickStyle.None && _tickFrequency > 0 && _max > _min)
            {
                using (var p = new Pen(_tickColor))
                    for (float v = _min; v <= _max; v += _tickFrequency)
                    {
                        int t = ValueToPosition(v);
                        if (Vertical) g.DrawLine(p, 0, t, 3, t); else g.DrawLine(p, t, Height - 3, t, Height);
                    }
            }
            using (var b = new SolidBrush(Locked ? ByPassColor : TrackColor)) g.FillRectangle(b, thumb);
        }
    }
}
