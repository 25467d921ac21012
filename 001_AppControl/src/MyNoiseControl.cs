/*
 * Builds a gain strip from child controls: a caption label, a knob, a numeric up-down text box, an
 * on/off button and a fixed "Gain" label. The knob and text box mirror each other through their
 * ValueChanged handlers. The public Gain properties write to those children and read back from
 * them, so the children hold the values callers see. Button clicks, knob changes, text box clicks
 * and knob mouse-ups are raised again as this control's own events, with the control as sender.
 * When the text box loses focus, its value is clamped into its MinValue to MaxValue range.
 */
using System.Windows.Forms;
using System.Drawing;
using System;

using System.ComponentModel;

namespace AppControl
{
    public class MyNoiseControl : UserControl, IText
    {
        Color _btnColor;

        byte _onoff;
        float _gainValue;
        float _gainMaxValue;
        float _gainMinValue;
        int _gainTickFrequency;
        float _gainSmallChange;
        System.Collections.Generic.Dictionary<string, string> _textList;
        bool _showUpDown;

        public MyNoiseControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes the caption of lbl_txt directly; nothing is stored on this control.
        /// </summary>
        [Category("附加属性"), Description("文本")]
        public string TitilText
        {
            get
            {
                return this.lbl_txt.TitilText;
            }
            set
            {
                this.lbl_txt.TitilText = value;
            }
        }

        [Category("附加属性")]
        [Description("按钮颜色")]
        public Color ButtonColor
        {
            // The getter returns btn_On's color, so a color set on the button by other means is
            // what callers see.
            get
            {
                return this.btn_On.Color;
            }
            set
            {
                this.btn_On.Color = value;

                _btnColor = value;
            }
        }

        /// <summary>
        /// Gain最大值
        /// </summary>
        [Category("附加属性")]
        [Description("Gain最大值")]
        public float GainMaxValue
        {
            // The getter reports only the text box bound, so the text box is the reference if its
            // bound and the knob's ever differ.
            get
            {
                return this.txt_Gain.MaxValue;
            }
            set
            {
                this.txt_Gain.MaxValue = value;
                this.kobBtn.Maximum = value;    // the knob turns over the same range as the box

                this._gainMaxValue = value;
            }
        }
        /// <summary>
        /// Gain最小值
        /// </summary>
        [Category("附加属性")]
        [Description("Gain最小值")]
        public float GainMinValue
        {
            get
            {
                return this.txt_Gain.MinValue;
            }
            // Works like GainMaxValue: the lower bound goes to both the text box and the knob.
            set
            {
                this.txt_Gain.MinValue = value;
                this.kobBtn.Minimum = value;

                this._gainMinValue = value;
            }
        }

        /// <summary>
        /// 控件滑块的值
        /// </summary>
        [Description("控件滑块的值")]
        [Category("附加属性")]
        public float GainValue
        {
            get
            {
                return this.txt_Gain.Value;
            }
            // Only the text box is written here; the knob follows through txt_Gain_ValueChanged,
            // which copies the text box value into kobBtn.
            set
            {
                this.txt_Gain.Value = value;

                this._gainValue = value;
            }
        }

        /// <summary>
        /// 指示在TrackBar刻度线间的位置数 Gain
        /// </summary>
        [Category("附加属性")]
        [Description("指示在TrackBar刻度线间的位置数 Gain")]
        public int GainTickFrequency
        {
            get
            {
                return this.kobBtn.TickFrequency;
            }
            // Tick spacing applies to the knob alone; the text box has no matching setting.
            set
            {
                this.kobBtn.TickFrequency = value;

                this._gainTickFrequency = value;
            }
        }

        /// <summary>
        ///  滑块为响应键盘输入（箭头键）而移动的位置数
        /// </summary>
        [Category("附加属性"), Description("滑块为响应键盘输入（箭头键）而移动的位置数")]
        public float GainSmallChange
        {
            get
            {
                return this.txt_Gain.Increment;
            }
            // The step is stored only as the text box Increment; the knob is not changed, whatever
            // the description above says.
            set
            {
                this.txt_Gain.Increment = value;

                this._gainSmallChange = value;
            }
        }

        [Category("附加属性"), Description("是否显示文本的上下微调按钮")]
        public bool ShowUpDown
        {
            get
            {
                return this.txt_Gain.ShowUpDown;
            }
            set
            {
                this.txt_Gain.ShowUpDown = value;

                this._showUpDown = value;
            }
        }

        [DefaultValue(typeof(byte))]
        [Category("附加属性"), Description("指示当前是否静音模式")]
        public byte OnOff
        {
            get
            {
                return this.btn_On.Value;
            }
            // Passes the byte straight to btn_On; PowerChanged is raised only from the button's
            // Click handler, not from this setter.
            set
            {
                this.btn_On.Value = value;
            }
        }

        /// <summary>
        /// Mute按钮事件
        /// </summary>
        [Category("附加属性")]
        [Description("Mute按钮事件")]
        public event EventHandler PowerChanged;

        /// <summary>
        /// Raises the button click again as PowerChanged, with this control as sender and the
        /// original EventArgs.
        /// </summary>
        private void btn_On_Click(object sender, EventArgs e)
        {
            if (this.PowerChanged != null)
            {
                this.PowerChanged(this, e);
            }
        }
        /// <summary>
        /// Gain 值改变时触发的事件
        /// </summary>
        [Category("附加属性")]
        [Description("控件的Value值改变时触发")]
        public event EventHandler ValueChanged;

        /// <summary>
        /// 单击文周右边的上下微调按钮时触发
        /// </summary>
        [Category("附加属性"), Description("点击文本框右边的上下按钮时触发")]
        public event EventHandler UpDowClick;

        /// <summary>
        /// Forwards knob changes, including those caused by txt_Gain_ValueChanged, so subscribers
        /// also see one event for each text box edit. A turn of the knob is written to the text
        /// box first, so GainValue already reads it.
        /// </summary>
        private void kobBtn_ValueChanged(object sender, EventArgs e)
        {
            this.txt_Gain.Value = this.kobBtn.Value;
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, e);
            }
        }

        /// <summary>
        /// Wired to txt_Gain.Click in InitializeComponent and surfaced to callers as UpDowClick.
        /// </summary>
        private void txt_Gain_Click(object sender, EventArgs e)
        {
            if (this.UpDowClick != null)
            {
                this.UpDowClick(this, e);
            }
        }

        private void txt_Gain_ValueChanged(object sender, EventArgs e)
        {
            // The text box pushes its value into the knob, as a knob change writes back to
            // txt_Gain; GainValue reads the text box value.
            this.kobBtn.Value = this.txt_Gain.Value;
        }

        /// <summary>
        /// Set while txt_LostFocus is clamping, so a LostFocus that arrives during the clamp
        /// returns at once instead of clamping again.
        /// </summary>
        bool _lostfocus;

        private void txt_LostFocus(object sender, EventArgs e)
        {
            if (_lostfocus)
            {
                return;
            }else
            {
                _lostfocus = true;
            }

            // Clamp example: with MinValue 0 and MaxValue 10, a value of -3 becomes 0 and 12
            // becomes 10, while 5 is left alone.
            if (this.txt_Gain.Value < this.txt_Gain.MinValue)
            {
                this.txt_Gain.Value = this.txt_Gain.MinValue;
            }
            else if (this.txt_Gain.Value > this.txt_Gain.MaxValue)
            {
                this.txt_Gain.Value = this.txt_Gain.MaxValue;
            }

            
            // Cleared at the end so that the next focus loss is checked again.
            _lostfocus = false;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }

        /// <summary>
        /// 当鼠标松开KnobButton时触发
        /// </summary>
        [Category("附加属性"), Description("点击TrackBar上的画片松开鼠标时触发")]
        public event MouseEventHandler BarMouseUp;

        /// <summary>
        /// Passes the knob's MouseEventArgs on unchanged, with this control as sender.
        /// </summary>
        private void kobBtn_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.BarMouseUp != null)
            {
                this.BarMouseUp(this, e);
            }
        }

        public string GetLableText()
        {
            return "";
        }

        public void SetLableText(string NameAndTexts)
        {
            if (_textList != null)
            {
                return;
            }
        }
        private IContainer components;

        /// <summary>
        /// Designer components are disposed only on the Dispose() path; base.Dispose then releases
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// myPanel1 fills the control and holds two panels. pnl is docked left at 106 pixels and
        /// holds the caption, text box, knob and button. myPanel3 fills the remaining 50 pixels
        /// with the Gain label. Each child's handlers are attached after its initial values are
        /// set, so those assignments do not reach the forwarding handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.myPanel1 = new MyPanel();
            this.myPanel3 = new MyPanel();
            this.pnl = new MyPanel();
            this.kobBtn = new MyKnobButton();
            this.txt_Gain = new MyUpDownText();
            this.btn_On = new MyBaseButton();
            this.lbl_txt = new MyLable();
            this.lbl_Gain = new MyLable();
            this.myPanel1.SuspendLayout();
            this.myPanel3.SuspendLayout();
            this.pnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kobBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_Gain)).BeginInit();
            this.SuspendLayout();
            // 
            // myPanel1
            // 
            this.myPanel1.BackColor = System.Drawing.Color.FromArgb(44, 44, 48);
            this.myPanel1.Controls.Add(this.myPanel3);
            this.myPanel1.Controls.Add(this.pnl);
            this.myPanel1.CornerRadius = 5;
            this.myPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myPanel1.EndColor = System.Drawing.Color.FromArgb(83, 83, 90);
            this.myPanel1.Location = new System.Drawing.Point(0, 0);
            this.myPanel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.myPanel1.Name = "myPanel1";
            this.myPanel1.Size = new System.Drawing.Size(156, 100);
            this.myPanel1.StartColor = System.Drawing.Color.FromArgb(52, 52, 52);
            this.myPanel1.TabIndex = 1;
            // 
            // myPanel3
            // 
            this.myPanel3.BackColor = System.Drawing.Color.Transparent;
            this.myPanel3.Controls.Add(this.lbl_Gain);
            this.myPanel3.CornerRadius = 5;
            this.myPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myPanel3.EndColor = System.Drawing.Color.FromArgb(83, 83, 90);
            this.myPanel3.Location = new System.Drawing.Point(106, 20);
            this.myPanel3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.myPanel3.Name = "myPanel3";
            this.myPanel3.Size = new System.Drawing.Size(50, 80);
            this.myPanel3.StartColor = System.Drawing.Color.FromArgb(52, 52, 52);
            this.myPanel3.TabIndex = 4;
            // 
            // pnl
            // 
            this.pnl.BackColor = System.Drawing.Color.Transparent;
            this.pnl.Controls.Add(this.kobBtn);
            this.pnl.Controls.Add(this.txt_Gain);
            this.pnl.Controls.Add(this.btn_On);
            this.pnl.Controls.Add(this.lbl_txt);
            this.pnl.CornerRadius = 5;
            this.pnl.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnl.EndColor = System.Drawing.Color.FromArgb(83, 83, 90);
            this.pnl.Location = new System.Drawing.Point(0, 0);
            this.pnl.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(106, 100);
            this.pnl.StartColor = System.Drawing.Color.FromArgb(52, 52, 52);
            this.pnl.TabIndex = 3;
            // 
            // kobBtn
            // 
            this.kobBtn.Location = new System.Drawing.Point(15, 40);
            this.kobBtn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.kobBtn.Maximum = 0;
            this.kobBtn.Minimum = 1;
            this.kobBtn.Name = "kobBtn";
            this.kobBtn.Size = new System.Drawing.Size(35, 26);
            this.kobBtn.TabIndex = 3;
            this.kobBtn.ValueChanged += new EventHandler(this.kobBtn_ValueChanged);
            this.kobBtn.MouseUp += new MouseEventHandler(this.kobBtn_MouseUp);
            // 
            // txt_Gain
            // 
            this.txt_Gain.BtnBackColor = System.Drawing.Color.Transparent;
            this.txt_Gain.Increment = 1F;
            this.txt_Gain.KeyboardUpDown = false;
            this.txt_Gain.Location = new System.Drawing.Point(52, 15);
            this.txt_Gain.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txt_Gain.MaxValue = 0F;
            this.txt_Gain.MinValue = 1F;
            this.txt_Gain.Name = "txt_Gain";
            this.txt_Gain.ShowUpDown = true;
            this.txt_Gain.Size = new System.Drawing.Size(39, 21);
            this.txt_Gain.TabIndex = 1;
            this.txt_Gain.Value = 0.5F;
            this.txt_Gain.Click += new EventHandler(this.txt_Gain_Click);
            this.txt_Gain.ValueChanged += new EventHandler(this.txt_Gain_ValueChanged);
            this.txt_Gain.LostFocus += new EventHandler(this.txt_LostFocus);
            // 
            // btn_On
            // 
            this.btn_On.Color = System.Drawing.Color.FromArgb(89, 89, 89);
            this.btn_On.Location = new System.Drawing.Point(5, 70);
            this.btn_On.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btn_On.Name = "btn_On";
            this.btn_On.Radius = 10;
            this.btn_On.Size = new System.Drawing.Size(96, 25);
            this.btn_On.TabIndex = 4;
            this.btn_On.Value = ((byte)(0));
            this.btn_On.Click += new EventHandler(this.btn_On_Click);
            // 
            // lbl_txt
            // 
            this.lbl_txt.Location = new System.Drawing.Point(15, 13);
            this.lbl_txt.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lbl_txt.Name = "lbl_txt";
            this.lbl_txt.Size = new System.Drawing.Size(34, 20);
            this.lbl_txt.TabIndex = 0;
            this.lbl_txt.Text = "小区";
            this.lbl_txt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl_Gain
            // 
            this.lbl_Gain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_Gain.Location = new System.Drawing.Point(0, 0);
            this.lbl_Gain.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lbl_Gain.Name = "lbl_Gain";
            this.lbl_Gain.Size = new System.Drawing.Size(50, 80);
            this.lbl_Gain.TabIndex = 1;
            this.lbl_Gain.Text = "Gain";
            this.lbl_Gain.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MyNoiseControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(52, 52, 52);
            this.Controls.Add(this.myPanel1);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "MyNoiseControl";
            this.Size = new System.Drawing.Size(156, 100);
            this.myPanel1.ResumeLayout(false);
            this.myPanel3.ResumeLayout(false);
            this.pnl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.kobBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txt_Gain)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Child controls created in InitializeComponent; the Gain properties hand their values on
        /// to txt_Gain and kobBtn.
        /// </summary>
        private MyPanel myPanel1;
        private MyUpDownText txt_Gain;
        private MyLable lbl_Gain;
        private MyPanel myPanel3;
        private MyPanel pnl;
        private MyBaseButton btn_On;
        private MyLable lbl_txt;
        private MyKnobButton kobBtn;
    }
}
