/*
 * A WinForms user control for editing six compression settings: a vertical slider sets the
 * threshold, and up/down boxes hold threshold, ratio, hold, attack, release and knee, with a
 * bypass button below them. The slider and the threshold box stay in step through an inverted
 * mapping, slider position = ThrdMaxValue − level. tBar_Scroll drives that mapping one way, and
 * the threshold box's change and Enter handlers drive it the other way. The attack and release
 * boxes hold an index into FixValues, and the table entry at that index becomes the time shown.
 * Callers set the limit and value properties, call Initi to push them into the boxes, and listen
 * to ValueChanged, UpDowClick, ByPassButtonClick, BarMouseUp and BarMouseMove, each raised with
 * this control as sender. OnPaint hooks pLeft_Paint, which draws scale lines and numbers beside
 * the slider, and the Text property packs and unpacks the six box texts as a "name=text" list.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using AppHelper;
using AppControl.Properties;

#endregion

namespace AppControl
{
    /// <summary>
    /// Implements IText through the Text override below, which reads and writes the six box texts
    /// rather than the text stored by Control.
    /// </summary>
    public class MyDrcControl : UserControl, IText
    {
        #region Fields

        public enum TitleMode
        {
            Line,
            Box
        }

        /// <summary>
        /// Backing stores for the designer properties. Their setters only keep the value and touch
        /// no child control. The threshold trio, _fixValues, _tickFrequency, _tickStep and
        /// _tickColor are read by the handlers and the scale drawing further down.
        /// </summary>
        private Color _buttonFontColor;
        private Color _labelFontColor;
        private Font _buttonFont;
        private Font _labelFont;
        private bool _showBtnBorder;
        private TitleMode _titleType;
        private Color _titleBoxColor;
        private bool _showtBar;
        private bool _showRatio;
        private bool _showHold;
        private bool _showRelease;
        private bool _showKnee;
        private bool _showAttack;
        private bool _showLable;
        private bool _showThrdLable;
        private BorderStyle _borderStyle;
        private Color _textColor;
        private bool _titleVisible;
        private string _controlIndex;
        private int _channelId;
        private string _channelName;
        private int _modAddr;
        /// <summary>
        /// Row spacing for the scale numbers in DrawTickText. A value of 50 or more picks the
        /// shifted-number style, and a value of 0 keeps that loop's counter fixed so it never
        /// finishes.
        /// </summary>
        private int _tickFrequency;
        private int _upDownTextWith;
        private int _smallChange;
        /// <summary>
        /// Threshold in the slider's units. The slider position is ThrdMaxValue minus this value,
        /// so a higher level puts the slider nearer 0.
        /// </summary>
        private float _thrdValue;
        private float _thrdMaxValue;
        private float _thrdMinValue;
        private Color _btnColor;
        /// <summary>
        /// Logo has only a getter, so this holds DrcLogo.Thrd, the enum's first member, unless a
        /// member of this class assigns it.
        /// </summary>
        private DrcLogo _logo;
        private bool _isByPass;
        private bool _buttonVisible;
        /// <summary>
        /// Lookup table for the attack and release boxes: each box's Value is an index into it. An
        /// entry of 125 is shown as "012.5 mS".
        /// </summary>
        private uint[] _fixValues;
        private bool _activity;
        private Font _textFont;
        private TickStyle _tickStyle;
        private Color _tickColor;
        private TickMode _tickType;
        /// <summary>
        /// Passed to Mod as the divisor when choosing which scale passes draw numbers, so it must
        /// be nonzero before pLeft paints, or integer division throws DivideByZeroException.
        /// </summary>
        private int _tickStep;

        /// <summary>
        /// The six parameters, listed in the same order that GetLableText writes them.
        /// </summary>
        public enum DrcLogo
        {
            Thrd,
            Ratio,
            Hold,
            Attack,
            Release,
            Knee
        }

        public enum TickMode
        {
            Standard,
            Precision
        }

        #endregion Fields


        #region Constructors

        /// <summary>
        /// Only builds and wires the child controls. The threshold properties are all 0 until set,
        /// so set them first and then call Initi.
        /// </summary>
        public MyDrcControl()
        {
            InitializeComponent();
        }

        #endregion Constructors


        #region Properties

        [Category("附加属性")]
        [Description("按钮的字体颜色")]
        [DefaultValue(typeof(Color))]
        public Color ButtonFontColor
        {
            get { return this._buttonFontColor; }
            set { this._buttonFontColor = value; }
        }

        [Category("附加属性")]
        [Description("按钮的字体颜色")]
        [DefaultValue(typeof(Color))]
        public Color LabelFontColor
        {
            get { return this._labelFontColor; }
            set { this._labelFontColor = value; }
        }

        [Description("按钮的字体")]
        [DefaultValue(typeof(Color))]
        [Category("附加属性")]
        public Font ButtonFont
        {
            get
            {
                return this._buttonFont;
            }
            set
            {
                this._buttonFont = value;
            }

        }

        [Category("附加属性")]
        [Description("指示拉杆控件按钮是否显示图片样式")]
        public bool ShowBtnBorder
        {
            get { return this._showBtnBorder; }
            set { this._showBtnBorder = value; }
        }

        [Category("附加属性")]
        [Description("标题样式")]
        [DefaultValue(typeof(TitleMode))]
        public TitleMode TitleType
        {
            get
            {
                return this._titleType;
            }
            set
            {
                this._titleType = value;
            }
        }

        /// <summary>
        /// Round-trips through the boxes: get builds "Thrd=..,Ratio=..,…", and set parses that same
        /// shape. Assigning Text its own value leaves the boxes as they were, as long as no box
        /// text contains ',' or '='.
        /// </summary>
        [Category("附加属性")]
        [Description("文本")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get
            {
                return this.GetLableText();
            }
            set
            {
                this.SetLableText(value);
            }
        }

        [Category("附加属性")]
        [Description("标题框颜色")]
        [DefaultValue(typeof(Color))]
        public Color TitleBoxColor
        {
            get
            {
                return this._titleBoxColor;
            }
            set
            {
                this._titleBoxColor = value;
            }
        }

        [Category("附加属性")]
        [Description("指示是否显示电平拉杆输入框")]
        [DefaultValue(true)]
        public bool ShowtBar
        {
            get
            {
                return this._showtBar;
            }
            set
            {
                this._showtBar = value;
            }
        }

        [Category("附加属性")]
        [Description("指示是否显示压缩比(Ratio)输入框")]
        [DefaultValue(true)]
        public bool ShowRatio
        {
            get
            {
                return this._showRatio;
            }
            set
            {
                this._showRatio = value;
            }
        }

        [Category("附加属性")]
        [Description("指示是否显示保存时间(Hold)输入框")]
        [DefaultValue(true)]
        public bool ShowHold
        {
            get
            {
                return this._showHold;
            }
            set
            {
                this._showHold = value;
            }
        }

        [Category("附加属性")]
        [Description("指示是否显示释放时间(Release)输入框")]
        [DefaultValue(true)]
        public bool ShowRelease
        {
            get
            {
                return this._showRelease;
            }
            set
            {
                this._showRelease = value;
            }
        }

        [Category("附加属性")]
        [Description("指示是否显示拐点(Kee)输入框")]
        [DefaultValue(true)]
        public bool ShowKnee
        {
            get
            {
                return this._showKnee;
            }
            set
            {
                this._showKnee = value;
            }
        }

        [Category("附加属性")]
        [Description("指示是否显示启控时间(Attack)输入框")]
        [DefaultValue(true)]
        public bool ShowAttack
        {
            get
            {
                return this._showAttack;
            }
            set
            {
                this._showAttack = value;
            }
        }

        [Category("附加属性")]
        [Description("指示是否显示标签")]
        [DefaultValue(true)]
        public bool ShowLable
        {
            get
            {
                return this._showLable;
            }
            set
            {
                this._showLable = value;
            }
        }

        [Category("附加属性")]
        [Description("指示是否显示Thrd标签")]
        [DefaultValue(true)]
        public bool ShowThrdLable
        {
            get
            {
                return this._showThrdLable;
            }
            set
            {
                this._showThrdLable = value;
            }
        }

        /// <summary>
        /// Hides UserControl.BorderStyle and only keeps the value in _borderStyle. Nothing in this
        /// class reads it back to draw a border.
        /// </summary>
        [Category("附加属性")]
        [Description("控件中的边框样式")]
        public BorderStyle BorderStyle
        {
            get { return this._borderStyle; }
            set
            {
                this._borderStyle = value;
            }
        }

        [Category("附加属性")]
        [Description("文本颜色")]
        [DefaultValue(typeof(Color))]
        public Color TextColor
        {
            get
            {
                return this._textColor;
            }
            set
            {
                this._textColor = value;
            }
        }

        [Category("附加属性")]
        [Description("指示是否隐藏标题")]
        [DefaultValue(true)]
        public bool TitleVisible
        {
            get
            {
                return this._titleVisible;
            }
            set
            {
                this._titleVisible = value;
            }
        }


        [Category("附加属性")]
        [Description("表示该控件的身份标识")]
        public string ControlIndex
        {
            get
            {
                return this._controlIndex;
            }
            set
            {
                this._controlIndex = value;
            }
        }

        [Category("附加属性")]
        [Description("通道序号")]
        public int ChannelId
        {
            get
            {
                return this._channelId;
            }
            set
            {
                this._channelId = value;
            }
        }

        [Category("附加属性")]
        [Description("通道名称")]
        public string ChannelName
        {
            get
            {
                return this._channelName;
            }
            set
            {
                this._channelName = value;
            }
        }

        [Category("附加属性")]
        [Description("模块地址")]
        public int ModAddr
        {
            get
            {
                return this._modAddr;
            }
            set
            {
                this._modAddr = value;
            }
        }

        [Category("附加属性")]
        [Description("指示在TrackBar刻度线间的位置数")]
        public int TickFrequency
        {
            get
            {
                return this._tickFrequency;
            }
            set
            {
                this._tickFrequency = value;
            }
        }

        [Category("附加属性")]
        [Description("UpDownText的宽度")]
        public int UpDownTextWith
        {
            get
            {
                return this._upDownTextWith;
            }
            set
            {
                this._upDownTextWith = value;
            }
        }

        [Category("附加属性")]
        [Description("滑块为响应键盘输入（箭头键）而移动的位置数")]
        public int SmallChange
        {
            get
            {
                return this._smallChange;
            }
            set
            {
                this._smallChange = value;
            }
        }

        /// <summary>
        /// Setting this alone moves neither the box nor the slider. Initi copies it into txt_Thrd,
        /// and the threshold box's change and Enter handlers overwrite it with the box's value.
        /// </summary>
        [Category("附加属性")]
        [Description("电平值")]
        [DefaultValue(6)]
        public float ThrdValue
        {
            get
            {
                return this._thrdValue;
            }
            set
            {
                this._thrdValue = value;
            }
        }

        [Category("附加属性")]
        [Description("电平值最大值")]
        public float ThrdMaxValue
        {
            get
            {
                return this._thrdMaxValue;
            }
            set
            {
                this._thrdMaxValue = value;
            }
        }

        [Category("附加属性")]
        [Description("电平值最小值")]
        public float ThrdMinValue
        {
            get
            {
                return this._thrdMinValue;
            }
            set
            {
                this._thrdMinValue = value;
            }
        }

        /// <summary>
        /// Has no backing field and goes straight to txt_Ratio. The setter casts to uint, so 2.7 is
        /// stored as 2 and the fraction is lost.
        /// </summary>
        [Category("附加属性")]
        [Description("压缩比例")]
        [DefaultValue(6)]
        public float RatioValue
        {
            get { return this.txt_Ratio.Value; }
            set
            {
                this.txt_Ratio.Value = (uint)value;
            }
        }

        [Category("附加属性")]
        [Description("压缩比例最大值")]
        public float RatioMaxValue
        {
            get { return this.txt_Ratio.MaxValue; }
            set
            {
                this.txt_Ratio.MaxValue = (uint)value;
            }
        }

        [Category("附加属性")]
        [Description("压缩比例最小值")]
        public float RatioMinValue
        {
            get { return this.txt_Ratio.MinValue; }
            set
            {
                this.txt_Ratio.MinValue = (uint)value;
            }
        }

        /// <summary>
        /// Has no backing field: it reads and writes txt_Hold, and the getter drops any fraction
        /// through the uint cast. The attack, release and knee properties below follow the same
        /// pattern.
        /// </summary>
        [Category("附加属性")]
        [Description("保持时间")]
        [DefaultValue(typeof(uint))]
        public uint HoldValue
        {
            get { return (uint)this.txt_Hold.Value; }
            set
            {
                this.txt_Hold.Value = value;
            }
        }

        [Category("附加属性")]
        [Description("保持时间最大值")]
        public uint HoldMaxValue
        {
            get { return (uint)this.txt_Hold.MaxValue; }
            set
            {
                this.txt_Hold.MaxValue = value;
            }
        }

        [Category("附加属性")]
        [Description("保持时间最小值")]
        public uint HoldMinValue
        {
            get { return (uint)this.txt_Hold.MinValue; }
            set
            {
                this.txt_Hold.MinValue = value;
            }
        }

        /// <summary>
        /// Has no backing field, so writing it replaces txt_Attack.Value itself. Because the box's
        /// value is also used as a FixValues index, what this property holds depends on who wrote
        /// it last.
        /// </summary>
        [Category("附加属性")]
        [Description("启控时间")]
        [DefaultValue(typeof(uint))]
        public uint AttackValue
        {
            get { return (uint)this.txt_Attack.Value; }
            set
            {
                this.txt_Attack.Value = value;
            }
        }

        [Category("附加属性")]
        [Description("启控时间最大值")]
        public uint AttackMaxValue
        {
            get { return (uint)this.txt_Attack.MaxValue; }
            set
            {
                this.txt_Attack.MaxValue = value;
            }
        }

        [Category("附加属性")]
        [Description("启控时间最小值")]
        public uint AttackMinValue
        {
            get { return (uint)this.txt_Attack.MinValue; }
            set
            {
                this.txt_Attack.MinValue = value;
            }
        }

        [Category("附加属性")]
        [Description("释放时间")]
        [DefaultValue(typeof(uint))]
        public uint ReleaseValue
        {
            get { return (uint)this.txt_Release.Value; }
            set
            {
                this.txt_Release.Value = value;
            }
        }

        [Category("附加属性")]
        [Description("释放时间最大值")]
        public uint ReleaseMaxValue
        {
            get { return (uint)this.txt_Release.MaxValue; }
            set
            {
                this.txt_Release.MaxValue = value;
            }
        }

        [Category("附加属性")]
        [Description("释放时间最小值")]
        public uint ReleaseMinValue
        {
            get { return (uint)this.txt_Release.MinValue; }
            set
            {
                this.txt_Release.MinValue = value;
            }
        }

        [Category("附加属性")]
        [Description("拐点")]
        [DefaultValue(typeof(uint))]
        public uint KneeValue
        {
            get { return (uint)this.txt_Knee.Value; }
            set
            {
                this.txt_Knee.Value = value;
            }
        }

        [Category("附加属性")]
        [Description("拐点最大值")]
        public uint KneeMaxValue
        {
            get { return (uint)this.txt_Knee.MaxValue; }
            set
            {
                this.txt_Knee.MaxValue = value;
            }
        }

        [Category("附加属性")]
        [Description("拐点最小值")]
        public uint KneeMinValue
        {
            get { return (uint)this.txt_Knee.MinValue; }
            set
            {
                this.txt_Knee.MinValue = value;
            }
        }

        [Category("附加属性")]
        [Description("反相按钮背景色")]
        [DefaultValue(typeof(Color))]
        public Color ButtonColor
        {
            get
            {
                return this._btnColor;
            }
            set
            {
                this._btnColor = value;
            }
        }

        /// <summary>
        /// Read-only, with the getter returning _logo.
        /// </summary>
        [Category("附加属性")]
        [Description("指示是由于哪个值改变而触发相关事件")]
        public DrcLogo Logo
        {
            get
            {
                return this._logo;
            }
        }

        [Category("附加属性")]
        [Description("指示当前是否旁通模式")]
        [DefaultValue(false)]
        public bool IsByPass
        {
            get
            {
                return this._isByPass;
            }
            set
            {
                this._isByPass = value;
            }
        }

        [Category("附加属性")]
        [Description("指示是否显示旁通按钮")]
        [DefaultValue(true)]
        public bool ButtonVisible
        {
            get
            {
                return this._buttonVisible;
            }
            set
            {
                this._buttonVisible = value;
            }
        }

        /// <summary>
        /// The same table serves both attack and release. A null table makes both handlers return
        /// early, so their labels keep their current text.
        /// </summary>
        [Category("附加属性")]
        [Description("对于Attack和Release查表方式下的值集合")]
        public uint[] FixValues
        {
            get
            {
                return this._fixValues;
            }
            set
            {
                this._fixValues = value;
            }
        }

        [Category("附加属性")]
        [Description("指示控件是否当前的活动控件")]
        [DefaultValue(false)]
        public bool Activity
        {
            get
            {
                return this._activity;
            }
            set
            {
                this._activity = value;
            }
        }

        [Category("附加属性")]
        [Description("文本字体")]
        public Font TextFont
        {
            get { return this._textFont; }
            set { this._textFont = value; }
        }


        [Category("附加属性")]
        [Description("指示在TrackBar哪些位置显示刻度")]
        public TickStyle TickStyle
        {
            get
            {
                return this._tickStyle;
            }
            set
            {
                this._tickStyle = value;
            }
        }


        [Category("附加属性")]
        [Description("指示多少个间隔画一刻度")]
        public int TickStep
        {
            get
            {
                return this._tickStep;
            }
            set
            {
                this._tickStep = value;
            }
        }

        [Category("附加属性")]
        [Description("刻度样式")]
        [DefaultValue(typeof(TickMode))]
        public TickMode TickType
        {
            get
            {
                return this._tickType;
            }
            set
            {
                this._tickType = value;
            }
        }

        /// <summary>
        /// This property and the three after it pass straight through to the slider's own members,
        /// so the slider's values are the only stored state.
        /// </summary>
        [Category("附加属性")]
        [Description("箭头如何显示")]
        public bool ButttonImage
        {
            get
            {
                return this.tBar._buttonImage;
            }
            set
            {
                this.tBar._buttonImage = value;
            }
        }

        [Category("附加属性")]
        [Description("拉杆轴颜色")]
        public Color TrackBarBackColor
        {
            get
            {
                return this.tBar.BackColor;
            }
            set
            {
                this.tBar.BackColor = value;
            }
        }

        [Category("附加属性")]
        [Description("拉杆经过的轴颜色")]
        public Color TrackBarColor
        {
            get
            {
                return this.tBar.ForeColor;
            }
            set
            {
                this.tBar.ForeColor = value;
            }
        }

        [Category("附加属性")]
        [Description("旁通时按钮颜色")]
        public Color ByPassColor
        {
            get
            {
                return this.tBar.ByPassColor;
            }
            set
            {
                this.tBar.ByPassColor = value;
            }
        }

        #endregion Properties

        private Color _defaultColor;

        #region Methods

        /// <summary>
        /// Pushes the properties into the boxes, writing each box's Max, then Min, then Value, so
        /// that every value is written after its range. Ratio to Knee read the same boxes they
        /// write, so those lines write each box's own settings back (Ratio rounded down to whole
        /// numbers). The threshold lines convert float properties to uint, so an unset ThrdMaxValue
        /// of 0 gives txt_Thrd a maximum of 0.
        /// </summary>
        public void Initi()
        {
            this.txt_Thrd.MaxValue = (uint)this.ThrdMaxValue;
            this.txt_Thrd.MinValue = (uint)this.ThrdMinValue;
            this.txt_Thrd.Value = (uint)this.ThrdValue;


            this.txt_Ratio.MaxValue = (uint)this.RatioMaxValue;
            this.txt_Ratio.MinValue = (uint)this.RatioMinValue;
            this.txt_Ratio.Value = (uint)this.RatioValue;

            this.txt_Hold.MaxValue = this.HoldMaxValue;
            this.txt_Hold.MinValue = this.HoldMinValue;
            this.txt_Hold.Value = (uint)this.HoldValue;

            this.txt_Attack.MaxValue = this.AttackMaxValue;
            this.txt_Attack.MinValue = this.AttackMinValue;
            this.txt_Attack.Value = (uint)this.AttackValue;

            this.txt_Release.MaxValue = this.ReleaseMaxValue;
            this.txt_Release.MinValue = this.ReleaseMinValue;
            this.txt_Release.Value = (uint)this.ReleaseValue;

            this.txt_Knee.MaxValue = this.KneeMaxValue;
            this.txt_Knee.MinValue = this.KneeMinValue;
            this.txt_Knee.Value = (uint)this.KneeValue;

            // All six boxes end up read-only after Initi, whatever their state was before.
            txt_Thrd.ReadOnly = true;
            txt_Ratio.ReadOnly = true;
            txt_Hold.ReadOnly = true;
            txt_Attack.ReadOnly = true;
            txt_Release.ReadOnly = true;
            txt_Knee.ReadOnly = true;
        }

        private void SetPanelVisible(Panel panel)
        {
            foreach (Control c in panel.Controls)
            {
                if (c.Visible)
                    return;
            }
        }


        /// <summary>
        /// 获取右边标签框文本
        /// </summary>
        public string GetLableText()
        {
            // Builds "name=text" pairs joined by commas in a fixed order: Thrd, Ratio, Hold,
            // Attack, Release, Knee. SetLableText takes the same shape. The names are the boxes'
            // own, not the labels' texts, which show readings once the slider or a time moves.
            return "Thrd=" + this.txt_Thrd.Text + "," +
                   "Ratio=" + this.txt_Ratio.Text + "," +
                   "Hold=" + this.txt_Hold.Text + "," +
                   "Attack=" + this.txt_Attack.Text + "," +
                   "Release=" + this.txt_Release.Text + "," +
                   "Knee=" + this.txt_Knee.Text;
        }

        /// <summary>
        /// 设置右边标签框文本
        /// </summary>
        public void SetLableText(string NameAndTexts)
        {
            // A null input leaves every box unchanged, with no error.
            if (NameAndTexts == null)
                return;

            // An empty string splits into one empty item, and the length check below skips it.
            string[] strs = NameAndTexts.Split(',');
            foreach (string item in strs)
            {
                // "Thrd=6" gives ["Thrd","6"]; a bare "Knee" has no '=' and is skipped; "Hold=1=2"
                // uses "1" and drops the rest.
                string[] vals = item.Split('=');
                if (vals.Length < 2)
                    continue;
                // The match is exact and case-sensitive, and spaces are kept: " Ratio=8" looks for
                // "txt_ Ratio" and finds no field.
                string name = string.Format("txt_{0}", vals[0]);
                // Looks the box up by field name through reflection on the runtime type. The txt_
                // field names below are therefore part of the Text format.
                FieldInfo field = this.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field == null)
                    continue;
                // A field that is not a Control, or that is still null, is skipped. Only the box's
                // Text changes here; its Value is not set.
                Control ctrlText = field.GetValue(this) as Control;
                if (ctrlText != null)
                    ctrlText.Text = vals[1];
            }
        }

        /// <summary>
        /// 控件的Value值改变时触发
        /// </summary>
        [Category("附加属性")]
        [Description("控件的Value值改变时触发")]
        public event EventHandler ValueChanged;

        private void tBar_Scroll(object sender, EventArgs e)
        {
            uint value = (uint)this.tBar.Value;
            // Example: with ThrdMaxValue 280 and slider at 220 the level is 60, and 60/10 shows
            // "6dB". The arithmetic is done in float, so 65 shows "6.5dB".
            this.lbl_Thrd.Text = ((float)(this.ThrdMaxValue - value) / 10).ToString() + "dB";
            // The box, and through it ThrdValue, takes the level the slider shows.
            this.txt_Thrd.Value = this.ThrdMaxValue - value;
            // In this class ValueChanged is raised only here, on scrolling. Edits made in the
            // boxes do not raise it.
            if (this.ValueChanged != null)
                this.ValueChanged(this, e);
        }

        /// <summary>
        /// 点击文本框右边的上下按钮时触发
        /// </summary>
        [Category("附加属性")]
        [Description("点击文本框右边的上下按钮时触发")]
        public event EventHandler UpDowClick;
        /// <summary>
        /// All six box Click handlers raise the same UpDowClick with this control as sender, so a
        /// subscriber cannot tell from sender which box was clicked.
        /// </summary>
        private void txt_Thrd_Click(object sender, EventArgs e)
        {
            if (this.UpDowClick != null)
                this.UpDowClick(this, e);
        }

        private void txt_Ratio_Click(object sender, EventArgs e)
        {
            if (this.UpDowClick != null)
                this.UpDowClick(this, e);
        }

        private void txt_Hold_Click(object sender, EventArgs e)
        {
            if (this.UpDowClick != null)
                this.UpDowClick(this, e);
        }

        private void txt_Attack_Click(object sender, EventArgs e)
        {
            if (this.UpDowClick != null)
                this.UpDowClick(this, e);
        }

        private void txt_Release_Click(object sender, EventArgs e)
        {
            if (this.UpDowClick != null)
                this.UpDowClick(this, e);
        }

        private void txt_Knee_Click(object sender, EventArgs e)
        {
            if (this.UpDowClick != null)
                this.UpDowClick(this, e);
        }

        /// <summary>
        /// The reverse of tBar_Scroll: it turns the box level into a slider position. With
        /// ThrdMaxValue 280 and a level of 6, the slider moves to 274.
        /// </summary>
        private void txt_Thrd_ValueChanged(object sender, EventArgs e)
        {
            this.ThrdValue = this.txt_Thrd.Value;
            // A level of 0 leaves the slider where it was instead of moving it to the ThrdMaxValue
            // position.
            if (this.ThrdValue != 0)
                this.tBar.Value = (int)(this.ThrdMaxValue - this.ThrdValue);
        }

        /// <summary>
        /// RatioValue writes back into txt_Ratio, so this line writes the box's own value back to
        /// it, cut to a whole number.
        /// </summary>
        private void txt_Ratio_ValueChanged(object sender, EventArgs e)
        {
            this.RatioValue = this.txt_Ratio.Value;
        }

        private void txt_Hold_ValueChanged(object sender, EventArgs e)
        {
            this.HoldValue = (uint)this.txt_Hold.Value;
        }

        /// <summary>
        /// Runs only when the index is within 0..Length−1. For example, a seven-entry table with
        /// Value 7 returns here and leaves lbl_Attack unchanged.
        /// </summary>
        private void txt_Attack_ValueChanged(object sender, EventArgs e)
        {
            if (this.txt_Attack == null || this.FixValues == null || this.txt_Attack.Value < 0 || this.txt_Attack.Value >= this.FixValues.Length)
                return;

            // Turns the index into the table entry. AttackValue's setter stores that entry in
            // txt_Attack.Value.
            this.AttackValue = this.FixValues[(int)this.txt_Attack.Value];
            // The quoted '.' is a literal, so the value's digits are padded to four and split
            // before the last one: 125 gives "012.5 mS", 3 gives "000.3 mS", and 12345 gives
            // "1234.5 mS".
            this.lbl_Attack.Text = this.AttackValue.ToString("000'.'0") + " mS";

        }

        /// <summary>
        /// Same index lookup and label format as the attack handler, using the same FixValues
        /// table.
        /// </summary>
        private void txt_Release_ValueChanged(object sender, EventArgs e)
        {
            if (this.txt_Release == null || this.FixValues == null || this.txt_Release.Value < 0 || this.txt_Release.Value >= this.FixValues.Length)
                return;

            this.ReleaseValue = this.FixValues[(int)this.txt_Release.Value];
            this.lbl_Release.Text = this.ReleaseValue.ToString("000'.'0") + " mS";
        }

        private void txt_Knee_ValueChanged(object sender, EventArgs e)
        {
            this.KneeValue = (uint)this.txt_Knee.Value;
        }

        private void txt_Thrd_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The Enter key arrives as '\r', which equals (int)Keys.Enter, 13. Other keys leave
            // the threshold and the slider alone in this handler.
            if (e.KeyChar == (int)Keys.Enter)
            {
                this.ThrdValue = this.txt_Thrd.Value;
                if (this.ThrdValue != 0)
                    this.tBar.Value = (int)(this.ThrdMaxValue - this.ThrdValue);
            }
        }

        /// <summary>
        /// Unlike the threshold box, the four plain boxes resync on every key press, not only on
        /// Enter.
        /// </summary>
        private void txt_Ratio_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.RatioValue = this.txt_Ratio.Value;
        }

        private void txt_Hold_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.HoldValue = (uint)this.txt_Hold.Value;
        }

        /// <summary>
        /// Repeats the attack lookup on every key press, with the same range guard as the change
        /// handler.
        /// </summary>
        private void txt_Attack_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (this.txt_Attack == null || this.FixValues == null || this.txt_Attack.Value < 0 || this.txt_Attack.Value >= this.FixValues.Length)
                return;

            this.AttackValue = this.FixValues[(int)this.txt_Attack.Value];
            this.lbl_Attack.Text = this.AttackValue.ToString("000'.'0") + " mS";
        }

        private void txt_Release_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (this.txt_Release == null || this.FixValues == null || this.txt_Release.Value < 0 || this.txt_Release.Value >= this.FixValues.Length)
                return;

            this.ReleaseValue = this.FixValues[(int)this.txt_Release.Value];
            this.lbl_Release.Text = this.ReleaseValue.ToString("000'.'0") + " mS";
        }

        private void txt_Knee_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.KneeValue = (uint)this.txt_Knee.Value;
        }


        /// <summary>
        /// ByPass按钮事件
        /// </summary>
        [Category("附加属性")]
        [Description("ByPass按钮事件")]
        public event EventHandler ByPassButtonClick;
        /// <summary>
        /// Only forwards the click. IsByPass is not toggled here, so a subscriber has to set it.
        /// </summary>
        private void btn_ByPass_Click(object sender, EventArgs e)
        {
            if (this.ByPassButtonClick != null)
                this.ByPassButtonClick(this, e);
        }

        /// <summary>
        /// Moves the slider when a press lands to the right of its width.
        /// </summary>
        private void c_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.X > this.tBar.Width)
            {
                Point pt = this.tBar.Parent.PointToClient(Control.MousePosition);
                // The pointer is taken in the slider's parent coordinates: a pointer at y 300 puts
                // the slider's top at 260, and x is always reset to 0.
                this.tBar.Location = new Point(0, pt.Y - 40);
            }
        }

        /// <summary>
        /// 点击TrackBar上的画片松开鼠标时触发
        /// </summary>
        [Category("附加属性")]
        [Description("点击TrackBar上的画片松开鼠标时触发")]
        public new event MouseEventHandler BarMouseUp;
        /// <summary>
        /// Forwards the slider's MouseUp, with this control as sender in place of the slider.
        /// </summary>
        private void tBar_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.BarMouseUp != null)
                this.BarMouseUp(this, e);
        }

        /// <summary>
        /// 在TrackBar的滑片上滑动鼠标时触发
        /// </summary>
        [Category("附加属性")]
        [Description("在TrackBar的滑片上滑动鼠标时触发")]
        public new event MouseEventHandler BarMouseMove;
        private void tBar_MouseMove(object sender, MouseEventArgs e)
        {
            // Uses an exact match: the event goes out only while Ctrl alone is held. Ctrl with
            // Shift, or no modifier, sends nothing.
            if (Control.ModifierKeys == Keys.Control)
            {
                if (this.BarMouseMove != null)
                    this.BarMouseMove(this, e);
            }
        }

        private void tBar_MouseWheel(object sender, MouseEventArgs e)
        {//若不设置(HandleMouseWheel == false 滚动滑轨会产生异常）
            // Marks the wheel event handled only while Ctrl alone is held. The cast relies on
            // WinForms passing HandledMouseEventArgs for wheel events.
            if (Control.ModifierKeys == Keys.Control)
                ((HandledMouseEventArgs)(e)).Handled = true;
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }
        //刻度和分割线的重绘
        protected override void OnPaint(PaintEventArgs e)
        {
            // Sets the slider's guide from the top to the bottom of its tick area, at x 6, on
            // every paint.
            this.tBar._startPos = new Point(6, this.tBar.tickBounds.Top);
            this.tBar._endPos = new Point(6, this.tBar.tickBounds.Bottom);

            // Removing the handler before adding it keeps exactly one pLeft_Paint subscription,
            // however many times OnPaint runs.
            this.pLeft.Paint -= this.pLeft_Paint;
            this.pLeft.Paint += this.pLeft_Paint;
        }

        /// <summary>
        /// True when value/divisor, using integer division, leaves 1 after % 16. For divisor 16:
        /// value 16 gives 1, which is true; 256 gives 16, which is false; 272 gives 17, which is
        /// true. A divisor of 0 throws.
        /// </summary>
        private bool Mod(int divisor, int value)
        {
            int i = value / divisor;
            if ((i % 16) == 1)
            {
                return true;
            }
            return false;
        }

        private void pLeft_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Pixels per scale step: a height of 1024 with range 0..1024 and _step 16 gives
            // 1024/(1024/16) = 16.
            float r = this.tBar.Height / ((this.tBar.Maximum - this.tBar.Minimum) / this.tBar._step);
            // Draws nothing when the steps are packed closer than 3 pixels or spread wider than
            // 100.
            if (!((r >= 3 && r <= 100)))
            {
                return;
            }

            // tickValue grows ×16 per pass, so it must start positive. With _step 16 the passes
            // are 16, 256 and 4096, which is three passes.
            int tickValue = this.tBar._step;
            while ((tickValue <= 4096))
            {
                DrawTickLine(g, this.tBar._tickBounds, this.tBar._tickFrequency, tickValue, 0, 0, (int)this.tBar.Minimum,
                         (int)this.tBar.Maximum, this.tBar._tickColor);

                // Numbers are drawn only on passes that Mod accepts and never on the 4096 pass,
                // which draws lines only.
                if (this.Mod(this._tickStep, tickValue) && tickValue < 4096)
                {
                    this.DrawTickText(g, this.tBar._tickBounds, this._tickFrequency, (int)this.ThrdMinValue, (int)this.ThrdMaxValue,
                   this.ForeColor, this.Parent.Font);
                }
                // Each pass multiplies by 16, so only a few passes run before the value passes
                // 4096.
                tickValue = (tickValue * 16);
            }
        }

        //刻度文本
        private void DrawTickText(Graphics g, RectangleF drawRect, int tickFrequency, int minimum, int maximum, Color foreColor, Font font)
        {
            //获取刻度文本对齐方式
            StringFormat sFormat = new StringFormat();
            sFormat.Alignment = StringAlignment.Center;
            sFormat.LineAlignment = StringAlignment.Center;
            // This setting stays on g for all later text drawn in the same paint.
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // Rows start at y 3937 and step upward by tickFrequency until they pass 0. A
            // tickFrequency of 0 keeps i at 3937 forever.
            for (int i = 3937; i >= 0; i = (i - tickFrequency))
            {
                // At 50 or more, the number is shifted and scaled and drawn at x 3 in a fixed
                // colour. Below 50, the plain quarter value is drawn at x 12 in _tickColor.
                if (tickFrequency >= 50)
                {
                    // i/4 has a fraction of only .0, .25, .5 or .75, so rounding to one decimal
                    // never carries into the whole part.
                    decimal d = Convert.ToDecimal(i) / 4;
                    string v_Thrd = d.ToString("00.0");
                    // Dropping the last two characters, the separator and the tenths digit, keeps
                    // the whole part: i 3937 gives 984.25 and so "984".
                    string b = v_Thrd.Substring(0, v_Thrd.Length - 2);
                    // From the example above, 984 − 16 = 968.
                    string s = (Convert.ToDecimal(b) - 16).ToString();

                    // 968/10 gives "96.8", which is drawn at y 3937. The next row, i 3837 with
                    // tickFrequency 100, gives 959 → 943 → "94.3".
                    s = ((Convert.ToDecimal(s)) / 10).ToString();
                    g.DrawString(s, font, new SolidBrush(Color.FromArgb(139,139,77)), 3, (float)i);
                }
                else
                {
                    // Same whole part of i/4 without the shift: i 3937 draws "984".
                    decimal d = Convert.ToDecimal(i) / 4;
                    string v_Thrd = d.ToString("00.0");
                    string s = v_Thrd.Substring(0, v_Thrd.Length - 2);

                    g.DrawString(s, font, new SolidBrush(this._tickColor), 12, (float)i);
                }
            }
        }

        //刻度背景线
        private void DrawTickLine(Graphics g, RectangleF drawRect, int tickFrequency, int smallTickFrequency, float smallX, float smallY, int minimum, int maximum, Color tickColor)
        {
            // Lines are 28 px long when the spacing is exactly 100, and 8 px otherwise.
            int t = (tickFrequency == 100) ? 28 :8;
            // With minimum 0, maximum 1024 and spacing 64, i runs over 0, 64, …, 1024, which is 17
            // lines. A spacing of 0 throws on the %.
            for (int i = (minimum % tickFrequency); (i <= (maximum - minimum)); i = (i + tickFrequency))
            {
                using (SolidBrush tickBrush = new SolidBrush(tickColor))
                {
                    // Each line is 1 px tall, and i is scaled by Height/1024: a 2048-tall area
                    // puts i 64 at Top+128.
                    g.FillRectangle(tickBrush, drawRect.Left, (drawRect.Top + ((drawRect.Height / 1024) * i)), t, 1);
                }
            }

        }

        #endregion Methods

        /// <summary>
        /// 加载时初始化
        /// </summary>
        /// <param name="e"></param>
        private void MyDrcControl_VisibleChanged(object sender, EventArgs e)
        {
            // Runs on every visibility change, hiding as well as showing, and replaces the 4096
            // height set by InitializeComponent.
            this.tBar.Height = 1024;
        }

        /// <summary>
        /// 资源释放
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the null check is what keeps this
            // from throwing.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.flpnl = new System.Windows.Forms.Panel();
            this.btn_ByPass = new MyBaseButton();
            this.txt_Knee = new MyUpDownText();
            this.lbl_Knee = new MyLable();
            this.txt_Release = new MyUpDownText();
            this.lbl_Release = new MyLable();
            this.txt_Attack = new MyUpDownText();
            this.lbl_Attack = new MyLable();
            this.txt_Hold = new MyUpDownText();
            this.lbl_Hold = new MyLable();
            this.txt_Ratio = new MyUpDownText();
            this.lbl_Ratio = new MyLable();
            this.txt_Thrd = new MyUpDownText();
            this.lbl_Thrd = new MyLable();
            this.flowLayoutPanel1 = new System.Windows.Forms.Panel();
            this.pLeft = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.Panel();
            this.tBar = new MyNewTrackBar();
            this.flpnl.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pLeft)).BeginInit();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // flpnl
            // 
            this.flpnl.BackColor = System.Drawing.SystemColors.Window;
            this.flpnl.Controls.Add(this.btn_ByPass);
            this.flpnl.Controls.Add(this.txt_Knee);
            this.flpnl.Controls.Add(this.lbl_Knee);
            this.flpnl.Controls.Add(this.txt_Release);
            this.flpnl.Controls.Add(this.lbl_Release);
            this.flpnl.Controls.Add(this.txt_Attack);
            this.flpnl.Controls.Add(this.lbl_Attack);
            this.flpnl.Controls.Add(this.txt_Hold);
            this.flpnl.Controls.Add(this.lbl_Hold);
            this.flpnl.Controls.Add(this.txt_Ratio);
            this.flpnl.Controls.Add(this.lbl_Ratio);
            this.flpnl.Controls.Add(this.txt_Thrd);
            this.flpnl.Controls.Add(this.lbl_Thrd);
            this.flpnl.Location = new System.Drawing.Point(98, 0);
            this.flpnl.Name = "flpnl";
            this.flpnl.Size = new System.Drawing.Size(240, 270);
            this.flpnl.TabIndex = 2;
            // 
            // btn_ByPass
            // 
            this.btn_ByPass.ActiveForeColor = System.Drawing.SystemColors.HotTrack;
            this.btn_ByPass.BackColor = System.Drawing.Color.Transparent;
            this.btn_ByPass.CurrentImage = null;
            this.btn_ByPass.Font = new System.Drawing.Font("宋体", 9F);
            this.btn_ByPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btn_ByPass.Location = new System.Drawing.Point(0, 189);
            this.btn_ByPass.Name = "btn_ByPass";
            this.btn_ByPass.Size = new System.Drawing.Size(240, 20);
            this.btn_ByPass.TabIndex = 13;
            this.btn_ByPass.Text = "ByPass";
            this.btn_ByPass.Click += new System.EventHandler(this.btn_ByPass_Click);
            // 
            // txt_Knee
            // 
            this.txt_Knee.AttackAndReleaseMode = false;
            this.txt_Knee.BackColor = System.Drawing.Color.Transparent;
            this.txt_Knee.CurrentTimeMode = AppControl.MyUpDownText.SelectTimeMode.TXT;
            this.txt_Knee.Font = new System.Drawing.Font("宋体", 9F);
            this.txt_Knee.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.txt_Knee.Location = new System.Drawing.Point(66, 217);
            this.txt_Knee.MaxValue = ((uint)(10u));
            this.txt_Knee.MinValue = ((uint)(0u));
            this.txt_Knee.Name = "txt_Knee";
            this.txt_Knee.Size = new System.Drawing.Size(169, 20);
            this.txt_Knee.TabIndex = 12;
            this.txt_Knee.Value = ((uint)(0u));
            this.txt_Knee.ValueChanged += new System.EventHandler(this.txt_Knee_ValueChanged);
            this.txt_Knee.Click += new System.EventHandler(this.txt_Knee_Click);
            this.txt_Knee.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_Knee_KeyPress);
            // 
            // lbl_Knee
            // 
            this.lbl_Knee.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Knee.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.lbl_Knee.ForeColor = System.Drawing.Color.Tan;
            this.lbl_Knee.Location = new System.Drawing.Point(0, 217);
            this.lbl_Knee.Name = "lbl_Knee";
            this.lbl_Knee.Size = new System.Drawing.Size(60, 20);
            this.lbl_Knee.TabIndex = 11;
            this.lbl_Knee.Text = "Knee";
            this.lbl_Knee.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt_Release
            // 
            this.txt_Release.AttackAndReleaseMode = true;
            this.txt_Release.BackColor = System.Drawing.Color.Transparent;
            this.txt_Release.CurrentTimeMode = AppControl.MyUpDownText.SelectTimeMode.FIX;
            this.txt_Release.Font = new System.Drawing.Font("宋体", 9F);
            this.txt_Release.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.txt_Release.Location = new System.Drawing.Point(66, 169);
            this.txt_Release.MaxValue = ((uint)(6u));
            this.txt_Release.MinValue = ((uint)(0u));
            this.txt_Release.Name = "txt_Release";
            this.txt_Release.Size = new System.Drawing.Size(169, 20);
            this.txt_Release.TabIndex = 10;
            this.txt_Release.Value = ((uint)(1u));
            this.txt_Release.ValueChanged += new System.EventHandler(this.txt_Release_ValueChanged);
            this.txt_Release.Click += new System.EventHandler(this.txt_Release_Click);
            this.txt_Release.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_Release_KeyPress);
            // 
            // lbl_Release
            // 
            this.lbl_Release.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Release.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.lbl_Release.ForeColor = System.Drawing.Color.Tan;
            this.lbl_Release.Location = new System.Drawing.Point(0, 169);
            this.lbl_Release.Name = "lbl_Release";
            this.lbl_Release.Size = new System.Drawing.Size(65, 20);
            this.lbl_Release.TabIndex = 9;
            this.lbl_Release.Text = "Release";
            this.lbl_Release.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt_Attack
            // 
            this.txt_Attack.AttackAndReleaseMode = true;
            this.txt_Attack.BackColor = System.Drawing.Color.Transparent;
            this.txt_Attack.CurrentTimeMode = AppControl.MyUpDownText.SelectTimeMode.FIX;
            this.txt_Attack.Font = new System.Drawing.Font("宋体", 9F);
            this.txt_Attack.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.txt_Attack.Location = new System.Drawing.Point(66, 121);
            this.txt_Attack.MaxValue = ((uint)(6u));
            this.txt_Attack.MinValue = ((uint)(0u));
            this.txt_Attack.Name = "txt_Attack";
            this.txt_Attack.Size = new System.Drawing.Size(169, 20);
            this.txt_Attack.TabIndex = 8;
            this.txt_Attack.Value = ((uint)(0u));
            this.txt_Attack.ValueChanged += new System.EventHandler(this.txt_Attack_ValueChanged);
            this.txt_Attack.Click += new System.EventHandler(this.txt_Attack_Click);
            this.txt_Attack.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_Attack_KeyPress);
            // 
            // lbl_Attack
            // 
            this.lbl_Attack.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Attack.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.lbl_Attack.ForeColor = System.Drawing.Color.Tan;
            this.lbl_Attack.Location = new System.Drawing.Point(0, 121);
            this.lbl_Attack.Name = "lbl_Attack";
            this.lbl_Attack.Size = new System.Drawing.Size(65, 20);
            this.lbl_Attack.TabIndex = 7;
            this.lbl_Attack.Text = "Attack";
            this.lbl_Attack.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt_Hold
            // 
            this.txt_Hold.AttackAndReleaseMode = false;
            this.txt_Hold.BackColor = System.Drawing.Color.Transparent;
            this.txt_Hold.CurrentTimeMode = AppControl.MyUpDownText.SelectTimeMode.TXT;
            this.txt_Hold.Font = new System.Drawing.Font("宋体", 9F);
            this.txt_Hold.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.txt_Hold.Location = new System.Drawing.Point(66, 73);
            this.txt_Hold.MaxValue = ((uint)(100u));
            this.txt_Hold.MinValue = ((uint)(0u));
            this.txt_Hold.Name = "txt_Hold";
            this.txt_Hold.Size = new System.Drawing.Size(169, 20);
            this.txt_Hold.TabIndex = 6;
            this.txt_Hold.Value = ((uint)(0u));
            this.txt_Hold.ValueChanged += new System.EventHandler(this.txt_Hold_ValueChanged);
            this.txt_Hold.Click += new System.EventHandler(this.txt_Hold_Click);
            this.txt_Hold.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_Hold_KeyPress);
            // 
            // lbl_Hold
            // 
            this.lbl_Hold.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Hold.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.lbl_Hold.ForeColor = System.Drawing.Color.Tan;
            this.lbl_Hold.Location = new System.Drawing.Point(0, 73);
            this.lbl_Hold.Name = "lbl_Hold";
            this.lbl_Hold.Size = new System.Drawing.Size(65, 20);
            this.lbl_Hold.TabIndex = 5;
            this.lbl_Hold.Text = "Hold";
            this.lbl_Hold.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt_Ratio
            // 
            this.txt_Ratio.AttackAndReleaseMode = false;
            this.txt_Ratio.BackColor = System.Drawing.Color.Transparent;
            this.txt_Ratio.CurrentTimeMode = AppControl.MyUpDownText.SelectTimeMode.TXT;
            this.txt_Ratio.Font = new System.Drawing.Font("宋体", 9F);
            this.txt_Ratio.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.txt_Ratio.Location = new System.Drawing.Point(66, 27);
            this.txt_Ratio.MaxValue = ((uint)(25u));
            this.txt_Ratio.MinValue = ((uint)(0u));
            this.txt_Ratio.Name = "txt_Ratio";
            this.txt_Ratio.Size = new System.Drawing.Size(169, 20);
            this.txt_Ratio.TabIndex = 4;
            this.txt_Ratio.Value = ((uint)(8u));
            this.txt_Ratio.ValueChanged += new System.EventHandler(this.txt_Ratio_ValueChanged);
            this.txt_Ratio.Click += new System.EventHandler(this.txt_Ratio_Click);
            this.txt_Ratio.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_Ratio_KeyPress);
            // 
            // lbl_Ratio
            // 
            this.lbl_Ratio.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Ratio.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.lbl_Ratio.ForeColor = System.Drawing.Color.Tan;
            this.lbl_Ratio.Location = new System.Drawing.Point(0, 27);
            this.lbl_Ratio.Name = "lbl_Ratio";
            this.lbl_Ratio.Size = new System.Drawing.Size(65, 20);
            this.lbl_Ratio.TabIndex = 3;
            this.lbl_Ratio.Text = "Ratio";
            this.lbl_Ratio.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt_Thrd
            // 
            this.txt_Thrd.AttackAndReleaseMode = false;
            this.txt_Thrd.BackColor = System.Drawing.Color.Transparent;
            this.txt_Thrd.CurrentTimeMode = AppControl.MyUpDownText.SelectTimeMode.TXT;
            this.txt_Thrd.Font = new System.Drawing.Font("宋体", 9F);
            this.txt_Thrd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.txt_Thrd.Location = new System.Drawing.Point(66, -23);
            this.txt_Thrd.MaxValue = ((uint)(280u));
            this.txt_Thrd.MinValue = ((uint)(0u));
            this.txt_Thrd.Name = "txt_Thrd";
            this.txt_Thrd.Size = new System.Drawing.Size(169, 20);
            this.txt_Thrd.TabIndex = 2;
            this.txt_Thrd.Value = ((uint)(6u));
            this.txt_Thrd.ValueChanged += new System.EventHandler(this.txt_Thrd_ValueChanged);
            this.txt_Thrd.Click += new System.EventHandler(this.txt_Thrd_Click);
            this.txt_Thrd.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_Thrd_KeyPress);
            // 
            // lbl_Thrd
            // 
            this.lbl_Thrd.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Thrd.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.lbl_Thrd.ForeColor = System.Drawing.Color.Tan;
            this.lbl_Thrd.Location = new System.Drawing.Point(0, -23);
            this.lbl_Thrd.Name = "lbl_Thrd";
            this.lbl_Thrd.Size = new System.Drawing.Size(65, 20);
            this.lbl_Thrd.TabIndex = 1;
            this.lbl_Thrd.Text = "Thrd";
            this.lbl_Thrd.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.pLeft);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(30, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(50, 270);
            this.flowLayoutPanel1.TabIndex = 3;
            this.flowLayoutPanel1.Visible = false;
            // 
            // pLeft
            // 
            this.pLeft.Location = new System.Drawing.Point(0, 0);
            this.pLeft.Name = "pLeft";
            this.pLeft.Size = new System.Drawing.Size(50, 270);
            this.pLeft.TabIndex = 0;
            this.pLeft.TabStop = false;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel2.Controls.Add(this.tBar);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(32, 270);
            this.flowLayoutPanel2.TabIndex = 4;
            // 
            // tBar
            // 
            this.tBar.Location = new System.Drawing.Point(0, 166);
            this.tBar.Maximum = 1024;
            this.tBar.Name = "tBar";
            this.tBar.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.tBar.Size = new System.Drawing.Size(129, 4096);
            this.tBar.SmallChange = 0;
            this.tBar.TabIndex = 5;
            this.tBar.TickFrequency = ((uint)(1u));
            this.tBar.Scroll += new System.EventHandler(this.tBar_Scroll);
            this.tBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tBar_MouseMove);
            this.tBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tBar_MouseUp);
            // 
            // MyDrcControl
            // 
            this.Controls.Add(this.flpnl);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.flowLayoutPanel2);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(339, 270);
            this.VisibleChanged += new System.EventHandler(this.MyDrcControl_VisibleChanged);
            this.flpnl.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pLeft)).EndInit();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code
        /// <summary>
        /// SetLableText finds these boxes by the name "txt_" plus the parameter name, so renaming
        /// one breaks Text parsing for that parameter.
        /// </summary>
        private MyUpDownText txt_Thrd;
        private MyUpDownText txt_Ratio;
        private MyLable lbl_Thrd;
        private MyLable lbl_Ratio;
        private MyLable lbl_Hold;
        private MyUpDownText txt_Hold;
        private MyLable lbl_Attack;
        private MyUpDownText txt_Attack;
        private MyLable lbl_Release;
        private MyUpDownText txt_Release;
        private MyLable lbl_Knee;
        private MyUpDownText txt_Knee;
        private IContainer components;
        private MyBaseButton btn_ByPass;
        private Panel flpnl;
        /// <summary>
        /// Lives inside flowLayoutPanel1, which InitializeComponent creates hidden, so its scale
        /// shows only once that panel is made visible.
        /// </summary>
        private PictureBox pLeft;
        /// <summary>
        /// Its position runs opposite to the threshold level, as ThrdMaxValue − level. tBar_Scroll
        /// and the threshold box handlers each convert in one direction.
        /// </summary>
        private MyNewTrackBar tBar;
        private Panel flowLayoutPanel1;
        private Panel flowLayoutPanel2;
    }
}
