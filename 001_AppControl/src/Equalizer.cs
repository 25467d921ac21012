/*
 * Draws an interactive equalizer graph on a PictureBox: a grid table, draggable parametric EQ
 * handles, paired high/low-pass handles, and the response curve that the FilterDll routines
 * compute from their settings. Handles live in EqItems and HlpItems. StoreItems copies the EQ
 * handles into band array 0 of PeqList, and on every paint DrawCurve passes each curve's band and
 * filter arrays to FilterY or FilterPhaseY, sums the per-pixel results and draws them as a spline.
 * Dragging with the left button moves the handle latched at mouse-down and raises PeqMoved or
 * HlpMoved, while the wheel calls QUp or QDw on the hovered handle. InlitDrawParameters must set
 * the grid pens and fill the band dictionaries before the first paint and before InitiPeq reads
 * those entries; the Set methods push host values back into the handles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace AppControl
{
    /// <summary>
    /// Equalizer 控件
    /// </summary>
    [DefaultProperty("Items")]
    [DefaultEvent("SelectedIndexChanged")]
    public class Equalizer : PictureBox, IText
    {
        #region EqRoughDll 解决方法
        /// <summary>
        /// Forwards to FilterDll. The caller passes the first element of its output array by
        /// reference, together with the pixel count and the frequency span; with the default width,
        /// DrawCurve passes HzAtX at TableLeft and TableLeft + 590, which are display steps 0 and
        /// 32.
        /// </summary>
        static void FilterY(Peq[] peq, int peq_size, Hlp[] hlp, int hlp_size, ref float y_Out, int pixel, float minHz, float maxHz) => FilterDll.FilterY(peq, peq_size, hlp, hlp_size, ref y_Out, pixel, minHz, maxHz);

        /// <summary>
        /// Takes the same arguments as FilterY but fills a per-pixel phase array. DrawCurve always
        /// computes both arrays, but draws the phase points only when ShowPhase is true.
        /// </summary>
        static void FilterPhaseY(Peq[] peq, int peq_size, Hlp[] hlp, int hlp_size, ref float y_Out, int pixel, float minHz, float maxHz) => FilterDll.FilterPhaseY(peq, peq_size, hlp, hlp_size, ref y_Out, pixel, minHz, maxHz);
        #endregion

        #region  变量声明

        /// <summary>
        /// 控点类型，略估或精确
        /// </summary>
        public enum EqStyle
        {
            /// <summary>
            /// 精确
            /// </summary>
            Fine,
            /// <summary>
            /// 粗估
            /// </summary>
            Rough
        }
        /// <summary>
        /// 控件中所有可用文本
        /// </summary>
        private Dictionary<string, string> _textList;

        #region  Eq控点和高低通控点颜色球
        /// <summary>
        /// Nine handle colors. When ItemDiffColor is true, InitiPeq gives handle i the entry i % 9,
        /// so handle 9 starts the cycle again with the first color.
        /// </summary>
        Color[] colorlist = new Color[]{
                                             Color.FromArgb(253, 105, 102)
                                             ,  Color.FromArgb(203, 64, 137)
                                             ,Color.FromArgb(189, 100, 221)
                                             , Color.FromArgb(149, 61, 161)
                                             ,  Color.FromArgb(160, 113, 198)
                                             ,Color.FromArgb(87, 138, 228)
                                             ,  Color.FromArgb(51, 86, 231)
                                             , Color.FromArgb(81, 215, 247)
                                             ,Color.FromArgb(7, 154, 200)
                        };


        #endregion

        /// <summary>
        /// 控件样式类型
        /// </summary>
        private EqStyle _formStyle = EqStyle.Fine;

        /// <summary>
        /// 存放所有peqbtn背景颜色的容器
        /// </summary>
        private List<Color> _peqBtnColorList = new List<Color>();
        /// <summary>
        /// Eq控点集合
        /// </summary>
        private EqItemCollection _eqItems = null;
        /// <summary>
        /// 高低通控点集合
        /// </summary>
        private HlpItemCollection _hlpItems = null;
        /// <summary>
        /// EQ控点大小
        /// </summary>
        private Size _eqItemSize = new Size(20, 20);
        /// <summary>
        /// 高低通控点大小
        /// </summary>
        private Size _hlpItemSize = new Size(25, 25);
        /// <summary>
        /// 当前索引
        /// </summary>
        private int _currEqIndex = -1;
        /// <summary>
        /// 当前选中的Eq控点
        /// </summary>
        private EqItem _currEqItem = null;
        /// <summary>
        ///  选中的高低通索引
        /// </summary>
        private int _selectedHlpIndex = -1;
        /// <summary>
        /// 选中的高低通
        /// </summary>
        private HlpItem _selectedHlpItem = null;
        /// <summary>
        /// Grid pens. They stay null until InlitDrawParameters assigns them, and DrawText draws the
        /// default horizontal grid lines with them on every paint, so that method has to run before
        /// the control is first painted outside the designer.
        /// </summary>
        Pen dPen; //暗线
        Pen bPen; //亮线
        Pen topPen;
        /// <summary>
        /// curve_pen draws the magnitude curve and phcurve_pen the phase curve; DrawCurve uses
        /// exactly one of them per paint.
        /// </summary>
        Pen curve_pen;
        Pen phcurve_pen;
        SolidBrush fillBrush;
        Pen fill_pen;
        Font m_font;
        /// <summary>
        /// InlitMenu sets this to the same strip as CtextMenu. While it is null, the Text setter
        /// skips passing the new text to the menu.
        /// </summary>
        MyContextMenuStrip _ctextMenu = null;

        /// <summary>
        /// The default table is 590 px wide (20 to 610) and 310 px high (5 to 315); the per-pixel
        /// curve buffers below have one entry per column of this default width.
        /// </summary>
        float _tableLeft = 20f;
        float _tableRight = 610f;
        float _tableTop = 5f;
        float _tableBottom = 315f;
        /// <summary>
        /// Number of equal vertical grid divisions DrawText draws; 0 draws none, and 4 with the
        /// default width would put lines at 20, 167.5, 315 and 462.5.
        /// </summary>
        int _decCount = 0;
        /// <summary>
        /// Row interval among the 64 grid rows used for horizontal lines and gain labels: 16 gives
        /// rows 0, 16, 32 and 48. DrawText advances its loops by this value, so it has to be
        /// positive.
        /// </summary>
        int _tickStept = 16;

        Color _darkLineColor = Color.FromArgb(103, 128, 158);
        Color _tickColor = Color.WhiteSmoke;
        Color _brightLineColor = Color.Gainsboro;
        /// <summary>
        /// The 32 frequency-axis step positions built in the constructor. Their count sets OffsetX,
        /// the number of step lines drawn and the snap targets of MoveHlpItem.
        /// </summary>
        private float[] _pStepList = null;
        int _minTickGain = -30;
        int _maxTickGain = 30;

        /// <summary>
        /// The gain axis puts MinGain at TableBottom and spans 16 SteptGain over the table height,
        /// so the defaults reach −15 + 48 = 33 at TableTop.
        /// </summary>
        int _minGain = -15;
        int _maxGain = 15;
        int _steptGain = 3;
        /// <summary>
        /// Divisor applied to the filter frequencies stored by SetHlpFc when MoveEqItem and
        /// MoveHlpItem use them as Hz bounds.
        /// </summary>
        byte _fcPlaces = 1;

        /// <summary>
        /// 精确曲线的点集及相应输出: 表格每像素一点 (表宽 610 - 20)
        /// </summary>
        private int _pixl = 590;
        /// <summary>
        /// Per-pixel magnitude output. DrawCurve lets FilterY fill it for curve 0, then adds each
        /// further curve's output element by element, so the drawn curve is the sum of all curves.
        /// </summary>
        private float[] _yOutList = new float[590];
        /// <summary>
        /// 相位曲线的点集及相应输出
        /// </summary>
        private float[] _yPhaseOutList = new float[590];
        /// <summary>
        /// 频率响应曲线比率
        /// </summary>
        private float _ratio = 0.0f;
        /// <summary>
        /// 频率和相位纵坐标比率
        /// </summary>
        private float _phaseRatio = 0.0f;

        /// <summary>
        /// 坐标点集
        /// </summary>
        private Point[] _eqPointList = new Point[590];
        /// <summary>
        /// 相位点集
        /// </summary>
        private Point[] _phasePointList = new Point[590];
        /// <summary>
        /// 显示相位曲线的标志
        /// </summary>
        private bool _showPhase = false;
        /// <summary>
        /// Peq个数
        /// </summary>
        private int _peqCount = 31;
        /// <summary>
        /// 频率响应显示的数目
        /// </summary>
        private int _showNum = 31;
        /// <summary>
        /// 指示console是否显示详细的frequency
        /// </summary>
        private bool _isDrawText = false;
        /// <summary>
        /// 按钮文本字体
        /// </summary>
        private Font _btnTextFont = new Font("Trebuchet MS", 6, FontStyle.Bold);
        /// <summary>
        /// 文本颜色
        /// </summary>
        private Color _fontColor = Color.Blue;
        /// <summary>
        /// 频率曲线颜色
        /// </summary>
        private Color _mainCurveColor = Color.FromArgb(144, 194, 231);

        /// <summary>
        /// Peq参数，装所有实际输出参数
        /// </summary>
        private Dictionary<int, Peq[]> _peqList = new Dictionary<int, Peq[]> { 
        {0,new Peq []{ new Peq(){Type=0},new Peq(){Type=0}}},
        {1,new Peq []{ new Peq(){Type=1},new Peq(){Type=0}}}
        };
        /// <summary>
        /// 高低通参数，装所有实际输出参数
        /// </summary>
        private Dictionary<int, Hlp[]> _hLpList = new Dictionary<int, Hlp[]>{
             {0,new Hlp[]{new Hlp(){Type=0},new Hlp(){Type=0}}},
             {1,new Hlp[]{new Hlp(){Type=1},new Hlp(){Type=0}}} 
        };

        /// <summary>
        /// 曲线的条数
        /// </summary>
        private int _curveCount = 1;


        /// <summary>
        /// 填充的多边形的另一个顶点
        /// </summary>
        PointF p = new PointF();
        PointF p1 = new PointF();
        /// <summary>
        /// 指示控点是否被按下
        /// </summary>
        private bool _isBtnDown = false;
        /// <summary>
        /// 高低通对数
        /// </summary>
        private int _hLpCount = 1;

        /// <summary>
        /// 指示均衡器是否全部旁通
        /// </summary>
        private bool _allByPass = false;
        /// <summary>
        /// 指示均衡器是否全部显示
        /// </summary>
        private bool _allVisible = true;
        /// <summary>
        /// 右键菜单中要添加的items
        /// </summary>
        private MyContextMenuStrip CtextMenu = new MyContextMenuStrip();
        /// <summary>
        /// 指示点击Eq控点还是高低通控点
        /// </summary>
        private int _selecttype = 1;
        /// <summary>
        /// 填充Y轴
        /// </summary>
        private int RCO_Y = 315;
        /// <summary>
        /// 常态Y轴
        /// </summary>
        private int std_y = 160;
        /// <summary>
        /// X轴
        /// </summary>
        private int RCO_X = 610;
        /// <summary>
        /// 两个按钮的间距
        /// </summary>
        private int buttonleft = 130;
        /// <summary>
        /// 填充Y轴的输出值
        /// </summary>
        private float[] FillY_out = new float[8];
        /// <summary>
        /// 填充前半部分的多边形的定点集
        /// </summary>
        private Point[] FillPoints = new Point[9];
        /// <summary>
        /// 填充后半部分的多边形的顶点集
        /// </summary>
        private Point[] Start_EndPoints = new Point[3];
        /// <summary>
        /// 控点颜色
        /// </summary>
        Color _itemColor = Color.White;
        /// <summary>
        /// 当选中某一个控点时画该控点用到的笔
        /// </summary>
        Color _activeItemColor = Color.FromArgb(67, 94, 142);
        /// <summary>
        /// 标志控点是否显示不同的颜色
        /// </summary>
        private bool _itemDiffColor = true;
        #endregion


        #region 外部接口声明
        [Description("The text associated with the control.")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The value is the display text, optionally followed by '|'-separated 'key>text'
                // entries: "EQ|a>b" sets Text to EQ and stores the converted b under key a. Every
                // extra segment must contain '>', since v1[1] is read unconditionally.
                string[] v = value.Split("|".ToCharArray());
                string controlText = v[0].Trim();

                // Only the trimmed first segment is compared, so a value that differs from the
                // current text only by surrounding spaces neither replaces it nor touches the
                // menu.
                if (controlText != base.Text)
                {
                    // The untrimmed first segment is stored, and the context menu's InitialByText
                    // receives it.
                    base.Text = v[0];
                    if (_ctextMenu != null)
                    {
                        _ctextMenu.InitialByText(this.Text);
                    }
                }
                if (v.Length > 1)
                {
                    for (int i = 1; i < v.Length; i++)
                    {
                        string[] v1 = v[i].Split(">".ToCharArray());
                        // The indexer assignment overwrites an existing key and adds a missing
                        // one.
                        _textList[v1[0]] = DataSwitch.CsvStringtoUtf8(v1[1]);
                    }
                }

                // In the designer the list is cut back to the current-language entry holding the
                // new text, so exactly one key is registered with AppMultiLanguage, under
                // "Equalizer|<control name>|<key>"; entries parsed above are dropped here.
                if (base.DesignMode)
                {
                    string txtKey;
                    _textList.Clear();
                    _textList.Add(DataSwitch.IText_CURRENT_LANGUAGE, this.Text);
                    foreach (string key in _textList.Keys)
                    {
                        txtKey = "Equalizer|" + this.Name + "|" + key;
                        AppMultiLanguage.AddItemInitializeText(this.FindForm(), txtKey, "Text", _textList[key]);
                    }
                }
            }
        }

        [Description("The font used to display text in the control.")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance")]
        public override System.Drawing.Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }
        /// <summary>
        /// 控件的字体颜色
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("字体颜色")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                _fontColor = value;
            }
        }

        /// <summary>
        /// 文本字体
        /// </summary>
        public Font TextFont
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }
        /// <summary>
        /// 控点文本字体
        /// </summary>
        public Font BtnTextFont
        {
            get
            {
                return _btnTextFont;
            }
            set
            {
                _btnTextFont = value;
            }
        }
        /// <summary>
        /// 指示是否显示成Fine的点坐标
        /// </summary>
        public bool IsDrawText
        {
            get
            {
                return _isDrawText;
            }
            set
            {
                _isDrawText = value;
            }
        }

        /// <summary>
        /// 曲线抗粗糙
        /// </summary>
        public EqStyle FormStyle
        {
            get
            {
                return _formStyle;
            }
            set
            {
                _formStyle = value;
            }
        }

        /// <summary>
        /// 边界左距离
        /// </summary>
        public float TableLeft
        {
            get
            {
                return _tableLeft;
            }
            set
            {
                _tableLeft = value;
            }
        }

        /// <summary>
        /// 边界右距离
        /// </summary>
        public float TableRight
        {
            get
            {
                return _tableRight;
            }
            set
            {
                _tableRight = value;
            }
        }

        /// <summary>
        /// 边界上距离
        /// </summary>
        public float TableTop
        {
            get
            {
                return _tableTop;
            }
            set
            {
                _tableTop = value;
            }
        }

        /// <summary>
        /// 边界下距离
        /// </summary>
        public float TableBottom
        {
            get
            {
                return _tableBottom;
            }
            set
            {
                _tableBottom = value;
            }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public float TableWidth
        {
            get
            {
                // Derived from the edges. The edge setters do not move existing handles, and
                // DrawCurve still samples 590 columns from TableLeft whatever this width is.
                return _tableRight - _tableLeft;
            }
        }

        /// <summary>
        /// 高度
        /// </summary>
        public float TableHeight
        {
            get
            {
                return _tableBottom - _tableTop;
            }
        }

        /// <summary>
        /// 曲线偏移状态
        /// </summary>
        public float OffsetX
        {
            get
            {
                // Width of one display step: 590 / 32 = 18.4375 px with the defaults. HzAtX,
                // InitiPeq and SetEqFc convert between pixels and step positions with it.
                return TableWidth / _pStepList.Length;
            }
        }

        /// <summary>
        /// 小圆点
        /// </summary>
        public int DecCount
        {
            get
            {
                return _decCount;
            }
            set
            {
                _decCount = value;
            }
        }

        /// <summary>
        /// 曲线偏移状态
        /// </summary>
        public float OffsetY
        {
            get
            {
                // Height of one of the 64 grid rows that DrawText uses: 310 / 64 ≈ 4.84 px by
                // default.
                return TableHeight / 64;
            }
        }

        /// <summary>
        /// EQ控点
        /// </summary>
        [Description("Eq控点")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public EqItemCollection EqItems
        {
            get
            {
                return _eqItems;
            }
        }

        /// <summary>
        /// 高低通控点
        /// </summary>
        [Description("Hlp控点")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public HlpItemCollection HlpItems
        {
            get
            {
                return _hlpItems;
            }
        }

        /// <summary>
        /// Eq控点 的大小
        /// </summary>
        [Description("Eq控点 的大小")]
        public Size EqItemSize
        {
            get
            {
                return _eqItemSize;
            }
            set
            {
                // Read only when InitiPeq creates handles, so a new size reaches handles only
                // after InitiPeq runs again.
                _eqItemSize = value;
            }
        }
        /// <summary>
        /// 高低通控点 的大小
        /// </summary>
        [Description("Eq控点 的大小")]
        public Size HlpItemSize
        {
            get
            {
                return _hlpItemSize;
            }
            set
            {
                _hlpItemSize = value;
            }
        }

        /// <summary>
        /// 当前选中的Eq控点
        /// </summary>
        [Description("当前选中的Eq控点")]
        [Browsable(false)]
        public EqItem CurrEqItem
        {
            get
            {
                return _currEqItem;
            }
        }
        /// <summary>
        /// 选中Eq控点的索引
        /// </summary>
        [Description("选中 Eq控点 的索引")]
        public int CurrEqIndex
        {
            get
            {
                return _currEqIndex;
            }
            set
            {
                // Setting the index leaves CurrEqItem unchanged; that item is taken only from the
                // mouse-down hit.
                _currEqIndex = value;
            }
        }

        /// <summary>
        /// 当前选中的高低通控点
        /// </summary>
        [Description("当前选中的Eq控点")]
        [Browsable(false)]
        public HlpItem SelectedHlpItem
        {
            get
            {
                return _selectedHlpItem;
            }
        }
        /// <summary>
        /// 选中高低通控点的索引
        /// </summary>
        [Description("选中 Hlp控点 的索引")]
        public int SelectedHlpIndex
        {
            get
            {
                return _selectedHlpIndex;
            }
            set
            {
                _selectedHlpIndex = value;
            }
        }
        /// <summary>
        /// 控点颜色
        /// </summary>
        [Category("附加属性")]
        [Description("控点的颜色列表")]
        public List<Color> PeqBtnColorList
        {
            get
            {
                return _peqBtnColorList;
            }
            set
            {
                _peqBtnColorList = value;
            }
        }

        /// <summary>
        /// 暗线颜色
        /// </summary>
        public Color DarkLineColor
        {
            get
            {
                return _darkLineColor;
            }
            set
            {
                _darkLineColor = value;
            }
        }

        /// <summary>
        /// 刻度颜色
        /// </summary>
        public Color TickColor
        {
            get
            {
                return _tickColor;
            }
            set
            {
                _tickColor = value;
            }
        }


        /// <summary>
        /// 控点颜色
        /// </summary>
        [Category("附加属性")]
        [Description("控点颜色")]
        public Color ItemColor
        {
            get
            {
                return _itemColor;
            }
            set
            {
                _itemColor = value;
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
                return _activeItemColor;
            }
            set
            {
                _activeItemColor = value;
            }
        }
        /// <summary>
        /// 高亮线颜色
        /// </summary>
        public Color BrightLineColor
        {
            get
            {
                return _brightLineColor;
            }
            set
            {
                _brightLineColor = value;
            }
        }

        /// <summary>
        /// 是否可控的主曲线颜色
        /// </summary>
        [Category("附加属性")]
        [Description("可控曲线颜色")]
        public Color MainCurveColor
        {
            get
            {
                return _mainCurveColor;
            }
            set
            {
                _mainCurveColor = value;
            }
        }

        /// <summary>
        /// 小格的偏移量集
        /// </summary>
        [Category("附加属性")]
        [Description("小格的偏移量集")]
        public float[] pStepList
        {
            get
            {
                return _pStepList;
            }
        }

        /// <summary>
        /// 最小刻度增益
        /// </summary>
        [Category("附加属性")]
        [Description("刻度最小增益")]
        public int MinTickGain
        {
            get
            {
                return _minTickGain;
            }
            set
            {
                _minTickGain = value;
            }
        }

        /// <summary>
        /// 最大刻度增益
        /// </summary>
        public int MaxTickGain
        {
            get
            {
                return _maxTickGain;
            }
            set
            {
                _maxTickGain = value;
            }
        }

        /// <summary>
        /// 最小增益
        /// </summary>
        public int MinGain
        {
            get
            {
                return _minGain;
            }
            set
            {
                _minGain = value;
            }
        }

        /// <summary>
        /// 最大增益
        /// </summary>
        public int MaxGain
        {
            get
            {
                return _maxGain;
            }
            set
            {
                _maxGain = value;
            }
        }
        /// <summary>
        /// 增益的步进值
        /// </summary>
        [Category("附加属性")]
        [Description("增益步进值")]
        public int SteptGain
        {
            get
            {
                return _steptGain;
            }
            set
            {
                // A new step rescales the gain axis for later positions and labels. Existing
                // handles keep their pixel position until they are moved or set again.
                _steptGain = value;
            }
        }
        /// <summary>
        /// 纵向多少格画一次度量
        /// </summary>
        [Category("附加属性")]
        [Description("指示纵向多少格画一度数字")]
        public int TickStept
        {
            get
            {
                return _tickStept;
            }
            set
            {
                _tickStept = value;
            }
        }
        /// <summary>
        /// 频率保留的小数位
        /// </summary>
        [Category("附加属性")]
        [Description("频率保留的小数位")]
        public byte FcPlaces
        {
            get
            {
                return _fcPlaces;
            }
            set
            {
                _fcPlaces = value;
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
                return _showPhase;
            }
            set
            {
                // DrawCurve draws either the phase curve or the magnitude curve, never both. The
                // setter does not repaint.
                _showPhase = value;
            }
        }
        /// <summary>
        /// 指示均衡器是否全部旁通
        /// </summary>
        [Category("附加属性")]
        [Description("指示均衡器是否全部旁通")]
        public bool AllByPass
        {
            get
            {
                return _allByPass;
            }
            set
            {
                _allByPass = value;
            }

        }

        /// <summary>
        /// 指示是否隐藏所有控点
        /// </summary>
        [Category("附加属性")]
        [Description("隐藏所有控点")]
        public bool AllVisible
        {
            get
            {
                return _allVisible;
            }
            set
            {
                // False makes DrawItems skip every handle; the grid and the curve are still drawn.
                _allVisible = value;
            }
        }


        #region Peq、高低通 包括 曲线 数据

        /// <summary>
        /// Peq参数集
        /// </summary>
        public Dictionary<int, Peq[]> PeqList
        {
            get
            {
                // Returns the live dictionary. StoreItems rewrites band array 0 from the handles
                // on every paint, so direct edits to its first EqItems.Count entries do not last.
                return _peqList;
            }
        }

        /// <summary>
        /// 高低通参数集
        /// </summary>
        public Dictionary<int, Hlp[]> HLpList
        {
            get
            {
                return _hLpList;
            }
        }
        /// <summary>
        /// 当前画的曲线条数
        /// </summary>
        [DefaultValue(1)]
        [Category("附加属性")]
        [Description("Eq曲线条数，最多10条")]
        public int CurveCount
        {
            get
            {
                return _curveCount;
            }
            set
            {
                // DrawCurve reads PeqList and HLpList at every key below this count, so both
                // dictionaries must hold those keys before a paint.
                _curveCount = value;
            }
        }


        /// <summary>
        /// Peq段数
        /// </summary>
        [Category("附加属性")]
        [Description("Peq段数")]
        [DefaultValue(31)]
        public int PeqCount
        {
            get
            {
                return _peqCount;
            }
            set
            {
                _peqCount = value;
            }
        }
        /// <summary>
        /// 画曲线的高低通对数
        /// </summary>
        [DefaultValue(1)]
        [Category("附加属性")]
        [Description("高低通对数，最多3对")]
        public int HLpCount
        {
            get
            {
                return _hLpCount;
            }
            set
            {
                // Changing the pair count does not rebuild the handles; InitiHlp does that.
                // GetHlpItem accepts pair indexes 0 to 2 only.
                _hLpCount = value;
            }
        }
        /// <summary>
        /// 显示段数
        /// </summary>
        [DefaultValue(31)]
        [Category("附加属性")]
        [Description("显示段数")]
        public int ShowNum
        {
            get
            {
                return _showNum;
            }
            set
            {
                // Number of bands FilterY and FilterPhaseY read from each band array. InitiPeq
                // overwrites it.
                _showNum = value;
            }
        }
        /// <summary>
        /// 控点是否显示不同的颜色
        /// </summary>
        [Description("控点是否显示不同的颜色")]
        [Category("附加属性")]
        public bool ItemDiffColor
        {
            get
            {
                return _itemDiffColor;
            }
            set
            {
                _itemDiffColor = value;
            }
        }
        #endregion

        #endregion

        #region 控件函数声明
        /// <summary>
        /// 默认形成函数
        /// </summary>
        public Equalizer()
        {
            // The current-language text starts as the base text, and the control registers itself
            // for language switching before anything else is built.
            _textList = new Dictionary<string, string>();
            _textList.Add(DataSwitch.IText_CURRENT_LANGUAGE, base.Text);
            AppMultiLanguage.AddControl(this);

            // m_font draws every grid label and point label in this control.
            m_font = new Font("宋体", 8);
            _ctextMenu = null;
            topPen = new Pen(Color.FromArgb(67, 94, 142), 1);

            fillBrush = new SolidBrush(Color.FromArgb(169, 222, 254));
            fill_pen = new Pen(Color.FromArgb(144, 194, 231));

            curve_pen = new Pen(Color.FromArgb(144, 194, 231), 1);
            phcurve_pen = new Pen(Color.Red, 1);

            // Each paint clears the whole control to white and redraws it; double buffering
            // composes that off screen before it is shown.
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.FormStyle = Equalizer.EqStyle.Fine;
            // The menu is built before the handle collections. InitiHlp must come after them
            // because it fills _hlpItems.
            InlitMenu();
            _eqItems = new EqItemCollection(this);
            _hlpItems = new HlpItemCollection(this);
            // With the default pair count of 1, this yields two handles: H at index 0 and L at
            // index 1.
            InitiHlp();


            // Builds the 32 display positions used as the frequency axis: step i lies i step widths
            // right of TableLeft (DataSwitch.GetByIndex(i) Hz), so the positions rise with the index
            // as the snap loops of MoveHlpItem expect.
            _pStepList = new float[32];
            for (int i = 32; i > 0; i--)
            {
                _pStepList[i - 1] = i - 1;
            }
            // These assignments run after the loop and give their steps the same positions.
            _pStepList[31] = 31f;
            _pStepList[30] = 30f;
            _pStepList[29] = 29f;
            _pStepList[19] = 19f;
            _pStepList[18] = 18f;

            
            _pStepList[16] = 16f;
            _pStepList[15] = 15f;

        }
        /// <summary>
        /// 画笔初始化，一定要调用，否者没参照
        /// </summary>
        public void InlitDrawParameters()
        {
            // Both pens have an alpha of 1 out of 255, so the grid lines are nearly invisible. The
            // light pen draws one pixel right of, or below, each dark line.
            Pen lightpen = new Pen(System.Drawing.Color.FromArgb(1, 250, 250, 250));
            Pen darkpen = new Pen(System.Drawing.Color.FromArgb(1, 100, 100, 100));
            dPen = darkpen;
            bPen = lightpen;
            //初始化容器
            for (int i = 0; i < _peqCount; i++)
            {
                // Existing entries are kept, including the two initial ones at keys 0 and 1. Each
                // missing key up to PeqCount − 1 gets a pair of Type 2 entries.
                if (_peqList.ContainsKey(i))
                    continue;
                _peqList[i] = new Peq[2] { new Peq() { Type = 2 }, new Peq() { Type = 2 } };
            }

            // The loop runs to HLpCount inclusive, giving HLpCount + 1 keys, the same number
            // DrawCurve passes as the filter count.
            for (int i = 0; i <= _hLpCount; i++)
            {
                if (_hLpList.ContainsKey(i))
                    continue;
                _hLpList[i] = new Hlp[2] { new Hlp() { Type = 0 }, new Hlp() { Type = 0 } };
            }
            // Refresh paints immediately, so the pens assigned above must already be in place.
            this.Refresh();
        }
        /// <summary>
        /// 初始化Peq控点
        /// </summary>
        /// <param name="showNum">生成的Eq控点个数</param>
        public void InitiPeq(int peqCount, int shownum)
        {
            _showNum = shownum;
            _peqCount = peqCount;

            // _showNum starts at shownum and gains one for every band whose second entry is not
            // Type 2. On fresh dictionaries after InlitDrawParameters, keys 0 and 1 keep their
            // Type 0 second entries, so shownum 31 ends as 33.
            for (int i = 0; i < peqCount; i++)
            {
                // The dictionary indexer throws KeyNotFoundException for a missing key, so
                // InlitDrawParameters must have run with a PeqCount of at least peqCount.
                if (PeqList[i][1].Type != 2)
                {
                    _showNum++;
                }
            }
            // Each curve's band array (DrawCurve reads _peqList[curve]) gets at least peqCount bands;
            // new ones start bypassed at 1 kHz, Q 1, as EqualizerList's do.
            for (int j = 0; j < _curveCount; j++)
            {
                // A missing key starts from an empty array. An array already longer than peqCount
                // is kept as it is.
                Peq[] peqs = _peqList.ContainsKey(j) ? _peqList[j] : new Peq[0];
                int n = peqs.Length;
                if (n < peqCount)
                    Array.Resize(ref peqs, peqCount);
                for (int k = n; k < peqCount; k++)
                    peqs[k] = new Peq() { Fc = 1000, Q = 1, Bypass = 1 };
                _peqList[j] = peqs;
            }
            // The shownum points, frequencies evenly spaced on the log scale from 20 Hz to 20 kHz,
            // gain 0, Q 1, placed on the handle axis; they are the main curve's (0) bands.
            _eqItems.Clear();
            for (int i = 0; i < shownum; i++)
            {
                EqItem item = new EqItem() { index = i, Gain = 0, Q = 1, Size = _eqItemSize, ActiveItemColor = _activeItemColor,
                    ItemColor = _itemDiffColor ? colorlist[i % colorlist.Length] : _itemColor };
                // Frequencies follow 20 · 1000^(i/(shownum − 1)): with 31 points, point 0 is 20
                // Hz, point 15 about 632 Hz and point 30 exactly 20000 Hz. A single point gets 20
                // Hz.
                item.Fc = (float)(20 * Math.Pow(1000, shownum > 1 ? i / (shownum - 1.0) : 0));
                // X comes from the band's step position via GetIndexByFc. Y uses the same gain
                // formula as SetEqGain, so every new point starts on the 0 dB row.
                item.Location = new Point((int)(TableLeft + OffsetX * DataSwitch.GetIndexByFc(item.Fc)), (int)(TableBottom - (item.Gain - MinGain) / (16f * _steptGain) * TableHeight));
                item.Invalidate();
                _eqItems.Add(item);
            }
            // Points beyond the length of band array 0 are not copied; the loop above made that
            // array at least peqCount long.
            StoreItems();
            this.Refresh();

        }
        /// <summary>
        /// 初始化高低通控点
        /// </summary>
        public void InitiHlp()
        {
            // Returns early when there are no filter pairs. Otherwise builds two handles per pair,
            // high pass "H" at 2·pair and low pass "L" at 2·pair + 1, as GetHlpItem reads them.
            if (_hLpCount == 0)
                return;
            _hlpItems.Clear();
            for (int i = 0; i < 2 * _hLpCount; i++)
                _hlpItems.Add(new HlpItem { Index = i, Type = (byte)(i % 2), HorL = i % 2 == 0 ? "H" : "L", Visible = true });
        }


        #region 画所有控件函数


        /// <summary>
        /// 画单个控点
        /// </summary>
        /// <param name="g">绘图画布</param>
        /// <param name="format">用于画字符串</param>
        /// <param name="item">要绘制的 Eq 控件</param>
        private void DrawOneItem(Graphics g, StringFormat format, IItem item)
        {
            // A selected handle is filled with its active color and outlined in dark gray; other
            // handles get only their own fill.
            if (item.Selected)
            {
                g.FillEllipse(new SolidBrush(item.ActiveItemColor), item.Bounds);
                g.DrawEllipse(Pens.DarkGray, item.Bounds);
            }
            else
            {
                g.FillEllipse(new SolidBrush(item.ItemColor), item.Bounds);
            }
            if (item is EqItem)
            {
                EqItem eqitem = item as EqItem;
                if (eqitem.Type == 2 && item.Selected == false)
                {

                    g.FillEllipse(new SolidBrush(Color.FromArgb(253, 105, 102)), item.Bounds);
                    g.DrawEllipse(Pens.DarkBlue, item.Bounds);
                }

                // Zero values print as empty, so a 1000 Hz point at 0 dB shows "1000,".
                string s = (eqitem.Fc == 0) ? "" : eqitem.Fc.ToString();
                string s1 = (eqitem.Gain == 0) ? "" : eqitem.Gain.ToString();
                string s2 = string.Format("{0},{1}", s, s1);
                // The size is measured horizontally, but the string is drawn with the vertical
                // format from OnPaint. The measured width shifts the label left of the point's
                // location.
                SizeF textSize = g.MeasureString(s2, this.m_font, new SizeF(100, 15), new StringFormat(0));
                g.DrawString(s2, this.m_font, new SolidBrush(item.ItemColor), (eqitem.Location.X - 0.5f) - textSize.Width, (float)eqitem.Location.Y, format);




            }


        }
        /// <summary>
        /// 画所有控点
        /// </summary>
        /// <param name="g">绘图画布</param>
        /// <param name="format">用于画字符串</param>
        private void DrawItems(Graphics g, StringFormat format)
        {


            // Both collections are skipped when AllVisible is false, and EQ handles of Type 2 are
            // never drawn.
            if (_eqItems != null && _allVisible)
            {
                foreach (EqItem item in _eqItems)
                {
                    if (item.Visible && item.Type != 2)
                        DrawOneItem(g, format, item);
                }
            }
            if (_hlpItems != null && _allVisible)
            {
                foreach (HlpItem item in _hlpItems)
                {
                    if (item.Visible)
                        DrawOneItem(g, format, item);
                }
            }
        }

        private void DrawText(Graphics g)
        {
            PointF point = new PointF();
            PointF point1 = new PointF();

            // Each vertical division is drawn as a dark line plus a light line one pixel to its
            // right. The horizontal lines below do the same, one pixel lower.
            for (int i = 0; i < _decCount; i++)
            {
                point.X = (float)(this.TableLeft + (this.TableWidth * i) / _decCount);
                point.Y = (float)this.TableBottom;
                point1.X = (float)(this.TableLeft + (this.TableWidth * i) / _decCount);
                point1.Y = (float)this.TableTop;
                g.DrawLine(dPen, point, point1);

                point.X = (float)(this.TableLeft + (this.TableWidth * i) / _decCount) + 1;
                point.Y = (float)this.TableBottom;
                point1.X = (float)(this.TableLeft + (this.TableWidth * i) / _decCount) + 1;
                point1.Y = (float)this.TableTop;
                g.DrawLine(bPen, point, point1);
            }

            // Rows count in 64ths of the table height: with TickStept 16 the lines fall at 5,
            // 82.5, 160 and 237.5. Row 64, the bottom edge, is not drawn.
            for (int i = 0; i < 64; i += _tickStept)
            {
                point.X = (float)TableLeft;
                point.Y = (float)(TableTop + (TableHeight * i) / 64);
                point1.X = (float)TableRight;
                point1.Y = (float)(TableTop + (TableHeight * i) / 64);
                g.DrawLine(dPen, point, point1);


                point.X = (float)TableLeft;
                point.Y = (float)(TableTop + (TableHeight * i) / 64) + 1;
                point1.X = (float)TableRight;
                point1.Y = (float)(TableTop + (TableHeight * i) / 64) + 1;
                g.DrawLine(bPen, point, point1);


            }

            // Labels appear only when IsDrawText is set; the same flag adds the step lines in
            // OnPaint.
            if (_isDrawText)
            {

                //前景文本颜色
                Brush b = new SolidBrush(_fontColor);
                for (int i = 0; i < 64; i += _tickStept)
                {
                    // The gain axis of the handles and the curve: MinGain at the bottom (row 64),
                    // one SteptGain up every 4 rows. Row 16 with MinGain −15 and step 3 gives 21.
                    string txt = string.Format(((64 - i) * _steptGain / 4 + _minGain).ToString());
                    SizeF sf = g.MeasureString(txt, m_font);
                    // Each gain label is centred on TableLeft and raised 5 px above its grid line.
                    g.DrawString(txt, m_font, b, new PointF((float)(TableLeft - System.Math.Floor((sf.Width + 1) / 2)), (float)(TableTop + (TableHeight * i) / 64 - 5)));
                }

                // Every third step gets a frequency label: steps 0, 3, … 30, eleven in all, each
                // centred on its step position just below TableBottom.
                for (int i = 0; i < pStepList.Length; i += 3)
                {
                    // GetByIndexinverse turns the step position into the label value, which is
                    // printed with thousands separators and two decimals.
                    decimal d = DataSwitch.GetByIndexinverse(_pStepList[i]);
                    string txt = string.Format(d.ToString("#,###.00"));
                    SizeF sf = g.MeasureString(txt, m_font);
                    RectangleF rectf = new RectangleF((float)(TableLeft + TableWidth / pStepList.Length * (i) - System.Math.Ceiling((sf.Width + 1) / 2)), (float)TableBottom, sf.Width, 14);
                    g.DrawString(txt, m_font, b, rectf);
                }
            }

        }

        /// <summary>
        /// 控件大小改变时触发
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {

            // The collection is null until the constructor body creates it, so size changes before
            // that point skip this block.
            if (_hlpItems != null)
            {

                // For the default single pair, handle 0 (H) gets a 30 × 16 box 28 px right of
                // TableLeft and handle 1 (L) one 28 px left of TableRight; both boxes start one
                // pixel above TableTop.
                for (int i = 0; i < _hLpCount; i++)
                {
                    _hlpItems[i].Bounds = new Rectangle((int)TableLeft + 28, (int)TableTop - 1, 30, 16);
                    _hlpItems[i + 1].Bounds = new Rectangle((int)TableRight - 28, (int)TableTop - 1, 30, 16);
                }
            }
            base.OnSizeChanged(e);
            this.Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Dragging needs the left button held. The targets are the items latched at
            // mouse-down, so a drag continues even after the cursor leaves the handle.
            if (this.CurrEqItem != null && e.Button == MouseButtons.Left)
            {
                this.MoveEqItem(this.CurrEqItem, e);
            }
            if (this.SelectedHlpItem != null && e.Button == MouseButtons.Left)
            {
                this.MoveHlpItem(this.SelectedHlpItem, e);
            }
            // Without a button held, the point under the cursor becomes the selected one.
            if (e.Button == MouseButtons.None && this.EqItems.GetObjectAtPoint(e.Location) == null)
                this.HlpItems.GetObjectAtPoint(e.Location);
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);


        }

        /// <summary>
        /// 控点被按下事件
        /// </summary>
        [Category("附加属性")]
        [Description("在Eq控点上按下鼠标时触发")]
        public event EventHandler EqPressed;
        /// <summary>
        /// 高低通控点被按下事件
        /// </summary>
        [Category("附加属性")]
        [Description("在高低通控点上按下鼠标时触发")]
        public event EventHandler HLpPressed;
        /// <summary>
        /// 处理鼠标按下时的动作
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The press acts on the hover selection made in OnMouseMove, not on a fresh hit test
            // at e.Location.
            EqItem currItem = this.EqItems.SelectedItem;
            // Any other button clears the drag target, so a right click starts no drag.
            this._currEqItem = (e.Button == MouseButtons.Left) ? currItem : null;
            if (currItem != null && e.Button == MouseButtons.Left)
            {
                this._isBtnDown = true;
                if (EqPressed != null)
                {
                    EqPressed(sender: currItem, e: e);
                    // The index is recorded only when an EqPressed handler is attached, and only
                    // after that handler has run.
                    this._currEqIndex = EqItems.IndexOf(currItem);
                }
            }
            HlpItem hlpItem = this.HlpItems.SelectedItem;
            this._selectedHlpItem = (e.Button == MouseButtons.Left) ? hlpItem : null;
            // Unlike the EQ branch, the press flag and the index are set here only when HLpPressed
            // has a handler. OnMouseUp raises its events only after a recorded press.
            if (hlpItem != null && e.Button == MouseButtons.Left)
            {
                if (HLpPressed != null)
                {
                    this._isBtnDown = true;
                    HLpPressed(sender: hlpItem, e: e);
                    this._selectedHlpIndex = HlpItems.IndexOf(hlpItem);
                }
            }
            base.OnMouseDown(e);
        }
        /// <summary>
        /// Hlp鼠标松开处理事件
        /// </summary>
        [Category("附加属性")]
        [Description("鼠标高低通控点按下松开时触发")]
        public event EventHandler HlpMouseUp;
        /// <summary>
        /// Eq鼠标松开处理事件
        /// </summary>
        [Description("鼠标Eq控点按下松开时触发")]
        [Category("附加属性")]
        public event EventHandler EqMouseUp;
        /// <summary>
        /// 鼠标按键释放
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            EqItem currItem = this.EqItems.SelectedItem;
            HlpItem hlpItem = this.HlpItems.SelectedItem;
            // Without a recorded press, nothing is raised and base.OnMouseUp is skipped too, so
            // the MouseUp event does not fire for that release.
            if (!_isBtnDown)
                return;
            if (hlpItem != null)
            {
                if (HlpMouseUp != null)
                {
                    HlpMouseUp(hlpItem, e);
                }
            }
            if (currItem != null)
            {
                if (EqMouseUp != null)
                {
                    EqMouseUp(currItem, e);
                }
            }
            // The flag is cleared before the base call, so each press yields at most one round of
            // release events.
            _isBtnDown = false;
            base.OnMouseUp(e);
        }
        #endregion
        #endregion
        /// <summary>
        /// Eq控点被移动时发生
        /// </summary>
        [Description("鼠标拖动EQ控点时触发")]
        [Category("附加属性")]
        public event EventHandler PeqMoved;
        /// <summary>
        /// Moves an EQ handle to the cursor, clamped to the table, derives gain from Y and
        /// frequency from X, keeps the frequency inside the filter bounds, then stores, repaints
        /// and notifies.
        /// </summary>
        private void MoveEqItem(EqItem item, MouseEventArgs e)
        {
            float minHz, maxHz;
            if (item == null)
                return;
            int x = e.X;
            int y = e.Y;
            // Clamping keeps X within display steps 0 to 32 for HzAtX; with the defaults, X = 610
            // maps to step 32.
            if (x > this.TableRight)
                x = (int)this.TableRight;
            if (x < this.TableLeft)
                x = (int)this.TableLeft;
            if (y > this.TableBottom)
                y = (int)this.TableBottom;
            if (y < this.TableTop)
                y = (int)this.TableTop;
            item.Location = new Point(x, y);
            if (item.Y < TableTop)
            {
                item.Y = (int)TableTop;
            }
            if (item.Y > TableBottom)
                item.Y = (int)TableBottom;

            //获取频率和增益
            item.Gain = DataSwitch.GetFloat2ByIndexGain1(this.MinGain, this._steptGain, TableTop, TableHeight, item.Y);//调节增益
            // Frequency follows the step position, not a linear pixel scale: X = 204.375 is step
            // 10 and gets DataSwitch.GetByIndex(10).
            item.Fc = HzAtX(x);


            // Pair i uses HlpItems[i] as its lower bound and HlpItems[i+1] as its upper bound.
            // FillWeight is divided by FcPlaces, as MoveHlpItem reads the frequency SetHlpFc
            // stores. A value of 0 falls back to 20 Hz or 20000 Hz.
            for (int i = 0; i < _hLpCount; i++)
            {

                // With FcPlaces 1, the stored frequency is the bound itself: after SetHlpFc(0,
                // "H", 80), a handle dragged below 80 Hz is held at 80 Hz.
                minHz = (HlpItems[i].FillWeight == 0) ? 20 : (HlpItems[i].FillWeight / FcPlaces);
                maxHz = (HlpItems[i + 1].FillWeight == 0) ? 20000 : (HlpItems[i + 1].FillWeight / FcPlaces);
                if (item.Fc < minHz)
                {
                    item.Fc = (uint)minHz;
                }
                if (item.Fc > maxHz)
                {
                    item.Fc = (uint)maxHz;
                }
            }

            // The new values reach band array 0 immediately, so PeqMoved handlers that read
            // PeqList see the moved band.
            StoreItems();
            Invalidate();
            if (PeqMoved != null)
            {
                PeqMoved(item, e); //触发 EqItemChanged 事件
            }

        }

        /// <summary>
        /// 高低通控点被移动时发生
        /// </summary>
        [Description("鼠标拖动高低通控点时触发")]
        [Category("附加属性")]
        public event EventHandler HlpMoved;
        /// <summary>
        /// Moves a filter handle along TableTop and snaps the cursor to a display step. It compares
        /// that step's frequency with the partner handle's stored frequency, and if they would
        /// cross, it queues a move back beside the partner's step.
        /// </summary>
        private void MoveHlpItem(HlpItem item, MouseEventArgs e)
        {
            float minHz, maxHz;
            uint fc_int = 20;
            float fc_Infloat = 20;
            if (item == null)
                return;
            //计算点位于显示区域的位置
            double hlpTableWidth = TableWidth / pStepList.Length;

            // Step positions shifted half a pixel left: 19.5, 37.9375, … 591.0625 with the
            // defaults.
            float[] _disPoints = new float[pStepList.Length];//显示段的中心位置
            for (int i = 0; i < _disPoints.Length; i++)
            {
                _disPoints[i] = (float)Math.Abs(TableLeft + TableWidth / pStepList.Length * pStepList[i] - 0.5/*小数位校准*/);
            }

            int xLocation = e.X;
            if (xLocation > this.TableRight)
                xLocation = (int)this.TableRight;
            if (xLocation < this.TableLeft)
                xLocation = (int)this.TableLeft;
            // The handle follows the cursor along TableTop; only a crossing with its partner moves
            // it again.
            item.Location = new Point(xLocation, (int)TableTop);



            // A low-pass handle at Index is compared with Index − 1, the high pass of its pair; a
            // stored 0 there means a 20 Hz bound.
            if (item.IsLowPass)
            {
                minHz = (HlpItems[item.Index - 1].FillWeight == 0) ? 20 : (HlpItems[item.Index - 1].FillWeight / FcPlaces);
                //获取精确数据
                for (int i = 0; i < _disPoints.Length; i++)
                {
                    // The first position right of the cursor is taken when the cursor lies within
                    // half a step plus 3 px of it, otherwise the step before it. X = 100 finds
                    // step 5 at 111.69, 11.69 px away and within 12.22, so step 5 wins although
                    // step 4 at 93.25 is nearer.
                    if (item.Location.X < _disPoints[i])
                    {
                        // Left of the first position, step 0 is used.
                        if (i == 0)
                        {
                            fc_Infloat = pStepList[i];
                            break;
                        }
                        // Between the first two positions, the tolerance is only half a step plus
                        // 1 px.
                        if (i == 1)
                        {
                            if (_disPoints[i] - item.Location.X <= hlpTableWidth * 0.5f + 1)
                            {
                                fc_Infloat = pStepList[i];
                                break;
                            }
                            else
                            {
                                fc_Infloat = pStepList[i - 1];
                                break;
                            }


                        }
                        if (_disPoints[i] - item.Location.X <= (hlpTableWidth * 0.5 + 3))
                        {
                            fc_Infloat = pStepList[i];
                            break;
                        }
                        else
                        {
                            fc_Infloat = pStepList[i - 1];
                            break;
                        }
                    }
                }
                // The chosen step becomes a whole-number frequency, used only for the bound test
                // below.
                fc_int = (uint)DataSwitch.GetByIndex(fc_Infloat);

                // If the low pass would fall below its high pass, xx becomes the first step whose
                // frequency reaches the high-pass value.
                if (fc_int < minHz)
                {
                    int xx = 0;
                    while (minHz > DataSwitch.GetByIndex((pStepList[xx]))) xx++;


                    // With less than 26 px of room left of that step, the handle goes onto the
                    // step itself. Otherwise it goes 26 px to its left, or one step plus 1 px to
                    // its left when the next step would pass TableRight.
                    if (_disPoints[xx] - TableLeft - 26 < 0)
                    {
                        // BeginInvoke runs the relocation after this mouse message has been
                        // handled, in posting order, so the Refresh queued at the end of the
                        // method paints the corrected position.
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            if (this.TableLeft == _disPoints[xx])
                                item.Location = new Point((int)(_disPoints[xx] - 0.5), (int)TableTop);
                            else
                                item.Location = new Point((int)_disPoints[xx], (int)TableTop);
                        }));
                    }
                    else
                    {
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            if (this.TableLeft == _disPoints[xx])
                                item.Location = new Point((int)_disPoints[xx] - 26, (int)TableTop);
                            else if (_disPoints[xx] + hlpTableWidth < TableRight)
                            {
                                item.Location = new Point((int)_disPoints[xx] - 26, (int)TableTop);
                            }
                            else
                            {
                                item.Location = new Point((int)(_disPoints[xx] - hlpTableWidth - 1), (int)TableTop);
                            }

                        }));
                    }
                }
            }

            else
            {
                // For a high pass, the partner is the low pass at Index + 1; a stored 0 there
                // means a 20000 Hz bound.
                maxHz = (HlpItems[item.Index + 1].FillWeight == 0) ? 20000 : (HlpItems[item.Index + 1].FillWeight / FcPlaces);

                for (int i = 0; i < _disPoints.Length; i++)
                {
                    if (item.Location.X < _disPoints[i])
                    {
                        if (i == 0)
                        {
                            fc_Infloat = pStepList[i];
                            break;
                        }
                        if (i == 1)
                        {
                            // Here the tolerance between the first two positions is strictly less
                            // than half a step, with no extra pixel.
                            if (_disPoints[i] - item.Location.X < hlpTableWidth * 0.5f)
                            {
                                fc_Infloat = pStepList[i];
                                break;
                            }
                            else
                            {
                                fc_Infloat = pStepList[i - 1];
                                break;
                            }


                        }
                        if (_disPoints[i] - item.Location.X <= (hlpTableWidth * 0.5f + 3))
                        {
                            fc_Infloat = pStepList[i];
                            break;
                        }
                        else
                        {
                            fc_Infloat = pStepList[i - 1];
                            break;
                        }
                    }
                }

                fc_int = (uint)DataSwitch.GetByIndex(fc_Infloat);
                // If the high pass would pass its low pass, xx is the first step reaching the
                // low-pass value. The handle goes 26 px left of that step, or 27 px left of the
                // previous step when 26 px to the right would pass TableRight.
                if (fc_int > maxHz)
                {
                    int xx = 0;
                    while (maxHz > DataSwitch.GetByIndex((pStepList[xx]))) xx++;
                    if (_disPoints[xx] + 26 > TableRight)
                    {
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            item.Location = new Point((int)_disPoints[xx - 1] - 26 - 1, (int)TableTop);
                        }));
                    }
                    else
                    {
                        this.BeginInvoke(new EventHandler(delegate
                        {
                            item.Location = new Point((int)_disPoints[xx] - 26, (int)TableTop);
                        }));
                    }
                }

            }
            //重绘HlpBtn
            if (HlpMoved != null)
            {
                // Handlers run while the handle still sits at the cursor position; any queued
                // relocation happens afterwards.
                HlpMoved(item, e);
            }
            // The repaint is queued rather than immediate, so that it follows any relocation
            // posted above.
            this.BeginInvoke(new EventHandler(delegate
            {
                this.Refresh();
            }));


        }

        /// <summary>
        /// 右键菜单为control的菜单
        /// </summary>
        private void InlitMenu()
        {


            this.CtextMenu.AllItemsHeight = 94;
            this.CtextMenu.AllItemsWidth = 23;

            this.CtextMenu.Items.Add(AppStaticString.SOLO, null, item_Click);
            // Each of the three items is tinted by scaling the channels of its own back color as
            // it stands after Add.
            Color colorTemp0 = Color.FromArgb((int)(this.CtextMenu.Items[0].BackColor.R * 0.373), (int)(this.CtextMenu.Items[0].BackColor.G * 0.384), (int)(this.CtextMenu.Items[0].BackColor.B * 0.29));
            this.CtextMenu.Items[0].BackColor = colorTemp0;
            this.CtextMenu.Items.Add(AppStaticString.ALL_BYPASS, null, item_Click);
            Color colorTemp = Color.FromArgb((int)(this.CtextMenu.Items[1].BackColor.R * 0.0863), (int)(this.CtextMenu.Items[1].BackColor.G * 0.128), (int)(this.CtextMenu.Items[1].BackColor.B * 0.194));
            this.CtextMenu.Items[1].BackColor = colorTemp;
            this.CtextMenu.Items.Add(AppStaticString.ALL_VISIBLE, null, item_Click);
            Color colorTemp1 = Color.FromArgb(this.CtextMenu.Items[2].BackColor.R, this.CtextMenu.Items[2].BackColor.G, (int)(this.CtextMenu.Items[2].BackColor.B * 0.128));
            this.CtextMenu.Items[2].BackColor = colorTemp1;

            // Both menu fields then refer to the same strip, which becomes the control's
            // right-click menu.
            this._ctextMenu = CtextMenu;
            _ctextMenu.InitialByText(this.Text);
            this.ContextMenuStrip = _ctextMenu;
        }
        /// <summary>
        /// 菜单项单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_Click(object sender, EventArgs e)
        {
            _selecttype = _ctextMenu.SelectIndex;
        }

        /// <summary>
        /// 绘制均衡器顶部的小正多边形
        /// </summary>
        /// <param name="g">画布</param>
        /// <param name="item">控点</param>
        /// <param name="backcolor">背景色</param>
        /// <param name="bordercolor">前景色</param>
        private void DrawRegularPoly(Graphics g, HlpItem item, Color backcolor, Color bordercolor)
        {

            int poly_x = (int)(item.Location.X);		//多边形的中心横坐标
            int poly_y = (int)(TableTop);		//多边形的中心纵坐标
            int poly_radius = 10;			        //多边形的外接圆半径
            int poly_sides = 3;			            //多边形边的数量
            float angle = 0f;			            //最初的方向相对y轴负半轴的顺时针夹角
            int vertexs = 0;


            PointF[] points = new PointF[poly_sides];

            for (int i = 0; i < poly_sides; i++)
            {
                // Radius 10 at 30°, −90° and −210° gives (x + 8.66, y − 5), (x, y + 10) and (x −
                // 8.66, y − 5): a downward-pointing triangle centred on the handle's X at
                // TableTop.
                angle = (float)Math.PI * (30 - i * (360 / poly_sides)) / 180f;
                points[vertexs++] = new PointF(
                                                (float)(poly_x + poly_radius * Math.Cos(angle)),
                                                (float)(poly_y - poly_radius * Math.Sin(angle))
                                                );
            }
            SolidBrush backBrush = new SolidBrush(backcolor);
            g.FillPolygon(backBrush, points);
            Pen pen = new Pen(bordercolor, 1);
            g.DrawPolygon(pen, points);

        }
        /// <summary>
        /// 填充曲线
        /// </summary>
        private void DrawCurve(Graphics g)
        {
            // Syncs band array 0 with the handles before the filter calls, so each paint uses the
            // current handle values.
            StoreItems();
            //画Y
            FilterY(_peqList[0], _showNum, _hLpList[0], _hLpCount + 1, ref _yOutList[0], _pixl, HzAtX(TableLeft), HzAtX(TableLeft + _pixl));
            // Curves 1 and up are computed into a temporary array and added pixel by pixel to
            // curve 0's output.
            for (int i = 1; i < _curveCount; i++)
            {
                float[] t_YOut = new float[_pixl];
                FilterY(_peqList[i], _showNum, _hLpList[i], _hLpCount + 1, ref t_YOut[0], _pixl, HzAtX(TableLeft), HzAtX(TableLeft + _pixl));
                for (int j = 0; j < _pixl; j++)
                {
                    _yOutList[j] += t_YOut[j];
                }
            }

            //画Phase
            FilterPhaseY(_peqList[0], _showNum, _hLpList[0], _hLpCount + 1, ref _yPhaseOutList[0], _pixl, HzAtX(TableLeft), HzAtX(TableLeft + _pixl));
            for (int i = 1; i < _curveCount; i++)
            {
                float[] t_yOutPhaseList = new float[_pixl];
                FilterPhaseY(_peqList[i], _showNum, _hLpList[i], _hLpCount + 1, ref t_yOutPhaseList[0], _pixl, HzAtX(TableLeft), HzAtX(TableLeft + _pixl));
                for (int j = 0; j < _pixl; j++)
                {
                    _yPhaseOutList[j] += t_yOutPhaseList[j];
                }
            }



            // The magnitude is drawn on the handles' gain axis (DataSwitch.GetFloat2ByIndexGain1):
            // 16 steps over the table height, MinGain at the bottom. 72 are the vertical divisions
            // for phase: with the default 310 px table height _phaseRatio ≈ 4.306 px per unit.
            _ratio = TableHeight / (16f * _steptGain);
            // With the default height, a phase value of 10 plots about 43 px above RCO_Y.
            _phaseRatio = TableHeight / 72;
            for (int i = 0; i < _pixl; i++)
            {
                // Magnitude is measured upward from MinGain at the table bottom; phase is measured
                // from RCO_Y. With defaults, 0 dB lands at y = 315 − 15 · 310 / 48 ≈ 218.
                _eqPointList[i] = new Point((int)(i + TableLeft), (int)(TableBottom - (_yOutList[i] - _minGain) * _ratio));
                // RCO_Y is a fixed 315, the default TableBottom, so phase 0 sits on the bottom
                // edge only while TableBottom is unchanged. For comparison, a 6 dB magnitude maps
                // to 315 − 21 · 6.458 ≈ 179.
                _phasePointList[i] = new Point((int)(i + TableLeft), (int)(RCO_Y - _yPhaseOutList[i] * _phaseRatio));
            }
            // Graphics.DrawCurve with tension 1 draws a cardinal spline through all 590 points.
            if (ShowPhase)
                g.DrawCurve(phcurve_pen, _phasePointList, 1f);
            else
                g.DrawCurve(curve_pen, _eqPointList, 1f);
        }
        /// <summary>
        /// Frequency at x on the handle axis: display step (x - TableLeft) / OffsetX, as pStepList
        /// positions are read by DataSwitch.GetByIndex.
        /// </summary>
        private float HzAtX(float x)
        {
            // Fractional steps pass through unchanged: x = 29.21875 gives step 0.5.
            return (float)DataSwitch.GetByIndex((x - TableLeft) / OffsetX);
        }

        /// <summary>
        /// Writes every point into its band of the main curve (PeqList[0]), which DrawCurve computes.
        /// </summary>
        private void StoreItems()
        {
            Peq[] peqs = _peqList[0];
            // Bounded by both counts: handles beyond the band array are not stored, and bands
            // beyond the handle count keep their values.
            for (int i = 0; i < _eqItems.Count && i < peqs.Length; i++)
            {
                EqItem item = _eqItems[i];
                // Each band gets a new Peq built from its handle. The frequency is truncated to a
                // whole number, so 632.46 Hz is stored as 632.
                peqs[i] = new Peq() { Fc = (uint)item.Fc, Gain = item.Gain, Q = item.Q, Type = item.Type, Bypass = item.Bypass };
            }
        }

        /// <summary>
        /// 滚轮调 Q: 选中 (悬停) 的 Eq 控点的 Q 每格增减 EqItem.QStep (MinQ..MaxQ), 写入主曲线并重画;
        /// 像拖动一样触发 PeqMoved
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The base call comes first, so MouseWheel handlers run before the Q change.
            base.OnMouseWheel(e);
            EqItem item = this.EqItems.SelectedItem;
            // Acts on the hovered handle; a zero delta changes nothing.
            if (item == null || e.Delta == 0)
                return;
            // One Q step per event, however large Delta is.
            if (e.Delta > 0) item.QUp(); else item.QDw();
            StoreItems();
            Invalidate();
            if (PeqMoved != null)
            {
                PeqMoved(item, e);
            }
        }

        /// <summary>
        /// 主画板
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // In the designer nothing is painted, including the base painting.
            if (!DesignMode)
            {
                base.OnPaint(e);

                Graphics g = e.Graphics;

                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                // The control is cleared to white, then drawn in layers: grid and labels, step
                // lines, handles, and finally the curve, which therefore lies on top of the
                // handles.
                g.FillRectangle(Brushes.White, 0, 0, Width, Height);
                // A vertical, unclipped text format; DrawOneItem draws the point labels with it.
                StringFormat format = new StringFormat(StringFormatFlags.DirectionVertical | StringFormatFlags.NoClip);
                DrawText(g);
                if (_isDrawText)
                {
                    PointF pointF = new PointF();

                    for (int i = 0; i < this.pStepList.Length; i++)
                    {
                        // One line per step at its position: 20, 38.44, 56.88 px and so on with
                        // the defaults.
                        pointF.X = (float)(TableLeft + TableWidth / pStepList.Length * pStepList[i]);
                        pointF.Y = (float)(TableBottom);


                        PointF point = new PointF();
                        point.X = pointF.X;
                        point.Y = pointF.Y;
                        PointF point1 = new PointF();
                        point1.X = pointF.X;
                        point1.Y = (float)TableTop;
                        PointF point2 = new PointF();
                        point2.X = pointF.X + 1;
                        point2.Y = pointF.Y;
                        PointF point3 = new PointF();
                        point3.X = pointF.X + 1;
                        point3.Y = (float)(TableTop);
                        g.DrawLine(dPen, point, point1);
                        g.DrawLine(bPen, point2, point3);
                    }
                }
                DrawItems(g, format);
                DrawCurve(g);

            }
        }

        #region 控件属性

        /// <summary>
        /// 所有滤波器频率调整同一增益
        /// </summary>
        public void SetEqGain(int eqIndex, float gain)
        {
            // The item takes the gain and its place on the gain axis (MinGain at the table bottom).
            this.EqItems[eqIndex].Gain = gain;
            this.EqItems[eqIndex].Y = (int)(TableBottom - (gain - MinGain) / (16f * _steptGain) * TableHeight);
            this.Invalidate();
        }
        /// <summary>
        /// 所有滤波器频率调整同一个频率频率
        /// <param name="eqIndex">滤波器标识</param>
        /// <param name="fc">频率值</param>
        /// </summary>
        public void SetEqFc(int eqIndex, float fc)
        {
            // X is recomputed from the frequency while Y is kept, so frequency and gain can be set
            // independently.
            this.EqItems[eqIndex].Fc = fc;
            this.EqItems[eqIndex].Location = new Point((int)(TableLeft + OffsetX * DataSwitch.GetIndexByFc(fc)), this.EqItems[eqIndex].Y);
            this.Invalidate();
        }
        /// <summary>
        ///  所有滤波器类型同一
        /// </summary>
        /// <param name="eqIndex">滤波器标识</param>
        /// <param name="type">类型参数</param>
        public void SetEqType(int eqIndex, byte type)
        {
            // Invalidates only the item, not the control; DrawItems skips a Type 2 handle on the
            // next full paint.
            this.EqItems[eqIndex].Type = type;
            this.EqItems[eqIndex].Invalidate();
        }
        /// <summary>
        /// 所有滤波器设置同一品质因数
        /// </summary>
        /// <param name="eqIndex">滤波器标识</param>
        /// <param name="Qvalue">品质因数</param>
        public void SetEqQ(int eqIndex, float Qvalue)
        {
            // The Q and bypass setters do not invalidate; StoreItems carries the values into the
            // curve at the next paint.
            this.EqItems[eqIndex].Q = Qvalue;

        }

        /// <summary>
        /// 所有滤波器同一旁通设置
        /// </summary>
        /// <param name="eqIndex">滤波器标识</param>
        /// <param name="bypass">旁通参数</param>
        public void SetEqBypass(int eqIndex, byte bypass)
        {
            this.EqItems[eqIndex].Bypass = bypass;
        }
        /// <summary>
        /// 所有滤波器同一参数：类型，频率，增益，Q值，旁通
        /// </summary>
        /// <param name="type"></param>
        /// <param name="fc"></param>
        /// <param name="gain"></param>
        /// <param name="Qvalue"></param>
        /// <param name="bypass"></param>
        public void SetEq(int eqIndex, byte type, float fc, float gain, float Qvalue, byte bypass)
        {
            // Frequency is applied before gain: SetEqFc keeps the old Y, then SetEqGain moves Y,
            // so the handle ends at both new coordinates.
            SetEqType(eqIndex, type);
            SetEqFc(eqIndex, fc);
            SetEqGain(eqIndex, gain);
            SetEqQ(eqIndex, Qvalue);
            SetEqBypass(eqIndex, bypass);
        }



        /// <summary>
        /// 高低通频率
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="fc"></param>
        public void SetHlpFc(int Index, string HorL, float fc)
        {
            HlpItem Item = GetHlpItem(Index, HorL);
            if (Item == null)
                return;
            // The frequency is kept as a whole number in FillWeight. MoveEqItem and MoveHlpItem
            // read it back as a Hz bound after dividing by FcPlaces, and 0 there falls back to 20
            // Hz or 20000 Hz.
            Item.FillWeight = (ushort)fc;
        }

        /// <summary>
        /// 高低通斜率
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="slope"></param>
        public void SetHlpSlope(int Index, string HorL, byte slope)
        {
            HlpItem Item = GetHlpItem(Index, HorL);
            if (Item == null)
                return;

            Item.Slope = slope;
        }

        /// <summary>
        /// 高低通旁通
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="bypass"></param>
        public void SetHlpBypass(int Index, string HorL, byte bypass)
        {
            HlpItem Item = GetHlpItem(Index, HorL);
            if (Item == null)
                return;

            Item.Bypass = bypass;
        }
        /// <summary>
        /// 高低通设置
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="fc"></param>
        /// <param name="slope"></param>
        /// <param name="bypass"></param>
        public void SetHlp(int Index, string HorL, float fc, byte slope, byte bypass)
        {
            // This lookup only returns early for an unknown pair or side; each setter below
            // repeats it.
            HlpItem Item = GetHlpItem(Index, HorL);
            if (Item == null)
                return;

            SetHlpFc(Index, HorL, fc);
            SetHlpSlope(Index, HorL, slope);
            SetHlpBypass(Index, HorL, bypass);
        }


        /// <summary>
        /// 查找到高低通item
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="HorL"></param>
        /// <returns></returns>
        private HlpItem GetHlpItem(int Index, string HorL)
        {
            HlpItem item = null;
            // Pair indexes above 2 return null, allowing three pairs. Pair 1, for example, maps to
            // handles 2 (H) and 3 (L).
            if (Index > 2)
                return null;

            switch (HorL)
            {
                case "H":
                    item = _hlpItems[Index * 2];
                    break;
                case "L":
                    item = _hlpItems[Index * 2 + 1];
                    break;
                // The string switch is case-sensitive, so "h", "l" or any other side string
                // returns null.
                default:
                    return null;
            }
            return item;
        }



        /// <summary>
        /// 显示卡空间label置文本
        /// </summary>
        /// <returns>返回文本</returns>
        public string GetLableText()
        {
            return this.Text;
        }
        /// <summary>
        /// 显示卡空间label置文本
        /// </summary>
        /// <param name="NameAndTexts"></param>
        public void SetLableText(string NameAndTexts)
        {
            // Goes through the Text setter, so the same '|' and 'key>text' format applies.
            this.Text = NameAndTexts;
        }
        #endregion
        #region IText 成员

        /// <summary>
        /// The default 656 × 365 size leaves room outside the default table (20–610 × 5–315) for
        /// the gain labels left of it and the frequency labels below it.
        /// </summary>
        protected override Size DefaultSize => new Size(656, 365);
        #endregion

        /// <summary>
        /// 高低通参数
        /// </summary>
        public struct Hlp
        {
            /// <summary>
            /// Filter entries handed to FilterY and FilterPhaseY through the HLpList arrays; the
            /// initial dictionaries set only Type.
            /// </summary>
            public ushort Fc;
            public byte Type;
            public byte Slope;
            public byte Enable;
        }

        /// <summary>
        /// Peq参数
        /// </summary>
        public struct Peq
        {
            /// <summary>
            /// Band entries handed to the filter routines. StoreItems fills curve 0's entries from
            /// the handles, and InitiPeq pads each curve's array with entries at Fc 1000, Q 1,
            /// Bypass 1.
            /// </summary>
            public uint Fc;
            public float Gain;
            public float Q;
            public byte Type;
            public byte Bypass;
        }
    }

}
