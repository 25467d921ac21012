using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AppHelper;



namespace AppControl
{
    [DefaultEvent("SelectedIndexChanged")]
    [DefaultProperty("Items")]
    public partial class EqualizerList : PictureBox, IText
    {
        /// <summary>
        /// Simple structure of a peq block passed to filter.dll
        /// </summary>
        public  struct Peq
        {
            /// <summary>
            /// efficient frequency
            /// </summary>
            public UInt32 Fc;
            /// <summary>
            /// gain
            /// </summary>
            public float Gain;
            /// <summary>
            /// quality factor
            /// </summary>
            public float Q;
            /// <summary>
            /// Type=(bell/low shelf/high shelf)
            /// bell： 钟状曲线，可调整Gain
            /// low shelf： 低频段增益
            /// high shelf： 高频增益
            /// 
            /// </summary>
            public byte Type;
            /// <summary>
            /// 
            ///旁路
            ///  0： 不旁路
            ///  1:   旁路
            /// </summary>
            public byte Bypass;
        }
        /// <summary>
        /// Hlp is one high- or low-pass entry of a curve. InitiHlp puts high-pass entries (Type 0)
        /// at even positions and the matching low-pass entry (Type 1) right after, so pair k sits
        /// at 2k and 2k+1. Fc is 16-bit, so it holds 0 to 65535.
        /// </summary>
        public struct Hlp
        {
            /// <summary>
            /// high or low pass frequency
            /// </summary>
            public UInt16 Fc;
            /// <summary>
            /// type=(high pass/low pass)
            /// </summary>
            public byte Type;
            /// <summary>
            /// 斜率
            /// 0： 6dB/oct
            /// 1： 12dB/oct
            /// 2： 18dB/oct
            /// 3： 24dB/oct
            /// </summary>
            public byte Slope;
            /// <summary>
            /// 
            ///旁路
            ///  0： 不旁路
            ///  1:   旁路
            /// </summary>
            public byte Enable;
        }


        /// <summary>
        /// Keys in use are "0", "1", ... per band plus the two after them (InitiPeq), "hp", "lp"
        /// and "hp0".."lpN" (InitiHlp), and "eqN", "hp0", "lp0" (SetLableText); DrawText parses
        /// most keys that are not fixed names as numbers.
        /// </summary>
        private Dictionary<string, string> _textList = new Dictionary<string, string>();//存储所有要显示的文本
        private OprateType _eqType;
        private Color[] colorlist;
        /// <summary>
        /// bmpBuff and grpBuff are the off-screen image and its Graphics; OnPaint and OnSizeChanged
        /// dispose and recreate both at the current size, and OnSizeChanged does nothing until
        /// OnPaint has created the first pair.
        /// </summary>
        private Bitmap bmpBuff;
        private Graphics grpBuff;
        private EqStyle _formStyle;
        private Select _selectType;
        private List<Color> _peqBtnColorList;
        private EqItemCollection _eqItems;
        private HlpItemCollection _hlpItems;
        private Size _eqItemSize;
        private Size _hlpItemSize;
        /// <summary>
        /// _currEqIndex and _currEqItem are kept in step by the CurrEqIndex setter; OnMouseDown
        /// sets them from the single selected handle, while SetLableText may replace _currEqItem
        /// alone without touching the index.
        /// </summary>
        private int _currEqIndex;
        private EqItem _currEqItem;
        private int _selectedHlpIndex;
        private HlpItem _selectedHlpItem;
        private Pen dPen;
        private Pen bPen;
        private Pen curve_pen;
        private Pen phcurve_pen;
        private SolidBrush fillBrush;
        private Pen fill_pen;
        private Font m_font;
        private MyContextMenuStrip _ctextMenu;

        #region Public Property
        /// <summary>
        /// 均衡器类型
        /// </summary>
        public OprateType EqType
        {
            get { return _eqType; }
            set { _eqType = value; }
        }
        /// <summary>
        /// 获取及设置控件文本
        /// </summary>
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("The text associated with the control.")]
        [Category("Appearance")]
        [Browsable(true)]
        public override string Text
        {
            get { return base.Text; }
            // UpdateEditText runs after base.Text is stored, so it sees the new text.
            set { base.Text = value; UpdateEditText(); }
        }
        /// <summary>
        /// 获取及设置控件的字体
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("The font used to display text in the control.")]
        [Category("Appearance")]
        [Browsable(true)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // Setting Font also changes what TextFont and BtnTextFont return;
                // InlitDrawParameters later replaces that font with its own default, so set Font
                // after it to keep a custom one.
                TextFont = value;
                base.Font = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// 获取及设置控件字体颜色
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("字体颜色")]
        [Category("Appearance")]
        [Browsable(true)]
        public Color FontColor
        {
            get { return _fontColor; }
            // ForeColor is kept equal to FontColor; _fontColor is the label colour of EQ handles
            // in DrawOneItem and of unselected high/low-pass handles in DrawRegularPoly.
            set { _fontColor = value; Invalidate(); base.ForeColor = value; }
        }
        /// <summary>
        /// Set the font for the drawing of text drawings within BtnRight.
        /// </summary>        
        public Font TextFont
        {
            // TextFont and BtnTextFont read and write the same field.
            get { return _btnTextFont; }
            set { _btnTextFont = value; }
        }
        /// <summary>
        /// Gets or sets the color that is applied to the main label.
        /// </summary>        
        public Color ChnFontColor
        {
            get { return _chnColor; }
            set { _chnColor = value; }
        }
        /// <summary>
        /// Gets or sets the font that is applied to the main label.
        /// </summary>        
        public Font ChnFont
        {
            get { return _chnFont; }
            set { _chnFont = value; }
        }
        /// <summary>Gets or sets the font styles applied to text.
        /// </summary>
        public Font BtnTextFont
        {
            get { return _btnTextFont; }
            set { _btnTextFont = value; }
        }
        /// <summary>
        /// 是否绘制文字
        /// </summary>
        public bool IsDrawText
        {
            get { return _isDrawText; }
            set { _isDrawText = value; }
        }

        /// <summary>
        /// 可控界面样式
        /// </summary>
        public EqStyle FormStyle
        {
            get { return _formStyle; }
            set
            {
                // Changing the style reruns InlitDrawParameters, which rebuilds every band and
                // high/low-pass handle with default values and resets fonts and colours, so band
                // settings already applied must be sent again afterwards.
                _formStyle = value;
                InlitDrawParameters();
                Invalidate();
            }
        }
        /// <summary>
        /// 表格左边坐标
        /// </summary>
        public float TableLeft
        {
            get { return _tableLeft; }
            set { _tableLeft = value; }
        }
        /// <summary>
        /// 小格右边坐标
        /// </summary>
        public float TableRight
        {
            get { return _tableRight; }
            set { _tableRight = value; }
        }
        /// <summary>
        /// 表格上边的坐标
        /// </summary>
        public float TableTop
        {
            get { return _tableTop; }
            set { _tableTop = value; }
        }
        /// <summary>
        /// 表格下边的坐标
        /// </summary>
        public float TableBottom
        {
            get { return _tableBottom; }
            set { _tableBottom = value; }
        }
        /// <summary>
        /// 表格的宽度
        /// </summary>
        public float TableWidth
        {
            // Count of grid steps times the first step's width: 30 steps of 20 px give 600.
            // OffsetX and the shaded triangle rely on this value.
            get { return _pStepList.Length * _pStepList[0]; }
        }
        /// <summary>
        /// 表格的高度
        /// </summary>
        public float TableHeight
        {
            // OnPaint sets the bounds before the curves are drawn: 2 × maxGain / _ratio in Rough
            // style, the client height in Fine style; DrawCurveList uses half of this as its 0 dB
            // line.
            get { return (_tableBottom - _tableTop); }
        }
        /// <summary>
        /// 横向偏移量
        /// </summary>
        public float OffsetX
        {
            // Half of the width left beside the table: Width 600 and TableWidth 500 give 50.
            // OnMouseMove keeps tooltips at least 30 px right of it.
            get { return (float)((Width - this.TableWidth) / 2.0); }
        }
        /// <summary>
        /// 保留的小数个数
        /// </summary>
        public int DecCount
        {
            get { return _decCount; }
            set { _decCount = value; }
        }
        /// <summary>
        /// 纵向偏移量
        /// </summary>
        public float OffsetY
        {
            // Half of the height left around the table: Height 204 and TableHeight 200 give 2.
            get { return (float)((Height - this.TableHeight) / 2.0); }
        }
        /// <summary>
        /// Peq控点集合
        /// </summary>
        [Description("Eq控点")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        EditorBrowsable(EditorBrowsableState.Always)]
        public EqItemCollection EqItems
        {
            get { return _eqItems; }
        }
        /// <summary>
        /// Hlp控点集合
        /// </summary>
        [Description("Hlp控点")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        EditorBrowsable(EditorBrowsableState.Always)]
        public HlpItemCollection HlpItems
        {
            get { return _hlpItems; }
        }
        /// <summary>
        /// Eq控点 的大小
        /// </summary>
        [Description("Eq控点 的大小")]
        public Size EqItemSize
        {
            get { return _eqItemSize; }
            set { _eqItemSize = value; }
        }
        /// <summary>
        /// Eq控点 的大小
        /// </summary>
        [Description("Eq控点 的大小")]
        public Size HlpItemSize
        {
            get { return _hlpItemSize; }
            set { _hlpItemSize = value; }
        }
        /// <summary>
        /// 当前选中的Eq控点
        /// </summary>
        [Description("当前选中的Eq控点")]
        [Browsable(false)]
        public EqItem CurrEqItem
        {
            get { return _currEqItem; }
        }
        /// <summary>
        /// 选中 Eq控点 的索引
        /// </summary>
        [Description("选中 Eq控点 的索引")]
        public int CurrEqIndex
        {
            get { return _currEqIndex; }
            // An index outside 0..Count-1 (for example -1) is still stored but leaves CurrEqItem
            // null, and GetLableText then has no item to read.
            set { _currEqIndex = value; _currEqItem = value >= 0 && value < EqItems.Count ? EqItems[value] : null; }
        }
        /// <summary>
        /// 当前选中的Eq控点
        /// </summary>
        [Description("当前选中的Eq控点")]
        [Browsable(false)]
        public HlpItem SelectedHlpItem
        {
            get { return _selectedHlpItem; }
        }
        /// <summary>
        /// 选中 Hlp控点 的索引
        /// </summary>
        [Description("选中 Hlp控点 的索引")]
        public int SelectedHlpIndex
        {
            get { return _selectedHlpIndex; }
            // Same rule as CurrEqIndex: an out-of-range index is stored but SelectedHlpItem
            // becomes null, which makes OnMouseUp skip the high/low-pass events.
            set { _selectedHlpIndex = value; _selectedHlpItem = value >= 0 && value < HlpItems.Count ? HlpItems[value] : null; }
        }
        /// <summary>
        /// 控点的颜色列表
        /// </summary>
        [Description("控点的颜色列表"), Category("附加属性")]
        public List<Color> PeqBtnColorList
        {
            get { return _peqBtnColorList; }
            set { _peqBtnColorList = value; }
        }
        /// <summary>
        /// 获取或设置绘画网格暗色
        /// </summary>
        public Color DarkLineColor
        {
            get { return _darkLineColor; }
            set { _darkLineColor = value; }
        }
        /// <summary>
        /// 刻度线的颜色
        /// </summary>
        public Color TickColor
        {
            get { return _tickColor; }
            set { _tickColor = value; }
        }
        /// <summary>
        /// 获取或设置控点颜色
        /// </summary>
        [Description("控点颜色"), Category("附加属性")]
        public Color ItemColor
        {
            get { return _itemColor; }
            set { _itemColor = value; }
        }
        /// <summary>
        /// 获取或设置控点激活颜色
        /// </summary>
        [Description("选中控点颜色"), Category("附加属性")]
        public Color ActiveItemColor
        {
            get { return _activeItemColor; }
            set { _activeItemColor = value; }
        }
        /// <summary>
        /// 获取或者设置网格亮色
        /// </summary>
        public Color BrightLineColor
        {
            get { return _brightLineColor; }
            set { _brightLineColor = value; }
        }
        /// <summary>
        /// 可控曲线的颜色
        /// </summary>
        [Description("可控曲线颜色"), Category("附加属性")]
        public Color MainCurveColor
        {
            get { return _mainCurveColor; }
            set { _mainCurveColor = value; }
        }
        /// <summary>
        /// 小格的偏移量集
        /// </summary>
        [Category("附加属性"), Description("小格的偏移量集")]
        public float[] pStepList
        {
            get { return _pStepList; }
        }
        /// <summary>
        /// 刻度最小增益
        /// </summary>
        [Description("刻度最小增益"), Category("附加属性")]
        public int MinTickGain
        {
            get { return _minTickGain; }
            set { _minTickGain = value; }
        }
        /// <summary>
        /// 刻度最大增益
        /// </summary>
        public int MaxTickGain
        {
            get { return _maxTickGain; }
            set { _maxTickGain = value; }
        }
        /// <summary>
        /// 最小增益值
        /// </summary>
        public int MinGain
        {
            get { return _minGain; }
            set { _minGain = value; }
        }
        /// <summary>
        /// 最大增益
        /// </summary>
        public int MaxGain
        {
            get { return _maxGain; }
            set { _maxGain = value; }
        }
        /// <summary>
        /// 增益步进值
        /// </summary>
        [Category("附加属性"), Description("增益步进值")]
        public int SteptGain
        {
            get { return _steptGain; }
            set { _steptGain = value; }
        }
        /// <summary>
        /// 纵向多少格画一度数字
        /// </summary>
        [Description("指示纵向多少格画一度数字"), Category("附加属性")]
        public int TickStept
        {
            get { return _tickStept; }
            set { _tickStept = value; }
        }
        /// <summary>
        /// 频率保留的小数位
        /// </summary>
        [Category("附加属性"), Description("频率保留的小数位")]
        public byte FcPlaces
        {
            get { return _fcPlaces; }
            set { _fcPlaces = value; }
        }
        /// <summary>
        /// 是否显示相位曲线
        /// </summary>
        [Category("附加属性"), Description("是否显示相位曲线")]
        public Boolean ShowPhase
        {
            get { return _showPhase; }
            set { _showPhase = value; }
        }
        /// <summary>
        /// 所有的Eq是否旁通
        /// </summary>
        [Category("附加属性"), Description("指示均衡器是否全部旁通")]
        public bool AllByPass
        {
            get { return _allByPass; }
            set { _allByPass = value; }
        }

        /// <summary>
        /// 所有Eq控点是否都显示
        /// </summary>
        [Category("附加属性"), Description("隐藏所有控点")]
        public bool AllVisible
        {
            get { return _allVisible; }
            set { _allVisible = value; }
        }

        /// <summary>
        /// 所有Eq控点的信息
        /// </summary>
        public Dictionary<int, Peq[]> PeqList
        {
            get { return _peqList; }
        }
        /// <summary>
        /// 所有Hlp控点的信息
        /// </summary>
        public Dictionary<int, Hlp[]> HLpList
        {
            get { return _hLpList; }
        }
        /// <summary>
        /// 曲线的条数
        /// </summary>
        [Description("Eq曲线条数，最多10条"),DefaultValue(1)]
        [Category("附加属性")]
        public int CurveCount
        {
            get { return _curveCount; }
            // Only triggers a repaint; PeqList, HLpList and ColorList need an entry for every
            // curve number below the new count before the next paint, so InitiPeq and InitiHlp
            // have to run again after raising it.
            set { _curveCount = value; Invalidate(); }
        }
        /// <summary>
        /// 段数
        /// </summary>
        [Category("附加属性"), DefaultValue(31), Description("Peq段数")]
        public int PeqCount
        {
            get { return _peqCount; }
            // InitiPeq overwrites this with its own argument; SetLableText uses it as the upper
            // bound of band ids that get an "eq" label.
            set { _peqCount = value; }
        }
        /// <summary>
        /// Hlp对数
        /// </summary>
        [DefaultValue(1)]
        [Category("附加属性"), Description("高低通对数，最多3对")]
        public int HLpCount
        {
            get { return _hLpCount; }
            set { _hLpCount = value; }
        }
        /// <summary>
        /// 显示段数
        /// </summary>
        [Category("附加属性"), Description("显示段数"),DefaultValue(31)]
        public int ShowNum
        {
            get { return _showNum; }
            set { _showNum = value; }
        }
        /// <summary>
        /// 是否不同颜色控点
        /// </summary>
        [Category("附加属性"), Description("控点是否显示不同的颜色")]
        public bool ItemDiffColor
        {
            get { return _itemDiffColor; }
            set { _itemDiffColor = value; }
        }
        /// <summary>
        /// 是否显示锁定菜单
        /// </summary>
        [Description("右键控点时是否显示锁定菜单"), Category("附加属性")]
        public bool ShowLockMenu
        {
            get { return _showLockMenu; }
            set { _showLockMenu = value; }
        }
        /// <summary>
        /// Get or set the control size as its default.
        /// </summary>        
        protected override Size DefaultSize
        {
            get
            {
                // Size of a newly created instance; the gain scale and grid steps are computed
                // from the size at the moment InlitDrawParameters runs, not from this value.
                return new Size(42, 16);
            }
        }



        /// <summary>
        /// 选择Eq类型
        /// </summary>
        public Select SelectType
        {
            get { return _selectType; }
            set { _selectType = value; }
        }
        /// <summary>
        /// EQ曲线的颜色
        /// </summary>
        public Dictionary<int, Color> ColorList
        {
            // DrawCurveList reads entry j for the pen and shading of curve j, and OnMouseMove
            // reads entry 0 for tooltips, so keys 0..CurveCount-1 must be present.
            get { return this._colorList; }
            set
            {
                _colorList = value;
            }
        }
        /// <summary>
        /// 获取第一条曲线的Peq节点
        /// </summary>
        public Peq[] MainPeqList
        {
            // After InitiPeq this is the very array stored as PeqList[0], so element writes
            // through either are seen by both; OnMouseDown saves and OnMouseUp restores entries in
            // it.
            get { return _mainPeqList; }
        }
        /// <summary>
        /// 获取第一条曲线的Hlp节点
        /// </summary>
        public Hlp[] MainHLpList
        {
            get { return _mainHLpList; }
        }
        #endregion
        #region Public Method
        /// <summary>
        /// Inlitial Drawing Parameters
        /// </summary>

        public void InlitDrawParameters()
        {
            _tableLeft = 0;
            // Gain units per pixel, chosen so the full gain span fits the height less a few
            // pixels: with TickGain.maxGain 15 and a height of 204, 15 / (102 - 2) = 0.15 per
            // pixel.
            _ratio = (float)(TickGain.maxGain / ((float)this.ClientRectangle.Height / 2 - 2));
            // A zero ratio (maxGain 0) would turn every later division by _ratio into infinity, so
            // 0.1 is used instead.
            if (_ratio == 0)
            {
                _ratio = 0.1f;
            }
            // Centres the table vertically: continuing the example, top = 102 - 15 / 0.15 = 2 and
            // bottom = 2 + 30 / 0.15 = 202, so TableHeight is 200.
            _tableTop = Height / 2 - TickGain.maxGain / _ratio;
            _tableBottom = (float)(_tableTop + (2f * TickGain.maxGain) / _ratio);
            float hz = TickHz.minHz;
            // One step per gap between tick frequencies, so the length is Hz.Length - 1; each
            // step's width is proportional to its gap in Hz, on a linear scale, over the whole
            // minHz..maxHz range.
            _pStepList = new float[TickHz.Hz.Length - 1];
            float xlange = TickHz.maxHz - TickHz.minHz;
            for (int i = 0; i < _pStepList.Length; i++)
            {
                // With minHz 100, maxHz 1100, Width 500 and ticks {100, 300, 1100}, the steps are
                // 200 / 1000 × 500 = 100 and 800 / 1000 × 500 = 400; hz carries the previous tick
                // so each step measures only its own gap.
                _pStepList[i] = (TickHz.Hz[i + 1] - hz) / xlange * Width;
                hz = TickHz.Hz[i + 1];
            }
            _isDrawText = false;

            // Fonts and colours are reset on every call, overriding anything set before
            // InlitDrawParameters; set them afterwards to keep them.
            _btnTextFont = new Font("Tahoma", 10.0F, FontStyle.Bold);
            _chnFont = new Font("宋体", 10.0F);
            _fontColor = Color.FromArgb(255, 153, 0);
            _mainCurveColor = Color.FromArgb(255, 153, 0);
            FcPlaces = 0;
            ChnFontColor = Color.FromArgb(255, 153, 0);
            // _pStepList has to exist before InitiPeq, which decides handle visibility from its
            // length; 31 bands are built here and the first eight handle colours are replaced just
            // below.
            this.InitiPeq(31, 31);

            this.InitiHlp();
            // Items 0..3 get red 255, 247, 239, 231 and items 4..7 get green 0, 7, 14, 21 on full
            // red; this needs at least eight handles, which InitiPeq(31, 31) provides.
            for (int i = 0; i < 4; i++)
            {
                this.EqItems[i].Color = Color.FromArgb(255 - 8 * i, 0, 0);
            }
            for (int i = 4; i < 8; i++)
            {
                this.EqItems[i].Color = Color.FromArgb(255, 7 * (i - 4), 0);
            }
        }
        /// <summary>
        /// Initial the pEq json list and Texts and UI's id.
        /// </summary>
        /// <param name="peqCount"></param>
        /// <param name="shownum"></param>
        public void InitiPeq(int peqCount, int shownum)
        {
            // Rebuilds all band data and handles from scratch: the Peq arrays of every curve and
            // every EQ handle are replaced.
            _peqList.Clear();
            int i;
            // Labels "Eq0".."Eq{n-1}" go under keys "0".."n-1" and the two keys after them name
            // the extra pair; after this loop i equals peqCount. Keys left from a larger earlier
            // count stay in the dictionary.
            for (i = 0; i < peqCount; i++)
            {
                _textList[i.ToString()] = "Eq" + i;
            }
            _textList[i.ToString()] = "HP";
            _textList[(i + 1).ToString()] = "LP";
            _peqCount = peqCount;
            _showNum = shownum;
            Peq[] item;
            // Each curve gets its own array of peqCount + 2 entries, all starting bypassed at 1000
            // with gain 1, Q 1 and type 0. CurveCount must be at least 1, because _peqList[0] is
            // read right after this loop.
            for (int j = 0; j < CurveCount; j++)
            {
                item = new Peq[peqCount + 2];//同时包含一对高低通参数
                for (i = 0; i < item.Length; i++)
                {
                    item[i].Bypass = 1;
                    item[i].Fc = 1000;
                    item[i].Gain = 1.0f;
                    item[i].Type = 0;
                    item[i].Q = 1;
                }
                _peqList[j] = item;
            }

            _mainPeqList = _peqList[0];
            EqItems.Clear();
            SuspendLayout();
            // Handle frequencies are spread evenly on a log scale between the first and last tick:
            // with ticks 20 and 20000 and shownum 31, FcStep = ln(1000) / 30 ≈ 0.2303, so handle
            // 10 gets about 200 and handle 30 about 20000, truncated by the uint cast. shownum
            // must be at least 2 or the step divides by zero.
            float FcEnd = (float)(Math.Log(TickHz.Hz[0]));
            float FcStep = (float)(Math.Log(TickHz.Hz[TickHz.Hz.Length - 1]) - FcEnd) / (shownum - 1);
            EqItem btn;
            for (i = 0; i < shownum; i++)
            {
                btn = new EqItem();
                btn.DisplayText = _textList[i.ToString()];
                // _id is the handle's position in this loop; SetLableText compares it with the
                // step count and peqCount.
                btn._id = i;
                btn.IsSelect = false;
                btn.Font = new Font("Arial", 14.5F, FontStyle.Regular, GraphicsUnit.Pixel, 134);
                btn.Area = 0.0f;
                btn.Gain = 0.0f;
                btn.Freq = (uint)Math.Exp(FcEnd + i * FcStep);
                btn.Type = 0;
                btn.IsSelect = false;
                btn.LeDu = "1000";
                btn.Visible = false;
                btn.IsActive = false;
                btn.Enable = true;
                btn.Size = this.EqItemSize;
                // Green rises by 8 per handle (0, 8, ..., 240 for 31 handles), and the modulo
                // keeps larger counts within 0..254.
                btn.Color = Color.FromArgb(255, (i * 8) % 255, 0);
                // MergeIndex is the 1-based number the tooltip shows as "Eq{MergeIndex}".
                btn.MergeIndex = i + 1;
                // Handles at or beyond the number of grid steps, or beyond peqCount, are still
                // created but stay invisible.
                if (i < _pStepList.Length && i < peqCount)
                {
                    btn.Visible = true;
                }
                EqItems.Add(btn);
            }
            ResumeLayout();
            Invalidate();
        }
        /// <summary>
        /// 初始化高低通参数
        /// </summary>
        public void InitiHlp()
        {
            // Rebuilds the high/low-pass arrays of every curve and all HlpItems handles.
            if (_hLpList != null)
            {
                _hLpList.Clear();
            }
            // "hp"/"lp" name the first pair and "hp0".."lp{HLpCount-1}" one per pair; DrawText
            // puts "hp", "lp", "hp0" and "lp0" in its lower-left group.
            _textList["hp"] = "HP";
            _textList["lp"] = "LP";
            int i;
            for (i = 0; i < HLpCount; i++)
            {
                _textList["hp" + i] = "HP";
                _textList["lp" + i] = "LP";
            }

            Hlp[] item;
            for (int j = 0; j < CurveCount; j++)
            {
                // Two entries per pair, high-pass first; CurveCount must be at least 1 for the
                // _hLpList[0] read below.
                item = new Hlp[2 * HLpCount];
                int width = 0;
                // width spaces the default cut-offs of the pairs: 1 when minHz is from 1 to 100,
                // otherwise (int)(minHz / 100 - 0.9), so minHz 500 gives (int)4.1 = 4.
                if ((TickHz.minHz >= 1) && (TickHz.minHz <= 100))
                {
                    width = 1;
                }
                else
                {
                    width = (int)(TickHz.minHz / 100 - 0.9);
                }
                for (i = 0; i < 2 * HLpCount; i += 2)
                {

                    // i is the even index, so with minHz 20, maxHz 20000 and width 1 pairs 0, 1, 2
                    // get high-pass cut-offs 19, 17, 15 and low-pass cut-offs 20001, 20003, 20005,
                    // each just outside the drawn range.
                    item[i].Fc = (UInt16)(TickHz.minHz - width * (i + 1));
                    item[i].Type = 0;
                    item[i].Enable = 0;
                    item[i].Slope = 0;
                    item[i].Enable = 1;
                    item[i + 1].Fc = (UInt16)(TickHz.maxHz + width * (i + 1));
                    item[i + 1].Type = 1;
                    item[i + 1].Enable = 0;
                    item[i + 1].Slope = 0;
                    item[i + 1].Enable = 1;
                }
                _hLpList[j] = item;
            }

            // As with MainPeqList, this is curve 0's array itself.
            _mainHLpList = _hLpList[0];
            //初始化
            this.HlpItems.Clear();
            SuspendLayout();
            // The first pair's handles are built apart from the loop: high-pass at minHz with
            // index 0 and low-pass at maxHz with index 1, both in the larger Arial font.
            // OnSizeChanged draws HlpItems[1], so these two have to exist.
            HlpItem btn = new HlpItem();
            btn.DisplayText = _textList["hp"];
            btn.Font = new Font("Arial", 14.5F, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            btn.IsSelect = false;
            btn.index = 0;
            btn.Size = this.HlpItemSize;
            btn.Type = 0;
            btn.LeDu = "1000";
            btn.slope = "0";
            btn.IsActive = false;
            btn.Enable = true;
            btn.Freq = TickHz.minHz;
            this.HlpItems.Add(btn);

            btn = new HlpItem();
            btn.DisplayText = _textList["lp"];
            btn.Font = new Font("Arial", 14.5F, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            btn.IsSelect = false;
            btn.index = 1;
            btn.Freq = TickHz.maxHz;
            btn.Size = this.HlpItemSize;
            btn.Type = 1;
            btn.LeDu = "1000";
            btn.slope = "0";
            btn.IsActive = false;
            btn.Enable = true;
            this.HlpItems.Add(btn);

            // Pair i (from 1) gets indexes 2i and 2i+1 and sits one Hz further out per pair, at
            // minHz - i and maxHz + i; with HLpCount 0 or 1 only the two handles above exist.
            for (i = 1; i < HLpCount; i++)
            {
                btn = new HlpItem();
                // Only the high-pass label carries the pair number ("HP1"); the low-pass label
                // stays "LP".
                btn.DisplayText = _textList["hp" + i] + i.ToString();
                btn.Font = new Font("宋体", 8.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
                btn.IsSelect = false;
                btn.index = 2 * i;
                btn.Size = this.HlpItemSize;
                btn.Type = 0;
                btn.LeDu = "1000";
                btn.slope = "0";
                btn.IsActive = false;
                btn.Enable = true;
                btn.Freq = TickHz.minHz - i;
                this.HlpItems.Add(btn);

                btn = new HlpItem();
                btn.DisplayText = _textList["lp" + i];
                btn.Font = new Font("宋体", 8.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
                btn.IsSelect = false;
                btn.index = (2 * i) + 1;
                btn.Size = this.HlpItemSize;
                btn.Type = 1;
                btn.LeDu = "1000";
                btn.slope = "0";
                btn.IsActive = false;
                btn.Enable = true;
                btn.Freq = TickHz.maxHz + i;
                this.HlpItems.Add(btn);
            }
            ResumeLayout();
            Invalidate();

        }
        /// <summary>
        /// Draws an item of the button collection.
        /// </summary>
        /// <param name="g">Graphics object for painting.</param>
        /// <param name="format">StringFormat object for getting text measures.</param>
        /// <param name="item">IItem object with the parameters of the drawing to be painted.</param>
        private void DrawOneItem(Graphics g, StringFormat format, IItem item)
        {
            // Nothing is drawn for a hidden or empty-sized item or for one whose location is past
            // the right or bottom edge; locations left of or above the control are still drawn.
            if ((item.State == ItemState.Hidden) || (item.Size.Width <= 0 || item.Size.Height <= 0) || (item.Location.X > Width || item.Location.Y > Height))
            {
                return;  //不画不可用的控点  
            }
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.CompositingQuality = CompositingQuality.HighQuality;
            // Shapes below are drawn relative to the item's top-left corner; the translation is
            // undone at the end, and an early return between the two would leave later drawing
            // shifted.
            g.TranslateTransform(item.Location.X, item.Location.Y);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            Color brushDark;
            // item is cast to EqItem here and below, so only EqItem handles may be passed;
            // high/low-pass handles go through DrawRegularPoly.
            if (((EqItem)item).Color != null)
            {
                brushDark = ((EqItem)item).Color;
            }
            else
            {
                brushDark = Color.Red;
            }

            Rectangle rect = new Rectangle(Point.Empty, item.Size);
            // Selected: a 2.5 px ring inset 4 px, a thin outer ring and a dark red fill inset 8
            // px; for a 28 × 28 item that is a 20 × 20 ring and a 12 × 12 fill.
            if (item.State == ItemState.Selected)
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                using (Pen dPen = new Pen(brushDark, 2.5f))
                {
                    g.DrawEllipse(dPen, new Rectangle(4, 4, rect.Width - 8, rect.Height - 8));
                }
                using (Pen dPen = new Pen(brushDark, 0.25f))
                {
                    g.DrawEllipse(dPen, rect);
                }
                using (Brush fill = new SolidBrush(Color.FromArgb(150, 42, 42)))
                {
                    g.FillEllipse(fill, new Rectangle(8, 8, rect.Width - 16, rect.Height - 16));
                }
            }
            else
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                // The paint buffer is cleared to black, so a black handle is drawn in white to
                // stay visible.
                if (item.Color == Color.Black)
                {
                    brushDark = Color.White;
                }
                using (Pen dPen = new Pen(brushDark, 2))
                {
                    g.DrawEllipse(dPen, new Rectangle(4, 4, rect.Width - 8, rect.Height - 8));
                }
                using (Pen dPen = new Pen(russiaShaderColor.zzishiB, 0.25f))
                {
                    g.DrawEllipse(dPen, rect);
                }
                using (Brush fill = new SolidBrush(brushDark))
                {
                    g.FillEllipse(fill, new Rectangle(8, 8, rect.Width - 16, rect.Height - 16));
                }
            }
            if (item.State == ItemState.Selected)
            {
                using (SolidBrush _textBrush = new SolidBrush(_fontColor))
                {
                    // Both states draw the label the same way: x = 1 + (w - (w - 2)) / 2 = 2 for
                    // any width, y = 14, and the centred StringFormat from OnPaint centres the
                    // text on that point.
                    g.DrawString((item as EqItem).DisplayText, this.Font, _textBrush, 1 + (rect.Width - (rect.Width - 2)) / 2, 14, format);
                }
            }
            else
            {
                using (SolidBrush _textBrush = new SolidBrush(_fontColor))
                {
                    g.DrawString((item as EqItem).DisplayText, this.Font, _textBrush, 1 + (rect.Width - (rect.Width - 2)) / 2, 14, format);
                }
            }
            g.TranslateTransform(-item.Location.X, -item.Location.Y);
        }
        private void DrawItems(Graphics g, StringFormat format)
        {
            // PlaceItem runs on each handle just before it is drawn, so DrawOneItem uses the
            // Location PlaceItem leaves on it; high/low-pass handles are not drawn here.
            for (int i = 0; i < _eqItems.Count; i++)
            {
                PlaceItem(_eqItems[i]);
                DrawOneItem(g, format, _eqItems[i]);
            }
        }
        private void DrawText(Graphics g)
        {
            //标记显示详细文字
            #region Text

            if (this.IsDrawText)
            {

                // k counts texts modulo 3, giving each text one of three slots in dictionary
                // order.
                int k = 0;
                foreach (KeyValuePair<string, string> key in _textList)
                {
                    SizeF sizex, sizey;
                    k = k % 3;
                    using (SolidBrush _textBrush = new SolidBrush(_chnColor))
                    using (Font texttemp = new System.Drawing.Font(new FontFamily("宋体"), _chnFont.Size - 2f, FontStyle.Regular))
                    {
                        // Fixed-name texts go to the lower-left column at x = buttonleft, in three
                        // rows ending 5 px above the bottom: slot k is at Height - 5 - (3 - k) × h
                        // for text height h.
                        if (key.Key == "lp" || key.Key == "hp" || key.Key == "lp0" || key.Key == "hp0" || key.Key == "ShowPhase" || key.Key == "Full EQ" || key.Key == "Normal EQ" || key.Key == "Simple EQ" || key.Key == "Lock")
                        {
                            sizex = g.MeasureString(key.Value, texttemp);
                            g.DrawString(key.Value, texttemp, _textBrush, buttonleft, this.Height - 5 - 3 * sizex.Height + k * sizex.Height);
                        }
                        else if (key.Key != "date")
                        {
                            // A frequency text ("1000Hz") is shown with DecCount decimals; other
                            // texts (band names, labels) are shown as they are.
                            string value = key.Value.Replace("hz", "Hz");
                            double fc;
                            if (value.Contains("Hz") && double.TryParse(value.Replace("Hz", ""), out fc))
                                value = fc.ToString("f" + DecCount.ToString()) + "Hz";
                            sizey = g.MeasureString(value, texttemp);
                            // Every key reaching here is parsed as a number after removing "eq",
                            // so it must be a plain number or "eqN"; the text goes on the top
                            // edge, N - 1 fifteenths of the table width right of _tableLeft + 2:
                            // "eq5" lands 4/15 along, key "0" one fifteenth left of that start.
                            g.DrawString(value, texttemp, _textBrush, 2 + _tableLeft + (_tableRight - _tableLeft) / 15 * (Convert.ToInt32(key.Key.Replace("eq", "")) - 1), 0);
                        }
                    }
                    // Second pass for the same key: every key outside this fixed-name list, "date"
                    // included, is also drawn in the lower-right row, so it too must parse as a
                    // number.
                    if (key.Key != "HP" && key.Key != "LP" && key.Key != "hp" && key.Key != "lp" && key.Key != "hp0" && key.Key != "lp0" && key.Key != "ShowPhase" && key.Key != "Full EQ" && key.Key != "Normal EQ" && key.Key != "Simple EQ" && key.Key != "Lock")
                    {

                        // The red channel is the key's number plus 129 up to 8 and plus 135 above,
                        // so "eq5" gives 134 and "eq20" gives 155; Color.FromArgb rejects values
                        // over 255, so numbers must stay at or below 120.
                        double x = Convert.ToDouble(key.Key.Replace("eq", ""));
                        if (Convert.ToDouble(key.Key.Replace("eq", "")) <= 8)

                            x += 129;
                        else
                        {
                            x += 135;
                        }
                        using (SolidBrush _textBrush = new SolidBrush(Color.FromArgb((int)x, 0, 0)))
                        using (Font texttemp = new System.Drawing.Font(new FontFamily("Tahoma"), 8.5F, FontStyle.Bold, GraphicsUnit.Pixel, 134))
                        {
                            sizey = g.MeasureString(key.Value, texttemp);
                            // x = Width - 5 - 3w + 1.2kw spreads the three slots near the right
                            // edge, 30 px above the bottom.
                            g.DrawString(key.Value, texttemp, _textBrush, this.Width - 5 - 3 * sizey.Width + k * sizey.Width * 1.2f, this.Height - 30);
                        }
                    }

                    k++;
                }

            }
            #endregion
        }

        #endregion
        #region private field

        private float _tableLeft; //表格左边坐标
        private float _tableRight;  //小格右边坐标

        private float _tableTop;  //表格上边的坐标
        private float _tableBottom; //表格下边的坐标

        private int _decCount;  //保留的小数个数

        private int _tickStept;   //指示多少个格子显示一度数字

        private float _maxHz;
        private float _minHz;
        private Color _darkLineColor;
        private Color _tickColor; //刻度线的颜色
        private Color _brightLineColor; //网格线的亮色
        private Color _chnColor;    //字体的颜色
        /// <summary>
        /// Pixel width of each grid step, from InlitDrawParameters; its length is also the number
        /// of samples every curve is computed at.
        /// </summary>
        private float[] _pStepList;     //小格的偏移量
        private int _minTickGain;    //刻度的最小值
        private int _maxTickGain;    //刻度的最大值
        private int _minGain;    //增益的最小值
        private int _maxGain;      //增益的最大值
        private int _steptGain;       //增益的步进值
        private byte _fcPlaces;      //频率位数
        private int _pixl;   //把增益画到多少个点上

        /// <summary>
        /// Gain and phase samples of the curve being drawn, reallocated for each curve in
        /// DrawCurveList.
        /// </summary>
        private float[] _yOutList;
        private float[] _yPhaseOutList;
        /// <summary>
        /// Gain per pixel from InlitDrawParameters; OnPaint, OnSizeChanged and DrawCurveList divide
        /// by it.
        /// </summary>
        private float _ratio;
        private float _phaseRatio;

        /// <summary>
        /// Pixel points of the last curve drawn: one more than the step count, with point 0
        /// repeating sample 0 at x 0.
        /// </summary>
        private Point[] _eqPointList = null;//多链表
        private Point[] _phasePointList = null;//多链表
        private bool _showPhase;

        private int _peqCount;//段数
        private int _showNum;//显示段数


        //Text Parameter
        private bool _isDrawText; //是否绘制文字
        
        private Font _btnTextFont;   //普通字体文字
        private Font _chnFont;    //强调显示的文字
        private Color _fontColor;//字体颜色
        private Color _mainCurveColor;//铉动条颜色

        private Peq[] _mainPeqList;
        private Hlp[] _mainHLpList;
        /// <summary>
        /// One array per curve number, written by InitiPeq and InitiHlp and read by DrawCurveList
        /// for curves 0..CurveCount-1.
        /// </summary>
        private Dictionary<int, Peq[]> _peqList = new Dictionary<int, Peq[]>();
        private Dictionary<int, Hlp[]> _hLpList = new Dictionary<int, Hlp[]>();

        private Dictionary<int, Color> _colorList;


        /// <summary>
        /// Starts at 0; the DefaultValue(1) attribute only informs the designer, so CurveCount has
        /// to be set before InitiPeq and InitiHlp.
        /// </summary>
        private int _curveCount;//有几条曲线
        /// <summary>
        /// p1.X decides where DrawCurveList draws its pair of white vertical lines.
        /// </summary>
        PointF p;
        PointF p1;
        #endregion
        #region private Method

        /// <summary>
        /// Load the dll tofind the key function.
        /// </summary>
        /// <param name="peq"></param>
        /// <param name="peq_size"></param>
        /// <param name="hlp"></param>
        /// <param name="hlp_size"></param>
        /// <param name="y_Out"></param>
        /// <param name="pixel"></param>
        private static void FilterCurve(Peq[] peq, int peq_size, Hlp[] hlp, int hlp_size, ref float y_Out, int pixel) => FilterDll.FilterCurve(peq, peq_size, hlp, hlp_size, ref y_Out, pixel);



        /// <summary>
        /// These wrappers pass straight through to FilterDll. Callers hand in the first element of
        /// a float array by ref and that array's length as pixel, as in FilterY(..., ref
        /// _yOutList[0], _pStepList.Length, ...).
        /// </summary>
        private static void FilterPhaseCurve(Peq[] peq, int peq_size, Hlp[] hlp, int hlp_size, ref float y_Out, int pixel) => FilterDll.FilterPhaseCurve(peq, peq_size, hlp, hlp_size, ref y_Out, pixel);

        /// <summary>
        /// The Y variants also take the frequency range, which DrawCurveList passes as TickHz.minHz
        /// and TickHz.maxHz.
        /// </summary>
        private static void FilterY(Peq[] peq, int peq_size, Hlp[] hlp, int hlp_size, ref float y_Out, int pixel, float minHz, float maxHz) => FilterDll.FilterY(peq, peq_size, hlp, hlp_size, ref y_Out, pixel, minHz, maxHz);
        private static void FilterPhaseY(Peq[] peq, int peq_size, Hlp[] hlp, int hlp_size, ref float y_Out, int pixel, float minHz, float maxHz) => FilterDll.FilterPhaseY(peq, peq_size, hlp, hlp_size, ref y_Out, pixel, minHz, maxHz);
        /// <summary>
        /// Cleared at the end of each OnPaint.
        /// </summary>
        private bool _isBtnDown;//是否有触发控点
        private int _hLpCount;//hlp段数
        private bool _allByPass;//全部byPass
        /// <summary>
        /// 决定是否控点全隐藏
        /// </summary>
        private bool _allVisible;


        private bool _showLockMenu;//是否显示菜单

        #endregion
        private MyContextMenuStrip CtextMenu;

        /// <summary>
        /// RCO_Y takes the hovered EQ handle's TickStep in OnMouseMove.
        /// </summary>
        private int RCO_Y;
        private int std_y;
        private int RCO_X;
        /// <summary>
        /// x of the lower-left text column in DrawText.
        /// </summary>
        private int buttonleft;

        /// <summary>
        /// Rebuilt for each curve in DrawCurveList; Start_EndPoints holds the three corners of the
        /// shaded triangle under that curve.
        /// </summary>
        private float[] FillY_out;
        private Point[] FillPoints;
        private Point[] Start_EndPoints;
        private Color _itemColor;
        private Color _activeItemColor;
        private bool _itemDiffColor;
        #region event
        /// <summary>
        /// mouse move event for Peqitem
        /// </summary>
        [Category("附加属性")]
        [Description("鼠标拖动EQ控点时触发")]
        public event EventHandler PeqMoved;

        private void MoveEqItem(EqItem item, MouseEventArgs e)
        {
            // While the collection is locked the handle stays put, yet PeqMoved is raised below
            // either way, so listeners should read the values rather than assume a change.
            if (!_eqItems.LockControlPoint)
            {
                _eqItems.MoveItem(item, new Point(e.X, e.Y), true);
                // StoreMovedItem runs only when the move took place, before the repaint request.
                StoreMovedItem(item);
                Invalidate();
            }

            if (PeqMoved != null)
            {
                PeqMoved(this, EventArgs.Empty);

            }

        }
        /// <summary>
        /// mouse move event for hlpitem
        /// </summary>
        [Category("附加属性")]
        [Description("鼠标拖动高低通控点时触发")]
        public event EventHandler HlpMoved;
        private void MoveHlpItem(HlpItem item, MouseEventArgs e)
        {
            // Same pattern for high/low-pass handles, without a StoreMovedItem step; HlpMoved
            // fires even while locked.
            if (!_hlpItems.LockControlPoint)
            {
                _hlpItems.MoveItem(item, new Point(e.X, e.Y), false);
                Invalidate();
            }
            if (HlpMoved != null)
            {
                HlpMoved(this, EventArgs.Empty);

            }

        }

        #endregion
        #region private

        /// <summary>
        /// Initial Context Menu
        /// </summary>
        private void InlitMenu()
        {
            // Builds a new menu in CtextMenu; every entry goes to item_Click, which tells them
            // apart by Text, so these strings and the case labels there must match.
            CtextMenu = new MyContextMenuStrip();
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Text = "Normal Mode";
            // TextConvert's texts are set again each time the menu is built.
            TextConvert.NormalText = "Normal Mode";
            TextConvert.FullText = "Full Mode";
            TextConvert.SimpleText = "Simple Mode";
            TextConvert.LockText = "Lock";
            TextConvert.UnlockText = "Unlock";
            TextConvert.RmText = "Remote Controll";
            TextConvert.LockerText = "Locker";
            TextConvert.PeqText = "Peq";
            TextConvert.PhaseText = "Phase";
            TextConvert.HpText = "Hp";
            TextConvert.LpText = "Lp";


            // Normal Mode starts checked; item_Click does not change the checks of the mode
            // entries.
            item.Checked = true;
            item.Click += item_Click;
            CtextMenu.Items.Add(item);
            item = new ToolStripMenuItem();
            item.Text = "Full Mode";
            item.Click += item_Click;



            CtextMenu.Items.Add(item);
            item = new ToolStripMenuItem();
            item.Text = "Simple Mode";
            item.Click += item_Click;

            CtextMenu.Items.Add(item);

            item = new ToolStripMenuItem();
            item.Text = "Show Phase";
            // Show Phase starts from the current ShowPhase and is toggled in item_Click.
            item.Checked = ShowPhase;
            item.Click += item_Click;
            CtextMenu.Items.Add(item);
            item = new ToolStripMenuItem();
            item.Text = "Lock";
            item.Click += item_Click;
            CtextMenu.Items.Add(item);
        }

        #region Context Menu click event
        /// <summary>
        /// Context menu click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_Click(object sender, EventArgs e)
        {
            // Dispatch is by the clicked item's Text, and sender has to be a ToolStripMenuItem.
            switch ((sender as ToolStripMenuItem).Text)
            {
                case "Normal Mode":
                    {
                        EqItems.Clear();
                        // Normal and Full both rebuild 31 bands; InitiPeq clears EqItems itself
                        // and resets every curve's Peq array to bypassed defaults.
                        InitiPeq(31, 31);
                        break;
                    }
                case "Full Mode":
                    {
                        EqItems.Clear();
                        InitiPeq(31, 31);
                        break;
                    }
                case "Simple Mode":
                    {
                        EqItems.Clear();
                        // Simple Mode keeps 7 handles; the SetEq methods then map band numbers
                        // onto them by eqIndex / 3.
                        InitiPeq(7, 7);
                        break;
                    }
                case "Show Phase":
                    {
                        (sender as ToolStripMenuItem).Checked = !(sender as ToolStripMenuItem).Checked;
                        // ShowPhase takes the new check state without an Invalidate, so the phase
                        // curve appears or disappears on the next paint.
                        ShowPhase = (sender as ToolStripMenuItem).Checked;
                        break;
                    }
                case "Lock":
                    {

                        break;
                    }
                default:
                    break;

            }
        }

        /// <summary>
        /// 选择
        /// </summary>
        public enum Select
        {
            /// <summary>
            /// peq
            /// </summary>
            Peq,   //peq
            /// <summary>
            /// hp
            /// </summary>
            Hp,    //high 
            /// <summary>
            /// lp
            /// </summary>
            Lp     //low
        }
        /// <summary>
        /// 选择EQ类型
        /// </summary>
        public enum OprateType
        {
            /// <summary>
            /// Peq
            /// </summary>
            Peq,
            /// <summary>
            /// Geq
            /// </summary>
            Geq

        }
        /// <summary>
        /// 样式
        /// </summary>
        public enum EqStyle
        {
            /// <summary>
            /// fine
            /// </summary>
            Fine,
            /// <summary>
            /// rough
            /// </summary>
            Rough
        }


        #endregion
        #endregion
        #region paint
        /// <summary>
        /// Draws a high/low-pass handle as circles with the same translate, draw, translate-back
        /// pattern as DrawOneItem; its colours come from russiaShaderColor.zzishiP and red.
        /// </summary>
        private void DrawRegularPoly(Graphics g, HlpItem item, Color backcolor, Color bordercolor)
        {
            if (item.State == ItemState.Hidden)
            {
                return;  //不画不可用的状态  
            }

            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.TranslateTransform(item.Location.X, item.Location.Y);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;//水平居中
            format.LineAlignment = StringAlignment.Center;//垂直居中
            Size s = item.Size;
            Rectangle rect = new Rectangle(0, 0, s.Width, s.Height);
            // Selected: ring 2.5 px inset 2, thin outer ring and red fill inset 5; unselected: a
            // thin ring and a fill inset 1 px, both in zzishiP.
            if (item.State == ItemState.Selected)
            {
                // Draw a border at the color used for the 3D shadow.
                g.SmoothingMode = SmoothingMode.HighQuality;
                using (Pen dPen = new Pen(russiaShaderColor.zzishiP, 2.5f))
                {
                    g.DrawEllipse(dPen, new Rectangle(2, 2, rect.Width - 4, rect.Height - 4));
                }
                using (Pen dPen = new Pen(russiaShaderColor.zzishiP, 0.25f))
                {
                    g.DrawEllipse(dPen, rect);
                }
                using (Brush fill = new SolidBrush(Color.Red))
                {
                    g.FillEllipse(fill, new Rectangle(5, 5, rect.Width - 10, rect.Height - 10));
                }
            }
            else
            {
                // Draw the fill and borders normaly.
                g.SmoothingMode = SmoothingMode.HighQuality;
                using (Pen dPen = new Pen(russiaShaderColor.zzishiP, 0.25f))
                {
                    g.DrawEllipse(dPen, rect);
                }
                using (Brush fill = new SolidBrush(russiaShaderColor.zzishiP))
                {
                    g.FillEllipse(fill, new Rectangle(1, 1, rect.Width - 2, rect.Height - 2));
                }
            }
            // The label follows IsSelect, not State: red 14.5 px Arial when IsSelect, else bold 10
            // pt text in _fontColor, centred on (2, 14) as in DrawOneItem.
            if (item.IsSelect)
            {
                using (SolidBrush _textBrush = new SolidBrush(Color.Red))
                {
                    g.DrawString(item.DisplayText, new System.Drawing.Font(new FontFamily("Arial"), 14.5f, FontStyle.Regular, GraphicsUnit.Pixel, 134), _textBrush, 1 + (rect.Width - (rect.Width - 2)) / 2, 14, format);
                }

            }
            else
            {
                using (SolidBrush _textBrush = new SolidBrush(_fontColor))
                {
                    g.DrawString((item as HlpItem).DisplayText, new System.Drawing.Font(new FontFamily("微软雅黑"), 10, FontStyle.Bold, GraphicsUnit.Point, 134), _textBrush, 1 + (rect.Width - (rect.Width - 2)) / 2, 14, format);
                }

            }
            g.TranslateTransform(-item.Location.X, -item.Location.Y);
        }

        //绘制EQ上的点

        private void DrawCurveList(Graphics g)
        {
            // Each curve is drawn from scratch: gain samples, gain polyline with steps where it
            // crosses 0, optional phase curve, two white markers and the shaded triangle; PeqList,
            // HLpList and ColorList need an entry for each j.
            for (int j = 0; j < CurveCount; j++)
            {
                _yOutList = new float[_pStepList.Length];
                // One sample per grid step over minHz..maxHz; the same count decides how many
                // points the curve has.
                FilterY(PeqList[j], PeqList[j].Length, HLpList[j], HLpList[j].Length, ref _yOutList[0], _pStepList.Length, this.TickHz.minHz, this.TickHz.maxHz);

                PointF firstPoint = new PointF(), thirdPoint = new PointF();
                PointF firstPointM = new PointF(), thirdPointM = new PointF();
                using (Pen curve_pen = new Pen(ColorList[j], 1.0f) { DashStyle = DashStyle.Solid })
                {
                    _eqPointList = new Point[1 + _pStepList.Length];
                    // The curve is drawn on the axis of the grid and the points (StoreMovedItem):
                    // sample i of n (minHz..maxHz, log) at i / n of the width, a gain of y dB
                    // y / _ratio pixels up; the first point repeats sample 0 at the left edge.
                    _eqPointList[0].X = 0;
                    _eqPointList[0].Y = (int)(_yOutList[0] / _ratio);


                    for (int i = 0; i < _yOutList.Length; i++)
                    {
                        // Integer math: with Width 600 and 30 samples, sample i sits at 20i px, so
                        // points 0 and 1 both have x 0.
                        _eqPointList[i + 1].X = i * Width / _yOutList.Length;
                        // Pixels above the 0 dB line, truncated: 6 dB at _ratio 0.15 is 40 px.
                        _eqPointList[i + 1].Y = (int)(_yOutList[i] / _ratio);

                        int thirdindex = i + 1;
                        //三点确定曲线二次曲线


                        if (!(_eqPointList[i].Y > 0 && _eqPointList[i + 1].Y > 0 || _eqPointList[i].Y < 0 && _eqPointList[i + 1].Y < 0))
                        {
                            // The crossing is drawn between point i and point i + 1 (index 2i
                            // ran past the end of the array in the second half).
                            int index1 = i, index2 = i + 1, index3 = thirdindex;
                            // Runs when points i and i+1 lie on different sides of 0 or either is
                            // 0: a vertical stroke at point i's x from its y to point i+1's y,
                            // then across to point i+1 (index3 equals index2, so the last two
                            // points coincide). Otherwise the four points keep the values of the
                            // last such pair, or zeros before the first.
                            firstPoint.X = _eqPointList[index1].X;
                            firstPoint.Y = _eqPointList[index1].Y - (float)TableHeight / 2;
                            firstPointM.X = firstPoint.X;
                            firstPointM.Y = ((PointF)_eqPointList[index2]).Y - (float)TableHeight / 2;

                            thirdPoint.X = _eqPointList[index3].X;
                            thirdPoint.Y = _eqPointList[index3].Y - (float)TableHeight / 2;

                            thirdPointM.X = thirdPoint.X;
                            thirdPointM.Y = ((PointF)_eqPointList[index2]).Y - (float)TableHeight / 2;
                        }

                        if (i != _yOutList.Length - 1)
                        {
                            // Matrix (1, 0, 0, -1, 0, 0) flips y, so a point at Y - TableHeight/2
                            // lands at screen y = TableHeight/2 - Y: with TableHeight 200, 0 dB is
                            // at 100 and the 40 px example at 60.
                            using (Matrix m_w = new Matrix(1, 0, 0, -1, 0, 0))
                            {
                                g.Transform = m_w;
                                g.SmoothingMode = SmoothingMode.AntiAlias;
                                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                                g.CompositingQuality = CompositingQuality.HighQuality;
                                PointF[] curvepoints = { firstPoint, firstPointM, thirdPointM, thirdPoint };
                                // Tension 0 makes DrawCurve join the four points with straight
                                // segments.
                                g.DrawCurve(curve_pen, curvepoints, 0);
                                // The transform is restored after every flip so later drawing such
                                // as handles and text uses normal coordinates; OriTransform is
                                // captured in OnPaint.
                                g.Transform = this.OriTransform;
                            }
                        }
                    }
                    // Joins every consecutive pair of points with a straight line, which forms the
                    // gain curve itself.
                    for (int i = 0; i < _eqPointList.Length - 1; i++)
                    {
                        using (Matrix m_w = new Matrix(1, 0, 0, -1, 0, 0))
                        {
                            g.Transform = m_w;
                            g.SmoothingMode = SmoothingMode.AntiAlias;
                            g.InterpolationMode = InterpolationMode.NearestNeighbor;
                            g.CompositingQuality = CompositingQuality.HighQuality;
                            g.DrawLine(curve_pen, _eqPointList[i].X, _eqPointList[i].Y - TableHeight / 2, _eqPointList[i + 1].X, _eqPointList[i + 1].Y - TableHeight / 2);
                            g.Transform = this.OriTransform;
                        }
                    }
                }
                if (ShowPhase)
                {
                    // Phase points reuse the x positions of the gain points, so this block depends
                    // on the gain points computed just above for the same curve.
                    using (Pen phcurve_pen = new Pen(register.GetColorByName("tg"), 1.0f) { DashStyle = DashStyle.Solid })
                    {
                        _phasePointList = new Point[1 + _pStepList.Length];
                        _yPhaseOutList = new float[_pStepList.Length];
                        FilterPhaseY(PeqList[j], PeqList[j].Length, HLpList[j], HLpList[j].Length, ref _yPhaseOutList[0], _pStepList.Length, this.TickHz.minHz, this.TickHz.maxHz);
                        _phasePointList[0].X = 0;
                        // Point 0 is scaled as phase / maxGain / 2 × (TableHeight - 2) while the
                        // rest use phase / maxGain × (TableHeight - 2) × 0.9375: with maxGain 15,
                        // TableHeight 200 and a value of 7.5, point 0 is at 49 px and the others
                        // at 92 px.
                        _phasePointList[0].Y = (int)((_yPhaseOutList[0] / TickGain.maxGain / 2 * (TableHeight - 2)));

                        for (int i = 0; i < _yPhaseOutList.Length; i++)
                        {
                            _phasePointList[i + 1].X = _eqPointList[i + 1].X;
                            _phasePointList[i + 1].Y = (int)((_yPhaseOutList[i] / this.TickGain.maxGain * (TableHeight - 2) * 0.9375));

                            int thirdindex = i + 1;
                            //三点确定PhasePoints二次曲线

                            if (!(_phasePointList[i].Y > 0 && _phasePointList[i + 1].Y > 0 || _phasePointList[i].Y < 0 && _phasePointList[i + 1].Y < 0))
                            {
                                int index1 = i, index2 = i + 1, index3 = thirdindex;
                                firstPoint.X = _phasePointList[index1].X;
                                firstPoint.Y = _phasePointList[index1].Y - (float)TableHeight / 2;
                                firstPointM.X = firstPoint.X;
                                // The -0.7 offsets here and the -1 offsets in the line loop place
                                // the phase curve about a pixel lower on screen than its formula
                                // alone.
                                firstPointM.Y = ((PointF)_phasePointList[index2]).Y - (float)(TableHeight / 2) - 0.7f;

                                thirdPoint.X = _phasePointList[index3].X;
                                thirdPoint.Y = _phasePointList[index3].Y - (float)TableHeight / 2 - 0.7f;

                                thirdPointM.X = thirdPoint.X;
                                thirdPointM.Y = ((PointF)_phasePointList[index2]).Y - (float)TableHeight / 2 - 0.7f;
                            }

                            if (i != _yPhaseOutList.Length - 1)
                            {
                                using (Matrix m_w = new Matrix(1, 0, 0, -1, 0, 0))
                                {
                                    g.Transform = m_w;
                                    g.SmoothingMode = SmoothingMode.AntiAlias;
                                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                                    g.CompositingQuality = CompositingQuality.HighQuality;

                                    PointF[] curvepoints = { firstPoint, firstPointM, thirdPointM, thirdPoint };
                                    g.DrawCurve(phcurve_pen, curvepoints, 0);
                                    g.Transform = this.OriTransform;
                                }
                            }
                        }
                        for (int i = 0; i < _phasePointList.Length - 1; i++)
                        {
                            using (Matrix m_w = new Matrix(1, 0, 0, -1, 0, 0))
                            {
                                g.Transform = m_w;
                                g.SmoothingMode = SmoothingMode.AntiAlias;
                                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                                g.CompositingQuality = CompositingQuality.HighQuality;

                                g.DrawLine(phcurve_pen, _phasePointList[i].X, _phasePointList[i].Y - TableHeight / 2 - 1f, _phasePointList[i + 1].X, _phasePointList[i + 1].Y - TableHeight / 2 - 1f);
                                g.Transform = this.OriTransform;
                            }
                        }
                    }
                }
                using (Pen penn = new Pen(Color.White, 2) { DashStyle = DashStyle.Solid })
                {
                    using (Matrix m_w = new Matrix(1, 0, 0, -1, 0, 0))
                    {
                        g.Transform = m_w;
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.InterpolationMode = InterpolationMode.NearestNeighbor;
                        g.CompositingQuality = CompositingQuality.HighQuality;

                        // Two white 2 px lines, 10 px (5 × pen width) either side of p1.X, running
                        // from -0.95 × Height to 0.95 × Height in flipped coordinates, which
                        // covers the visible height.
                        g.DrawLine(penn, -5 * penn.Width + (int)(p1.X), 0 - 0.95f * Height, -5 * penn.Width + (int)(p1.X), (int)(Height * 0.95f));
                        g.DrawLine(penn, 5 * penn.Width + (int)(p1.X), 0 - 0.95f * Height, 5 * penn.Width + (int)(p1.X), (int)(Height * 0.95f));

                        g.Transform = this.OriTransform;
                    }
                }


                FillY_out = new float[_pStepList.Length];

                // FilterCurve fills a separate buffer with one value per step for the shading.
                FilterCurve(PeqList[j], PeqList[j].Length, HLpList[j], HLpList[j].Length, ref FillY_out[0], _pStepList.Length);
                FillPoints = new Point[FillY_out.Length * 2 + 2];//多头n+1线性方程
                FillPoints[0].X = (int)(OffsetX);
                FillPoints[0].Y = 0;
                // The triangle's corners are (OffsetX, 0), the right end with the last value's
                // height, and the right end back at 0.
                Start_EndPoints = new Point[3];
                Start_EndPoints[0] = FillPoints[0];
                // step is the first step's width truncated, and the right end is OffsetX + step ×
                // count: with 30 steps of 20 px it is OffsetX + 600.
                int step = (int)_pStepList[0];
                for (int i = 1; i < FillY_out.Length; i++)
                {
                    FillPoints[2 * i - 1].X = (int)(FillPoints[2 * i - 2].X + _pStepList[i - 1] - step) - 2;
                    FillPoints[2 * i - 1].Y = (int)(FillY_out[i - 1] / this.TickGain.maxGain * (TableHeight - 2) * 0.9375f / 2);
                    FillPoints[2 * i].X = (int)(FillPoints[2 * i - 1].X + step + 2);
                    FillPoints[2 * i].Y = (int)(FillY_out[i - 1] / this.TickGain.maxGain * (TableHeight - 2) * 0.9375f / 2);
                }
                FillPoints[2 * FillY_out.Length - 1].X = (int)(OffsetX + step * FillY_out.Length);
                Start_EndPoints[1].X = FillPoints[2 * FillY_out.Length - 1].X;
                // Value to pixels for the triangle: v / maxGain × (TableHeight - 2) × 0.9375 / 2,
                // so 6 with maxGain 15 and TableHeight 200 gives 37.
                Start_EndPoints[1].Y = (int)(FillY_out[FillY_out.Length - 1] / this.TickGain.maxGain * (TableHeight - 2) * 0.9375f / 2);

                FillPoints[2 * FillY_out.Length - 1].Y = (int)(FillY_out[FillY_out.Length - 1] / this.TickGain.maxGain * ((this.ClientRectangle.Height / 2) - 1));
                FillPoints[2 * FillY_out.Length].Y = 0;
                FillPoints[2 * FillY_out.Length].X = (int)(OffsetX + step * FillY_out.Length);
                Start_EndPoints[2] = FillPoints[2 * FillY_out.Length];

                //使画笔透明，画矩形填充
                using (SolidBrush fillBrush = new SolidBrush(Color.FromArgb(100, _colorList[j])))
                using (Pen fill_pen = new Pen(Brushes.Transparent, 0.00f) { DashStyle = DashStyle.Solid }) //plot curve rectangle for every peq section
                {
                    // The shading uses alpha 100 of the curve's colour, and its outline pen is
                    // transparent.
                    using (Matrix m_w = new Matrix(1, 0, 0, -1, 0, 0))
                    {
                        g.Transform = m_w;
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.InterpolationMode = InterpolationMode.NearestNeighbor;
                        g.CompositingQuality = CompositingQuality.HighQuality;

                        g.FillPolygon(fillBrush, Start_EndPoints);
                        g.DrawPolygon(fill_pen, Start_EndPoints);
                        g.Transform = this.OriTransform;
                    }

                    // Repeats the crossing steps of the gain curve with the transparent outline
                    // pen and the default tension.
                    for (int i = 0; i < _yOutList.Length - 1; i++)
                    {
                        int thirdindex = i + 1;
                        //三点确定曲线二次曲线


                        if (!(_eqPointList[i].Y > 0 && _eqPointList[i + 1].Y > 0 || _eqPointList[i].Y < 0 && _eqPointList[i + 1].Y < 0))
                        {
                            Point firstPoint1 = new Point(), thirdPoint1 = new Point();
                            Point firstPointM1 = new Point(), thirdPointM1 = new Point();
                            int index1 = i, index2 = i + 1, index3 = thirdindex;
                            firstPoint1.X = _eqPointList[index1].X;
                            firstPoint1.Y = _eqPointList[index1].Y - (int)(TableHeight / 2);
                            firstPointM1.X = firstPoint1.X;
                            firstPointM1.Y = _eqPointList[index2].Y - (int)(TableHeight / 2);

                            thirdPoint1.X = _eqPointList[index3].X;
                            thirdPoint1.Y = _eqPointList[index3].Y - (int)(TableHeight / 2);

                            thirdPointM1.X = thirdPoint1.X;
                            thirdPointM1.Y = _eqPointList[index2].Y - (int)(TableHeight / 2);
                            using (Matrix m_w = new Matrix(1, 0, 0, -1, 0, 0))
                            {
                                g.Transform = m_w;
                                g.SmoothingMode = SmoothingMode.AntiAlias;
                                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                                g.CompositingQuality = CompositingQuality.HighQuality;

                                Point[] curvepoints = { firstPoint1, firstPointM1, thirdPointM1, thirdPoint1 };
                                g.DrawCurve(fill_pen, curvepoints);
                                g.Transform = this.OriTransform;
                            }


                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the paint system-event.
        /// </summary>
        /// <param name="e">Provides data for the paint event.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // A zero or negative size cannot back a Bitmap, so nothing is painted then.
            if (this.Height == 0 || this.Height < 0 || this.Width < 0 || this.Width == 0)
            {

                return;
            }
            // A new Bitmap and Graphics are created on every paint, and the previous ones are
            // disposed first.
            grpBuff?.Dispose();
            bmpBuff?.Dispose();
            bmpBuff = new Bitmap(Width, Height);
            grpBuff = Graphics.FromImage(bmpBuff);
            // OriTransform is the buffer's untransformed state; every flipped drawing step
            // restores it.
            OriTransform = grpBuff.Transform;
            // Black background; DrawOneItem relies on this when it turns black handles white.
            grpBuff.Clear(Color.Black);

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;//水平居中
            format.LineAlignment = StringAlignment.Center;//垂直居中
            format.Trimming = StringTrimming.EllipsisCharacter;

            //绘制网格
            _darkLineColor = Color.FromArgb(36, 36, 36);
            // Grid colours are set here on every paint, replacing any earlier value of these
            // fields.
            _brightLineColor = Color.FromArgb(36, 36, 36);
            TextureBrush brush;
            using (Pen pen = new Pen(_darkLineColor, 1))
            {
                _tableLeft = 0;
                float _tableRight1 = Width;
                // Same bounds as InlitDrawParameters, recomputed from _ratio at the current
                // height, so _ratio must already be set and TableHeight here is 2 × maxGain /
                // _ratio.
                _tableTop = Height / 2 - TickGain.maxGain / _ratio;
                _tableBottom = (float)(_tableTop + (2f * TickGain.maxGain) / _ratio);
                // Rough draws the grid as lines; Fine fills the table with the Eq_BG texture
                // instead.
                if (_formStyle == EqStyle.Rough)
                {
                    using (Matrix m_w = new Matrix(1, 0, 0, -1, 0, 0))
                    {
                        grpBuff.Transform = m_w;
                        grpBuff.SmoothingMode = SmoothingMode.AntiAlias;
                        grpBuff.InterpolationMode = InterpolationMode.NearestNeighbor;
                        grpBuff.CompositingQuality = CompositingQuality.HighQuality;
                        //绘制横向格子
                        for (int i = 0; i <= 2 * TickGain.maxGain / 10; i++)
                        {
                            _brightLineColor = Color.FromArgb(36, 36, 36);
                            // Each i covers the gain lines j = 5i..5i+4 in SteptGain steps;
                            // SteptGain must be at least 1 or this loop never advances.
                            for (int j = i * 5; j < 5 * (i + 1); j += SteptGain)
                            {
                                // Loc = (j / 50 - 1) × editorH / 2, so j 0 is -editorH/2, j 50 is
                                // 0 and j 100 is +editorH/2; with editorH 200, j 75 is 50.
                                float Loc = (float)j * 2 / 100 * (russiaShaderColor.editorH / 2) - russiaShaderColor.editorH / 2;
                                grpBuff.DrawLine(pen, _tableLeft, Loc, _tableRight1, Loc);
                            }
                        }    //绘制网格纵向


                        for (int i = this.TickHz.Hz.Length - 1; i >= 0; i--)
                        {
                            // Log position of each tick: with range 20..20000, a tick at 632 sits
                            // at ln(31.6) / ln(1000) ≈ 0.5 of the width.
                            int c = (int)((Math.Log(this.TickHz.Hz[i]) - Math.Log(this.TickHz.minHz)) / (Math.Log(this.TickHz.maxHz) - Math.Log(this.TickHz.minHz)) * Width);
                            // The pen keeps AliceBlue once a multiple of 1000 is met, and ticks
                            // run from highest to lowest, so that line and every lower one are
                            // drawn bright.
                            if (TickHz.Hz[i] % 1000 == 0.0f)
                            {
                                _brightLineColor = Color.AliceBlue;
                                pen.Color = _brightLineColor;
                            }
                            // Under the flip a line at y lands at device y = -y, so of the span
                            // from Height/2 to -Height/2 only the part at or below 0 shows.
                            grpBuff.DrawLine(pen, c, this.ClientRectangle.Height / 2, c, -this.ClientRectangle.Height / 2);
                        }

                        // Mirrors the whole bitmap top to bottom after the grid is drawn and
                        // before curves and handles are added.
                        bmpBuff.RotateFlip(RotateFlipType.RotateNoneFlipY);
                        grpBuff.Transform = this.OriTransform;
                    }
                }
                else if (_formStyle == EqStyle.Fine)
                {
                    // Fine sets the table to the full client height centred on 0, which makes
                    // TableHeight equal to that height for the curves.
                    _tableLeft = 0;
                    _tableRight = Width;
                    _tableTop = -this.ClientRectangle.Height / 2;
                    _tableBottom = this.ClientRectangle.Height / 2;
                    brush = new TextureBrush(russiaShaderColor.Eq_BG);
                    grpBuff.FillRectangle(brush, _tableLeft, _tableTop, _tableRight - _tableLeft, _tableBottom - _tableTop);
                }
            }
            // Order matters: grid, then curves, then handles, then text, so each layer covers the
            // one before it.
            DrawCurveList(grpBuff);
            DrawItems(grpBuff, format);
            DrawText(grpBuff);
            if(FormStyle == EqStyle.Rough)
            grpBuff.Transform = this.OriTransform;
            // Only the finished bitmap reaches the screen.
            e.Graphics.DrawImage(bmpBuff, 0, 0);
            if (_isBtnDown)
            {
                _isBtnDown = false;
            }
        }

        #endregion

        #region Mouse Event
        /// <summary>
        /// Draw all graphics for given Size
        /// </summary>
        /// <param name="e">Provides data for the ControlEventHandler event.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Before the first paint there is no buffer, so nothing is recomputed.
            base.OnSizeChanged(e);
            if (bmpBuff == null)
            {
                return;
            }

            // The buffer is rebuilt at the new size and the bounds recomputed in the order
            // TableHeight and OffsetX need, since they read _tableTop, _tableBottom and Width as
            // just set.
            grpBuff.Dispose();
            bmpBuff.Dispose();
            bmpBuff = new Bitmap(Width, Height);
            grpBuff = Graphics.FromImage(bmpBuff);
            OriTransform = grpBuff.Transform;
            _tableLeft = 0;
            _tableRight = this.ClientRectangle.Width;
            _tableTop = Height / 2 - TickGain.maxGain / _ratio;
            _tableBottom = (float)(_tableTop + (2f * TickGain.maxGain) / _ratio);
            grpBuff.TranslateTransform(-OffsetX, TableHeight / 2);
            // After the translation the bounds are reset around the shifted origin, with top at
            // TableHeight / 2 - maxGain / 2 and left at -OffsetX; the next OnPaint recomputes top
            // and bottom again.
            _tableTop = TableHeight / 2 - TickGain.maxGain / 2;
            _tableBottom = _tableTop / 2;
            _tableLeft = -OffsetX;
            _tableRight = -OffsetX + TableWidth;
            // Draws the low-pass handle, so it needs at least two Hlp items (InitiHlp).
            DrawRegularPoly(grpBuff, this.HlpItems[1], Color.FromArgb(225, 230, 253), Color.FromArgb(147, 191, 24));
            grpBuff.Transform = OriTransform;
            Invalidate();
        }

        /// <summary>
        /// Handles the MouseMove system-event.
        /// </summary>
        /// <param name="e">Provides data for the MouseEventHandler event.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // A high/low-pass drag takes priority and only follows positive x and y; otherwise an
            // EQ drag is served, and only with nothing dragged is the hover tooltip handled.
            if (_hlpItems.Focused != null && e.X > 0 && e.Y > 0)
            {
                MoveHlpItem(_hlpItems.Focused, e);
                return;
            }
            if (_eqItems.Focused != null)
            {
                MoveEqItem(_eqItems.Focused, e);
                return;
            }
            ToolTip tt = new ToolTip();
            // EQ handles are hit-tested first; high/low-pass handles only when ShowLockMenu is on.
            IItem _hoverItem = this._eqItems.GetObjectAtPoint(e.Location);
            if (_hoverItem == null&& ShowLockMenu)
            {
                _hoverItem = this._hlpItems.GetObjectAtPoint(e.Location);
            }

            // The tooltip needs a TempActive handle, a handle under the cursor and TempActive not
            // selected; with the EQ collection locked a "Locked" tip shows instead.
            if ((_tempActive != null))
            {
                //Control tooltip
                if (_hoverItem != null)
                {
                    if (TempActive.State != ItemState.Selected)
                    {
                        if (!this.EqItems.LockControlPoint)
                        {
                            if (_hoverItem as EqItem != null)
                            {
                                RCO_Y = ((EqItem)_hoverItem).TickStep;
                            }
                            //ToolTip Tips
                            if (TempActive.Tips == null && TempActive.Type == 0)
                            {
                                // Tips are built once and kept until OnMouseLeave clears them,
                                // e.g. "Eq5 : 1000Hz 3dB 1Q"; a value changed meanwhile only shows
                                // after the mouse leaves and returns.
                                TempActive.Tips = "Eq" + TempActive.MergeIndex + " : " + TempActive.Freq + "Hz " + TempActive.Gain + "dB " + TempActive.LeDu + "Q";
                            }
                            else if (TempActive.Tips == null && TempActive.Type == 1)//high pass or low pass
                            {
                                // Even index means high-pass and odd means low-pass, matching the
                                // HlpItems layout.
                                TempActive.Tips = (TempActive.index % 2 == 0 ? "HP" : "LP") + ":" + TempActive.Freq + "Hz " + TempActive.slope + "Order";
                            }
                            double X, Y;
                            // The tip is painted straight onto the control rather than into the
                            // paint buffer, so the next full paint erases it.
                            Graphics g = this.CreateGraphics();
                            g.SmoothingMode = SmoothingMode.AntiAlias;
                            g.InterpolationMode = InterpolationMode.NearestNeighbor;
                            g.CompositingQuality = CompositingQuality.HighQuality;
                            if (TempActive != null)
                            {
                                // Placed 5 px right of the cursor but at least at OffsetX + 30,
                                // and 10 px higher when within 50 px of the bottom.
                                X = e.X + 5;
                                if (X < OffsetX)
                                {
                                    X = OffsetX + 30;
                                }
                                if (Height - e.Y < 50)
                                {
                                    Y = e.Y - 10;
                                }
                                else
                                    Y = e.Y;

                                using (Brush brush = new SolidBrush(ColorList[0]))
                                {
                                    g.DrawString(TempActive.Tips, m_font, brush, new PointF((float)X, (float)Y));
                                }
                                // Repaints only the strip from x 47 to 128 over the full height.
                                Invalidate(47, 0, 81, this.Height);
                            }
                            g.Dispose();
                        }
                        else
                        {
                            // Shows for 100 ms, 20 px above the cursor.
                            tt.Show("Locked", this, e.X, e.Y - 20, 100);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the MouseLeave system-event.
        /// </summary>
        /// <param name="e">Provides data for the EventArgs event.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // Dropping cached tooltip texts makes the next hover rebuild them from current values.
            if (this._eqItems != null)
                foreach (EqItem btnitem in this._eqItems)
                {
                    btnitem.Tips = null;
                }
            base.OnMouseLeave(e);
            Invalidate();
        }
        /// <summary>
        /// PressEqItem event
        /// </summary>
        [Category("附加属性")]
        [Description("在Eq控点上按下鼠标时触发")]
        public event EventHandler EqPressed;
        /// <summary>
        /// PressHlpItem event
        /// </summary>
        [Description("在高低通控点上按下鼠标时触发"), Category("附加属性")]
        public event EventHandler HLpPressed;
        /// <summary>
        /// Handles the MouseDown system-event.
        /// </summary>
        /// <param name="e">Provides data for the MouseEventHandler event.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A single selected handle becomes the current one; with none or several, the indexes
            // stay as they were.
            if (this._hlpItems.SelectedObjects.Count == 1)
            {
                SelectedHlpIndex = (int)(_hlpItems.SelectedObjects[0].index);
            }
            if (this._eqItems.SelectedObjects.Count == 1)
            {
                CurrEqIndex = (int)(_eqItems.SelectedObjects[0].index);
            }
            if (e.Button == MouseButtons.Left)
            {
                if (this._hlpItems.SelectedObjects.Count == 1)
                {
                    // A drag starts only if none is running, and a single selected high/low-pass
                    // handle takes precedence over EQ handles.
                    if (_hlpItems.Focused == null)
                    {
                        _hlpItems.MoveItem(_hlpItems.SelectedObjects[0], e.Location, false);
                        this.Invalidate();
                    }

                    if (HLpPressed != null)
                    {
                        HLpPressed(this, EventArgs.Empty);
                    }
                }
                else
                {
                    if (_eqItems.Focused == null && _eqItems.SelectedObjects.Count > 0)
                    {
                        EqItem pressed = _eqItems.SelectedObjects[0];
                        // Values before the drag are saved, including a copy of the band's Peq
                        // struct (reading a struct from an array copies it), so a right-button
                        // release can put them back; pressed.index must lie inside MainPeqList,
                        // which has peqCount + 2 entries.
                        _preMoveFreq = pressed.Freq;
                        _preMoveGain = pressed.Gain;
                        _preMovePeq = _mainPeqList[pressed.index];
                        _eqItems.MoveItem(_eqItems.SelectedObjects[0], e.Location, true);
                        this.Invalidate();
                    }
                    // EqPressed fires on every left press without a single selected high/low-pass
                    // handle, even when no EQ handle was hit.
                    if (EqPressed != null)
                    {
                        EqPressed(this, EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// Mouse Up Hlp Event
        /// </summary>
        [Category("附加属性")]
        [Description("鼠标高低通控点按下松开时触发")]
        public event EventHandler HlpMouseUp;
        /// <summary>
        /// Mouse Up Eq Event
        /// </summary>
        [Description("鼠标Eq控点按下松开时触发"), Category("附加属性")]
        public event EventHandler EqMouseUp;

        /// <summary>
        /// Handles the MouseUp system-event.
        /// </summary>
        /// <param name="e">Provides data for the MouseEventHandler event.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // EQ handling runs only with a selected EQ handle; the high/low-pass part below uses
            // SelectedHlpItem as OnMouseDown set it.
            if (_eqItems != null && _eqItems.SelectedObjects.FirstOrDefault() != null)
            {

                if (e.Button == MouseButtons.Right)
                {
                    // A right release raises EqMouseUp only for a non-Peq EqType with ShowLockMenu
                    // on, while a left release raises it for the Peq type or with ShowLockMenu on.
                    if (EqMouseUp != null && (EqType!=OprateType.Peq && this.ShowLockMenu))
                    {
                        EqMouseUp(this, EventArgs.Empty);
                    }
                    if (_eqItems.Focused != null)
                    {
                        // the point and its band take back the values they had before the drag
                        _eqItems.Focused.Freq = _preMoveFreq;
                        _eqItems.Focused.Gain = _preMoveGain;
                        _mainPeqList[_eqItems.Focused.index] = _preMovePeq;
                        // CancelMove ends the drag after the values are restored.
                        _eqItems.CancelMove();
                    }
                }
                else if (e.Button == MouseButtons.Left)
                {
                    if (EqMouseUp != null && (EqType == OprateType.Peq || this.ShowLockMenu))
                    {
                        EqMouseUp(this, EventArgs.Empty);
                    }
                }
            }
            if (_hlpItems != null && this.SelectedHlpItem != null)
            {

                if (e.Button == MouseButtons.Right)
                {
                    if (HlpMouseUp != null && (EqType != OprateType.Peq && this.ShowLockMenu))
                    {
                        HlpMouseUp(this, EventArgs.Empty);
                    }
                    if (_hlpItems.Focused != null)
                    {
                        // High/low-pass drags are cancelled without restoring any value.
                        _hlpItems.CancelMove();
                    }
                }
                else if (e.Button == MouseButtons.Left)
                {
                    if (HlpMouseUp != null &&( EqType == OprateType.Peq || this.ShowLockMenu))
                    {
                        HlpMouseUp(this, EventArgs.Empty);
                    }
                }
            }
            Invalidate();
        }

        private HlpItem GetHlpItem(string HorL)
        {
            HlpItem item = null;
            foreach (HlpItem s in _hlpItems)
            {
                // Names are "hp" or "lp" plus a 1-based pair number: "hp1" matches index 0, "lp1"
                // index 1, "hp2" index 2; the text after the first two characters must parse as an
                // int. Returns the first match, or null when none matches.
                if (((int.Parse(HorL.Substring(2)) - 1) * 2 == s.index && HorL.Substring(0, 2) == "hp") || ((int.Parse(HorL.Substring(2)) - 1) * 2 + 1 == s.index && HorL.Substring(0, 2) == "lp"))
                {
                    item = s;
                    break;
                }
            }
            return item;
        }
        #endregion

        #region Hlp

        /// <summary>
        /// Set the hlp whose parameter is HorL
        /// </summary>
        /// <param name="HorL"></param>
        /// <param name="fc"></param>
        public void SetHlpFc(string HorL, float fc)
        {
            // Updates every handle matching HorL with the same pair rule as GetHlpItem; if none
            // matches only the repaint happens.
            foreach (HlpItem s in HlpItems)
            {
                if (((int.Parse(HorL.Substring(2)) - 1) * 2 == s.index && HorL.Substring(0, 2) == "hp") || ((int.Parse(HorL.Substring(2)) - 1) * 2 + 1 == s.index && HorL.Substring(0, 2) == "lp"))
                {
                    s.Freq = fc;
                    // TickStep is HlpItem.StaticGain(fc) doubled, truncated and negated: a result
                    // of 3.4 gives -6.
                    s.TickStep = -(int)(HlpItem.StaticGain(fc) * 2);
                }
            }
            Invalidate();
        }
        /// <summary>
        /// Set the hlp's slope value if it's given hlp type
        /// </summary>
        /// <param name="HorL"></param>
        /// <param name="slope"></param>
        public void SetHlpSlope(string HorL, byte slope)
        {
            foreach (HlpItem s in HlpItems)
            {
                if (((int.Parse(HorL.Substring(2)) - 1) * 2 == s.index && HorL.Substring(0, 2) == "hp") || ((int.Parse(HorL.Substring(2)) - 1) * 2 + 1 == s.index && HorL.Substring(0, 2) == "lp"))
                {
                    // The slope is kept as decimal text, so 2 becomes "2", which the tooltip shows
                    // as "2Order".
                    s.slope = slope.ToString();
                }
            }
            Invalidate();
        }
        /// <summary>
        /// Set the bypass state of the hlp
        /// </summary>
        /// <param name="HorL"></param>
        /// <param name="bypass"></param>
        public void SetHlpBypass(string HorL, byte bypass)
        {
            foreach (HlpItem s in HlpItems)
            {
                if (((int.Parse(HorL.Substring(2)) - 1) * 2 == s.index && HorL.Substring(0, 2) == "hp") || ((int.Parse(HorL.Substring(2)) - 1) * 2 + 1 == s.index && HorL.Substring(0, 2) == "lp"))
                {
                    // 0 enables the handle and any other value disables it, as Peq.Bypass uses 1
                    // for bypassed.
                    s.Enable = bypass == 0 ? true : false;
                }
            }
            Invalidate();
        }
        /// <summary>
        /// Set all params of given Hlp
        /// </summary>
        /// <param name="HorL"></param>
        /// <param name="fc"></param>
        /// <param name="slope"></param>
        /// <param name="bypass"></param>
        public void SetHlp(string HorL, float fc, byte slope, byte bypass)
        {
            // Does the work of SetHlpFc, SetHlpSlope and SetHlpBypass in one pass with one
            // repaint.
            foreach (HlpItem s in HlpItems)
            {
                if (((int.Parse(HorL.Substring(2)) - 1) * 2 == s.index && HorL.Substring(0, 2) == "hp") || ((int.Parse(HorL.Substring(2)) - 1) * 2 + 1 == s.index && HorL.Substring(0, 2) == "lp"))
                {
                    s.Freq = fc;
                    s.TickStep = -(int)(HlpItem.StaticGain(fc) * 2);
                    s.slope = slope.ToString();
                    s.Enable = bypass == 0 ? true : false;

                }
            }
            Invalidate();
        }
        #endregion
        #region Peq
        /// <summary>
        /// Set the gain of given Eq band
        /// </summary>
        /// <param name="eqIndex"></param>
        /// <param name="gain"></param>
        public void SetEqGain(int eqIndex, float gain)
        {
            // Small negative gains above -0.5 snap to 0: -0.3 becomes 0 while -0.5 stays.
            if (gain < 0 && gain > -0.5) gain = 0;
            foreach (EqItem item in EqItems)
            {
                // With 31 handles the band number is the handle index; with 7 handles bands 0..2
                // go to handle 0, 3..5 to handle 1 and so on up to 18..20 on handle 6; with any
                // other count no handle matches.
                if ((item.index == eqIndex && EqItems.Count == 31) || (item.index == eqIndex / 3 && EqItems.Count == 7))
                {
                    // Gains below -15 are held at -14.9.
                    if (gain < -15)
                    {
                        gain = -14.9f;
                    }
                    item.Gain = gain;
                    // TickStep is twice the gain, truncated: 3.7 gives 7 and -14.9 gives -29.
                    item.TickStep = (int)(gain * 2);
                }
            }

            Invalidate();
        }
        /// <summary>
        /// Set the frequency of given Eq band
        /// </summary>
        /// <param name="eqIndex"></param>
        /// <param name="fc"></param>
        public void SetEqFc(int eqIndex, float fc)
        {
            foreach (EqItem item in EqItems)
            {
                if ((item.index == eqIndex && EqItems.Count == 31) || (item.index == eqIndex / 3 && EqItems.Count == 7))
                {
                    // The cast truncates, so 1000.9 becomes 1000.
                    item.Freq = (uint)fc;
                }
            }
            Invalidate();
        }
        /// <summary>
        /// Set the type of given Eq band
        /// </summary>
        /// <param name="eqIndex"></param>
        /// <param name="type"></param>
        public void SetEqType(int eqIndex, byte type)
        {
            foreach (EqItem item in EqItems)
            {
                if ((item.index == eqIndex && EqItems.Count == 31) || (item.index == eqIndex / 3 && EqItems.Count == 7))
                {
                    item.Type = type;
                }
            }
            Invalidate();
        }
        /// <summary>
        /// Set the Q's value of given Eq band
        /// </summary>
        /// <param name="eqIndex"></param>
        /// <param name="Qvalue"></param>
        public void SetEqQ(int eqIndex, float Qvalue)
        {
            foreach (EqItem item in EqItems)
            {
                if ((item.index == eqIndex && EqItems.Count == 31) || (item.index == eqIndex / 3 && EqItems.Count == 7))
                {
                    // Q is kept as text in LeDu in the current culture's number format; the
                    // tooltip prints it followed by "Q".
                    item.LeDu = Qvalue.ToString();
                }
            }
            Invalidate();
        }
        /// <summary>
        /// Set the bypass or unbypass of given Eq band
        /// </summary>
        /// <param name="eqIndex"></param>
        /// <param name="bypass"></param>
        public void SetEqBypass(int eqIndex, byte bypass)
        {
            foreach (EqItem item in EqItems)
            {
                if ((item.index == eqIndex && EqItems.Count == 31) || (item.index == eqIndex / 3 && EqItems.Count == 7))
                {
                    item.Enable = bypass == 0 ? true : false;
                }
            }
            Invalidate();
        }
        /// <summary>
        /// Set all params of Peq's band
        /// </summary>
        /// <param name="eqIndex"></param>
        /// <param name="type"></param>
        /// <param name="fc"></param>
        /// <param name="gain"></param>
        /// <param name="Qvalue"></param>
        /// <param name="bypass"></param>
        public void SetEq(int eqIndex, byte type, float fc, float gain, float Qvalue, byte bypass)
        {
            // Sets every value in one pass; unlike SetEqGain, gain is neither snapped near 0 nor
            // held above -15.
            foreach (EqItem item in EqItems)
            {
                if ((item.index == eqIndex && EqItems.Count == 31) || (item.index == eqIndex / 3 && EqItems.Count == 7))
                {
                    item.Freq = (uint)fc;
                    item.Gain = gain;
                    item.LeDu = Qvalue.ToString();
                    item.Enable = bypass == 0 ? true : false;
                    item.Type = type;
                    item.TickStep = (int)(gain * 2);
                }
            }
            Invalidate();
        }
        /// <summary>
        /// Set other params of Peq
        /// </summary>
        /// <param name="index"></param>
        /// <param name="eqIndex"></param>
        /// <param name="type"></param>
        /// <param name="fc"></param>
        /// <param name="gain"></param>
        /// <param name="Qvalue"></param>
        /// <param name="bypass"></param>
        public void SetOtherEq(int index, int eqIndex, byte type, float fc, float gain, float Qvalue, byte bypass)
        {
            foreach (EqItem item in EqItems)
            {
                if ((item.index == eqIndex && EqItems.Count == 31) || (item.index == eqIndex / 3 && EqItems.Count == 7))
                {
                    item.Freq = (uint)fc;
                    item.Gain = gain;
                    item.LeDu = Qvalue.ToString();
                    item.Enable = bypass == 0 ? true : false;
                    item.Type = type;
                    // Here gain is truncated before doubling, so 3.7 gives 6 where SetEq gives 7.
                    item.TickStep = (int)gain * 2;
                }
            }
            Invalidate();
        }

        public void SetOtherHlp(int Index, string HorL, float fc, byte slope, byte bypass)
        {
            // As SetOtherEq: the point named by HorL ("hp1", "lp1", ...) takes all values.
            SetHlp(HorL, fc, slope, bypass);
        }
        #endregion
        /// <summary>
        /// Get the label text of the current Eq item
        /// </summary>
        /// <returns></returns>
        public string GetLableText()
        {
            // Needs a current item whose index has an entry in _textList; InitiPeq adds keys "0"
            // to peqCount + 1.
            var text = _textList[_currEqItem.index.ToString()];
            return text;

        }

        /// <summary>
        /// Sets the label text of the current Eq item.
        /// </summary>   
        /// <param name="NameAndTexts">The text to show for the current item.</param>        
        public void SetLableText(string NameAndTexts)
        {
            // The label goes to the selected point (else the current one); with neither there is
            // no point to label.
            _currEqItem = (EqItem)_eqItems.SelectedObjects.FirstOrDefault() ?? _currEqItem;
            if (_currEqItem == null)
                return;
            // The new text replaces any label under this index, including the default "EqN".
            if (!_textList.ContainsKey(_currEqItem.index.ToString()))
            {
                _textList.Add(_currEqItem.index.ToString(), NameAndTexts);
            }
            else
            {
                _textList[_currEqItem.index.ToString()] = NameAndTexts;
            }
            _isDrawText = true;
            
            // Extra "eq{_id}" labels are kept only for ids from 2 up to both the step count and
            // peqCount; they carry the time of day and appear in DrawText's top row and
            // lower-right row.
            if (_currEqItem._id > 1 && _currEqItem._id <= _pStepList.Length && _currEqItem._id <= this._peqCount)
            {
                _textList["eq" + _currEqItem._id] = NameAndTexts + System.DateTime.Now.ToLongTimeString().ToString();
                if (_currEqItem.index == 0 && _hLpList[0][0].Enable != 0)
                {
                    // The "hp0" and "lp0" lines show curve 0's first pair when enabled; the slope
                    // is multiplied by 6, so Slope 2 reads as 12dB/oct.
                    _textList["hp0"] = _textList[_currEqItem.index.ToString()] + System.DateTime.Now.ToLongTimeString() + "Freq:" + this._hLpList[0][0].Fc + "Hz" + "Slope:" + _hLpList[0][0].Slope * 6 + "dB/oct";
                }
                if (_currEqItem.index == (_pStepList.Length - 1) && _hLpList[0][1].Enable != 0)
                {
                    _textList["lp0"] = _textList[_currEqItem.index.ToString()] + System.DateTime.Now.ToLongTimeString() + "Freq:" + _hLpList[0][1].Fc + "Hz" + "Slope:" + _hLpList[0][1].Slope * 6 + "dB/oct";
                }
            }
            _isDrawText = true;
            Invalidate();
            // update_text_sign is set after the repaint has been requested.
            update_text_sign = true;
        }
    }
}
