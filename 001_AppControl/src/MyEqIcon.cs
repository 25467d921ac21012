/*
 * Draws an equalizer response graph on a PictureBox: a grid, frequency labels along the top,
 * numeric ticks at the bottom and left, a round handle per parametric band, and two curves whose
 * values come from a native filter library. The constructor runs InitializeComponent for defaults
 * and a 289-segment sample count. InitiPeq then allocates the band array and output buffers,
 * InlitDrawParameters builds the sample x-positions, the gain ratio and the two pass bands, and
 * OnSizeChanged sizes the fill-polygon buffer. SetEq and SetHlp edit one band and repaint. OnPaint
 * draws the grid and handles, then DrawCurve fills the area between the two curves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>
    /// Paints everything itself: InitializeComponent turns on UserPaint, AllPaintingInWmPaint and
    /// double buffering.
    /// </summary>
    public class MyEqIcon : PictureBox
    {
        /// <summary>
        /// They write pixel floats starting at y_Out; DrawCurve asks for _pixl + 1, the length of
        /// its buffers. The struct arrays are marshalled by field order, so the two
        /// band structs must keep their layout.
        /// </summary>
        private static void FilterCurve(ParametricBand[] peq, int peq_size, HighLowPassBand[] hlp, int hlp_size, ref float y_Out, int pixel) => FilterDll.FilterCurve(peq, peq_size, hlp, hlp_size, ref y_Out, pixel);
        /// <summary>
        /// Same buffer contract as FilterCurve, but fills _yPhaseOutList, which DrawCurve maps with
        /// the same gain scale as the first curve and uses as the other edge of the filled area.
        /// </summary>
        private static void FilterPhaseCurve(ParametricBand[] peq, int peq_size, HighLowPassBand[] hlp, int hlp_size, ref float y_Out, int pixel) => FilterDll.FilterPhaseCurve(peq, peq_size, hlp, hlp_size, ref y_Out, pixel);
        public MyEqIcon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// _pStepList and _ratio are derived from the table edges only inside InlitDrawParameters,
        /// so a new edge reaches them only after that method runs again.
        /// </summary>
        public float TableLeft
        {
            get { return _tableLeft; }
            set { _tableLeft = value; }
        }

        public float TableRight
        {
            get { return _tableRight; }
            set { _tableRight = value; }
        }

        public float TableTop
        {
            get { return _tableTop; }
            set { _tableTop = value; }
        }

        public float TableBottom
        {
            get { return _tableBottom; }
            set { _tableBottom = value; }
        }

        public float TableWidth
        {
            get { return _tableRight - _tableLeft; }
        }

        public float TableHeight
        {
            get { return _tableBottom - _tableTop; }
        }

        /// <summary>
        /// Curve origin: sample 0 is drawn one pixel right of TableLeft.
        /// </summary>
        public float OffsetX
        {
            get { return _tableLeft + 1; }
        }

        public int DecCount
        {
            get { return _decCount; }
            set { _decCount = value; }
        }

        /// <summary>
        /// Gain _minGain maps to this row, one pixel above TableBottom; DrawCurve also clamps lower
        /// points to it.
        /// </summary>
        public float OffsetY
        {
            get { return _tableBottom - 1; }
        }

        /// <summary>
        /// OnPaint indexes this list for each of the first _peqCount bands, so it must hold at
        /// least PeqCount colours; only their R, G and B are used, with alpha replaced.
        /// </summary>
        [Category("附加属性"), Description("控点的颜色列表")]
        public List<Color> PeqBtnColorList
        {
            get { return _peqBtnColorList; }
            set { _peqBtnColorList = value; }
        }

        public Color DarkLineColor
        {
            get { return _darkLineColor; }
            set { _darkLineColor = value; }
        }

        public Color TickColor
        {
            get { return _tickColor; }
            set { _tickColor = value; }
        }

        public Color BrightLineColor
        {
            get { return _brightLineColor; }
            set { _brightLineColor = value; }
        }

        [Category("附加属性"), Description("可控曲线颜色")]
        public Color MainCurveColor
        {
            get { return _mainCurveColor; }
            set { _mainCurveColor = value; }
        }

        /// <summary>
        /// Null until InlitDrawParameters runs; holds _pixl + 1 x positions.
        /// </summary>
        [Category("附加属性"), Description("小格的偏移量集")]
        public float[] pStepList
        {
            get { return _pStepList; }
        }

        [Category("附加属性"), Description("刻度最小增益")]
        public int MinTickGain
        {
            get { return _minTickGain; }
            set { _minTickGain = value; }
        }

        public int MaxTickGain
        {
            get { return _maxTickGain; }
            set { _maxTickGain = value; }
        }

        public int MinGain
        {
            get { return _minGain; }
            set { _minGain = value; }
        }

        public int MaxGain
        {
            get { return _maxGain; }
            set { _maxGain = value; }
        }

        [Category("附加属性"), Description("增益步进值")]
        public int SteptGain
        {
            get { return _steptGain; }
            set { _steptGain = value; }
        }

        /// <summary>
        /// The only setter here that triggers a repaint; the others just store the value.
        /// </summary>
        [Category("附加属性"), Description("指示均衡器是否全部旁通")]
        public bool AllByPass
        {
            get { return _allByPass; }
            set
            {
                _allByPass = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Returns the live array, so element changes made through it show on the next paint.
        /// </summary>
        public ParametricBand[] PeqList
        {
            get { return _peqList; }
        }

        /// <summary>
        /// The number of bands drawn and passed to the native curve functions; it must not exceed
        /// _peqList.Length. The setter does not reallocate, but InitiPeq does.
        /// </summary>
        [Category("附加属性"), Description("Peq段数"), DefaultValue(31)]
        public int PeqCount
        {
            get { return _peqCount; }
            set { _peqCount = value; }
        }

        protected override Size DefaultSize
        {
            get { return new Size(550, 230); }
        }

        /// <summary>
        /// Gives the x of each of the _pixl + 1 curve samples, as OnPaint reads _pStepList per
        /// sample. _ratio is pixels per gain unit: 200 / (50 - -50) = 2 px per unit.
        /// </summary>
        public void InlitDrawParameters()
        {
            // _eqPointList is always 31 long, so this resets _decCount to 31.
            _decCount = _eqPointList.Length;
            _pStepList = new float[_pixl + 1];
            // With a 550 x 230 control the table is 493 px wide, so size = 493 / 289 ≈ 1.706.
            // _pStepList[0] = 28.5 and _pStepList[289] = 521.5 = TableRight.
            float size = TableWidth / _pixl;
            for (int i = 0; i < _pStepList.Length; i++)
            {
                _pStepList[i] = _tableLeft + size * (i);
            }
            _ratio = TableHeight / (_maxGain - _minGain);
            // Resets both pass bands to their defaults, so running this after SetHlp discards
            // those settings.
            InitiHlp();
        }

        /// <summary>
        /// Must run before the first paint, because OnPaint and DrawCurve read _peqList, _yOutList
        /// and _yPhaseOutList unchecked.
        /// </summary>
        public void InitiPeq(int peqCount)
        {
            PeqCount = peqCount;
            _peqList = new ParametricBand[PeqCount];
            // Sized to _pixl + 1 to match the sample count DrawCurve passes to the native
            // functions.
            _yOutList = new float[_pixl + 1];
            _yPhaseOutList = new float[_pixl + 1];
            for (int i = 0; i < _peqList.Length; i++)
            {
                _peqList[i] = new ParametricBand();
                // Each band starts bypassed (1) at 20 Hz, 0 gain, Q 0 and type 1.
                _peqList[i].Bypass = 1;
                _peqList[i].CenterFrequency = 20;
                _peqList[i].Gain = 0;
                _peqList[i].QValue = 0;
                _peqList[i].Type = 1;
            }
        }

        public void InitiHlp()
        {
            _hLpList = new HighLowPassBand[2];

            // The elements are struct slots of the array, so fields are set in place. Index 0 is
            // the high-pass band (type 0, 20 Hz) and index 1 the low-pass band (type 1, 20000 Hz),
            // both disabled. SetHlp relies on this order.
            _hLpList[0].Enable = 0;
            _hLpList[0].CutoffFrequency = 20;
            _hLpList[0].Slope = 2;
            _hLpList[0].Type = 0;
            _hLpList[1].Enable = 0;
            _hLpList[1].CutoffFrequency = 20000;
            _hLpList[1].Slope = 2;
            _hLpList[1].Type = 1;
        }

        /// <summary>
        /// Runs at the end of OnPaint and reads RCO_X, RCO_Y and std_y from that same paint, plus
        /// FillPoints from OnSizeChanged.
        /// </summary>
        private void DrawCurve(Graphics g)
        {
            // 计算增益曲线
            FilterCurve(_peqList, _peqCount, _hLpList, _hLpList.Length, ref _yOutList[0], _pixl + 1);
            // X spreads the _pixl + 1 samples evenly across TableWidth. Y = OffsetY - (value -
            // _minGain) * _ratio, so with the defaults (OffsetY 208.5, _minGain -50, _ratio 2) a 0
            // value lands at 208.5 - 100 = 108.5.
            PointF[] gain_points = new PointF[_pixl + 1];
            int i, j;
            for (i = 0; i < gain_points.Length; i++)
            {
                gain_points[i].X = OffsetX + ((float)i * TableWidth) / ((float)(_pixl));
                gain_points[i].Y = OffsetY - (_yOutList[i] - _minGain) * _ratio;
                if (gain_points[i].Y > _tableBottom - 1)
                {
                    gain_points[i].Y = _tableBottom - 1;                    // 穿底显示
                }
            }
            // Graphics.DrawCurve draws a cardinal spline through the points, so the line is
            // smoothed between samples.
            g.DrawCurve(curve_pen, gain_points);

            //包络
            FilterPhaseCurve(_peqList, _peqCount, _hLpList, _hLpList.Length, ref _yPhaseOutList[0], _pixl + 1);

            PointF[] phase_points = new PointF[_pixl + 1];

            for (i = 0; i < phase_points.Length; i++)
            {
                phase_points[i].X = OffsetX + ((float)i * TableWidth / ((float)(_pixl)));
                phase_points[i].Y = OffsetY - (_yPhaseOutList[i] - _minGain) * _ratio;
                if (phase_points[i].Y > _tableBottom - 1)
                {
                    phase_points[i].Y = _tableBottom - 1;                    // 穿底显示
                }
            }
            g.DrawCurve(fill_pen, phase_points);

            // 填充增益曲线
            for (i = 0, j = FillPoints.Length - 1; i < gain_points.Length; i++, j--)
            {
                // The gain samples fill FillPoints forward (0..289) and the second curve fills it
                // backward (579 down to 290). The polygon therefore runs left to right along one
                // curve and back along the other, enclosing the band between them; FillPoints must
                // be 2 * (_pixl + 1) long.
                FillPoints[i] = Point.Round(gain_points[i]);
                FillPoints[j] = Point.Round(phase_points[i]);
            }
            g.FillPolygon(fillBrush, FillPoints);
            // 绘制分割线
            g.DrawLine(dPen, RCO_X, _tableTop - 1, RCO_X, _tableBottom);
            g.DrawLine(dPen, 0, RCO_Y, Size.Width, RCO_Y);
            // By now std_y holds whatever value the left-scale loops in OnPaint left, not RCO_Y +
            // 3.
            g.DrawLine(dPen, 0, std_y, Size.Width, std_y);
        }

        /// <summary>
        /// "H" edits slot 0 and "L" edits slot 1. Any other string changes nothing but still
        /// repaints.
        /// </summary>
        public void SetHlp(string HorL, float fc, byte slope, byte bypass)
        {
            // 对高通滤波器做修改
            if (HorL == "H")
            {
                // Enable is the inverse of bypass: bypass 0 gives Enable 1, any other value gives
                // 0.
                _hLpList[0].Enable = (byte)(bypass == 0 ? 1 : 0);  // 高通使能状态
                _hLpList[0].Slope = slope;                  // 高通滤波器斜率
                // The cast to ushort drops any fractional part of fc.
                _hLpList[0].CutoffFrequency = (ushort)fc;   // 高通截止频率
            }

            // 对低通滤波器做修改
            else if (HorL == "L")
            {
                _hLpList[1].Enable = (byte)(bypass == 0 ? 1 : 0);  // 低通使能状态
                _hLpList[1].Slope = slope;                  // 低通滤波器斜率
                _hLpList[1].CutoffFrequency = (ushort)fc;   // 低通截止频率
            }

            // 更新显示
            Invalidate(new Rectangle(0, 0, Width, Height), false);
        }

        /// <summary>
        /// eqIndex must lie within _peqList. Unlike SetHlp, bypass is stored exactly as given, not
        /// inverted.
        /// </summary>
        public void SetEq(int eqIndex, byte type, float fc, float gain, float Qvalue, byte bypass)
        {
            _peqList[eqIndex].Bypass = bypass;      // eq 使能状态
            _peqList[eqIndex].QValue = Qvalue;      // eq q值
            _peqList[eqIndex].Gain = gain;          // eq 增益状态
            // The fc value passes through ushort before being widened to the uint field, so
            // fractional Hz are dropped.
            _peqList[eqIndex].CenterFrequency = (ushort)fc;      // eq 中心截止频率
            _peqList[eqIndex].Type = type;          // eq 类型

            Invalidate(new Rectangle(0, 0, Width, Height), false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background colour is reset on every paint, so a BackColor set from outside does
            // not last.
            BackColor = Color.FromArgb(255, 41, 41, 48);
            Graphics g;
            g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            base.OnPaint(e);

            // 31 points give 30 vertical lines about 15.9 px apart on the default 493-px table.
            // Each is drawn as a dark line plus a lighter one a pixel to its left.
            float size = TableWidth / _eqPointList.Length;              // 小段宽度
            for (int i = 0; i < _eqPointList.Length - 1; i++)
            {
                g.DrawLine(dPen, (size * (i + 1)), TableTop - 1, size * (i + 1), TableBottom);
                g.DrawLine(bPen, size * (i + 1) - 1, TableTop - 2, size * (i + 1) - 1, TableBottom + 1);
            }

            // 31 - 10 = 21 rows, about 9.52 px apart on the 200-px table. The same 21 divides the
            // left-scale step below.
            float hSize = TableHeight / (_eqPointList.Length - 10);     // 小格高度
            for (int i = 0; i < _eqPointList.Length - 10; i++)
            {
                g.DrawLine(dPen, TableLeft, (hSize * (i + 1)), TableRight, hSize * (i + 1));
                g.DrawLine(bPen, 0, (hSize * (i + 1)) - 1, TableRight + 1, hSize * (i + 1) - 1);
            }

            for (int i = 0; i < 5; i++)
            {
                g.DrawLine(dPen, TableLeft - 1, TableTop, TableLeft - 1, TableBottom);
            }

            // With a 550 x 230 control these are 115, 118, 275 and 17. DrawCurve and the handle
            // rings read them later in this paint.
            RCO_Y = Height / 2;
            std_y = RCO_Y + 3;                                  // 50dB 刻度
            RCO_X = Width / 2;
            buttonleft = 34 / 2;

            g.DrawLine(bPen, 2, RCO_Y, 8, RCO_Y);               // 左布齐
            g.DrawLine(bPen, 1, std_y, 8, std_y);               // 50dB左对齐
            g.DrawLine(bPen, Width - 8, RCO_Y, Width, RCO_Y);   // 右对齐
            g.DrawLine(bPen, Width - 8, std_y, Width - 2, std_y);   // 右对齐
            g.DrawLine(bPen, RCO_X + 1, TableTop, RCO_X + 1, 8);
            g.DrawLine(dPen, RCO_X + 2, TableTop, RCO_X + 2, 8);
            g.DrawLine(bPen, RCO_X + 1, TableBottom, RCO_X + 1, Height - 5);

            // New pens are created on every paint.
            Pen tickerPen = new Pen(TickColor, 1);
            Pen darkPen = new Pen(DarkLineColor, 1);
            Pen brightPen = new Pen(BrightLineColor, 1);

            // 绘制刻度
            g.DrawLine(tickerPen, OffsetX, _tableBottom, OffsetX, _tableBottom + 3);
            // Label under sample 0, centred on OffsetX.
            string length_string = _minGain.ToString();
            SizeF size_1 = g.MeasureString(length_string, m_font);
            g.DrawString(length_string, m_font, new SolidBrush(TickColor), OffsetX - size_1.Width / 2, _tableBottom + 5);

            // The first condition holds every _pixl / 10 = 28 samples, at i = 27, 55, 83 … 279,
            // which gives 10 ticks. The bottom label is _minGain + _steptGain * (i + 1).
            for (int i = 0; i <= _pixl - 2; i++)                                                // 底部刻度与数值
            {
                if (i != 0 && (i + 1) % (_pixl / 10) == 0)
                {
                    g.DrawLine(tickerPen, _pStepList[i], _tableBottom, _pStepList[i], _tableBottom + 5);
                    length_string = (_minGain + _steptGain * (i + 1)).ToString();
                    size_1 = g.MeasureString(length_string, m_font);
                    g.DrawString(length_string, m_font, new SolidBrush(TickColor), _pStepList[i] - size_1.Width / 2, _tableBottom + 5);
                    // Only the final branch reads this table; the other branches set their label
                    // directly.
                    string[] xList = { "20", "50", "100", "500", "1k", "2k", "5k", "10k", "20k", };
                    string xCoord = "";

                    // With _pixl 289 the thresholds are 28.9, 57.8, 144.5, 173.4, 202.3 and 231.2.
                    // So i = 27 gives "20", 55 gives "50", 83 to 139 give "100", 167 gives "500",
                    // 195 gives "1k" and 223 gives "2k". The final branch covers 251 and 279.
                    if (i <= _pixl / 10f)
                    {
                        xCoord = "20";
                    }
                    else if (i <= _pixl / 5f && i > _pixl / 10f)
                    {
                        xCoord = "50";
                    }
                    else if (i <= _pixl / 2f && i > _pixl / 5f)
                    {
                        xCoord = "100";

                        // From the "100" range on, each tick also gets a full-height grid line at
                        // the next sample, _pStepList[i + 1]. Since i ≤ 287, that index stays in
                        // range.
                        g.DrawLine(darkPen, _pStepList[i + 1], TableTop - 1, _pStepList[i + 1], TableBottom);
                        g.DrawLine(bPen, _pStepList[i + 1] - 1, TableTop - 1, _pStepList[i + 1] - 1, TableBottom);
                    }
                    else if (i <= _pixl * (3 / 5f) && i > _pixl / 2f)
                    {
                        xCoord = "500";
                        g.DrawLine(darkPen, _pStepList[i + 1], TableTop - 1, _pStepList[i + 1], TableBottom);
                        g.DrawLine(bPen, _pStepList[i + 1] - 1, TableTop - 1, _pStepList[i + 1] - 1, TableBottom);
                    }
                    else if (i <= _pixl * (7 / 10f) && i > _pixl * (3 / 5f))
                    {
                        xCoord = "1k";
                        g.DrawLine(darkPen, _pStepList[i + 1], TableTop - 1, _pStepList[i + 1], TableBottom);
                        g.DrawLine(bPen, _pStepList[i + 1] - 1, TableTop - 1, _pStepList[i + 1] - 1, TableBottom);
                    }
                    else if (i <= _pixl * (4 / 5f) && i > _pixl * (7 / 10f))
                    {
                        xCoord = "2k";
                        g.DrawLine(darkPen, _pStepList[i + 1], TableTop - 1, _pStepList[i + 1], TableBottom);
                        g.DrawLine(bPen, _pStepList[i + 1] - 1, TableTop - 1, _pStepList[i + 1] - 1, TableBottom);
                    }
                    else if (i <= _pixl * (9 / 10f) && i > _pixl * (4 / 5f))
                    {
                        xCoord = "5k";
                        g.DrawLine(darkPen, _pStepList[i + 1], TableTop - 1, _pStepList[i + 1], TableBottom);
                        g.DrawLine(bPen, _pStepList[i + 1] - 1, TableTop - 1, _pStepList[i + 1] - 1, TableBottom);
                    }
                    else if (i > _pixl * (4 / 5f))
                    {
                        // Picks the label by block number: i / 28, with the default _pixl; the
                        // last block (i = 279) shows the last label.
                        xCoord = xList[Math.Min(i / ((int)(_pixl) / 10), xList.Length - 1)];
                        g.DrawLine(darkPen, _pStepList[i + 1], TableTop - 1, _pStepList[i + 1], TableBottom);
                        g.DrawLine(bPen, _pStepList[i + 1] - 1, TableTop - 1, _pStepList[i + 1] - 1, TableBottom);
                    }
                    // The top label is centred between samples i and i + 1, 13 px above the table.
                    g.DrawString(xCoord, m_font, new SolidBrush(TickColor), (_pStepList[i] + _pStepList[i + 1]) / 2 - 6, _tableTop - 13);
                }
            }
            // Extra tick at sample 21: 29.5 + 21 * 493 / 289 ≈ 65.3 px, labelled "20k" below.
            g.DrawLine(tickerPen, OffsetX + ((float)21 * TableWidth) / ((float)(_pixl)), OffsetY, OffsetX + ((float)21 * TableWidth) / ((float)(_pixl)), TableBottom + 3);

            length_string = "20k";
            size_1 = g.MeasureString(length_string, m_font);
            g.DrawString(length_string, m_font, new SolidBrush(TickColor), OffsetX + ((float)21 * TableWidth) / ((float)(_pixl)) - size_1.Width / 2, TableBottom + 5);

            // Walks upward from std_y (118 by default), drawing a row with its label at each step
            // while std_y stays at or below _tableTop. Each label is the row's pixel y. With the
            // defaults the rows are 118, 100, 82 … 10, and the loop stops at -8.
            while (true)                                                        // 左边的刻度与数值
            {
                length_string = ((int)std_y).ToString();
                if (std_y >= _tableTop)
                {
                    g.DrawLine(darkPen, _tableLeft, std_y, _tableRight, std_y);
                    g.DrawLine(bPen, _tableLeft - 1, std_y - 1, _tableRight + 1, std_y - 1);
                    g.DrawLine(tickerPen, _tableLeft - 2, std_y, _tableLeft, std_y);
                    size_1 = g.MeasureString(length_string, m_font);
                    g.DrawString(length_string, m_font, new SolidBrush(TickColor), _tableLeft - size_1.Width, std_y - 8);

                    // The step is computed in pixels and truncated twice: (int)(100 / 21f * 199) =
                    // 947, then 947 / 50 = 18 by integer division.
                    std_y -= (int)(((float)(_maxTickGain * 2) / ((float)(_eqPointList.Length - 10)) * (_tableBottom - _tableTop - 1))) / _maxTickGain;
                }
                else
                {
                    break;
                }
            }

            // Restarts from the value where the upward loop stopped and walks down by the same
            // step, drawing each row again.
            while (std_y <= _tableBottom)
            {
                std_y += (int)(((float)(_maxTickGain * 2) / ((float)(_eqPointList.Length - 10)) * (_tableBottom - _tableTop - 1))) / _maxTickGain;
                length_string = ((int)std_y).ToString();
                g.DrawLine(darkPen, _tableLeft, std_y, _tableRight, std_y);
                g.DrawLine(bPen, _tableLeft - 1, std_y - 1, _tableRight + 1, std_y - 1);
                g.DrawLine(tickerPen, _tableLeft - 2, std_y, _tableLeft, std_y);

                size_1 = g.MeasureString(length_string, m_font);
                g.DrawString(length_string, m_font, new SolidBrush(TickColor), _tableLeft - size_1.Width, std_y - 8);
                // The exit test comes after drawing, so the last row drawn is the first one at or
                // below _tableBottom; with the defaults that is 226.
                if (std_y >= _tableBottom)
                {
                    break;
                }
            }

            SolidBrush linerBrush;

            // 绘制控点
            for (int i = 0; i < _peqCount; i++)
            {
                // The handle sits on the curve at its centre frequency (XAtHz).
                g.DrawLine(darkPen, XAtHz(_peqList[i].CenterFrequency) + TableLeft, TableTop - 1, XAtHz(_peqList[i].CenterFrequency) + TableLeft, TableBottom);
                // Each band gets a vertical grid line through its handle, using the same
                // dark-plus-light pair as the grid.
                g.DrawLine(bPen, XAtHz(_peqList[i].CenterFrequency) + TableLeft - 1, TableTop - 2, XAtHz(_peqList[i].CenterFrequency) + TableLeft - 1, TableBottom + 1);

                // The handle's gain is mapped over TableHeight - 1. With the defaults, gain 0
                // gives 209.5 - 50 * 199 / 100 = 110. OnMouseWheel hit-tests with this same
                // formula.
                g.DrawLine(darkPen, TableLeft, (TableBottom) - ((_peqList[i].Gain - MinGain) * (TableBottom - TableTop - 1)) / (MaxGain - MinGain), TableRight, (TableBottom) - ((_peqList[i].Gain - MinGain) * (TableBottom - TableTop - 1)
) / (MaxGain - MinGain));
                g.DrawLine(bPen, TableLeft - 1, (TableBottom) - ((_peqList[i].Gain - MinGain) * (TableBottom - TableTop - 1)) / (MaxGain - MinGain) - 1, TableRight + 1, (TableBottom) - ((_peqList[i].Gain - MinGain) * (TableBottom - TableTop - 1)
) / (MaxGain - MinGain) - 1);
                if (_peqBtnColorList[i] == Color.FromArgb(80, 255, 72, 72))
                {
                    linerBrush = new SolidBrush(Color.FromArgb(120, _peqBtnColorList[i].R, _peqBtnColorList[i].G, _peqBtnColorList[i].B));
                }
                else
                {
                    linerBrush = new SolidBrush(Color.FromArgb(120, 255, 72, 72));
                }

                // An 11-px disc centred on the handle point.
                g.FillPie(linerBrush, XAtHz(_peqList[i].CenterFrequency) - 5 + TableLeft, (TableBottom) - ((_peqList[i].Gain - MinGain) * (TableBottom - TableTop - 1)) / (MaxGain - MinGain) - 5, 11, 11, 0f, 360);
            }
            // A second pass, so every ring is drawn over all first-pass discs and lines.
            for (int i = 0; i < _peqCount; i++)
            {
                // When all bands are bypassed each handle is a grey 17-px disc with no centre dot.
                if (AllByPass)
                {
                    g.FillPie(new SolidBrush(Color.FromArgb(80, 85, 85, 92)), XAtHz(_peqList[i].CenterFrequency) - buttonleft / 2 + TableLeft,
                    (TableBottom) - ((_peqList[i].Gain - MinGain) * (TableBottom - TableTop - 1)) / (MaxGain - MinGain) - buttonleft / 2, buttonleft, buttonleft, 0f, 360);
                }
                else
                {
                    // Otherwise the ring uses the band's colour at alpha 80, with a 4-px white dot
                    // at the centre.
                    g.FillPie(new SolidBrush(Color.FromArgb(80, _peqBtnColorList[i].R, _peqBtnColorList[i].G, _peqBtnColorList[i].B)), XAtHz(_peqList[i].CenterFrequency) - buttonleft / 2 + TableLeft,
                    (TableBottom) - ((_peqList[i].Gain - MinGain) * (TableBottom - TableTop - 1)) / (MaxGain - MinGain) - buttonleft / 2, buttonleft, buttonleft, 0f, 360);

                    g.FillPie(new SolidBrush(Color.White), XAtHz(_peqList[i].CenterFrequency) - 2 + TableLeft,
                    (TableBottom) - ((_peqList[i].Gain - MinGain) * (TableBottom - TableTop - 1)) / (MaxGain - MinGain) - 2, 4, 4, 0f, 360);
                }
            }

            // 绘制H 、L
            g.DrawLine(brightPen, TableLeft + 5, TableTop + 5, TableLeft + 5, TableTop + 17);
            // Small line glyph in the top-left corner of the table.
            g.DrawLine(brightPen, TableLeft + 5, TableTop + 5, TableLeft + 20, TableTop + 5);
            g.DrawLine(brightPen, TableLeft + 5, TableTop + 11, TableLeft + 17, TableTop + 11);

            // Matching glyph in the top-right corner.
            g.DrawLine(brightPen, TableRight - 18, TableTop + 5, TableRight - 18, TableTop + 17);
            g.DrawLine(brightPen, TableRight - 18, TableTop + 5, TableRight - 5, TableTop + 5);
            g.DrawLine(brightPen, TableRight - 18, TableTop + 11, TableRight - 8, TableTop + 11);
            g.DrawLine(brightPen, TableRight - 18, TableTop + 17, TableRight - 5, TableTop + 17);

            // 主曲线控制点
            DrawCurve(g);
        }

        /// <summary>
        /// Resizes only the drawing buffers. The table edges set in InitializeComponent are not
        /// recomputed here.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            FillY_out = new float[_pixl + 1];
            // Shifting by 1 doubles the count: 2 * 290 = 580 points for the two-curve polygon.
            FillPoints = new Point[(_pixl + 1) << 1];
            // 2 * (10 << 1) = 40 when PeqCount is 10.
            Start_EndPoints = new Point[2 * (PeqCount << 1)];
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// 频率在曲线上的横坐标 (相对 TableLeft): 曲线的第 k 点 (共 _pixl + 1 点, 20Hz..20kHz 对数刻度)
        /// 画在 k · TableWidth / _pixl
        /// </summary>
        private float XAtHz(float hz)
        {
            // 200 Hz gives log(10) / log(1000) = 1/3, times 290 ≈ 96.67 samples, times 493 / 289 ≈
            // 164.9 px. Anything below 20 Hz clamps to 0.
            return (float)(Math.Log(Math.Max(hz, 20f) / 20.0) / Math.Log(1000.0) * (_pixl + 1)) * TableWidth / _pixl;
        }

        /// <summary>
        /// 滚轮调 Q: 鼠标下 (控点中心 8 像素内, 中心同 OnPaint 所画) 的 eq 段的 Q 值每格增减
        /// EqItem.QStep (EqItem.MinQ..MaxQ), 写入 PeqList; 重画时曲线随之重算
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Runs from the highest index down because later bands are painted on top. Where
            // handles overlap, the one visible on top is matched first. The bound also covers a
            // null _peqList, and a zero Delta skips the loop.
            for (int i = Math.Min(_peqCount, _peqList == null ? 0 : _peqList.Length) - 1; i >= 0 && e.Delta != 0; i--)
            {
                float x = XAtHz(_peqList[i].CenterFrequency) + TableLeft;
                float y = (TableBottom) - ((_peqList[i].Gain - MinGain) * (TableBottom - TableTop - 1)) / (MaxGain - MinGain);
                // The hit area is a 17 x 17 square around the handle centre, computed exactly as
                // in OnPaint.
                if (Math.Abs(e.X - x) > 8 || Math.Abs(e.Y - y) > 8)
                    continue;
                // Only the sign of Delta counts, so each wheel event moves Q by one step whatever
                // the wheel distance.
                _peqList[i].QValue = Math.Max(EqItem.MinQ, Math.Min(EqItem.MaxQ, _peqList[i].QValue + Math.Sign(e.Delta) * EqItem.QStep));
                Invalidate();
                // Returning after the first hit means at most one band changes per event.
                return;
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the drawing defaults. The table edges come from Width and Height at construction
        /// time: 28.5..521.5 by 9.5..209.5 for a 550 x 230 control. _pixl is 289, gain runs from
        /// -50 to 50, and PeqCount is 10.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._peqBtnColorList = new List<Color>();
            dPen = new Pen(Color.FromArgb(20, 20, 20));
            bPen = new Pen(Color.FromArgb(66, 66, 76));
            curve_pen = new Pen(Color.FromArgb(255, 255, 255), 1.0f);
            _mainCurveColor = Color.FromArgb(255, 255, 91, 91);
            fillBrush = new SolidBrush(Color.FromArgb(120, 0x48, 0x47, 0x4F));
            fill_pen = new Pen(Color.FromArgb(180, 0x55, 0x55, 0x5c), 1.0f);
            m_font = new Font("微软雅黑", 7.5f);
            _tableLeft = 28.5f;
            _tableRight = Width - 28.5f;
            _tableTop = 9.5f;
            _tableBottom = Height - 20.5f;
            _decCount = 31;
            _eqPointList = new Point[31];
            _darkLineColor = Color.FromArgb(0x28, 0x27, 0x32);
            _tickColor = Color.FromArgb(0x1f, 0x27, 0x32);
            _brightLineColor = Color.FromArgb(0x3f, 0x42, 0x4f);
            _pixl = 289;
            _maxTickGain = 50;
            _minGain = -50;
            _maxGain = 50;
            _steptGain = 10;
            PeqCount = 10;
            this.SetStyle(ControlStyles.DoubleBuffer |
                        ControlStyles.UserPaint |
                        ControlStyles.AllPaintingInWmPaint,
                        true);
        }

        #region Variable
        /// <summary>
        /// Dark and light grid pens, drawn in pairs one pixel apart throughout OnPaint.
        /// </summary>
        private Pen dPen;
        private Pen bPen;

        private List<Color> _peqBtnColorList;

        private Pen curve_pen;
        private Color _mainCurveColor;

        private SolidBrush fillBrush;
        private Pen fill_pen;

        private Font m_font;

        private float _tableLeft;
        private float _tableRight;
        private float _tableTop;
        private float _tableBottom;
        private int _decCount;

        /// <summary>
        /// Only its Length (31) is ever read: it sets the grid counts and the left-scale step.
        /// </summary>
        private Point[] _eqPointList;
        private Color _darkLineColor;
        private Color _tickColor;
        private Color _brightLineColor;

        private float[] _pStepList;         // 小格的偏移量列表
        private int _minTickGain;           // 刻度的最小增益值
        private int _maxTickGain;           // 刻度的最大增益值
        private int _minGain;               // 控件的最小增益值
        private int _maxGain;               // 控件的最大增益值
        private int _steptGain;             // 刻度的增益步进值                                                

        /// <summary>
        /// The number of curve segments. All sample buffers hold _pixl + 1 values.
        /// </summary>
        private int _pixl;                  // 控件重绘的像素
        /// <summary>
        /// Written by the native FilterCurve and read back by DrawCurve.
        /// </summary>
        private float[] _yOutList;
        private float[] _yPhaseOutList;
        private float _ratio;               // 增益与实际高度比值

        private int _peqCount;
        private ParametricBand[] _peqList;
        private HighLowPassBand[] _hLpList;

        private bool _allByPass;            // 指示均衡器是否全部旁通

        #endregion

        /// <summary>
        /// Set in OnPaint and read by DrawCurve later in the same paint.
        /// </summary>
        private int RCO_Y;
        private int std_y;
        private int RCO_X;
        /// <summary>
        /// The diameter of the outer handle ring, also used in OnPaint to centre it.
        /// </summary>
        private int buttonleft;

        private float[] FillY_out;
        private Point[] FillPoints;
        private Point[] Start_EndPoints;
        // 滤波器参数
        public struct HighLowPassBand
        {
            public ushort CutoffFrequency;  //截止频率
            public byte Type;           //滤波器类型  0 高通, 1 低通
            public byte Slope;          // 斜率
            public byte Enable;         // 使能状态
        }

        // eq参数
        public struct ParametricBand
        {
            /// <summary>
            /// Stored as uint, but SetEq fills it through a ushort cast.
            /// </summary>
            public uint CenterFrequency;    // 中心截止频率
            public float Gain;          // 增益
            public float QValue;        // Q值
            public byte Type;           // 类型
            public byte Bypass;         // 使能状态
        }

        #region components
        /// <summary>
        /// The container that Dispose releases.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion

    }
}
