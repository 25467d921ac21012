/*
 * A horizontal slider that draws itself and keeps a float value inside a range; mouse presses,
 * drags and wheel turns become values and are reported through Scroll. ValueToPosition and
 * PositionToValue convert between value and pixel X over a track inset by TkWidthhalf on both
 * sides, and painting and mouse handling share them. A left press starts a drag that lasts until a
 * mouse-up of any button. TrackerEnable set to Enter stops the mouse from changing the value and
 * grays the knob, while the Bar* events are still forwarded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>
    /// 水平自绘滑块: 值在 MinValue..MaxValue 之间, 鼠标拖动或滚轮改变值并触发 Scroll,
    /// 同时转发 BarMouseMove/BarMouseUp/BarMouseWheel。TrackerEnable 为 Enter 时不响应鼠标。
    /// </summary>
    public class MyTrackBar : Control
    {
        /// <summary>
        /// Only _max has an initializer, so a new bar has range 0..100 and value 0.
        /// </summary>
        private float _value, _min, _max = 100f;
        /// <summary>
        /// Set by an enabled left press and cleared on any mouse-up; while it is set, every mouse
        /// move re-reads the value from the pointer X.
        /// </summary>
        private bool _dragging;

        public MyTrackBar()
        {
            // OnPaint draws everything into a double buffer, and ResizeRedraw repaints on resize
            // because the track length follows Width.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Raised only through SetByUser, so assigning Value in code never fires it.
        /// </summary>
        public event EventHandler Scroll;
        public event MouseEventHandler BarMouseMove;
        public event MouseEventHandler BarMouseUp;
        public event MouseEventHandler BarMouseWheel;

        public float Value
        {
            get { return _value; }
            set
            {
                // With range 0..100, assigning 150 stores 100; a repaint happens only when the
                // clamped value differs from the stored one.
                float v = Math.Max(_min, Math.Min(_max, value));
                if (v != _value) { _value = v; Invalidate(); }
            }
        }

        public float MinValue
        {
            get { return _min; }
            // Assigning Value its own value re-clamps it to the new range: with range 0..100 and
            // value 10, setting MinValue to 20 moves the value to 20.
            set { _min = value; if (_max < _min) _max = _min; Value = _value; Invalidate(); }
        }

        public float MaxValue
        {
            get { return _max; }
            set { _max = value; if (_min > _max) _min = _max; Value = _value; Invalidate(); }
        }

        /// <summary>
        /// The int views truncate, so a MinValue of 2.7 reads as Minimum 2.
        /// </summary>
        public int Minimum { get { return (int)MinValue; } set { MinValue = value; } }
        public int Maximum { get { return (int)MaxValue; } set { MaxValue = value; } }
        /// <summary>滚轮每格的步长</summary>
        public float SmallChange { get; set; } = 1f;
        public int MAXChange { get; set; } = 1;
        /// <summary>刻度数</summary>
        public int TickNum { get; set; } = 10;
        /// <summary>滑块半宽</summary>
        public int TkWidthhalf { get; set; } = 5;
        public bool ButtonImage { get; set; }
        public TextBoxMode TrackerEnable { get; set; } = TextBoxMode.KeyDown;

        /// <summary>
        /// Only Enter disables the mouse; None and KeyDown both leave it working.
        /// </summary>
        private bool Enabled2 { get { return TrackerEnable != TextBoxMode.Enter; } }
        /// <summary>
        /// At least 1, so PositionToValue never divides by zero, even when the control is narrower
        /// than the knob.
        /// </summary>
        private int TrackLength { get { return Math.Max(1, Width - 2 * TkWidthhalf); } }

        /// <summary>值对应的滑块中心 X</summary>
        public int ValueToPosition(float value)
        {
            // An empty range puts the knob at the left; e.g. Width 110 and half-width 5 give
            // length 100, so value 25 in 0..100 gives f 0.25 and X 30.
            float f = _max > _min ? (value - _min) / (_max - _min) : 0f;
            return TkWidthhalf + (int)Math.Round(f * TrackLength);
        }

        /// <summary>X 对应的值, 限制在范围内</summary>
        public float PositionToValue(int x)
        {
            // Clicks in the margins clamp to the ends: x 30 gives (30-5)/100 = 0.25, so 25; x 0
            // gives a negative fraction, clamped to the minimum.
            float f = Math.Max(0f, Math.Min(1f, (x - TkWidthhalf) / (float)TrackLength));
            return _min + f * (_max - _min);
        }

        private void SetByUser(float v)
        {
            // Scroll fires even when clamping left the value unchanged, e.g. while dragging past
            // an end.
            Value = v;
            Scroll?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Base runs first, so MouseDown handlers still see presses while the bar is disabled.
            if (!Enabled2 || e.Button != MouseButtons.Left) return;
            _dragging = true;
            SetByUser(PositionToValue(e.X));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging) SetByUser(PositionToValue(e.X));
            BarMouseMove?.Invoke(this, e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A release of any button ends a drag.
            _dragging = false;
            base.OnMouseUp(e);
            BarMouseUp?.Invoke(this, e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Sign makes one wheel message move exactly one SmallChange, whatever its Delta; a
            // Delta of 240 still moves one step.
            if (Enabled2) SetByUser(_value + Math.Sign(e.Delta) * SmallChange);
            BarMouseWheel?.Invoke(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int pos = ValueToPosition(_value);
            // A 4-pixel track centered vertically; the part left of the knob is then overdrawn in
            // ForeColor.
            int y = Height / 2 - 2;
            g.FillRectangle(Brushes.DimGray, TkWidthhalf, y, TrackLength, 4);
            using (var b = new SolidBrush(ForeColor)) g.FillRectangle(b, TkWidthhalf, y, pos - TkWidthhalf, 4);
            // The knob is 2*TkWidthhalf wide, full height, and centered on the value's X.
            g.FillRectangle(Enabled2 ? Brushes.SteelBlue : Brushes.Gray, pos - TkWidthhalf, 0, 2 * TkWidthhalf, Height - 1);
        }
    }
}
