/*
 * Plots frequency responses in a table rectangle inside the control, with frequency on a log x
 * axis and gain in dB (or phase from -180 to 180 degrees) on the y axis. CallSizeChanged sets the
 * table bounds and creates an off-screen line layer. DrawCurve adds lines to that layer, while the
 * GenData lines and the response of desgnFir are redrawn on every paint. OnPaint, Draw and
 * PaintToBitmap all go through PaintToGraphics, so every host gets the same image. The point
 * builders read MinFreq, MaxFreq, MinGain, MaxGain and FS when they run, so lines already on the
 * layer keep the scale they were drawn with.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AppControl
{
	[DefaultEvent("SelectedIndexChanged"), DefaultProperty("Items")]
	public class MyBigFIRPannel : PictureBox, IText
	{
		/// <summary>
		/// Static members, so one dictionary is shared by every panel in the process; the static
		/// constructor creates them before first use.
		/// </summary>
		public static Dictionary<string, bool> ModList;

		public static Dictionary<string, float[]> OutList;

		private static Dictionary<string, float[]> PhaseList;

		public bool _magFreqON;

		public bool _phaFreqON;

		public bool _IsMiData;

		public bool _IsMiMag;

		public bool _IsMiPha;

		public bool _IsNewData;

		public int _MaxFreq;

		public int _MinFreq;

		public int FirFreNums;

		public MyBigFIRPannelType pannelType;

		/// <summary>
		/// Keyed by line name; in PaintToGraphics a key missing from VisibleList counts as visible
		/// and a key missing from LineColorList is drawn white.
		/// </summary>
		public Dictionary<string, float[]> Data;

		public DataTable dtEQ;

		public DataTable dtImportSpeaker;

		public DataTable dtTarget;

		public DataTable dtSpeakerAddOffset;

		public DataTable dtSpeakerMirror;

		public DataTable dtForResult;

		/// <summary>
		/// Filter coefficients whose magnitude and phase response PaintToGraphics evaluates again
		/// on each paint; null or empty draws nothing.
		/// </summary>
		public float[] desgnFir;

		/// <summary>
		/// Sample rate in Hz passed to the response evaluation in Response; the constructor sets
		/// 48000.
		/// </summary>
		public int FS;

		public Dictionary<string, Point[]> GenData;

		public Dictionary<string, Color> LineColorList;

		public Dictionary<string, PointF[]> MagLineData;

		public Dictionary<string, bool> ModifyList;

		public Dictionary<string, PointF[]> PhaseLineData;

		private Dictionary<string, bool> _allVisible;

		private Color _brightLineColor;

		private Font _btnTextFont;

		private Color _chnColor;

		private Font _chnFont;

		private Dictionary<int, Color> _colorList;

		private List<string> _DefaultData;

		private MyContextMenuStrip _ctextMenu;

		private Color _darkLineColor;

		private int _decCount;

		private Point[] _eqPointList;

		private byte _fcPlaces;

		private bool _FirShowMagnitude;

		private bool _FirShowMIMagnitude;

		private bool _MagnitudeToMax;

		private Color _fontColor;

		private bool _isDrawText;

		private float _magoffset;

		private float _magmaxoffset;

		private Color _mainCurveColor;

		private int _maxGain;

		private int _maxTickGain;

		private int _minGain;

		private int _minTickGain;

		private List<Color> _peqBtnColorList;

		private Point[] _phasePointList;

		private float _phaseRatio;

		private int _pixl;

		private float[] _pStepList;

		private float _ratio;

		private bool _sbshowMagnitude_before;

		private bool _sbshowMagnitude;

		private bool _sbshowPhase;

		private bool _showMagnitude;

		private bool _showPhase;

		private bool _showTargetMagnitude;

		private bool _showTargetPhase;

		private bool _ShowFIRLine;

		private bool _ShowPhaFIRLine;

		private int _steptGain;

		private float _tableBottom;

		private float _tableLeft;

		private float _tableRight;

		private float _tableTop;

		private int _taps;

		private int _windowType;

		private float _alt;

		private Dictionary<string, string> _textList;

		private Color _tickColor;

		private int _tickStept;

		private Dictionary<string, bool> _visbleList;

		private float[] _yOutList;

		private float[] _yPhaseOutList;

		/// <summary>
		/// The line layer; CallSizeChanged disposes and recreates it, so any line drawn with
		/// DrawCurve is lost on every resize.
		/// </summary>
		private Bitmap bmpLine;

		private Pen bPen;

		private int buttonleft;

		private Color[] colorlist;

		private MyContextMenuStrip CtextMenu;

		private Pen curve_pen;

		private Pen dashed;

		private Pen dPen;

		private Pen fill_pen;

		private SolidBrush fillBrush;

		private Point[] FillPoints;

		private float[] FillY_out;

		private Graphics grpLine;

		private Font m_font;

		private List<string> mp_data;

		private PointF p;

		private PointF p1;

		private int p_y;

		private Pen phcurve_pen;

		private int RCO_X;

		private int RCO_Y;

		private Point[] Start_EndPoints;

		private int std_y;

		public Color BrightLineColor { get; set; }

		public Font ChnFont { get; set; }

		public Color ChnFontColor { get; set; }

		public Dictionary<int, Color> ColorList { get; set; }

		public string CurChannel { get; set; }

		public Color DarkLineColor { get; set; }

		public int DecCount { get; set; }

		[Category("附加属性"), DescriptionAttribute("频率保留的小数位")]
		public byte FcPlaces { get; set; }

		public SolidBrush FillBrush
		{
			set
			{
			}
		}

		[Category("附加属性"), DescriptionAttribute("是否显示fir幅值目标线")]
		public bool FirShowMagnitude { get; set; }

		[Category("附加属性"), DescriptionAttribute("是否显示音箱幅值镜像线")]
		public bool FirShowMIMagnitude { get; set; }

		[Category("附加属性"), DescriptionAttribute("如果最大的赋值小于0，那么把最大幅值拉到零")]
		public bool MagnitudeToMax { get; set; }

		[Category("Appearance"), DescriptionAttribute("The font used to display text in the control."), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override Font Font { get; set; }

		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DescriptionAttribute("字体颜色"), Browsable(true)]
		public Color FontColor { get; set; }

		public bool MagFreqON { get; set; }

		public bool PhaFreqON { get; set; }

		public bool IsDrawText { get; set; }

		public bool IsMiData { get; set; }

		public bool IsMiMag { get; set; }

		public bool IsMiPha { get; set; }

		public bool IsNewData { get; set; }

		public float Magoffset { get; set; }

		public float Magmaxoffset { get; set; }

		[Category("附加属性"), DescriptionAttribute("可控曲线颜色")]
		public Color MainCurveColor { get; set; }

		public int MaxFreq { get; set; }

		public int MaxGain { get; set; }

		public int MaxTickGain { get; set; }

		public int MinFreq { get; set; }

		public int MinGain { get; set; }

		[DescriptionAttribute("刻度最小增益"), Category("附加属性")]
		public int MinTickGain { get; set; }

		public float OffsetX { get; private set; }

		public float OffsetY { get; private set; }

		[DescriptionAttribute("小格的偏移量集"), Category("附加属性")]
		public float[] pStepList { get; private set; }

		[Category("附加属性"), DescriptionAttribute("是否显示音箱幅值曲线")]
		public bool SBShowMagnitude { get; set; }

		[Category("附加属性"), DescriptionAttribute("是否显示初始音箱幅值曲线")]
		public bool SBShowMagnitude_Before { get; set; }

		[Category("附加属性"), DescriptionAttribute("是否显示音箱相位曲线")]
		public bool SBShowPhase { get; set; }

		[Category("附加属性"), DescriptionAttribute("是否显示幅值目标线")]
		public bool ShowMagnitude { get; set; }

		[Category("附加属性"), DescriptionAttribute("是否显示相位曲线")]
		public bool ShowPhase { get; set; }

		[Category("附加属性"), DescriptionAttribute("是否显示FIR生成线")]
		public bool ShowFIRLine { get; set; }

		[Category("附加属性"), DescriptionAttribute("是否显示相位生成线")]
		public bool ShowPhaFIRLine { get; set; }

		[DescriptionAttribute("是否显示导入目标幅值线"), Category("附加属性")]
		public bool ShowTargetMagnitude { get; set; }

		[Category("附加属性"), DescriptionAttribute("是否显示导入目标相位线")]
		public bool ShowTargetPhase { get; set; }

		[Category("附加属性"), DescriptionAttribute("增益步进值")]
		public int SteptGain { get; set; }

		public float TableBottom { get; set; }

		public int Taps { get; set; }

		public int windowTpye { get; set; }

		public float Alt { get; set; }

		/// <summary>
		/// CallSizeChanged keeps this at least 1; a 400 x 400 control gives bottom 380 minus top
		/// 10, so 370.
		/// </summary>
		public float TableHeight
		{
			get
			{
				return this.TableBottom - this.TableTop;
			}
		}

		public float TableLeft { get; set; }

		public float TableRight { get; set; }

		public float TableTop { get; set; }

		/// <summary>
		/// A control 400 wide gives right 390 minus left 40, so 350.
		/// </summary>
		public float TableWidth
		{
			get
			{
				return this.TableRight - this.TableLeft;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Appearance"), DescriptionAttribute("The text associated with the control."), Browsable(true)]
		public override string Text { get; set; } = "";

		public Font TextFont { get; set; }

		public Color TickColor { get; set; }

		[DescriptionAttribute("指示纵向多少格画一度数字"), Category("附加属性")]
		public int TickStept { get; set; }

		public Dictionary<string, bool> VisibleList { get; set; }

		[Category("附加属性"), DescriptionAttribute("赋值偏移量")]
		protected override Size DefaultSize
		{
			get
			{
				return new Size(400, 400);
			}
		}

		public void CallMouseLeave()
		{
		}

		public void CallMouseMove(bool left, bool middle, bool right, double x, double y)
		{
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
		}

		[Category("附加属性"), DescriptionAttribute("鼠标放在GDI+上触发")]
		public event EventHandler MouseMoved;

		/// <summary>WPF 宿主用: 按给定尺寸创建</summary>
		public MyBigFIRPannel(int width, int height) : this()
		{
			// Setting Size lays the table out only when the size really changes; the explicit call
			// also covers a requested size equal to the current one.
			Size = new Size(width, height);
			CallSizeChanged();
		}

		/// <summary>WPF 宿主逐个绘制的曲线面板, 键为通道名</summary>
		public Dictionary<string, MyBigFIRPannel> ListDic = new Dictionary<string, MyBigFIRPannel>();

		/// <summary>把本面板画到宿主的 Graphics 上</summary>
		public void Draw(Graphics g)
		{
			PaintToGraphics(g);
		}

		public MyBigFIRPannel()
		{
			this.GenData = new Dictionary<string, Point[]>();
			this.LineColorList = new Dictionary<string, Color>();
			this.VisibleList = new Dictionary<string, bool>();
			this.ModifyList = new Dictionary<string, bool>();
			// Default axes are 20 to 20000 Hz and -30 to +30 dB; Response and GeneratePoints
			// divide by MaxFreq/MinFreq and by the gain span, so these must stay distinct.
			this.MinFreq = 20;
			this.MaxFreq = 20000;
			this.FS = 48000;
			this.MinGain = -30;
			this.MaxGain = 30;
			this.ShowFIRLine = true;
			// With UserPaint and AllPaintingInWmPaint no background erase happens, which is why
			// PaintToGraphics clears the whole surface itself.
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
		}

		/// <summary>
		/// Lays the table out in the control (40 px left for the gain labels, 20 px below for the
		/// frequencies) and starts an empty line layer of that size for DrawCurve.
		/// </summary>
		public void CallSizeChanged()
		{
			this.TableLeft = 40;
			this.TableTop = 10;
			// The Math.Max floors keep the table at least 1 px wide and high; a control 30 wide
			// gives right = max(41, 20) = 41.
			this.TableRight = Math.Max(this.TableLeft + 1, this.Width - 10);
			this.TableBottom = Math.Max(this.TableTop + 1, this.Height - 20);
			// The Graphics draws into the bitmap, so it is disposed first, then the bitmap it
			// wraps.
			this.grpLine?.Dispose();
			this.bmpLine?.Dispose();
			// A Bitmap cannot be 0 px in size, so a collapsed control still gets a 1 x 1 layer.
			this.bmpLine = new Bitmap(Math.Max(1, this.Width), Math.Max(1, this.Height));
			this.grpLine = Graphics.FromImage(this.bmpLine);
			this.grpLine.SmoothingMode = SmoothingMode.AntiAlias;
		}

		/// <summary>Draws a line onto the line layer that PaintToGraphics shows.</summary>
		public void DrawCurve(Color PenColor, Point[] Points, bool isDashStyles)
		{
			// The layer exists only after the first CallSizeChanged, so drawing before any size
			// change lays the table out first.
			if (this.grpLine == null)
				this.CallSizeChanged();
			if (Points == null || Points.Length < 2)
				return;
			// Points are control pixel coordinates, not table-relative, because the layer is later
			// drawn at (0, 0).
			using (Pen pen = new Pen(PenColor, 1.5f) { DashStyle = isDashStyles ? DashStyle.Dash : DashStyle.Solid })
				this.grpLine.DrawLines(pen, Points);
			this.Invalidate();
		}

		/// <summary>One point per table pixel, MinFreq..MaxFreq on a log axis, of the response of h at FS.</summary>
		private Point[] Response(float[] h, bool phase)
		{
			// Null tells PaintToGraphics to skip the line.
			if (h == null || h.Length == 0)
				return null;
			// One point per table pixel, at least 2, so the divisor points.Length - 1 is never
			// zero.
			var points = new Point[(int)Math.Max(2, this.TableWidth)];
			// Phase always uses a fixed ±180 degree scale, independent of MinGain and MaxGain.
			double lo = phase ? -180 : this.MinGain, hi = phase ? 180 : this.MaxGain;
			for (int i = 0; i < points.Length; i++)
			{
				// Log spacing: with 20 to 20000 Hz and 3 points, i = 1 gives 20 * 1000^0.5, about
				// 632 Hz.
				double hz = this.MinFreq * Math.Pow((double)this.MaxFreq / this.MinFreq, i / (points.Length - 1.0));
				// The db output is plotted for magnitude and the deg output for phase.
				GraphicsUtils.FirResponse(h, this.FS, hz, out double db, out double deg);
				// Clamping keeps out-of-range values on the table edge instead of outside it.
				double v = Math.Max(lo, Math.Min(hi, phase ? deg : db));
				// hi maps to TableTop and lo to TableBottom; with ±30 dB, top 10 and height 370, 0
				// dB lands at 10 + 30/60 * 370 = 195 (cast truncates).
				points[i] = new Point((int)(this.TableLeft + i * this.TableWidth / (points.Length - 1)), (int)(this.TableTop + (hi - v) / (hi - lo) * this.TableHeight));
			}
			return points;
		}

		public void GenerateFIR()
		{
		}

		/// <summary>
		/// Data is passed by ref so the method may replace the caller's array: the table's rows
		/// (MagPhaseToFir columns) inside MinFreq..MaxFreq as points, magnitude (type 0) or phase (type 1).
		/// </summary>
		public void GeneratePoints(DataTable dtMagOrPha, ref Point[] Data, int type)
		{
			var points = new List<Point>();
			// Type 1 selects phase; any other value is treated as magnitude.
			double lo = type == 1 ? -180 : this.MinGain, hi = type == 1 ? 180 : this.MaxGain;
			foreach (DataRow row in dtMagOrPha.Rows)
			{
				double hz = Convert.ToDouble(row[0]);
				// Rows outside the axis range are skipped rather than clamped, so the line starts
				// and ends at the first and last in-range rows.
				if (hz < this.MinFreq || hz > this.MaxFreq)
					continue;
				double v = Math.Max(lo, Math.Min(hi, Convert.ToDouble(row[type == 1 ? 2 : 1])));
				// x is the log position; 200 Hz on a 20 to 20000 axis gives log(10)/log(1000) =
				// 1/3 of the width. Points follow row order, so unsorted rows make the line double
				// back.
				points.Add(new Point((int)(this.TableLeft + Math.Log(hz / this.MinFreq) / Math.Log((double)this.MaxFreq / this.MinFreq) * this.TableWidth), (int)(this.TableTop + (hi - v) / (hi - lo) * this.TableHeight)));
			}
			// An empty table or one with no in-range rows yields an empty array, which DrawCurve
			// ignores.
			Data = points.ToArray();
		}

		/// <summary>Magnitude line of the FIR coefficients (MinGain..MaxGain dB); null without coefficients.</summary>
		public Point[] GetFIRPoint(float[] firResult)
		{
			return this.Response(firResult, false);
		}

		/// <summary>Phase line of the FIR coefficients (-180..180 degrees); null without coefficients.</summary>
		public Point[] GetFIRPhaPoint(float[] firResult)
		{
			return this.Response(firResult, true);
		}

		public string GetLableText()
		{
			return null;
		}

		public void InlitDrawParameters()
		{
			// Re-lays the table out and discards any lines already on the layer.
			this.CallSizeChanged();
		}

		public void Mag_Pha_Data(DataTable dtMagPha, ref Point[] mag, ref Point[] pha)
		{
		}

		public void Mag_Pha_Data2(DataTable dtMagPha, ref Point[] mag, ref Point[] pha)
		{
		}

		public void PaintToBitmap(Bitmap bitmap)
		{
			// A zero-sized target returns without drawing.
			if (bitmap.Width == 0 || bitmap.Height == 0)
				return;
			using (Graphics g = Graphics.FromImage(bitmap))
				this.PaintToGraphics(g);
		}

		/// <summary>
		/// Grid (a line every 10 dB and at each decade), the line layer, the visible GenData lines in
		/// their LineColorList colours, and the response of desgnFir (ShowFIRLine, ShowPhaFIRLine).
		/// </summary>
		public void PaintToGraphics(Graphics g)
		{
			if (this.grpLine == null)
				this.CallSizeChanged();
			g.SmoothingMode = SmoothingMode.AntiAlias;
			// The background comes from StringFactory.COLOR_FIR_CHN_BACK and covers the whole
			// surface, not just the table.
			g.Clear(StringFactory.COLOR_FIR_CHN_BACK);
			using (Pen grid = new Pen(Color.FromArgb(70, 70, 70)))
			{
				// One line every 10 dB from MinGain upward; -30 to +30 gives seven lines.
				// Math.Max(1, ...) avoids dividing by zero when the gains are equal.
				for (int db = this.MinGain; db <= this.MaxGain; db += 10)
				{
					float y = this.TableTop + (float)(this.MaxGain - db) / Math.Max(1, this.MaxGain - this.MinGain) * this.TableHeight;
					g.DrawLine(grid, this.TableLeft, y, this.TableRight, y);
				}
				// Decade lines start at 100 Hz whatever MinFreq is; the default axis gets lines at
				// 100, 1000 and 10000 Hz.
				for (double hz = 100; hz < this.MaxFreq; hz *= 10)
				{
					float x = this.TableLeft + (float)(Math.Log(hz / this.MinFreq) / Math.Log((double)this.MaxFreq / this.MinFreq)) * this.TableWidth;
					g.DrawLine(grid, x, this.TableTop, x, this.TableBottom);
				}
			}
			// The layer goes above the grid but below the GenData and FIR lines.
			g.DrawImage(this.bmpLine, 0, 0);
			foreach (var kv in this.GenData)
			{
				if (kv.Value == null || kv.Value.Length < 2 || (this.VisibleList.ContainsKey(kv.Key) && !this.VisibleList[kv.Key]))
					continue;
				using (Pen pen = new Pen(this.LineColorList.ContainsKey(kv.Key) ? this.LineColorList[kv.Key] : Color.White, 1.5f))
					g.DrawLines(pen, kv.Value);
			}
			// Recomputed on every paint: one frequency evaluation per table pixel, so cost grows
			// with width times coefficient count.
			var fir = this.ShowFIRLine ? this.GetFIRPoint(this.desgnFir) : null;
			if (fir != null)
				g.DrawLines(Pens.Orange, fir);
			var pha = this.ShowPhaFIRLine ? this.GetFIRPhaPoint(this.desgnFir) : null;
			// Phase uses a dashed orange pen to tell it from the solid magnitude line.
			if (pha != null)
				using (Pen pen = new Pen(Color.Orange) { DashStyle = DashStyle.Dash })
					g.DrawLines(pen, pha);
		}

		public void SetAllVisible(bool visible)
		{
			// Copying the keys first means the loop does not enumerate the dictionary it writes
			// to. Only existing keys change, and absent names already count as visible.
			foreach (string key in new List<string>(this.VisibleList.Keys))
				this.VisibleList[key] = visible;
			this.Invalidate();
		}

		public void SetLableText(string NameAndTexts)
		{
		}

		protected override void OnMouseLeave(EventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// base.OnPaint is not called, so the PictureBox Image is not drawn and Paint handlers
			// are not raised; all drawing comes from PaintToGraphics.
			this.PaintToGraphics(e.Graphics);
		}

		/// <summary>
		/// Lays the table out for the new size, then lets the base raise SizeChanged.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			// The table is laid out before the repaint request and before base raises SizeChanged,
			// so handlers see the new bounds.
			this.CallSizeChanged();
			this.Invalidate();
			base.OnSizeChanged(e);
		}

		private void DrawRegularPoly(Graphics g, HlpItem item, Color backcolor, Color bordercolor)
		{
		}

		static MyBigFIRPannel()
		{
			MyBigFIRPannel.ModList = new Dictionary<string, bool>();
			MyBigFIRPannel.OutList = new Dictionary<string, float[]>();
			MyBigFIRPannel.PhaseList = new Dictionary<string, float[]>();
		}
	}
}
