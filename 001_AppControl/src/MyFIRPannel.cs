/*
 * Renders a frequency-response chart into an off-screen bitmap, then copies it to the screen or to
 * a host Graphics. CallSizeChanged runs on every resize: it lays out the plot table and recreates
 * the bitmap, its Graphics and the fill buffers. Painting does nothing until the control has been
 * laid out at a size above 100×100. DrawCurve turns each coefficient set in Data into magnitude
 * points (MagLineData) and phase values (the static PhaseList), then PaintToGraphics draws
 * borders, rules, the visible curve, the fill and labels. OnPaint, Draw and PaintToBitmap all go
 * through PaintToGraphics.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace AppControl
{
    [DefaultProperty("Items"), DefaultEvent("SelectedIndexChanged")]
    public class MyFIRPannel : PictureBox, IText
    {
		/// <summary>
		/// Processed data set
		/// </summary>
		public Dictionary<string, float[]> Data = new Dictionary<string, float[]>();
        /// <summary>
        /// Magnitude polylines per key, in control pixels, with one point per dF frequency.
        /// DrawCurve replaces them; PaintToGraphics draws only the entry under "HeadphoneFIRData".
        /// </summary>
        public Dictionary<string, PointF[]> MagLineData = new Dictionary<string, PointF[]>();
        public Dictionary<string, PointF[]> PhaseLineData = new Dictionary<string, PointF[]>();
        /// <summary>
        /// Record whether the earphone is modified after FIR is calculated
        /// </summary>
        public Dictionary<string, bool> ModifyList = new Dictionary<string, bool>();
		public static Dictionary<string, float[]> OutList = new Dictionary<string, float[]>();
        /// <summary>
        /// Static, so every panel shares it. It holds phase in degrees per key, written by
        /// DrawCurve and read by each panel's paint to build the fill; its keys match Data.
        /// </summary>
        static Dictionary<string, float[]> PhaseList = new Dictionary<string, float[]>();
        public static Dictionary<string, bool> ModList = new Dictionary<string, bool>();
        /// <summary>
        /// Sample rate in kHz. DrawCurve multiplies it by 1000, so the default 192 reaches
        /// FirResponse as 192000 Hz.
        /// </summary>
        public int SampleRate = 192;
		#region 附属属性
        [Description("The text associated with the control."), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Appearance")]
		public override string Text
		{
			// Text always reads empty (never null: Mono creates the window with it) and ignores writes. The chart shows no caption text.
			get { return ""; }
			set
			{
			}
		}
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Appearance"), Browsable(true), Description("The font used to display text in the control.")]
        public override System.Drawing.Font Font
        {
            // Writes are ignored and reads give null; the labels use fonts created inside
            // PaintToGraphics.
            set
            {
                
            }
            get
            {
                return null;
            }
        }
        [Description("字体颜色"), Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color FontColor
        {
            // Always reads White; writes are discarded.
            get { return Color.White; }
            set
            {
                
            }
        }
        public Font TextFont
        {
            get { return _btnTextFont; }
            set
            {
                _btnTextFont = value;
                Invalidate();
            }
        }
        public Color ChnFontColor
        {
            get { return _chnColor; }
            set
            {
                _chnColor = value;
                Invalidate();
            }
        }
        public Font ChnFont
        {
            get { return _chnFont; }
            set
            {
                _chnFont = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Turns the frequency labels under RCO_Y on or off.
        /// </summary>
        public bool IsDrawText
        {
            get { return _isDrawText; }
            set
            {
                _isDrawText = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Setting an edge moves the plot frame but doesn't repaint, and CallSizeChanged overwrites
        /// all four edges on the next resize.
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
        /// <summary>
        /// Derived from the edges; at the default 900×300 size this is 830 − 30 = 800.
        /// </summary>
        public float TableWidth
        {
            get { return _tableRight - _tableLeft; }
        }
        public float TableHeight
        {
            get { return _tableBottom - _tableTop; }
        }
        /// <summary>
        /// OffsetX and OffsetY mirror the table's left and top edges.
        /// </summary>
        public float OffsetX
        {
            get { return _tableLeft; }
        }
        public int DecCount
        {
            get { return _decCount; }
            set { _decCount = value; }
        }
        public float OffsetY
        {
            get { return _tableTop; }
        }
        public Color DarkLineColor
        {
            get { return _darkLineColor; }
            set
            {
                _darkLineColor = value;
                // Keeps dPen in step with the property; dPen draws the bottom and right borders
                // and the horizontal rules.
                dPen.Color = value;
                Invalidate();
            }
        }
        public Color TickColor
        {
            get { return _tickColor; }
            set
            {
                _tickColor = value;
                Invalidate();
            }
        }
        public Color BrightLineColor
        {
            get { return _brightLineColor; }
            set
            {
                _brightLineColor = value;
                Invalidate();
            }
        }
        [Description("可控曲线颜色"), Category("附加属性")]
        public Color MainCurveColor
        {
            get { return _mainCurveColor; }
            set
            {
                _mainCurveColor = value;
                Invalidate();
            }
        }
        [Description("小格的偏移量集"), Category("附加属性")]
        public float[] pStepList
        {
            get { return _pStepList; }
        }
        [Description("刻度最小增益"), Category("附加属性")]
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
        [Description("指示纵向多少格画一度数字"), Category("附加属性")]
        public int TickStept
        {
            get { return _tickStept; }
            set { _tickStept = value; }
        }
        [Category("附加属性"), Description("频率保留的小数位")]
        public byte FcPlaces
        {
            get { return _fcPlaces; }
            set { _fcPlaces = value; }
        }
        [Category("附加属性"), Description("是否显示相位曲线")]
        public bool ShowPhase
        {
            get { return _showPhase; }
            set
            {
                _showPhase = value;
                Invalidate();
            }
        }
        /// <summary>
        /// During paint a key counts only if its value is true and it has more than 8 characters;
        /// its text from character 9 on is then compared with CurChannel.
        /// </summary>
        public Dictionary<string, bool> VisibleList
        {
            get { return _visbleList; }
            set
            {
                _visbleList = value;
                Invalidate();
            }
        }
        public string CurChannel { get; set; }
        protected override Size DefaultSize
        {
            get { return new Size(900, 300); }
        }
        public Dictionary<int, Color> ColorList
        {
            get { return _colorList; }
            set { _colorList = value; }
        }
		#endregion
		/// <summary>
		/// Graphic control
		/// </summary>
		private Graphics grpLine;
		/// <summary>
		/// Bitmap control
		/// </summary>
		private Bitmap bmpLine;
        /// <summary>
        /// List of text displayed on base drawing
        /// </summary>
        private Dictionary<string, string> _textList = new Dictionary<string, string>();
        private Color[] colorlist = new Color[] { StringFactory.COLOR_PEQ_0,StringFactory.COLOR_PEQ_1, StringFactory.COLOR_PEQ_2, StringFactory.COLOR_PEQ_3, StringFactory.COLOR_PEQ_4,StringFactory.COLOR_PEQ_5,StringFactory.COLOR_PEQ_6,StringFactory.COLOR_PEQ_7,StringFactory.COLOR_PEQ_8,StringFactory.COLOR_PEQ_9};

        List<Color> _peqBtnColorList = new List<Color>();
        /// <summary>
        /// Background color list
        /// </summary>
        public Dictionary<string, Color> LineColorList;
        /// <summary>
        /// Dark line. The color of the bottom and right border
        /// </summary>
        Pen dPen;
        /// <summary>
        /// Bright line. The color of the left and top border
        /// </summary>
        Pen bPen = new Pen(StringFactory.COLOR_FIR_CTRL_HEART_GRAY, 1);
        Pen curve_pen;
        Pen phcurve_pen;
        /// <summary>
        /// Translucent white (alpha 20), used to fill the rectangle below RCO_Y during the phase
        /// pass. FillBrush can replace it.
        /// </summary>
        SolidBrush fillBrush = new SolidBrush(Color.FromArgb(20, 255, 255, 255));
        /// <summary>
        /// Draws the short rule along RCO_Y on the right side each time a fill is made.
        /// </summary>
        Pen fill_pen = new Pen(Color.FromArgb(128, 192, 192, 192), 1);
        private Font m_font;
        MyContextMenuStrip _ctextMenu;
        private float _tableLeft;
        private float _tableRight;
        private float _tableTop;
        private float _tableBottom;
        /// <summary>
        /// 保留小数点后几位
        /// </summary>
        private int _decCount = 1;
        private int _tickStept = 1;
        private Color _darkLineColor = Color.Gray;
        /// <summary>
        /// Gray dashed lines inside
        /// </summary>
        private Color _tickColor = Color.Gray;
        /// <summary>
        /// White lines on the inside
        /// </summary>
        private Color _brightLineColor = Color.White;
        private Color _chnColor = Color.White;
        private float[] _pStepList;
        private int _minTickGain;
        private int _maxTickGain;
        private int _minGain;
        private int _maxGain;
        /// <summary>
        /// 增益步进值
        /// </summary>
        private int _steptGain;
        /// <summary>
        /// 频率小数点后保留几位
        /// </summary>
        private byte _fcPlaces;
        /// <summary>
        /// Smaller of width and height, set by CallSizeChanged.
        /// </summary>
        private int _pixl;
        float[] _yOutList;
        float[] _yPhaseOutList;
        private float _ratio;
        private float _phaseRatio;
        private Point[] _eqPointList;
        private Point[] _phasePointList;
        private bool _showPhase;
        private bool _isDrawText = true;
        private Font _btnTextFont;
        private Font _chnFont;
        private Color _fontColor;
        private Color _mainCurveColor;
        private Dictionary<string, bool> _visbleList;
        private PointF p,p1;
        Bitmap bmpBuff;
        private Dictionary<string, bool> _allVisible;
        private MyContextMenuStrip CtextMenu;
        /// <summary>
        /// Layout marks set by CallSizeChanged. PaintToGraphics recomputes locals of the same names
        /// from Size on each call.
        /// </summary>
        private int RCO_Y;
        private int std_y;
        private int RCO_X;
        private int buttonleft;
        private Dictionary<int, Color> _colorList;
        /// <summary>
        /// Buffers allocated in CallSizeChanged with 512 entries each. The phase loop indexes them
        /// by j, which never exceeds 255.
        /// </summary>
        private float[] FillY_out;
        private Point[] FillPoints;
        /// <summary>
        /// 截止0.1k-20k范围内的点
        /// </summary>
        private Point[] Start_EndPoints;
        /// <summary>
        /// dPen is built here from _darkLineColor, so DarkLineColor can recolor it later.
        /// </summary>
        public MyFIRPannel()
        {
            dPen = new Pen(_darkLineColor, 1);
        }
        /// <summary>WPF 宿主用: 按给定尺寸创建并布局</summary>
        public MyFIRPannel(int width, int height) : this()
        {
            // Sets the size and lays out at once, so the bitmap exists before a host calls Draw.
            Size = new Size(width, height);
            CallSizeChanged();
        }
        /// <summary>WPF 宿主逐个绘制的曲线面板, 键为通道名</summary>
        public Dictionary<string, MyFIRPannel> Hlpf = new Dictionary<string, MyFIRPannel>();
        /// <summary>把本面板画到宿主的 Graphics 上 (同 OnPaint: 先画到 bmpLine, 再一次拷贝)</summary>
        public void Draw(Graphics g)
        {
            // Renders into the internal bitmap first. If the control was never laid out above
            // 100×100, grpLine and bmpLine are null and nothing is rendered or copied.
            PaintToGraphics(grpLine);
            if (g != null && bmpLine != null)
                g.DrawImage(bmpLine, 0, 0);
        }
        /// <summary>
        /// Background, borders, rules and text always go to grpLine. Only the curve, fill and fill
        /// rule go to g, so passing grpLine puts everything in one bitmap.
        /// </summary>
        public void PaintToGraphics(Graphics g)
        {
            if (g == null || grpLine == null)
                return;
            // Recomputed from Size on each call with the same ratios as CallSizeChanged. At
            // 900×300 they give RCO_Y 200, std_y 100, RCO_X 600 and buttonleft 45.
            int RCO_Y = (int)(Size.Height * (2 / 3.0f));
            int std_y = (int)(Size.Height * (1 / 3.0f));
            int RCO_X = (int)(Size.Width * (2 / 3.0f));
            int buttonleft = (int)(Size.Width * (1 / 20.0f));
            #region Drawing elements on coordinates
            //绘制FIR基底映像图
            grpLine.SmoothingMode = SmoothingMode.AntiAlias;//设置平滑
            grpLine.CompositingQuality = CompositingQuality.HighQuality;
            grpLine.InterpolationMode = InterpolationMode.HighQualityBilinear;
            // Clearing first starts each paint from the background color, so earlier curves don't
            // linger.
            grpLine.Clear(StringFactory.COLOR_FIR_CHN_BACK);

            //画边界线
            grpLine.DrawLine(bPen, TableLeft, TableTop, TableLeft, TableBottom);
            grpLine.DrawLine(bPen, TableLeft, TableTop, TableRight, TableTop);
            grpLine.DrawLine(dPen, TableLeft, TableBottom, TableRight, TableBottom);
            grpLine.DrawLine(dPen, TableRight, TableTop, TableRight, TableBottom);
            //Draw bottom
            grpLine.DrawLine(dPen, RCO_X, TableBottom + 1, RCO_X, TableBottom + 1);
            // Two horizontal rules across the table, at two thirds and at one third of the control
            // height.
            grpLine.DrawLine(dPen, TableLeft, RCO_Y, TableRight, RCO_Y);
            grpLine.DrawLine(dPen, TableLeft, std_y, TableRight, std_y);

            // Legend box to the right of the table, 60 px wide and 15 px high per _textList entry;
            // at 900 px wide it starts at x 850.
            RectangleF rect = new RectangleF(TableRight + 20, TableTop - 20, 60, 15 * _textList.Count);

            GraphicsUtils.Circle(grpLine, Color.Yellow, 150, -90);

            List<PointF> pList = new List<PointF>();
            if (_visbleList != null && _visbleList.Count > 0)
            {
                // Keys are copied to an array so they can be walked backward, last key first.
                var keyList = new string[_visbleList.Count];
                _visbleList.Keys.CopyTo(keyList, 0);
                for (int i = keyList.Length - 1; i >= 0; i--)
                {
                    var key = keyList[i];
                    // Substring(9) needs at least 9 characters, which this check ensures.
                    // "HeadphoneFIRData" yields "FIRData", so that curve is drawn only when
                    // CurChannel equals "FIRData".
                    if (key.Length > 8)
                    {
                        if (_visbleList[key])
                            if (key.Substring(9) == CurChannel)
                            {
                                if (key == "HeadphoneFIRData")
                                {
                                    // A key with no magnitude data yet, for example before
                                    // DrawCurve has run, is skipped.
                                    if (!this.MagLineData.ContainsKey(key) || this.MagLineData[key] == null)
                                        continue;
                                    var pointArr = this.MagLineData[key];
                                    List<PointF> pList1 = new List<PointF>();

                                    // Each pair of neighbouring points becomes its own two-point
                                    // path, drawn 2 px wide in blue.
                                    using (Pen pen = new Pen(Color.FromArgb(0, 186, 255), 2))
                                    {
                                        for (int j = 0; j < pointArr.Length - 1; j++)
                                        {
                                            pList1.Clear();
                                            pList1.Add(pointArr[j]);
                                            pList1.Add(pointArr[j + 1]);
                                            using (GraphicsPath p = new GraphicsPath())
                                            {
                                                p.AddLines(pList1.ToArray());
                                                g.DrawPath(pen, p);
                                            }
                                        }
                                    }
                                    if (key.Substring(9) == CurChannel)
                                    {
                                        pList.Clear();
                                        // The fill pass needs phase values for the same key;
                                        // without them only the two magnitude passes run.
                                        if (PhaseList.ContainsKey(key) && PhaseList[key] != null)
                                        {
                                            var buttomList = new List<PointF>();
                                            // buttomList runs from (RCO_X, RCO_Y) to the right
                                            // edge minus buttonleft and back, so DrawLines traces
                                            // one rule along RCO_Y.
                                            buttomList.Add(new PointF(RCO_X, RCO_Y));
                                            buttomList.Add(new PointF(bmpLine.Width - buttonleft, RCO_Y));
                                            buttomList.Add(new PointF(RCO_X, RCO_Y));
                                            // Fixed fill area below RCO_Y, from buttonleft to
                                            // RCO_X; it doesn't depend on the phase points.
                                            RectangleF RCF = new RectangleF(buttonleft, RCO_Y, RCO_X - buttonleft, bmpLine.Height - RCO_Y);

                                            pList.Clear();
                                            pList1.Clear();
                                            var curList = PhaseList[key];
                                            // Uses at most the first 256 phase values and starts
                                            // at index 1. For example, 512 values give lastIndex
                                            // 255, so j runs from 1 to 255.
                                            int lastIndex = Math.Min(curList.Length, 256) - 1;
                                            int Start_EndPoints_position = 0;
                                            for (int j = 1; j <= lastIndex; j += 1)
                                            {
                                                var point = new PointF(GraphicsUtils.GetXByHz(GraphicsUtils.dF[j]), GraphicsUtils.GetYByDB(curList[j], false));
                                                pList.Add(point);
                                                // pList1 holds the open segment. The first point
                                                // with a finite x opens it, and its position is
                                                // recorded in Start_EndPoints.
                                                if (pList1.Count == 0 && Double.IsInfinity(point.X) != true)
                                                {
                                                    pList1.Add(point);
                                                    Start_EndPoints[Start_EndPoints_position] = Point.Truncate(point);
                                                    Start_EndPoints_position++;
                                                }
                                                // An infinite x closes an open segment. The
                                                // segment's recorded start takes the y of the first
                                                // phase point, that y is stored for this j, a mark
                                                // at x 10 is appended, and the fill and rule are
                                                // drawn.
                                                if (Double.IsInfinity(point.X))
                                                {
                                                    if (pList1.Count > 0)
                                                    {
                                                        Start_EndPoints[Start_EndPoints_position - 1] = new Point(Start_EndPoints[Start_EndPoints_position - 1].X, (int)pList[0].Y);
                                                        FillY_out[j] = Start_EndPoints[Start_EndPoints_position - 1].Y;
                                                        FillPoints[j] = new Point(Start_EndPoints[Start_EndPoints_position - 1].X, (int)FillY_out[j]);
                                                        Start_EndPoints[Start_EndPoints_position] = new Point(10, (int)pList[0].Y);
                                                        Start_EndPoints_position++;
                                                        g.FillRectangle(fillBrush, RCF);
                                                        g.DrawLines(fill_pen, buttomList.ToArray());
                                                        pList1.Clear();
                                                    }
                                                    // Points with an infinite x are never added to a
                                                    // segment.
                                                    continue;
                                                }
                                                else if (Double.IsInfinity(point.Y))
                                                {
                                                    // An infinite y is skipped only while no segment is
                                                    // open; inside a segment it is kept.
                                                    if (pList1.Count == 0)
                                                    {
                                                        continue;
                                                    }
                                                }
                                                // Contains keeps exact duplicates out. The opening
                                                // point is already in pList1 from the check above,
                                                // so it isn't added twice.
                                                if (!pList1.Contains(point))
                                                {
                                                    pList1.Add(point);
                                                }
                                                // The last index closes the segment the same way,
                                                // but its end mark uses the x of dF[lastIndex], and
                                                // the loop stops. A segment is always open when this
                                                // line is reached, so Start_EndPoints_position is at
                                                // least 1.
                                                if (j == lastIndex)
                                                {
                                                    Start_EndPoints[Start_EndPoints_position - 1] = new Point((int)point.X, (int)pList[0].Y);
                                                    FillY_out[j] = Start_EndPoints[Start_EndPoints_position - 1].Y;
                                                    FillPoints[j] = new Point(Start_EndPoints[Start_EndPoints_position - 1].X, (int)FillY_out[j]);
                                                    Start_EndPoints[Start_EndPoints_position] = new Point((int)GraphicsUtils.GetXByHz(GraphicsUtils.dF[lastIndex]), (int)pList[0].Y);
                                                    Start_EndPoints_position++;
                                                    g.FillRectangle(fillBrush, RCF);
                                                    g.DrawLines(fill_pen, buttomList.ToArray());
                                                    pList1.Clear();
                                                    break;
                                                }
                                            }

                                        }

                                        // The magnitude line is drawn again after the fill, so it
                                        // sits on top of it.
                                        using (Pen pen = new Pen(Color.FromArgb(0, 186, 255), 2))
                                        {
                                            for (int j = 0; j < pointArr.Length - 1; j++)
                                            {
                                                pList1.Clear();
                                                pList1.Add(pointArr[j]);
                                                pList1.Add(pointArr[j + 1]);
                                                using (GraphicsPath p = new GraphicsPath())
                                                {
                                                    p.AddLines(pList1.ToArray());
                                                    g.DrawPath(pen, p);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                    }
                }
            }

            // Both fonts are disposed when labelling ends.
            using (Font fontTrick = new Font("微软雅黑", 9f))
            using (Font fontStd = new Font("微软雅黑", 12))
            {
                #region Display the writing in the palette area
                var text = string.Empty;
                if (_textList.ContainsKey("PEQ"))
                {
                    text = _textList["PEQ"];
                    // Needs an entry for CurChannel in GlobalWeakRef.GWeakRef.PeqItemList. The ±
                    // max-dB text is right-aligned in the same box as the left-aligned label.
                    var text2 = "±" + ((PeqItemCollection)GlobalWeakRef.GWeakRef.PeqItemList[CurChannel]).GetMaxDecibels().ToString();
                    var strFormat = new StringFormat();
                    strFormat.Alignment = StringAlignment.Near;
                    grpLine.DrawString(text, fontStd, new SolidBrush(Color.White), rect);
                    strFormat.Alignment = StringAlignment.Far;
                    grpLine.DrawString(text2, fontStd, new SolidBrush(Color.White), rect, strFormat);
                }
                #region Tabs at the bottom
                // Bottom and right-scale labels use fixed pixel offsets from the table's top-left
                // corner, so they don't move with the control's size.
                grpLine.DrawString("200", fontTrick, Brushes.White, TableLeft + 345, TableBottom);
                grpLine.DrawString("1k", fontTrick, Brushes.White, RCO_X, TableBottom);
                grpLine.DrawString("20k", fontTrick, Brushes.White, TableLeft + 805, TableBottom);
                #endregion
                #region Right scale
                grpLine.DrawString("24", fontTrick, Brushes.White, TableLeft + 290, TableTop + 6);
                grpLine.DrawString("12", fontTrick, Brushes.White, TableLeft + 290, TableTop + 100);
                grpLine.DrawString("0", fontTrick, Brushes.White, TableLeft + 290, TableTop + 195);
                #endregion
                #endregion

                #region Display text
                if (_isDrawText)
                {
                    // Labels are the integer parts of seven fixed entries of GraphicsUtils.dF, so
                    // their text depends on that table's values.
                    List<string> str_list = new List<string>() { ((int)GraphicsUtils.dF[10]).ToString(), ((int)GraphicsUtils.dF[98]).ToString(), ((int)GraphicsUtils.dF[178]).ToString(), ((int)GraphicsUtils.dF[266]).ToString(), ((int)GraphicsUtils.dF[354]).ToString(), ((int)GraphicsUtils.dF[442]).ToString(), ((int)GraphicsUtils.dF[504]).ToString() };

                    float total_x = 0;

                    List<PointF> locationList = new List<PointF>();
                    foreach (var str in str_list)
                    {
                        // Label width in fontTrick. Each label is placed so its right end sits 10
                        // px right of its frequency's x.
                        total_x = grpLine.MeasureString(str, fontTrick).Width;

                        // The case picks one of four rows under RCO_Y, staggering labels
                        // vertically. At 300 px high, RCO_Y is 200 and (300 − 200 + 5) is 105;
                        // with integer division the rows fall at 205, 226, 252 and 278.
                        switch (str)
                        {
                            case "39":
                                locationList.Add(new PointF(GraphicsUtils.GetXByHz(float.Parse(str_list[0])) - total_x + 10, RCO_Y + 5));
                                break;
                            case "99":
                                locationList.Add(new PointF(GraphicsUtils.GetXByHz(float.Parse(str_list[1])) - total_x + 10, RCO_Y + (bmpLine.Height - RCO_Y + 5) / 4));
                                break;
                            case "199":
                                locationList.Add(new PointF(GraphicsUtils.GetXByHz(float.Parse(str_list[2])) - total_x + 10, RCO_Y + (bmpLine.Height - RCO_Y + 5) / 2));
                                break;
                            case "399":
                                locationList.Add(new PointF(GraphicsUtils.GetXByHz(float.Parse(str_list[3])) - total_x + 10, RCO_Y + (bmpLine.Height - RCO_Y + 5) * 3 / 4));
                                break;
                            case "1k":
                                locationList.Add(new PointF(GraphicsUtils.GetXByHz(float.Parse(str_list[4])) - total_x + 10, RCO_Y + 5));
                                break;
                            case "2k":
                                locationList.Add(new PointF(GraphicsUtils.GetXByHz(float.Parse(str_list[5])) - total_x + 10, RCO_Y + (bmpLine.Height - RCO_Y + 5) / 4));
                                break;
                            case "10k":
                                locationList.Add(new PointF(GraphicsUtils.GetXByHz(float.Parse(str_list[6])) - total_x + 10, RCO_Y + (bmpLine.Height - RCO_Y + 5) / 2));
                                break;
                            default:
                                // A label that matches no case goes on the top row, at RCO_Y + 5.
                                locationList.Add(new PointF(GraphicsUtils.GetXByHz(float.Parse(str)) - total_x + 10, RCO_Y + 5));
                                break;
                        }
                    }
                    // locationList has one entry per label, in the same order, so index i pairs
                    // each string with its spot.
                    var pointArrays = locationList.ToArray();
                    for (int i = 0; i < str_list.Count; i++)
                    {
                        grpLine.DrawString(str_list[i], fontTrick, Brushes.White, new PointF(pointArrays[i].X, pointArrays[i].Y));
                    }
                }
                #endregion
            }
            #endregion
        }
        /// <summary>
        /// Perform a re-layout or calculation after the size has changed
        /// </summary>
        public void CallSizeChanged()
        {
            // At 100 px or less in either dimension, the old bitmap and layout stay as they were.
            if (Size.Width > 100 && Size.Height > 100)
            {
                //整体图像区域通过_pixl设置
                if (Size.Width > Size.Height)
                    _pixl = Size.Height;
                else
                    _pixl = Size.Width;

                // grpLine draws into bmpLine, so both are released before a new pair is made at
                // the new size.
                if (grpLine != null)
                    grpLine.Dispose();
                if (bmpLine != null)
                    bmpLine.Dispose();
                //以下是控件内绘制图像层的布局配置

                _tableLeft = 30;
                // At the default 900×300 the edges are left 30, right 830, top 58 and bottom 295.
                _tableRight = Size.Width - 70;
                _tableTop = 58;
                _tableBottom = Size.Height - 5;
                RCO_X = (int)(Size.Width * (2 / 3.0f));
                RCO_Y = (int)(Size.Height * (2 / 3.0f));
                buttonleft = (int)(Size.Width * (1 / 20.0f));
                bmpLine = new Bitmap(Size.Width, Size.Height, PixelFormat.Format32bppArgb);
                grpLine = Graphics.FromImage(bmpLine);
                // Buffers for the phase fill pass are reallocated at each resize; new arrays start
                // zeroed.
                Start_EndPoints = new Point[258];
                FillY_out = new float[512];
                FillPoints = new Point[512];
            }
        }
        public void PaintToBitmap(Bitmap bitmap)
        {
            // A bitmap with zero width or height is left untouched.
            if (bitmap.Width == 0 || bitmap.Height == 0)
                return;
            // The temporary Graphics is disposed after painting. Only the curve and fill reach
            // this bitmap; everything else goes to grpLine.
            using (Graphics g = Graphics.FromImage(bitmap))
                PaintToGraphics(g);
        }
        public void SetAllVisible(bool visible)
        {
            // Does nothing while _allVisible is null. It only changes existing values and adds no
            // keys.
            if(_allVisible!=null)
                foreach (string key in _allVisible.Keys)
                    _allVisible[key] = visible;
        }
        public SolidBrush FillBrush
        {
            // Write-only; the new brush is used for the next fill.
            set
            {
                fillBrush = value;
                this.Invalidate();
            }
        }
        public void InlitDrawParameters()
        {
            // Same as CallSizeChanged; it lets a caller lay out without a size change.
            CallSizeChanged();
        }
        /// <summary>
        /// 按照指定点集画一条多点的线
        /// </summary>
        /// <param name="g">GDI+画笔</param>
        /// <param name="item">自定义的点集</param>
        private void DrawRegularPoly(Graphics g, HlpItem item, Color backcolor, Color bordercolor)
        {
            PointF[] newPList = null;

            #region peq按钮按下后显示的图像
            // Five vertices: from x 10 at the first point's height, through item.P[0], item.P[1]
            // and item.P[2], out to TableRight at that height. DrawPolygon closes back to the
            // start, so item.P needs at least three points.
            newPList = new PointF[5];
            newPList[0] = new PointF(10, item.P[0].Y);
            newPList[1] = new PointF(item.P[0].X, item.P[0].Y);
            newPList[2] = new PointF(item.P[1].X, item.P[1].Y);
            newPList[3] = new PointF(item.P[2].X, item.P[2].Y);
            newPList[4] = new PointF(TableRight, item.P[0].Y);

            using (Pen pen = new Pen(item.PColor))
                g.DrawPolygon(pen, newPList);
            #endregion
        }
        /// <summary>
        /// Computes the response of each coefficient set in Data (SampleRate in kHz) on the 512
        /// frequencies of GraphicsUtils.dF: MagLineData gets the magnitude line (dB), PhaseList the
        /// phase in degrees. Then paints.
        /// </summary>
        public void DrawCurve(Graphics g)
        {
            // Each key in Data overwrites its entries. Keys that were removed from Data keep their
            // old lines.
            foreach (var kv in Data)
            {
                var mag = new PointF[GraphicsUtils.dF.Length];
                var pha = new float[GraphicsUtils.dF.Length];
                for (int j = 0; j < mag.Length; j++)
                {
                    // The sample rate goes in as Hz; db and deg are the response at one dF
                    // frequency.
                    GraphicsUtils.FirResponse(kv.Value, SampleRate * 1000.0, GraphicsUtils.dF[j], out double db, out double deg);
                    // x comes from the frequency and y from the dB value, through the shared
                    // GraphicsUtils scales.
                    mag[j] = new PointF(GraphicsUtils.GetXByHz(GraphicsUtils.dF[j]), GraphicsUtils.GetYByDB((float)db, false));
                    // Phase is kept raw in degrees; paint later maps it to y with GetYByDB as
                    // well.
                    pha[j] = (float)deg;
                }
                MagLineData[kv.Key] = mag;
                PhaseList[kv.Key] = pha;
            }
            // Passing a Graphics other than grpLine sends the curves there, while the grid goes to
            // the bitmap.
            PaintToGraphics(g);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // A hidden control skips rendering entirely.
            if (this.Visible)
            {
                Graphics g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;//设置平滑
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                //将控件图像绘制到界面
                PaintToGraphics(grpLine);
                if (g != null && bmpLine != null)
                    g.DrawImage(bmpLine, 0, 0);
            }
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            // Layout runs before base, so SizeChanged handlers see the new table edges; Invalidate
            // then forces a repaint.
            CallSizeChanged();
            base.OnSizeChanged(e);
            Invalidate();
        }
        #region API
        public void CallMouseMove(bool left, bool middle, bool right, double x, double y)
        {
            // Only one button is reported, with priority left, then middle, then right.
            // Coordinates are truncated to int, and the click and wheel counts are 0.
            OnMouseMove(new MouseEventArgs(left ? MouseButtons.Left : (middle ? MouseButtons.Middle : (right ? MouseButtons.Right : MouseButtons.None)), 0, (int)x, (int)y, 0));
        }
        /// <summary>
        /// Doesn't call base, so the MouseLeave event is not raised.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {

        }
        public void CallMouseLeave()
        {
            // Null args are fine because the override ignores them.
            OnMouseLeave(null);
        }
        /// <summary>
        /// Always returns null; SetLableText ignores its argument.
        /// </summary>
        public string GetLableText()
        {
            return null;
        }
        public void SetLableText(string NameAndTexts)
        {

        }
        #endregion
    }
}
