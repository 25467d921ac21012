/*
 * Combines a numeric text box with up/down buttons (upDowTxt), a track bar (tBar), a slope combo
 * box (cob_Slope) and a bypass button into one WinForms control, all hosted in a docked panel. A
 * frequency set through FcValue is pushed into both the text box and the slider. Slider moves go
 * through tBar_Scroll into the text box, and the text box's ValueChanged handler stores the number
 * back into _fcValue and re-syncs the slider before raising ValueChanged and TypeValueChanged. The
 * slope list is built from SlopeValues with a final "FC" entry, and that entry's index (6 with the
 * constructor's list) hides the frequency parts. Refresh pushes range, value, unit and colours
 * into the children but returns early until the window handle exists, and SetControlSize
 * recomputes the vertical layout on resize and on tick, title or spacing changes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;


namespace AppControl
{
    /// <summary>
    /// Implements IText through GetLableText and SetLableText, which both go through Text and so
    /// read and write the text box's contents.
    /// </summary>
    public class MyHighLowTextBar : UserControl, IText
    {
        private float _maxValue;
        private float _minValue;
        private float _fcValue;
        private TickStyle _tickStyle;
        private int _tickFrequency;
        private float _smallChange;
        private int _places;
        private bool _titleVisible;
        private int _tickLargeStep;
        private Color _textColor;
        private Color _textBackColor;
        /// <summary>
        /// A value of 1 hides the editing parts. A value of 0 makes ByPassColor report Transparent
        /// and lets Refresh recolour the foreground.
        /// </summary>
        private byte _bypassValue;
        private bool _showBypassButton;
        private TickMode _tickType;
        private Color _tickColor;
        /// <summary>
        /// After the SlopeValues setter runs, the last byte is always 0, and its combo label is
        /// replaced by "FC".
        /// </summary>
        private byte[] _slopeValues;
        /// <summary>
        /// Written by the SlopeId setter and by the combo's SelectIdChanged handler. The SlopeId
        /// getter reads the combo's SelectId instead of this field.
        /// </summary>
        private byte _slopeId;
        private int _textAndControlSpace;
        private RoundStyle _btnRoundStyle;
        private int _btnRadius;
        private Font _textFont;
        /// <summary>
        /// Besides switching the children's input mode, this flag decides whether the two child
        /// lost-focus handlers do anything.
        /// </summary>
        private bool _readonly;
        private string _controlIndex;
        private int _channelId;
        private string _channelName;
        private int _modAddr;
        private BorderStyle _borderStyle;
        private Color _btnColor;
        private bool _showTracBar;
        /// <summary>
        /// Records which part the user last touched. The key-press and text lost-focus handlers set
        /// Frequency, and the combo lost-focus handler sets Type.
        /// </summary>
        private ChangeType _changeValue;
        private Color _lineColor;
        private bool _activity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Color _spareColor;
        private int x_txtstar;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler _bypassButtonClick;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler _valueChanged;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler _upDowClick;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler _typeValueChanged;
        /// <summary>
        /// Set by the child lost-focus handlers just before they call OnLostFocus, and cleared
        /// again by the OnLostFocus override.
        /// </summary>
        private bool _lostfocus;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MouseEventHandler _barMouseUp;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MouseEventHandler _barMouseMove;
        private IContainer components;
        private MyUpDownText upDowTxt;
        private MyBaseButton btn_Bypass;
        private MyTrackBar tBar;
        private MyComboBox cob_Slope;
        private MyPanel pnl_Control;

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("附加属性"), Description("文本")]
        public override string Text
        {
            get
            {
                // The text is the text box's own content, not a separate title.
                return this.upDowTxt.Text;
            }
            set
            {
                this.upDowTxt.Text = value;
            }
        }

        [DefaultValue(typeof(TickMode)), Category("附加属性"), Description("刻度样式")]
        public MyHighLowTextBar.TickMode TickType
        {
            get
            {
                return this._tickType;
            }
            set
            {
                if (this._tickType != value)
                {
                    this._tickType = value;
                    this.SetControlSize();
                }
            }
        }

        /// <summary>
        /// This and several appearance setters below only store the value and call Refresh, and the
        /// shown Refresh never reads them.
        /// </summary>
        [Description("文本背景颜色"), Category("附加属性"), DefaultValue(typeof(Color))]
        public Color TextBackColor
        {
            get
            {
                return this._textBackColor;
            }
            set
            {
                if (this._textBackColor != value)
                {
                    this._textBackColor = value;
                    this.Refresh();
                }
            }
        }

        [DefaultValue(typeof(Color)), Description("文本颜色"), Category("附加属性")]
        public Color TextColor
        {
            get
            {
                return this._textColor;
            }
            set
            {
                if (this._textColor != value)
                {
                    this._textColor = value;
                    this.Refresh();
                }
            }
        }

        [Description("标题字体"), DefaultValue(typeof(Font)), Category("附加属性")]
        public Font TextFont
        {
            get
            {
                return this._textFont;
            }
            set
            {
                if (this._textFont != value)
                {
                    this._textFont = value;
                    this.Refresh();
                }
            }
        }

        [DefaultValue(""), Category("附加属性"), Description("单位")]
        public string Unit
        {
            get
            {
                return this.upDowTxt.Unit;
            }
            set
            {
                if (this.upDowTxt.Unit != value)
                {
                    this.upDowTxt.Unit = value;
                }
            }
        }

        [DefaultValue(false), Category("附加属性"), Description("只读")]
        public bool ReadOnly
        {
            get
            {
                return this._readonly;
            }
            set
            {
                if (this._readonly != value)
                {
                    this._readonly = value;
                    // The same mode goes to both arrow buttons, the combo drop-down and the
                    // slider: Enter when read-only, KeyDown otherwise.
                    this.upDowTxt.DownEnable =
                    this.upDowTxt.UpEnable =
                    this.cob_Slope.DropDownEnable = 
                    this.tBar.TrackerEnable = value ? TextBoxMode.Enter : TextBoxMode.KeyDown;
                    this.Refresh();
                }
            }
        }

        [Description("频率最大值"), Category("附加属性")]
        public float MaxValue
        {
            get
            {
                return this._maxValue;
            }
            set
            {
                // The floats are compared as doubles, so only an exact change reaches the
                // children.
                if ((double)this._maxValue != (double)value)
                {
                    this._maxValue = value;
                    this.upDowTxt.MaxValue = this._maxValue;
                    // The slider takes the truncated integer, so a MaxValue of 99.9 gives a
                    // Maximum of 99 while the text box keeps 99.9.
                    this.tBar.Maximum = (int)this._maxValue;
                    this.Refresh();
                }
            }
        }

        [Category("附加属性"), Description("频率最小值")]
        public float MinValue
        {
            get
            {
                return this._minValue;
            }
            set
            {
                if ((double)this._minValue != (double)value)
                {
                    this._minValue = value;
                    this.upDowTxt.MinValue = this._minValue;
                    this.tBar.Minimum = (int)this._minValue;
                    this.Refresh();
                }
            }
        }

        [Description("频率值"), Category("附加属性")]
        public float FcValue
        {
            get
            {
                return this._fcValue;
            }
            set
            {
                if (this.Mod(1, 10))
                {
                    this._fcValue = this.upDowTxt.Value;
                    this.cob_Slope.SelectId = 6;
                }
                else if ((double)this._fcValue != (double)value)
                {
                    this._fcValue = value;
                    // The text box gets the exact float and the slider gets it truncated, so 440.7
                    // shows as 440.7 in the text and sits at position 440 on the bar.
                    this.upDowTxt.Value = this._fcValue;
                    this.tBar.Value = (int)this._fcValue;
                    this.Refresh();
                }
            }
        }

        [Category("附加属性"), Description("坡度值")]
        public byte SlopeValue
        {
            get
            {
                // The byte is parsed back out of the combo's displayed text, so it reflects
                // whatever item is shown rather than a stored field.
                return (byte)this.cob_Slope.Text.ToSingle();
            }
            set
            {
                if ((int)this.SlopeValue != (int)value)
                {
                    // Builds the same label format that the SlopeValues setter uses for its items,
                    // so the combo can match it, for example 12 becomes "12 dB/Octave".
                    string str = value.ToString() + " dB/Octave";
                    try
                    {
                        this.cob_Slope.Text = str;
                    }
                    catch
                    {
                        // If assigning the text throws, the combo is set to "0 dB/Octave" instead.
                        this.cob_Slope.Text = 0 + " dB/Octave";
                    }
                    this.Refresh();
                }
            }
        }

        [Category("附加属性"), Description("坡度Id")]
        public byte SlopeId
        {
            get
            {
                return (byte)this.cob_Slope.SelectId;
            }
            set
            {
                if ((int)this.SlopeId != (int)value)
                {
                    // Keeps _slopeId in step before the combo is told, although the combo's own
                    // SelectIdChanged handler also rewrites the field.
                    this._slopeId = value;
                    this.cob_Slope.SelectId = (int)value;
                    this.Refresh();
                }
            }
        }

        [Description("坡度值列表"), Category("附加属性")]
        public byte[] SlopeValues
        {
            get
            {
                return this._slopeValues;
            }
            set
            {
                if (this._slopeValues != value)
                {
                    // A list that does not end in 0 is copied into an array one longer, with a
                    // trailing 0 added. The constructor's {6,12,18,24,0,255} becomes
                    // {6,12,18,24,0,255,0}, which has seven entries.
                    if ((int)value[(int)value.Length - 1] != 0)
                    {
                        this._slopeValues = new byte[(int)value.Length + 1];
                        Array.Copy((Array)value, (Array)this._slopeValues, (int)value.Length);
                        this._slopeValues[(int)value.Length] = (byte)0;
                    }
                    else
                    {
                        // A list that already ends in 0 is kept by reference, so later edits to
                        // the caller's array show up in _slopeValues.
                        this._slopeValues = value;
                    }
                    // One label per stored byte, each in the form "N dB/Octave".
                    this.SlopeItems = new string[(int)this._slopeValues.Length];
                    for (int index = 0; index < (int)this._slopeValues.Length; ++index)
                    {
                        this.SlopeItems[index] = this._slopeValues[index].ToString() + " dB/Octave";
                    }
                    // The trailing 0 entry is shown as "FC". With the constructor's list this
                    // lands at index 6, the id that the combo handler, SetControlSize and Refresh
                    // treat as FC.
                    this.SlopeItems[(int)this.SlopeItems.Length - 1] = "FC";
                    this.Refresh();
                }
            }
        }

        [Description("指示在TrackBar哪些位置显示刻度"), Category("附加属性")]
        public TickStyle TickStyle
        {
            get
            {
                return this._tickStyle;
            }
            set
            {
                if (this._tickStyle != value)
                {
                    this._tickStyle = value;
                    this.SetControlSize();
                }
            }
        }

        [Description("指示在TrackBar刻度线间的位置数"), Category("附加属性")]
        public int TickFrequency
        {
            get
            {
                return this._tickFrequency;
            }
            set
            {
                if (this._tickFrequency != value)
                {
                    this._tickFrequency = value;
                    this.Refresh();
                }
            }
        }

        [Category("附加属性"), Description("滑块为响应键盘输入（箭头键）而移动的位置数")]
        public float SmallChange
        {
            get
            {
                return this._smallChange;
            }
            set
            {
                if ((double)this._smallChange != (double)value)
                {
                    this._smallChange = value;
                    this.Refresh();
                }
            }
        }

        [DefaultValue(0), Description("指定显示的小数位"), Category("附加属性")]
        public virtual int Places
        {
            get
            {
                return this._places;
            }
            set
            {
                if (this._places != value)
                {
                    this._places = value;
                    this.upDowTxt.Places = value;
                }
            }
        }

        [DefaultValue(true), Description("指示是否隐藏标题"), Category("附加属性")]
        public bool TitleVisible
        {
            get
            {
                return this._titleVisible;
            }
            set
            {
                if (this._titleVisible != value)
                {
                    this._titleVisible = value;
                    this.SetControlSize();
                    this.Refresh();
                }
            }
        }

        [Category("附加属性"), Description("表示该控件的身份标识")]
        public string ControlIndex
        {
            get
            {
                return this._controlIndex;
            }
            set
            {
                if (this._controlIndex != value)
                {
                    this._controlIndex = value;
                }
            }
        }

        [Category("附加属性"), Description("通道序号")]
        public int ChannelId
        {
            get
            {
                return this._channelId;
            }
            set
            {
                if (this._channelId != value)
                {
                    this._channelId = value;
                    this.Refresh();
                }
            }
        }

        [Category("附加属性"), Description("通道名称")]
        public string ChannelName
        {
            get
            {
                return this._channelName;
            }
            set
            {
                if (this._channelName != value)
                {
                    this._channelName = value;
                    this.Refresh();
                }
            }
        }

        [Category("附加属性"), Description("模块地址")]
        public int ModAddr
        {
            get
            {
                return this._modAddr;
            }
            set
            {
                if (this._modAddr != value)
                {
                    this._modAddr = value;
                    this.Refresh();
                }
            }
        }

        [Category("附加属性"), Description("控件中的边框样式")]
        public BorderStyle BorderStyle
        {
            get
            {
                return this._borderStyle;
            }
            set
            {
                if (this._borderStyle != value)
                {
                    this._borderStyle = value;
                    this.pnl_Control.BorderStyle = value;
                    // The inner text box and combo get a single border only when the outer panel
                    // has none, so exactly one of the two levels draws a border.
                    this.cob_Slope.BorderStyle = this.upDowTxt.BorderStyle = value == BorderStyle.None ? BorderStyle.FixedSingle : BorderStyle.None;
                    // The bypass button's border follows the outer border: it is shown only when
                    // the outer style is not None.
                    this.btn_Bypass.ShowBorder = value != BorderStyle.None;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Declared with new, so it hides the base property. Setting BackColor through a Control or
        /// UserControl reference changes only this control and does not reach the children.
        /// </summary>
        public new Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                if (base.BackColor != value)
                {
                    // The panel, text box, slider and combo all take the same colour. The bypass
                    // button is not included.
                    base.BackColor = value;
                    this.pnl_Control.BackColor =
                        this.upDowTxt.BackColor =
                        this.tBar.BackColor =
                        this.cob_Slope.BackColor = value;
                    this.Refresh();
                }
            }
        }

        [Description("控件中的TrackBar"), Category("附加属性")]
        public MyTrackBar TkBar
        {
            get
            {
                return this.tBar;
            }
        }

        [Category("附加属性"), Description("控件中的MyUpDownText")]
        public MyUpDownText UpDownText
        {
            get
            {
                return this.upDowTxt;
            }
        }

        [Category("附加属性"), Description("是否显示文本的上下微调按钮")]
        public bool ShowUpDown
        {
            get
            {
                return this.upDowTxt.VisibledUpDown;
            }
            set
            {
                if (this.upDowTxt.VisibledUpDown != value)
                {
                    this.upDowTxt.VisibledUpDown = value;
                }
            }
        }

        [Description("显示最小值时用来替换原文本的字符串"), Category("附加属性"), DefaultValue("")]
        public string MinValueText
        {
            get
            {
                return this.upDowTxt.MinValueText;
            }
            set
            {
                this.upDowTxt.MinValueText = value;
            }
        }

        [DefaultValue(100), Category("附加属性"), Description("刻度最大格步进值")]
        public int TickLargeStep
        {
            get
            {
                return this._tickLargeStep;
            }
            set
            {
                if (this._tickLargeStep != value)
                {
                    this._tickLargeStep = value;
                    this.Refresh();
                }
            }
        }

        [DefaultValue(true), Description("是否显示旁通(BYPASS)按钮"), Category("附加属性")]
        public bool ShowBypassButton
        {
            get
            {
                return this._showBypassButton;
            }
            set
            {
                if (this._showBypassButton != value)
                {
                    this._showBypassButton = value;
                    // Only the button's visibility changes here, and BypassValue also sets that
                    // visibility, so whichever is set last wins.
                    this.btn_Bypass.Visible = value;
                }
            }
        }

        [Description("指示当前是否旁通模式"), DefaultValue(typeof(byte)), Category("附加属性")]
        public byte BypassValue
        {
            get
            {
                return this._bypassValue;
            }
            set
            {
                if (this._bypassValue != value)
                {
                    this._bypassValue = value;
                    // Any value other than 1 counts as not bypassed. With 1, the button, slider,
                    // text box, its arrows and the combo are all hidden.
                    bool flag1 = _bypassValue != 1;
                    this.btn_Bypass.Visible = this.btn_Bypass.Enabled = flag1;
                    this.tBar.Visible =
                        this.upDowTxt.VisibledUpDown =
                        this.upDowTxt.Visible =
                        this.cob_Slope.Visible = flag1;

                    // The panel stays visible in both states, so the control keeps its background
                    // and border while bypassed.
                    this.pnl_Control.Visible = true;

                    this.Refresh();
                }
            }
        }

        [Category("附加属性"), Description("旁通按钮宽度")]
        public int BtnWidth
        {
            get
            {
                return this.btn_Bypass.Width;
            }
            set
            {
                if (this.btn_Bypass.Width != value)
                {
                    this.btn_Bypass.Width = value;
                }
            }
        }

        [Description("频段类型"), Category("附加属性")]
        public string[] SlopeItems
        {
            get
            {
                return this.cob_Slope.ItemsArray;
            }
            set
            {
                if (this.cob_Slope.ItemsArray != value)
                {
                    this.cob_Slope.ItemsArray = value;
                }
            }
        }

        [Description("旁通按钮背景色"), DefaultValue(typeof(Color)), Category("附加属性")]
        public Color ButtonColor
        {
            get
            {
                return this._btnColor;
            }
            set
            {
                if (this._btnColor != value)
                {
                    this._btnColor = value;
                    // The stored colour is applied to the slope combo's background, not to the
                    // bypass button.
                    this.cob_Slope.BackColor = value;
                    this.Refresh();
                }
            }
        }

        [Category("附加属性"), DefaultValue(true), Description("指示是否显示TracBar")]
        public bool ShowTracBar
        {
            get
            {
                return this._showTracBar;
            }
            set
            {
                if (this._showTracBar != value)
                {
                    this._showTracBar = value;
                    this.tBar.Visible = value;
                    // With the slider hidden, the text box is shifted left by the slider's width,
                    // and both the text box and the combo shrink to the bypass button's width.
                    this.upDowTxt.X_Base_Size = value ? 0 : -this.tBar.Width;
                    this.upDowTxt.Width = value ? this.tBar.Width : this.btn_Bypass.Width;
                    this.cob_Slope.Width = value ? this.tBar.Width : this.btn_Bypass.Width;
                    this.Refresh();
                }
            }
        }

        [DefaultValue(typeof(ChangeType)), Category("附加属性"), Description("指示最后一次改变的是哪个值")]
        public MyHighLowTextBar.ChangeType ChangeValue
        {
            get
            {
                return this._changeValue;
            }
            set
            {
                this._changeValue = value;
            }
        }

        [Category("附加属性"), Description("指示拉杆控件按钮是否显示图片样式")]
        public bool ButtonImage
        {
            get
            {
                // Reads the current state from the combo's display style rather than from a field.
                return this.cob_Slope.DisplayStyle == DisplayStyle.All;
            }
            set
            {
                this.cob_Slope.DisplayStyle = value ? DisplayStyle.All : DisplayStyle.Text;
            }
        }

        [Description("线条颜色"), DefaultValue(typeof(Color)), Category("附加属性")]
        public Color LineColor
        {
            get
            {
                return this._lineColor;
            }
            set
            {
                if (this._lineColor != value)
                {
                    this._lineColor = value;
                    this.Refresh();
                }
            }
        }

        [Category("附加属性"), Description("按钮的字体颜色"), DefaultValue(typeof(Color))]
        public Color ButtonFontColor
        {
            get
            {
                return this.btn_Bypass.TextColor;
            }
            set
            {
                if (this.btn_Bypass.TextColor != value)
                {
                    this.btn_Bypass.TextColor = value;
                    this.Refresh();
                }
            }
        }

        [Description("按钮的字体"), Category("附加属性"), DefaultValue(typeof(Color))]
        public Font ButtonFont
        {
            get
            {
                return this.btn_Bypass.TextFont;
            }
            set
            {
                if (this.btn_Bypass.TextFont != value)
                {
                    this.btn_Bypass.TextFont = value;
                    this.Refresh();
                }
            }
        }

        [Description("指示拉杆控件按钮是否显示图片样式"), Category("附加属性")]
        public bool ShowBtnBorder
        {
            get
            {
                // The getter returns true in every case, whatever was last set.
                return true;
            }
            set
            {
                // The requested border is applied only when the panel has no border. Otherwise the
                // button border is forced off, matching the rule in the BorderStyle setter.
                if (this.pnl_Control.BorderStyle == BorderStyle.None)
                {
                    this.btn_Bypass.ShowBorder = value;
                }
                else
                {
                    this.btn_Bypass.ShowBorder = false;
                }
            }
        }

        [Description("标题与空间间隔高度"), Category("附加属性"), DefaultValue(typeof(int))]
        public int TextAndControlSpace
        {
            get
            {
                return this._textAndControlSpace;
            }
            set
            {
                if (this._textAndControlSpace != value)
                {
                    this._textAndControlSpace = value;
                    this.SetControlSize();
                    this.Refresh();
                }
            }
        }

        [DefaultValue(false), Category("附加属性"), Description("指示控件是否当前的活动控件")]
        public bool Activity
        {
            get
            {
                return this._activity;
            }
            set
            {
                if (this._activity != value)
                {
                    this._activity = value;
                    // Only clearing is passed on to the text box, and any exception it throws is
                    // swallowed. Setting true only stores the flag.
                    if (!value)
                    {
                        try
                        {
                            this.upDowTxt.Activity = false;
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        [DefaultValue(typeof(RoundStyle), "1"), Category("附加属性"), Description("圆角路径样式")]
        public RoundStyle BtnRoundStyle
        {
            get
            {
                return this._btnRoundStyle;
            }
            set
            {
                if (this._btnRoundStyle != value)
                {
                    this._btnRoundStyle = value;
                    this.Refresh();
                }
            }
        }

        [Description("圆弧大小"), Category("附加属性"), DefaultValue(4)]
        public int BtnRadius
        {
            get
            {
                return this._btnRadius;
            }
            set
            {
                if (this._btnRadius != value)
                {
                    this._btnRadius = value;
                    this.Refresh();
                }
            }
        }

        [Description("旁通时显示的颜色"), Category("附加属性")]
        public Color ByPassColor
        {
            get
            {
                // While not bypassed, the getter reports Transparent whatever the button's text
                // colour is. The constructor relies on this: _bypassValue starts at 0, so setting
                // Red differs from Transparent and is written to the button.
                if (this.BypassValue == (byte)0)
                {
                    return Color.Transparent;
                }
                else
                {
                    return this.btn_Bypass.TextColor;
                }
            }
            set
            {
                // Compares against the getter rather than the button, so while BypassValue is 0
                // any non-transparent colour is always written.
                if (this.ByPassColor != value)
                {
                    this.btn_Bypass.TextColor = value;
                }
            }
        }

        /// <summary>
        /// Returns the text box's content through the overridden Text property.
        /// </summary>
        public string GetLableText()
        {
            return this.Text;
        }

        public void SetLableText(string NameAndTexts)
        {
            this.Text = NameAndTexts;
        }

        /// <summary>
        /// Sizes the panel to the client area less 2 pixels, places the slider from the top using
        /// the title font and spacing, and places the bottom row (text box, bypass button and combo
        /// share one Top) from the bottom of the panel.
        /// </summary>
        private void SetControlSize()
        {
            Rectangle clientRectangle = this.ClientRectangle;
            this.pnl_Control.SetBounds(
                clientRectangle.X,
                clientRectangle.Y,
                clientRectangle.Width,
                clientRectangle.Height - 2);

            // newSize starts as the panel's client height and ends up as half of the space left
            // over after the title, the border allowance and the slider block are taken off.
            int newSize = this.pnl_Control.ClientRectangle.Height;
            if (this.TitleVisible)
            {
                // Reads TextFont.Size whenever the title is visible or ticks are shown, so
                // TextFont must be set before either of those is turned on.
                newSize -= (int)this.TextFont.Size + 10;
            }
            if (this.BorderStyle == BorderStyle.None)
            {
                // Without an outer border, a further 32 pixels are taken off the leftover space.
                newSize -= 32;
            }
            // The slider block is the bar's height plus 8, and tick labels add w below.
            int paddingsize = this.tBar.Height + 8;
            int w = 0;
            if (this.TickStyle != TickStyle.None)
            {
                // Worked through with a font size of 9, Standard ticks, a 45-pixel bar and a
                // spacing of 0: w is 9/2+4 = 8, so paddingsize is 45+8+8 = 61, and then 48 after
                // the 13 is taken off.
                switch (this.TickType)
                {
                    case MyHighLowTextBar.TickMode.Standard:
                        paddingsize += w = (int)this.TextFont.Size / 2 + 4;
                        break;
                    case MyHighLowTextBar.TickMode.Precision:
                        paddingsize += w = (int)this.TextFont.Size / 2 + 8 + (int)this.TextFont.Size;
                        break;
                    default:
                        paddingsize += w = (int)this.TextFont.Size + 8;
                        break;
                }
                // The 13-pixel reduction only applies when ticks are drawn.
                paddingsize -= 13;
            }
            newSize -= paddingsize;
            newSize += this.TextAndControlSpace - w;
            // Continuing the example with the title shown, no border and a 173-pixel panel:
            // 173-19-32-48 = 74, then 74+0-8 = 66, and halved gives 33.
            newSize /= 2;
            // In the example this gives 9+4+2+0-8 = 7.
            this.tBar.Top = this.TitleVisible ? (int)this.TextFont.Size + 4 + 2 + this.TextAndControlSpace - w : 2 + this.TextAndControlSpace - w;
            // Then 7 + 90 - 48 = 49, and 63 after the next line.
            this.tBar.Top += this.tBar.Height * 2 - paddingsize;
            this.tBar.Top += 14;
            // In the example the row's Top is 173 - 33 - 21 = 119 for a 21-pixel-high text box.
            this.upDowTxt.Top =
            this.btn_Bypass.Top =
            this.cob_Slope.Top = this.pnl_Control.ClientRectangle.Bottom - newSize - this.upDowTxt.Height;            
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The layout runs before the base call raises SizeChanged, so subscribers see the
            // children already placed.
            this.SetControlSize();
            base.OnSizeChanged(e);            
        }

        /// <summary>
        /// Add and remove use a compare-exchange loop. If another thread changed the delegate
        /// between the read and the swap, the loop retries with the newer value, so no subscription
        /// is lost. The other events below use the same accessors.
        /// </summary>
        [Description("旁通(BYPASS)按钮事件"), Category("附加属性")]
        public event EventHandler BypassButtonClick
        {
            add
            {
                EventHandler eventHandler1 = this._bypassButtonClick;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler1;
                    eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._bypassButtonClick, eventHandler2 + value, eventHandler2);
                }
                while (eventHandler1 != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler1 = this._bypassButtonClick;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler1;
                    eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._bypassButtonClick, eventHandler2 - value, eventHandler2);
                }
                while (eventHandler1 != eventHandler2);
            }
        }

        private void btn_Bypass_Click(object sender, EventArgs e)
        {
            // Copying to a local before the null check means an unsubscribe on another thread
            // cannot null the delegate between the check and the call.
            EventHandler eventHandler = this._bypassButtonClick;
            if (eventHandler == null)
            {
                return;
            }
            eventHandler(sender, e);
        }

        /// <summary>
        /// Raised by the text box's value handler, the combo's selection handler and the slider's
        /// mouse-up and mouse-move handlers.
        /// </summary>
        [Category("附加属性"), Description("控件的任何一个值改变时触发")]
        public event EventHandler ValueChanged
        {
            add
            {
                EventHandler eventHandler1 = this._valueChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler1;
                    eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._valueChanged, eventHandler2 + value, eventHandler2);
                }
                while (eventHandler1 != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler1 = this._valueChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler1;
                    eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._valueChanged, eventHandler2 - value, eventHandler2);
                }
                while (eventHandler1 != eventHandler2);
            }
        }

        private void tBar_Scroll(object sender, EventArgs e)
        {
            // Below a maximum of 100 the slider position is scaled and inverted. With MaxValue 50,
            // 255 / 50 is 5 in integer division, so position 10 gives 255 - 50 = 205. The product
            // is cut to a byte first, so it wraps once it passes 255. A MaxValue that truncates
            // to 0 is divided as 1.
            int num1 = 255 - (int)(byte)((int)this.tBar.Value * (255 / Math.Max(1, (int)this.MaxValue)));
            // From a maximum of 100 upward, the slider position is used unchanged, so position 440
            // gives 440.
            if (this.MaxValue >= 100.0)
            {
                num1 = (int)this.tBar.Value;
            }
            // The slider never writes _fcValue itself. The number goes into the text box, and
            // upDowTxt_ValueChanged stores it.
            this.upDowTxt.Value = (float)num1;
        }

        /// <summary>
        /// Forwarded from the text box's Click event, with the text box as sender.
        /// </summary>
        [Category("附加属性"), Description("点击文本框右边的上下按钮时触发")]
        public event EventHandler UpDowClick
        {
            add
            {
                EventHandler eventHandler1 = this._upDowClick;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler1;
                    eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._upDowClick, eventHandler2 + value, eventHandler2);
                }
                while (eventHandler1 != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler1 = this._upDowClick;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler1;
                    eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._upDowClick, eventHandler2 - value, eventHandler2);
                }
                while (eventHandler1 != eventHandler2);
            }
        }

        private void upDowTxt_Click(object sender, EventArgs e)
        {
            EventHandler eventHandler = this._upDowClick;
            if (eventHandler == null)
            {
                return;
            }
            eventHandler(sender, e);
        }

        private void upDowTxt_ValueChanged(object sender, EventArgs e)
        {
            // Compares the float text value with the integer slider position. If they already
            // agree (text 50, slider 50), neither _fcValue nor any event changes. Text 50.5
            // against slider 50 differs, so 50.5 is stored and the slider is set to 50.
            if (this.upDowTxt.Value != this.tBar.Value)
            {
                this._fcValue = this.upDowTxt.Value;
                this.tBar.Value = (int)this._fcValue;
                // Here ValueChanged is raised before TypeValueChanged, the reverse of the order
                // used by the combo and slider handlers.
                EventHandler eventHandler1 = this._valueChanged;
                if (eventHandler1 != null)
                {
                    eventHandler1(sender, e);
                }
                EventHandler eventHandler2 = this._typeValueChanged;
                if (eventHandler2 == null)
                {
                    return;
                }
                eventHandler2(sender, e);
            }
        }

        /// <summary>
        /// Raised by the combo selection, value, slider mouse, Enter-key and text lost-focus
        /// handlers, not only when the slope type changes.
        /// </summary>
        [Description("类型文本改变时触发"), Category("附加属性")]
        public event EventHandler TypeValueChanged
        {
            add
            {
                EventHandler eventHandler1 = this._typeValueChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler1;
                    eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._typeValueChanged, eventHandler2 + value, eventHandler2);
                }
                while (eventHandler1 != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler1 = this._typeValueChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler1;
                    eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._typeValueChanged, eventHandler2 - value, eventHandler2);
                }
                while (eventHandler1 != eventHandler2);
            }
        }

        private void cob_Slope_SelectIdChanged(object sender, EventArgs e)
        {
            // The combo's selected index is the source of truth, and the field is kept equal to
            // it.
            this._slopeId = (byte)this.cob_Slope.SelectId;
            // Choosing FC hides the frequency parts, and choosing any other slope shows them
            // again.
            if (this.upDowTxt.Enabled)
            {
                this.upDowTxt.Enabled = 
                    this.upDowTxt.Visible = this.cob_Slope.SelectId != 6;               
                this.upDowTxt.VisibledUpDown = this.cob_Slope.SelectId != 6;
                this.tBar.Visible = this.cob_Slope.SelectId != 6;
                if (this.cob_Slope.SelectId == 6)
                {
                    this.upDowTxt.Unit = "";
                }
                else
                {
                    this.upDowTxt.Unit = "dB";
                }
                this.Refresh();
            }
            else
            {
                // While the text box is disabled, the unit is set back to "dB" only for a non-FC
                // choice and is left unchanged for FC, and no Refresh is made.
                this.upDowTxt.Enabled =
                    this.upDowTxt.Visible = this.cob_Slope.SelectId != 6;
                this.upDowTxt.VisibledUpDown = this.cob_Slope.SelectId != 6;
                this.tBar.Visible = this.cob_Slope.SelectId != 6;
                if (this.cob_Slope.SelectId != 6)
                {
                    this.upDowTxt.Unit = "dB";
                }
            }
            // TypeValueChanged is raised before ValueChanged on every selection change, even if
            // the selection did not alter any value.
            EventHandler eventHandler1 = this._typeValueChanged;
            if (eventHandler1 != null)
            {
                eventHandler1(sender, e);
            }
            EventHandler eventHandler2 = this._valueChanged;
            if (eventHandler2 == null)
            {
                return;
            }
            eventHandler2(sender, e);
        }

        private void upDowTxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Any keystroke marks the frequency as the last changed part, even keys other than
            // Enter.
            this.ChangeValue = MyHighLowTextBar.ChangeType.Frequency;
            // Only Enter goes further: focus moves to this control and TypeValueChanged is raised,
            // and any exception from those steps is swallowed.
            if (e.KeyChar != '\r')
            {
                return;
            }
            try
            {
                this.Focus();
                EventHandler eventHandler = this._typeValueChanged;
                if (eventHandler == null)
                {
                    return;
                }
                eventHandler(sender, e);
            }
            catch
            {
            }
        }

        private void upDowTxt_LostFocus(object sender, EventArgs e)
        {
            this.ChangeValue = MyHighLowTextBar.ChangeType.Frequency;
            // Does nothing unless ReadOnly is true and the flag is still clear.
            if (!this._readonly || this._lostfocus)
            {
                return;
            }
            try
            {
                EventHandler eventHandler = this._typeValueChanged;
                if (eventHandler != null)
                {
                    eventHandler(sender, e);
                }
                // The flag is set here, but the OnLostFocus override called next clears it again
                // before raising this control's LostFocus.
                this._lostfocus = true;
                this.OnLostFocus(e);
                this.Focus();
            }
            catch
            {
            }
        }

        private void cob_Slope_LostFocus(object sender, EventArgs e)
        {
            // Marks the slope type as the last changed part. Unlike the text handler, this one
            // raises no TypeValueChanged.
            this.ChangeValue = MyHighLowTextBar.ChangeType.Type;
            if (!this._readonly || this._lostfocus)
            {
                return;
            }
            try
            {
                this._lostfocus = true;
                this.OnLostFocus(e);
                this.Focus();
            }
            catch
            {
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Clears the flag that both child lost-focus handlers check, then raises the normal
            // LostFocus event.
            this._lostfocus = false;
            base.OnLostFocus(e);
        }

        /// <summary>
        /// The sender passed to subscribers is the track bar, not this control.
        /// </summary>
        [Description("点击TrackBar上的画片松开鼠标时触发"), Category("附加属性")]
        public event MouseEventHandler BarMouseUp
        {
            add
            {
                MouseEventHandler mouseEventHandler1 = this._barMouseUp;
                MouseEventHandler mouseEventHandler2;
                do
                {
                    mouseEventHandler2 = mouseEventHandler1;
                    mouseEventHandler1 = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this._barMouseUp, mouseEventHandler2 + value, mouseEventHandler2);
                }
                while (mouseEventHandler1 != mouseEventHandler2);
            }
            remove
            {
                MouseEventHandler mouseEventHandler1 = this._barMouseUp;
                MouseEventHandler mouseEventHandler2;
                do
                {
                    mouseEventHandler2 = mouseEventHandler1;
                    mouseEventHandler1 = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this._barMouseUp, mouseEventHandler2 - value, mouseEventHandler2);
                }
                while (mouseEventHandler1 != mouseEventHandler2);
            }
        }

        private void tBar_MouseUp(object sender, MouseEventArgs e)
        {
            // Every mouse-up on the bar raises BarMouseUp, then TypeValueChanged, then
            // ValueChanged, whether or not the position moved.
            MouseEventHandler mouseEventHandler1 = this._barMouseUp;
            if (mouseEventHandler1 != null)
            {
                mouseEventHandler1(sender, e);
            }
            EventHandler eventHandler1 = this._typeValueChanged;
            if (eventHandler1 != null)
            {
                eventHandler1(sender, e);
            }
            EventHandler eventHandler2 = this._valueChanged;
            if (eventHandler2 == null)
            {
                return;
            }
            eventHandler2(sender, e);
        }

        /// <summary>
        /// Forwarded from the bar's own mouse-move notification, along with the bar's mouse
        /// arguments.
        /// </summary>
        [Description("在TrackBar的滑片上滑动鼠标时触发"), Category("附加属性")]
        public event MouseEventHandler BarMouseMove
        {
            add
            {
                MouseEventHandler mouseEventHandler1 = this._barMouseMove;
                MouseEventHandler mouseEventHandler2;
                do
                {
                    mouseEventHandler2 = mouseEventHandler1;
                    mouseEventHandler1 = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this._barMouseMove, mouseEventHandler2 + value, mouseEventHandler2);
                }
                while (mouseEventHandler1 != mouseEventHandler2);
            }
            remove
            {
                MouseEventHandler mouseEventHandler1 = this._barMouseMove;
                MouseEventHandler mouseEventHandler2;
                do
                {
                    mouseEventHandler2 = mouseEventHandler1;
                    mouseEventHandler1 = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this._barMouseMove, mouseEventHandler2 - value, mouseEventHandler2);
                }
                while (mouseEventHandler1 != mouseEventHandler2);
            }
        }
        private void tBar_MouseMove(object sender, MouseEventArgs e)
        {
            MouseEventHandler mouseEventHandler1 = this._barMouseMove;
            if (mouseEventHandler1 != null)
            {
                mouseEventHandler1(sender, e);
            }
            // Reruns the slider-to-text mapping on every move, so the text follows the slider
            // while dragging, before both value events are raised.
            this.tBar_Scroll(sender, e);
            EventHandler eventHandler1 = this._typeValueChanged;
            if (eventHandler1 != null)
            {
                eventHandler1(sender, e);
            }
            EventHandler eventHandler2 = this._valueChanged;
            if (eventHandler2 == null)
            {
                return;
            }
            eventHandler2(sender, e);
        }

        private void tBar_MouseWheel(object sender, MouseEventArgs e)
        {
            // Marks the wheel message as handled so it is not passed on for default processing.
            if (e is HandledMouseEventArgs)
            {
                ((HandledMouseEventArgs)e).Handled = true;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Painting is handed to the panel with a clip rectangle 4 pixels shorter than the
            // client area. base.OnPaint is not called, so this control's own Paint event is not
            // raised.
            PaintEventArgs e1 = new PaintEventArgs(e.Graphics, new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.ClientRectangle.Height - 4));
            this.pnl_Control.OnPaint(e1);
        }

        /// <summary>
        /// Returns true when a is at least b and is one of the listed values. Otherwise it divides
        /// a by b and tries again, and it returns false once a drops below b. Mod(110,10) goes to
        /// Mod(11,10), which is true, while Mod(12,10) goes to Mod(1,10), which is false.
        /// </summary>
        private bool Mod(int a, int b)
        {
            if (a < b)
                return false;
            else
            {
                switch (a)
                {
                    case 1:
                    case 10:
                    case 11:
                        return true;
                    case 100:
                    case 1000:
                    case 1010:
                    case 1011:
                    case 1100:
                    case 1111:
                        return true;
                    default:
                        return this.Mod(a / b, b);
                }
            }
        }

        public override void Refresh()
        {            
            // Before the handle exists, no child is updated. base.Refresh is never called, so this
            // method does not invalidate or repaint the control.
            if (!this.Created)
            {
                return;
            }
            // The unit follows the combo's selected index: none for the FC entry and "dB" for
            // every other choice.
            if (this.SlopeId == 6)
            {
                this.upDowTxt.Unit = "";
            }
            else
            {
                this.upDowTxt.Unit = "dB";
            }
            // Range and position reach the slider as truncated integers, taken from the stored
            // floats.
            this.tBar.MaxValue = (int)this.MaxValue;
            this.tBar.MinValue = (int)this.MinValue;
            this.tBar.Value = (int)this.FcValue;
            // The foreground is recoloured only while not bypassed. It is dark gray when the
            // button's text saturation is above 0.7, so the constructor's Red (saturation 1.0)
            // gives (64,64,64), and opaque (200,50,100) otherwise.
            if (this.BypassValue == (byte)0)
            {
                this.pnl_Control.ForeColor =
                    this.cob_Slope.ForeColor =
                    this.btn_Bypass.TextColor.GetSaturation() > 0.7f ? Color.FromArgb(64, 64, 64) : Color.FromArgb((int)byte.MaxValue, 200, 50, 100);
            }
        }

        /// <summary>
        /// Subtracts each given channel from the base colour, doubles the result and clamps it to
        /// 0..255. Base (255,200,100,50) with (0,150,80,60) gives A 510→255, R 100, G 40, B -20→0,
        /// which is (255,100,40,0).
        /// </summary>
        internal static Color GetColor(Color colorBase, int a, int r, int g, int b)
        {
            int num1 = ((int)colorBase.A - a) * 2;
            int num2 = ((int)colorBase.R - r) * 2;
            int num3 = ((int)colorBase.G - g) * 2;
            int num4 = ((int)colorBase.B - b) * 2;
            return Color.FromArgb(num1 < 0 ? 0 : (num1 > (int)byte.MaxValue ? (int)byte.MaxValue : num1), num2 < 0 ? 0 : (num2 > (int)byte.MaxValue ? (int)byte.MaxValue : num2), num3 < 0 ? 0 : (num3 > (int)byte.MaxValue ? (int)byte.MaxValue : num3), num4 < 0 ? 0 : (num4 > (int)byte.MaxValue ? (int)byte.MaxValue : num4));
        }

        private void pnl_Control_Click(object sender, EventArgs e)
        {
            // Clicks on the empty panel area are re-raised as this control's Click, since the
            // docked panel covers the whole control.
            this.OnClick(e);
        }

        private void btn_Bypass_Click_1(object sender, EventArgs e)
        {
            // Subscribed ahead of btn_Bypass_Click, so this control's Click fires before
            // BypassButtonClick on each button press.
            this.OnClick(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer container here. The child controls are owned by the
            // Controls collections and are disposed through base.Dispose.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the four children inside the docked panel, sets their starting properties and
        /// wires their events. The combo and the bypass button get the same location and size,
        /// (22,121) and 113x21, and SetControlSize later gives them the same Top as the text box.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = (IContainer)new System.ComponentModel.Container();
            this.pnl_Control = new MyPanel();
            this.cob_Slope = new MyComboBox();
            this.tBar = new MyTrackBar();
            this.btn_Bypass = new MyBaseButton();
            this.upDowTxt = new MyUpDownText();
            this.pnl_Control.SuspendLayout();
            this.SuspendLayout();
            this.pnl_Control.AutoScroll = true;
            this.pnl_Control.BorderStyle = BorderStyle.None;
            this.pnl_Control.Controls.Add((Control)this.cob_Slope);
            this.pnl_Control.Controls.Add((Control)this.tBar);
            this.pnl_Control.Controls.Add((Control)this.btn_Bypass);
            this.pnl_Control.Controls.Add((Control)this.upDowTxt);
            this.pnl_Control.Dock = DockStyle.Fill;
            this.pnl_Control.Location = new Point(0, 0);
            this.pnl_Control.Name = "pnl_Control";
            this.pnl_Control.Size = new Size(157, 175);
            this.pnl_Control.TabIndex = 0;
            this.pnl_Control.Click += new EventHandler(this.pnl_Control_Click);
            this.cob_Slope.Border = true;
            this.cob_Slope.BorderStyle = BorderStyle.FixedSingle;
            this.cob_Slope.DisplayStyle = DisplayStyle.Text;
            this.cob_Slope.DropDownEnable = TextBoxMode.KeyDown;
            this.cob_Slope.ForeColor = Color.Black;
            this.cob_Slope.ItemsArray = new string[0];
            this.cob_Slope.Location = new Point(22, 121);
            this.cob_Slope.Name = "cob_Slope";
            this.cob_Slope.SelectId = -1;
            this.cob_Slope.Size = new Size(113, 21);
            this.cob_Slope.TabIndex = 0;
            this.cob_Slope.SelectIdChanged += new EventHandler(this.cob_Slope_SelectIdChanged);
            this.cob_Slope.LostFocus += new EventHandler(this.cob_Slope_LostFocus);
            this.tBar.Location = new Point(22, 76);
            this.tBar.Name = "tBar";
            this.tBar.Size = new Size(104, 45);
            this.tBar.TabIndex = 1;
            this.tBar.BarMouseUp += new MouseEventHandler(this.tBar_MouseUp);
            this.tBar.BarMouseMove += new MouseEventHandler(this.tBar_MouseMove);
            this.tBar.BarMouseWheel += new MouseEventHandler(this.tBar_MouseWheel);
            this.tBar.Scroll += new System.EventHandler(this.tBar_Scroll);
            this.btn_Bypass.ForeColor = Color.FromArgb(128, 64, 64);
            this.btn_Bypass.Location = new Point(22, 121);
            this.btn_Bypass.Name = "btn_Bypass";
            this.btn_Bypass.ShowBorder = true;
            this.btn_Bypass.Size = new Size(113, 21);
            this.btn_Bypass.TabIndex = 2;
            this.btn_Bypass.TextColor = Color.FromArgb(128, 64, 64);
            this.btn_Bypass.Click += new System.EventHandler(this.btn_Bypass_Click_1);
            this.btn_Bypass.Click += new EventHandler(this.btn_Bypass_Click);
            this.upDowTxt.BackColor = Color.DarkGray;
            this.upDowTxt.DownEnable = TextBoxMode.KeyDown;
            this.upDowTxt.ForeColor = Color.FromArgb(128, 64, 64);
            this.upDowTxt.LeftMargin = 0;
            this.upDowTxt.Links = (Control)null;
            this.upDowTxt.Location = new Point(23, 100);
            this.upDowTxt.MaxValue = 100f;
            this.upDowTxt.MinValue = 0.0f;
            this.upDowTxt.Name = "upDowTxt";
            this.upDowTxt.Places = 0;
            this.upDowTxt.ReadOnly = false;
            this.upDowTxt.Size = new Size(110, 21);
            this.upDowTxt.TabIndex = 2;
            this.upDowTxt.Unit = "";
            this.upDowTxt.UpDownCommand = UpDwonCmdMns.AddStep;
            this.upDowTxt.UpEnable = TextBoxMode.KeyDown;
            this.upDowTxt.Click += new EventHandler(this.upDowTxt_Click);
            this.upDowTxt.KeyPress += new KeyPressEventHandler(this.upDowTxt_KeyPress);
            this.upDowTxt.LostFocus += new EventHandler(this.upDowTxt_LostFocus);
            this.upDowTxt.ValueChanged += new EventHandler(this.upDowTxt_ValueChanged);
            this.ResizeRedraw = true;
            this.AutoScroll = true;
            this.Controls.Add((Control)this.pnl_Control);
            this.Name = "MyHighLowTb";
            this.Size = new Size(157, 175);
            this.pnl_Control.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public MyHighLowTextBar()
        {
            // Must run first, because every setter below touches the child controls.
            this.InitializeComponent();
            
            // Refresh is called by these setters but returns straight away, because the handle has
            // not been created yet.
            this.TextColor = Color.Gold;
            
            // Reaches the button because _bypassValue is still 0, so the getter reports
            // Transparent and Red counts as a change.
            this.ByPassColor = Color.Red;
            
            // Ends in 255, so the setter appends a 0. This gives seven combo items with "FC" at
            // index 6.
            this.SlopeValues = new byte[6] { (byte)6, (byte)12, (byte)18, (byte)24, (byte)0, (byte)255 };
            // _bypassValue already starts at 0, so this assignment matches the current value and
            // the setter body does not run.
            this.BypassValue = (byte)0;
        }

        /// <summary>
        /// Values for ChangeValue. The shown handlers assign Frequency and Type.
        /// </summary>
        public enum ChangeType
        {
            Frequency,
            Type,
            Bypass,
        }

        /// <summary>
        /// Selects how much room SetControlSize reserves for tick labels: Precision adds a full
        /// font size more than Standard.
        /// </summary>
        public enum TickMode
        {
            Standard,
            Precision,
        }
    }
}
