/*
 * Draws an interactive compressor transfer-curve editor: a framed grid with a 1:1 diagonal, a
 * curve mapping input level to output level, and three round labelled handles for threshold, ratio
 * and knee. drawCurve is the central step: it clamps threshold and ratio, recomputes each curve
 * vertex's height through Output and LevelY, places the handles with Place, and invalidates.
 * OnPaint then assigns the vertices' horizontal positions and draws grid, curve and handles. While
 * a mouse button is held, the first handle under the pointer is latched; dragging the threshold or
 * ratio handle turns the pointer position back into a level, calls drawCurve and raises the
 * matching event. Plain property setters store values only, so their changes show after the next
 * drawCurve.
 */
#pragma warning disable 1591

namespace AppControl
{
    using AppHelper;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class MyCompRatio : Control, IText
    {
        private Dictionary<string, string> _textList;

        /// <summary>
        /// Handles keyed "Threshold", "Rato" and "Knee"; Inlit, drawCurve and OnMouseMove look them
        /// up by these exact strings, so a key renamed in one place makes the others throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, CpRItem> BtnList;

        private PointF p;

        /// <summary>
        /// Curve vertices, one per input sample: drawCurve fills Y and OnPaint fills X. Inlit sizes
        /// it once from MaxValue - InMinValue (100 by default), so later range changes keep the
        /// same count and spread it over the new range.
        /// </summary>
        private PointF[] points;

        private PointF[] Start_EndPoints;

        /// <summary>
        /// True between MouseDown and MouseUp; OnMouseMove ignores movement without it.
        /// </summary>
        private bool _isBtnDown;

        private float _tableLeft;

        private float _tableRight;

        private float _tableTop;

        /// <summary>
        /// Horizontal spacing of the curve vertices in pixels, set by OnPaint.
        /// </summary>
        private float step = (float)0;

        /// <summary>
        /// Plot width and height in pixels, recomputed by both OnPaint and drawCurve from the
        /// control size and table margins, so handle placement and mouse mapping also work before
        /// the first paint.
        /// </summary>
        private float pWidth = (float)0;

        private float pHeight = (float)0;

        private int row = 0;

        private float offsetvalue;

        /// <summary>
        /// _maxValue is the top of the output scale and also the right end of the input axis;
        /// _minValue is the bottom of the output scale and _inMinValue the left end of the input
        /// axis.
        /// </summary>
        private int _maxValue;

        private int _minValue;

        private int _inMaxValue;

        private int _inMinValue;

        private float _minRate;

        private float _maxRate;

        /// <summary>
        /// Snapping unit for dragged thresholds; DrawArc spaces ticks every ten of these.
        /// </summary>
        private int _steptValue;

        private float _threshold;

        private float _ratio;

        private bool _byPass;

        private float _rexPd;

        private float _knee;

        private string _channelName;

        private int _btnWidth;

        private Color _btnColor;

        private Color _lineColor;

        private Color _tickColor;

        private Color _activeBtnColor;

        private Color _curveColor;

        private Font _tickFont;

        private Font _btnFont;

        private bool _drawValueText;

        private bool _drawRatio;

        public MyCompRatio()
        {
            this.Inlit();
        }

        [Category("附加属性"), Description("鼠标拖动紫色（启动电平）控点时触发")]
        public event EventHandler ButtonThdMoved;

        [Description("鼠标拖动红色（压缩比）控点时触发"), Category("附加属性")]
        public event EventHandler ButtonRateMoved;

        /// <summary>
        /// Left margin of the frame in pixels; plot x starts at TableLeft + 2.
        /// </summary>
        public float TableLeft
        {
            get => this._tableLeft;
            set => this._tableLeft = value;
        }

        public float TableRight
        {
            get => this._tableRight;
            set => this._tableRight = value;
        }

        /// <summary>
        /// Applied at both top and bottom: plot height is Height - 2·TableTop - 4.
        /// </summary>
        public float TableTop
        {
            get => this._tableTop;
            set => this._tableTop = value;
        }

        [Category("附加属性"), Description("刻度最大值")]
        public int MaxValue
        {
            get => this._maxValue;
            set => this._maxValue = value;
        }

        [Category("附加属性"), Description("刻度最小值")]
        public int MinValue
        {
            get => this._minValue;
            set => this._minValue = value;
        }

        [Category("附加属性"), Description("输入最大值")]
        public int InMaxValue
        {
            get => this._inMaxValue;
            set => this._inMaxValue = value;
        }

        [Category("附加属性"), Description("输入最小值")]
        public int InMinValue
        {
            get => this._inMinValue;
            set => this._inMinValue = value;
        }

        [Description("压缩比最小值"), Category("附加属性")]
        public float MinRate
        {
            get => this._minRate;
            set => this._minRate = value;
        }

        [Description("压缩比最大值"), Category("附加属性")]
        public float MaxRate
        {
            get => this._maxRate;
            set => this._maxRate = value;
        }

        [Category("附加属性"), Description("步进值")]
        public int SteptValue
        {
            get => this._steptValue;
            set => this._steptValue = value;
        }

        /// <summary>
        /// Threshold, Ratio, Knee and Bypass setters store only; the curve and handles change on
        /// the next drawCurve, which also clamps Threshold to InMinValue..MaxValue and Ratio to
        /// MinRate..MaxRate.
        /// </summary>
        [Description("启动电平"), Category("附加属性")]
        public float Threshold
        {
            get => this._threshold;
            set => this._threshold = value;
        }

        [Category("附加属性"), Description("压缩比")]
        public float Ratio
        {
            get => this._ratio;
            set => this._ratio = value;
        }

        [Category("附加属性"), Description("旁通")]
        public bool Bypass
        {
            get => this._byPass;
            set => this._byPass = value;
        }

        [Description("扩展比"), Category("附加属性")]
        public float RexPd
        {
            get => this._rexPd;
            set => this._rexPd = value;
        }

        /// <summary>
        /// Width in level units of the soft-knee region centred on the threshold; 0 or less gives a
        /// hard corner in Output.
        /// </summary>
        [Description("深度，即软拐点值(Knee)"), Category("附加属性")]
        public float Knee
        {
            get => this._knee;
            set => this._knee = value;
        }

        [Description("通道名称"), Category("附加属性")]
        public string ChannelName
        {
            get => this._channelName;
            set => this._channelName = value;
        }

        /// <summary>
        /// Side in pixels of each handle's square hit box and ellipse, applied when Place rebuilds
        /// the rectangles.
        /// </summary>
        [Description("控点大小"), Category("附加属性")]
        public int BtnWidt
        {
            get => this._btnWidth;
            set => this._btnWidth = value;
        }

        [Category("附加属性"), Description("控点颜色")]
        public Color BtnColor
        {
            get => this._btnColor;
            set => this._btnColor = value;
        }

        [Category("附加属性"), Description("线条颜色")]
        public Color LineColor
        {
            get => this._lineColor;
            set => this._lineColor = value;
        }

        [Description("刻度颜色"), Category("附加属性")]
        public Color TickColor
        {
            get => this._tickColor;
            set => this._tickColor = value;
        }

        [Description("选中控点颜色"), Category("附加属性")]
        public Color ActiveBtnColor
        {
            get => this._activeBtnColor;
            set => this._activeBtnColor = value;
        }

        [Description("曲线颜色"), Category("附加属性")]
        public Color CurveColor
        {
            get => this._curveColor;
            set => this._curveColor = value;
        }

        [Category("附加属性"), Description("刻度颜色")]
        public Font TickFont
        {
            get => this._tickFont;
            set => this._tickFont = value;
        }

        [Category("附加属性"), Description("控点字体")]
        public Font BtnFont
        {
            get => this._btnFont;
            set => this._btnFont = value;
        }

        [Category("附加属性"), Description("是否显示值文本")]
        public bool DrawValueText
        {
            get => this._drawValueText;
            set => this._drawValueText = value;
        }

        /// <summary>
        /// When false, drawCurve parks the ratio handle at x = -100, so it is neither seen nor
        /// grabbable by the mouse.
        /// </summary>
        [Category("附加属性"), Description("是否显示压缩比控点")]
        public bool DrawRatio
        {
            get => this._drawRatio;
            set => this._drawRatio = value;
        }

        /// <summary>
        /// The grid is drawn first so curve and handles paint over it. Only the vertices' X
        /// coordinates are assigned here; their Y values come from the last drawCurve, so until one
        /// has run every vertex has y = 0.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.Clear(this.BackColor);
            StringFormat format2 = new StringFormat();
            format2.Alignment = StringAlignment.Center;
            format2.LineAlignment = StringAlignment.Center;
            this.DrawArc(graphics);
            this.pWidth = (base.Width - this.TableLeft) - this.TableRight;
            this.pWidth -= 6;
            this.pHeight = base.Height - (this.TableTop * 2f);
            this.pHeight -= 4;
            if (this.points.Length > 0)
            {
                // Example: Width 400 with the default margins gives pWidth 389 and, for 100
                // vertices, step = 389 / 99 ≈ 3.93.
                this.step = this.pWidth / ((float)(this.points.Length - 1));
            }
            for (int i = 0; i < (this.points.Length - 1); i++)
            {
                // The first vertex gets the same 2-pixel inset Place uses for handles; the last is
                // set inside the loop to TableLeft + pWidth + 4, which is 398 in the example
                // above.
                if (i == 0)
                {
                    this.points[i].X = (this.TableLeft + 2f) + (i * this.step);
                }
                else
                {
                    this.points[i].X = this.TableLeft + (i * this.step);
                }
                this.points[this.points.Length - 1].X = (this.TableLeft + this.pWidth) + 4f;
            }
            graphics.DrawCurve(new Pen(this.CurveColor, 1f), this.points);
            foreach (string str in this.BtnList.Keys)
            {
                this.DrawOneItem(graphics, format2, this.BtnList[str]);
            }
        }

        /// <summary>
        /// Handle rectangles start at x = -100 so nothing is drawn or hit until drawCurve places
        /// them; their size uses BtnWidt before it is set to 15, so they are 0×0 until then.
        /// </summary>
        private void Inlit()
        {
            this._textList = new Dictionary<string, string>(3);
            this.BtnList = new Dictionary<string, CpRItem>(3);
            this.BtnList.Add("Threshold", new CpRItem());
            this.BtnList.Add("Rato", new CpRItem());
            this.BtnList.Add("Knee", new CpRItem());
            this.BtnList["Threshold"].Value = 0.0;
            this.BtnList["Threshold"].Text = "启动电平";
            this.BtnList["Threshold"].BtnColor = Color.Purple;
            this.BtnList["Rato"].Value = 0.0;
            this.BtnList["Rato"].Text = "压缩比";
            this.BtnList["Rato"].BtnColor = Color.Red;
            this.BtnList["Knee"].Value = 0.0;
            this.BtnList["Knee"].Text = "深度";
            this.BtnList["Knee"].BtnColor = Color.Green;
            this.BtnList["Rato"].BtnRect = new Rectangle(-100, 0, this.BtnWidt, this.BtnWidt);
            this.BtnList["Threshold"].BtnRect = new Rectangle(-100, 0, this.BtnWidt, this.BtnWidt);
            this.BtnList["Knee"].BtnRect = new Rectangle(-100, 0, this.BtnWidt, this.BtnWidt);
            this.BtnList["Threshold"].TextLocation = new Point(-100, 0);
            this.BtnList["Rato"].TextLocation = new Point(-100, 0);
            this.BtnList["Knee"].TextLocation = new Point(-100, 0);
            this.TableLeft = 5f;
            this.TableTop = 0f;
            this.TableRight = 0f;
            this.MaxValue = 100;
            this.MinValue = 0;
            this.InMaxValue = 100;
            this.InMinValue = 0;
            // Allocated from the default range before any caller can change it: 100 vertices for
            // 0..100.
            this.points = new PointF[this.MaxValue - this.InMinValue];
            int stepValue = (this.SteptValue > 0) ? this.SteptValue : 1;
            this.Start_EndPoints = new PointF[((this.MaxValue - this.InMinValue) / stepValue) + 1];
            this.BtnWidt = 15;
            this.LineColor = Color.AntiqueWhite;
            this.BtnColor = Color.Blue;
            this.TickColor = Color.DodgerBlue;
            this.ActiveBtnColor = Color.LightSeaGreen;
            this.CurveColor = Color.White;
            this.TickFont = new Font("宋体", 9f);
            this.BtnFont = new Font("宋体", 9f);
            this.MinRate = 1f;
            this.MaxRate = 20f;
            this.SteptValue = 1;
            this.Threshold = 95f;
            this.Knee = 20f;
            this.Ratio = 1f;
            this.ChannelName = "CH1";
            // Starting bypassed makes Output the identity, so the curve lies on the 1:1 line until
            // Bypass is cleared and drawCurve runs.
            this.Bypass = true;
            this.DrawValueText = true;
            this.DrawRatio = true;
            this.offsetvalue = 4f;
        }

        /// <summary>
        /// A resize changes pWidth and pHeight, so curve heights and handle positions are
        /// recomputed for the new size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.drawCurve(null, this.Threshold, this.Ratio);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            this._isBtnDown = true;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this._isBtnDown = false;
            // Dropping the latched handle makes the next drag pick again.
            this._moving = null;
        }

        /// <summary>
        /// Handle latched by the current drag; it stays selected even if the pointer leaves it,
        /// until MouseUp.
        /// </summary>
        private CpRItem _moving;

        /// <summary>
        /// With a button held, the handle under the pointer follows it: the purple (threshold) one
        /// along the input level, the red (ratio) one sets the output level at full input.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!this._isBtnDown)
                return;
            // A handle is latched only when none is yet. A latched knee handle matches neither
            // branch below, so dragging it changes nothing.
            foreach (CpRItem item in this.BtnList.Values)
                if (this._moving == null && item.BtnRect.Contains(e.Location))
                    this._moving = item;
            if (this._moving == this.BtnList["Threshold"])
            {
                // Inverse of Place's x mapping: with TableLeft 5, pWidth 389 and X 200, (195 /
                // 389) × 100 ≈ 50.1, snapped to 50 with SteptValue 1.
                float thd = this.InMinValue + (e.X - this.TableLeft) / this.pWidth * (this.MaxValue - this.InMinValue);
                this.drawCurve(this._moving, (float)Math.Round(thd / this.SteptValue) * this.SteptValue, this.Ratio);
                // Raised after drawCurve, so handlers read the clamped Threshold.
                this.ButtonThdMoved?.Invoke(this, e);
            }
            else if (this._moving == this.BtnList["Rato"])
            {
                // Pointer y turned back into an output level, the inverse of LevelY.
                float output = this.MaxValue - (e.Y - this.TableTop) / this.pHeight * (this.MaxValue - this.MinValue);
                // Solves Threshold + (MaxValue - Threshold) / r = output for r: Threshold 60 and
                // output 80 give 40 / 20 = 2. At or below the threshold the ratio jumps to
                // MaxRate; drawCurve then clamps it to MinRate..MaxRate.
                float rate = output > this.Threshold ? (this.MaxValue - this.Threshold) / (output - this.Threshold) : this.MaxRate;
                this.drawCurve(this._moving, this.Threshold, (float)Math.Round(rate, 1));
                this.ButtonRateMoved?.Invoke(this, e);
            }
        }

        /// <summary>
        /// Fills the handle's ellipse in its own colour and writes its label in BtnFont, coloured
        /// by subtracting 80, 140 and 20 from BackColor's red, green and blue, each floored at 0:
        /// BackColor (100, 150, 30) gives (20, 10, 10).
        /// </summary>
        private void DrawOneItem(Graphics g, StringFormat format, CpRItem item)
        {
            byte red = (byte)((this.BackColor.R >= 80) ? (this.BackColor.R - 80) : 0);
            byte green = (byte)((this.BackColor.G >= 140) ? (this.BackColor.G - 140) : 0);
            byte blue = (byte)((this.BackColor.B >= 20) ? (this.BackColor.B - 20) : 0);
            Color color = Color.FromArgb(red, green, blue);
            using (Brush brush = new SolidBrush(item.BtnColor))
            {
                g.FillEllipse(brush, item.BtnRect);
            }
            using (Brush brush2 = new SolidBrush(color))
            {
                g.DrawString(item.Text, this.BtnFont, brush2, item.TextLocation);
            }
        }

        /// <summary>
        /// Takes threshold and ratio (within their ranges), computes the transfer curve (soft knee
        /// of Knee level units around the threshold; 1:1 while bypassed) and places the handles on
        /// it: threshold, ratio at full input, knee at the knee's end.
        /// </summary>
        public void drawCurve(CpRItem item,float thd,float rate)
        {
            // Clamping here keeps every caller, including drags past the plot edge, inside the
            // configured ranges.
            this.Threshold = Math.Max(this.InMinValue, Math.Min(this.MaxValue, thd));
            this.Ratio = Math.Max(this.MinRate, Math.Min(this.MaxRate, rate));
            this.pWidth = base.Width - this.TableLeft - this.TableRight - 6;
            this.pHeight = base.Height - this.TableTop * 2f - 4;
            float range = this.MaxValue - this.InMinValue;
            for (int i = 0; i < this.points.Length; i++)
            {
                // Vertices are spread evenly over InMinValue..MaxValue: with 100 vertices and
                // range 100 each step is 100 / 99 ≈ 1.01 levels.
                float input = this.InMinValue + i * range / Math.Max(1, this.points.Length - 1);
                this.points[i].Y = this.LevelY(this.Output(input));
            }
            // The ratio handle sits on the curve at full input and the knee handle at the upper
            // end of the knee, capped at MaxValue: Threshold 95 and Knee 20 put it at 100.
            this.Place(this.BtnList["Threshold"], this.Threshold, this.Threshold);
            this.Place(this.BtnList["Rato"], this.MaxValue, this.Ratio);
            this.Place(this.BtnList["Knee"], Math.Min(this.MaxValue, this.Threshold + this.Knee / 2), this.Knee);
            this.BtnList["Rato"].BtnRect = this.DrawRatio ? this.BtnList["Rato"].BtnRect : new Rectangle(-100, 0, this.BtnWidt, this.BtnWidt);
            this.Invalidate();
        }

        /// <summary>Output level for an input level.</summary>
        public float Output(float input)
        {
            // Bypass forces r = 1, which makes both formulas below return the input unchanged.
            float r = this.Bypass ? 1f : this.Ratio, over = input - this.Threshold, k = this.Knee;
            // Inside the knee a quadratic blends slope 1 into slope 1/r. Example: Threshold 95,
            // Knee 20, Ratio 2, input 105: over 10 = k/2, so 105 - 0.5 × 400 / 40 = 100, matching
            // 95 + 10 / 2 from the straight law, so the curve is continuous at the knee's end.
            if (k > 0 && Math.Abs(over) <= k / 2)
                return input + (1 / r - 1) * (over + k / 2) * (over + k / 2) / (2 * k);
            return over <= 0 ? input : this.Threshold + over / r;
        }

        private float LevelY(float level)
        {
            // MaxValue maps to the top: Height 200 and TableTop 0 give pHeight 196, so level 100
            // maps to y 2, 50 to 100 and 0 to 198. Max(1, …) guards a zero span.
            return this.TableTop + 2 + this.pHeight * (this.MaxValue - level) / Math.Max(1, this.MaxValue - this.MinValue);
        }

        private void Place(CpRItem item, float input, double value)
        {
            // Same x mapping the threshold drag inverts. The square is centred on the curve point;
            // the label goes BtnWidt / 2 + 2 pixels below it (9 for width 15, integer division),
            // 20 to the left, kept within 0..Width - 60.
            float x = this.TableLeft + 2 + (input - this.InMinValue) / Math.Max(1, this.MaxValue - this.InMinValue) * this.pWidth;
            float y = this.LevelY(this.Output(input));
            item.Value = value;
            item.BtnRect = new Rectangle((int)(x - this.BtnWidt / 2f), (int)(y - this.BtnWidt / 2f), this.BtnWidt, this.BtnWidt);
            item.TextLocation = new Point(Math.Max(0, Math.Min((int)x - 20, base.Width - 60)), (int)y + this.BtnWidt / 2 + 2);
        }

        /// <summary>Frame, level ticks every SteptValue·10 and the 1:1 line.</summary>
        private void DrawArc(Graphics g)
        {
            float w = base.Width - this.TableLeft - this.TableRight - 2, h = base.Height - this.TableTop * 2f - 1;
            using (Pen line = new Pen(this.LineColor), tick = new Pen(this.TickColor) { DashStyle = DashStyle.Dot })
            {
                g.DrawRectangle(line, this.TableLeft, this.TableTop, w, h);
                int span = Math.Max(1, this.MaxValue - this.MinValue), every = Math.Max(1, this.SteptValue * 10);
                // Ticks lie strictly inside the scale: for 0..100 and SteptValue 1 they are at 10,
                // 20 … 90.
                for (int v = this.MinValue + every; v < this.MaxValue; v += every)
                    g.DrawLine(tick, this.TableLeft, this.TableTop + h * (this.MaxValue - v) / span, this.TableLeft + w, this.TableTop + h * (this.MaxValue - v) / span);
                // Bottom-left to top-right, the 1:1 reference line.
                g.DrawLine(tick, this.TableLeft, this.TableTop + h, this.TableLeft + w, this.TableTop);
            }
        }

        public string GetLableText()
        {
            return null;
        }

        public void SetLableText(string NameAndTexts)
        {
        }
    }
}
