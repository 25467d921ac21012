/*
 * A WinForms composite control that pairs a frequency and a gain setting, each with a knob and an
 * up/down text box, plus an on/off button. Range, step and tick properties are only stored in
 * fields, while FreqValue and GainValue also write their value into the matching text box. Child
 * events are forwarded through public events: the button raises PowerChanged, text-box clicks
 * raise UpDowClick, and the gain knob raises ValueChanged. An edit in a text box does not raise
 * ValueChanged at once; it arms Enter/Leave handlers so the event fires when the box next gains or
 * loses focus. Label texts live in _textList and pass through Utility for the IText members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using AppHelper;

namespace AppControl
{
    public partial class MySineNoise : UserControl, IText
    {
        #region  属性

        /// <summary> 频率 </summary>
        private float _freqValue;
        /// <summary> 频率最大值 </summary>
        private float _freqMaxValue;
        /// <summary> 频率最小值 </summary>
        private float _freqMinValue;
        /// <summary> 频率事件移动的距离 </summary>
        private int _freqTickFrequency;
        /// <summary> 控件任意组件的取值范围 最大值—-最小值之和 </summary>
        private float _freqSmallChange;
        /// <summary> 网络图颜色 </summary>
        private Color _btnColor;
        /// <summary> 指示当前是否静音模式 </summary>
        private byte _onoff;
        /// <summary> 文本集合，包括Lable文本，Mute文本 </summary>
        private Dictionary<string, string> _textList;


        /// <summary> Gain 增益值 </summary>
        private float _gainValue;
        /// <summary> Gain最大值 </summary>
        private float _gainMaxValue;
        /// <summary> Gain最小值 </summary>
        private float _gainMinValue;
        /// <summary> Gain事件移动的距离</summary>
        private int _gainTickFrequency;
        /// <summary> Gain控件任意组件的取值范围 最大值—-最小值之和 </summary>
        private float _gainSmallChange;
        
        /// <summary> 是否显示文本的上下微调按钮</summary>
        private bool _showUpDown;

        #endregion

        public MySineNoise()
        {
            InitializeComponent();
            // Created after InitializeComponent and starts empty; GetLableText and SetLableText
            // both use this same dictionary, so it must exist before either is called.
            _textList = new Dictionary<string, string>();
        }

        #region  属性代码

        [Category("附加属性")]
        [Description("按钮颜色")]
        public Color ButtonColor
        {
            get { return _btnColor; }
            set
            {
                _btnColor = value;
                // Invalidate forces a repaint so the new colour shows at once.
                this.Invalidate();
            }
        }

        [Category("附加属性")]
        [Description("文本")]
        public string TitilText
        {
            // Reads and writes the hidden lbl_txt, which the designer sets to Visible = false, so
            // the text is kept but not displayed.
            get { return lbl_txt.Text; }
            set { lbl_txt.Text = value; }
        }

        [Category("附加属性")]
        [Description("最大值")]
        public float FreqMaxValue
        {
            get { return _freqMaxValue; }
            set { _freqMaxValue = value; }
        }

        [Category("附加属性")]
        [Description("最小值")]
        public float FreqMinValue
        {
            get { return _freqMinValue; }
            set { _freqMinValue = value; }
        }

        [Category("附加属性")]
        [Description("控件滑块的值")]
        public float FreqValue
        {
            get { return _freqValue; }
            set
            {
                _freqValue = value;
                // Uses default float formatting, so 1500f becomes "1500", matching the designer's
                // starting text.
                txt_Freq.Text = value.ToString();
            }
        }

        [Description("指示在TrackBar刻度线间的位置数")]
        [Category("附加属性")]
        public int FreqTickFrequency
        {
            get { return _freqTickFrequency; }
            set { _freqTickFrequency = value; }
        }

        [Description("滑块为响应键盘输入（箭头键）而移动的位置数")]
        [Category("附加属性")]
        public float FreqSmallChange
        {
            get { return _freqSmallChange; }
            set { _freqSmallChange = value; }
        }

        [Description("Gain最大值")]
        [Category("附加属性")]
        public float GainMaxValue
        {
            get { return _gainMaxValue; }
            set { _gainMaxValue = value; }
        }

        [Description("Gain最小值")]
        [Category("附加属性")]
        public float GainMinValue
        {
            get { return _gainMinValue; }
            set { _gainMinValue = value; }
        }

        [Category("附加属性")]
        [Description("控件滑块的值")]
        public float GainValue
        {
            get { return _gainValue; }
            set
            {
                _gainValue = value;
                // "F6" always gives six decimals: 1f becomes "1.000000" and 0.5f becomes
                // "0.500000".
                txt_Gain.Text = value.ToString("F6");
            }
        }

        [Description("指示在TrackBar刻度线间的位置数 Gain")]
        [Category("附加属性")]
        public int GainTickFrequency
        {
            get { return _gainTickFrequency; }
            set { _gainTickFrequency = value; }
        }

        [Category("附加属性")]
        [Description("滑块为响应键盘输入（箭头键）而移动的位置数")]
        public float GainSmallChange
        {
            get { return _gainSmallChange; }
            set { _gainSmallChange = value; }
        }

        [Description("是否显示文本的上下微调按钮")]
        [Category("附加属性")]
        public bool ShowUpDown
        {
            get { return _showUpDown; }
            set
            {
                _showUpDown = value;
                // One flag drives the spinner buttons on both text boxes.
                txt_Freq.ShowUpDown = value;
                txt_Gain.ShowUpDown = value;
            }
        }

        [Description("指示当前是否静音模式")]
        [DefaultValue(typeof(byte))]
        [Category("附加属性")]
        public byte OnOff
        {
            get { return _onoff; }
            set
            {
                // Repaints so the on/off state is redrawn with the new value.
                _onoff = value;
                this.Invalidate();
            }
        }

        #endregion
        
        #region  事件

        /// <summary> 内部按钮事件</summary>
        [Category("附加属性")]
        [Description("Mute按钮事件")]
        public event EventHandler PowerChanged;
        private void btn_On_Click(object sender, EventArgs e)
        {
            // Copying the delegate to a local keeps a handler that unsubscribes between the null
            // check and the call from causing a null invocation.
            EventHandler powerChanged = PowerChanged;
            if (powerChanged != null)
            {
                // The sender passed on is the inner button, not this control.
                powerChanged(sender, e);
            }
        }

        /// <summary> Kob按钮事件</summary>
        [Category("附加属性")]
        [Description("控件的Value值改变时触发")]
        public event EventHandler ValueChanged;
        private void kob_Freq_ValueChanged(object sender, EventArgs e)
        {
            EventHandler valueChanged = this.ValueChanged;
            if (valueChanged != null)
            {
                valueChanged(sender, e);
            }
        }

        /// <summary>   按钮遥控量事件</summary>
        [Category("附加属性")]
        [Description("点击文本框右边的上下按钮时触发")]
        public event EventHandler UpDowClick;
        private void txt_Freq_Click(object sender, EventArgs e)
        {
            EventHandler upDowClick = UpDowClick;
            if (upDowClick != null)
            {
                upDowClick(sender, e);
            }
        }

        private void txt_Freq_ValueChanged(object sender, EventArgs e)
        {
            // Removing before adding keeps exactly one Enter and one Leave subscription; after
            // three edits, each focus change still raises ValueChanged once. The subscriptions
            // stay in place after they fire.
            txt_Freq.Enter -= txt_LostFocus;
            txt_Freq.Leave -= txt_LostFocus;
            txt_Freq.Enter += txt_LostFocus;
            txt_Freq.Leave += txt_LostFocus;
        }

        private void kob_Gain_ValueChanged(object sender, EventArgs e)
        {
            EventHandler valueChanged = ValueChanged;
            if (valueChanged != null)
            {
                valueChanged(sender, e);
            }
        }

        private void txt_Gain_Click(object sender, EventArgs e)
        {
            EventHandler upDowClick = UpDowClick;
            if (upDowClick != null)
            {
                upDowClick(sender, e);
            }
        }

        private void txt_Gain_ValueChanged(object sender, EventArgs e)
        {
            // Same remove-then-add pattern as the frequency box, so repeated gain edits never
            // stack handlers.
            txt_Gain.Enter -= txt_LostFocus;
            txt_Gain.Leave -= txt_LostFocus;
            txt_Gain.Enter += txt_LostFocus;
            txt_Gain.Leave += txt_LostFocus;
        }
        /// <summary>
        /// Shared by both text boxes, so the sender tells subscribers whether the frequency box or
        /// the gain box changed.
        /// </summary>
        private void txt_LostFocus(object sender, EventArgs e)
        {
            EventHandler valueChanged = ValueChanged;
            if (valueChanged != null)
            {
                valueChanged(sender, e);
            }
        }

        /// <summary> 设置判断_lostfocus判断是否重绘背景和文本</summary>
        private bool _lostfocus = true;
        protected override void OnLostFocus(EventArgs e)
        {
            // Shrinking pnl to 0×0 hides btn_On, its child; myPanel3 goes back to its designer
            // size of 95×150.
            pnl.Size = new Size(0, 0);
            myPanel3.Size = new Size(95, 150);
            kob_Freq.TransparentColor = Color.Transparent;
            // Invalidate repaints the control after the layout and colour changes.
            this.Invalidate();

            base.OnLostFocus(e);
            // The flag is set only after base.OnLostFocus has run.
            this._lostfocus = true;
        }

        /// <summary> Bar按钮事件</summary>
        [Category("附加属性")]
        [Description("点击TrackBar上的画片松开鼠标时触发")]
        public event MouseEventHandler BarMouseUp;
        private void kob_MouseUp(object sender, MouseEventArgs e)
        {
            MouseEventHandler barMouseUp = BarMouseUp;

            if (barMouseUp != null)
            {
                // Subscribers get the knob's own mouse arguments, so coordinates are relative to
                // the knob.
                barMouseUp(sender, e);
            }
            // Collapses pnl and resets myPanel3 the same way OnLostFocus does.
            pnl.Size = new Size(0, 0);
            myPanel3.Size = new Size(95, 150);
        }

        #endregion
        #region IText 实现
        public string GetLableText()
        {
            // Only the dictionary's keys are passed to Utility.DynamicText; its results are joined
            // with commas and no spaces.
            string[] texts = Utility.DynamicText(_textList.Keys.ToArray());
            return string.Join(",", texts);

        }
        public void SetLableText(string NameAndTexts)
        {
            // Parsing is left to Utility.SetText, which receives the same dictionary whose keys
            // GetLableText later reads.
            Utility.SetText(NameAndTexts, _textList);
        }

        #endregion


    }
}
