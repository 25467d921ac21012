/*
 * A numeric entry box: a borderless TextBox with "+" and "-" buttons docked at its right; the
 * float value is clamped to a range and shown with Places decimals plus Unit, or as MinValueText
 * at the minimum. Buttons and the Up/Down arrow keys go through Step, which moves by Increment and
 * raises Click. Typed text is parsed back only on Enter or when the box loses focus, and the text
 * is then rewritten from the value. ValueChanged fires when the clamped value really changes,
 * except between BeginInit and EndInit. Several properties are aliases of the same fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>
    /// 数值输入框: 文本框加右边的上下按钮, 值限制在 MinValue..MaxValue, 按钮每次加减 Increment。
    /// 上下按钮改变数值后触发 Click; 数值改变时触发 ValueChanged。
    /// </summary>
    public class MyUpDownText : UserControl, ISupportInitialize, IActivity
    {
        /// <summary>时间显示方式</summary>
        public enum SelectTimeMode { TXT, FIX }

        private readonly TextBox txt = new TextBox();
        private readonly Button btnUp = new Button();
        private readonly Button btnDown = new Button();
        private bool _initializing;
        /// <summary>
        /// The initial range is 0..100, with step 1 and value 0.
        /// </summary>
        private float _value, _min, _max = 100f, _increment = 1f;
        private int _places;
        private string _unit = "", _minValueText = "";
        private bool _showUpDown = true;

        public MyUpDownText()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            txt.BorderStyle = BorderStyle.None;
            txt.Dock = DockStyle.Fill;
            btnUp.Text = "+";
            btnDown.Text = "-";
            // Both buttons are 14 pixels wide and flat, and they are kept out of the tab order, so
            // Tab reaches only the text box.
            foreach (var b in new[] { btnUp, btnDown })
            {
                b.FlatStyle = FlatStyle.Flat;
                b.FlatAppearance.BorderSize = 0;
                b.Width = 14;
                b.Dock = DockStyle.Right;
                b.TabStop = false;
            }
            btnUp.Click += (s, e) => Step(1);
            btnDown.Click += (s, e) => Step(-1);
            txt.KeyPress += (s, e) =>
            {
                // Enter first takes the typed number, so KeyPress handlers see the new Value.
                if (e.KeyChar == '\r') CommitText();
                // The text box's KeyPress is raised again as this control's own KeyPress.
                OnKeyPress(e);
                // Enter is marked handled only after the owner's handlers have seen it, so the
                // text box does nothing more with it.
                if (e.KeyChar == '\r') e.Handled = true;
            };
            txt.KeyDown += txt_KeyDown;
            // Leaving the box commits the typed text, then LostFocus is raised for this control.
            txt.LostFocus += (s, e) => { CommitText(); OnLostFocus(e); };
            // The text box is added first so it stays at the front of the z-order; the docked
            // buttons are laid out before it, and Fill takes only the space left.
            Controls.Add(txt);
            Controls.Add(btnDown);
            Controls.Add(btnUp);
            // The box starts out showing "0".
            UpdateText();
        }

        public event EventHandler ValueChanged;

        /// <summary>当前值, 限制在 MinValue..MaxValue</summary>
        public float Value
        {
            get { return _value; }
            set
            {
                float v = Math.Max(_min, Math.Min(_max, value));
                // Even an unchanged value rewrites the text, so typing 250 when the value is
                // already at a max of 100 shows "100" again.
                if (v == _value) { UpdateText(); return; }
                _value = v;
                UpdateText();
                // During init the value is still stored and shown; only the event is held back.
                if (!_initializing) ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>上下按钮所改的值 (即 Value)</summary>
        public float UpDownValue { get { return Value; } set { Value = value; } }

        public float MinValue
        {
            get { return _min; }
            // Raising the minimum above the maximum moves the maximum too, and re-clamping the
            // value can raise ValueChanged.
            set { _min = value; if (_max < _min) _max = _min; Value = _value; }
        }

        public float MaxValue
        {
            get { return _max; }
            set { _max = value; if (_min > _max) _min = _max; Value = _value; }
        }

        /// <summary>上下按钮的步长</summary>
        public float Increment { get { return _increment; } set { _increment = value; } }
        public float UpDown { get { return Increment; } set { Increment = value; } }
        public float SmallChange { get { return Increment; } set { Increment = value; } }

        /// <summary>小数位数</summary>
        public int Places { get { return _places; } set { _places = Math.Max(0, value); UpdateText(); } }
        /// <summary>
        /// A null unit becomes empty so that CommitText and UpdateText can test its Length.
        /// </summary>
        public string Unit { get { return _unit; } set { _unit = value ?? ""; UpdateText(); } }
        /// <summary>值在最小值时显示的文字 (如 "自动")</summary>
        public string MinValueText { get { return _minValueText; } set { _minValueText = value ?? ""; UpdateText(); } }

        public bool ShowUpDown
        {
            get { return _showUpDown; }
            set { _showUpDown = value; btnUp.Visible = btnDown.Visible = value; }
        }
        public bool VisibledUpDown { get { return ShowUpDown; } set { ShowUpDown = value; } }
        public bool DisplyUpDown { get { return ShowUpDown; } set { ShowUpDown = value; } }

        /// <summary>
        /// Read-only also disables both buttons, and Step returns early, so the arrow keys do
        /// nothing as well.
        /// </summary>
        public bool ReadOnly { get { return txt.ReadOnly; } set { txt.ReadOnly = value; btnUp.Enabled = btnDown.Enabled = !value; } }
        /// <summary>Enter: 按钮不可用; KeyDown: 可用</summary>
        public TextBoxMode UpEnable { get { return btnUp.Enabled ? TextBoxMode.KeyDown : TextBoxMode.Enter; } set { btnUp.Enabled = value != TextBoxMode.Enter; } }
        /// <summary>
        /// Enter disables the button, and None or KeyDown enables it; reading back gives only
        /// KeyDown or Enter, so None is not kept.
        /// </summary>
        public TextBoxMode DownEnable { get { return btnDown.Enabled ? TextBoxMode.KeyDown : TextBoxMode.Enter; } set { btnDown.Enabled = value != TextBoxMode.Enter; } }
        /// <summary>上下方向键是否加减数值</summary>
        public bool KeyboardUpDown { get; set; } = true;
        public HorizontalAlignment TextAlign { get { return txt.TextAlign; } set { txt.TextAlign = value; } }
        /// <summary>
        /// Hides the UserControl's own BorderStyle, so the border is set on the inner text box.
        /// </summary>
        public new BorderStyle BorderStyle { get { return txt.BorderStyle; } set { txt.BorderStyle = value; } }
        public Color Foreground { get { return txt.ForeColor; } set { txt.ForeColor = value; } }
        public Color BtnBackColor { get { return btnUp.BackColor; } set { btnUp.BackColor = btnDown.BackColor = value; } }
        /// <summary>文本框宽度</summary>
        public int ValueWidth { get { return txt.Width; } set { Width = value + (ShowUpDown ? btnUp.Width : 0); } }
        /// <summary>
        /// Rebuilds Padding with the other sides kept; the padding insets the docked text box and
        /// buttons.
        /// </summary>
        public int TopOffset { get { return Padding.Top; } set { Padding = new Padding(Padding.Left, value, Padding.Right, Padding.Bottom); } }
        public int LeftMargin { get { return Padding.Left; } set { Padding = new Padding(value, Padding.Top, Padding.Right, Padding.Bottom); } }
        public int X_Base_Size { get; set; }
        public Control Links { get; set; }
        public UpDwonCmdMns UpDownCommand { get; set; } = UpDwonCmdMns.AddStep;
        public float DeAccelerationFactor { get; set; }
        public float LargeInterval { get; set; }
        public float MaxSpeed { get; set; }
        public bool AttackAndReleaseMode { get; set; }
        public SelectTimeMode CurrentTimeMode { get; set; }
        /// <summary>
        /// Step and a successful CommitText set this to true, and nothing in this class sets it
        /// back.
        /// </summary>
        public bool Activity { get; set; }

        public override Color ForeColor { get { return base.ForeColor; } set { base.ForeColor = value; txt.ForeColor = value; } }
        public override Color BackColor
        {
            get { return base.BackColor; }
            // A translucent color is not passed to the text box, which gets SystemColors.Window
            // instead; the control itself keeps the color.
            set { base.BackColor = value; txt.BackColor = value.A == 255 ? value : SystemColors.Window; }
        }

        /// <summary>
        /// Writing Text changes only what is shown; Value follows only when CommitText runs.
        /// </summary>
        [Browsable(true)]
        public override string Text
        {
            get { return txt.Text; }
            set { txt.Text = value ?? ""; }
        }

        /// <summary>按一次上(1)或下(-1)按钮</summary>
        public void Step(int direction)
        {
            // Arrow keys come through here too, so read-only mode blocks them as well.
            if (ReadOnly) return;
            Activity = true;
            // Value does the clamping: at 99.5 with step 1 and max 100, up gives 100, and Click
            // still fires when the value is already at the end.
            Value = _value + direction * _increment;
            OnClick(EventArgs.Empty);
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down are consumed only when KeyboardUpDown is true; otherwise the text box
            // handles them as usual.
            if (!KeyboardUpDown) return;
            if (e.KeyCode == Keys.Up) { Step(1); e.Handled = true; }
            else if (e.KeyCode == Keys.Down) { Step(-1); e.Handled = true; }
        }

        /// <summary>把文本框中的数字写回 Value; 不是数字时恢复显示</summary>
        private void CommitText()
        {
            string s = txt.Text.Trim();
            // Strips a trailing unit: "12.5 dB" with Unit "dB" leaves "12.5".
            if (_unit.Length > 0 && s.EndsWith(_unit)) s = s.Substring(0, s.Length - _unit.Length).Trim();
            float v;
            // Invariant culture means "." is the decimal separator whatever the system settings
            // are; text that fails to parse, such as MinValueText, leaves the value unchanged.
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            {
                Activity = true;
                Value = v;
            }
            // Always rewritten, so text that did not parse is replaced by the current value.
            UpdateText();
        }

        private void UpdateText()
        {
            // With Places 2 and Unit "ms", 3.5 shows as "3.50ms"; with MinValueText set, a value
            // at or below the minimum shows that text instead of the number.
            if (_minValueText.Length > 0 && _value <= _min)
                txt.Text = _minValueText;
            else
                txt.Text = _value.ToString("F" + _places, CultureInfo.InvariantCulture) + _unit;
        }

        /// <summary>设计器初始化期间不触发 ValueChanged</summary>
        public void BeginInit() { _initializing = true; }

        /// <summary>
        /// Changes made during init raise no ValueChanged afterwards; only the text is refreshed.
        /// </summary>
        public void EndInit() { _initializing = false; UpdateText(); }
    }
}
