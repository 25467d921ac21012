/*
 * A WinForms equalizer chart. It keeps PEQ bands (Peq[]) and two high/low-pass filters (Hlp[]) for
 * each channel in dictionaries keyed by channel name, and wraps them in item collections. It
 * paints a grid, a magnitude curve read from _yOutList, an optional phase curve from
 * _yPhaseOutList, control points and axis labels. Before any draw, CurChannel must be set,
 * InitiPeq and InitiHlp must have run for it, and VisibleList must hold an entry for it. Paint and
 * resize redraw an off-screen bitmap through NewDrawCurve, while the Set methods write structs
 * into the arrays and redraw through DrawCurve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace AppControl
{
    [DefaultEvent("SelectedIndexChanged")]
    [DefaultProperty("Items")]
    public partial class MyEqualizer : PictureBox, IText
    {

        #region dll接口

        /// <summary>
        /// 计算Eq增益值
        /// </summary>
        /// <param name="peq">数组</param>
        /// <param name="peq_size">大小</param>
        /// <param name="hlp">数组</param>
        /// <param name="hlp_size">大小</param>
        /// <param name="y_Out">存储曲线上的点</param>
        /// <param name="pixel">大小</param>
        private static void FilterCurve(Peq[] peq, int peq_size, Hlp[] hlp, int hlp_size, ref float y_Out, int pixel) => FilterDll.FilterCurve(peq, peq_size, hlp, hlp_size, ref y_Out, pixel);

        /// <summary>
        /// 计算相位值
        /// </summary>
        /// <param name="peq">数组</param>
        /// <param name="peq_size">大小</param>
        /// <param name="hlp">数组</param>
        /// <param name="hlp_size">大小</param>
        /// <param name="y_Out">存储曲线上的点</param>
        /// <param name="pixel">大小</param>
        private static void FilterPhaseCurve(Peq[] peq, int peq_size, Hlp[] hlp, int hlp_size, ref float y_Out, int pixel) => FilterDll.FilterPhaseCurve(peq, peq_size, hlp, hlp_size, ref y_Out, pixel);


        /// <summary>
        /// 根据坐标计算y值，得到该点上的dB值
        /// </summary>
        private static void FilterY(Peq[] peq, int peq_size, Hlp[] hlp, int hlp_size, ref float y_Out, int pixel, float minHz, float maxHz) => FilterDll.FilterY(peq, peq_size, hlp, hlp_size, ref y_Out, pixel, minHz, maxHz);


        /// <summary>
        /// 根据坐标计算y值，得到该点上的相位值
        /// </summary>
        private static void FilterPhaseY(Peq[] peq, int peq_size, Hlp[] hlp, int hlp_size, ref float y_Out, int pixel, float minHz, float maxHz) => FilterDll.FilterPhaseY(peq, peq_size, hlp, hlp_size, ref y_Out, pixel, minHz, maxHz);
        #region 均衡器数据结构

        /// <summary>
        /// Peq数据结构 点控制节点
        /// </summary>
        public struct Peq
        {
            /// <summary>
            /// 频率
            /// </summary>
            public UInt32 Fc;

            /// <summary>
            /// 增益值
            /// </summary>
            public float Gain;

            /// <summary>
            /// 值越小峰越尖
            /// </summary>
            public float Q;

            /// <summary>
            /// 滤波器类型
            /// </summary>
            public byte Type;
            /// <summary>
            /// Byte flag stored as given by SetEqBypass, SetEq and SetOtherEq; SetHlpBypass copies
            /// its bypass argument into one matching band, and InitiPeq starts every band at 0.
            /// </summary>
            public byte Bypass;
        }

        /// <summary>
        /// Hpf结构
        /// </summary>
        public struct Hlp
        {
            /// <summary>
            /// 频率
            /// </summary>
            public UInt16 Fc;
            /// <summary>
            /// 0, high pass ,
            /// 1, low pass
            /// </summary>
            public byte Type;

            /// <summary>
            /// 滤波器斜率
            /// 24,48,96,192,384
            /// </summary>
            public byte Slope;
            /// <summary>
            /// 使能
            /// </summary>
            public byte Enable;
        }
#endregion

        #endregion

        #region 控点类型
        /// <summary>
        /// 类型 峰 高通 低通
        /// </summary>
        public enum NodeType
        {
            /// <summary>
            /// peq 
            /// </summary>
            Peq = 0,

            /// <summary>
            /// 高通
            /// </summary>
            Hp = 1,

            /// <summary>
            /// 低通
            /// </summary>
            Lp = 2
        }
        #endregion

        #region 属性

        /// <summary>
        /// 传进去的字符串
        /// </summary>
        Dictionary<string, string> _textList = new Dictionary<string, string>();

        /// <summary>
        /// 线颜色列表
        /// </summary>
        Color[] colorlist;

        /// <summary>
        /// 曲线上的点 数组
        /// </summary>
        public double[] Magnitude = null; //记录曲线座标上的点
        /// <summary>
        /// 曲线上的点 数组
        /// </summary>
        public double[] Phase = null; //记录相位座标上的点

        /// <summary>
        /// 指示是否用新算法
        /// </summary>
        public bool IsNewAlgorithm = false;
        /// <summary>
        /// 界面风格 粗调与细调
        /// Fine 细调
        /// Rough 粗调
        /// </summary>
        public enum EqStyle
        {
            /// <summary>
            /// Fine plots stored gain divided by 100 with one grid row per SteptGain; Rough plots
            /// gain divided by 20 and rounded, uses two rows per tick unit and multiplies the
            /// bottom labels by 100.
            /// </summary>
            Fine, Rough
        }

        /// <summary>
        /// 窗口的类型
        /// </summary>
        EqStyle _formStyle = EqStyle.Fine;

        /// <summary>
        /// 当前控制节点的类型
        /// </summary>
        NodeType _selectType;

        #region 节点 按钮颜色

        /// <summary>
        /// 点颜色列表
        /// </summary>
        List<Color> _peqBtnColorList;

        #region 数据列表

        /// <summary>
        /// 网络结果列表
        /// </summary>
        public static Dictionary<string, float[]> OutList = new Dictionary<string, float[]>();

        /// <summary>
        /// 相位列表
        /// </summary>
        static Dictionary<string, float[]> PhaseList = new Dictionary<string, float[]>();


        /// <summary>
        /// 标记列表
        /// </summary>
        public static Dictionary<string, bool> ModList = new Dictionary<string, bool>();

        /// <summary>
        /// 网络结果列表 double
        /// </summary>
        public Dictionary<string, double[]> MagList = new Dictionary<string, double[]>();

        /// <summary>
        /// 相位结果列表
        /// </summary>
        public Dictionary<string, double[]> PhaList = new Dictionary<string, double[]>();

        /// <summary>
        /// 不同线条的颜色
        /// </summary>
        public Dictionary<string, Color> LineColorList = new Dictionary<string, Color>();

        /// <summary>
        /// Q值计算委托
        /// </summary>
        public ComputeFunction ComputeQFunction;

        /// <summary>
        /// 低通计算委托
        /// </summary>
        public ComputeHlpFunction ComputeLPFunction;

        /// <summary>
        /// 高通计算委托
        /// </summary>
        public ComputeHlpFunction ComputeHPFunction;

        #endregion

        #region 节点列表

        /// <summary>
        /// Eq控点集合
        /// </summary>
        private Dictionary<string, EqItemCollection> _eqItems;

        /// <summary>
        /// Hlp控点集合
        /// </summary>
        private Dictionary<string, HlpItemCollection> _hlpItems;

        #endregion

        #endregion

        #region 点大小

        /// <summary>
        /// eq点的默认大小
        /// </summary>
        private Size _eqItemSize = new Size(20, 20);

        /// <summary>
        /// Hlp点的大小
        /// </summary>
        private Size _hlpItemSize = new Size(15, 15);

        #endregion

        #region 当前点信息 参数

        /// <summary>
        /// 记录当前选中的Eq控点的索引
        /// 鼠标按下时算
        /// </summary>
        int _currEqIndex = -1;

        /// <summary>
        /// 记录当前选中的Eq控点
        /// </summary>
        EqItem _currEqItem;

        /// <summary>
        /// 记录当前选中的Hlp控点的索引
        /// </summary>
        int _selectedHlpIndex = -1;

        /// <summary>
        /// 记录当前选中的Hlp控点
        /// </summary>
        HlpItem _selectedHlpItem;

        #endregion

        #region 画笔 颜色

        /// <summary>
        /// 画 虚线
        /// </summary>
        private Pen dPen = new Pen(Color.FromArgb(50, 74, 80, 94), 1);

        /// <summary>
        /// 画 亮线
        /// </summary>
        private Pen bPen = new Pen(Color.FromArgb(90, 80, 80, 80), 1);

        /// <summary>
        /// 曲线画笔
        /// </summary>
        private Pen curve_pen = new Pen(Color.FromArgb(255, 140, 202, 29), 1);

        /// <summary>
        /// 相位画笔
        /// </summary>
        private Pen phcurve_pen = new Pen(Color.FromArgb(255, 140, 202, 29), 1);

        /// <summary>
        /// 填充画刷
        /// </summary>
        private SolidBrush fillBrush = new SolidBrush(Color.FromArgb(255, 140, 202, 29));

        /// <summary>
        /// 填充画笔
        /// </summary>
        private Pen fill_pen = new Pen(Color.FromArgb(70, 140, 202, 29), 1);


        /// <summary>
        /// 字体
        /// </summary>
        private Font m_font = new Font("宋体", 9);

        #endregion

        #region 菜单

        /// <summary>
        /// 显示右键菜单
        /// </summary>
        private MyContextMenuStrip _ctextMenu;

        #endregion

        #region 平面相关

        /// <summary>
        /// 左坐标轴边界线的x坐标值.
        /// </summary>
        private float _tableLeft = 10;

        /// <summary>
        /// 右坐标轴边界线的x坐标值.
        /// </summary>
        private float _tableRight = 0;

        /// <summary>
        /// 上坐标轴边界线的y坐标值.
        /// </summary>
        private float _tableTop = 10;

        /// <summary>
        /// 下坐标轴边界线的y坐标值.
        /// </summary>
        private float _tableBottom = 0;

        /// <summary>
        /// y轴上的数值所保留的小数位 默认为0
        /// </summary>
        private int _decCount = 0;
        #endregion

        #region 网格间隔

        /// <summary>
        /// 指示纵向多少格画一度数字
        /// </summary>
        private int _tickStept = 1;

        #endregion

        #region 颜色 

        /// <summary>
        /// 颜色，用作网格虚线颜色
        /// </summary>
        private Color _darkLineColor;

        /// <summary>
        /// 坐标轴上颜色
        /// </summary>
        private Color _tickColor;

        /// <summary>
        /// 颜色，用作中线/基准线颜色
        /// </summary>
        private Color _brightLineColor;

        /// <summary>
        /// 刻度字体颜色
        /// </summary>
        private Color _chnColor;

        /// <summary>
        /// 均衡器所用的点值
        /// </summary>
        private float[] _pStepList;

        /// <summary>
        /// 刻度的最小增益.
        /// </summary>
        private int _minTickGain;

        /// <summary>
        /// 刻度的最大增益.
        /// </summary>
        private int _maxTickGain;

        /// <summary>
        /// 最小增益.
        /// </summary>
        private int _minGain;

        /// <summary>
        /// 最大增益.
        /// </summary>
        private int _maxGain;

        /// <summary>
        /// 刻度的增益步进值.
        /// </summary>
        private int _steptGain;
        #endregion

        #region 精度与像素

        /// <summary>
        /// 频率显示的小数位
        /// </summary>
        private byte _fcPlaces = 0;

        /// <summary>
        /// 传给算法用的数据
        /// </summary>
        public int _pixl = 1;

        /// <summary>DrawCurve 出错后正在重建默认控点</summary>
        private bool _rebuilding;

        /// <summary>
        /// 传给算法用的数据
        /// 使用的曲线点
        /// </summary>
        float[] _yOutList;//记录曲线上的点

        /// <summary>
        /// 传给算法用的数据
        /// 使用的曲线点
        /// </summary>
        float[] _yPhaseOutList;//记录相位曲线上的点
        #endregion

        #region 比例

        /// <summary>
        /// dB到象素值的系数
        /// </summary>
        private float _ratio;//记录比率 dB到象素的系数

        /// <summary>
        /// 相位 dB到象素值的系数
        /// </summary>
        private float _phaseRatio;//记录相位比率 dB到象素的系数


        /// <summary>
        /// 记录所有控制点的坐标
        /// </summary>
        Point[] _eqPointList;

        /// <summary>
        /// 相位点列
        /// </summary>
        Point[] _phasePointList;//记录相位座标上的点
        #endregion

        #region 显示节点数目

        /// <summary>
        /// 是否显示相位曲线
        /// </summary>
        private bool _showPhase = false;

        /// <summary>
        /// Peq段数
        /// </summary>
        private int _peqCount = 31;

        /// <summary>
        /// 显示段数
        /// </summary>
        private int _showNum = 31;
        #endregion

        #region 其他属性

        /// <summary>
        /// 均衡器是否处于绘图状态
        /// </summary>
        private bool _isDrawText;

        #endregion

        #region 字体 字体颜色
        /// <summary>
        /// 字体，用于刻度
        /// </summary>
        private Font _btnTextFont = new Font("Arial", 12);

        /// <summary>
        /// 字体，用于中文
        /// </summary>
        private Font _chnFont = new Font(System.Windows.Forms.Control.DefaultFont, FontStyle.Regular);

        /// <summary>
        /// 字体颜色
        /// </summary>
        private Color _fontColor = Color.Black;

        /// <summary>
        /// 可控曲线颜色
        /// </summary>
        private Color _mainCurveColor = Color.FromArgb(140, 202, 29);

        #endregion

        #region 控点visbile

        /// <summary>
        /// 可见性列表
        /// </summary>
        private Dictionary<string, bool> _visbleList = new Dictionary<string, bool>();

        /// <summary>
        /// 全部设置成不可见 或者可见
        /// </summary>
        private bool _allByPass = false;

        /// <summary>
        /// 所有均衡器是否全都可见
        /// </summary>
        private Dictionary<string, bool> _allVisible;
        #endregion

        #region 数据列表
        /// <summary>
        /// 数据列表
        /// </summary>
        private Dictionary<string, Peq[]> _peqList = new Dictionary<string, Peq[]>();

        /// <summary>
        /// 数据列表
        /// </summary>
        private Dictionary<string, Hlp[]> _hLpList = new Dictionary<string, Hlp[]>();
        #endregion

        #region 颜色列表
        /// <summary>
        /// 颜色列表
        /// </summary>
        private Dictionary<int, Color> _colorList = new Dictionary<int, Color>();
        #endregion

        #region 菜单

        /// <summary>
        /// 右键菜单
        /// </summary>
        private MyContextMenuStrip CtextMenu;

        /// <summary>
        /// 是否显示锁定菜单
        /// </summary>
        private bool _showLockMenu = false;

        #endregion

        #region 画点所用变量

        /// <summary>
        /// 临时点
        /// </summary>
        private PointF p;

        /// <summary>
        /// 临时点
        /// </summary>
        private PointF p1;

        /// <summary>
        /// 初始化的时使用
        /// </summary>
        private Bitmap bmpBuff;

        /// <summary>
        /// 初始化的时使用
        /// </summary>
        private Graphics grpBuff;

        /// <summary>
        /// 按钮是否按下
        /// </summary>
        private bool _isBtnDown;

        /// <summary>
        /// 高低通数量
        /// </summary>
        private int _hLpCount;

        #endregion
        #endregion

        #region 字段

        /// <summary>
        /// Multiplier for the bottom axis label values, set on every draw: 1 in Fine style, 100 in
        /// Rough.
        /// </summary>
        private int RCO_Y = 0;

        /// <summary>
        /// 纵坐标的步进值
        /// </summary>
        private int std_y;

        /// <summary>
        /// Set on every draw to 1 in Fine and 10 in Rough; in phase mode the left degree labels are
        /// moved left by their text width times this value.
        /// </summary>
        private int RCO_X = 0;

        /// <summary>
        /// 按钮左边距校验
        /// </summary>
        private int buttonleft;

        /// <summary>
        /// 临时保存计算后值
        /// </summary>
        float[] FillY_out;

        /// <summary>
        /// 临时保存计算后的数据
        /// </summary>
        private Point[] FillPoints;

        /// <summary>
        /// 起点 终点
        /// </summary>
        private Point[] Start_EndPoints;


        /// <summary>
        /// Overwritten on every draw with 20 in Fine style or 10 in Rough, so a value set through
        /// Magnification lasts only until the next draw.
        /// </summary>
        double magnification = 0;

        /// <summary>
        /// 控点颜色
        /// </summary>
        private Color _itemColor;

        /// <summary>
        /// 选中控点颜色
        /// </summary>
        private Color _activeItemColor;

        /// <summary>
        /// 控点是否显示不同的颜色
        /// </summary>
        private bool _itemDiffColor;
        #endregion

        /// <summary>
        /// 构造
        /// </summary>
        public MyEqualizer()
        {
            // DoubleBuffered is set on top of the private bitmap buffer because the whole chart is
            // redrawn on every paint; this avoids visible flicker.
            this.DoubleBuffered = true;
            this.Dock = DockStyle.Fill;

            #region 添加点

            // Each dictionary maps a channel name to that channel's item collection. EqItems and
            // HlpItems index them by CurChannel and throw when the key is missing.
            this._eqItems = new Dictionary<string, EqItemCollection>();
            this._hlpItems = new Dictionary<string, HlpItemCollection>();
            this._colorList = new Dictionary<int, Color>();
            // Eight default curve colours. The loop below copies them into _colorList under keys 0
            // to 7, which the ColorList property exposes.
            this.colorlist = new Color[] { Color.Red, Color.Blue, Color.FromArgb(234, 153, 153),
                Color.FromArgb(162, 196, 201), Color.FromArgb(217, 234, 211),
                Color.FromArgb(180, 95, 6), Color.FromArgb(12, 52, 77), Color.FromArgb(255,140,202,29) };

            // These sizes replace the field initialisers (15 and 20 px). Hlp points are 16 px
            // square and Eq points 18 px square, and the draw methods centre each point's rect on
            // its computed position using them.
            this._hlpItemSize = new Size(16, 16);

            this._eqItemSize = new Size(18, 18);
            for (int i = 0; i < this.colorlist.Length; i++)
            {
                this._colorList.Add(i, this.colorlist[i]);
            }

            //中间位置的波形 连接线
            this.phcurve_pen.DashPattern = new float[] { 2, 2 };

            #endregion

            // EqType true selects the PEQ branch of the Hlp type replacement inside DrawCurve and
            // NewDrawCurve.
            this.EqType = true;
            // The context menu is built once here and attached as the control's ContextMenuStrip.
            this.InlitMenu();
        }

        #region 外部方法

        /// <summary>
        /// 传入 Graphics从外部添加
        /// </summary>
        /// <param name="g"></param>
        public void PaintToGraphics(Graphics g)
        {
            // The control is kept at least 100 x 50, so the buffer bitmap built from Width and
            // Height is never smaller than that; for example, a width of 80 becomes 100.
            this.Width = this.Width < 100 ? 100 : this.Width;
            this.Height = this.Height < 50 ? 50 : this.Height;
            // The previous buffer and its Graphics are disposed before a new bitmap of the current
            // size replaces them, so each call allocates a fresh buffer.
            this.grpBuff?.Dispose();
            this.bmpBuff?.Dispose();
            this.bmpBuff = new Bitmap(this.Width, this.Height);

            this.grpBuff = Graphics.FromImage(this.bmpBuff);
            // Any exception from the refresh or the draw is caught and ignored, so a failed pass
            // copies nothing from the buffer onto g.
            try
            {
                this.grpBuff.DrawImage(this.bmpBuff, new Rectangle(0, 0, this.bmpBuff.Width, this.bmpBuff.Height));
                this.grpBuff.SmoothingMode = SmoothingMode.AntiAlias;
                // The selected Eq item is refreshed against _yOutList first. The whole chart is
                // then drawn into the buffer and copied 1:1 onto g at the origin.
                this.CurrEqItemChanged();
                this.NewDrawCurve(this.grpBuff);
                g.DrawImage(this.bmpBuff, new Rectangle(0, 0, this.bmpBuff.Width, this.bmpBuff.Height), 0, 0, this.bmpBuff.Width, this.bmpBuff.Height, GraphicsUnit.Pixel);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 主动调用重绘按钮
        /// </summary>
        public void CallSizeChanged()
        {
            // Runs the resize path on demand: clamps the size, rebuilds and redraws the buffer
            // through NewDrawCurve, then raises SizeChanged.
            this.OnSizeChanged(new EventArgs());
        }
        /// <summary>
        /// Draws the chart into a caller-supplied bitmap at the control's table coordinates;
        /// anything outside the bitmap is clipped. Unlike PaintToGraphics it does not refresh the
        /// selected item first, and a null bitmap returns at once.
        /// </summary>
        public void PaintToBitmap(Bitmap bitmap)
        {
            if (bitmap == null)
                return;
            if (this.Width < 100)
                this.Width = 100;
            if (this.Height < 50)
                this.Height = 50;
            Graphics g = Graphics.FromImage(bitmap);
            if (g == null)
                return;
            // The background is cleared to the same grey the draw methods use, then NewDrawCurve
            // clears it again and draws.
            g.Clear(Color.FromArgb(226, 226, 226));
            this.NewDrawCurve(g);
        }

        /// <summary>
        /// 传进来列表批量设置
        /// </summary>
        /// <param name="visible">true 可见 false 旁路</param>
        public void SetAllVisible(bool visible)
        {
            // AllVisible is set first, so it changes even when the list is empty or the loop
            // fails; AllByPass is updated only when at least one channel is listed.
            try
            {
                this.AllVisible = visible;

                if (this._visbleList.Count < 1)
                    return;
                // The loop walks a snapshot of the keys so it does not enumerate the dictionary it
                // writes to. Each channel is also flagged in the static ModList, which every
                // MyEqualizer instance shares.
                foreach (string key in this._visbleList.Keys.ToList())
                {
                    this._visbleList[key] = visible;
                    ModList[key] = true;
                }

                // Hiding (visible false) sets AllByPass, and DrawItems then skips every control
                // point, whatever each item's Visible flag says.
                this.AllByPass = !visible;
            }
            catch (Exception ee)
            {
            }
        }


        /// <summary>
        /// 放大倍数
        /// </summary>
        public double Magnification
        {
            get
            {
                return this.magnification;
            }
            // Any value set here is overwritten by the next DrawCurve or NewDrawCurve.
            set
            {
                this.magnification = value;
            }
        }

        /// <summary>
        /// Write-only. The new brush fills the area under the magnitude curve on the next draw:
        /// always in NewDrawCurve, only with phase hidden in DrawCurve.
        /// </summary>
        public SolidBrush FillBrush
        {
            set
            {
                this.fillBrush = value;
            }
        }

        #endregion

        #region 附加属性

        #region 重写父类
        /// <summary>
        /// 控件名字
        /// </summary>
        [Description("The text associated with the control.")]
        [Category("Appearance")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            // Passes straight through to the base property; only the attributes above differ.
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// 设置控件的字体
        /// </summary>
        [Description("The font used to display text in the control.")]
        [System.ComponentModel.Category("Appearance")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        /// <summary>
        /// 字体颜色
        /// </summary>
        [Description("字体颜色")]
        [Category("Appearance")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color FontColor
        {
            get { return this._fontColor; }
            set { this._fontColor = value; }
        }

        #endregion

        #region 刻度字体

        /// <summary>
        /// 刻度文本字体
        /// </summary>
        public Font TextFont
        {
            // Shares _btnTextFont with BtnTextFont, so setting either property changes the font of
            // every axis label drawn by DrawText.
            get
            {
                return this._btnTextFont;
            }
            set
            {
                this._btnTextFont = value;
            }
        }

        /// <summary>
        /// 中文字体颜色
        /// </summary>
        public Color ChnFontColor
        {
            get
            {
                return this._chnColor;
            }
            set
            {
                this._chnColor = value;
            }
        }

        /// <summary>
        /// 中文字体
        /// </summary>
        public Font ChnFont
        {
            get
            {
                return this._chnFont;
            }
            set
            {
                this._chnFont = value;
            }
        }

        /// <summary>
        /// 按钮 刻度字体
        /// </summary>
        public Font BtnTextFont
        {
            get
            {
                return this._btnTextFont;
            }
            set
            {
                this._btnTextFont = value;
            }
        }
        #endregion

        #region 绘图状态

        /// <summary>
        /// 当前控点改变时刷新其滤波数据
        /// </summary>
        public void CurrEqItemChanged()
        {
            // Hands the selected item the control and the shared _yOutList buffer; with no
            // selection nothing happens. PaintToGraphics and both drag handlers call this before
            // redrawing.
            if (this.CurrEqItem != null)
            {
                this.CurrEqItem.RefreshFilter(this, this._yOutList);
            }
        }

        /// <summary>
        /// 指示均衡器是否处于绘图状态
        /// true:是，false：否
        /// </summary>
        public bool IsDrawText
        {
            get
            {
                return this._isDrawText;
            }
            set
            {
                this._isDrawText = value;
            }
        }

        #endregion

        #region 大小屏参数

        /// <summary>
        /// 大小窗口模式
        /// </summary>
        public EqStyle FormStyle
        {
            get
            {
                return this._formStyle;
            }
            set
            {
                this._formStyle = value;
            }
        }

        /// <summary>
        /// 标记坐标轴边界线所在的直线
        /// </summary>
        public float TableLeft
        {
            get
            {
                return this._tableLeft;
            }
            set
            {
                this._tableLeft = value;
            }
        }

        /// <summary>
        /// 标记坐标轴边界线所在的直线
        /// </summary>
        public float TableRight
        {
            get
            {
                return this._tableRight;
            }
            set
            {
                this._tableRight = value;
            }
        }

        /// <summary>
        /// 标记坐标轴边界线所在的直线
        /// </summary>
        public float TableTop
        {
            get
            {
                return this._tableTop;
            }

            set
            {
                this._tableTop = value;
            }
        }

        /// <summary>
        /// 标记坐标轴边界线所在的直线
        /// </summary>
        public float TableBottom
        {
            get
            {
                return this._tableBottom;
            }
            set
            {
                this._tableBottom = value;
            }
        }

        /// <summary>
        /// 坐标轴区域宽度
        /// </summary>
        public float TableWidth
        {
            get
            {
                // Example: left 10 and right 480 give 470 px. MoveEqItem and MoveHlpItem build
                // their bounding rectangle from this width and TableHeight.
                return this._tableRight - this._tableLeft;
            }
        }

        /// <summary>
        /// 坐标轴区域高度
        /// </summary>
        public float TableHeight
        {
            get
            {
                return this._tableBottom - this._tableTop;
            }
        }

        /// <summary>
        /// 单个步进的宽度
        /// </summary>
        public float OffsetX
        {
            get
            {
                // Spacing between the ShowNum vertical grid lines. For example, TableLeft 10,
                // TableRight 490 and 31 columns give 480 / 30 = 16 px; a ShowNum of 1 divides by
                // zero and gives a non-finite float.
                return (this._tableRight - this._tableLeft) / (this._showNum - 1);
            }
        }

        /// <summary>
        /// 纵轴数据保留小数的位数
        /// </summary>
        public int DecCount
        {
            get
            {
                return this._decCount;
            }
            set
            {
                this._decCount = value;
            }
        }

        /// <summary>
        /// 单个步进的高度
        /// </summary>
        public float OffsetY//单个步进的高度
        {
            get
            {
                // Row height based on std_y, which only DrawCurve and NewDrawCurve set, so the
                // value reflects the last draw. For example, TableHeight 190 with std_y 20 gives
                // 10 px.
                return (this._tableBottom - this._tableTop) / (this.std_y - 1);
            }
        }

        #endregion

        #region Eq控点

        /// <summary>
        /// Eq控点
        /// </summary>
        [Description("Eq控点")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public EqItemCollection EqItems
        {
            get
            {
                // Throws KeyNotFoundException until InitiPeq has created a collection for
                // CurChannel, and ArgumentNullException while CurChannel is null.
                return this._eqItems[this.CurChannel];
            }
        }

        #region Hlp控点

        /// <summary>
        /// Hlp控点
        /// </summary>
        [Description("Hlp控点")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public HlpItemCollection HlpItems
        {
            get
            {
                // Same lookup rules as EqItems; InitiHlp creates the entry.
                return this._hlpItems[this.CurChannel];
            }
        }

        #endregion

        #region Eq控点的size大小

        /// <summary>
        /// EqItem控点的大小
        /// </summary>
        [Description("Eq控点 的大小")]
        public Size EqItemSize
        {
            get
            {
                return this._eqItemSize;
            }
            set
            {
                this._eqItemSize = value;
            }
        }

        #endregion

        #region HlpItem控点的size大小

        /// <summary>
        /// HlpItem控点的大小
        /// </summary>
        [Description("Eq控点 的大小")]
        public Size HlpItemSize
        {
            get
            {
                return this._hlpItemSize;
            }
            set
            {
                this._hlpItemSize = value;
            }
        }
        #endregion

        #region EQ 当前选中控点参数

        /// <summary>
        /// 当前选中控点
        /// </summary>
        [Description("当前选中的Eq控点"), Browsable(false)]
        public EqItem CurrEqItem
        {
            get { return this._currEqItem; }
        }

        /// <summary>
        /// Eq控点改变时的委托
        /// </summary>
        public event Action<EqItem> EqItemChanged;

        /// <summary>
        /// 当前的eq控点索引
        /// </summary>
        [Description("选中 Eq控点 的索引")]
        public int CurrEqIndex
        {
            get
            {
                return this._currEqIndex;

            }
            set
            {
                // The index is stored as given even when no item matches. The item is resolved
                // once here and stays null for a missing channel or an index outside 0..Count-1
                // (so -1 clears the selection); it is not resolved again when CurChannel changes
                // later.
                this._currEqIndex = value;
                this._currEqItem = this.CurChannel != null && this._eqItems.ContainsKey(this.CurChannel) && value >= 0 && value < this.EqItems.Count ? this.EqItems[value] : null;
            }
        }
        #endregion

        #region HLP 当前选中控点

        /// <summary>
        /// 当前选中的Hlp控点
        /// </summary>
        [Description("当前选中的Eq控点"), Browsable(false)]
        public HlpItem SelectedHlpItem
        {
            get { return this._selectedHlpItem; }
        }

        /// <summary>
        /// 当前的hlp控点索引
        /// </summary>
        [Description("选中 Hlp控点 的索引")]
        public int SelectedHlpIndex
        {
            get
            {
                return this._selectedHlpIndex;
            }
            set
            {
                // Resolves the item the same way as CurrEqIndex, but against the current channel's
                // Hlp collection.
                this._selectedHlpIndex = value;
                this._selectedHlpItem = this.CurChannel != null && this._hlpItems.ContainsKey(this.CurChannel) && value >= 0 && value < this.HlpItems.Count ? this.HlpItems[value] : null;
            }
        }
        #endregion

        #region 附加属性

        /// <summary>
        /// 控点背景色列表
        /// </summary>
        [Category("附加属性")]
        [Description("控点的颜色列表")]
        public List<Color> PeqBtnColorList
        {
            get
            {
                return this._peqBtnColorList;
            }
            set
            {
                this._peqBtnColorList = value;
            }
        }

        /// <summary>
        /// 虚线颜色
        /// 网格虚线颜色
        /// </summary>
        public Color DarkLineColor
        {
            get
            {
                return this._darkLineColor;
            }
            set
            {
                this._darkLineColor = value;
            }
        }

        /// <summary>
        /// 坐标轴颜色
        /// </summary>
        public Color TickColor
        {
            get
            {
                return this._tickColor;
            }
            set
            {
                this._tickColor = value;
            }
        }

        /// <summary>
        /// Eq控点的颜色
        /// </summary>
        [Category("附加属性")]
        [Description("控点颜色")]
        public Color ItemColor
        {
            get
            {
                return this._itemColor;
            }
            set
            {
                this._itemColor = value;
            }
        }

        /// <summary>
        /// 选中控点颜色
        /// </summary>
        [Category("附加属性")]
        [Description("选中控点颜色")]
        public Color ActiveItemColor
        {
            get
            {
                return this._activeItemColor;
            }
            set
            {
                this._activeItemColor = value;
            }
        }

        /// <summary>
        /// 中线颜色 基准线颜色
        /// </summary>
        public Color BrightLineColor
        {
            get
            {
                return this._brightLineColor;
            }
            set
            {
                this._brightLineColor = value;
            }
        }

        /// <summary>
        /// 可控曲线颜色
        /// </summary>
        [Category("附加属性")]
        [Description("可控曲线颜色")]
        public Color MainCurveColor
        {
            get
            {
                return this._mainCurveColor;
            }
            set
            {
                this._mainCurveColor = value;
            }
        }
        /// <summary>
        /// 小格的偏移量，即单击一次的值
        /// </summary>
        [Category("附加属性")]
        [Description("小格的偏移量集")]
        public float[] pStepList
        {
            get
            {
                return this._pStepList;
            }
        }

        /// <summary>
        /// 刻度最小增益
        /// </summary>
        [Category("附加属性")]
        [Description("刻度最小增益")]
        public int MinTickGain
        {
            get
            {
                return this._minTickGain;
            }
            set
            {
                this._minTickGain = value;
            }
        }

        /// <summary>
        /// 刻度最大增益 
        /// 纵向梯度最大值
        /// </summary>
        public int MaxTickGain
        {
            get
            {
                return this._maxTickGain;
            }
            set
            {
                this._maxTickGain = value;
            }
        }

        /// <summary>
        /// 可控最小增益 
        /// </summary>
        public int MinGain
        {
            get
            {
                return this._minGain;
            }
            set
            {
                this._minGain = value;
            }
        }

        /// <summary>
        /// 可控最大增益 
        /// </summary>
        public int MaxGain
        {
            get
            {
                return this._maxGain;
            }
            set
            {
                this._maxGain = value;
            }
        }

        /// <summary>
        /// 增益的步进值
        /// 用于调整控点比率
        /// </summary>
        [Category("附加属性")]
        [Description("增益步进值")]
        public int SteptGain
        {
            get
            {
                return this._steptGain;
            }
            set
            {
                this._steptGain = value;
            }
        }

        /// <summary>
        /// 指示纵向多少格画一格刻度和数字
        /// </summary>
        [Description("指示纵向多少格画一度数字")]
        [Category("附加属性")]
        public int TickStept
        {
            get
            {
                return this._tickStept;
            }
            set
            {
                this._tickStept = value;
            }
        }

        /// <summary>
        /// 统一频率的小数点
        /// </summary>
        [Description("频率保留的小数位")]
        [Category("附加属性")]
        public byte FcPlaces
        {
            get
            {
                return this._fcPlaces;
            }
            set
            {
                this._fcPlaces = value;
            }
        }

        /// <summary>
        /// 是否显示相位曲线
        /// </summary>
        [Description("是否显示相位曲线")]
        [Category("附加属性")]
        public bool ShowPhase
        {
            get
            {
                return this._showPhase;
            }
            set
            {
                // The label font is 8 pt without phase and 9 pt with it. Invalidate schedules a
                // repaint, which places Eq points by the phase formula when this is true.
                this._showPhase = value;
                if (value == false)
                {
                    this.m_font = new Font("宋体", 8);
                }
                else
                {
                    this.m_font = new Font("宋体", 9);
                }

                this.Invalidate();
            }
        }


        #region 数据相关

        /// <summary>
        /// 是否旁通均衡器
        /// </summary>
        [Description("指示均衡器是否全部旁通")]
        [Category("附加属性")]
        public bool AllByPass
        {
            get
            {
                return this._allByPass;
            }
            set
            {
                // Read by DrawItems, which skips all points while it is true, and by the point
                // visibility rules in both draw methods; SetAllVisible and the VisibleList setter
                // write it.
                this._allByPass = value;
            }
        }

        /// <summary>
        /// 控点是否可见
        /// </summary>
        [Description("隐藏所有控点")]
        [Category("附加属性")]
        public bool AllVisible { get; set; }

        #endregion
        /// <summary>
        /// 数据列表
        /// </summary> 
        public Dictionary<string, Peq[]> PeqList { get { return this._peqList; } }

        /// <summary>
        /// 数据列表
        /// </summary>
        public Dictionary<string, Hlp[]> HLpList { get { return this._hLpList; } }
        /// <summary>
        /// 可见性列表
        /// </summary>
        public Dictionary<string, bool> VisibleList
        {
            get
            {
                return this._visbleList;
            }
            set
            {
                // The caller's dictionary is kept by reference, so the caller's later changes
                // reach the drawing code. Every channel that is drawn needs an entry, because the
                // point loops index it by CurChannel.
                this._visbleList = value;
                // AllByPass becomes true only when no channel in the list is marked true (visible),
                // as SetAllVisible(false) sets it.
                if (this._visbleList.Values.Contains(true))
                    this.AllByPass = false;
                else
                    this.AllByPass = true;

            }
        }
        /// <summary>
        /// 当前通道
        /// </summary>
        public string CurChannel { get; set; }
        /// <summary>
        /// Peq段数
        /// </summary>
        [Category("附加属性")]
        [Description("Peq段数")]
        [DefaultValue(31)]
        public int PeqCount
        {
            get { return this._peqCount; }
            set
            {
                // Only stored here. InitiPeq sets it, and the failure recovery in the draw methods
                // reuses it to rebuild the bands.
                this._peqCount = value;
            }
        }

        /// <summary>
        /// 显示Peq段数
        /// </summary>
        [Category("附加属性")]
        [Description("显示段数")]
        [DefaultValue(31)]
        public int ShowNum
        {
            get { return this._showNum; }
            set
            {
                // Number of vertical grid columns. OffsetX divides the table width by ShowNum - 1,
                // and the middle reference line ends at the last column.
                this._showNum = value;
            }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public byte[] HpfTypeValueList { get; set; }

        /// <summary>
        /// 控点是否显示不同的颜色
        /// </summary>
        [Category("附加属性")]
        [Description("控点是否显示不同的颜色")]
        public bool ItemDiffColor
        {
            get { return this._itemDiffColor; }
            set { this._itemDiffColor = value; }
        }

        /// <summary>
        /// 是否显示锁定菜单
        /// </summary>
        [Description("右键控点时是否显示锁定菜单")]
        [Category("附加属性")]
        public bool ShowLockMenu
        {
            get { return this._showLockMenu; }
            set { this._showLockMenu = value; }
        }

        /// <summary>
        /// 默认大小
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                // Designer default of 500 x 150. The Dock Fill set in the constructor lets the
                // parent's layout resize the control once it is placed.
                return new Size(500, 150);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// 当前控点类型  峰 高通 低通
        /// 鼠标右键时设置
        /// </summary>
        public NodeType SelectType
        {
            get
            {
                return this._selectType;
            }
            set
            {
                this._selectType = value;
            }
        }

        /// <summary>
        /// 曲线颜色列表
        /// </summary>
        public Dictionary<int, Color> ColorList
        {
            get
            {
                return this._colorList;
            }
            set
            {
                this._colorList = value;
            }
        }

        /// <summary>
        /// 类型用于控制eq点数量 PEQ  所有的点都可调  GEQ 只有频率可调
        /// 类型 1:Peq     
        /// 类型 0:Geq
        /// </summary>
        [Description("Eq类型 1:PEQ 0:GEQ")]
        public bool EqType { get; set; }

        #region 初始化
        /// <summary>
        /// 根据设置的参数计算其他参数
        /// </summary>
        public void InlitDrawParameters()
        {

            // Margins are derived only while the field is zero or negative, so the first paint
            // fixes them and a later resize does not move TableBottom or TableRight. For example,
            // Height 150 with TableTop 10 gives 150 - 10 - 10 = 130.
            if (this._tableBottom <= 0)
                this._tableBottom = Height - this._tableTop - 10;

            // For example, Width 500 with TableLeft 10 gives 500 - 10 - 10 = 480.
            if (this._tableRight <= 0)
                this._tableRight = this.Width - this._tableLeft - 10;

            // Dashed grid pen: two pixels on, two off. It is reapplied before every paint.
            this.dPen.DashPattern = new float[] { 2, 2 };
            // Same font rule as the ShowPhase setter, applied again on each paint.
            if (this._showPhase == false)
            {
                this.m_font = new Font("宋体", 8);

            }
            else
            {
                this.m_font = new Font("宋体", 9);
            }
        }

        /// <summary>
        /// 初始化Peq控点
        /// </summary>
        /// <param name="peqCount">peq段数</param>
        /// <param name="shownum">显示peq段数</param>
        public void InitiPeq(int peqCount, int shownum)
        {
            // Both counts are recorded before the bands are built. peqCount sets the array length,
            // while ShowNum only drives the grid column count.
            this.PeqCount = peqCount;
            this.ShowNum = shownum;
            var peqList = new Peq[peqCount];
            for (int i = 0; i < peqCount; i++)
            {
                // Fc comes from a 1-2-5-10-20 pattern that repeats every five bands, times the band
                // number and the decade of its group of five; any result above 20000 is capped at 20000.
                if ((i + 1) % 5 == 1)
                {
                    // All bands start flat: Gain 0, Q 1, Type 2, Bypass 0. The five branches
                    // differ only in the Fc multiplier.
                    peqList[i] = new Peq()
                    {
                        Fc = (uint)100 * (uint)((i + 1) * (uint)Math.Pow(10, i / 5)),
                        Gain = 0,
                        Q = 1,
                        Type = 2,
                        Bypass = 0
                    };
                }
                else if ((i + 1) % 5 == 2)
                {
                    peqList[i] = new Peq()
                    {
                        Fc = (uint)200 * (uint)((i + 1) * (uint)Math.Pow(10, i / 5)),
                        Gain = 0,
                        Q = 1,
                        Type = 2,
                        Bypass = 0
                    };
                }
                else if ((i + 1) % 5 == 3)
                {
                    peqList[i] = new Peq()
                    {
                        Fc = (uint)500 * (uint)((i + 1) * (uint)Math.Pow(10, i / 5)),
                        Gain = 0,
                        Q = 1,
                        Type = 2,
                        Bypass = 0
                    };
                }
                else if ((i + 1) % 5 == 4)
                {
                    peqList[i] = new Peq()
                    {
                        Fc = (uint)1000 * (uint)((i + 1) * (uint)Math.Pow(10, i / 5)),
                        Gain = 0,
                        Q = 1,
                        Type = 2,
                        Bypass = 0
                    };
                }
                else
                {
                    peqList[i] = new Peq()
                    {
                        Fc = (uint)2000 * (uint)((i + 1) * (uint)Math.Pow(10, i / 5)),
                        Gain = 0,
                        Q = 1,
                        Type = 2,
                        Bypass = 0
                    };
                }
                // Worked values: band 1 is 100 Hz, band 2 is 400, band 3 is 1500, band 4 is 4000,
                // band 5 is 10000, band 6 is 100 * 6 * 10 = 6000, band 7 is 14000, and band 8
                // gives 40000, which this cap reduces to 20000.
                if (peqList[i].Fc > 20000)
                    peqList[i].Fc = 20000;
            }
            // Clear removes the PEQ arrays of every channel, not just the current one. Afterwards
            // only CurChannel has an entry, and PeqList lookups for other channels throw
            // KeyNotFoundException.
            this._peqList.Clear();
            this._peqList.Add(this.CurChannel, peqList); //PEQ 31段
            // An existing collection for the channel is kept as it is and no redraw happens. Only
            // a newly created collection triggers DrawCurve on the buffer Graphics.
            if (this._eqItems.ContainsKey(this.CurChannel)) return;
            // The collection receives the whole dictionary by ref rather than only the channel's
            // array.
            this._eqItems.Add(this.CurChannel, new EqItemCollection(ref this._peqList));

            this.DrawCurve(this.grpBuff);
        }

        /// <summary>
        /// 初始化hlp控点
        /// </summary>
        public void InitiHlp()
        {
            // Slot 0 is the high pass (Type 0) and slot 1 the low pass (Type 1). The draw loops
            // visit exactly these two slots, and SetHlpBypass and SetOtherHlp map Type 0 to "Hp"
            // and any other type to "Lp".
            var hlpList = new Hlp[2];
            //高通
            hlpList[0] = new Hlp()
            {
                Fc = 20,
                Type = 0,
                Slope = 1,
                Enable = 0
            };
            //低通
            hlpList[1] = new Hlp()
            {
                Fc = 20000,
                Type = 1,
                Slope = 0,
                Enable = 0
            };

            // As in InitiPeq, Clear removes every channel's Hlp array before the current channel's
            // array is added.
            this._hLpList.Clear();
            this._hLpList.Add(this.CurChannel, hlpList);
            // As in InitiPeq, an existing collection is kept; unlike InitiPeq, no redraw follows.
            if (this._hlpItems.ContainsKey(this.CurChannel)) return;
            this._hlpItems.Add(this.CurChannel, new HlpItemCollection(ref this._hLpList));
        }
        #endregion
        #region 绘制方法
        /// <summary>
        /// 绘制某一个控点
        /// 实心点
        /// </summary>
        /// <param name="g"></param>
        /// <param name="format"></param>
        /// <param name="item"></param>
        private void DrawOneItem(Graphics g, StringFormat format, IItem item)
        {
            // Fine style labels each point "S" and Rough style "M". The letter is drawn in white
            // over the filled circle using the control's Font and the given StringFormat.
            string text = this._formStyle == EqStyle.Fine ? "S" : "M";
            RectangleF rect = item.Rect;
            g.FillEllipse(new SolidBrush(item.BtnColor), rect);
            g.DrawString(text, this.Font, new SolidBrush(Color.White), item.Rect, format);
        }

        /// <summary>
        /// 绘制所有控点
        /// </summary>
        /// <param name="g"></param>
        /// <param name="format"></param>
        private void DrawItems(Graphics g, StringFormat format)
        {
            // Eq points are drawn first and Hlp points after, so Hlp points paint on top where
            // they overlap. AllByPass hides both kinds regardless of each item's Visible flag.
            if (this._eqItems.ContainsKey(this.CurChannel))
            {
                foreach (var item in this.EqItems.Where(item => item.Visible && !this.AllByPass))
                {
                    this.DrawOneItem(g, format, item);
                }
            }
            // Without an Hlp collection for the channel, the method ends after the Eq points.
            if (!this._hlpItems.ContainsKey(this.CurChannel)) return;
            {
                foreach (var item in this.HlpItems.Where(item => item.Visible && !this.AllByPass))
                {
                    this.DrawOneItem(g, format, item);
                }
            }
        }

        /// <summary>
        /// 绘制字符
        /// </summary>
        /// <param name="g"></param>
        private void DrawText(Graphics g)
        {
            // Labels are placed from the table edges and from OffsetX and OffsetY, so they depend
            // on the std_y value set earlier in the same draw; both draw methods call this last.
            StringFormat format = new StringFormat();
            // With phase shown, the left margin carries a dB column and a degree column, the right
            // margin a multiplier column, and a degree/phase row runs along the top.
            if (this._showPhase == true)
            {
                //绘制左边纵轴x y的字符串
                //格1    幅度(db)外圈数字
                for (int a = this.MinTickGain; a < this.MaxTickGain; ++a)
                {
                    // Rows run from MinTickGain to MaxTickGain - 1, and only positive multiples of
                    // TickStept get a dB label. Row a sits at TableTop + a * OffsetY, vertically
                    // centred on the text height.
                    if (0 < a && (a % this._tickStept == 0))
                    {
                        string magStr = (a + "dB").ToString();
                        SizeF txtSize = g.MeasureString(magStr, this.TextFont);

                        g.DrawString(magStr, this.TextFont, new SolidBrush(this._chnColor), TableLeft - txtSize.Width, this._tableTop + a * this.OffsetY - (txtSize.Height / 2));
                    }
                    //相位上面的
                    if (0 == a)
                    {
                        // Row 0 gets "0" plus the localized degree text instead of a computed
                        // value.
                        string str = a.ToString() + MyApp.Language.GetValue("Degree");
                        SizeF txtSize = g.MeasureString(str, this._btnTextFont);
                        g.DrawString(str, this.TextFont, new SolidBrush(this._chnColor), TableLeft - txtSize.Width, this._tableTop + a * this.OffsetY - (txtSize.Height / 2));
                    }
                    else if ((a % this._tickStept == 0))
                    {
                        // Other labelled rows show 45 * (30 - a) degrees; for example, row 2 shows
                        // 1260. The x position is TableLeft minus the text width times RCO_X,
                        // minus 18 px. Positive rows get both this label and the dB label.
                        string dgStr = (45 * (30 - a)).ToString() + MyApp.Language.GetValue("Degree");
                        SizeF txtSize = g.MeasureString(dgStr, this.TextFont);
                        g.DrawString(dgStr, this.TextFont, new SolidBrush(this._chnColor), TableLeft - txtSize.Width * this.RCO_X - 18, this._tableTop + a * this.OffsetY - (txtSize.Height / 2));
                    }
                }
                //中心字体
                for (int a = this.MinTickGain; a < this.MaxTickGain; ++a)
                {
                    if (0 < a && (a % this._tickStept == 0))
                    {
                        // Right-margin column: (MaxTickGain - a) * 10 followed by the localized
                        // "BeiShu" text. For example, MaxTickGain 15 and row 5 give 100, drawn at
                        // x = Width - TableRight - 1.
                        string dgStr = ((this.MaxTickGain - a) * 10).ToString() + MyApp.Language.GetValue("BeiShu");
                        SizeF txtSize = g.MeasureString(dgStr, this.TextFont);
                        g.DrawString(dgStr, this.TextFont, new SolidBrush(this._chnColor), Width - this._tableRight - 1, this._tableTop + a * this.OffsetY - (txtSize.Height / 2.0f));
                    }
                }
                //绘制横轴x y的字符串
                // 将y轴显示的值转换为对应在坐标上的点
                float do_p = TableLeft + OffsetX; //度数的起始位置做为Phase的坐标轴
                //横轴中心显示的值
                for (int a = 0; a < std_y; ++a)
                {
                    // One bottom label per row index a below std_y, centred on vertical column a
                    // at Height - 16. Its value is OffsetForGainTable(a) times 100, plus MinGain,
                    // times RCO_Y.
                    double srt_d = (MinGain + (this.OffsetForGainTable(a) * 100.0f)) * this.RCO_Y;
                    //最左边的那条
                    if (a == 0)
                    {
                        // The localized "Mag" text is joined into the format string passed to
                        // ToString, not appended to the formatted number; DecCount sets the number
                        // of decimals.
                        string magStr = srt_d.ToString(($"F{this.DecCount}") + MyApp.Language.GetValue("Mag"));
                        SizeF txtSize = g.MeasureString(magStr, this.TextFont);
                        g.DrawString(magStr, this.TextFont, new SolidBrush(this._chnColor), TableLeft + a * OffsetX - txtSize.Width / 2.0f, Height - 16);
                    }
                    else if (a == std_y - 1)
                    {
                        // The last label is drawn only when a > 10, that is, with at least 12
                        // rows. It uses no decimals and the localized "Hz" text.
                        if (a > 10)
                        {
                            string magStr =
                              srt_d.ToString(($"F{0}") + MyApp.Language.GetValue("Hz"));
                            SizeF txtSize = g.MeasureString(magStr, this.TextFont);
                            g.DrawString(magStr, this.TextFont, new SolidBrush(this._chnColor),
                              TableLeft + a * OffsetX - txtSize.Width / 2.0f, Height - 16);
                        }
                    }
                    else
                    {
                        string magStr =  srt_d.ToString(($"F{this.DecCount}")+ MyApp.Language.GetValue("Mag"));
                        SizeF txtSize = g.MeasureString(magStr, this.TextFont);
                        g.DrawString(magStr, this.TextFont, new SolidBrush(this._chnColor), TableLeft + a * OffsetX - txtSize.Width / 2.0f, Height - 16);
                    }

                    //最左边的那条
                    if (a == 0)
                    {
                        // Column 0 of the top row always shows 0 degrees. do_p starts one column
                        // right of TableLeft, so the top labels sit one OffsetX to the right of
                        // the bottom ones.
                        string Peq_str =(a * 45).ToString() + MyApp.Language.GetValue("Degree");
                        SizeF txtSize = g.MeasureString(Peq_str, this.TextFont);
                        g.DrawString(Peq_str, this.TextFont, new SolidBrush(this._chnColor), do_p + a * OffsetX - txtSize.Width / 2.0f, 2);
                        continue;
                    }
                    string Pha_str = MyApp.Language.GetValue("Phase");
                    // Even indices show a * 45 degrees (for example, index 4 shows 180); odd
                    // indices show the localized "Phase" word instead.
                    if (a % 2 == 0)
                    {
                        Pha_str = (a * 45).ToString() + MyApp.Language.GetValue("Degree");
                    }
                    SizeF size = g.MeasureString(Pha_str, this.TextFont);
                    //Phase
                    g.DrawString(
                      Pha_str,
                      this.TextFont,
                      new SolidBrush(this._chnColor),
                      (do_p + (a * OffsetX)) - (size.Width / 2.0f),
                      2);
                }
            }
            else
            {

                //绘制左边纵轴x y的字符串

                for (int a = this.MinTickGain; a < this.MaxTickGain; ++a)
                {
                    // Without phase, the left column shows a plus the localized "Mag" text for
                    // positive multiples of TickStept, placed 10 px further left than in phase
                    // mode.
                    if (!(0 < a && (a % this._tickStept == 0))) continue;
                    string magStr = (a + MyApp.Language.GetValue("Mag")).ToString();
                    SizeF txtSize = g.MeasureString(magStr, this.TextFont);
                    g.DrawString(magStr, this.TextFont, new SolidBrush(this._chnColor), TableLeft - txtSize.Width - 10, this._tableTop + a * this.OffsetY - (txtSize.Height / 2));
                }

                for (int a = this.MinTickGain; a < this.MaxTickGain; ++a)
                {
                    if (!(0 < a && (a % this._tickStept == 0))) continue;
                    // Right column: (MaxTickGain - a) * 10 plus the "Mag" text, right-aligned 3 px
                    // inside Width - TableRight.
                    string dgStr = ((this.MaxTickGain - a) * 10).ToString() + MyApp.Language.GetValue("Mag");
                    SizeF txtSize = g.MeasureString(dgStr, this.TextFont);
                    g.DrawString(dgStr, this.TextFont, new SolidBrush(this._chnColor), Width - this._tableRight - txtSize.Width - 3, this._tableTop + a * this.OffsetY - (txtSize.Height / 2.0f));
                }

                //横轴中心显示的值
                for (int a = 0; a < this.std_y; ++a)
                {
                    double srt_d = (this.MinGain + this.OffsetForGainTable(a) * 100.0f) * this.RCO_Y;
                    //最左边的那条
                    if (a == 0)
                    {
                        // Same joined format string and same last-label rule (a > 10) as the phase
                        // branch.
                        string magStr = srt_d.ToString("F" + this.DecCount + MyApp.Language.GetValue("Mag"));
                        SizeF txtSize = g.MeasureString(magStr, this.TextFont);
                        g.DrawString(magStr, this.TextFont, new SolidBrush(this._chnColor), TableLeft + a * OffsetX - txtSize.Width / 2.0f, Height - 16);
                    }
                    else if (a == this.std_y - 1)
                    {
                        //最右边的字符串
                        if (a <= 10) continue;
                        string magStr =
                          srt_d.ToString("F" + 0 + MyApp.Language.GetValue("Hz"));
                        SizeF txtSize = g.MeasureString(magStr, this.TextFont);
                        g.DrawString(magStr, this.TextFont, new SolidBrush(this._chnColor),
                          TableLeft + a * OffsetX - txtSize.Width / 2.0f, Height - 16);
                    }
                    else
                    {
                        string magStr =srt_d.ToString("F" + this.DecCount + MyApp.Language.GetValue("Mag"));
                        SizeF txtSize = g.MeasureString(magStr, this.TextFont);
                        g.DrawString(magStr, this.TextFont, new SolidBrush(this._chnColor), TableLeft + a * OffsetX - txtSize.Width / 2.0f, Height - 16);
                    }
                }
            }
        }
        #endregion

        #region 位置状态改变

        /// <summary>
        /// 当鼠标拖动Eq控制点时
        /// </summary>
        [Category("附加属性")]
        [Description("鼠标拖动EQ控点时触发")]
        public event EventHandler PeqMoved;

        /// <summary>
        /// 拖动EqItem时计算其范围界限
        /// </summary>
        /// <param name="item"></param>
        /// <param name="e"></param>
        private void MoveEqItem(EqItem item, MouseEventArgs e)
        {
            // Only items in Custom mode can be dragged; in ByPass or any other mode the drag is
            // ignored and no event is raised.
            if (item.Mode != EqNodeMode.Custom)
                return;
            // Move receives the mouse position, the table rectangle (TableLeft, TableTop,
            // TableWidth, TableHeight) and the tick gain range.
            RectangleF rect = new RectangleF(this._tableLeft, this._tableTop, this.TableWidth, this.TableHeight);
            item.Move(e.X, e.Y, rect, this._minTickGain, this._maxTickGain);

            // The refresh targets the currently selected Eq item. Invalidate then schedules a
            // repaint, and PeqMoved receives the moved item as sender and the mouse args as event
            // data.
            this.CurrEqItemChanged();
            this.Invalidate();
            if (this.PeqMoved != null)
            {
                this.PeqMoved(item, e);
            }
        }

        /// <summary>
        /// 鼠标拖动高低通控点时触发
        /// </summary>
        [Category("附加属性")]
        [Description("鼠标拖动高低通控点时触发")]
        public event EventHandler HlpMoved;

        /// <summary>
        /// 拖动HlpItem时计算其范围界限
        /// </summary>
        /// <param name="item"></param>
        /// <param name="e"></param>
        private void MoveHlpItem(HlpItem item, MouseEventArgs e)
        {
            // Hlp drags have no mode check or gain range: Move gets only the position and the
            // table rectangle. HlpMoved receives the item as sender.
            RectangleF rect = new RectangleF(this._tableLeft, this._tableTop, this.TableWidth, this.TableHeight);
            item.Move(e.X, e.Y, rect);
            this.CurrEqItemChanged();
            this.Invalidate();
            if (this.HlpMoved != null)
            {
                this.HlpMoved(item, e);
            }
        }
        #endregion

        #region 菜单代码

        /// <summary>
        /// 初始化菜单
        /// </summary>
        private void InlitMenu()
        {
            #region  右键菜单
            // Builds one MyContextMenuStrip whose public item fields item_Click compares against
            // the sender to choose an action.
            this.CtextMenu = new MyContextMenuStrip();
            this.CtextMenu.item1 = new ToolStripMenuItem("滤波器类型");
            this.CtextMenu.item2 = new ToolStripMenuItem(IItem.GetTypeString(0)); //峰
            this.CtextMenu.item3 = new ToolStripMenuItem(IItem.GetTypeString(1));//搁板
            this.CtextMenu.item4 = new ToolStripMenuItem(IItem.GetTypeString(2));//高通
            this.CtextMenu.item5 = new ToolStripMenuItem(IItem.GetTypeString(3));//低通

            this.CtextMenu.item2.Click += item_Click;
            this.CtextMenu.item3.Click += item_Click;
            this.CtextMenu.item4.Click += item_Click;
            this.CtextMenu.item5.Click += item_Click;
            this.CtextMenu.Items.AddRange(new ToolStripItem[] { this.CtextMenu.item2, this.CtextMenu.item3, this.CtextMenu.item4, this.CtextMenu.item5 });

            this.CtextMenu.item1.DropDownItems.Add(this.CtextMenu.item2);
            this.CtextMenu.item1.DropDownItems.Add(this.CtextMenu.item3);
            this.CtextMenu.item1.DropDownItems.Add(this.CtextMenu.item4);
            this.CtextMenu.item1.DropDownItems.Add(this.CtextMenu.item5);

            #endregion

            #region 增益菜单
            // Gain submenu: the "增加" entry maps to GainUp and the "减少" entry to GainDowm in
            // item_Click.
            this.CtextMenu.item1_gain = new ToolStripMenuItem("增益");
            this.CtextMenu.item2_gain = new ToolStripMenuItem("增加");
            this.CtextMenu.item3_gain = new ToolStripMenuItem("减少");
            this.CtextMenu.item2_gain.Click += item_Click;
            this.CtextMenu.item3_gain.Click += item_Click;
            this.CtextMenu.item1_gain.DropDownItems.Add(this.CtextMenu.item2_gain);
            this.CtextMenu.item1_gain.DropDownItems.Add(this.CtextMenu.item3_gain);
            #endregion

            this.CtextMenu.item7 = new ToolStripMenuItem("bypass");
            this.CtextMenu.item8 = new ToolStripMenuItem("enable");
            this.CtextMenu.item9 = new ToolStripMenuItem("隐藏");
            this.CtextMenu.item10 = new ToolStripMenuItem("大系数");
            this.CtextMenu.item11 = new ToolStripMenuItem("小系数");

            this.CtextMenu.item7.Click += item_Click;
            this.CtextMenu.item8.Click += item_Click;
            this.CtextMenu.item9.Click += item_Click;
            this.CtextMenu.item10.Click += item_Click;
            this.CtextMenu.item11.Click += item_Click;

            this.CtextMenu.item6 = new ToolStripMenuItem(IItem.GetBypassString(0));//增益

            this.CtextMenu.Items.AddRange(new ToolStripItem[] { this.CtextMenu.item7, this.CtextMenu.item8, this.CtextMenu.item9,
              this.CtextMenu.item10, this.CtextMenu.item11, this.CtextMenu.item1_gain
            });

            this.CtextMenu.item6 = new ToolStripMenuItem(IItem.GetBypassString(0));//增Q值
            this.CtextMenu.item7_q = new ToolStripMenuItem("增Q值");
            this.CtextMenu.item8_q = new ToolStripMenuItem("减少");
            this.CtextMenu.item8_q.Click += item_Click;
            this.CtextMenu.item7_q.Click += item_Click;
            this.CtextMenu.item6.DropDownItems.Add(this.CtextMenu.item7_q);
            this.CtextMenu.item6.DropDownItems.Add(this.CtextMenu.item8_q);

            // From here on, item9 and item10 refer to these lock entries, so item_Click's bypass
            // and enable branches answer to them.
            this.CtextMenu.item9 = new ToolStripMenuItem("bypass");
            this.CtextMenu.item10 = new ToolStripMenuItem("enable");
            this.CtextMenu.item9.Click += item_Click;
            this.CtextMenu.item10.Click += item_Click;

            // The lock submenu groups the bypass entry (ByPass mode) and the enable entry (Custom
            // mode).
            this.CtextMenu.item12 = new ToolStripMenuItem("锁定选项");
            this.CtextMenu.item12.DropDownItems.Add(this.CtextMenu.item9);
            this.CtextMenu.item12.DropDownItems.Add(this.CtextMenu.item10);

            this.CtextMenu.Items.AddRange(new ToolStripItem[] { this.CtextMenu.item6 });
            this.CtextMenu.Items.AddRange(new ToolStripItem[] { this.CtextMenu.item12 });

            // Assigning ContextMenuStrip lets WinForms open the menu on right-click; OnMouseUp
            // sets SelectedItem for it.
            this.ContextMenuStrip = this.CtextMenu;
            #endregion
        }

        /// <summary>
        /// 菜单事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_Click(object sender, EventArgs e)
        {
            // Only Eq points are handled: when SelectedItem is not an EqItem, such as after a
            // right-click on an Hlp point, a click does nothing.
            if (!(this.CtextMenu.SelectedItem is EqItem))
                return;
            EqItem item = this.CtextMenu.SelectedItem as EqItem;
            // All four type entries go through GetTypeFromString with the clicked menu item, whose
            // text came from IItem.GetTypeString.
            if (this.CtextMenu.item2 == sender)
            {
                item.GetTypeFromString(sender);
            }
            else if (this.CtextMenu.item3 == sender)
            {
                item.GetTypeFromString(sender);
            }
            else if (this.CtextMenu.item4 == sender)
            {
                item.GetTypeFromString(sender);
            }
            else if (this.CtextMenu.item5 == sender)
            {
                item.GetTypeFromString(sender);
            }
            else if (this.CtextMenu.item2_gain == sender)
            {
                // Gain steps receive the tick gain limits; Q steps get no bound from here.
                item.GainUp(this._maxTickGain);
            }
            else if (this.CtextMenu.item3_gain == sender)
            {
                item.GainDowm(this._minTickGain);
            }
            else if (this.CtextMenu.item7_q == sender)
            {
                item.QUp();
            }
            else if (this.CtextMenu.item8_q == sender)
            {
                item.QDw();
            }
            else if (this.CtextMenu.item9 == sender)
            {
                // Bypass and enable switch the item's mode. ByPass also makes MoveEqItem ignore
                // drags of this item.
                item.Mode = EqNodeMode.ByPass;
            }
            else if (this.CtextMenu.item10 == sender)
            {
                item.Mode = EqNodeMode.Custom;
            }
            // Every click that reaches here, matched or not, ends with a filter refresh,
            // BitmapCall and a repaint.
            item.RefreshFilter(this, this._yOutList);
            this.BitmapCall(item);
            Invalidate();
        }
        #endregion

        #region 绘制Peq形状

        /// <summary>
        /// Peq 按钮控件
        /// </summary>
        /// <param name="g"></param>
        /// <param name="item"></param>
        /// <param name="backcolor"></param>
        /// <param name="bordercolor"></param>
        private void DrawRegularPoly(Graphics g, HlpItem item, Color backcolor, Color bordercolor)
        {
            // Each call makes a new copy of the hp_lp resource image, recolours it through
            // ExchangeColors with the given back colour, and scales it into the item's rect.
            Bitmap bp = new Bitmap(Resource1.hp_lp);
            var solidbrush = new SolidBrush(backcolor);
            solidbrush.ExchangeColors(Color.Red, Color.FromArgb(35, 35, 35), bp, new Rectangle(0, 0, bp.Width, bp.Height));
            g.DrawImage(bp, item.Rect);
        }

        #endregion

        #region 计算曲线 实线曲线

        /// <summary>
        /// 线性坐标系一致性  需要保持刻度最大值和最小值之间的值是步进值的整数倍
        /// 系数转换  表格的oﬀset除以步进值（代表每格边长对应的分贝值）：线性坐标系下的一个dB值
        /// </summary>
        /// <param name="g"></param>
        public void DrawCurve(Graphics g)
        {
            // Steps run in order: scales, point placement, grid, magnitude fill and curve, phase
            // curve, points, labels. Every step after the point loop reads positions that the loop
            // wrote.
            this.RCO_Y = this._formStyle == EqStyle.Fine ? 1 : 100;
            //纵坐标的步进值 如果是粗调 所有网格的值除以100
            this.std_y = 0;
            // Fine: one grid row per SteptGain between the tick limits. For example, -20..20 with
            // step 2 gives std_y 20; with TableHeight 190 a row is 190 / 19 = 10 px and _ratio =
            // 10 * 20 / 2 = 100. SteptGain 0 throws DivideByZeroException here, before the try
            // block.
            if (this._formStyle == EqStyle.Fine)
            {
                this.std_y = ((this._maxTickGain - this._minTickGain) / this._steptGain);//横线的数量
                this._ratio = this.TableHeight / (std_y - 1) * 20.0f / this._steptGain;
                RCO_X = 1;
            }
            else if (this._formStyle == EqStyle.Rough)
            {
                // Rough: two rows per tick unit (for example, -15..15 gives std_y 60), and the
                // left degree labels move left by ten times their width.
                this.RCO_X = 10;
                this.std_y = ((this._maxTickGain - this._minTickGain) * 2);
                this._ratio = this.TableHeight / (this.std_y - 1) * 20.0f / this._steptGain;
            }
            //处理ratio值
            this._phaseRatio = this.TableHeight / (this.std_y - 1) * 30.0f / (this._steptGain * 3.0f); //相位的高度
            // buttonleft is read only in the phase branch below, where it is therefore 5. The
            // phase ratio above works out to row height * 10 / SteptGain; for example, 10 * 30 / 6
            // = 50.
            this.buttonleft = this.ShowPhase ? 5 : 14;

            #region 得到点
            // Both arrays are sized by the Eq item count and filled by index, and the slots of
            // skipped bands stay at (0,0). The count is read outside the try, so a missing
            // collection for CurChannel throws to the caller instead of starting the rebuild.
            this._eqPointList = new Point[this.EqItems.Count];
            this._phasePointList = new Point[this.EqItems.Count];

            try
            {
                for (int i = 0; i < this.EqItems.Count; i++)
                {
                    // Bands of Type 3 keep their previous rect and are not refreshed.
                    // PeqList[CurChannel] must hold at least EqItems.Count bands, or the indexing
                    // throws into the catch below.
                    if (this.PeqList[this.CurChannel][i].Type == 3)
                        continue;
                    this.EqItems[i].RefreshFilter(this, this._yOutList);
                    // With the channel visible, a point shows unless AllByPass is set. With the
                    // channel hidden the rule is inverted: Visible equals AllByPass, and DrawItems
                    // skips all points while AllByPass is set. A channel missing from VisibleList
                    // throws into the catch.
                    if (this._visbleList[this.CurChannel])
                    {
                        EqItems[i].Visible = !this._allByPass;
                    }
                    else
                    {
                        EqItems[i].Visible = this._allByPass;
                    }
                    //屏幕坐标转点 s

                    float x = this._tableLeft + this.GetPixlXbyFc(this.PeqList[this.CurChannel][i].Fc);
                    // Stored Gain is scaled to chart units: Fine divides by 100, and Rough divides
                    // by 20 and rounds to even. For example, 350 plots at 3.5 in Fine and at
                    // Round(17.5) = 18 in Rough.
                    float gain = 0;
                    if (this._formStyle == EqStyle.Rough)
                        gain = (float)System.Math.Round(this.PeqList[this.CurChannel][i].Gain * 10.0f / 200.0f);
                    else
                        gain = (float)(this.PeqList[this.CurChannel][i].Gain) / 100.0f;

                    float y = this.GetPointFromData(true, gain);
                    // The point rect is centred on (x, y) at the Eq point size, and PreRect and
                    // Rect are equal after every draw.
                    this.EqItems[i].PreRect = new RectangleF(x - this._eqItemSize.Width / 2.0f, y - this._eqItemSize.Height / 2.0f,
                       this._eqItemSize.Width, this._eqItemSize.Height);
                    this.EqItems[i].Rect = this.EqItems[i].PreRect;

                    // Truncated integer centre, stored per band index.
                    this._eqPointList[i] = new Point((int)x, (int)y);


                    if (this._showPhase == true)
                    {
                        // Phase mode places the point again, overwriting the rect above. Gain /
                        // 100 plus 5 (buttonleft) is divided by 3, subtracted from 30 and mapped
                        // by GetPixlYInt; for example, Gain 600 gives 30 - 11 / 3 = 26.33.
                        float gainp = (float)(this.PeqList[this.CurChannel][i].Gain / 100.0f);//相位
                        float[] testy = new float[] { 30.0f - ((gainp + this.buttonleft) / 3.0f) }; //只有30*3=90未得到真正的范围
                        float yIndx = this.GetPixlYInt(testy[0]);//根据90范围的y值得到y坐标

                        this.EqItems[i].PreRect = new RectangleF(x - (_eqItemSize.Width / 2.0f), yIndx - (_eqItemSize.Height / 2.0f), _eqItemSize.Width, _eqItemSize.Height);
                        this.EqItems[i].Rect = this.EqItems[i].PreRect;
                        //中间区域的

                        this._phasePointList[i] = new Point((int)x, (int)yIndx);
                        //按钮中心点

                    }
                }
                //HlpItem
                for (int i = 0; i < 2; i++)
                {
                    // Exactly two Hlp items are visited, so the channel needs both slots that
                    // InitiHlp creates; fewer slots throw into the catch.
                    this.HlpItems[i].RefreshFilter(this, this._yOutList);
                    //Hlp控点可见性
                    if (!this._allByPass && this.HlpItems.Visible)
                    {
                        // Visibility lives on the collection and is rewritten on both passes. It
                        // follows the channel's VisibleList entry only while it is already true
                        // and AllByPass is off; once it is false, this loop never sets it back to
                        // true.
                        if (this._visbleList[this.CurChannel])
                            this.HlpItems.Visible = true;
                        else
                            this.HlpItems.Visible = false;
                    }
                    else
                    {
                        this.HlpItems.Visible = false;
                    }


                    int f3db;
                    // The 3 dB type is computed only when both delegates are set; otherwise f3db
                    // is 0 and no type is replaced. Type 0 uses the high-pass delegate and any
                    // other type the low-pass one, each with the item's Fc and Slope.
                    if (this.ComputeLPFunction != null && this.ComputeHPFunction != null)
                    {
                        if (this.HlpItems[i].Type == 0)
                            this.ComputeHPFunction(this.HlpItems[i].Fc, this.HlpItems[i].Slope, out f3db);
                        else
                            this.ComputeLPFunction(this.HlpItems[i].Fc, this.HlpItems[i].Slope, out f3db);

                        #region 数据替换
                        // PEQ mode compares f3db with the Eq item at the same index (0 or 1). On a
                        // difference, the Hlp array gets f3db when it is 1 to 3 and 0 otherwise,
                        // and the Eq item gets f3db cast to byte. The array is changed in place,
                        // so storing h back keeps the same reference.
                        if (this.EqType)//peq类型
                        {
                            if (this.EqItems.Items[i].Type != f3db)
                            {
                                var h = this.HLpList[this.CurChannel];
                                h[i].Type = (byte)((f3db > 0 && f3db < 4) ? f3db : 0);
                                this._hLpList[this.CurChannel] = h;
                                this.EqItems.Items[i].Type = (byte)f3db;
                            }
                        }
                        else
                        {
                            // GEQ mode rewrites the Hlp item's own type. Type 0 becomes 2 - f3db
                            // (f3db 0, 1, 2 give 2, 1, 0), and any other type becomes 2 + f3db (2,
                            // 3, 4); an f3db outside 0..2 leaves the type unchanged.
                            if (this.HlpItems.Items[i].Type == 0)
                            {
                                if (f3db >= 0 && f3db <= 2)
                                {
                                    this.HlpItems.Items[i].Type = (byte)(2 - f3db);
                                }
                            }
                            else
                            {
                                if (f3db >= 0 && f3db <= 2)
                                {
                                    this.HlpItems.Items[i].Type = (byte)(2 + f3db);
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        f3db = 0;
                    }

                    // 根据滤波器类型+斜率得到3db值

                    //f3db修正
                    float rectf3db = this._yOutList[(int)Math.Floor((this.HlpItems.Items[i].Fc - 20) / (20000 - 20.0f) * this._pixl)];



                    // The curve buffer is read at a linear Fc position, index = floor((Fc - 20) /
                    // 19980 * _pixl). For example, _pixl 1000 and Fc 10010 give 500, and Fc 20000
                    // gives index _pixl, so _yOutList needs _pixl + 1 entries. The value is
                    // divided by 100 before it is mapped to y.
                    float fcy = this.GetPointFromData(true, (float)(rectf3db / 100.0f));//得到结果



                    // x is the filter's frequency position (or TableLeft + 1 when Fc is 0) less
                    // half the Eq point width, but the box uses the Hlp size. With 18 and 16 px,
                    // the box centre lands 1 px left of that position; y is offset from the curve
                    // value the same way.
                    this.HlpItems[i].PreRect = new RectangleF(
                      this.HlpItems.Items[i].Fc == 0
                          ? this._tableLeft + 1.0f
                          : (this._tableLeft + 0.5f + this.GetPixlXbyFc(this.HlpItems.Items[i].Fc)) - (this._eqItemSize.Width / 2.0f),
                      fcy - (this._eqItemSize.Width / 2.0f), this._hlpItemSize.Width, this._hlpItemSize.Height);

                    this.HlpItems[i].Rect = this.HlpItems[i].PreRect;//3DB点的坐标区域

                    // Phase mode also places PhaseHlpItems[i] at the same x, at the phase buffer
                    // value read with the same index formula on _yPhaseOutList.
                    if (this._showPhase == true)
                    {
                        //HlpItem Phase 计算
                        float fcPY = this.GetPhasePointFromData(_yPhaseOutList[(int)Math.Floor((HlpItems.Items[i].Fc - 20) / (20000 - 20.0f) * this._pixl)]);
                        PhaseHlpItems[i].PreRect = new RectangleF(
                          HlpItems.Items[i].Fc == 0
                              ? _tableLeft + 1.0f
                              : (_tableLeft + 0.5f + GetPixlXbyFc(HlpItems.Items[i].Fc)) - (_eqItemSize.Width / 2.0f),
                          fcPY - (_eqItemSize.Width / 2.0f), _hlpItemSize.Width, _hlpItemSize.Height);

                        PhaseHlpItems[i].Rect = PhaseHlpItems[i].PreRect;//3DB点的坐标区域
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while placing points drops all items and rebuilds default PEQ and
                // Hlp data for the current channel, then skips drawing for this pass. InitiPeq
                // draws again: a failure inside that rebuild is not rebuilt once more.
                if (this._rebuilding) return;
                this._rebuilding = true;
                // Both Clear calls drop the collections of every channel, not only CurChannel's;
                // only the current channel's collections are recreated below.
                this._eqItems.Clear();
                this._hlpItems.Clear();

                // TickStept resets to 1 in Fine style and to 3 in Rough.
                this._tickStept = this._formStyle == EqStyle.Fine ? 1 : 3;
                this.InlitDrawParameters();
                // InitiPeq's nested DrawCurve runs while _rebuilding is set and before InitiHlp
                // has recreated the Hlp collection, so any failure inside it returns through the
                // guard above.
                this.InitiPeq(this._peqCount, this._showNum);
                this.InitiHlp();
                this._rebuilding = false;
                return;
            }
            #endregion

            // Replaces any value set through Magnification.
            this.magnification = this._formStyle == EqStyle.Fine ? 20.0f : 10.0f;

            //绘制网格
            g.Clear(Color.FromArgb(226, 226, 226));

            #region 画网格

            #region 粗调下的画法
            // Both styles draw the same grid; only std_y, and therefore OffsetY, differs.
            // Horizontal lines sit at TableTop + a * OffsetY for multiples of TickStept and run
            // from TableLeft to Width - TableRight. Row 0 uses the bright pen and the others the
            // dashed pen; a negative a lands above TableTop.
            if (this._formStyle == EqStyle.Rough)
            {
                //画横线
                for (int a = this.MinTickGain; a < this.MaxTickGain; ++a)
                {
                    if ((a % this._tickStept) == 0)
                    {
                        if (0 == a) //此时a为3的倍数数 偶数 可以被2整除代表做多右多6条线
                        {
                            g.DrawLine(this.bPen,
                              this.TableLeft, this._tableTop + a * this.OffsetY,
                              Width - this._tableRight, this._tableTop + a * this.OffsetY);
                        }
                        else
                        {
                            g.DrawLine(this.dPen,
                            this.TableLeft, this._tableTop + a * this.OffsetY,
                            Width - this._tableRight, this._tableTop + a * this.OffsetY);
                        }
                    }
                }
                //画竖线
                for (int a = 0; a < this._showNum; ++a)
                {
                    // ShowNum vertical lines, OffsetX apart, run down to Height - TableBottom. The
                    // first is shifted half a pixel left and drawn with the bright pen.
                    if (0 == a)
                    {
                        g.DrawLine(this.bPen,
                           this.TableLeft + a * this.OffsetX - 0.5f, this._tableTop,
                           this.TableLeft + a * this.OffsetX - 0.5f, Height - this._tableBottom);
                    }
                    else
                    {
                        g.DrawLine(this.dPen,
                          this.TableLeft + a * this.OffsetX, this._tableTop,
                          this.TableLeft + a * this.OffsetX, Height - this._tableBottom);
                    }
                }
            }
            #endregion

            #region 细调下的画法
            else
            {
                //画横线
                for (int a = this.MinTickGain; a < this.MaxTickGain; ++a)
                {
                    if ((a % this._tickStept) == 0)
                    {
                        if (0 == a) //此时a为3的倍数数 偶数 可以被2整除代表做多右多6条线 这是dB值为0的基准线
                        {
                            g.DrawLine(this.bPen,
                              this.TableLeft, this._tableTop + a * this.OffsetY,
                              Width - this._tableRight, this._tableTop + a * this.OffsetY);
                        }
                        else
                        {
                            g.DrawLine(this.dPen,
                            this.TableLeft, this._tableTop + a * this.OffsetY,
                            Width - this._tableRight, this._tableTop + a * this.OffsetY);
                        }
                    }
                }
                //画竖线

                for (int a = 0; a < this._showNum; ++a)
                {
                    //最左边的竖线 频率为20
                    if (0 == a)
                    {
                        g.DrawLine(this.bPen,
                           this.TableLeft + a * this.OffsetX - 0.5f, this._tableTop,
                           this.TableLeft + a * this.OffsetX - 0.5f, Height - this._tableBottom);
                    }
                    else
                    {
                        g.DrawLine(this.dPen,
                          this.TableLeft + a * this.OffsetX, this._tableTop,
                          this.TableLeft + a * this.OffsetX, Height - this._tableBottom);
                    }
                }
            }
            #endregion 
            #endregion

            #region 填充部分线条
            // Rough style passes the magnitude buffer through Downsample(2) before plotting; Fine
            // plots the buffer as it is.
            this.FillY_out = this._yOutList;
            this.FillY_out = FormStyle == EqStyle.Rough ? this.FillY_out.Downsample(2) : this.FillY_out;


            //第一个数字 判断有没有逐渐变化是0 或 个数
            var Spoints = new List<Point>();
            for (int i = 0; i < this.FillY_out.Length; i++)
            {
                // The first and last points sit on the 0 dB line, which closes the filled area.
                float t = i == 0 || i == this.FillY_out.Length - 1 ? 0f : this.FillY_out[i];
                // x comes from CurveX for index i out of the point count, and y from
                // GetPointFromData with false as its first argument.
                Spoints.Add(new Point(this.CurveX(i, this.FillY_out.Length), GetPointFromData(false, t)));
            }

            #region 优化版

            // The same points serve three draws: the fill (only with phase hidden), the outline in
            // the curve pen, and a second outline with the translucent fill_pen further down.
            this.FillPoints = Spoints.ToArray();
            if (this.ShowPhase == false)
            {
                g.FillPolygon(this.fillBrush, this.FillPoints);//Points 在这
            }
            g.DrawLines(this.curve_pen, this.FillPoints);

            #endregion

            #region 画相位曲线

            // Phase points are built on every draw, even when not shown. The index i * phaseLength
            // / fillLength stretches the phase buffer over the plotted point count; for example,
            // 1000 phase values over 500 points read every second value.
            var phaseSpoints = new List<Point>();
            for (var i = 0; i < this.FillY_out.Length; i++)
            {
                float t = this._yPhaseOutList[i * this._yPhaseOutList.Length / this.FillY_out.Length];
                phaseSpoints.Add(new Point(this.CurveX(i, this.FillY_out.Length), (int)this.GetPhasePointFromData(t)));
            }


            // The two-point reference line spans the table's vertical middle from TableLeft to the
            // last grid column, rounded by adding 0.5. For example, top 10 and bottom 130 put it
            // at y 70.
            this.Start_EndPoints = new Point[2];

            if (this._showPhase == false)
            {
                int axis_y = (int)(((this._tableBottom - this._tableTop) / 2) + this._tableTop);
                this.Start_EndPoints[0] = (new Point(0 + (int)(this._tableLeft + 0.5f), axis_y));
                this.Start_EndPoints[1] = (new Point(0 + (int)(this._tableLeft + this.OffsetX * (this.ShowNum - 1) + 0.5f), axis_y));
            }

            #region
            //绘制相位重叠的那条线
            if (this._showPhase == false)
            {
                // With phase hidden, the middle line uses the solid curve pen; with phase shown,
                // it is drawn below with the dashed phase pen.
                g.DrawLines(this.curve_pen, this.Start_EndPoints); //相位重叠
            }
            g.DrawLines(this.fill_pen, this.FillPoints);

            #endregion

            #endregion 90/270位置的那条线 原点相位 计算出来是90和270 需要加90才是原点相位

            if (this._showPhase == true)
            {
                #region 填充曲线画法 相位为90
                int axis_y = (int)(((this._tableBottom - this._tableTop) / 2) + this._tableTop);
                this.Start_EndPoints[0] = (new Point(0 + (int)(this._tableLeft + 0.5f), axis_y));
                this.Start_EndPoints[1] = (new Point(0 + (int)(this._tableLeft + this.OffsetX * (this.ShowNum - 1) + 0.5f), axis_y));
                #endregion
                //绘制相位重叠的那条线
                g.DrawLines(this.phcurve_pen, this.Start_EndPoints); //相位重叠
                // The phase curve is drawn after the magnitude fill and outlines, so it sits over
                // them.
                g.DrawLines(this.curve_pen, phaseSpoints.ToArray()); //相位线
            }
            #endregion

            // Points and labels are drawn last, so they sit above the grid and the curves.
            this.DrawItems(g, new StringFormat());
            this.DrawText(g);
        }

        /// <summary>
        /// 画布改变大小时得到去
        /// </summary>
        public void NewDrawCurve(Graphics g)
        {
            // Same steps and formulas as DrawCurve. The one drawing difference is that the area
            // under the magnitude curve is filled even when the phase curve is shown. The paint
            // and resize paths use this method; the Set methods use DrawCurve.
            this.RCO_Y = this._formStyle == EqStyle.Fine ? 1 : 100;
            //纵坐标的步进值 如果是粗调 所有网格的值除以100
            this.std_y = 0;
            if (this._formStyle == EqStyle.Fine)
            {
                this.std_y = ((this._maxTickGain - this._minTickGain) / this._steptGain);//横线的数量
                this._ratio = (this.TableHeight / (float)(std_y - 1)) * 20.0f / (float)this._steptGain;
                this.RCO_X = 1;
            }
            else if (this._formStyle == EqStyle.Rough)
            {
                this.RCO_X = 10;
                this.std_y = ((this._maxTickGain - this._minTickGain) * 2);
                this._ratio = (this.TableHeight / (float)(this.std_y - 1)) * 20.0f / (float)this._steptGain;
            }
            //处理ratio值
            this._phaseRatio = (this.TableHeight / (float)(std_y - 1)) * 30.0f / ((float)this._steptGain * 3); //相位的高度
            this.buttonleft = this.ShowPhase ? 5 : 14;

            #region 得到点
            // As in DrawCurve, the item count is read outside the try; a missing collection throws
            // to the caller, and PaintToGraphics and OnSizeChanged swallow it.
            this._eqPointList = new Point[this.EqItems.Count];
            this._phasePointList = new Point[this.EqItems.Count];

            try
            {
                for (int i = 0; i < this.EqItems.Count; i++)
                {
                    if (this.PeqList[this.CurChannel][i].Type == 3)
                        continue;
                    this.EqItems[i].RefreshFilter(this, this._yOutList);
                    if (this._visbleList[this.CurChannel])
                    {
                        EqItems[i].Visible = !this._allByPass;
                    }
                    else
                    {
                        EqItems[i].Visible = this._allByPass;
                    }
                    //屏幕坐标转点 s

                    float x = this._tableLeft + this.GetPixlXbyFc(this.PeqList[this.CurChannel][i].Fc);
                    float gain = 0;
                    if (this._formStyle == EqStyle.Rough)
                        gain = (float)System.Math.Round(this.PeqList[this.CurChannel][i].Gain * 10.0f / 200.0f);
                    else
                        gain = (float)(this.PeqList[this.CurChannel][i].Gain) / 100.0f;

                    float y = this.GetPointFromData(true, gain);
                    this.EqItems[i].PreRect = new RectangleF(x - (_eqItemSize.Width / 2.0f), y - (_eqItemSize.Height / 2.0f),
                       _eqItemSize.Width, _eqItemSize.Height);
                    this.EqItems[i].Rect = this.EqItems[i].PreRect;

                    this._eqPointList[i] = new Point((int)x, (int)y);


                    if (this._showPhase == true)
                    {
                        float gainp = (float)(this.PeqList[this.CurChannel][i].Gain / 100.0f);//相位
                        float[] testy = new float[] { 30.0f - ((gainp + this.buttonleft) / 3.0f) }; //只有30*3=90未得到真正的范围
                        float yIndx = GetPixlYInt(testy[0]);//根据90范围的y值得到y坐标

                        this.EqItems[i].PreRect = new RectangleF(x - (_eqItemSize.Width / 2.0f), yIndx - (_eqItemSize.Height / 2.0f), _eqItemSize.Width, _eqItemSize.Height);
                        this.EqItems[i].Rect = this.EqItems[i].PreRect;
                        //中间区域的

                        this._phasePointList[i] = new Point((int)x, (int)yIndx);
                        //按钮中心点

                    }
                }
                //HlpItem
                for (int i = 0; i < 2; i++)
                {
                    this.HlpItems[i].RefreshFilter(this, this._yOutList);
                    //Hlp控点可见性
                    if (!this._allByPass && this.HlpItems.Visible)
                    {
                        if (this._visbleList[CurChannel])
                            this.HlpItems.Visible = true;
                        else
                            this.HlpItems.Visible = false;
                    }
                    else
                    {
                        this.HlpItems.Visible = false;
                    }


                    int f3db;
                    if (this.ComputeLPFunction != null && this.ComputeHPFunction != null)
                    {
                        if (this.HlpItems[i].Type == 0)
                            this.ComputeHPFunction(this.HlpItems[i].Fc, this.HlpItems[i].Slope, out f3db);
                        else
                            this.ComputeLPFunction(this.HlpItems[i].Fc, this.HlpItems[i].Slope, out f3db);

                        #region 数据替换
                        if (this.EqType)//peq类型
                        {
                            if (this.EqItems.Items[i].Type != f3db)
                            {
                                var h = this.HLpList[this.CurChannel];
                                h[i].Type = (byte)((f3db > 0 && f3db < 4) ? f3db : 0);
                                this._hLpList[this.CurChannel] = h;
                                this.EqItems.Items[i].Type = (byte)f3db;
                            }
                        }
                        else
                        {
                            if (this.HlpItems.Items[i].Type == 0)
                            {
                                if (f3db >= 0 && f3db <= 2)
                                {
                                    this.HlpItems.Items[i].Type = (byte)(2 - f3db);
                                }
                            }
                            else
                            {
                                if (f3db >= 0 && f3db <= 2)
                                {
                                    this.HlpItems.Items[i].Type = (byte)(2 + f3db);
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        f3db = 0;
                    }

                    // 根据滤波器类型+斜率得到3db值

                    //f3db修正
                    float rectf3db = this._yOutList[(int)Math.Floor((this.HlpItems.Items[i].Fc - 20) / (20000 - 20.0f) * this._pixl)];



                    float fcy = this.GetPointFromData(true, (float)(rectf3db / 100.0f));//得到结果



                    this.HlpItems[i].PreRect = new RectangleF(
                      this.HlpItems.Items[i].Fc == 0
                          ? this._tableLeft + 1.0f
                          : (this._tableLeft + 0.5f + this.GetPixlXbyFc(this.HlpItems.Items[i].Fc)) - (this._eqItemSize.Width / 2.0f),
                      fcy - (this._eqItemSize.Width / 2.0f), this._hlpItemSize.Width, this._hlpItemSize.Height);

                    this.HlpItems[i].Rect = this.HlpItems[i].PreRect;//3DB点的坐标区域

                    if (this._showPhase == true)
                    {
                        //HlpItem Phase 计算
                        float fcPY = GetPhasePointFromData(this._yPhaseOutList[(int)Math.Floor((HlpItems.Items[i].Fc - 20) / (20000 - 20.0f) * this._pixl)]);
                        PhaseHlpItems[i].PreRect = new RectangleF(
                          HlpItems.Items[i].Fc == 0
                              ? _tableLeft + 1.0f
                              : (_tableLeft + 0.5f + GetPixlXbyFc(HlpItems.Items[i].Fc)) - (_eqItemSize.Width / 2.0f),
                          fcPY - (_eqItemSize.Width / 2.0f), _hlpItemSize.Width, _hlpItemSize.Height);

                        PhaseHlpItems[i].Rect = PhaseHlpItems[i].PreRect;//3DB点的坐标区域
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while placing points rebuilds default items for the current channel
                // and skips drawing for this pass (once, as in DrawCurve).
                if (this._rebuilding) return;
                // Same single-level rebuild as in DrawCurve. The flag is shared, so a failure in
                // either method during a rebuild returns at once.
                this._rebuilding = true;
                this._eqItems.Clear();
                this._hlpItems.Clear();

                this._tickStept = this._formStyle == EqStyle.Fine ? 1 : 3;
                this.InlitDrawParameters();
                this.InitiPeq(this._peqCount, this._showNum);
                this.InitiHlp();
                this._rebuilding = false;
                return;
            }
            #endregion

            this.magnification = this._formStyle == EqStyle.Fine ? 20.0f : 10.0f;
            g.Clear(Color.FromArgb(226, 226, 226));

            #region 画网格

            #region 粗调下的画法
            // The grid is drawn line for line as in DrawCurve.
            if (this._formStyle == EqStyle.Rough)
            {
                //画横线
                for (int a = this.MinTickGain; a < this.MaxTickGain; ++a)
                {
                    if ((a % this._tickStept) == 0)
                    {
                        if (0 == a) //此时a为3的倍数数 偶数 可以被2整除代表做多右多6条线
                        {
                            g.DrawLine(this.bPen,
                              this.TableLeft, this._tableTop + a * this.OffsetY,
                              Width - this._tableRight, this._tableTop + a * this.OffsetY);
                        }
                        else
                        {
                            g.DrawLine(this.dPen,
                            this.TableLeft, this._tableTop + a * this.OffsetY,
                            Width - this._tableRight, this._tableTop + a * this.OffsetY);
                        }
                    }
                }
                //画竖线
                for (int a = 0; a < this._showNum; ++a)
                {
                    if (0 == a)
                    {
                        g.DrawLine(this.bPen,
                           this.TableLeft + a * this.OffsetX - 0.5f, this._tableTop,
                           this.TableLeft + a * this.OffsetX - 0.5f, Height - this._tableBottom);
                    }
                    else
                    {
                        g.DrawLine(this.dPen,
                          this.TableLeft + a * this.OffsetX, this._tableTop,
                          this.TableLeft + a * this.OffsetX, Height - this._tableBottom);
                    }
                }
            }
            #endregion

            #region 细调下的画法
            else
            {
                //画横线
                for (int a = this.MinTickGain; a < this.MaxTickGain; ++a)
                {
                    if ((a % this._tickStept) == 0)
                    {
                        if (0 == a) //此时a为3的倍数数 偶数 可以被2整除代表做多右多6条线
                        {
                            g.DrawLine(this.bPen,
                              this.TableLeft, this._tableTop + a * this.OffsetY,
                              Width - this._tableRight, this._tableTop + a * this.OffsetY);
                        }
                        else
                        {
                            g.DrawLine(this.dPen,
                            this.TableLeft, this._tableTop + a * this.OffsetY,
                            Width - this._tableRight, this._tableTop + a * this.OffsetY);
                        }
                    }
                }
                //画竖线

                for (int a = 0; a < this.ShowNum; ++a)
                {
                    //最左边的竖线 频率为20
                    if (0 == a)
                    {
                        g.DrawLine(this.bPen,
                           this.TableLeft + a * this.OffsetX - 0.5f, this._tableTop,
                           this.TableLeft + a * this.OffsetX - 0.5f, Height - this._tableBottom);
                    }
                    else
                    {
                        g.DrawLine(this.dPen,
                          this.TableLeft + a * this.OffsetX, this._tableTop,
                          this.TableLeft + a * this.OffsetX, Height - this._tableBottom);
                    }
                }
            }
            #endregion 

            #endregion

            #region 填充部分线条
            this.FillY_out = this._yOutList;
            this.FillY_out = this.FormStyle == EqStyle.Rough ? this.FillY_out.Downsample(2) : this.FillY_out;


            //第一个数字 判断有没有逐渐变化是0 或 个数


            var Spoints = new List<Point>();
            for (int i = 0; i < this.FillY_out.Length; i++)
            {
                // The first and last points sit on the 0 dB line, which closes the filled area.
                float t = i == 0 || i == this.FillY_out.Length - 1 ? 0f : this.FillY_out[i];
                Spoints.Add(new Point(this.CurveX(i, this.FillY_out.Length), GetPointFromData(false, t)));
            }

            #region 优化版

            this.FillPoints = Spoints.ToArray();
            // Unlike DrawCurve, the fill is drawn regardless of ShowPhase.
            g.FillPolygon(this.fillBrush, this.FillPoints);//Points 在这
            g.DrawLines(this.curve_pen, this.FillPoints);

            #endregion

            #region 画相位曲线

            var phaseSpoints = new List<Point>();
            for (var i = 0; i < this.FillY_out.Length; i++)
            {
                float t = this._yPhaseOutList[i * this._yPhaseOutList.Length / this.FillY_out.Length];
                phaseSpoints.Add(new Point(this.CurveX(i, this.FillY_out.Length), (int)this.GetPhasePointFromData(t)));
            }


            this.Start_EndPoints = new Point[2];

            if (this._showPhase == false)
            {
                int axis_y = (int)(((this._tableBottom - this._tableTop) / 2) + this._tableTop);
                this.Start_EndPoints[0] = (new Point(0 + (int)(this._tableLeft + 0.5f), axis_y));
                this.Start_EndPoints[1] = (new Point(0 + (int)(this._tableLeft + this.OffsetX * (this.ShowNum - 1) + 0.5f), axis_y));
            }

            //绘制相位重叠的那条线
            if (this._showPhase == false)
                g.DrawLines(this.curve_pen, this.Start_EndPoints); //相位重叠
            g.DrawLines(this.fill_pen, this.FillPoints);
            #endregion 90/270位置的那条线 原点相位 计算出来是90和270 需要加90才是原点相位

            if (this._showPhase == true)
            {
                #region 填充曲线画法 相位为90
                int axis_y = (int)(((this._tableBottom - this._tableTop) / 2) + this._tableTop);
                this.Start_EndPoints[0] = (new Point(0 + (int)(this._tableLeft + 0.5f), axis_y));
                this.Start_EndPoints[1] = (new Point(0 + (int)(this._tableLeft + this.OffsetX * (this.ShowNum - 1) + 0.5f), axis_y));
                #endregion
                //绘制相位重叠的那条线
                g.DrawLines(this.phcurve_pen, this.Start_EndPoints); //相位重叠
                g.DrawLines(this.curve_pen, phaseSpoints.ToArray()); //相位线
            }
            #endregion

            this.DrawItems(g, new StringFormat());
            this.DrawText(g);
        }
        #endregion

        #region 绘图方法
        /// <summary>
        /// Each paint recomputes the margins, rebuilds the buffer bitmap and redraws the entire
        /// chart.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The background image is drawn scaled into the clip rectangle first; the buffered
            // chart is copied over it afterwards.
            if (this.BackgroundImage != null)
            {
                e.Graphics.DrawImage(this.BackgroundImage, e.ClipRectangle);
            }
            // Margins and the dashed pen are set before every paint, so the table has a size
            // before the first draw.
            this.InlitDrawParameters();
            this.PaintToGraphics(e.Graphics);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            // Same 100 x 50 minimum and buffer rebuild as PaintToGraphics, but without refreshing
            // the selected item. Drawing errors are swallowed, and base.OnSizeChanged still raises
            // SizeChanged.
            this.Width = this.Width < 100 ? 100 : this.Width;
            this.Height = this.Height < 50 ? 50 : this.Height;
            this.grpBuff?.Dispose();
            this.bmpBuff?.Dispose();
            this.bmpBuff = new Bitmap(this.Width, this.Height);
            this.grpBuff = Graphics.FromImage(this.bmpBuff);
            try
            {
                this.grpBuff.DrawImage(this.bmpBuff, new Rectangle(0, 0, this.bmpBuff.Width, this.bmpBuff.Height));
                this.grpBuff.SmoothingMode = SmoothingMode.AntiAlias;
                this.NewDrawCurve(this.grpBuff);
            }
            catch (Exception ex)
            {

            }

            base.OnSizeChanged(e);
        }
        #endregion

        #region 通过MouseDown CallMouseDown + LastMouseDownItem

        /// <summary>
        /// 当某个Eq控点按钮鼠标按下时触发
        /// </summary>
        [Category("附加属性")]
        [Description("在Eq控点上按下鼠标时触发")]
        public event EventHandler EqPressed;

        /// <summary>
        /// 当某个高低通控点按钮鼠标按下时触发
        /// </summary>
        [Category("附加属性")]
        [Description("在高低通控点上按下鼠标时触发")]
        public event EventHandler HLpPressed;

        /// <summary>
        /// Button of the last mouse-down. OnMouseUp uses it, not the release's own button, to
        /// decide on the right-click path.
        /// </summary>
        MouseButtons lastMouseButtons;

        /// <summary>
        /// Point hit by the last left-button press. OnMouseUp raises the release event with it and
        /// clears it once a handler has run.
        /// </summary>
        IItem lastMouseDownItem;

        /// <summary>
        /// 覆盖父类的OnMouseDown方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Recorded before base.OnMouseDown raises MouseDown, so handlers of that event already
            // see the new value.
            this.lastMouseButtons = e.Button;
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left) //按下的是左键
            {
                //lastMouseDownItem即为按下的那个控点 处理高低通和Eq的控点
                this.lastMouseDownItem = this.HitTestItem(e.X, e.Y);
                // A miss leaves lastMouseDownItem null, so the next left release raises no point
                // event. Anything that is not an EqItem is treated as an Hlp point.
                if (this.lastMouseDownItem == null) return;
                if (this.lastMouseDownItem is EqItem) //EqItem
                {
                    if (this.EqPressed == null) return;
                    if (this.lastMouseDownItem == null) return;
                    // The pressed item is passed as sender and the mouse args as event data;
                    // selection fields such as CurrEqIndex are not changed here.
                    this.EqPressed(this.lastMouseDownItem, e);
                }
                else //HlpItem
                {
                    if (this.HLpPressed == null) return;
                    if (this.lastMouseDownItem == null) return;
                    this.HLpPressed(this.lastMouseDownItem, e);
                }
            }
        }

        /// <summary>
        /// 模拟鼠标按下
        /// </summary>
        public void CallMouseDown(bool left, bool middle, bool right, double x, double y)
        {
            // The local variable shadows the field, and OnMouseDown stores the button again from
            // the args. The middle flag on its own yields MouseButtons.None.
            MouseButtons lastMouseButtons;
            if (left == true)
                lastMouseButtons = MouseButtons.Left;
            else if (right == true)
                lastMouseButtons = MouseButtons.Right;
            else
                lastMouseButtons = MouseButtons.None;

            // x is in control pixels and must lie between TableLeft and TableRight - 0.1. y is a
            // fraction of the table height from 0 (bottom) to 1 (top). Input outside these ranges
            // is ignored.
            if (x < this._tableLeft || x > this._tableRight - 0.1)
                return;
            if (y < 0 || y > 1.0)
                return;
            // Fraction to pixel: TableTop + (1 - y) * TableHeight. For example, top 10, height 200
            // and y 0.25 give 160. OnLocationChange follows with the same args.
            MouseEventArgs args = new MouseEventArgs(lastMouseButtons, 1, (int)x, (int)(this._tableTop + (1.0 - y) * this.TableHeight), 1);
            this.OnMouseDown(args);
            this.OnLocationChange(args);
        }

        /// <summary>
        /// 鼠标高低通控点按下松开时处理
        /// </summary>
        [Category("附加属性")]
        [Description("鼠标高低通控点按下松开时触发")]
        public event EventHandler HlpMouseUp;

        /// <summary>
        /// 鼠标Eq控点按下松开时处理
        /// </summary>
        [Category("附加属性")]
        [Description("鼠标Eq控点按下松开时触发")]
        public event EventHandler EqMouseUp;

        /// <summary>
        /// 覆盖父类的OnMouseUp方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Right-click path: picks the Eq point under the cursor, else the Hlp point, as the
            // menu's SelectedItem and current selection index. It then returns without calling
            // base.OnMouseUp or resetting lastMouseButtons.
            if (lastMouseButtons == MouseButtons.Right)
            {
                EqItem item = HitTestItem(e.X, e.Y) as EqItem;
                if (item != null)
                {
                    CtextMenu.SelectedItem = item;
                    // IndexOf searches the current channel's collection, and the CurrEqIndex
                    // setter then resolves CurrEqItem from that index.
                    CurrEqIndex = _eqItems[CurChannel].IndexOf(item);
                }
                else
                {
                    HlpItem hlpItem = HitTestItem(e.X, e.Y) as HlpItem;
                    if (hlpItem != null)
                    {
                        CtextMenu.SelectedItem = hlpItem;
                        SelectedHlpIndex = HlpItems.IndexOf(hlpItem);
                    }
                }
                return;
            }
            // The button is cleared both before and after base.OnMouseUp, so MouseUp handlers see
            // MouseButtons.None.
            lastMouseButtons = MouseButtons.None;
            base.OnMouseUp(e);
            lastMouseButtons = MouseButtons.None;
            try
            {
                // A left release after a press on a point raises EqMouseUp or HlpMouseUp with that
                // point; lastMouseDownItem is cleared only when a handler is attached.
                if (e.Button == MouseButtons.Left && lastMouseDownItem != null)
                {
                    if (lastMouseDownItem is EqItem) //EqItem
                    {
                        if (EqMouseUp == null) return;
                        EqMouseUp(lastMouseDownItem, e);
                        lastMouseDownItem = null; //清除上一次按下的鼠标点
                        return;
                    }
                    if (HlpMouseUp == null) return;
                    HlpMouseUp(lastMouseDownItem, e);
                    lastMouseDownItem = null; //清除上一次按下的鼠标点

                }
                else
                {
                    // Any other release (no point pressed, or a different button) makes the
                    // selected Eq item the menu's SelectedItem.
                    if (this.CurrEqItem != null)
                    {
                        this.CtextMenu.SelectedItem = this.CurrEqItem;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the release handlers are logged through MyApp.WriteLog and not
                // rethrown.
                MyApp.WriteLog("鼠标松键错误：" + ex.ToString());
            }
        }

        /// <summary>
        /// 模拟鼠标松开
        /// </summary>
        public void CallMouseUp(bool left, bool middle, bool right, double x, double y)
        {
            if (x < _tableLeft || x > _tableRight - 0.1)
                return;
            if (y < 0 || y > 1.0)
                return;
            // Always simulated as a left release, whatever the flags say; the x and y rules and
            // the mapping are the same as in CallMouseDown.
            MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 1, (int)x, (int)(_tableTop + (1.0 - y) * TableHeight), 1);
            OnMouseUp(args);
            OnLocationChange(args);
        }
        #endregion

        #region 关联服务
        /// <summary>
        /// 得到相关的hlp对象
        /// </summary>
        /// <param name="chan"></param>
        /// <param name="HorL"></param>
        /// <returns></returns>
        private HlpItem GetHlpItem(string chan, string HorL)
        {
            // Searches only the current channel's Hlp items: chan must equal the collection's
            // CurChannel, and HorL is compared with HLType. Any other channel name finds nothing.
            return this.HlpItems.Items.FirstOrDefault(p => this.HlpItems.CurChannel == chan && p.HLType == HorL);
        }
        /// <summary>
        /// 设置 hlp
        /// </summary>
        /// <param name="chan"></param>
        /// <param name="HorL"></param>
        public void SetHlpFc(string chan, string HorL, float fc)
        {
            // The float is truncated to UInt16 (for example, 1000.7 becomes 1000). When no item
            // matches, the method returns before any redraw.
            var h = this.GetHlpItem(chan, HorL);
            if (h == null) return; //找不到直接返回
            h.Fc = (UInt16)fc;
            h.RefreshFilter(this, this._yOutList);
            // Redraws into the buffer when one exists, otherwise into a new control Graphics;
            // Refresh then repaints synchronously through OnPaint.
            this.DrawCurve(this.bmpBuff == null ? this.CreateGraphics() : this.grpBuff);
            this.Refresh();
        }

        /// <summary>
        /// 设置hlp
        /// </summary>
        /// <param name="chan"></param>
        /// <param name="HorL"></param>
        /// <param name="slope"></param>
        public void SetHlpSlope(string chan, string HorL, byte slope)
        {
            var h = this.GetHlpItem(chan, HorL);
            if (h == null) return; //找不到直接返回
            // Slope is stored unchanged; what it means is left to RefreshFilter and the compute
            // delegates.
            h.Slope = slope;
            h.RefreshFilter(this, this._yOutList);
            this.DrawCurve(this.bmpBuff == null ? this.CreateGraphics() : this.bmpBuff == null ? this.CreateGraphics() : this.grpBuff);
            this.Refresh();
        }

        /// <summary>
        /// 旁路开关
        /// </summary>
        /// <param name="chan"></param>
        /// <param name="HorL"></param>
        /// <param name="bypass"></param>
        public void SetHlpBypass(string chan, string HorL, byte bypass)
        {
            // Array entries are matched by Type: 0 counts as "Hp" and any other value as "Lp".
            // This list is only used for the empty check.
            var h = this.HLpList[chan].Where(i => HorL == (i.Type == 0 ? "Hp" : "Lp")).ToList();
            if (h.Count == 0) return; //找不到直接返回

            // hlpList is the dictionary's own array, so the element writes below change the stored
            // data directly.
            var hlpList = this.HLpList[chan];
            for (var index = 0; index < this.HLpList[chan].Length; index++)
            {
                if (HorL != (hlpList[index].Type == 0 ? "Hp" : "Lp")) continue;
                // The array holds an enable flag, the inverse of bypass: bypass 0 stores 1, and
                // any other value stores 0.
                hlpList[index].Enable = (byte)(bypass == 0 ? 1 : 0);
                // The control point writes itself back on every redraw: it takes the switch too.
                var item = this.GetHlpItem(chan, HorL);
                if (item != null) item.Enable = bypass == 0;
                // Scans the channel's PEQ bands from the last one. A high-pass entry copies bypass
                // into the last band of Type 2, and a low-pass entry (Type 1) into the last band
                // of Type 3, so at most one band changes per entry. Peq is a struct, so the band
                // is copied, changed and stored back.
                for (int i = this.PeqList[chan].Length - 1; i >= 0; i--)
                {
                    if (hlpList[index].Type == 0 && this.PeqList[chan][i].Type == 2)
                    {
                        Peq peq = this.PeqList[chan][i];
                        peq.Bypass = bypass;
                        this.PeqList[chan][i] = peq;
                        break;
                    }
                    if (hlpList[index].Type != 1 || this.PeqList[chan][i].Type != 3) continue;
                    {
                        Peq peq = this.PeqList[chan][i];
                        peq.Bypass = bypass;
                        this.PeqList[chan][i] = peq;
                        break;
                    }
                }
            }
            this.DrawCurve(this.bmpBuff == null ? this.CreateGraphics() : this.bmpBuff == null ? this.CreateGraphics() : this.grpBuff);
            this.Refresh();
        }

        /// <summary>
        /// 设置hlp 所有参数
        /// </summary>
        /// <param name="chan"></param>
        /// <param name="HorL"></param>
        /// <param name="fc"></param>
        /// <param name="slope"></param>
        /// <param name="bypass"></param>
        public void SetHlp(string chan, string HorL, float fc, byte slope, byte bypass)
        {

            // Sets slope, Fc (truncated to UInt16) and enable (true when bypass is 0) on the
            // current channel's item only; the Hlp array is not written here.
            var h = this.GetHlpItem(chan, HorL);
            if (h == null) return; //找不到直接返回
            h.Slope = slope;
            h.Fc = (UInt16)fc;
            h.Enable = bypass == 0;
            h.RefreshFilter(this, this._yOutList);
            this.DrawCurve(this.bmpBuff == null ? this.CreateGraphics() : this.bmpBuff == null ? this.CreateGraphics() : this.grpBuff);
            this.Refresh();
        }

        /// <summary>
        /// 设置eq  gain值
        /// </summary>
        /// <param name="eqIndex"></param>
        /// <param name="gain"></param>
        public void SetEqGain(int eqIndex, float gain)
        {

            // Peq is a struct, so the band is copied, changed and written back; without the store
            // the array would keep the old gain. Gain is in stored units: 350 plots at 3.5 in Fine
            // style. CurChannel must have data and eqIndex must be in range, or the lookup throws.
            var p = this.PeqList[this.CurChannel][eqIndex];
            p.Gain = gain;
            this.PeqList[this.CurChannel][eqIndex] = p;

            this.EqItems[eqIndex].RefreshFilter(this, this._yOutList);
            this.DrawCurve(this.bmpBuff == null ? this.CreateGraphics() : this.bmpBuff == null ? this.CreateGraphics() : this.grpBuff);
            this.Refresh();
        }

        /// <summary>
        /// 设置eq系数 Fc
        /// </summary>
        /// <param name="eqIndex"></param>
        /// <param name="fc"></param>
        public void SetEqFc(int eqIndex, float fc)
        {
            var p = this.PeqList[this.CurChannel][eqIndex];
            // Fc is truncated to UInt32, so a fraction is dropped (999.9 gives 999).
            p.Fc = (UInt32)fc;
            this.PeqList[this.CurChannel][eqIndex] = p;
            this.EqItems[eqIndex].RefreshFilter(this, this._yOutList);
            this.DrawCurve(this.bmpBuff == null ? this.CreateGraphics() : this.bmpBuff == null ? this.CreateGraphics() : this.grpBuff);
            this.Refresh();
        }

        /// <summary>
        /// 设置eq类型
        /// </summary>
        /// <param name="eqIndex"></param>
        /// <param name="type"></param>
        public void SetEqType(int eqIndex, byte type)
        {
            var p = this.PeqList[this.CurChannel][eqIndex];
            // Type 3 makes both draw methods skip this band when placing points.
            p.Type = type;
            this.PeqList[this.CurChannel][eqIndex] = p;
            this.EqItems[eqIndex].RefreshFilter(this, this._yOutList);

            this.DrawCurve(this.bmpBuff == null ? this.CreateGraphics() : this.bmpBuff == null ? this.CreateGraphics() : this.grpBuff);
            this.Refresh();
        }

        /// <summary>
        /// 设置eq Q值
        /// </summary>
        /// <param name="eqIndex"></param>
        /// <param name="Qvalue"></param>
        public void SetEqQ(int eqIndex, float Qvalue)
        {
            var p = this.PeqList[this.CurChannel][eqIndex];
            p.Q = Qvalue;
            this.PeqList[this.CurChannel][eqIndex] = p;
            this.EqItems[eqIndex].RefreshFilter(this, this._yOutList);
            this.DrawCurve(this.bmpBuff == null ? this.CreateGraphics() : this.bmpBuff == null ? this.CreateGraphics() : this.grpBuff);
            this.Refresh();
        }
        /// <summary>
        /// 设置eq旁路开关
        /// </summary>
        /// <param name="eqIndex"></param>
        /// <param name="bypass"></param>
        public void SetEqBypass(int eqIndex, byte bypass)
        {
            var p = this.PeqList[this.CurChannel][eqIndex];
            // The raw byte is stored as given; nothing here checks its value.
            p.Bypass = bypass;
            this.PeqList[this.CurChannel][eqIndex] = p;
            this.EqItems[eqIndex].RefreshFilter(this, this._yOutList);
            this.DrawCurve(this.bmpBuff == null ? this.CreateGraphics() : this.bmpBuff == null ? this.CreateGraphics() : this.grpBuff);
            this.Refresh();
        }

        /// <summary>
        /// 设置一个eqIndex的全部参数
        /// </summary>
        /// <param name="eqIndex"></param>
        /// <param name="type"></param>
        /// <param name="fc"></param>
        /// <param name="gain"></param>
        /// <param name="Qvalue"></param>
        /// <param name="bypass"></param>
        public void SetEq(int eqIndex, byte type, float fc, float gain, float Qvalue, byte bypass)
        {
            // All five fields of one band are written in a single copy and store, followed by one
            // refresh and one redraw.
            var p = this.PeqList[this.CurChannel][eqIndex];
            p.Type = type;
            p.Bypass = bypass;
            p.Fc = (UInt32)fc;
            p.Gain = gain;
            p.Q = Qvalue;
            this.PeqList[this.CurChannel][eqIndex] = p;
            this.EqItems[eqIndex].RefreshFilter(this, this._yOutList);

            this.DrawCurve(this.bmpBuff == null ? this.CreateGraphics() : this.bmpBuff == null ? this.CreateGraphics() : this.grpBuff);
            this.Refresh();
        }

        /// <summary>
        /// 修改某一通道的某一段全部参数
        /// </summary>
        /// <param name="chan"></param>
        /// <param name="eqIndex"></param>
        /// <param name="type"></param>
        /// <param name="fc"></param>
        /// <param name="gain"></param>
        /// <param name="Qvalue"></param>
        /// <param name="bypass"></param>
        public void SetOtherEq(string chan, int eqIndex, byte type, float fc, float gain, float Qvalue, byte bypass)
        {
            // Works on any channel's data; the item refresh and the redraw happen only when chan
            // is the current channel.
            var p = this.PeqList[chan][eqIndex];
            p.Type = type;
            p.Fc = (UInt32)fc;
            p.Gain = gain;
            p.Q = Qvalue;
            p.Bypass = bypass;
            this.PeqList[chan][eqIndex] = p;
            if (chan == this.CurChannel)
            {
                this.EqItems[eqIndex].RefreshFilter(this, this._yOutList);
                this.DrawCurve(this.bmpBuff == null ? this.CreateGraphics() : this.bmpBuff == null ? this.CreateGraphics() : this.grpBuff);
                this.Refresh();
            }
        }

        /// <summary>
        /// 修改 某一通道的高低通滤波器
        /// </summary>
        /// <param name="chan"></param>
        /// <param name="HorL"></param>
        /// <param name="fc"></param>
        /// <param name="slope"></param>
        /// <param name="bypass"></param>
        public void SetOtherHlp(string chan, string HorL, float fc, byte slope, byte bypass)
        {
            // Uses the same Type-to-name matching as SetHlpBypass. Each matching entry gets Fc
            // truncated to ushort, the inverted bypass as its enable flag, and the slope; the
            // redraw runs inside the loop, once per matching entry of the current channel.
            var h = this.HLpList[chan].Where(i => HorL == (i.Type == 0 ? "Hp" : "Lp")).ToList();
            if (h.Count == 0) return; //找不到直接返回
            for (var index = 0; index < this.HLpList[chan].Length; index++)
            {
                var hlpList = this.HLpList[chan];
                if (HorL != (hlpList[index].Type == 0 ? "Hp" : "Lp")) continue;
                hlpList[index].Fc = (ushort)fc;
                hlpList[index].Enable = (byte)(bypass == 0 ? 1 : 0);
                hlpList[index].Slope = slope;
                if (chan == this.CurChannel)
                {
                    this.DrawCurve(this.bmpBuff == null ? this.CreateGraphics() : this.bmpBuff == null ? this.CreateGraphics() : this.grpBuff);
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Serialises the control font and the text list as "name|size|style^" followed by
        /// "key|value|;" per entry. For example, a 9-point bold font named Sans with one entry
        /// gives "Sans|9|1^title|Hello|;". The size is written in the current culture's number
        /// format.
        /// </summary>
        public string GetLableText()
        {

            string str = this.Font.Name + "|" + this.Font.Size + "|" + (int)this.Font.Style + "^";
            foreach (var text in this._textList)
            {
                string name = text.Key;
                str = str + name + "|" + this._textList[name] + "|;";
            }
            return str;
        }

        /// <summary>
        /// Parses the GetLableText format. The part before the first '^' needs three '|' fields
        /// (name, size, style), or the indexing throws; an empty size means 12 and an empty style
        /// means Regular. Enum.Parse accepts both "1" and "Bold".
        /// </summary>
        public void SetLableText(string NameAndTexts)
        {
            string[] colon = NameAndTexts.Split('^');
            string[] tps = colon[0].Split('|');
            string fontName = tps[0];
            float fontSize = string.IsNullOrEmpty(tps[1]) ? 12.0f : Convert.ToSingle(tps[1]);
            FontStyle fs = (tps[2] == null || tps[2] == "") ? FontStyle.Regular : (FontStyle)Enum.Parse(typeof(FontStyle), tps[2]);
            this.Font = new Font(fontName, fontSize, fs);
            if (colon.Length == 1)
                return;
            // Entries are split on ';' and then on '|'; pieces with fewer than two fields, such as
            // the empty tail after the last ';', are skipped. Existing keys are overwritten and
            // other keys are kept, and a key or text containing '|', ';' or '^' does not survive
            // the round trip.
            string[] split1 = colon[1].Split(';');

            for (int i = 0; i < split1.Length; i++)
            {
                string[] split2 = split1[i].Split('|');
                if (split2.Length < 2)
                    continue;
                this._textList[split2[0].ToString()] = split2[1].ToString();
            }
        }
        #endregion
    }
}
