/*
 * Combines a MyTrackBar on the left with a MyUpDownText on the right into one control. Value,
 * range, step and display settings live in this class's fields and are copied into both children.
 * Dragging the bar, releasing or moving the mouse over it, or changing the number in the box
 * copies the new value across to the other child. SetControlSize recomputes both children's
 * horizontal positions from the control width, _trackPadding and UpDownTextWith, and OnPaint draws
 * percentage tick lines and labels under the bar according to TickStyle, TickLargeStep and Places.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>
    /// 滑动块在左,文本在右,刻度显示百分比
    /// </summary>
    public class MyHorizontalTextBar : UserControl, IText
    {
        /// <summary>
        /// 刻度样式
        /// </summary>
        public enum TickMode
        {
            Standard,
            Precision
        }
        #region ==变量定义==
        /// <summary>
        /// Last accepted value; the Value setter keeps it inside the range, but tBar_Scroll and
        /// upDowTxt_ValueChanged write it directly from a child.
        /// </summary>
        private float _value;
        private float _maxValue;
        private float _minValue;
        private TickStyle _tickStyle;
        private int _tickFrequency;
        /// <summary>
        /// Width reserved at the right for the text box; SetControlSize gives the box 10 pixels
        /// less than this and takes the whole amount, plus padding, off the bar.
        /// </summary>
        private int _upDownTextWith;
        private float _smallChange;
        private int _places;
        /// <summary>
        /// Number of value units between labelled long ticks in DrawTick; it must not be 0, because
        /// Mod divides by it.
        /// </summary>
        private int _tickLargeStep = 100;
        private System.Drawing.Color _textColor;
        private TickMode _tickType;
        private int _tickMaxLength;
        /// <summary>
        /// Space left of the bar; it is 0 during the constructor's layout calls, becomes 10 at the
        /// end of the constructor and 16 once DrawTick draws ticks.
        /// </summary>
        private int _trackPadding;
        private System.Drawing.Color _tickColor;
        private System.Drawing.Font _textFont;
        private bool _readonly;
        private string _controlIndex;
        private int _channelId;
        private string _channelName;
        private int _modAddr;
        private System.Windows.Forms.BorderStyle _borderStyle;
        /// <summary>
        /// Left edge of the text box, computed as the bar's right edge plus 10.
        /// </summary>
        private int x_txtstar;
        private bool _lostfocus;
        private float offsety;
        private System.ComponentModel.IContainer components;
        private MyUpDownText upDowTxt;
        private MyTrackBar tBar;
        #endregion
        #region 构造函数和属性
        /// <summary>
        /// 初始化MyHorizontalTextBar控件的新实例
        /// </summary>
        public MyHorizontalTextBar()
        {
            // InitializeComponent must run first: it creates tBar and upDowTxt, which every later
            // line here dereferences.
            this.InitializeComponent();

            this.TkBar.Parent = this;
            this.upDowTxt.Parent = this;
            this.upDowTxt.Click += upDowTxt_Click;
            this.upDowTxt.ValueChanged += upDowTxt_ValueChanged;
            this.upDowTxt.KeyPress += upDowTxt_KeyPress;
            this.upDowTxt.LostFocus += upDowTxt_LostFocus;

            // Runs while _trackPadding is still 0, so this first layout puts the bar at Left 3.
            SetControlSize();

            // Both bounds are still 0 here, so 0 passes the range check in the Value setter and
            // reaches both children.
            this.Value = 0;
            Padding = new Padding(0);
            // These go straight to the bar, not through MaxValue and MinValue, so _maxValue and
            // _minValue stay 0 and, outside design mode, the Value setter accepts only 0 until the
            // public bounds are set.
            this.tBar.MaxValue = 100;
            this.tBar.MinValue = 0;
            this.SetControlSize();

            // Set after both layout calls, so the padding of 10 only shows after the next
            // SetControlSize, for example from Text, UpDownTextWith, ShowUpDown or OnLostFocus.
            this._trackPadding = 10;
            this.tBar.MAXChange = 1;
        }
        /// <summary>
        /// 关联属性
        /// </summary>
        [Description("文本")]
        [Category("附加属性")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get
            {
                return this.upDowTxt.Text;
            }
            set
            {
                // Re-runs the layout after every text change; SetLableText writes the same text
                // without this step.
                this.upDowTxt.Text = value;
                this.SetControlSize();
            }
        }
        /// <summary>
        /// 刻度样式
        /// </summary>
        [DefaultValue(typeof(TickMode))]
        [Description("刻度样式")]
        [Category("附加属性")]
        public TickMode TickType
        {
            get
            {
                return this._tickType;
            }
            set
            {
                this._tickType = value;
                // Only the two enum members are handled; any other value leaves _tickMaxLength
                // unchanged.
                switch (value)
                {
                    case TickMode.Standard:
                        {
                            this._tickMaxLength = 6;
                            break;
                        }
                    case TickMode.Precision:
                        {
                            this._tickMaxLength = 24;
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// 文本颜色
        /// </summary>
        [Description("文本颜色")]
        [DefaultValue(typeof(Color))]
        [Category("附加属性")]
        public Color TextColor
        {
            get
            {
                return this._textColor;
            }
            set
            {
                this._textColor = value;
                this.upDowTxt.Foreground = value;
            }
        }
        /// <summary>
        /// 标题字体
        /// </summary>
        [Description("标题字体")]
        [DefaultValue(typeof(Font))]
        [Category("附加属性")]
        public Font TextFont
        {
            get
            {
                return this._textFont;
            }
            set
            {
                this._textFont = value;
                this.upDowTxt.Font = value;
            }
        }
        /// <summary>
        /// 单位
        /// </summary>
        [Description("单位")]
        [DefaultValue("")]
        [Category("附加属性")]
        public string Unit
        {
            get
            {
                return this.upDowTxt.Unit;
            }
            set
            {
                this.upDowTxt.Unit = value;
            }
        }
        /// <summary>
        /// 是否只读
        /// </summary>
        [Description("只读")]
        [DefaultValue(false)]
        [Category("附加属性")]
        public bool ReadOnly
        {
            get
            {
                return this._readonly;
            }
            set
            {
                this._readonly = value;
                this.upDowTxt.ReadOnly = value;
            }
        }
        /// <summary>
        /// 最大值
        /// </summary>
        [Description("最大值")]
        [Category("附加属性")]
        public float MaxValue
        {
            get
            {
                return this._maxValue;
            }
            set
            {
                // Bounds are checked against each other, so moving the range past the old one
                // needs the right order: to go from 0..100 to 200..300, set MaxValue = 300 first,
                // then MinValue = 200; the other order drops MinValue = 200 because 200 > 100. A
                // rejected bound is ignored silently.
                if (value >= this.MinValue)
                {
                    this._maxValue = value;
                    this.tBar.MaxValue = value;
                    this.upDowTxt.MaxValue = value;
                }
            }
        }
        /// <summary>
        /// 最小值
        /// </summary>
        [Description("最小值")]
        [Category("附加属性")]
        public float MinValue
        {
            get
            {
                return this._minValue;
            }
            set
            {
                if (value <= this.MaxValue)
                {
                    this._minValue = value;
                    this.tBar.MinValue = value;
                    this.upDowTxt.MinValue = value;
                }
            }
        }
        /// <summary>
        /// 控件滑块的值
        /// </summary>
        [Description("控件滑块的值")]
        [Category("附加属性")]
        public float Value
        {
            get
            {
                return this._value;
            }
            set
            {
                var newValue = value;
                var maxValue = this._maxValue;
                var minValue = this._minValue;
                // The value must be at most _maxValue and, except in the designer, at least
                // _minValue; anything else is dropped with no exception and no event. With range
                // 0..100, 150 and -5 are ignored at runtime, while -5 is accepted in design mode.
                if ((newValue <= maxValue ? base.DesignMode || value >= minValue : false))
                {
                    this._value = value;
                    this.tBar.Value = value;
                    this.upDowTxt.Value = value;
                    return;
                }
            }
        }
        /// <summary>
        /// 指示在TrackBar哪些位置显示刻度
        /// </summary>
        [Description("指示在TrackBar哪些位置显示刻度")]
        [Category("附加属性")]
        public TickStyle TickStyle
        {
            get
            {
                return this._tickStyle;
            }
            set
            {
                // Read by DrawTick on every paint: None skips the tick drawing and only re-runs
                // the layout.
                this._tickStyle = value;
            }
        }
        /// <summary>
        /// 指示在TrackBar刻度线间的位置数
        /// </summary>
        [Description("指示在TrackBar刻度线间的位置数")]
        [Category("附加属性")]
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
        /// <summary>
        /// UpDownText的宽度
        /// </summary>
        [Description("UpDownText的宽度")]
        [Category("附加属性")]
        public int UpDownTextWith
        {
            get
            {
                return this._upDownTextWith;
            }
            set
            {
                this._upDownTextWith = value;
                this.SetControlSize();
            }
        }
        /// <summary>
        /// 滑块为响应键盘输入（箭头键）而移动的位置数
        /// </summary>
        [Description("滑块为响应键盘输入（箭头键）而移动的位置数")]
        [Category("附加属性")]
        public float SmallChange
        {
            get
            {
                return this._smallChange;
            }
            set
            {
                this._smallChange = value;
                // Forwarded to both children so the bar and the box step by the same amount.
                this.TkBar.SmallChange = value;
                this.upDowTxt.SmallChange = value;
            }
        }
        /// <summary>
        /// 指定显示的小数位
        /// </summary>
        [Description("指定显示的小数位")]
        [DefaultValue(0)]
        [Category("附加属性")]
        public virtual int Places
        {
            get
            {
                return this._places;
            }
            set
            {
                this._places = value;
                this.upDowTxt.Places = value;
            }
        }
        /// <summary>
        /// 表示该控件的身份标识
        /// </summary>
        [Description("表示该控件的身份标识")]
        [Category("附加属性")]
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
        /// <summary>
        /// 通道序号
        /// </summary>
        [Description("通道序号")]
        [Category("附加属性")]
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
        /// <summary>
        /// 通道名称
        /// </summary>
        [Description("通道名称")]
        [Category("附加属性")]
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
        /// <summary>
        /// 模块地址
        /// </summary>
        [Description("模块地址")]
        [Category("附加属性")]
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
        /// <summary>
        /// 控件中的边框样式
        /// </summary>
        [Description("控件中的边框样式")]
        [Category("附加属性")]
        public System.Windows.Forms.BorderStyle BorderStyle
        {
            get
            {
                return this._borderStyle;
            }
            set
            {
                this._borderStyle = value;
                this.upDowTxt.BorderStyle = value;
            }
        }

        public new Color BackColor
        {
            get
            {
                return base.BackColor;
            }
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
        public MyTrackBar TkBar
        {
            get
            {
                // Gives direct access to the bar; setting its MaxValue, MinValue or Value here
                // bypasses this control's fields and range checks.
                return this.tBar;
            }
        }
        /// <summary>
        /// 控件中的MyUpDownText
        /// </summary>
        [Description("控件中的MyUpDownText")]
        [Category("附加属性")]
        public MyUpDownText UpDownText
        {
            get
            {
                return this.upDowTxt;
            }
        }

        /// <summary>
        /// 是否显示文本的上下微调按钮
        /// </summary>
        [Category("附加属性")]
        [Description("是否显示文本的上下微调按钮")]
        public bool ShowUpDown
        {
            get
            {
                return this.upDowTxt.ShowUpDown;
            }
            set
            {
                this.upDowTxt.ShowUpDown = value;
                this.SetControlSize();
            }
        }

        /// <summary>
        /// 显示最小值时用来替换原文本的字符串
        /// </summary>
        [Category("附加属性")]
        [DefaultValue("")]
        [Description("显示最小值时用来替换原文本的字符串")]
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

        /// <summary>
        /// 刻度最大格步进值
        /// </summary>
        [Description("刻度最大格步进值")]
        [DefaultValue(100)]
        [Category("附加属性")]
        public int TickLargeStep
        {
            get
            {
                return this._tickLargeStep;
            }
            set
            {
                this._tickLargeStep = value;
            }
        }

        /// <summary>
        /// 指示拉杆控件按钮是否显示图片样式
        /// </summary>
        [Description("指示拉杆控件按钮是否显示图片样式")]
        [Category("附加属性")]
        public bool ButtonImage
        {
            get
            {
                return this.tBar.ButtonImage;
            }
            set
            {
                this.tBar.ButtonImage = value;
            }
        }

        /// <summary>
        /// 获取标题内容
        /// </summary>
        /// <returns></returns>
        public string GetLableText()
        {
            // Unlike the Text getter, this trims surrounding whitespace from the box text.
            return this.upDowTxt.Text.Trim();
        }

        /// <summary>
        /// 设置标题
        /// </summary>
        /// <param name="NameAndTexts">标题</param>
        public void SetLableText(string NameAndTexts)
        {
            // Unlike the Text setter, this does not re-run SetControlSize.
            this.upDowTxt.Text = NameAndTexts;
        }

        private void SetControlSize()
        {
            // The bar gets what remains after padding on both sides, the text area and a 10-pixel
            // gap. Example: Width 300, _trackPadding 10 and UpDownTextWith 80 give bar Width 190
            // and Left 13; the box then starts at 213 and is 70 wide.
            this.tBar.Width = (base.Width - ((this._trackPadding * 2) + this.UpDownTextWith)) - 10;
            this.tBar.Left = this._trackPadding + 3;

            x_txtstar = this.tBar.Left + this.tBar.Width + 10;
            this.upDowTxt.Left = x_txtstar;
            this.upDowTxt.TopOffset = 1;
            this.upDowTxt.Width = this._upDownTextWith - 10;
        }
        #endregion
        #region 重写事件
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // At runtime a resize does not lay out here; layout is refreshed by the setters that
            // call SetControlSize, by OnLostFocus, and by each paint while TickStyle is None.
            if (this.DesignMode)
            {
                this.SetControlSize();
            }
        }
        #endregion
        #region 关联事件
        /// <summary>
        /// 控件的Value值改变时触发
        /// </summary>
        [Description("控件的Value值改变时触发")]
        [Category("附加属性")]
        public event EventHandler ValueChanged;

        private void tBar_Scroll(object sender, EventArgs e)
        {
            // Copies the bar position straight into _value without the Value setter's range check,
            // then mirrors it in the box; Refresh redraws the bar at once.
            this._value = this.tBar.Value;
            this.upDowTxt.Value = this.tBar.Value;
            this.tBar.Refresh();
        }

        /// <summary>
        /// 点击文本框右边的上下按钮时触发
        /// </summary>
        [Description("点击文本框右边的上下按钮时触发")]
        [Category("附加属性")]
        public event EventHandler UpDowClick;

        private void upDowTxt_Click(object sender, EventArgs e)
        {
            if (this.UpDowClick != null)
                this.UpDowClick(sender, e);
        }

        private void upDowTxt_ValueChanged(object sender, EventArgs e)
        {
            // Writes _value first, then runs the checked Value setter, which, if the value is in
            // range, also pushes it into both children; the last line sets the bar again in either
            // case.
            this._value = this.upDowTxt.Value;
            this.Value = this.upDowTxt.Value;
            this.tBar.Value = this.upDowTxt.Value;
        }

        /// <summary>
        /// ValueChanged is raised only here, so dragging the bar or changing the box value by other
        /// means does not fire it.
        /// </summary>
        private void upDowTxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter (13) confirms the typed number, as in MyNiceTextBar: ValueChanged with the box
            // as sender.
            if (e.KeyChar == 13 && this.ValueChanged != null)
                this.ValueChanged(sender, e);
        }

        private void upDowTxt_LostFocus(object sender, EventArgs e)
        {
            this._lostfocus = true;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Re-lays out when this control loses focus, which also applies any _trackPadding
            // change made by the constructor or DrawTick.
            this.SetControlSize();
        }



        /// <summary>
        /// 点击TrackBar上的画片松开鼠标时触发
        /// </summary>
        [Description("点击TrackBar上的画片松开鼠标时触发")]
        [Category("附加属性")]
        public event MouseEventHandler BarMouseUp;

        private void tBar_MouseUp(object sender, MouseEventArgs e)
        {
            // After notifying listeners, the bar position goes through the checked Value setter,
            // so an out-of-range position is not stored.
            if (this.BarMouseUp != null)
                this.BarMouseUp(sender, e);
            this.Value = this.TkBar.Value;
        }

        /// <summary>
        /// 在TrackBar的滑片上滑动鼠标时触发
        /// </summary>
        [Description("在TrackBar的滑片上滑动鼠标时触发")]
        [Category("附加属性")]
        public event MouseEventHandler BarMouseMove;

        private void tBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.BarMouseMove != null)
                this.BarMouseMove(sender, e);
            // Runs on every mouse move over the bar, whether a button is pressed or not, so each
            // move re-applies the bar position through the range check.
            this.Value = this.tBar.Value;
        }
        private void tBar_MouseWheel(object sender, MouseEventArgs e)
        {
            // Writes the stored Value back into the bar, so after a wheel event the bar shows this
            // control's value.
            this.tBar.Value = this.Value;
        }
        #endregion
        #region 绘图
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawTick(e.Graphics);
        }
        /// <summary>
        /// Divisibility test without %: subtracting the truncated quotient times the divisor leaves
        /// the remainder. Mod(250, 100) gives 250 - 200 = 50, false; Mod(300, 100) and Mod(-200,
        /// 100) give 0, true. A divisor of 0 throws DivideByZeroException.
        /// </summary>
        private bool Mod(int value, int divisor)
        {
            return (value - value / divisor * divisor) == 0;
        }
        private void DrawTick(Graphics g)
        {
            Pen pen = new Pen(this._tickColor, (float)1);
            // Tick area is the control width minus the text area and twice tBar.TkWidthhalf.
            // Example: Width 300, UpDownTextWith 80 and TkWidthhalf 5 give trackWidth 210.
            float trackWidth = (float)(base.Width - (this.UpDownTextWith + (this.tBar.TkWidthhalf * 2)));
            // Width / TickLargeStep is integer division, so with Width 300 and step 100 the
            // divisor is 3 * 5 = 15 and stepWidth is 210 / 15 = 14.
            var stepWidth = trackWidth / (float)((base.Width / this.TickLargeStep) * 5);
            if (this.TickStyle == TickStyle.None)
                SetControlSize();
            else
            {
                // Raises the padding for later SetControlSize calls; this paint leaves the bar
                // where it is and only moves the box to the bar's right edge plus 10.
                this._trackPadding = 16;
                // Tick lines run between these fixed y positions, whatever the control height.
                float lineTop = 15;
                float lineBottom = 170;
                this.x_txtstar = this.tBar.Left + this.tBar.Width + 10;
                this.upDowTxt.Left = this.x_txtstar;
                // The "0%" label is drawn at x 0, whatever MinValue is.
                g.DrawString("0%", this.upDowTxt.Font, Brushes.Black, (float)(this.tBar.Width * 0f), 8f + this.offsety);
                var labelIndex = 0;
                // One pass per integer from the rounded MinValue up to MaxValue, so a range of
                // 0..1000 makes 1001 passes per paint.
                for (int i = Convert.ToInt32(this.tBar.MinValue); (float)i <= this.tBar.MaxValue; i += 1)
                {
                    object suffix;
                    // TickLargeStep / 5 is integer division: with TickLargeStep 100 it is 20, and
                    // trackWidth 210 gives labelOffset 10.5.
                    float labelOffset = trackWidth / (float)(this.TickLargeStep / 5);
                    // Position grows with the distance from the minimum: with stepWidth 14, Left
                    // 13 and TickLargeStep 100, value 100 lands at 13 + 14 * 100 * 5 / 100 = 83.
                    float tickX = this.tBar.Left + stepWidth * (i - Convert.ToInt32(this.tBar.MinValue)) * 5f / this.TickLargeStep;
                    // Multiples of TickLargeStep get a line and a label; with Places 2 the suffix
                    // becomes ".00%", so 200 is shown as "200.00%".
                    if (this.Mod(i, this.TickLargeStep))
                    {
                        g.DrawLine(pen, tickX, lineTop, tickX, lineBottom);
                        suffix = "%";
                        if (this.Places > 0)
                        {
                            suffix = string.Concat(".", string.Concat(Enumerable.Repeat("0", this.Places)), "%");
                        }
                        // Labels are placed by their count, not by tickX: the n-th label, counting
                        // from 0, sits at n * TickLargeStep + tBar.Left + labelOffset - 1, so with
                        // the numbers above the second label is at 100 + 13 + 9.5 = 122.5.
                        g.DrawString(string.Concat(i, suffix), this.upDowTxt.Font, Brushes.Black, (float)(labelIndex * this.TickLargeStep + this.tBar.Left) + (labelOffset - 1f), 8f + this.offsety);
                        labelIndex++;
                    }
                    else if (this.TkBar.TickNum == 2)
                    {
                        // With TickNum 2, every other integer value also gets a line, but no
                        // label.
                        g.DrawLine(pen, tickX, lineTop, tickX, lineBottom);
                    }
                }
            }
        }
        #endregion
        protected override void Dispose(bool disposing)
        {
            // Child controls held in Controls are released by base.Dispose; components is disposed
            // only when it is non-null.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates both children and wires the bar's events; the box's handlers are attached in the
        /// constructor instead. SuspendLayout and ResumeLayout(false) batch the additions without
        /// forcing an immediate layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.upDowTxt = new MyUpDownText();
            this.tBar = new MyTrackBar();
            this.SuspendLayout();
            this.tBar.Scroll += new EventHandler(this.tBar_Scroll);
            this.tBar.MouseUp += new MouseEventHandler(this.tBar_MouseUp);
            this.tBar.MouseMove += new MouseEventHandler(this.tBar_MouseMove);
            this.tBar.MouseWheel += new MouseEventHandler(this.tBar_MouseWheel);
            this.Controls.Add(this.upDowTxt);
            this.Controls.Add(this.tBar);
            this.Name = "MyHorizontalTextBar";
            this.ResumeLayout(false);
        }
    }
}
