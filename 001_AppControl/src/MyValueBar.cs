/*
 * MyValueBar is a user control that places a text label, a track bar and a value label side by
 * side, each one third of its width; the designer partial creates these children. Scrolling the
 * track bar copies its integer position into Value, shows it in the value label and raises
 * ValueChanged. The Text setter mirrors into the text label, and OnSizeChanged reruns the layout.
 * GetLableText and SetLableText exchange the label text as a comma-separated string.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
namespace AppControl
{
    /// <summary>
    /// 自定义带輸入框的tackbar訂製版
    /// </summary>
    public partial class MyValueBar : UserControl, IText
    {
        
        private float _maxValue;
        private float _minValue;
        private float _value;
        private Color _valueBackColor;
        private string _unit;
        private int _places;
        private float _ncrement;
        private int _tickFrequency;

        public MyValueBar()
        {
            // This creates the three children and wires the track bar's Scroll and MouseWheel
            // events, so it must run before SetSize or the Text setter touch the children.
            InitializeComponent();
        }

        /// <summary>
        /// 显示条的最大值
        /// </summary>
        public float MaxValue { get;set; }

        /// <summary>
        /// 显示条的最小值
        /// </summary>
        public float MinValue { get; set; }

        /// <summary>
        /// 显示条滑块的值
        /// </summary>
        public float Value { get; set; }
                
        /// <summary>
        /// 文本
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("附加属性")]
        [Description("控件的文本")]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                // This guards against the setter running before InitializeComponent has created
                // the label.
                if (lbl_Text != null)
                {
                    lbl_Text.Text = value;
                }
            }
        }

        /// <summary>
        /// 文本的字体
        /// </summary>
        public Font TextFont { get; set; }

        /// <summary>
        /// 文本的颜色
        /// </summary>
        public Color TextColor { get; set; }

        /// <summary>
        /// 框显示值的背景色
        /// </summary>
        public Color ValueBackColor { get; set; }

        /// <summary>
        /// 框显示值的字体
        /// </summary>
        public Font ValueFont { get; set; }

        /// <summary>
        /// 框显示值的颜色
        /// </summary>
        public Color ValueColor { get; set; }

        /// <summary>
        /// 单位
        /// </summary>            
        public string Unit { get; set; }

        /// <summary>
        /// 小数的位数
        /// </summary>
        public int Places { get; set; }

        /// <summary>
        /// 滑动数value值的增幅
        /// </summary>
        public float Increment { get; set; }

        /// <summary>
        /// 一个刻度线代表多少值
        /// </summary>
         [Category("附加属性")]
         [Description("指示在TrackBar刻度线间的位置数")]
        public int TickFrequency { get; set; }

        /// <summary>
        /// 调整控件大小
        /// </summary>
        private void SetSize()
        {
            // With the default 170×50 size, the text label is 56×33 at the origin, the track bar
            // is 56×50 at x=51, overlapping the text label by 5 px, and the value label is 56×33
            // at x=113.
            this.lbl_Text.Size = new System.Drawing.Size(this.Width / 3, this.Height * 2 / 3);
            this.tBar.Size = new System.Drawing.Size(this.Width / 3, this.Height);
            this.tBar.Location = new Point(this.Width / 3 - 5, 0);
            this.lbl_Value.Size = new Size(this.Width / 3, this.Height * 2 / 3);
            this.lbl_Value.Location = new Point((this.Width * 2 / 3), 0);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            try
            {
                // If SetSize throws, for instance when the children do not exist yet, the empty
                // catch swallows it and base.OnSizeChanged is skipped as well, so SizeChanged is
                // not raised for that change.
                SetSize();
                base.OnSizeChanged(e);
            }
            catch { }
        }
        #region 事件
        [Description("当旋钮的值发生变化时")]
        public event EventHandler ValueChanged;
        /// <summary>
        /// The track bar's integer position, from 0 to 2000 by default, is copied into Value.
        /// ValueChanged is raised from here.
        /// </summary>
        private void tBar_Scroll(object sender, EventArgs e)
        {
            // The raw track-bar position is used with no scaling by MinValue, MaxValue, Increment
            // or Places; for example, position 50 gives Value 50 and the label text "50".
            this.Value =(float) this.tBar.Value;
            lbl_Value.Text = this.Value.ToString();
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        private void lbl_Value_Click(object sender, EventArgs e)
        {
            // Value listeners are notified first, then LostFocus is raised through
            // Udtext_LostFocus.
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
            Udtext_LostFocus(this, e);
        }

        private void Udtext_ValueChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
            Udtext_LostFocus(this, e);
        }
        
        private void Udtext_LostFocus(object sender, EventArgs e)
        {
            // Both this handler and Udtext_Leave raise this control's own LostFocus, not that of
            // the child that triggered them.
            OnLostFocus(e);
        }
        private void Udtext_Leave(object sender, EventArgs e)
        {
            OnLostFocus(e);
        }
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }
        private void c_Click(object sender, EventArgs e)
        {
            lbl_Value.Text = Value.ToString();
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // The value label is refreshed after the Click handlers have run, so a handler that
            // changes Value has its result shown.
            lbl_Value.Text = Value.ToString();
        }

        private void tBar_MouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel event from the track bar is re-raised as this control's MouseWheel; its
            // coordinates are still relative to the track bar.
            base.OnMouseWheel(e);
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return base.ProcessCmdKey(ref msg, keyData);

        }
        #endregion
        #region 其它
        public string GetLableText()
        {
            // For example, label text "Gain" and Value 50 give "Gain,V:50".
            return lbl_Text.Text + ",V:" + this.Value.ToString();
        }
        public void SetLableText(string NameAndTexts)
        {
            string[] arrText;
            // Split always returns at least one element, so the first field always becomes the
            // label text; "Gain,V:50" sets "Gain", and everything after the first comma is
            // ignored.
            arrText = NameAndTexts.Split(',');
            if (arrText.GetLength(0) > 0)
            {
                lbl_Text.Text = arrText[0];
            }
        }
        #endregion
    }

}
