/*
 * Combines an icon box, a track bar, a numeric text box and two buttons into one row control that
 * keeps the bar and the text showing the same number. Most property setters store a field and push
 * the value into tBar or upDowTxt. SetControlSize places the children from Width, LocationX and
 * UpDownTextWith; it runs at construction and on each resize. Scrolling, the wheel and the arrow
 * keys move tBar and copy its value into the text box, and edits in the text box move tBar back.
 * The _activity flag, set by user actions, gates ValueChanged from scrolling and the forwarded bar
 * mouse events, and OnPaint draws a title line or box, value labels and tick lines around the
 * bar's pixel span.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.ComponentModel;
namespace AppControl
{
  ///自定义收缩空间：文本框+拉杆作为一个整体
  public class MyNiceTextBar : UserControl,IText
  {
    #region 自定义变量
    /////滑动条在X轴的起始位置
    private int _locationX = 6; 
    /////控件的值
    private float _value = 0f;
    /////控件的最大值
    private float _maxValue = 100;
    /////控件的最小值
    private float _minValue = 0;
    /////滑块位置 
    private TickStyle _tickStyle = TickStyle.BottomRight;
    /////滑块间隔
    private int _tickFrequency = 1;
    /////文本框宽度
    private int _upDownTextWith = 80;
    /////滑块微调值
    private float _smallChange = 0;
    /////文本框显示的小数点位数
    private int _places = 0;
    /////标题是否可见
    private bool _titleVisible = true;
    /////滑块步进值
    private int _tickLargeStep = 100;
    /////文本颜色
    private Color _textColor = Color.Black;
    /////标题框颜色
    private Color _titleBoxColor = Color.FromArgb(248, 248, 248);
    /// <summary>
    /// 静音值，为0false（有声音），为1true（静音）
    /// </summary>
    private byte _muteValue = 0;
    ///// <summary>
    ///// 相位值，为0false，为1true（反相）
    ///// </summary>
    private byte _phaseValue = 0;
    /////显示静音按钮
    private bool _showMuteButton = true;
    ///是否显示反相按钮
    private bool _showInvertButton = true;
    /////刻度样式是否为精细
    private TickMode _tickType = TickMode.Standard;
    /////标题样式
    private TitleMode _titleType = TitleMode.Box;
    /////刻度颜色
    private Color _tickColor = Color.Black;
    /////滑块步进值
    private int _tickStep = 5;
    /////是否显示小喇叭
    private bool _showSpeak = true;
    /////按钮的字体颜色
    private Color _buttonFontColor = Color.White;
    /////按钮的字体
    private Font _buttonFont = new Font("宋体", 12.0f);
    /////是否显示按钮边框
    private bool _showBtnBorder = true;
    /////标题的字体
    private Font _textFont = new Font("宋体", 12.0f);
    /////是否只读
    private bool _readonly = false;
    /////用来控制身份标识的
    private string _controlIndex;
    /////通道序号
    private int _channelId;
    /////通道名称
    private string _channelName;
    /////通道所属的模块地址
    private int _modAddr;
    /////控件的边框样式
    private BorderStyle _borderStyle = BorderStyle.None;
    /////按钮背景色
    private Color _btnColor = Color.FromArgb(248, 248, 248);
    /////指示附加属性控件是否设置为焦点控件
    private bool _activity = false;
    #endregion

    #region 静音和反相
    /// <summary>
    /// 静音时颜色
    /// </summary>
    [Description("静音时颜色"), Category("附加属性")]
    public Color MuteColor { get; set; }

    /// <summary>
    /// 反相时颜色
    /// </summary>
    [Description("反相时颜色"), Category("附加属性")]
    public Color PhaseColor { get; set; }
    #endregion

    #region 附加属性
    /// <summary>
    /// Set by both LostFocus handlers and cleared by a mouse down or by any key reaching
    /// ProcessCmdKey. While it is true, the next arrow key is not used to move the bar, so only the
    /// first key after a focus loss is passed on unhandled.
    /// </summary>
    private bool _lostfocus = false;
    #endregion
    private System.ComponentModel.IContainer components;
    private MyBaseButton btn_Mute;
    private MyBaseButton btn_Phase;
    /// <summary>
    /// Created with components as its container, so Dispose releases it through components.
    /// </summary>
    private ImageList img;
    private MyUpDownText upDowTxt;
    /// <summary>
    /// The bar's Value, Minimum, Maximum and TickFrequency are the numbers OnPaint, the wheel and
    /// the arrow keys work from, rather than the fields of this class.
    /// </summary>
    private MyNewTrackBar tBar;
    private PictureBox pLeft;
    #region 构造函数
    /// <summary>
    /// 构造函数
    /// </summary>
    public MyNiceTextBar()
    {
      // SetControlSize reads the child controls, so it must run after InitializeComponent has
      // created them.
      InitializeComponent();
      this.SetControlSize();
    }
    #endregion

    #region Public Properties
    #region 自定义属性集
    /// <summary>
    /// 滑动条在X轴的起始位置
    /// </summary>
    public int LocationX
    {
      get { return _locationX; }
      // Only stored. The bar and icon move to the new start position at the next SetControlSize,
      // which runs on the next resize.
      set { _locationX = value; }
    }

    /// <summary>
    /// 刻度样式
    /// </summary>
    [Description("刻度样式")]
    [Category("附加属性")]
    [DefaultValue(typeof(TickMode), "Standard")]
    public TickMode TickType
    {
      get { return _tickType; }
      // Read by OnPaint to pick the tick line height. Nothing here invalidates the control, so a
      // change shows at the next repaint.
      set { _tickType = value; }
    }

    /// <summary>
    /// 文本
    /// </summary>
    [Category("附加属性")]
    [Description("文本")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override string Text
    {
      // Overridden so the designer shows and saves it. SetControlSize uses an empty or null Text
      // to leave 20 more pixels for the bar.
      get { return base.Text; }
      set { base.Text = value; }
    }

    /// <summary>
    /// 标题样式
    /// </summary>
    [Description("标题样式")]
    [Category("附加属性")]
    [DefaultValue(typeof(TitleMode), "Box")]
    public TitleMode TitleType
    {
      get { return _titleType; }
      // Line makes OnPaint hide the icon box and draw a thin title line instead of the box
      // outline.
      set { _titleType = value; }
    }

    /// <summary>
    /// 自定义SetFocus方法
    /// </summary>
    public void SetFocus()
    {
      // Focus then Select puts the caret in the text box, so arrow keys reach this control's
      // ProcessCmdKey.
      upDowTxt.Focus();
      upDowTxt.Select();
    }

    /// <summary>
    /// 标题框颜色
    /// </summary>
    [Description("标题框颜色")]
    [Category("附加属性")]
    [DefaultValue(typeof(Color), "248, 248, 248")]
    public Color TitleBoxColor
    {
      get { return _titleBoxColor; }
      set
      {
        // OnPaint compares this colour with the 248,248,248 grey. The grey gives a 4-pixel title
        // line and a 1.5-point downward tick shift; any other colour gives an 8-pixel line.
        _titleBoxColor = value;
      }
    }

    /// <summary>
    /// 文本颜色
    /// </summary>
    [Description("文本颜色")]
    [Category("附加属性")]
    [DefaultValue(typeof(Color), "Black")]
    public Color TextColor
    {
      get { return _textColor; }
      set
      {
        _textColor = value;
      }
    }

    /// <summary>
    /// 标题字体
    /// </summary>
    [Description("标题字体")]
    [Category("附加属性")]
    [DefaultValue(typeof(Font), "宋体")]
    public Font TextFont
    {
      get { return _textFont; }
      set
      {
        // Used as the font of the value labels drawn in DrawTickText.
        _textFont = value;
      }
    }

    /// <summary>
    /// 单位
    /// </summary>
    [Category("附加属性")]
    [Description("单位")]
    [DefaultValue("")]
    public string Unit
    {
      // Passed straight through to the text box; no copy is kept here.
      get { return this.upDowTxt.Unit; }
      set { this.upDowTxt.Unit = value; }
    }

    /// <summary>
    /// 设置和获取是否显示只读TextBox框
    /// </summary>
    [Category("附加属性")]
    [Description("只读")]
    [DefaultValue(false)]
    public bool ReadOnly
    {
      get { return _readonly; }
      set
      {
        // Both branches just mirror value into the text box and the field. ReadOnly also makes the
        // mouse-down handlers return before they focus the text box.
        if (value == true)
        {
          this.upDowTxt.ReadOnly = true;
          this._readonly = true;
        }
        else
        {
          this.upDowTxt.ReadOnly = false;
          this._readonly = false;
        }
      }
    }

    /// <summary>
    /// 设置和获取控件的最大值
    /// </summary>
    [Category("附加属性")]
    [Description("最大值")]
    public float MaxValue
    {
      get { return _maxValue; }
      set
      {
        // Keeps the field, the bar and the text box on the same upper limit. The current Value is
        // not clamped. Set MaxValue before Value, because the Value setter checks against this
        // field.
        _maxValue = value;
        tBar.Maximum = value;
        this.upDowTxt.MaxValue = value;
      }
    }

    /// <summary>
    /// 设置和获取控件的最小值
    /// </summary>
    [Category("附加属性")]
    [Description("最小值")]
    public float MinValue
    {
      get { return _minValue; }
      set
      {
        // Same three-way sync as MaxValue, for the lower limit.
        _minValue = value;
        tBar.Minimum = value;
        this.upDowTxt.MinValue = value;
      }
    }

    /// <summary>
    /// 控件滑块的值
    /// </summary>
    [Description("控件滑块的值")]
    [Category("附加属性")]
    public float Value
    {
      get { return _value; }
      set
      {
        // Range check against the fields, inclusive at both ends. Getter returns _value, which
        // only this setter writes; scrolling, the wheel and arrow keys move tBar and the text but
        // leave _value as it was.
        if (value >= MinValue && value <= MaxValue)
        {
          _value = value;
          tBar.Value = value;
          this.upDowTxt.Value = value;
        }
        else
        {
          // Out-of-range input keeps _value and puts the bar back on it. Example: with range
          // 0..100 and _value 40, assigning 150 leaves 40 and sets tBar.Value to 40.
          tBar.Value = this._value;//显示原值 
        }
      }
    }

    /// <summary>
    /// 指示在TrackBar的哪些位置显示刻度
    /// </summary>
    [Description("指示在TrackBar哪些位置显示刻度")]
    [Category("附加属性")]
    public TickStyle TickStyle
    {
      get { return _tickStyle; }
      set
      {
        _tickStyle = value;
        // The bar's TickStyle also places the value labels: y 20 for BottomRight, y 1 otherwise;
        // and the field picks the tick offsets in OnPaint.
        tBar.TickStyle = value;
      }
    }

    /// <summary>
    /// 指示在TrackBar的刻度线之间的位置数
    /// </summary>
    [Description("指示在TrackBar刻度线间的位置数")]
    [Category("附加属性")]
    public int TickFrequency
    {
      get { return _tickFrequency; }
      set
      {
        _tickFrequency = value;
        // Sets the same bar property as TickStep. That bar value is the wheel step and the pixel
        // spacing of the grey lines in DrawTickText.
        tBar.TickFrequency = value;
      }
    }

    /// <summary>
    /// 指示多少个间隔画一刻度
    /// </summary>
    [Description("指示多少个间隔画一刻度")]
    [Category("附加属性")]
    public int TickStep
    {
      get { return _tickStep; }
      set
      {
        _tickStep = value;
        // Writes tBar.TickFrequency, not a separate bar property. Whichever of TickStep and
        // TickFrequency is set last decides the bar spacing, while each getter still returns its
        // own field.
        tBar.TickFrequency = value;
      }
    }

    /// <summary>
    /// UpDownText的宽度
    /// </summary>
    [Category("附加属性")]
    [Description("UpDownText的宽度")]
    public int UpDownTextWith
    {
      get { return _upDownTextWith; }
      set
      {
        _upDownTextWith = value;
        // Only the width is applied now. SetControlSize also uses this value as the text box Left
        // and subtracts it from the bar width, and that happens at the next resize.
        upDowTxt.Width = value;
      }
    }

    /// <summary>
    /// 滑块为响应键盘输入（箭头键）而移动的位置数
    /// </summary>
    [Category("附加属性")]
    [Description("滑块为响应键盘输入（箭头键）而移动的位置数")]
    public float SmallChange
    {
      get { return _smallChange; }
      set
      {
        _smallChange = value;
        // Also the arrow-key step in ProcessCmdKey, truncated to int there. With the default 0 the
        // arrow keys are still consumed but do not move the bar; 2.5 moves it by 2.
        upDowTxt.UpDown = value;
      }
    }

    /// <summary>
    /// 文本专门使用的属性，设置显示小数位的位数
    /// </summary>
    [Description("指定显示的小数位")]
    [Category("附加属性")]
    [DefaultValue(0)]
    public virtual int Places
    {
      get { return this._places; }
      set
      {
        this._places = value;
        // Decimal places are handled entirely by the text box; this class only keeps a copy of the
        // value.
        this.upDowTxt.Places = value;//小数点位数的显示放到控件范围内 
      }
    }

    /// <summary>
    /// 要不要隐藏控件中的标题
    /// </summary>
    [Description("指示是否隐藏标题")]
    [DefaultValue(true)]
    [Category("附加属性")]
    public bool TitleVisible
    {
      get { return _titleVisible; }
      set { _titleVisible = value; }
    }

    /// <summary>
    /// 用来控制身份标识的
    /// 如果确定控件所属模块就可以写成——“模块地址_序号”
    /// 如果不能确定模块地址，就可以用滑块控件的类型和序号，如果滑块控件没有类型，必须从属性中添加类型
    /// </summary>
    [Category("附加属性")]
    [Description("表示该控件的身份标识")]
    public string ControlIndex
    {
      get { return _controlIndex; }
      set { _controlIndex = value; }
    }

    /// <summary>
    /// 通道序号
    /// </summary>
    [Description("通道序号")]
    [Category("附加属性")]
    public int ChannelId
    {
      get { return _channelId; }
      set { _channelId = value; }
    }

    /// <summary>
    /// 通道名称
    /// </summary>
    [Category("附加属性")]
    [Description("通道名称")]
    public string ChannelName
    {
      get { return _channelName; }
      set { _channelName = value; }
    }

    /// <summary>
    /// 模块地址
    /// </summary>
    [Category("附加属性")]
    [Description("模块地址")]
    public int ModAddr
    {
      get { return _modAddr; }
      set { _modAddr = value; }
    }

    /// <summary>
    /// 控件的边框样式
    /// </summary>
    [Category("附加属性")]
    [Description("控件中的边框样式")]
    public BorderStyle BorderStyle
    {
      get { return _borderStyle; }
      set
      {
        // The base BackColor is first set to TitleBoxColor. None and Fixed3D then overwrite it
        // with the 248,248,248 grey. Only FixedSingle is passed on to the base border, and other
        // values leave the base border as it was.
        _borderStyle = value;
        base.BackColor = this.TitleBoxColor;
        switch (value)
        {
          case BorderStyle.None:
            base.BackColor = Color.FromArgb(248, 248, 248);
            break;
          case BorderStyle.Fixed3D:
            base.BackColor = Color.FromArgb(248, 248, 248);
            break;
          case BorderStyle.FixedSingle:
            base.BorderStyle = BorderStyle.FixedSingle;
            break;
        }
      }
    }

    /// <summary>
    /// 背景色
    /// </summary>
    public Color BackColor
    {
      get { return base.BackColor; }
      set
      {
        base.BackColor = value;
      }
    }

    /// <summary>
    /// 控件中的TrackBar
    /// </summary>
    [Description("控件中的TrackBar")]
    [Category("附加属性")]
    public MyNewTrackBar TkBar
    {
      // Changes made through this reference skip the fields here. For example, setting
      // TkBar.Maximum leaves _maxValue, and with it the Value range check, unchanged.
      get { return tBar; }
    }

    /// <summary>
    /// 控件中的MyUpDownText
    /// </summary>
    [Category("附加属性")]
    [Description("控件中的MyUpDownText")]
    public MyUpDownText UpDownText
    {
      get { return this.upDowTxt; }
    }

    /// <summary>
    /// 显示或隐藏文本右边的上下按钮
    /// </summary>
    [Description("是否显示文本的上下微调按钮")]
    [Category("附加属性")]
    public bool ShowUpDown
    {
      get { return this.upDowTxt.DisplyUpDown; }
      // Decides which text box property tBar_Scroll writes: UpDownValue when the buttons show,
      // Value otherwise.
      set { this.upDowTxt.DisplyUpDown = value; }
    }

    /// <summary>
    /// 显示最小值时用来替换原文本的字符串
    /// </summary>
    [Category("附加属性")]
    [Description("显示最小值时用来替换原文本的字符串")]
    [DefaultValue("")]
    public string MinValueText
    {
      get { return this.upDowTxt.MinValueText; }
      set { this.upDowTxt.MinValueText = value; }
    }

    /// <summary>
    /// 拉杆上刻度值的最大格的刻度步进
    /// </summary>
    [Category("附加属性")]
    [Description("刻度最大格步进值")]
    [DefaultValue(100)]
    public int TickLargeStep
    {
      get { return _tickLargeStep; }
      set
      {
        _tickLargeStep = value;
        // OnPaint uses the bar's TickLargeStep twice. The pixel span divided by it gives the
        // number of label intervals, and half of it is the value step between tick lines.
        tBar.TickLargeStep = value;
      }
    }

    /// <summary>
    /// 指示该控件是否显示静音静音按钮
    /// </summary>
    [DefaultValue(true)]
    [Description("是否显示静音(Mute)按钮")]
    [Category("附加属性")]
    public bool ShowMuteButton
    {
      get { return _showMuteButton; }
      set { _showMuteButton = value; }
    }

    /// <summary>
    /// 指示该控件是否显示反相按钮
    /// </summary>
    [DefaultValue(true)]
    [Description("是否显示反相(Invert)按钮")]
    [Category("附加属性")]
    public bool ShowInvertButton
    {
      get { return _showInvertButton; }
      set { _showInvertButton = value; }
    }

    /// <summary>
    /// 指示当前按钮的静音状态
    /// </summary>
    [DefaultValue(typeof(Byte), "0")]
    [Category("附加属性")]
    [Description("指示当前是否静音模式")]
    public byte MuteValue
    {
      get { return _muteValue; }
      // Only this setter writes the field. A Mute click raises MuteButtonClick without changing
      // it.
      set { _muteValue = value; }
    }

    /// <summary>
    /// 指示当前按钮的反相状态
    /// </summary>
    [Description("指示当前是否反相模式")]
    [Category("附加属性")]
    [DefaultValue(typeof(Byte), "0")]
    public byte PhaseValue
    {
      get { return _phaseValue; }
      set { _phaseValue = value; }
    }

    /// <summary>
    /// 按钮背景色
    /// </summary>
    [Category("附加属性")]
    [DefaultValue(typeof(Color), "248,248,248")]
    [Description("静音和反相按钮背景色")]
    public Color ButtonColor
    {
      get { return _btnColor; }
      // Only stored. The button BodyColor is updated by ButtonImage, not here.
      set { _btnColor = value; }
    }

    /// <summary>
    /// 按钮字的颜色
    /// </summary>
    [Category("附加属性")]
    [DefaultValue(typeof(Color), "White")]
    [Description("按钮的字体颜色")]
    public Color ButtonFontColor
    {
      get { return _buttonFontColor; }
      set { _buttonFontColor = value; }
    }

    /// <summary>
    /// 按钮的字体大小
    /// </summary>
    [DefaultValue(typeof(Color), "White")]
    [Description("按钮的字体")]
    [Category("附加属性")]
    public Font ButtonFont
    {
      get { return _buttonFont; }
      set { _buttonFont = value; }
    }

    /// <summary>
    /// 指示拉杆控件的按钮是否显示为图片样式
    /// </summary>
    [Description("指示拉杆控件按钮是否显示图片样式")]
    [Category("附加属性")]
    public bool ShowBtnBorder
    {
      get { return _showBtnBorder; }
      set { _showBtnBorder = value; }
    }

    /// <summary>
    /// 指示浮动音量控件背景是否为按钮背景
    /// </summary>
    [Category("附加属性")]
    [Description("指示拉杆控件按钮是否显示图片样式")]
    public bool ButtonImage
    {
      // True exactly when the button colour is the 248,248,248 grey. The setter picks that grey or
      // SystemColors.Control and pushes it to both buttons at once.
      get { return _btnColor == Color.FromArgb(248, 248, 248); }
      set
      {
        if (value)
        {
          _btnColor = Color.FromArgb(248, 248, 248);
        }
        else
        {
          _btnColor = SystemColors.Control;
        }
        btn_Mute.BodyColor = _btnColor;
        btn_Phase.BodyColor = _btnColor;
      }
    }

    /// <summary>
    /// 指示控件是否当前的活动控件
    /// </summary>
    [DefaultValue(false)]
    [Description("指示控件是否当前的活动控件")]
    [Category("附加属性")]
    public bool Activity
    {
      get { return this._activity; }
      // Mirrors the internal flag. This setter is the only code in the class that can clear it
      // once a user action has set it.
      set { this._activity = value; }
    }

    /// <summary>
    /// 拉杆轴颜色
    /// </summary>
    [Category("附加属性")]
    [Description("拉杆轴颜色")]
    public Color TrackBarBackColor
    {
      get { return tBar.BackColor; }
      set { tBar.BackColor = value; }
    }

    /// <summary>
    /// 拉杆经过后杆的颜色
    /// </summary>
    [Description("拉杆经过后杆的颜色")]
    [Category("附加属性")]
    public Color TrackBarColor
    {
      get { return tBar.TrackColor; }
      // Also the pen colour of the title line and box that OnPaint draws.
      set { tBar.TrackColor = value; }
    }

    /// <summary>
    /// 是否显示小喇叭图片
    /// </summary>
    [Description("是否显示小喇叭图片")]
    [Category("附加属性")]
    public bool ShowSpeak
    {
      get { return _showSpeak; }
      set
      {
        _showSpeak = value;
        // Visibility changes at once, but the bar's shift past the 30-pixel icon slot waits for
        // the next SetControlSize.
        pLeft.Visible = _showSpeak;
      }
    }
    #endregion

    /// <summary>
    /// 获取标题的文本值
    /// </summary>
    /// <returns></returns>
    public string GetLableText()
    {
      // Reads the same base.Text as the Text property.
      string lableText = base.Text;
      return lableText;
    }

    /// <summary>
    /// 设置标题的文本
    /// </summary>
    /// <param name="NameAndTexts"></param>
    public void SetLableText(string NameAndTexts)
    {
      // Changes the text only. The bar width that depends on empty or non-empty Text is not
      // recalculated until a resize.
      base.Text = NameAndTexts;
    }
    #endregion

    #region Private Methods 和标题和Text属性相关的
    /// <summary>
    /// 控件中控件的大小变化
    /// </summary>
    private void SetControlSize()
    {
      // The text box Left and Width both take UpDownTextWith, 80 by default.
      upDowTxt.Left = this.UpDownTextWith;
      upDowTxt.Width = this.UpDownTextWith;
      if (this.Text == "" || this.Text == null)
      {
        if (ShowSpeak)
        {
          pLeft.Visible = true;
          pLeft.Left = this.LocationX;
          // Example at Width 600, LocationX 6 and default text width: the icon sits at 6 and the
          // bar starts at 36.
          int wid = pLeft.Left + 30;  ////小图标占用30个位置，只在滑块偏后的位置显示
          tBar.Left = wid;
          // Continuing the example: 600 − 36 − 80 − 160 = 324, the designer's bar width. This
          // branch keeps 20 more pixels than the non-empty Text branches below.
          tBar.Width = this.Width - wid - this.UpDownTextWith - 160;
        }
        else
        {
          pLeft.Visible = false;
          pLeft.Left = 0;
          tBar.Left = this.LocationX;
          // Without the icon the bar starts at LocationX. At Width 600 the bar width is 600 − 6 −
          // 80 − 180 = 334.
          tBar.Width = this.Width - this.LocationX - this.UpDownTextWith - 180;
        }
      }
      else
      {
        if (ShowSpeak)
        {
          pLeft.Visible = true;
          pLeft.Left = LocationX;
          int wid = pLeft.Left + 30;  ////小图标占用30个位置，只在滑块偏后的位置显示
          tBar.Left = wid;
          // With a title and the icon: 600 − 36 − 80 − 180 = 304.
          tBar.Width = this.Width - wid - this.UpDownTextWith - 180;
        }
        else
        {
          pLeft.Visible = false;
          pLeft.Left = LocationX;
          tBar.Left = this.LocationX;
          tBar.Width = this.Width - LocationX - this.UpDownTextWith - 180;
        }
      }
      // Buttons are right-aligned with a 3-pixel margin and a 5-pixel gap. At Width 600, Mute
      // lands at 600 − 50 − 3 = 547 and Invert at 547 − 5 − 50 = 492, matching the designer
      // positions.
      btn_Mute.Left = this.Width - btn_Mute.Width - 3;
      this.btn_Phase.Left = btn_Mute.Left - 5 - btn_Phase.Width;
    }
    #endregion

    #region Protected and Private Methods
    /// <summary>
    /// 重写大小改变方法
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSizeChanged(EventArgs e)
    {
      try
      {
        // A height under 25 becomes 30, and a width under 40 becomes 180. Assigning Height or
        // Width here raises a nested size change, which runs this method again with the corrected
        // size.
        if (this.Height < 25) { this.Height = 30; }
        if (this.Width < 40) { this.Width = 180; }
        this.SetControlSize();
      }
      catch { }//检测错误，保证用户可以只操作属性栏
      // Runs even when layout throws, so size-change handlers still see the event.
      base.OnSizeChanged(e);
    }

    /// <summary>
    /// 点击静音按钮
    /// </summary>
    [Description("Mute按钮事件")]
    [Category("附加属性")]
    public event EventHandler MuteButtonClick;

    /// <summary>
    /// 静音按钮的响应事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btn_Mute_Click(object sender, EventArgs e)
    {
      // _activity is set only when a handler is attached, so a click with no subscriber does not
      // open the ValueChanged and bar-mouse gates.
      if (MuteButtonClick != null)
      {
        this._activity = true;
        MuteButtonClick(sender, e);//触发事件
      }
    }

    /// <summary>
    /// 点击反相按钮
    /// </summary>
    [Category("附加属性")]
    [Description("反相按钮事件")]
    public event EventHandler PhaseButtonClick;

    /// <summary>
    /// 反相按钮的响应事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btn_Phase_Click(object sender, EventArgs e)
    {
      if (PhaseButtonClick != null)
      {
        this._activity = true;
        PhaseButtonClick(sender, e);//触发事件
      }
    }

    /// <summary>
    /// 控件的Value值改变触发的事件
    /// </summary>
    [Description("控件的Value值改变时触发")]
    [Category("附加属性")]
    public event EventHandler ValueChanged;

    /// <summary>
    /// 文本改变时，滑块位置跟着改变
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tBar_Scroll(object sender, EventArgs e)
    {
      //还要判断是否显示框右边的上下按钮
      if (this.upDowTxt.DisplyUpDown)
      {
        // Copies the bar into whichever text box value is in use, depending on the up/down
        // buttons. _value itself is not updated.
        upDowTxt.UpDownValue = this.tBar.Value;
      }
      else
      {
        upDowTxt.Value = this.tBar.Value;//滑块改变，文本框文本跟着改变
      }
      // Scrolling raises ValueChanged only after some earlier user action has set _activity. Until
      // then, dragging the bar updates the text silently.
      if (ValueChanged != null && this._activity == true)
      {
        if (ValueChanged != null)
        {
          this._activity = true;
          ValueChanged(sender, e);
        }
      }
    }

    /// <summary>
    /// 点击框右边的上下按钮事件
    /// </summary>
    [Category("附加属性")]
    [Description("点击文本框右边的上下按钮时触发")]
    public event EventHandler UpDowClick;

    /// <summary>
    /// 上下微调按钮响应
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void upDowTxt_Click(object sender, EventArgs e)
    {
      // The bar follows the up/down value first, so UpDowClick handlers see both parts already in
      // step.
      tBar.Value = this.upDowTxt.UpDownValue;//拉杆跟着移动
      if (UpDowClick != null)
      {
        this._activity = true;
        UpDowClick(sender, e);
      }
    }

    /// <summary>
    /// 框中值改变滑块相对应改变
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void upDowTxt_ValueChanged(object sender, EventArgs e)
    {
      // Moves the bar when the text box value changes and raises nothing itself. Enter in the text
      // box raises ValueChanged instead.
      tBar.Value = upDowTxt.Value;
    }

    /// <summary>
    /// 框中敲回车键触发事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void upDowTxt_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Character 13 is carriage return, so pressing Enter in the text box confirms the typed
      // value. ValueChanged gets the text box as sender and KeyPressEventArgs as its args.
      if (e.KeyChar == 13)
      {
        this._activity = true;
        if (ValueChanged != null)
        {
          ValueChanged(sender, e);
        }
      }
    }

    /// <summary>
    /// 文本框失去焦点
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void upDowTxt_LostFocus(object sender, EventArgs e)
    {
      // Makes the next key seen by ProcessCmdKey pass through without moving the bar.
      this._lostfocus = true;
    }

    /// <summary>
    /// 控件失去焦点
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
      // The base handler runs before the flag is set.
      this._lostfocus = true;
    }

    /// <summary>
    /// 控件的TrackBar滑块上按下鼠标时触发的事件
    /// </summary>
    [Category("附加属性")]
    [Description("点击TrackBar上的画片按下鼠标时触发")]
    public event MouseEventHandler BarMouseDown;

    /// <summary>
    /// TrackBar的滑块上按下鼠标的响应事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tBar_MouseDown(object sender, MouseEventArgs e)
    {
      // Bar mouse events are forwarded only once _activity is true. The same gate is used for
      // MouseUp and MouseMove.
      if (BarMouseDown != null && this._activity == true)
      {
        BarMouseDown(sender, e);
      }
    }

    /// <summary>
    /// 控件的TrackBar滑块上松开鼠标时触发的事件
    /// </summary>
    [Category("附加属性")]
    [Description("点击TrackBar上的画片松开鼠标时触发")]
    public event MouseEventHandler BarMouseUp;

    /// <summary>
    /// TrackBar的滑块上松开鼠标的响应事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tBar_MouseUp(object sender, MouseEventArgs e)
    {
      if (BarMouseUp != null && this._activity == true)
      {
        BarMouseUp(sender, e);
      }
    }

    /// <summary>
    /// 控件的TrackBar滑块上滑动鼠标时触发的事件
    /// </summary>
    [Category("附加属性")]
    [Description("在TrackBar的滑片上滑动鼠标时触发")]
    public event MouseEventHandler BarMouseMove;

    /// <summary>
    /// TrackBar的滑块上滑动鼠标的响应事件，滑块位置响应效果
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tBar_MouseMove(object sender, MouseEventArgs e)
    {
      if (BarMouseMove != null && this._activity == true)
      {
        BarMouseMove(sender, e);
      }
    }

    /// <summary>
    /// 滚动鼠标改变大小的事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tBar_MouseWheel(object sender, MouseEventArgs e)
    {
      try
      {
        // Only acts while the cursor is inside this control's client area, converted from screen
        // coordinates with PointToClient.
        Rectangle area = this.ClientRectangle;
        if (area.Contains(PointToClient(System.Windows.Forms.Control.MousePosition)))
        {

          if (e.Delta > 0)
          {
            // One notch up adds the bar's TickFrequency. Example: value 98, step 5, maximum 100
            // gives 103, so the text shows 100 and the bar is clamped to 100.
            tBar.Value = tBar.Value + tBar.TickFrequency;
            if (tBar.Value >= tBar.Maximum)
            {
              upDowTxt.UpDownValue = (float)tBar.Maximum;
              tBar.Value = tBar.Maximum;
            }
            else
            {
              upDowTxt.UpDownValue = tBar.Value;
            }//通过上下键使得滑块移动，用delta解决 
          }
          // 向下滚动
          if (e.Delta < 0)
          {
            // A notch down mirrors this at the minimum: value 3, step 5 gives −2, which is clamped
            // to 0.
            tBar.Value = tBar.Value - tBar.TickFrequency;
            if (tBar.Value <= tBar.Minimum)
            {
              upDowTxt.UpDownValue = (float)tBar.Minimum;
              tBar.Value = tBar.Minimum;
            }
            else
            {
              upDowTxt.UpDownValue = tBar.Value;
            }//通过上下键使得滑块移动，用delta解决 
          }
          // Any wheel movement inside the control, even a zero delta, marks the control active.
          this._activity = true;
        }
      }
      catch (Exception ex) { GC.KeepAlive(ex); }
    }

    /// <summary>
    /// 响应键盘方向
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      bool handled = false;
      try
      {
        if (this._lostfocus == false)
        {
          // Only the four arrow keys are taken. Left and Down decrease the value, while Right and
          // Up increase it.
          if (keyData == Keys.Up || keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Down)
          {
            if (keyData == Keys.Left || keyData == Keys.Down)
            {
              // The step is SmallChange truncated to int. Example: value 50, SmallChange 2.5, key
              // Right gives 52.
              tBar.Value = tBar.Value - (int)SmallChange;
            }
            if (keyData == Keys.Right || keyData == Keys.Up)
            {
              tBar.Value = tBar.Value + (int)SmallChange;
            }
            // A reading at or past either end is clamped. The text box gets the bound and the bar
            // is set back to it, so both parts show the same limit.
            if (tBar.Value >= tBar.Maximum)
            {
              upDowTxt.UpDownValue = (float)tBar.Maximum;
              tBar.Value = tBar.Maximum;
            }
            else if (tBar.Value <= tBar.Minimum)
            {
              upDowTxt.UpDownValue = (float)tBar.Minimum;
              tBar.Value = tBar.Minimum;
            }
            else
            {
              upDowTxt.UpDownValue = tBar.Value;
            }//通过上下键使得滑块移动
            this._activity = true;
            handled = true;
          }
        }
      }
      catch (Exception ex) { GC.KeepAlive(ex); }
      // Cleared after every key, handled or not, so only the first key after a focus loss is
      // skipped.
      this._lostfocus = false;//无论是什么值都要赋值为真
      // Only the arrow keys that moved the slider count as handled here; every other key goes on
      // to the base handling.
      return handled || base.ProcessCmdKey(ref msg, keyData);
    }
    #endregion

    #region 杂项
    private void c_MouseDown(object sender, MouseEventArgs e)
    {
      // A read-only control ignores clicks on the icon box and does not take focus.
      if (this.ReadOnly == true)
      {
        return;
      }
      // Clearing the flag lets the next arrow key move the bar. Focusing the text box routes keys
      // through this control.
      this._lostfocus = false;
      this.upDowTxt.Focus();
    }

    /// <summary>
    /// 控件的MouseDown事件
    /// </summary>
    /// <param name="e">事件参数</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      // base.OnMouseDown is not called, so handlers attached to this control's MouseDown event are
      // not raised.
      if (this.ReadOnly == true)
      {
        return;
      }
      this._lostfocus = false;
      this.upDowTxt.Focus();
    }
    #endregion

    #region Paint方法
    /// <summary>
    /// 自定义画笔
    /// </summary>
    /// <param name="e">参数e</param>
    protected override void OnPaint(PaintEventArgs e)
    {
      using (Graphics g = e.Graphics)
      {
        float tickFrequency;
        float min = this.tBar.Minimum;
        float max = this.tBar.Maximum;
        //计算刻度值
        tickFrequency = ((tBar.Right - 10) - (tBar.Left + 10)) / ((max - min) / tBar.TickFrequency);
        if (this.Mod((int)tickFrequency, (int)(max - min)) == true)
        {
          tickFrequency = tickFrequency + 1;
        }
        if (max >= 0)
        {
          if (tickFrequency >= 2) { tickFrequency = tickFrequency + 1; }
        }
        // From here on min and max hold pixel bounds, not values. With the bar at 36..360 they are
        // 46 and 350, leaving 10 pixels of margin at each end.
        min = tBar.Left + 10;
        max = tBar.Right - 10;
        BorderStyle bs = this.BorderStyle;
        if (this.TitleType == TitleMode.Line)
        {
          // The Line title style hides the icon box on every repaint.
          pLeft.Visible = false;
        }
        Graphics graphics1 = g;
        // Default drawing band: from the left pixel bound, 6 pixels down, 30 high. Example: (46,
        // 6, 304, 30).
        Rectangle drawRect = new Rectangle((int)min, 6, (int)(max - min), 30);
        if (bs != BorderStyle.None && this.TitleType == TitleMode.Line)
        {
          switch (bs)
          {
            case BorderStyle.Fixed3D:
              drawRect = new Rectangle((int)min, 6, (int)(max - min), 30);
              break;
            case BorderStyle.FixedSingle:
              drawRect = new Rectangle(1, 1, (int)max, 29);
              break;
            default:
              drawRect = new Rectangle(0, 0, (int)max, 30);
              break;
          }
        }
        else
        {
          drawRect = new Rectangle((int)min, 6, (int)(max - min), 30);
        }

        // A band with no width or height, or one starting above or left of the client area, draws
        // nothing.
        if (drawRect.Width == 0 || drawRect.Height == 0 || drawRect.X < 0 || drawRect.Y < 0)
        {
          return;
        }

        //刻度线的高度
        int smallLineHeight = 2;
        // Standard ticks at the top or bottom are 20 high. Precision ticks at the top use the band
        // height minus 40. Every other combination keeps 2.
        if ((this.TickType == TickMode.Standard) && (this.TickStyle == TickStyle.BottomRight || this.TickStyle == TickStyle.TopLeft))
        {
          smallLineHeight = 20;
        }
        else if ((this.TickType == TickMode.Precision) && (this.TickStyle == TickStyle.TopLeft))
        {
          smallLineHeight = drawRect.Height - 40;
        }

        // Y-coordinate to painting the small lines.
        float y = drawRect.Top;
        // Y-coordinate to painting the large lines.
        float y1 = (drawRect.Top + drawRect.Bottom) - smallLineHeight;
        // To draw the lines in the middle of tick mark.
        float y2 = (y + y1) / 2f;

        // Horizontal tick limits sit just inside the band. In the example x is 47.5 and x1 is
        // 349.5.
        float x = drawRect.X + 1.5F;
        float x1 = (drawRect.Right - 1.5f) + 1F;

        float numberOfOuterLargeTick;

        //计算大刻度的格数
        //最外边大格数值
        numberOfOuterLargeTick = ((max - min) / tBar.TickLargeStep);

        Color tickColor = this._tickColor;
        Font font = this.TextFont;
        TickMode precisionTickType = this.TickType;
        TickStyle positioion = TickStyle.None;
        if (precisionTickType == TickMode.Standard)
        {
          positioion = this._tickStyle;
        }
        else if (precisionTickType == TickMode.Precision)
        {
          positioion = this._tickStyle;
        }

        float dpi = g.DpiX;
        // Converts a point size to whole pixels, rounding up. At 96 DPI, 5 points gives 6.67, so 7
        // pixels, and 10 points gives 14.
        Func<float, int> pointsToPixels = points => (int)Math.Ceiling((double)((points * dpi) / 72.0));

        #region 绘制最外边刻度
        ///画出矩形框
        if (this.TitleType == TitleMode.Line)
        {
          // Line title: one thin line across the band. Its start and height depend on the border
          // style.
          switch (bs)
          {
            case BorderStyle.Fixed3D:
              g.DrawLine(new Pen(this.TrackBarColor), min, 5, max, 5);
              break;
            case BorderStyle.None:
              g.DrawLine(new Pen(this.TrackBarColor), min, 6, max, 6);
              break;
            default:
              g.DrawLine(new Pen(this.TrackBarColor), 3, 5, max, 5);
              break;
          }
        }
        else
        {
          // Box title: Fixed3D draws a 2-pixel line at y 6, and None draws nothing. Other styles
          // draw a line at y 9 whose width depends on TitleBoxColor.
          switch (bs)
          {
            case BorderStyle.Fixed3D:
              Pen pen0 = new Pen(this.TrackBarColor, 2);
              pen0.Alignment = PenAlignment.Outset;
              pen0.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
              g.DrawLine(pen0, min, 6, max, 6);
              break;
            case BorderStyle.None:
              break;
            default:
              if (this._titleBoxColor == Color.FromArgb(248, 248, 248))
              {
                g.DrawLine(new Pen(this.TrackBarColor, 4), 4.3F, 9, max - 3.6F, 9);
              }
              else
              {
                g.DrawLine(new Pen(this.TrackBarColor, 8), 4.3F, 9, max - 3.6F, 9);
              }
              break;
          }
        }

        // Tick limits are pulled inward on the side where the ticks sit. With no tick style, both
        // sides move, by 8 points without a border and 3 points with one.
        switch (positioion)
        {
          case TickStyle.TopLeft:
            y += pointsToPixels(5f);
            x += pointsToPixels(10f);
            break;
          case TickStyle.BottomRight:
            y1 -= pointsToPixels(5f);
            x1 -= pointsToPixels(10f);
            break;
          default:
            if (bs == BorderStyle.None)
            {
              y += pointsToPixels(8f);
              y1 -= pointsToPixels(8f);
            }
            else
            {
              y += pointsToPixels(3f);
              y1 -= pointsToPixels(3f);
            }
            //两端起始位置
            x += pointsToPixels(5f);
            x1 -= pointsToPixels(5f);
            break;
        }

        if (bs == BorderStyle.None)
        {
          // Without a border and with the default grey title box, both tick rows move down 1.5
          // points, which is 2 pixels at 96 DPI.
          if (this._titleBoxColor == Color.FromArgb(248, 248, 248))
          {
            y += pointsToPixels(1.5f);
            y1 += pointsToPixels(1.5f);
          }
        }

        // Labels and grey guide lines are skipped when the bar shows no ticks.
        if (positioion != TickStyle.None)
        {
          this.DrawTickText(graphics1, drawRect, (int)numberOfOuterLargeTick, (int)x, (int)x1, tickColor, font);
        }

        // The midline is recomputed from the shifted rows, then the row on the side away from the
        // ticks moves in by 1 point.
        if (positioion == TickStyle.TopLeft)
        {
          y2 = (y + y1) / 2f;
          y1 -= pointsToPixels(1f);
        }
        else if (positioion == TickStyle.BottomRight)
        {
          y2 = (y + y1) / 2f;
          y += pointsToPixels(1f);
        }
        // Tick lines are spaced by half of TickLargeStep in value units. Example: step 100 gives a
        // line every 50.
        this.DrawTickLine(graphics1, drawRect, (int)tBar.TickLargeStep / 2, (int)tBar.TickSmallStep * 2, 0f, (int)y2, (int)x, (int)x1, tickColor);
        #endregion
      }
    }

    /// <summary>
    /// Runs Euclid's algorithm and returns true when the greatest common divisor of a and b is 1.
    /// Example: (3, 100) gives 1, so true; (12, 100) gives 4, so false.
    /// </summary>
    private bool Mod(int a, int b)
    {
      while (b != 0)
      {
        var temp = a % b;
        a = b;
        b = temp;
      }
      if (a == 1)
      {
        return true;
      }
      else
      {
        return false;
      }
    }
    #endregion

    #region Paintting
    /// <summary>
    /// 变粗了底部的粗黑线
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void pLeft_Paint(object sender, PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      Pen p = new Pen(Color.Black, 1);
      // Draws a two-pixel black bar along the bottom of the icon box, from pLeft.Left − 2 to
      // pLeft.Right + 1.
      g.DrawLine(p, pLeft.Left - 2, this.pLeft.Height, pLeft.Right + 1, this.pLeft.Height);
      g.DrawLine(p, pLeft.Left - 2, this.pLeft.Height - 1, pLeft.Right + 1, this.pLeft.Height - 1);
    }

    /// <summary>
    /// 在拉杆画红线的底部画数值
    /// </summary>
    /// <param name="g">画笔</param>
    /// <param name="drawRect">矩形框</param>
    /// <param name="tickFrequency">显示的数值的个数</param>
    /// <param name="minimum">最小位置坐标</param>
    /// <param name="maximum">最大位置坐标</param>
    /// <param name="foreColor">字的颜色</param>
    /// <param name="font">字体</param>
    private void DrawTickText(Graphics g, RectangleF drawRect, int tickFrequency, int minimum, int maximum, Color foreColor, Font font)
    {
      #region 画红色最大槽的竖线
      // tickFrequency here is the label interval count, so there is one more grey guide line than
      // intervals. Guides sit tBar.TickFrequency pixels apart, starting 10 pixels inside the bar.
      for (int i = 0; i <= tickFrequency; i++)
      {
        g.DrawLine(Pens.Gray, (tBar.Left + 10) + (tBar.TickFrequency * i), tBar.Top + 8, (tBar.Left + 10) + (tBar.TickFrequency) * i, tBar.Top + 28);
      }
      #endregion
      DrawText DrawTxt = new DrawText();
      string tickText;
      for (int i = 0; i <= tickFrequency; i++)
      {
        // Draw minimum.
        if (i == 0)
        {
          tickText = this.TkBar.Minimum.ToString();
          tickText = DrawTxt.GetFormattedDrawText(tickText);
          // The minimum label starts at the left tick limit, because i is 0 here.
          g.DrawString(tickText, font, new SolidBrush(foreColor), (float)(minimum + (this.tBar.TickFrequency * i)), this.tBar.TickStyle == TickStyle.BottomRight ? 20f : 1f);//TickFrequency是画笔的间距
          continue;
        }

        // Draw maximum.
        if (i == tickFrequency)
        {
          tickText = this.TkBar.Maximum.ToString();
          tickText = DrawTxt.GetFormattedDrawText(tickText);
          Size textSize = TextRenderer.MeasureText(tickText, font);
          // The maximum label is right-aligned, ending at the right tick limit, using its measured
          // width.
          g.DrawString(tickText, font, new SolidBrush(foreColor), (float)(maximum - textSize.Width), this.tBar.TickStyle == TickStyle.BottomRight ? 20f : 1f);//默认粗体文本
          continue;
        }
        else
        {
          // Middle labels split the range and the band evenly. They are nudged 6 pixels left for
          // bottom ticks and 6 pixels right for top ticks.
          float labelX = minimum + (float)(maximum - minimum) * i / tickFrequency;
          // Example with range 0..100 and 3 intervals: i = 1 gives the number 100·1/3 placed a
          // third of the way across, and i = 2 gives 100·2/3 two thirds across.
          tickText = (this.tBar.Minimum + (this.tBar.Maximum - this.tBar.Minimum) * i / tickFrequency).ToString();
          tickText = DrawTxt.GetFormattedDrawText(tickText);
          // A middle label is skipped when i equals the value range divided by the bar's
          // TickFrequency.
          if (i != 0 && i != (this.tBar.Maximum - this.tBar.Minimum) / this.tBar.TickFrequency)
          {
            g.DrawString(tickText, font, new SolidBrush(foreColor), this.tBar.TickStyle == TickStyle.BottomRight ? labelX - 6f : labelX + 6f, this.tBar.TickStyle == TickStyle.BottomRight ? 20f : 1f);
          }
        }
      }
    }

    /// <summary>
    /// 绘制拉杆的刻度线
    /// </summary>
    private void DrawTickLine(Graphics g, RectangleF drawRect, int tickFrequency, int smallTickFrequency, float smallX, float smallY, int minimum, int maximum, Color tickColor)
    {
      #region 拉杆的刻度线
      // Draw tick line.
      Pen drawPen = new Pen(tickColor, 2F);
      // Steps through values from 0 to the bar maximum, at least 1 apart. Example: spacing 50 and
      // maximum 100 gives values 0, 50 and 100 at x = 46, 198 and 350 in a 304-pixel band.
      for (int i = 0; i <= this.tBar.Maximum; i += Math.Max(1, tickFrequency))
      {
        //ClientRectangle[]]桃红色框出来的区域，是杆的整个长度
        float num = drawRect.Left + ((int)((((float)i) / this.tBar.Maximum) * (drawRect.Right - drawRect.Left)));
        // Each tick runs vertically from maximum − 3.5 to smallY + 1.5.
        g.DrawLine(drawPen, new PointF(num, maximum - 3.5F), new PointF(num, smallY + 1.5F));
      }
      #endregion

      #region 控制柱形图的大小
      Pen drawPen2 = new Pen(tickColor, 3F);
      // Runs the bar maximum divided by its TickFrequency times, drawing 3-pixel lines from
      // (minimum − 10, band top + 19.5) to x 4.5. The end height of each line is scaled from
      // tickFrequency·i.
      for (int i = 0; i < tBar.Maximum / tBar.TickFrequency; i++)
      {
        // value多少个就是有多少个间隔
        int value = tickFrequency * i;
        //杆的最右端高度
        float num = drawRect.Top + ((int)((((float)value) / this.tBar.Maximum) * (drawRect.Bottom - drawRect.Top)));
        g.DrawLine(drawPen2, (minimum - 10), (drawRect.Top + 19.5F), 4.5F, (num + 1.5F));
      }
      #endregion
    }
    #endregion

    #region Dispose方法
    /// <summary>
    /// //销毁方法
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // components holds the ImageList. The child controls are in Controls, which base.Dispose
        // handles.
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion 

    #region 枚举类
    /// <summary>
    /// 拉杆上刻度的样式
    /// </summary>
    public enum TickMode
    {
      ///// <summary>
      ///// 标准
      ///// </summary>
      Standard,

      ///// <summary>
      ///// 精细
      ///// </summary>
      Precision,
    }

    /// <summary>
    /// 控件上标题的样式
    /// </summary>
    public enum TitleMode
    {
      /// <summary>
      /// 线
      /// </summary>
      Line,

      /// <summary>
      /// 框
      /// </summary>
      Box,
    }
    #endregion

    #region 组件初始化
    /// <summary>
    /// 初始化控件
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.btn_Mute = new MyBaseButton();
      this.btn_Phase = new MyBaseButton();
      this.img = new System.Windows.Forms.ImageList(this.components);
      this.upDowTxt = new MyUpDownText();
      this.tBar = new MyNewTrackBar();
      this.pLeft = new System.Windows.Forms.PictureBox();
      ((System.ComponentModel.ISupportInitialize)(this.pLeft)).BeginInit();
      this.SuspendLayout();
      // 
      // btn_Mute
      // 
      this.btn_Mute.Location = new System.Drawing.Point(547, 6);
      this.btn_Mute.Name = "btn_Mute";
      this.btn_Mute.Size = new System.Drawing.Size(50, 24);
      this.btn_Mute.TabIndex = 3;
      this.btn_Mute.Text = "Mute";
      this.btn_Mute.Click += new System.EventHandler(this.btn_Mute_Click);
      // 
      // btn_Phase
      // 
      this.btn_Phase.Location = new System.Drawing.Point(492, 6);
      this.btn_Phase.Name = "btn_Phase";
      this.btn_Phase.Size = new System.Drawing.Size(50, 24);
      this.btn_Phase.TabIndex = 2;
      this.btn_Phase.Text = "Invert";
      this.btn_Phase.Click += new System.EventHandler(this.btn_Phase_Click);
      // 
      // img
      // 
      this.img.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.img.ImageSize = new System.Drawing.Size(16, 16);
      this.img.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // upDowTxt
      // 
      this.upDowTxt.Location = new System.Drawing.Point(80, 6);
      this.upDowTxt.Name = "upDowTxt";
      this.upDowTxt.Size = new System.Drawing.Size(80, 24);
      this.upDowTxt.TabIndex = 1;
      this.upDowTxt.Click += new System.EventHandler(this.upDowTxt_Click);
      this.upDowTxt.ValueChanged += new System.EventHandler(this.upDowTxt_ValueChanged);
      this.upDowTxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.upDowTxt_KeyPress);
      this.upDowTxt.LostFocus += new System.EventHandler(this.upDowTxt_LostFocus);
      // 
      // tBar
      // 
      this.tBar.Location = new System.Drawing.Point(36, 3);
      this.tBar.Name = "tBar";
      this.tBar.Size = new System.Drawing.Size(324, 30);
      this.tBar.TabIndex = 0;
      this.tBar.Scroll += new System.EventHandler(this.tBar_Scroll);
      this.tBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tBar_MouseDown);
      this.tBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tBar_MouseUp);
      this.tBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tBar_MouseMove);
      this.tBar.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.tBar_MouseWheel);
      // 
      // pLeft
      // 
      this.pLeft.Location = new System.Drawing.Point(6, 6);
      this.pLeft.Name = "pLeft";
      this.pLeft.Size = new System.Drawing.Size(24, 24);
      this.pLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pLeft.TabStop = false;
      this.pLeft.Paint += new System.Windows.Forms.PaintEventHandler(this.pLeft_Paint);
      this.pLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(this.c_MouseDown);
      // 
      // MyNiceTextBar
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.pLeft);
      this.Controls.Add(this.tBar);
      this.Controls.Add(this.upDowTxt);
      this.Controls.Add(this.btn_Phase);
      this.Controls.Add(this.btn_Mute);
      this.Name = "MyNiceTextBar";
      this.Size = new System.Drawing.Size(600, 36);
      ((System.ComponentModel.ISupportInitialize)(this.pLeft)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
