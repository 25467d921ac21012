/*
 * A composite channel-strip control built on PictureBox. It combines a channel-name button, a
 * track bar with a tick strip, a numeric up/down text box, Mute and Phase buttons, a level meter,
 * an EQ-curve thumbnail with its frame and lock picture, and a text label. SetControlSize places
 * every child from the current Width, Height, TitleVisible and ReadOnly; it runs on each size
 * change and from several visibility setters. The slider value is held in three places: the _value
 * field, tBar.Value and upDowTxt.Value. The child handlers copy whichever one changed into the
 * other two, then raise this control's own events with this control as sender. EQ settings are
 * passed straight through to the thumbnail.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using LibInterface;
using System.Windows.Forms;

namespace AppControl
{
    public partial class MyTextBar : PictureBox, IText
    {
        /// <summary>
        /// Builds the children first, then prepares the EQ thumbnail so it can paint before any
        /// SetEq or SetHlp call arrives.
        /// </summary>
        public MyTextBar()
        {
            InitializeComponent();
            // The EQ thumbnail paints from its bands, colours and drawing parameters (MyEqIcon's order).
            EqIcon.InitiPeq(EqIcon.PeqCount);
            // One semi-transparent red entry per band, so the colour list has exactly
            // EqIcon.PeqCount entries and matches the band list built on the line above.
            EqIcon.PeqBtnColorList = Enumerable.Repeat(Color.FromArgb(80, 255, 72, 72), EqIcon.PeqCount).ToList();
            EqIcon.InlitDrawParameters();
        }

        /// <summary>
        /// Layout results written by SetControlSize and read back later in the same pass, for
        /// example lbl_Text.Top = tBarTop + tBarHeight in the portrait layouts; they are only valid
        /// after a layout has run.
        /// </summary>
        private int tBarHeight;
        private int levelHeight;
        private int tBarTop;
        private int levelOffsetTop;
        private int btnMuteTop;
        private int btnPhaseTop;
        /// <summary>
        /// Float copy of the slider value. Every writer stores an int (truncated value or
        /// tBar/upDowTxt value), so it holds whole numbers only.
        /// </summary>
        private float _value;
        /// <summary>
        /// Untruncated bounds as given; tBar and upDowTxt receive int-truncated copies, so MaxValue
        /// 99.9 reads back as 99.9 while the bar stops at 99.
        /// </summary>
        private float _maxValue;
        private float _minValue;
        private TickStyle _tickStyle;
        private float _smallChange;

        /// <summary>
        /// Stored only; setting it does not repaint or change any child.
        /// </summary>
        [DefaultValue(typeof(Image), null)]
        [Description("背景图片")]
        [Category("附加属性")]
        public Image BackImage
        {
            get { return _backImage; }
            set { _backImage = value; }
        }
        /// <summary>
        /// Stored only, like NormalImage and Selected; no child or layout reads them.
        /// </summary>
        public Image SelectedImage
        {
            get { return _selectedImage; }
            set { _selectedImage = value; }
        }
        public Image NormalImage
        {
            get { return _normalImage; }
            set { _normalImage = value; }
        }
        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        /// <summary>
        /// Setting it re-runs the layout, which shows pEq only when this flag is true and ReadOnly
        /// is false.
        /// </summary>
        [DefaultValue(typeof(Color), "51, 51, 51")]
        [Description("是否显示EQ视屏")]
        [Category("附加属性")]
        public bool ShowEqIco
        {
            get { return _showEqIco; }
            set
            {
                _showEqIco = value;
                SetControlSize();
            }
        }

        /// <summary>
        /// Independent of EqIcon.PeqCount; the constructor sizes the thumbnail from
        /// EqIcon.PeqCount, not from this value.
        /// </summary>
        [Description("EQ段数")]
        [Category("附加属性")]
        public int PeqCount
        {
            get;
            set;
        }

        /// <summary>
        /// Besides colouring the three buttons, the setter resets their font to 12-pixel Arial;
        /// SetControlSize does the same on every layout, so a font set directly on those buttons is
        /// replaced at the next resize.
        /// </summary>
        [DefaultValue(typeof(Color), "51, 51, 51")]
        [Description("按钮字体颜色")]
        [Category("附加属性")]
        public Color FontColor
        {
            get { return (_buttonfontColor); }
            set
            {
                _buttonfontColor = value;
                this.btn_ChannelText.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                this.btn_ChannelText.ForeColor = FontColor;
                this.btn_Phase.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                this.btn_Phase.ForeColor = FontColor;
                this.btn_Mute.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                this.btn_Mute.ForeColor = FontColor;
            }
        }

        /// <summary>
        /// Passed straight to the level meter; nothing is stored here.
        /// </summary>
        [Description("单位")]
        [DefaultValue("")]
        [Category("附加属性")]
        public string Unit
        {
            get { return level.Unit; }
            set { level.Unit = value; }
        }

        [Category("附加属性"), DefaultValue(false), Description("只读")]
        public bool ReadOnly
        {
            get { return _readonly; }
            set { _readonly = value; if (upDowTxt != null) { upDowTxt.ReadOnly = _readonly; } }
        }

        /// <summary>
        /// The bar and text box get the truncated value. The tick spacing is then recomputed as one
        /// twelfth of the range, using whatever tBar.Minimum is at that moment. Example: Min 0, Max
        /// 100 gives (int)(100/12) = 8. A range under 12 gives 0. This overwrites
        /// tBar.TickFrequency without updating the TickFrequency property's field, so that getter
        /// can disagree with the bar.
        /// </summary>
        [Description("最大值")]
        [Category("附加属性")]
        public float MaxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                if (tBar != null)
                {
                    tBar.Maximum = (int)value;
                    this.upDowTxt.MaxValue = (int)value;
                    this.tBar.TickFrequency = (int)((value - tBar.Minimum) / 12);//20
                }
            }
        }

        /// <summary>
        /// Mirror of MaxValue using the current tBar.Maximum; whichever of MinValue and MaxValue is
        /// set last decides tBar.TickFrequency.
        /// </summary>
        [Category("附加属性")]
        [Description("最小值")]
        public float MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                if (tBar != null)
                {
                    this.tBar.Minimum = (int)value;
                    this.upDowTxt.MinValue = (int)value;
                    this.tBar.TickFrequency = (int)((tBar.Maximum - value) / 12);//20
                }
            }
        }

        /// <summary>
        /// Stored only; neither bound is forwarded to the level meter.
        /// </summary>
        [Description("电平最大值")]
        [Category("附加属性")]
        public float LevelMaxValue { get; set; }

        [Description("电平最小值")]
        [Category("附加属性")]
        public float LevelMinValue { get; set; }

        /// <summary>
        /// Passed through to the level meter's value with no scaling or clamping here.
        /// </summary>
        [Description("电平值")]
        [Category("附加属性")]
        public float LevelValue
        {
            get { return level.Value; }
            set { level.Value = (value); }
        }

        /// <summary>
        /// Truncates toward zero and writes the same int to _value, tBar and upDowTxt, so 12.7
        /// reads back as 12. The setter itself raises no ValueChanged and does no range check of
        /// its own.
        /// </summary>
        [Description("控件滑块的值")]
        [Category("附加属性")]
        public float Value
        {
            get { return _value; }
            set
            {
                _value = tBar.Value = (int)value;
                upDowTxt.Value = (int)value;
            }
        }

        /// <summary>
        /// Forwarded to tBar. The portrait layout with 4 or fewer tick intervals sets
        /// tBar.TickStyle to None directly, after which this getter still reports the last value
        /// assigned here.
        /// </summary>
        [Description("指示在TrackBar哪些位置显示刻度")]
        [Category("附加属性")]
        public TickStyle TickStyle
        {
            get { return _tickStyle; }
            set
            {
                _tickStyle = value;
                if (tBar != null)
                    tBar.TickStyle = _tickStyle;

            }
        }

        /// <summary>
        /// Backing field for TickFrequency; MinValue and MaxValue change tBar.TickFrequency without
        /// touching it.
        /// </summary>
        private int _tickFrequency;

        [Description("指示在TrackBar刻度线间的位置数")]
        [Category("附加属性")]
        public int TickFrequency
        {
            get { return _tickFrequency; }
            set
            {
                _tickFrequency = value;
                if (tBar != null)
                    tBar.TickFrequency = _tickFrequency;
            }
        }

        /// <summary>
        /// Kept as a float here but the bar receives the truncated int, so a value below 1 becomes
        /// 0 on tBar.
        /// </summary>
        [Category("附加属性"), Description("滑块为响应键盘输入（箭头键）而移动的位置数")]
        public float SmallChange
        {
            get
            {
                return _smallChange;
            }
            set
            {
                _smallChange = value;
                if (tBar != null)
                    tBar.SmallChange = (int)_smallChange;
            }
        }

        /// <summary>
        /// Stored only; upDowTxt.Places is not updated from it, so the text box keeps its own
        /// setting.
        /// </summary>
        private int _places;
        [Description("指定显示的小数位")]
        [DefaultValue(0)]
        [Category("附加属性")]
        public virtual int Places
        {
            get
            {
                return _places;
            }
            set
            {
                _places = value;
            
            }
        }

        /// <summary>
        /// Chooses between the two layout families in SetControlSize: the title-visible family with
        /// stacked rows, and the title-hidden family with one row.
        /// </summary>
        private bool _titleVisible = true;
        [Description("指示是否隐藏标题")]
        [Category("附加属性"), DefaultValue(true)]
        public bool TitleVisible
        {
            get { return _titleVisible; }
            // The field must be set before SetControlSize runs, because the layout reads
            // _titleVisible rather than the level's setting.
            set
            {
                level.TitleVisible = value;
                _titleVisible = value;
                SetControlSize();
            }
        }
        /// <summary>
        /// Backing fields; the initial values match the DefaultValue attributes of the matching
        /// properties (100, true, true, true).
        /// </summary>
        int _tickLargeStep = 100;
        byte _muteValue;
        byte _phaseValue;
        bool _showMuteButton = true;
        bool _showInvertButton = true;
        bool _showEqIco;
        bool _showUpDowText;
        bool _showLevel = true;

        Color _tickColor;
        Color _buttonfontColor;
        Image _backImage;
        int _link;
        Image _selectedImage;
        Image _normalImage;
        bool _selected;
        bool _readonly;
        string _channelName;
        BorderStyle _borderStyle;



        /// <summary>
        /// Used as tBar.TopOffset by both title-hidden layouts. No member of this class changes it,
        /// so those layouts put the bar content at offset 0.
        /// </summary>
        private int offsety = 0;

        /// <summary>
        /// Stored only; the name shown on screen comes from ChannleText, which writes the channel
        /// button instead.
        /// </summary>
        [Category("附加属性"), Description("通道名称")]
        public string ChannelName
        {
            get { return _channelName; }
            set
            {
                _channelName = value;
            }
        }

        /// <summary>
        /// Declared without override, so it hides PictureBox.BorderStyle: assigning it through a
        /// MyTextBar reference only stores the value and leaves the base border unchanged.
        /// </summary>
        [Description("控件中的边框样式")]
        [Category("附加属性")]
        public BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set { _borderStyle = value; }
        }

        /// <summary>
        /// Gives direct access to the inner bar. Changes made through it skip the _value and
        /// upDowTxt synchronisation done by this control's handlers.
        /// </summary>
        [Category("附加属性")]
        [Description("控件中的TrackBar")]
        public MyNewTrackBar TkBar
        {
            get { return tBar; }
        }

        [Category("附加属性")]
        [Description("控件中的MyUpDownText")]
        public MyUpDownText UpDownText
        {
            get { return upDowTxt; }
        }

        /// <summary>
        /// Passed through to the text box; not stored here and no relayout follows.
        /// </summary>
        [Description("是否显示文本的上下微调按钮")]
        [Category("附加属性")]
        public bool ShowUpDown
        {
            get { return upDowTxt.ShowUpDown; }
            set { upDowTxt.ShowUpDown = value; }
        }

        /// <summary>
        /// Passed through to upDowTxt, which owns the replacement text shown at the minimum.
        /// </summary>
        [Category("附加属性")]
        [Description("显示最小值时用来替换原文本的字符串")]
        [DefaultValue("")]
        public string MinValueText
        {
            get { return upDowTxt.MinValueText; }
            set { upDowTxt.MinValueText = value; }
        }

        /// <summary>
        /// Stored only; the tick drawing helpers compute their large step from the range instead of
        /// reading this value.
        /// </summary>
        [Description("刻度最大格步进值")]
        [DefaultValue(100)]
        [Category("附加属性")]
        public int TickLargeStep
        {
            get { return _tickLargeStep; }
            set { _tickLargeStep = value; }
        }

        /// <summary>
        /// Setting any of the three Show*Button/ShowLevel flags re-runs the layout, which applies
        /// the flag to the child's Visible property in every branch.
        /// </summary>
        [Description("是否显示静音(Mute)按钮")]
        [Category("附加属性")]
        [DefaultValue(true)]
        public bool ShowMuteButton
        {
            get { return _showMuteButton; }
            set
            {
                _showMuteButton = value;
                SetControlSize();
            }
        }

        [DefaultValue(true)]
        [Description("是否显示静音(Mute)按钮")]
        [Category("附加属性")]
        public bool ShowLevel
        {
            get { return _showLevel; }
            set
            {
                _showLevel = value;
                SetControlSize();
            }
        }

        [Description("是否显示反相(Invert)按钮")]
        [Category("附加属性")]
        [DefaultValue(true)]
        public bool ShowInvertButton
        {
            get { return _showInvertButton; }
            set
            {
                _showInvertButton = value;
                SetControlSize();
            }
        }

        /// <summary>
        /// Toggles the label lbl_Text, not the up/down box, and does not relayout. SetControlSize
        /// reads it again in most branches, and the ReadOnly path forces it to false.
        /// </summary>
        [Description("是否显示文本框")]
        [Category("附加属性")]
        [DefaultValue(false)]
        public bool ShowUpDowText
        {
            get { return _showUpDowText; }
            set
            {
                _showUpDowText = value;
                if (lbl_Text != null)
                    lbl_Text.Visible = value;
            }
        }

        /// <summary>
        /// Stored only; btn_Mute.MuteState is not changed from it here.
        /// </summary>
        [Description("指示当前是否静音模式")]
        [DefaultValue(typeof(byte), "0")]
        [Category("附加属性")]
        public byte MuteValue
        {
            get { return _muteValue; }
            set { _muteValue = value; }
        }

        [Category("附加属性")]
        [DefaultValue(typeof(byte), "0")]
        [Description("指示当前是否反相模式")]
        public byte PhaseValue
        {
            get { return _phaseValue; }
            set { _phaseValue = value; }
        }

        /// <summary>
        /// Maps to the bar's ElapsedInnerColor, the part of the track already passed by the thumb.
        /// </summary>
        [Category("附加属性")]
        [Description("拉杆经过后杆的颜色")]
        public Color TrackBarColor
        {
            get { return tBar.ElapsedInnerColor; }
            set { tBar.ElapsedInnerColor = value; }
        }

        /// <summary>
        /// ChannleText and CarChannleText read and write the same btn_ChannelText.Text, so setting
        /// one changes the other.
        /// </summary>
        [Description("通道名称文本")]
        [Category("附加属性")]
        public string ChannleText
        {
            get { return btn_ChannelText.Text; }
            set { btn_ChannelText.Text = value; }
        }

        [Category("附加属性")]
        [Description("汽车通道名称文本")]
        public string CarChannleText
        {
            get { return btn_ChannelText.Text; }
            set { btn_ChannelText.Text = value; }
        }

        /// <summary>
        /// Stored only; no layout or event here uses it.
        /// </summary>
        public int Link
        {
            get { return _link; }
            set { _link = value; }
        }

        /// <summary>
        /// 获取设置控件的大小
        /// </summary>
        private void SetControlSize()
        {
            // Layout is computed from fixed sizes in pixels: a 100×24 button cell, a 30-pixel
            // meter, 20 pixels of trailing space, 5 pixels between items and 7 pixels above the
            // bar.
            int displayWidth;                     //显示区域宽度;
            int displayHeight;                    //显示区域高度;
            int buttonWidth = 100;                //按钮的宽度;
            int buttonHeight = 24;                //按钮的高度;       
            int buttonShowNum = 2;                //显示的按钮数目;
            int levelWidth = 30;                  //电平条的宽度;  
            int toltalShowSpace = 20;             //所有显示空间之间的间隔;
            int controlSpace = 5;                 //每个空间之间的间隔;
            int topSpace = 7;                     //刻度或其他在TrackBar上面显示的高度;     

            // Uses the size at call time; it is called from OnSizeChanged and from the visibility
            // setters, and it is also run while InitializeComponent assigns this.Size.
            displayWidth = Width;
            displayHeight = Height;

            // Title-visible family with four cases: wide and taller than 48 pixels; portrait with
            // 4 or fewer tick intervals; other portrait; and wide but 48 pixels or less.
            if (_titleVisible)
            {
                // The meter collapses when fewer than 200 pixels remain after two button widths.
                // Example: Width 380 gives 380 - 200 = 180, so levelWidth becomes 0 and the bar
                // takes that width.
                if (displayWidth - 2 * buttonWidth < 200)
                    levelWidth = 0;
                // In read-only mode the 20-pixel trailing space is dropped, so the bar and text
                // box reach further right.
                if (ReadOnly)
                    toltalShowSpace = 0;
                int tBarWidth;                        //TrackBar显示宽度;
                // Wide case with room for two button rows. The bar gets two thirds of the free
                // height and the meter one third.
                if (displayWidth >= displayHeight && displayHeight > buttonHeight * 2)
                {
                    // Worked example, 1284×120: free height 120 - 20 - 24 = 76, so tBarHeight 50
                    // and levelHeight 25; tBarTop 12; tBarWidth 1284 - 200 - 30 - 20 = 1034;
                    // levelOffsetTop 79/3 + 17 = 43.
                    tBarHeight = 2 * (displayHeight - 4 * controlSpace - buttonHeight) / 3;
                    levelHeight = (displayHeight - 4 * controlSpace - buttonHeight) / 3;
                    tBarTop = topSpace + controlSpace;
                    tBarWidth = displayWidth - 2 * buttonWidth - levelWidth - toltalShowSpace;
                    levelOffsetTop = (displayHeight - 2 * controlSpace - buttonHeight - topSpace) / 3 + 2 * controlSpace + topSpace;

                    btn_ChannelText.Width = buttonWidth;
                    btn_ChannelText.Height = buttonHeight;
                    btn_ChannelText.Left = 0;
                    btn_ChannelText.Top = displayHeight / 2 - buttonHeight / 2;
                    this.btn_ChannelText.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_ChannelText.ForeColor = FontColor;

                    // Mute and Phase are each one thirteenth of the width minus the meter, set
                    // against the right edge with Phase just left of Mute. At 1284 wide both are
                    // 96 pixels, Mute at 1188 and Phase at 1092.
                    btn_Mute.Width = (displayWidth - levelWidth) / 13;
                    btn_Mute.Height = buttonHeight;
                    btn_Mute.Left = displayWidth - (displayWidth - levelWidth) / 13;
                    btn_Mute.Top = displayHeight - controlSpace - buttonHeight;
                    this.btn_Mute.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_Mute.ForeColor = FontColor;
                    if (ShowMuteButton)
                        btn_Mute.Visible = true;
                    else
                        btn_Mute.Visible = false;

                    btn_Phase.Width = (displayWidth - levelWidth) / 13;
                    btn_Phase.Height = buttonHeight;
                    btn_Phase.Left = displayWidth - (displayWidth - levelWidth) / 13 - (displayWidth - levelWidth) / 13;
                    btn_Phase.Top = displayHeight - controlSpace - buttonHeight;
                    this.btn_Phase.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_Phase.ForeColor = FontColor;
                    if (ShowInvertButton)
                        btn_Phase.Visible = true;
                    else
                        btn_Phase.Visible = false;
                    // The label fills the bottom strip from the bar's left edge to 10 pixels
                    // before Phase, so Phase must be placed before this line.
                    this.lbl_Text.Top = displayHeight - btn_Phase.Height - 2 * controlSpace;
                    this.lbl_Text.Left = tBar.Left;
                    this.lbl_Text.Width = btn_Phase.Left - 2 * controlSpace - tBar.Left;
                    this.lbl_Text.Height = 2 * buttonHeight / 3;
                    this.lbl_Text.BringToFront();
                    if (ShowUpDowText == false)
                        lbl_Text.Visible = false;
                    else
                        lbl_Text.Visible = true;

                    // Later BringToFront calls end up on top, so lbl_Text, raised last, stays
                    // above both buttons where they overlap.
                    btn_Mute.BringToFront();
                    btn_Phase.BringToFront();
                    lbl_Text.BringToFront();
                    // In the first three cases only the bar's internal offset and drawn height
                    // change; its outer Height stays as it was.
                    tBar.TopOffset = tBarTop;
                    tBar.BarHeight = tBarHeight;
                    tBar.Width = tBarWidth;
                    tBar.Left = buttonWidth;
                    tBar.Locked = false;
                    level.Top = levelOffsetTop;
                    level.Width = levelWidth;
                    level.Height = levelHeight;
                    level.Left = displayWidth - levelWidth - toltalShowSpace;
                    if (ShowLevel)
                        level.Visible = true;
                    else
                        level.Visible = false;

                    // Only width, height and left are set; no branch sets upDowTxt.Top. Here the
                    // height is 120 - 15 - 24 - 16 = 65 at 120 pixels tall.
                    upDowTxt.Width = displayWidth - 2 * buttonWidth - toltalShowSpace;
                    upDowTxt.Height = displayHeight - 3 * controlSpace - buttonHeight - 2 * buttonHeight / 3;
                    upDowTxt.Left = buttonWidth;

                    // The EQ frame is 150×24 and starts 90 pixels left of Phase. With Phase at
                    // 1092 it spans 1002 to 1152, and the lock picture goes 25 pixels further
                    // left, at 977.
                    pEq.Height = buttonHeight;
                    pEq.Width = buttonWidth * 3 / 2;
                    pEq.Left = btn_Phase.Left + 2 * controlSpace - buttonWidth;
                    pEq.Top = displayHeight - 2 * controlSpace - buttonHeight;
                    // Both arms end with pEq.Visible equal to ShowEqIco.
                    if (ShowEqIco == false)
                    {
                        pEq.Visible = false;
                    }
                    else
                    {
                        pEq.Visible = _showEqIco;
                    }

                    // The thumbnail sits inside the frame, 3 pixels in from the left and top, and
                    // 7 pixels narrower and 5 pixels shorter than the frame.
                    EqIcon.Height = pEq.Height - 5;
                    EqIcon.Width = pEq.Width - 7;
                    EqIcon.Left = pEq.Left + 3;
                    EqIcon.Top = pEq.Top + 3;

                    // pBox_Lock keeps the 20-pixel width fixed by its minimum and maximum size;
                    // only its height follows the thumbnail. Its visibility is left alone except
                    // on the ReadOnly path.
                    pBox_Lock.Height = EqIcon.Height;
                    pBox_Lock.Left = pEq.Left - controlSpace - pBox_Lock.Width;
                    pBox_Lock.Top = pEq.Top;
                }
                else if (displayWidth < displayHeight && (((tBar.Maximum - tBar.Minimum) / tBar.TickFrequency) <= 4))
                {
                    // Written straight to the bar, not through the TickStyle property, and no
                    // other branch restores it. The ticks stay hidden after the control becomes
                    // wide again.
                    tBar.TickStyle = TickStyle.None;
                    // Worked example, 200×400: free height 356, tBarHeight 237 - 16 = 221,
                    // levelHeight 118 - 16 = 102, tBarTop 20. levelWidth is 0 because 200 - 200 <
                    // 200, so tBarWidth is 200 - 100 - 20 = 80.
                    tBarHeight = 2 * (displayHeight - 4 * controlSpace - buttonHeight) / 3 - 2 * buttonHeight / 3;
                    levelHeight = (displayHeight - 4 * controlSpace - buttonHeight) / 3 - 2 * buttonHeight / 3;
                    tBarTop = topSpace + controlSpace + 1 * buttonHeight / 3;
                    tBarWidth = displayWidth - buttonWidth - levelWidth - toltalShowSpace;
                    levelOffsetTop = (displayHeight - 2 * controlSpace - buttonHeight - topSpace) / 3 + 2 * controlSpace + topSpace + 1 * buttonHeight / 3;

                    btn_ChannelText.Width = buttonWidth;
                    // In portrait the channel name moves to a 16-pixel strip at the top left,
                    // which frees the left column for the bar.
                    btn_ChannelText.Height = 2 * buttonHeight / 3;
                    btn_ChannelText.Left = 0;
                    btn_ChannelText.Top = 0;
                    this.btn_ChannelText.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_ChannelText.ForeColor = FontColor;

                    btn_Mute.Width = (displayWidth - levelWidth) / 13;
                    btn_Mute.Height = buttonHeight;
                    btn_Mute.Left = displayWidth - (displayWidth - levelWidth) / 13;
                    btn_Mute.Top = displayHeight - controlSpace - buttonHeight;
                    this.btn_Mute.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_Mute.ForeColor = FontColor;
                    if (ShowMuteButton)
                        btn_Mute.Visible = true;
                    else
                        btn_Mute.Visible = false;

                    btn_Phase.Width = (displayWidth - levelWidth) / 13;
                    btn_Phase.Height = buttonHeight;
                    btn_Phase.Left = displayWidth - (displayWidth - levelWidth) / 13 - (displayWidth - levelWidth) / 13;
                    btn_Phase.Top = displayHeight - controlSpace - buttonHeight;
                    this.btn_Phase.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_Phase.ForeColor = FontColor;
                    if (ShowInvertButton)
                        btn_Phase.Visible = true;
                    else
                        btn_Phase.Visible = false;
                    this.lbl_Text.BackColor = Color.Transparent;
                    // The label sits directly under the bar, using the tBarTop and tBarHeight just
                    // computed.
                    this.lbl_Text.Top = tBarTop + tBarHeight;
                    this.lbl_Text.Left = tBar.Left;
                    this.lbl_Text.Width = btn_Phase.Left - 2 * controlSpace - tBar.Left;
                    this.lbl_Text.Height = 2 * buttonHeight / 3;

                    this.lbl_Text.BringToFront();
                    if (ShowUpDowText == false)
                        lbl_Text.Visible = false;
                    else
                        lbl_Text.Visible = true;
                    btn_Mute.BringToFront();
                    btn_Phase.BringToFront();
                    lbl_Text.BringToFront();
                    tBar.TopOffset = tBarTop;
                    tBar.BarHeight = tBarHeight;
                    tBar.Width = tBarWidth;
                    tBar.Left = buttonWidth;
                    tBar.Locked = false;
                    level.Top = levelOffsetTop;
                    level.Width = levelWidth;
                    level.Height = levelHeight;
                    level.Left = displayWidth - levelWidth - toltalShowSpace;
                    if (ShowLevel)
                        level.Visible = true;
                    else
                        level.Visible = false;

                    // The text box spans everything right of one button width, and its height
                    // reserves only one button row.
                    upDowTxt.Width = displayWidth - buttonWidth - toltalShowSpace;
                    upDowTxt.Height = displayHeight - 3 * controlSpace - buttonHeight;
                    upDowTxt.Left = buttonWidth;

                    pEq.Height = buttonHeight;
                    pEq.Width = buttonWidth * 3 / 2;
                    // Unlike the wide case, the frame starts 95 pixels left of Phase (plus 5
                    // instead of plus 10).
                    pEq.Left = btn_Phase.Left + controlSpace - buttonWidth;
                    pEq.Top = displayHeight - 2 * controlSpace - buttonHeight;
                    if (ShowEqIco == false)
                    {
                        pEq.Visible = false;
                    }
                    else
                    {
                        pEq.Visible = true;
                    }

                    EqIcon.Height = pEq.Height - 5;
                    EqIcon.Width = pEq.Width - 7;
                    EqIcon.Left = pEq.Left + 3;
                    EqIcon.Top = pEq.Top + 3;

                    pBox_Lock.Height = EqIcon.Height;
                    pBox_Lock.Left = pEq.Left - controlSpace - pBox_Lock.Width;
                    pBox_Lock.Top = pEq.Top;
                }
                else if (displayWidth < displayHeight)
                {
                    tBarHeight = 2 * (displayHeight - 4 * controlSpace - buttonHeight) / 3 - 2 * buttonHeight / 3;
                    levelHeight = (displayHeight - 4 * controlSpace - buttonHeight) / 3 - 2 * buttonHeight / 3;
                    tBarTop = topSpace + controlSpace + 1 * buttonHeight / 3;
                    tBarWidth = displayWidth - buttonWidth - levelWidth - toltalShowSpace;
                    levelOffsetTop = (displayHeight - 2 * controlSpace - buttonHeight - topSpace) / 3 + 2 * controlSpace + topSpace + 1 * buttonHeight / 3;

                    btn_ChannelText.Width = buttonWidth;
                    btn_ChannelText.Height = 2 * buttonHeight / 3;
                    btn_ChannelText.Left = 0;
                    btn_ChannelText.Top = 0;
                    this.btn_ChannelText.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_ChannelText.ForeColor = FontColor;

                    btn_Mute.Width = (displayWidth - levelWidth) / 13;
                    btn_Mute.Height = buttonHeight;
                    btn_Mute.Left = displayWidth - (displayWidth - levelWidth) / 13;
                    btn_Mute.Top = displayHeight - controlSpace - buttonHeight;
                    this.btn_Mute.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_Mute.ForeColor = FontColor;
                    if (ShowMuteButton)
                        btn_Mute.Visible = true;
                    else
                        btn_Mute.Visible = false;

                    btn_Phase.Width = (displayWidth - levelWidth) / 13;
                    btn_Phase.Height = buttonHeight;
                    btn_Phase.Left = displayWidth - (displayWidth - levelWidth) / 13 - (displayWidth - levelWidth) / 13;
                    btn_Phase.Top = displayHeight - controlSpace - buttonHeight;
                    this.btn_Phase.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_Phase.ForeColor = FontColor;
                    if (ShowInvertButton)
                        btn_Phase.Visible = true;
                    else
                        btn_Phase.Visible = false;
                    this.lbl_Text.BackColor = Color.Transparent;
                    this.lbl_Text.Top = tBarTop + tBarHeight;
                    this.lbl_Text.Left = tBar.Left;
                    this.lbl_Text.Width = btn_Phase.Left - 2 * controlSpace - tBar.Left;
                    this.lbl_Text.Height = 2 * buttonHeight / 3;

                    this.lbl_Text.BringToFront();
                    if (ShowUpDowText == false)
                        lbl_Text.Visible = false;
                    else
                        lbl_Text.Visible = true;
                    btn_Mute.BringToFront();
                    btn_Phase.BringToFront();
                    lbl_Text.BringToFront();
                    tBar.TopOffset = tBarTop;
                    tBar.BarHeight = tBarHeight;
                    tBar.Width = tBarWidth;
                    tBar.Left = buttonWidth;
                    tBar.Locked = false;
                    level.Top = levelOffsetTop;
                    level.Width = levelWidth;
                    level.Height = levelHeight;
                    level.Left = displayWidth - levelWidth - toltalShowSpace;
                    if (ShowLevel)
                        level.Visible = true;
                    else
                        level.Visible = false;

                    upDowTxt.Width = displayWidth - buttonWidth - toltalShowSpace;
                    upDowTxt.Height = displayHeight - 3 * controlSpace - buttonHeight;
                    upDowTxt.Left = buttonWidth;

                    pEq.Height = buttonHeight;
                    pEq.Width = buttonWidth * 3 / 2;
                    pEq.Left = btn_Phase.Left + controlSpace - buttonWidth;
                    pEq.Top = displayHeight - 2 * controlSpace - buttonHeight;
                    if (ShowEqIco == false)
                    {
                        pEq.Visible = false;
                    }
                    else
                    {
                        pEq.Visible = true;
                    }

                    EqIcon.Height = pEq.Height - 5;
                    EqIcon.Width = pEq.Width - 7;
                    EqIcon.Left = pEq.Left + 3;
                    EqIcon.Top = pEq.Top + 3;

                    pBox_Lock.Height = EqIcon.Height;
                    pBox_Lock.Left = pEq.Left - controlSpace - pBox_Lock.Width;
                    pBox_Lock.Top = pEq.Top;
                }
                else
                {
                    // Example at height 48: free height 48 - 44 = 4, so tBarHeight 2 and
                    // levelHeight 2 * 4 / 3 = 2 in integer arithmetic.
                    tBarHeight = (displayHeight - 4 * controlSpace - buttonHeight) / 2;
                    levelHeight = 2 * (displayHeight - 4 * controlSpace - buttonHeight) / 3;
                    tBarTop = topSpace + controlSpace;
                    tBarWidth = displayWidth - 2 * buttonWidth - toltalShowSpace;
                    levelOffsetTop = topSpace;

                    btn_ChannelText.Width = buttonWidth;
                    btn_ChannelText.Height = buttonHeight;
                    btn_ChannelText.Left = 0;
                    // The channel button is raised 10 pixels above centre in this case.
                    btn_ChannelText.Top = displayHeight / 2 - buttonHeight / 2 - 2 * controlSpace;
                    this.btn_ChannelText.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_ChannelText.ForeColor = FontColor;
                    if (ShowMuteButton)
                        btn_Mute.Visible = true;
                    else
                        btn_Mute.Visible = false;

                    btn_Phase.Width = (displayWidth - levelWidth) / 13;
                    btn_Phase.Height = buttonHeight;
                    btn_Phase.Left = displayWidth - (displayWidth - levelWidth) / 13 - (displayWidth - levelWidth) / 13;
                    btn_Phase.Top = displayHeight - 3 * controlSpace - 2 * buttonHeight;
                    this.btn_Phase.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_Phase.ForeColor = FontColor;
                    if (ShowInvertButton)
                        btn_Phase.Visible = true;
                    else
                        btn_Phase.Visible = false;
                    this.lbl_Text.BackColor = Color.Transparent;
                    // The label becomes a full-width bottom strip starting right of the channel
                    // button, instead of ending before Phase.
                    this.lbl_Text.Top = displayHeight - buttonHeight - 2 * controlSpace;
                    this.lbl_Text.Left = btn_ChannelText.Left + buttonWidth;
                    this.lbl_Text.Width = displayWidth - buttonWidth - 2 * controlSpace;
                    this.lbl_Text.Height = buttonHeight;
                    this.lbl_Text.BringToFront();
                    if (ShowUpDowText == false)
                        lbl_Text.Visible = false;
                    else
                        lbl_Text.Visible = true;

                    btn_Mute.BringToFront();
                    btn_Phase.BringToFront();
                    lbl_Text.BringToFront();
                    // This case sets the bar's outer Height, not BarHeight, and moves it 10 pixels
                    // left so the meter fits before it.
                    tBar.Width = tBarWidth;
                    tBar.Height = tBarHeight;
                    tBar.TopOffset = tBarTop;
                    tBar.LeftOffset = 1;
                    tBar.Left = buttonWidth - 2 * controlSpace;
                    tBar.Locked = false;
                    // The meter is 90 pixels wide and is placed 5 pixels left of the bar, ending
                    // just before the bar starts.
                    level.Width = buttonWidth - 10;
                    level.Height = levelHeight;
                    level.Top = levelOffsetTop;
                    level.Left = tBar.Left - level.Width - controlSpace;
                    if (ShowLevel)
                        level.Visible = true;
                    else
                        level.Visible = false;

                    upDowTxt.Width = displayWidth - 2 * buttonWidth - toltalShowSpace;
                    upDowTxt.Height = displayHeight - 3 * controlSpace - 2 * buttonHeight;
                    upDowTxt.Left = buttonWidth;

                    pEq.Height = buttonHeight;
                    pEq.Width = buttonWidth * 3 / 2;
                    pEq.Left = btn_Phase.Left + controlSpace - buttonWidth;
                    pEq.Top = displayHeight - 3 * controlSpace - 2 * buttonHeight;
                    if (ShowEqIco == false)
                    {
                        pEq.Visible = false;
                    }
                    else
                    {
                        pEq.Visible = _showEqIco;
                    }

                    EqIcon.Height = pEq.Height - 5;
                    EqIcon.Width = pEq.Width - 7;
                    EqIcon.Left = pEq.Left + 3;
                    EqIcon.Top = pEq.Top + 3;

                    pBox_Lock.Height = EqIcon.Height;
                    pBox_Lock.Left = pEq.Left - controlSpace - pBox_Lock.Width;
                    pBox_Lock.Top = pEq.Top;
                }
            }
            else
            {
                // Title-hidden family: one row with no label text. The meter collapses when fewer
                // than 200 pixels remain after one button width, for example Width 290.
                int tBarWidth;                        //TrackBar显示宽度;
                if (displayWidth - buttonWidth < 200)
                    levelWidth = 0;
                if (ReadOnly)
                    toltalShowSpace = 0;
                // Wide single row. The bar uses the full height less 10 pixels of padding and one
                // button height, and the meter spans the height less 10 pixels, starting 5 pixels
                // down.
                if (displayWidth >= displayHeight)
                {
                    tBarHeight = displayHeight - 2 * controlSpace - buttonHeight;
                    levelHeight = displayHeight - 2 * controlSpace;

                    levelOffsetTop = controlSpace;

                    btn_ChannelText.Width = buttonWidth;
                    btn_ChannelText.Height = buttonHeight;
                    btn_ChannelText.Left = 0;
                    btn_ChannelText.Top = displayHeight / 2 - buttonHeight / 2 - 2 * controlSpace;
                    this.btn_ChannelText.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_ChannelText.ForeColor = FontColor;
                    if (ShowMuteButton)
                        btn_Mute.Visible = true;
                    else
                        btn_Mute.Visible = false;

                    btn_Phase.Width = (displayWidth - levelWidth) / 13;
                    btn_Phase.Height = buttonHeight;
                    btn_Phase.Left = displayWidth - (displayWidth - levelWidth) / 13 - (displayWidth - levelWidth) / 13;
                    btn_Phase.Top = displayHeight / 2 - buttonHeight / 2 - 2 * controlSpace;
                    this.btn_Phase.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_Phase.ForeColor = FontColor;
                    if (ShowInvertButton)
                        btn_Phase.Visible = true;
                    else
                        btn_Phase.Visible = false;
                    // The label is collapsed to 0×0 at the origin. This case, unlike the next,
                    // does not update its visibility from ShowUpDowText.
                    this.lbl_Text.BackColor = Color.Transparent;
                    this.lbl_Text.Top = 0;
                    this.lbl_Text.Left = 0;
                    this.lbl_Text.Width = 0;
                    this.lbl_Text.Height = 0;
                    this.lbl_Text.BringToFront();

                    btn_Mute.BringToFront();
                    btn_Phase.BringToFront();
                    lbl_Text.BringToFront();
                    // Same width rule as the title-visible wide case: two button widths, the meter
                    // and the trailing space are removed.
                    tBarWidth = displayWidth - 2 * buttonWidth - levelWidth - toltalShowSpace;

                    tBar.Width = tBarWidth;
                    tBar.Height = tBarHeight;
                    tBar.TopOffset = offsety;
                    tBar.LeftOffset = 1;
                    tBar.Left = buttonWidth;
                    tBar.Locked = false;
                    level.Width = levelWidth;
                    level.Height = levelHeight;
                    level.Top = levelOffsetTop;
                    level.Left = displayWidth - levelWidth - toltalShowSpace;
                    if (ShowLevel)
                        level.Visible = true;
                    else
                        level.Visible = false;

                    upDowTxt.Width = displayWidth - 2 * buttonWidth - toltalShowSpace;
                    upDowTxt.Height = displayHeight - 3 * controlSpace - 2 * buttonHeight;
                    upDowTxt.Left = buttonWidth;

                    // The EQ frame takes the top third of the height less 20 pixels. It is 139
                    // pixels wide and starts 2 pixels right of Phase (5 / 2 in integer
                    // arithmetic).
                    pEq.Height = (displayHeight - 4 * controlSpace) / 3;
                    pEq.Width = buttonWidth * 3 / 2 - 11;
                    pEq.Left = btn_Phase.Left + controlSpace / 2;
                    pEq.Top = 0;
                    if (ShowEqIco == false)
                    {
                        pEq.Visible = false;
                    }
                    else
                    {
                        pEq.Visible = _showEqIco;
                    }


                    // Here the thumbnail matches the frame's left and width and is only moved down
                    // and shortened by 3 pixels.
                    EqIcon.Height = pEq.Height - 3;
                    EqIcon.Width = pEq.Width;
                    EqIcon.Left = pEq.Left;
                    EqIcon.Top = pEq.Top + 3;

                    pBox_Lock.Height = EqIcon.Height;
                    pBox_Lock.Left = pEq.Left - controlSpace - pBox_Lock.Width;
                    pBox_Lock.Top = pEq.Top;


                }
                else
                {
                    // Portrait single row: the bar takes half of the free height and the meter two
                    // thirds. tBarWidth still removes two button widths.
                    tBarHeight = (displayHeight - 4 * controlSpace - buttonHeight) / 2;

                    levelHeight = 2 * (displayHeight - 4 * controlSpace - buttonHeight) / 3;

                    levelOffsetTop = controlSpace;

                    btn_ChannelText.Width = buttonWidth;
                    btn_ChannelText.Height = buttonHeight;
                    btn_ChannelText.Left = 0;
                    btn_ChannelText.Top = displayHeight / 2 - buttonHeight / 2;
                    this.btn_ChannelText.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_ChannelText.ForeColor = FontColor;
                    if (ShowMuteButton)
                        btn_Mute.Visible = true;
                    else
                        btn_Mute.Visible = false;

                    btn_Phase.Width = (displayWidth - levelWidth) / 13;
                    btn_Phase.Height = buttonHeight;
                    btn_Phase.Left = displayWidth - (displayWidth - levelWidth) / 13 -
                                     (displayWidth - levelWidth) / 13;
                    btn_Phase.Top = displayHeight / 2 - buttonHeight / 2;
                    this.btn_Phase.Font = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.btn_Phase.ForeColor = FontColor;
                    if (ShowInvertButton)
                        btn_Phase.Visible = true;
                    else
                        btn_Phase.Visible = false;
                    this.lbl_Text.BackColor = Color.Transparent;
                    this.lbl_Text.Top = 0;
                    this.lbl_Text.Left = 0;
                    this.lbl_Text.Width = 0;
                    this.lbl_Text.Height = 0;
                    this.lbl_Text.BringToFront();
                    if (ShowUpDowText == false)
                        lbl_Text.Visible = false;
                    else
                        lbl_Text.Visible = true;
                    btn_Mute.BringToFront();
                    btn_Phase.BringToFront();
                    lbl_Text.BringToFront();
                    tBarWidth = displayWidth - 2 * buttonWidth - levelWidth - toltalShowSpace;

                    tBar.Width = tBarWidth;
                    tBar.Height = tBarHeight;
                    tBar.TopOffset = offsety;
                    tBar.LeftOffset = 1;
                    tBar.Left = buttonWidth;
                    tBar.Locked = false;
                    level.Width = levelWidth;
                    level.Height = levelHeight;
                    level.Top = levelOffsetTop;
                    level.Left = displayWidth - levelWidth - toltalShowSpace;

                    if (ShowLevel)
                        level.Visible = true;
                    else
                        level.Visible = false;

                    upDowTxt.Width = displayWidth - 2 * buttonWidth - toltalShowSpace;
                    upDowTxt.Height = displayHeight - 3 * controlSpace - 2 * buttonHeight;
                    upDowTxt.Left = buttonWidth;

                    // In this case the EQ frame takes the full height less 20 pixels instead of a
                    // third.
                    pEq.Height = (displayHeight - 4 * controlSpace);
                    pEq.Width = buttonWidth * 3 / 2 - 11;
                    pEq.Left = btn_Phase.Left + controlSpace / 2;
                    pEq.Top = 0;
                    if (ShowEqIco == false)
                    {
                        pEq.Visible = false;
                    }
                    else
                    {
                        pEq.Visible = _showEqIco;
                    }

                    EqIcon.Height = pEq.Height - 3;
                    EqIcon.Width = pEq.Width;
                    EqIcon.Left = pEq.Left;
                    EqIcon.Top = pEq.Top + 3;

                    pBox_Lock.Height = EqIcon.Height;
                    pBox_Lock.Left = pEq.Left - controlSpace - pBox_Lock.Width;
                    pBox_Lock.Top = pEq.Top;
                }
            }
            // Runs after every branch, so it overrides the visibility each branch just set.
            // Nothing in this class makes btn_ChannelText, EqIcon or pBox_Lock visible again or
            // clears tBar.ReadOnly, and ShowUpDowText stays false. Clearing ReadOnly later
            // therefore does not restore these.
            if (ReadOnly)
            {
                btn_ChannelText.Visible = false;
                btn_Mute.Visible = false;
                tBar.ReadOnly = true;
                lbl_Text.Visible = false;
                level.ReadOnly();
                upDowTxt.Visible = false;
                pEq.Visible = false;
                ShowUpDowText = false;
                EqIcon.Visible = false;
                pEq.Visible = false;
                pBox_Lock.Visible = false;
            }
        }

        /// <summary>
        /// Controls 500 pixels wide or less hide the meter, both buttons and the text box. The
        /// layout that follows sets the meter and button visibility again from their Show flags and
        /// moves the label again, so the lasting effect of this block is on upDowTxt's visibility.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (Width <= 500)
            {
                level.Visible = false;
                btn_Phase.Visible = false;
                btn_Mute.Visible = false;
                upDowTxt.Visible = false;
                lbl_Text.Left = 0;
                // Uses btn_Mute.Left from the previous layout, because SetControlSize has not yet
                // run for the new size.
                lbl_Text.Width = btn_Mute.Left - lbl_Text.Left;
            }
            else
            {
                level.Visible = true;
                btn_Phase.Visible = true;
                btn_Mute.Visible = true;
                upDowTxt.Visible = true;
                lbl_Text.Left = tBar.Left;
                lbl_Text.Width = btn_Phase.Left - 20 - tBar.Left;
            }
            // Layout runs before base.OnSizeChanged raises SizeChanged, so subscribers already see
            // the children placed for the new size.
            SetControlSize();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Mute按钮事件
        /// </summary>
        [Category("附加属性"), Description("Mute按钮事件")]
        public event EventHandler MuteButtonClick;

        /// <summary>通道名按钮单击即控件单击</summary>
        void btn_ChannelText_Click(object sender, EventArgs e)
        {
            // OnClick raises this control's Click event, so clicking the name button looks to
            // callers like a click on the whole strip.
            OnClick(e);
        }

        void btn_Mute_Click(object sender, EventArgs e)
        {
            // Re-raised with this control as sender rather than the inner button.
            if (MuteButtonClick != null)
                this.MuteButtonClick(this, e);
        }

        /// <summary>
        /// Set by any mouse move over the bar and cleared by OnLostFocus. It makes the next focus
        /// loss after bar activity commit the value and raise ValueChanged once.
        /// </summary>
        bool _lostfocus;

        /// <summary>
        /// 反相按钮事件
        /// </summary>
        [Description("反相按钮事件")]
        [Category("附加属性")]
        public event EventHandler PhaseButtonClick;

        void btn_Phase_Click(object sender, EventArgs e)
        {
            if (PhaseButtonClick != null)
                this.PhaseButtonClick(this, e);
        }

        /// <summary>
        /// 控件的Value值改变时触发
        /// </summary>
        [Description("控件的Value值改变时触发")]
        [Category("附加属性")]
        public event EventHandler ValueChanged;

        /// <summary>
        /// Takes focus first so a later focus loss reaches OnLostFocus. The bar's value is copied
        /// to _value and the text box before subscribers are notified.
        /// </summary>
        void tBar_Scroll(object sender, EventArgs e)
        {
            if (this.Focused == false)
            {
                this.Focus();
            }
            _value = tBar.Value;
            upDowTxt.Value = tBar.Value;
            if (ValueChanged != null)
                this.ValueChanged(this, e);
        }

        /// <summary>
        /// 点击文本框右边的上下按钮时触发
        /// </summary>
        [Description("点击文本框右边的上下按钮时触发")]
        [Category("附加属性")]
        public event EventHandler UpDowClick;


        /// <summary>
        /// Copies the text box value into _value and onto the bar, then raises UpDowClick rather
        /// than ValueChanged.
        /// </summary>
        void upDowTxt_Click(object sender, EventArgs e)
        {
            if (this.Focused == false)
            {
                this.Focus();
            }
            _value = upDowTxt.Value;
            // Only the upper bound is checked. With Maximum 100 and the text at 120, _value
            // becomes 120 while the bar stays where it was.
            if (upDowTxt.Value <= tBar.Maximum)
                tBar.Value = upDowTxt.Value;
            if (UpDowClick != null)
                this.UpDowClick(this, e);
        }

        /// <summary>
        /// Same copy as the click handler, but raises ValueChanged, so edits in the text box notify
        /// subscribers just as bar scrolling does.
        /// </summary>
        void upDowTxt_ValueChanged(object sender, EventArgs e)
        {
            if (this.Focused == false)
            {
                this.Focus();
            }
            _value = upDowTxt.Value;
            if (upDowTxt.Value <= tBar.Maximum)
                tBar.Value = upDowTxt.Value;
            if (ValueChanged != null)
                this.ValueChanged(this, e);
        }

        /// <summary>
        /// Copies whatever value the text box reports when the key event fires; no event is raised
        /// from here.
        /// </summary>
        void upDowTxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (this.Focused == false)
            {
                this.Focus();
            }
            _value = upDowTxt.Value;
            if (upDowTxt.Value <= tBar.Maximum)
                tBar.Value = upDowTxt.Value;
        }

        /// <summary>
        /// Routes the text box's focus loss through this control's OnLostFocus, so leaving the text
        /// box also runs the commit path.
        /// </summary>
        void upDowTxt_LostFocus(object sender, EventArgs e)
        {
            OnLostFocus(e);
        }

        /// <summary>
        /// Acts only when the bar has seen mouse movement since the last commit. It then copies the
        /// text value to _value and the bar (with the same upper-bound check), clears the flag, and
        /// raises ValueChanged once.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            if (_lostfocus == true)
            {
                _value = upDowTxt.Value;
                if (upDowTxt.Value <= tBar.Maximum)
                    tBar.Value = upDowTxt.Value;
                _lostfocus = false;
                if (ValueChanged != null)
                    this.ValueChanged(this, e);
            }
        }

        /// <summary>
        /// 点击TrackBar上的画片松开鼠标时触发
        /// </summary>
        [Category("附加属性")]
        [Description("点击TrackBar上的画片松开鼠标时触发")]
        public event MouseEventHandler BarMouseUp;

        /// <summary>
        /// Synchronises on every mouse-up, but BarMouseUp is raised only for the left button.
        /// </summary>
        void tBar_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.Focused == false)
            {
                this.Focus();
            }
            _value = tBar.Value;
            upDowTxt.Value = (int)_value;
            if (e.Button == MouseButtons.Left)
            {
                if (BarMouseUp != null)
                    this.BarMouseUp(this, e);
            }
        }

        /// <summary>
        /// 在TrackBar的滑片上滑动鼠标时触发
        /// </summary>
        [Description("在TrackBar的滑片上滑动鼠标时触发")]
        [Category("附加属性")]
        public event MouseEventHandler BarMouseMove;

        /// <summary>
        /// MouseMove fires on any pointer movement over the bar, even with no button held. Hovering
        /// alone sets _lostfocus, so the next focus loss raises ValueChanged even if the value did
        /// not change.
        /// </summary>
        void tBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.Focused == false)
            {
                this.Focus();
            }
            _lostfocus = true;
            _value = tBar.Value;
            upDowTxt.Value = (int)_value;
            if (BarMouseMove != null)
                this.BarMouseMove(this, e);
        }

        /// <summary>
        /// Here the text box is updated first and _value is then read back from it. The wheel
        /// reuses the BarMouseUp event, with no button check.
        /// </summary>
        void tBar_MouseWheel(object sender, MouseEventArgs e)
        {
            if (this.Focused == false)
            {
                this.Focus();
            }
            upDowTxt.Value = tBar.Value;
            _value = upDowTxt.Value ;
            if (BarMouseUp != null)
                this.BarMouseUp(this, e);
        }



        /// <summary>
        /// Tab and Shift+Tab are handled here so the inner children never receive them. keyData !=
        /// Keys.Tab passes false for plain Tab and true for Shift+Tab as SelectNextControl's
        /// forward flag. Returning true marks the key as handled.
        /// </summary>
        protected override Boolean ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Tab || keyData == (Keys.Tab | Keys.Shift))
            {
                this.Parent.SelectNextControl(this, keyData != Keys.Tab, true, true, true);
                return (true);
            }
            return (base.ProcessCmdKey(ref msg, keyData));
        }

        /// <summary>
        /// Shared by the bar and the tick strip, so a press on either gives this control focus and
        /// makes a later focus loss reach OnLostFocus.
        /// </summary>
        void c_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.Focused == false)
            {
                this.Focus();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// True only when b divides a exactly with a nonzero quotient. Example: Mod(20,10) is true;
        /// Mod(25,10) is false (2 against 2.5); Mod(5,10) and Mod(0,10) are false because the
        /// quotient is 0. A b of 0 throws DivideByZeroException.
        /// </summary>
        private bool Mod(int a, int b)
        {
            if (a / b == 0)
                return false;
            return (a / b) == ((double)a / b);
        }

        /// <summary>
        /// Draws numeric labels along drawRect, moving one tick spacing in pixels per step and
        /// labelling steps that are multiples of one tenth of the range. Example: 0–100,
        /// tickFrequency 10, width 500 gives a large step of 10 and a spacing of 50 pixels; 0 gets
        /// no label (Mod returns false) and 10 through 100 are labelled.
        /// </summary>
        private void DrawTickText(Graphics g, RectangleF drawRect, int tickFrequency, int minimum, int maximum, Color foreColor, Font font)
        {
            // Integer tenth of the range; a range under 10 gives 0, and Mod then divides by zero.
            int largeTickFrequency = (int)((maximum - minimum) / 10);
            float floatTickFrequency = drawRect.Width * tickFrequency / (maximum - minimum);
            using (Brush tickBrush = new SolidBrush(foreColor))
            {
                string drawString = minimum.ToString();
                SizeF drawSize = g.MeasureString(drawString, font, (int)drawRect.Width);
                RectangleF drawRtf = new RectangleF(0, drawRect.Top, drawSize.Width, drawSize.Height);
                for (int i = minimum; i <= maximum; i += tickFrequency)
                {
                    if (Mod(i, largeTickFrequency))
                    {
                        drawString = i.ToString();
                        drawSize = g.MeasureString(drawString, font, (int)drawRect.Width);
                        // Labels that would run past the bottom of pTick are pulled up so their
                        // bottom edge meets the strip's height.
                        if ((drawRtf.Top + drawSize.Height) > pTick.Height)
                            drawRtf.Y = pTick.Height - drawSize.Height;
                        drawRtf.Height = drawSize.Height;
                        drawRtf.Width = drawSize.Width;
                        // drawRect keeps its width while moving, so this is true only when the
                        // label is wider than drawRect. In that case the label is centred on the
                        // right edge; otherwise it starts at the current tick.
                        if ((drawRect.Left + drawRtf.Width) > drawRect.Right)
                            drawRtf.X = drawRect.Right - (drawRtf.Width / 2);
                        else
                            drawRtf.X = drawRect.Left;

                        g.DrawString(
                           drawString,           //string of text
                           font,                    //font
                           tickBrush,             //Brush
                           drawRtf,           //Rectangle for location of text 
                           StringFormat.GenericDefault
                           );
                    }
                    // The step is floored to whole pixels, so with fractional spacings the labels
                    // drift left of the exact positions as i grows.
                    drawRect = new RectangleF(drawRect.X + (float)Math.Floor(floatTickFrequency), drawRect.Y, drawRect.Width, drawRect.Height);
                }
            }
        }

        /// <summary>
        /// Draws tick marks stepping by tickFrequency, with smallTickFrequency sub-steps inside
        /// each step. When a step is at least 2 pixels wide, ticks are 3 pixels wide and the
        /// caller's smallX/smallY are replaced by 1; otherwise ticks are 1 pixel wide and the
        /// caller's values are kept.
        /// </summary>
        private void DrawTickLine(Graphics g, RectangleF drawRect, int tickFrequency, int smallTickFrequency, float smallX, float smallY, int minimum, int maximum, Color tickColor)
        {
            int positiveTickWidth = 0;
            int positiveTopPadding = 0;
            int lineHeight = 1;
            int largeTickFrequency = (int)((maximum - minimum) / 10);
            float floatTickFrequency = drawRect.Width * tickFrequency / (maximum - minimum);
            if (floatTickFrequency >= 2)
            {
                positiveTickWidth = 3;
                positiveTopPadding = 0;
                smallX = 1;
                smallY = 1;
            }
            else
            {
                positiveTickWidth = 1;
                positiveTopPadding = 0;
            }
            using (Brush tickBrush = new SolidBrush(tickColor))
            {
                for (int i = minimum; i <= maximum; i += tickFrequency)
                {
                    // Each tick is a filled rectangle at the rounded X with height lineHeight + 5,
                    // that is 6 pixels. Both arms of the next choices build and fill the same
                    // rectangle.
                    RectangleF drawSmallRect = new RectangleF(0, drawRect.Top + positiveTopPadding, 1, 5);
                    // With no sub-step and no horizontal advance there is nothing to draw, so the
                    // method returns at the first step.
                    if (smallTickFrequency == 0 && smallX == 0)
                        return;
                    for (float j = smallTickFrequency; j <= tickFrequency; j += smallTickFrequency)
                    {
                        if (floatTickFrequency >= 2)
                        {
                            drawSmallRect = new RectangleF(Convert.ToSingle(Math.Round(drawRect.X)), drawRect.Top + positiveTopPadding, positiveTickWidth, lineHeight + 5);
                        }
                        else
                        //使用完整的像素
                        {
                            drawSmallRect = new RectangleF(Convert.ToSingle(Math.Round(drawRect.X)), drawRect.Top + positiveTopPadding, positiveTickWidth, lineHeight + 5);
                        }
                        if ((floatTickFrequency == 1 || Math.Floor(floatTickFrequency) == floatTickFrequency) && Mod(i, smallTickFrequency) && i != 0)
                        {
                            g.FillRectangle(tickBrush, drawSmallRect);
                        }
                        else
                        {
                            g.FillRectangle(tickBrush, drawSmallRect);
                        }
                        drawRect = new RectangleF(drawRect.X + smallX, drawRect.Top, 1, lineHeight);
                        // At multiples of the range's tenth (per Mod) the same rectangle is filled
                        // a second time.
                        if (Mod(i, largeTickFrequency))
                        {
                            g.FillRectangle(tickBrush, drawSmallRect);
                        }
                    }
                    // After the sub-ticks, X moves on by the floored pixel spacing, in addition to
                    // the smallX already added per sub-tick.
                    drawRect = new RectangleF(drawRect.X + (float)Math.Floor(floatTickFrequency), drawRect.Top, 1, lineHeight);
                }
            }
        }
        /// <summary>
        /// Paints the tick strip's two edge markers: vertical black lines at x = 0 and 3 pixels in
        /// from the right edge. Their length is tBar.Height - 19, for example 5 pixels with the
        /// bar's 24-pixel height.
        /// </summary>
        void pTick_Paint(object sender, PaintEventArgs e)
        {           
            Graphics g = e.Graphics;
            int tickHeight = 19;
            using (Brush tickBrush = new SolidBrush(Color.Black))
            {
                g.DrawLine(new Pen(tickBrush), new Point(0, 0), new Point(0, tBar.Height - tickHeight));
                g.DrawLine(new Pen(tickBrush), new Point(pTick.Width - 3, 0), new Point(pTick.Width - 3, tBar.Height - tickHeight));
            }
        }
        #region EQ
        /// <summary>
        /// Passes one band's type, centre frequency, gain, Q and bypass straight to the thumbnail;
        /// index checking, if any, is left to EqIcon.
        /// </summary>
        public void SetEq(int eqIndex, byte type, float fc, float gain, float Qvalue, byte bypass)
        {
            EqIcon.SetEq(eqIndex, type, fc, gain, Qvalue, bypass);
        }
        /// <summary>
        /// Forwards the high/low-pass filter settings to the thumbnail; HorL selects which filter,
        /// as EqIcon interprets it.
        /// </summary>
        public void SetHlp(string HorL, float fc, byte slope, byte bypass)
        {
            EqIcon.SetHlp(HorL, fc, slope, bypass);
        }
        public string GetLableText()
        {
            //获取控件Lable对象显示文本
            return (this.lbl_Text.Text);
        }
        /// <summary>
        /// Keeps only the text between the first and second '|'. Example: "CH1|Gain" shows "Gain"
        /// and "a|b|c" shows "b". A string without '|' throws IndexOutOfRangeException.
        /// </summary>
        public void SetLableText(string NameAndTexts)
        {
            this.lbl_Text.Text = NameAndTexts.Split('|')[1];
        }
        /// <summary>
        /// 点击EQ曲线缩略图时触发
        /// </summary>
        [Description("点击EQ曲线缩略图时触发")]
        [Category("附加属性")]
        public event EventHandler EqIconClick;

        /// <summary>
        /// Re-raised with this control as sender, so subscribers do not see the inner thumbnail.
        /// </summary>
        void EqIcon_Click(object sender, EventArgs e)
        {
            if (this.EqIconClick != null)
            {
                this.EqIconClick(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Clears the subscribers of six public events, then empties Controls before disposing the
        /// children one by one. Once the collection is empty, base.Dispose does not reach those
        /// children again through it. It runs the same way whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.PhaseButtonClick = null;
            this.MuteButtonClick = null;
            this.ValueChanged = null;
            this.UpDowClick = null;
            this.BarMouseUp = null;
            this.BarMouseMove = null;
            this.Controls.Clear();
            upDowTxt.Dispose();
            btn_Mute.Dispose();
            btn_Phase.Dispose();
            tBar.Dispose();
            btn_ChannelText.Dispose();
            lbl_Text.Dispose();
            level.Dispose();
            pTick.Dispose();
            pEq.Dispose();
            EqIcon.Dispose();
            base.Dispose(disposing);
        }
    }
}
