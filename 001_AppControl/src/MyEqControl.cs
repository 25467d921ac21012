/*
 * Edits one equalizer band through a composite of a type combo box, frequency, Q and gain up-down
 * boxes, a second combo box (cob_SlvQ) and a bypass button. Most properties pass values straight
 * to these children. Each child's change handler records which value changed in ChangeValue, then
 * raises a specific event and, except for cob_SlvQ, the shared ValueChanged. Focus is tracked
 * across all children with shared flags, so the control raises LostFocus only when focus has
 * really left every child; that check is deferred through BeginInvoke. A name-to-text dictionary
 * can be saved and restored as a semicolon-separated string.
 */
namespace AppControl
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    /// <summary>
    /// 均衡器控件
    /// </summary>
    public partial class MyEqControl : UserControl, IText
    {
        /// <summary>
        /// Name-to-text pairs filled by SetLableText and written out by GetLableText; keys are
        /// unique, so a later pair with the same name replaces the earlier text.
        /// </summary>
        private Dictionary<string, string> _textList = new Dictionary<string, string>();
        /// <summary>
        /// Only Two makes the cob_SlvQ combo box visible (see HLSLVStep).
        /// </summary>
        public enum SLVStep
        {
           One = 1,
           Two = 2
        }
        private SLVStep _hLSLVStep;
        /// <summary>
        /// Tells which input changed last; the change handlers and the bypass click write it into
        /// ChangeValue before they raise their events.
        /// </summary>
        public enum ValueType
        {
            Type,
            Freq,
            Q,
            Gain,
            ByPass
        }
		private byte _typeValue;
		private int _eqIndex;
		private ValueType _changeValue;
		private int _tBoxWidth;
		private float _coefficient;
		private byte _byPassValue;
		private Color _btnColor;
		private int txtwidth;
		private bool _showUpDown;
		/// <summary>
		/// Set through Activity; while true, txt_GotFocus does not raise the control's own
		/// GotFocus.
		/// </summary>
		private bool _activity;
		/// <summary>
		/// Set when a space key is pressed in any child, so the next bypass Click, which a space on
		/// the focused button can produce, is ignored; the click handler then clears it.
		/// </summary>
		private bool _isKeyPress;
		private ToolTip tp;
		/// <summary>
		/// True while a child has focus or the mouse is over one; the deferred c_LostFocus reads it
		/// to decide whether the control has really lost focus.
		/// </summary>
		private bool _focus;
		/// <summary>
		/// Set true in txt_LostFocus and cleared by c_GotFocus and c_LostFocus; the shown code
		/// never reads it.
		/// </summary>
		private bool _lostfocus;
		private System.ComponentModel.IContainer components;
		private MyUpDownText txt_Freq;
		private MyComboBox cob_Type;
		private MyUpDownText txt_Q;
		private MyUpDownText txt_Gain;
		private MyBaseButton btn_Bypass;
		private MyComboBox cob_SlvQ;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyEqControl()
        {
            // Creates the child controls, their value ranges and every event hook, so all later
            // property setters can rely on the children existing.
            InitializeComponent();
        }

        /// <summary>
        /// Also shows cob_SlvQ only when the value is Two and hides it for One.
        /// </summary>
        [Category("附加属性"), Description("高低架级别")]
		public SLVStep HLSLVStep
		{
			get
			{
				return _hLSLVStep;
			}
			set
			{
				_hLSLVStep = value;
				cob_SlvQ.Visible = value == SLVStep.Two;
			}
		}
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("附加属性"), Description("文本")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        [Category("附加属性"), Description("旁通时按钮颜色")]
        public Color ByPassColor
        {
            get
            {
                return btn_Bypass.Pressed;
            }
            set
            {
                btn_Bypass.Pressed = value;
            }
        }
        [Category("附加属性"), Description("频段值")]
        public float FreqValue
        {
            get
            {
                return txt_Freq.Value;
            }
            set
            {
                txt_Freq.Value = value;
            }
        }
        /// <summary>
        /// The getter copies each combo item as a string. The setter always clears the list first,
        /// so null leaves it empty, and it selects item 0 whenever at least one item was added.
        /// </summary>
        [Category("附加属性"), Description("频段值")]
        public string[] TypeItems
        {
            get
            {
                string[] str = new string[cob_Type.Items.Count];
                int index = 0;
                while (true)
                {
                    if (index >= str.Length)
                    {
                        return str;
                    }
                    str[index] = Convert.ToString(cob_Type.Items[index]);
                    index++;
                }
            }
            set
            {
                cob_Type.Items.Clear();
                if (value != null)
                {
                    int index = 0;
                    while (true)
                    {
                        if (index >= value.Length)
                        {
                            break;
                        }
                        cob_Type.Items.Add(value[index]);
                        index++;
                    }
                    if (cob_Type.Items.Count > 0)
                    {
                        cob_Type.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// The setter changes the combo selection only when it differs from the value, then stores
        /// the value even when they were equal.
        /// </summary>
        [Category("附加属性"), Description("类型")]
        public byte TypeValue
        {
            get
            {
                return _typeValue;
            }
            set
            {
                if (cob_Type.SelectedIndex != value)
                {
                    cob_Type.SelectedIndex = value;
                }
                _typeValue = value;
            }
        }
        [Category("附加属性"), Description("Q值")]
        public float QValue
        {
            get
            {
                return txt_Q.Value;
            }
            set
            {
                txt_Q.Value = value;
            }
        }

        [Category("附加属性"), Description("增益值")]
        public float GainValue
        {
            get
            {
                return txt_Gain.Value;
            }
            set
            {
                txt_Gain.Value = value;
            }
        }
        [Category("附加属性"), Description("表示该控件的身份标识")]
        public int EqIndex
        {
            get
            {
                return _eqIndex;
            }
            set
            {
                _eqIndex = value;
            }
        }
        [Category("附加属性"), Description("指示最后一次改变的是哪个值"), DefaultValue(typeof(ValueType))]
        public ValueType ChangeValue
        {
            get
            {
                return _changeValue;
            }
            set
            {
                _changeValue = value;
            }
        }

        [Category("附加属性"), Description("值输入框是否可用"), DefaultValue(true)]
        public bool QEnable
        {
            get
            {
                return txt_Q.Enabled;
            }
            set
            {
                txt_Q.Enabled = value;
            }
        }
        /// <summary>
        /// Sets the frequency box and both combo widths at once. Q and gain widths are derived only
        /// when Coefficient is set, so set this width first; changing it later does not rescale
        /// them.
        /// </summary>
        [Category("附加属性"), Description("指示频段输入框的宽度"), DefaultValue(0.8f)]
        public int TBoxWidth
        {
            get
            {
                return _tBoxWidth;
            }
            set
            {
                _tBoxWidth = value;
                txt_Freq.ValueWidth = value;
                cob_Type.Width = value;
                cob_SlvQ.Width = value;
            }
        }
        /// <summary>
        /// Q and gain widths are Coefficient times the current TBoxWidth, rounded by
        /// Convert.ToInt32 to the nearest even integer on a tie. For example, 0.8 × 60 = 48, and
        /// 0.75 × 50 = 37.5 becomes 38.
        /// </summary>
        [Category("附加属性"), Description("指示其他输入框宽度与频段输入框宽度的比例"), DefaultValue(0.8f)]
        public float Coefficient
        {
            get
            {
                return _coefficient;
            }
            set
            {
                _coefficient = value;
                txt_Q.ValueWidth = Convert.ToInt32((double) (value * _tBoxWidth));
                txt_Gain.ValueWidth = Convert.ToInt32((double) (value * _tBoxWidth));
            }
        }
        /// <summary>
        /// Any value is stored, but the button shows as selected only for 1; for example 2 is kept
        /// while the button looks unselected.
        /// </summary>
        [Category("附加属性"), Description("指示当前是否旁通模式"), DefaultValue(false)]
        public byte ByPassValue
        {
            get
            {
                return _byPassValue;
            }
            set
            {
                _byPassValue = value;
                btn_Bypass.Selected = value == 1;
            }
        }
        [Category("附加属性"), Description("旁通按钮正常背景色"), DefaultValue(typeof(Color))]
        public Color ButtonColor
        {
            get
            {
                return _btnColor;
            }
            set
            {
                _btnColor = value;
                btn_Bypass.Normal = value;
            }
        }
        [Description("按钮的字体颜色"), Category("附加属性"), DefaultValue(typeof(Color))]
        public Color ButtonFontColor
        {
            get
            {
                return btn_Bypass.ForeColor;
            }
            set
            {
                btn_Bypass.ForeColor = value;
            }
        }
        /// <summary>
        /// The getter reads only the button's font, while the setter applies the font to all six
        /// children.
        /// </summary>
        [Category("附加属性"), Description("按钮的字体"), DefaultValue(typeof(Color))]
        public Font ButtonFont
        {
            get
            {
                return btn_Bypass.Font;
            }
            set
            {
                txt_Freq.Font = value;
                txt_Q.Font = value;
                txt_Gain.Font = value;
                cob_Type.Font = value;
                cob_SlvQ.Font = value;
                btn_Bypass.Font = value;
            }
        }
        [Category("附加属性"), Description("指示拉杆控件按钮是否显示图片样式")]
        public bool ShowBtnBorder
        {
            get
            {
                return btn_Bypass.ShowBorder;
            }
            set
            {
                btn_Bypass.ShowBorder = value;
            }
        }
        /// <summary>
        /// Also switches the tooltip on or off together with the up-down buttons.
        /// </summary>
        [ Category("附加属性"), Description("指示是否显示UpDown按钮"), DefaultValue(true)]
        public bool ShowUpDown
        {
            get
            {
                return _showUpDown;
            }
            set
            {
                _showUpDown = value;
                txt_Freq.ShowUpDown = value;
                txt_Q.ShowUpDown = value;
                txt_Gain.ShowUpDown = value;
                tp.Active = value;
            }
        }
        /// <summary>
        /// The setter passes the flag to every child that implements IActivity. On true it cancels
        /// a pending lost-focus state and, if no child has focus and the last change was the gain,
        /// moves focus to the gain box. On false it runs the lost-focus check at once, raising
        /// LostFocus unless a child still holds focus or the mouse.
        /// </summary>
        [Category("附加属性"), Description("指示控件是否当前的活动控件"), DefaultValue(false)]
        public bool Activity
        {
            get
            {
                return _activity;
            }
            set
            {
                int num;
                _activity = value;
                for (int i = 0; i < base.Controls.Count; i = num + 1)
                {
                    var c = base.Controls[i] as IActivity;
                    if (c != null)
                    {
                        c.Activity = value;
                    }
                    num = i;
                }
                if (value)
                {
                    c_GotFocus(null, null);
                    if (!_focus && ChangeValue == ValueType.Gain)
                    {
                        txt_Gain.Focus();
                    }
                }
                else
                {
                    c_LostFocus(null, null);
                }
            }
        }
        [Category("附加属性"), Description("增益步进值")]
        public float GainIncrement
        {
            get
            {
                return txt_Gain.Increment;
            }
            set
            {
                txt_Gain.Increment = value;
            }
        }
        [Category("附加属性"), Description("Q值步进值")]
        public float QIncrement
        {
            get
            {
                return txt_Q.Increment;
            }
            set
            {
                txt_Q.Increment = value;
            }
        }
		/// <summary>
		/// Writes each pair as "name,text;" followed by CRLF. The CRLF is trimmed away when
		/// SetLableText reads the string back. For example, {A:x, B:y} gives "A,x;\r\nB,y;\r\n".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public string GetLableText()
        {
            string str = "";
            foreach (string key in _textList.Keys)
            {
                str = str + key + "," + _textList[key] + ";\r\n";
            }
            return str;
        }
        /// <summary>
        /// Adds to the existing pairs without clearing them. A piece is kept only if splitting it
        /// on ',' yields exactly two parts, so a text containing a comma, or an empty piece after
        /// the last ';', is skipped. Null input is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLableText(string NameAndTexts)
        {
            if (NameAndTexts != null)
            {
                foreach (string str in NameAndTexts.Split(';'))
                {
                    string[] strArray2 = str.Split(',');
                    if (strArray2.Length == 2)
                    {
                        _textList[strArray2[0].Trim()] = strArray2[1].Trim();
                    }
                }
            }
        }
        [Category("附加属性"), Description("控件的任何一个值改变时触发")]
        public event EventHandler ValueChanged;
        [Category("附加属性"), Description("类型文本改变时触发")]
        public event EventHandler TypeValueChanged;
        /// <summary>
        /// Takes the type from the combo's selected index, so the stored byte follows the position
        /// of the item in TypeItems.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cob_Type_MyTextChanged(object sender, EventArgs e)
        {
            _typeValue = SafeQryConvert.ToByte(cob_Type.SelectedIndex);
            ChangeValue = ValueType.Type;
            if (TypeValueChanged != null)
            {
                TypeValueChanged(this, EventArgs.Empty);
            }
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Reports a change of the second combo box through EqValueChanged only; ChangeValue is
        /// left as it was and ValueChanged is not raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cob_SlvQ_MyTextChanged(object sender, EventArgs e)
        {
            if (EqValueChanged != null)
            {
                EqValueChanged(this, EventArgs.Empty);
            }
        }
        [Category("附加属性"), Description("频段值改变时触发")]
        public event EventHandler FreqValueChanged;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_Freq_ValueChanged(object sender, EventArgs e)
        {
            ChangeValue = ValueType.Freq;
            if (FreqValueChanged != null)
            {
                FreqValueChanged(this, EventArgs.Empty);
            }
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }
        [Description("Q值改变时触发"), Category("附加属性")]
        public event EventHandler EqValueChanged;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_Q_ValueChanged(object sender, EventArgs e)
        {
            ChangeValue = ValueType.Q;
            if (EqValueChanged != null)
            {
                EqValueChanged(this, EventArgs.Empty);
            }
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }
        [Category("附加属性"), Description("增益值改变时触发")]
        public event EventHandler GainValueChanged;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_Gain_ValueChanged(object sender, EventArgs e)
        {
            ChangeValue = ValueType.Gain;
            if (GainValueChanged != null)
            {
                GainValueChanged(this, EventArgs.Empty);
            }
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }
        [Category("附加属性"), Description("旁通按钮按下时触发")]
        public event EventHandler ByPassButtonClick;
        /// <summary>
        /// Toggles ByPassValue from the button's current Selected state (selected gives 0,
        /// otherwise 1) unless a space key press preceded this click. The flag is cleared
        /// afterwards in either case, so only that one click is skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_ByPass_Click(object sender, EventArgs e)
        {
            if (!_isKeyPress)
            {
                ByPassValue = btn_Bypass.Selected ? (byte) 0 : (byte) 1;
                ChangeValue = ValueType.ByPass;
                if (ByPassButtonClick != null)
                {
                    ByPassButtonClick(this, EventArgs.Empty);
                }
                if (ValueChanged != null)
                {
                    ValueChanged(this, EventArgs.Empty);
                }
            }
            _isKeyPress = false;
        }
        /// <summary>
        /// Hooked to every child; only the space character sets the flag that btn_ByPass_Click
        /// reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == ' ')
            {
                _isKeyPress = true;
            }
        }
        /// <summary>
        /// Hovering over a child counts as focus, so a pending lost-focus check does not fire while
        /// the mouse is inside the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_MouseEnter(object sender, EventArgs e)
        {
            _focus = true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_MouseLeave(object sender, EventArgs e)
        {
            _focus = false;
        }
        /// <summary>
        /// While Activity is false, every time a child gains focus the control raises its own
        /// GotFocus.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_GotFocus(object sender, EventArgs e)
        {
            _focus = true;
            if (!Activity)
            {
                OnGotFocus(e);
            }
        }
        /// <summary>
        /// The check runs later through BeginInvoke, so when focus moves from one child to another,
        /// the second child's GotFocus sets _focus again first and no LostFocus reaches the
        /// control's users.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txt_LostFocus(object sender, EventArgs e)
        {
            _focus = false;
            _lostfocus = true;
            base.BeginInvoke(new EventHandler(c_LostFocus), sender, e);
        }
        /// <summary>控件获得焦点: 取消尚未处理的失去焦点</summary>
        private void c_GotFocus(object sender, EventArgs e)
        {
            _lostfocus = false;
        }
        /// <summary>延后处理的失去焦点: 焦点已不在任何子控件上时才触发控件的 LostFocus</summary>
        private void c_LostFocus(object sender, EventArgs e)
        {
            // A child regained focus, or the mouse is over one, so focus is still inside the
            // control.
            if (_focus)
                return;
            _lostfocus = false;
            OnLostFocus(EventArgs.Empty);
        }
        /// <summary>
        /// Forwards clicks from every child except the bypass button as clicks on the whole
        /// control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void c_Click(object sender, EventArgs e)
        {
            OnClick(e);
        }

        /// <summary>
        /// Disposes the component container, which owns the tooltip, before the base disposal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Sets frequency to 20–20000, Q and gain to the EqItem limits with 2 and 1 decimal places,
        /// and wires each value event. It then adds the six children and hooks key, mouse and focus
        /// handlers on each one. Those hooks must come after the Add calls, because the loop walks
        /// Controls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txt_Freq = new MyUpDownText();
            this.cob_Type = new MyComboBox();
            this.txt_Q = new MyUpDownText();
            this.txt_Gain = new MyUpDownText();
            this.btn_Bypass = new MyBaseButton();
            this.cob_SlvQ = new MyComboBox();
            this.tp = new ToolTip(this.components);
            this.SuspendLayout();
            // the ranges of a band: 20 Hz..20 kHz, Q EqItem.MinQ..MaxQ, gain EqItem.MinGainDb..MaxGainDb
            this.txt_Freq.MinValue = 20f;
            this.txt_Freq.MaxValue = 20000f;
            this.txt_Q.MinValue = EqItem.MinQ;
            this.txt_Q.MaxValue = EqItem.MaxQ;
            this.txt_Q.Places = 2;
            this.txt_Gain.MinValue = EqItem.MinGainDb;
            this.txt_Gain.MaxValue = EqItem.MaxGainDb;
            this.txt_Gain.Places = 1;
            this.cob_Type.MyTextChanged += this.cob_Type_MyTextChanged;
            this.cob_SlvQ.MyTextChanged += this.cob_SlvQ_MyTextChanged;
            this.txt_Freq.ValueChanged += this.txt_Freq_ValueChanged;
            this.txt_Q.ValueChanged += this.txt_Q_ValueChanged;
            this.txt_Gain.ValueChanged += this.txt_Gain_ValueChanged;
            this.btn_Bypass.Click += this.btn_ByPass_Click;
            this.Controls.Add(this.cob_Type);
            this.Controls.Add(this.txt_Freq);
            this.Controls.Add(this.txt_Q);
            this.Controls.Add(this.txt_Gain);
            this.Controls.Add(this.cob_SlvQ);
            this.Controls.Add(this.btn_Bypass);
            foreach (Control c in this.Controls)
            {
                c.KeyPress += this.txt_KeyPress;
                c.MouseEnter += this.txt_MouseEnter;
                c.MouseLeave += this.txt_MouseLeave;
                c.GotFocus += this.txt_GotFocus;
                c.LostFocus += this.txt_LostFocus;
                if (c != this.btn_Bypass)
                {
                    c.Click += this.c_Click;
                }
            }
            this.Name = "MyEqControl";
            this.ResumeLayout(false);
        }


	}
}
