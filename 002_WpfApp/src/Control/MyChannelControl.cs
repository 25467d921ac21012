/*
 * Channel strip control styled by the default style for its own type. OnApplyTemplate looks up a
 * slider, a gain grid, a name text and phase, mute and channel buttons, and forwards mute, phase
 * and slider events to its own events. Range, value and part visibility set before the template
 * exists are stored in fields and pushed into the parts once they arrive, and again on each later
 * template application. A user move of the slider reaches SliderValueChanged only when it differs
 * from the last value raised or set, while values set from code are held back by the applying
 * flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevOperate;
using AppHelper;
using WpfApp.Form;
namespace WpfApp.Control
{
    /// <summary>
    /// Channel strip whose parts are exposed through read-only properties backed by fields that
    /// OnApplyTemplate takes from the template.
    /// </summary>
    public class MyChannelControl : UserControl
    {
        private NewStyleSlider _slider;
        private MyGrid _borderGain;
        private TextBlock _txtChannel;
        private SelectableButton _btnPhase;
        private SelectableButton _btnMute;
        private SelectableButton _btnChan;

        /// <summary>
        /// Points the default style key at this type, so the template with the named parts comes
        /// from the style for MyChannelControl.
        /// </summary>
        static MyChannelControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MyChannelControl),
                new FrameworkPropertyMetadata(typeof(MyChannelControl)));
        }

        public NewStyleSlider slider
        {
            get
            {
                return this._slider;
            }
        }
        public MyGrid borderGain
        {
            get
            {
                return this._borderGain;
            }
        }
        public TextBlock txtChannel
        {
            get
            {
                return this._txtChannel;
            }
        }
        public SelectableButton btnPhase
        {
            get
            {
                return this._btnPhase;
            }
        }
        public SelectableButton btnMute
        {
            get
            {
                return this._btnMute;
            }
        }
        public SelectableButton btnChan
        {
            get
            {
                return this._btnChan;
            }
        }
        public MyChannelControl()
        {
        }

        /// <summary>Takes the parts from the template and follows their clicks and the slider.</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A non-null mute button means a template was applied before. Its handlers are
            // unhooked from the old parts so they are not hooked twice.
            if (_btnMute != null)
            {
                ResetButton();
            }
            // These are direct casts: a part of another type throws InvalidCastException, and a
            // missing part gives null.
            _slider = (NewStyleSlider)GetTemplateChild("slider");
            _borderGain = (MyGrid)GetTemplateChild("borderGain");
            _txtChannel = (TextBlock)GetTemplateChild("txtChannel");
            _btnPhase = (SelectableButton)GetTemplateChild("btnPhase");
            _btnMute = (SelectableButton)GetTemplateChild("btnMute");
            _btnChan = (SelectableButton)GetTemplateChild("btnChan");
            // Stored range, value and visibility are applied after the parts are read, since the
            // setters skip parts that are not there yet.
            ApplySlider();
            if (parts != null) SetVisible(parts);
            CSysMess.CurLanguageChanged += CSysMess_CurLanguageChanged;
            btnMute.Click += btnMute_Click;
            btnPhase.Click += btnPhase_Click;
            slider.SliderValueChanged += slMainGain_SliderValueChanged;
            this.MouseEnter += MyChannelControl_MouseEnter;
            this.MouseLeave += MyChannelControl_MouseLeave;
        }

        public string Channel { get; set; }
        /// <summary>The same value as Channel (the output page's name).</summary>
        public string Chan { get { return Channel; } set { Channel = value; } }
        /// <summary>Offset of a linked strip: a linked channel's value less it.</summary>
        public double? Bias = 0;

        // Range and value of the slider, kept until the template gives the slider.
        private double sliderMin, sliderMax = 100, sliderValue;
        /// <summary>
        /// Last multi-value visibility given to SetVisible, reapplied when a new template supplies
        /// new parts.
        /// </summary>
        private Visibility[] parts;
        public double SliderMinimum { get { return sliderMin; } set { sliderMin = value; ApplySlider(); } }
        public double SliderMaximum { get { return sliderMax; } set { sliderMax = value; ApplySlider(); } }
        /// <summary>Shows a value the device holds; the slider raises no SliderValueChanged for it.</summary>
        public double SliderValue
        {
            // Before the template is applied this is the stored value; after that it is the
            // slider's own value.
            get { return slider != null ? slider.Value : sliderValue; }
            // oldMainval is set too, so a later user move to this same value raises nothing. For
            // example, with SliderValue set to 5, dragging to 5 gives a difference of 0, which is
            // not above 0.000001.
            set { sliderValue = value; oldMainval = value; ApplySlider(); }
        }
        /// <summary>The same value as SliderValue.</summary>
        public double Value { get { return SliderValue; } set { SliderValue = value; } }

        // Set while the range and the value shown are applied: a value the slider takes on the way is not the user's.
        private bool applying;
        /// <summary>
        /// Does nothing before the template gives the slider; OnApplyTemplate then applies the
        /// stored fields. The flag wraps all three assignments, so a SliderValueChanged raised by
        /// any of them returns early in the handler.
        /// </summary>
        private void ApplySlider()
        {
            if (slider == null) return;
            applying = true;
            slider.Minimum = sliderMin;
            slider.Maximum = sliderMax;
            slider.Value = sliderValue;
            applying = false;
        }

        /// <summary>
        /// One value: the strip's own visibility. Several: in turn the channel button, the channel name, the slider,
        /// the phase and the mute button.
        /// </summary>
        public void SetVisible(params Visibility[] v)
        {
            // A single value becomes the whole strip's visibility and is not stored in parts.
            if (v.Length == 1)
            {
                Visibility = v[0];
                return;
            }
            parts = v;
            UIElement[] els = { btnChan, txtChannel, slider, btnPhase, btnMute };
            // Values beyond the five parts are ignored, and fewer values leave the remaining parts
            // unchanged. Parts not yet taken from the template are skipped, but they get their
            // values when OnApplyTemplate reapplies parts.
            for (int i = 0; i < v.Length && i < els.Length; i++)
                if (els[i] != null) els[i].Visibility = v[i];
        }
        public string ChannelType { get; set; }

        #region 属性
        public bool IsEditing
        {
            get
            {
                return true;
            }
        }
        public bool IsSelected
        {
            get
            {
                return true;
            }
            set
            {

            }
        }
        public Brush MainBrush
        {
            get
            {
                return (Brush)this.GetValue(MainBrushProperty);
            }
            set
            {
                this.SetValue(MainBrushProperty, value);
            }
        }
        #endregion

        #region 绑定项

        /// <summary>
        /// Registered through ControlExtend.RegisterProperty with a default of false.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = ControlExtend.RegisterProperty(
            "IsSelected", typeof(bool), typeof(MyChannelControl),
            false);

        /// <summary>
        /// Default Brushes.Transparent; read and written through MainBrush.
        /// </summary>
        public static readonly DependencyProperty MainBrushProperty = ControlExtend.RegisterProperty(
            "MainBrush", typeof(Brush), typeof(MyChannelControl),
            Brushes.Transparent);
        #endregion

        /// <summary>
        /// Last value raised through SliderValueChanged or set through SliderValue; each user move
        /// is compared against it.
        /// </summary>
        private double oldMainval = 0.0;
        private void CSysMess_CurLanguageChanged()
        {
        }
        public bool Reset()
        {
            return true;
        }
        public void ResetButton()
        {
            // Uses the current parts, so it must run before OnApplyTemplate replaces the fields.
            CSysMess.CurLanguageChanged -= CSysMess_CurLanguageChanged;
            btnMute.Click -= btnMute_Click;
            btnPhase.Click -= btnPhase_Click;
            slider.SliderValueChanged -= slMainGain_SliderValueChanged;
            this.MouseEnter -= MyChannelControl_MouseEnter;
            this.MouseLeave -= MyChannelControl_MouseLeave;
        }
        private void slMainGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (applying)
                return;
            // The value is kept even when no event is raised, so a reapplied template shows the
            // user's last position.
            sliderValue = e.NewValue;
            // Moves within 0.000001 are not raised: a move from 10 to 10.0000005 gives nothing.
            // oldMainval is updated only when a handler is attached.
            if (SliderValueChanged != null && Math.Abs(oldMainval - e.NewValue) > 0.000001)
            {
                SliderValueChanged(this, e);
                oldMainval = e.NewValue;
            }
        }
        public DevOperate.DevRelatedInfo DevRel
        {
            get
            {
                // Looked up anew on each access, so changing ChannelType changes the device
                // information returned.
                return AppHelper.CCommand.GetDevRelatedInfo(ChannelType);
            }
        }
        public DevOperate.DevMess CurMess
        {
            get
            {
                return DevRel.CurMess;
            }
        }

        /// <summary>
        /// Each click event passes the strip itself, so one handler shared by several strips can
        /// tell which strip was clicked.
        /// </summary>
        public event Action<MyChannelControl> MuteClick;
        public event Action<MyChannelControl> PhaseClick;
        public event Action<MyChannelControl, RoutedPropertyChangedEventArgs<double>> SliderValueChanged;
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            if (MuteClick != null)
            {
                MuteClick(this);
            }
        }
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            if (PhaseClick != null)
            {
                PhaseClick(this);
            }
        }
        private void MyChannelControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
        private void MyChannelControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
        private bool FilterParam(Param d)
        {
            return true;
        }
    }
}
