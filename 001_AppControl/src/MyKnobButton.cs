using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>
    /// 旋钮: 值在 Minimum..Maximum 之间, 指针从 -135° 转到 +135°。
    /// 鼠标上下拖动 (每像素为量程的 1/100) 或滚轮 (每格 TickFrequency) 改变值, 值改变时触发 ValueChanged。
    /// </summary>
    public class MyKnobButton : Control, ISupportInitialize
    {
        private bool _initializing;
        private float _value, _min, _max = 100f;
        private int _lastY;
        private bool _dragging;

        public MyKnobButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public event EventHandler ValueChanged;

        public float Value
        {
            get { return _value; }
            set
            {
                float v = Math.Max(_min, Math.Min(_max, value));
                // An unchanged value neither repaints nor raises ValueChanged.
                if (v == _value) return;
                _value = v;
                Invalidate();
                if (!_initializing) ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public float Minimum
        {
            get { return _min; }
            // Raising Minimum past Maximum drags Maximum along. Reassigning Value re-clamps it and
            // may raise ValueChanged.
            set { _min = value; if (_max < _min) _max = _min; Value = _value; Invalidate(); }
        }

        public float Maximum
        {
            get { return _max; }
            set { _max = value; if (_min > _max) _min = _max; Value = _value; Invalidate(); }
        }

        /// <summary>滚轮每格的步长</summary>
        public int TickFrequency { get; set; } = 1;
        public Color TransparentColor { get; set; }
        // 设计器属性
        public float BackgroundBmpAngle { get; set; }
        public AppHelper.MouseKnobStyle BackgroundKnobStyle { get; set; }
        public Point BackgroundLoc { get; set; }
        public MouseMoveType BackgroundMoveType { get; set; } = MouseMoveType.垂直;
        public int BgImageWidthSize { get; set; }
        public int ImageWidthSize { get; set; }
        public bool BindKnobName { get; set; }
        public bool BindKnobValue { get; set; }
        public Color BindingDesign { get; set; }
        public AppHelper.MouseState BorderType { get; set; }
        public Point return直线起始点 { get; set; }

        /// <summary>指针角度 (度, 0 指向正上方)</summary>
        public float Angle
        {
            // Example: Minimum 0, Maximum 100, Value 50 gives -135 + 270 * 0.5 = 0, straight up.
            // An empty range keeps the pointer at -135.
            get { return _max > _min ? -135f + 270f * (_value - _min) / (_max - _min) : -135f; }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _dragging = e.Button == MouseButtons.Left;
            // In horizontal mode _lastY holds the X position.
            _lastY = BackgroundMoveType == MouseMoveType.垂直 ? e.Y : e.X;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_dragging) return;
            int pos = BackgroundMoveType == MouseMoveType.垂直 ? e.Y : e.X;
            // In vertical mode, moving up (smaller Y) raises the value. In horizontal mode, moving
            // right raises it.
            int delta = BackgroundMoveType == MouseMoveType.垂直 ? _lastY - pos : pos - _lastY;
            _lastY = pos;
            // Each pixel moves the value by 1/100 of the range. With range 0..100, dragging up 3
            // pixels adds 3. The Value setter clamps the result.
            Value = _value + delta * (_max - _min) / 100f;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _dragging = false;
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Math.Sign makes any nonzero wheel delta move exactly one TickFrequency step,
            // whatever its size.
            Value = _value + Math.Sign(e.Delta) * TickFrequency;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Leaves a one-pixel margin. A control too small for a circle draws nothing.
            int d = Math.Min(Width, Height) - 2;
            if (d <= 0) return;
            var r = new Rectangle((Width - d) / 2, (Height - d) / 2, d, d);
            g.FillEllipse(Brushes.DimGray, r);
            // Angle is measured from straight up, but Cos/Sin measure from the +X axis, so 90 is
            // taken off. Screen Y points down, so Angle 0 gives cos 0 and sin -1, a line drawn
            // upward.
            double a = (Angle - 90) * Math.PI / 180;
            float cx = r.X + d / 2f, cy = r.Y + d / 2f;
            using (var p = new Pen(ForeColor, 2))
                g.DrawLine(p, cx, cy, cx + (float)Math.Cos(a) * d / 2f, cy + (float)Math.Sin(a) * d / 2f);
        }

        /// <summary>设计器初始化期间不触发 ValueChanged</summary>
        public void BeginInit() { _initializing = true; }

        public void EndInit() { _initializing = false; Invalidate(); }
    }
}
