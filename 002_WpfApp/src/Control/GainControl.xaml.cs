/*
 * Drives one channel strip of the mixer view: a Button whose template holds a gain fader, a gain
 * text box, a level meter drawn into a one-pixel-wide bitmap, four group buttons and the DSP
 * switch buttons. Device data comes in through UpdateGain and UpdateButton, which move the fader
 * and switches under SetForbidAutoSyncFlag and isUpdateH. User input goes out through
 * SliderGain_SliderValueChanged, which sends each whole-dB value and logs the last one after a 500
 * ms pause, and through the switch handlers, which call UpdateGainValue for this strip or, in
 * multi-select mode, for every selected input strip. Static maps shared by all strips index them
 * by channel and track the selected strip per control type, and the strip set up by StartUsbDevice
 * ties its fader to the PC's playback volume instead of a device. Level meters are refreshed from
 * DataReceive.DspVuEvents, posted to the UI thread, and redrawn on MainWindow.ReadVUChanged and
 * after each resize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using Newtonsoft.Json;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WpfApp.Operation;
using WpfApp.Form;
using DevOperate;

namespace WpfApp.Control
{
    public partial class GainControl : Button
    {
        #region ControlTepmlate
        /// <summary>
        /// Backing fields for the template parts, each null until its property below is first read
        /// after the template is applied. OnRenderSizeChanged uses these fields directly rather
        /// than the properties, so its lines depend on the parts having been fetched through their
        /// properties beforehand; OnApplyTemplate fetches the fader, the text box and every button
        /// it wires.
        /// </summary>
        TextBlock _txtMin;
        TextBlock _txtMax;
        Canvas _canTick;
        ToolTip _VUToolTip;
        SelectableButton _btnALMute;
        SelectableButton _btnGroup0;
        SelectableButton _btnGroup1;
        SelectableButton _btnGroup2;
        SelectableButton _btnGroup3;
        NewSlider _sliderGain;
        TextBlock _textLevel;
        Border _borGain;
        NumberTextBox _tbxGain;
        Grid _grdTick;
        Grid _grdGroup;
        TextBlock _textInputSource;
        Border _borderInputSource;
        System.Windows.Shapes.Rectangle _vuBar;
        Viewbox _vbDante;
        TickBar _tickBar;
        SelectableButton _btnLimit;
        SelectableButton _btnCompress;
        SelectableButton _btnAFC;
        SelectableButton _btnNG;
        SelectableButton _btnDelay;
        SelectableButton _btnInPhase;
        SelectableButton _btnOutPhase;
        SelectableButton _btnEQ;
        SelectableButton _btnMute;
        SelectableButton _btnExtend;
        System.Windows.Controls.Image _imgVU;
        Canvas _canvasVU;
        /// <summary>
        /// The UI thread's synchronization context, taken in the constructor; the receive-thread
        /// level events and the multi-select reset in OnPropertyChanged are posted through it. When
        /// no context is current the cast gives null, and those posts are then skipped.
        /// </summary>
        DispatcherSynchronizationContext dsc = null;
        /// <summary>
        /// Each part property returns its cached field, or looks the named element up in the
        /// applied template and caches it. Before a template is applied GetTemplateChild returns
        /// null, so the property returns null and looks again on the next read; a part of another
        /// type makes the cast throw.
        /// </summary>
        private TextBlock txtMin => this._txtMin ?? (this._txtMin = (TextBlock)this.GetTemplateChild("txtMin"));
        private TextBlock txtMax => this._txtMax ?? (this._txtMax = (TextBlock)this.GetTemplateChild("txtMax"));
        private Canvas canTick => this._canTick ?? (this._canTick = (Canvas)this.GetTemplateChild("canTick"));
        private ToolTip VUToolTip => this._VUToolTip ?? (this._VUToolTip = (ToolTip)this.GetTemplateChild("VUToolTip"));
        private SelectableButton btnALMute => _btnALMute ?? (_btnALMute = (SelectableButton)this.GetTemplateChild("btnALMute"));
        private SelectableButton btnGroup0 => _btnGroup0 ?? (_btnGroup0 = (SelectableButton)this.GetTemplateChild("btnGroup0"));
        private SelectableButton btnGroup1 => _btnGroup1 ?? (_btnGroup1 = (SelectableButton)this.GetTemplateChild("btnGroup1"));
        private SelectableButton btnGroup2 => _btnGroup2 ?? (_btnGroup2 = (SelectableButton)this.GetTemplateChild("btnGroup2"));
        private SelectableButton btnGroup3 => _btnGroup3 ?? (_btnGroup3 = (SelectableButton)this.GetTemplateChild("btnGroup3"));
        /// <summary>
        /// Public, unlike the other parts, and also exposed as slider; the template must name the
        /// fader PART_TrackGain for it to be found.
        /// </summary>
        public NewSlider sliderGain => _sliderGain ?? (_sliderGain = (NewSlider)this.GetTemplateChild("PART_TrackGain"));
        private TextBlock textLevel => _textLevel ?? (_textLevel = (TextBlock)this.GetTemplateChild("textLevel"));
        private Border borGain => _borGain ?? (_borGain = (Border)this.GetTemplateChild("borGain"));
        private NumberTextBox tbxGain => _tbxGain ?? (_tbxGain = (NumberTextBox)this.GetTemplateChild("tbxGain"));
        private Grid grdTick => _grdTick ?? (_grdTick = (Grid)this.GetTemplateChild("grdTick"));
        private Grid grdGroup => _grdGroup ?? (_grdGroup = (Grid)this.GetTemplateChild("grdGroup"));
        private TextBlock textInputSource => _textInputSource ?? (_textInputSource = (TextBlock)this.GetTemplateChild("textInputSource"));
        private Border borderInputSource => _borderInputSource ?? (_borderInputSource = (Border)this.GetTemplateChild("borderInputSource"));
        private System.Windows.Shapes.Rectangle vuBar => _vuBar ?? (_vuBar = (System.Windows.Shapes.Rectangle)this.GetTemplateChild("vuBar"));
        private Viewbox vbDante => _vbDante ?? (_vbDante = (Viewbox)this.GetTemplateChild("vbDante"));
        private TickBar tickBar => _tickBar ?? (_tickBar = (TickBar)this.GetTemplateChild("tickBar"));
        private SelectableButton btnLimit => _btnLimit ?? (_btnLimit = (SelectableButton)this.GetTemplateChild("btnLimit"));
        private SelectableButton btnCompress => _btnCompress ?? (_btnCompress = (SelectableButton)this.GetTemplateChild("btnCompress"));
        private SelectableButton btnAFC => _btnAFC ?? (_btnAFC = (SelectableButton)this.GetTemplateChild("btnAFC"));
        private SelectableButton btnNG => _btnNG ?? (_btnNG = (SelectableButton)this.GetTemplateChild("btnNG"));
        private SelectableButton btnDelay => _btnDelay ?? (_btnDelay = (SelectableButton)this.GetTemplateChild("btnDelay"));
        private SelectableButton btnInPhase => _btnInPhase ?? (_btnInPhase = (SelectableButton)this.GetTemplateChild("btnInPhase"));
        private SelectableButton btnOutPhase => _btnOutPhase ?? (_btnOutPhase = (SelectableButton)this.GetTemplateChild("btnOutPhase"));
        private SelectableButton btnEQ => _btnEQ ?? (_btnEQ = (SelectableButton)this.GetTemplateChild("btnEQ"));
        private SelectableButton btnMute => _btnMute ?? (_btnMute = (SelectableButton)this.GetTemplateChild("btnMute"));
        private SelectableButton btnExtend => _btnExtend ?? (_btnExtend = (SelectableButton)this.GetTemplateChild("btnExtend"));
        private System.Windows.Controls.Image imgVU => _imgVU ?? (_imgVU = (System.Windows.Controls.Image)this.GetTemplateChild("imgVU"));
        private Canvas canvasVU => _canvasVU ?? (_canvasVU = (Canvas)this.GetTemplateChild("canvasVU"));
        #endregion
        /// <summary>
        /// These fields are filled in the static constructor through
        /// ControlExtend.RegisterProperty; the CLR properties further down only wrap GetValue and
        /// SetValue, and OnPropertyChanged reacts to several of them by name.
        /// </summary>
        public static readonly DependencyProperty InputTypeProperty;
        public static readonly DependencyProperty VUProperty;
        public static readonly DependencyProperty MainColorProperty;
        public static readonly DependencyProperty SelectedMainColorProperty;
        public static readonly DependencyProperty ShadowColorProperty;
        public static readonly DependencyProperty IsSelectedProperty;
        public static readonly DependencyProperty MaskHeightProperty;
        public static readonly DependencyProperty ChannelTypeProperty;
        public static readonly DependencyProperty ChannelNameProperty;
        public static readonly DependencyProperty ChannelProperty;
        public static readonly DependencyProperty GainControlBGProperty;
        /// <summary>
        /// Registered with Direct routing, so only handlers attached to this strip itself receive
        /// it; the VUChanged wrapper adds and removes them through AddHandler and RemoveHandler.
        /// </summary>
        public static readonly RoutedEvent VUChangedRoutedEvent;
        public event EventHandler VUChanged
        {
            add { this.AddHandler(VUChangedRoutedEvent, value); }
            remove { this.RemoveHandler(VUChangedRoutedEvent, value); }
        }
        /// <summary>
        /// Raised by SetSelectedGainControl after the form's selected input or output channel has
        /// moved to the new strip; being static, one subscription covers every strip.
        /// </summary>
        public static event Action InChannelChanged;
        public static event Action OutChannelChanged;
        /// <summary>
        /// The four group buttons keyed by Str.GroupName plus a letter: OnApplyTemplate adds
        /// btnGroup0 as 'A', btnGroup1 as 'B' and so on, and RefreshGroup, groupClick and
        /// UpdateGain rebuild the same keys from (char)(65 + i) with i from 0.
        /// </summary>
        Dictionary<string, SelectableButton> _groupButtonMap = new Dictionary<string, SelectableButton>();
        /// <summary>
        /// Shared by all strips: channel key to strip, written whenever a strip's Channel changes
        /// and by StartUsbDevice under UsbChannel. A later strip with the same key replaces the
        /// earlier one, and nothing in this class removes entries.
        /// </summary>
        static Dictionary<string, GainControl> _gainControlMap = new Dictionary<string, GainControl>();
        /// <summary>
        /// Shared by all strips: the one selected strip per control type, kept by
        /// SetSelectedGainControl, which clears IsSelected on the previous holder of that type.
        /// </summary>
        static Dictionary<string, GainControl> _selectedGainControl = new Dictionary<string, GainControl>();
        /// <summary>
        /// The strip's device object comes from Tag and its related info from DataContext; each is
        /// null when its slot holds something of another type, and the sending paths need both.
        /// </summary>
        public DevOperate.DevMess CurMess => this.Tag as DevOperate.DevMess;
        public DevOperate.DevRelatedInfo CurRel => this.DataContext as DevOperate.DevRelatedInfo;
        /// <summary>
        /// Loaded by LoadInputStyle from the app config entry named after this control's Name; null
        /// while that entry is missing, in which case ResetInputType does nothing and
        /// LoadInputStyle falls back to InputTypeConsult.
        /// </summary>
        Dictionary<string, InputTypeStyle> InputTypeStyleMap;
        InputTypeStyle _inputTypeStyle;
        /// <summary>The strip's colours for the device's input type.</summary>
        public InputTypeStyle InputTypeStyle
        {
            get => _inputTypeStyle;
            // A null style or an empty colour string leaves the current colour in place; a
            // non-empty string goes through BrushConverter or ColorConverter, which throw on text
            // they cannot parse.
            set
            {
                _inputTypeStyle = value;
                if (!string.IsNullOrEmpty(value?.MainColor)) MainColor = (Brush)new BrushConverter().ConvertFromString(value.MainColor);
                if (!string.IsNullOrEmpty(value?.SelectedMainColor)) SelectedMainColor = (Brush)new BrushConverter().ConvertFromString(value.SelectedMainColor);
                if (!string.IsNullOrEmpty(value?.ShadowColor)) ShadowColor = (Color)ColorConverter.ConvertFromString(value.ShadowColor);
            }
        }
        /// <summary>
        /// Setting it runs OnPropertyChanged, which recomputes VU from the new ChannelData's
        /// dspSignalPath; OnPropertyChanged also sets it whenever ChannelType changes.
        /// </summary>
        public static readonly DependencyProperty ControlDataContextProperty = ControlExtend.RegisterProperty(nameof(ControlDataContext), typeof(object), typeof(GainControl), null);
        /// <summary>The strip's switches as the device holds them (DevOperate.ChannelData).</summary>
        public object ControlDataContext
        {
            get => this.GetValue(ControlDataContextProperty);
            set => this.SetValue(ControlDataContextProperty, value);
        }
        /// <summary>Raised on the strip the compare dialog edits when one of its switches changed.</summary>
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(GainControl));
        // The gain text box is enlarged while it has focus.
        bool isHighlightTextBox = false;
        // The gain at the fader's thumb position.
        int PointYToValue = 0;
        // Set while the buttons are refreshed from device data.
        bool isUpdateH = false;
        /// <summary>
        /// Gates the one-time hookup of the fader's drag handlers in OnRenderSizeChanged, which
        /// sets it afterwards; SliderGain_ThumbPositionChanged also sets it when the thumb moves
        /// outside IsEditing, and once it is true that hookup is skipped.
        /// </summary>
        bool isVolumeChanged = false;
        /// <summary>
        /// Set on the first Loaded so the background logging thread starts only once per strip,
        /// even though Loaded fires again each time the strip re-enters the visual tree.
        /// </summary>
        bool isInitTH = false;
        // Set once the strip has shown the device's values.
        bool init = false;

        /// <summary>The input-group form of another product family (S4XX); no product here has one.</summary>
        class InputGroupForm { public InputGroupInfo iInfo = new InputGroupInfo(); }
        /// <summary>
        /// A change counter: groupClick calls SetIOMapChange after each S4XX group edit, which
        /// increments IOMapChanges.
        /// </summary>
        class InputGroupInfo { public int IOMapChanges; public void SetIOMapChange() => IOMapChanges++; }
        InputGroupForm iForm = new InputGroupForm();

        /// <summary>The whole-dB gain at pos pixels from the top of the fader (trackHeight until the fader is laid out).</summary>
        int PosToVol(double pos, double trackHeight, double height)
        {
            // Math.Round rounds halves to even by default, so a mapped value of 12.5 gives 12 and
            // 13.5 gives 14.
            return (int)Math.Round(ValueRange.PointYToValue(pos, sliderGain.ActualHeight > 0 ? sliderGain.ActualHeight : trackHeight, sliderGain.Minimum, sliderGain.Maximum));
        }

        /// <summary>
        /// Records the fader value when a drag starts; the DragCompleted handler hooked in
        /// OnRenderSizeChanged compares the final value against it. The same field also holds the
        /// strip's normal height while the gain text box is enlarged.
        /// </summary>
        private void NewSlider_DragStarted(object sender, DragStartedEventArgs e)
        {
            oldval = sliderGain.Value;
        }

        /// <summary>Hooks the template's parts to their handlers.</summary>
        public override void OnApplyTemplate()
        {
            // The base call applies the template first; every part used below must exist in it,
            // since a missing one leaves its property null and the subscription throws.
            base.OnApplyTemplate();
            sliderGain.SliderValueChanged += SliderGain_SliderValueChanged;
            sliderGain.ThumbPositionChanged += SliderGain_ThumbPositionChanged;
            sliderGain.GotFocus += sliderGain_GotFocus;
            sliderGain.LostFocus += sliderGain_LostFocus;
            tbxGain.GotFocus += tbxGain_GotFocus;
            tbxGain.LostFocus += tbxGain_LostFocus;
            tbxGain.KeyDown += tbxGain_KeyDown;
            tbxGain.PreviewKeyDown += tbxGain_PreviewKeyDown;
            // A switch flips on its click (a SelectableButton does not by itself), before its handler sends the state it shows.
            foreach (SelectableButton b in new[] { btnLimit, btnCompress, btnAFC, btnNG, btnInPhase, btnOutPhase, btnEQ, btnMute })
                b.Click += (s, e) => { if (!IsEditing) b.IsChecked = !b.IsChecked; };
            // Handlers of one routed event on one element run in the order they were added, which
            // is what puts the flips above ahead of these; moving these lines before the loop
            // would make the handlers read the old state. btnDelay and btnExtend have no flip
            // handler.
            btnLimit.Click += btnLimit_Click;
            btnCompress.Click += btnCompress_Click;
            btnAFC.Click += btnAFC_Click;
            btnNG.Click += btnNG_Click;
            btnDelay.Click += btnDelay_Click;
            // Both phase buttons share one handler, which tells them apart by the sender's Name.
            btnInPhase.Click += btnPhase_Click;
            btnOutPhase.Click += btnPhase_Click;
            btnEQ.Click += btnEQ_Click;
            btnMute.Click += btnMute_Click;
            btnExtend.Click += btnExtend_Click;
            foreach (SelectableButton b in new[] { btnGroup0, btnGroup1, btnGroup2, btnGroup3 })
            {
                // The key letter comes from the map's count at insertion: btnGroup0 gets
                // Str.GroupName + 'A' and btnGroup3 gets Str.GroupName + 'D'.
                _groupButtonMap[Str.GroupName + (char)('A' + _groupButtonMap.Count)] = b;
                b.Click += groupClick;
            }
            // The USB strip's fader follows the PC volume once its parts exist.
            if (usbDevice != null)
            {
                // The 0 to 100 range pairs with UsbDevice_VolumeChanged halving the endpoint
                // volume and SliderGain_SliderValueChanged doubling the fader value. This block
                // runs only if StartUsbDevice ran before the template was applied.
                sliderGain.Minimum = 0;
                sliderGain.Maximum = 100;
                usbDevice.MuteChanged += UsbDevice_MuteChanged;
                usbDevice.VolumeChanged += UsbDevice_VolumeChanged;
                usbDevice.UpdateVolume();
            }
        }
        /// <summary>
        /// Runs once before the first strip is created and registers the dependency properties and
        /// the VUChanged event. The defaults are: not selected, transparent brushes, mask height 1,
        /// VU 0, ChannelType Str.Dante and InputType Str.none.
        /// </summary>
        static GainControl()
        {
            VUChangedRoutedEvent = EventManager.RegisterRoutedEvent(nameof(VUChanged), RoutingStrategy.Direct, typeof(EventHandler), typeof(GainControl));
            IsSelectedProperty = ControlExtend.RegisterProperty(nameof(IsSelected), typeof(bool), typeof(GainControl), false);
            GainControlBGProperty = ControlExtend.RegisterProperty("GainControlBG", typeof(Brush), typeof(GainControl), Brushes.Transparent);
            MainColorProperty = ControlExtend.RegisterProperty("MainColor", typeof(Brush), typeof(GainControl), Brushes.Transparent);
            SelectedMainColorProperty = ControlExtend.RegisterProperty("SelectedMainColor", typeof(Brush), typeof(GainControl), Brushes.Transparent);
            ShadowColorProperty = ControlExtend.RegisterProperty("ShadowColor", typeof(Color), typeof(GainControl), default(Color));
            MaskHeightProperty = ControlExtend.RegisterProperty("MaskHeight", typeof(double), typeof(GainControl), 1d);
            VUProperty = ControlExtend.RegisterProperty("VU", typeof(double), typeof(GainControl), 0d);
            ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(GainControl), Str.Dante);
            ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(string), typeof(GainControl), null);
            ChannelNameProperty = ControlExtend.RegisterProperty("ChannelName", typeof(string), typeof(GainControl), null);
            InputTypeProperty = ControlExtend.RegisterProperty("InputType", typeof(string), typeof(GainControl), Str.none);
            // Points the default style key at GainControl, so WPF looks up the strip's template in
            // the theme dictionary entry keyed by this type rather than using Button's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GainControl), new FrameworkPropertyMetadata(typeof(GainControl)));
        }
        public string InputType
        {
            get => (string)this.GetValue(InputTypeProperty);
            set => this.SetValue(InputTypeProperty, value);
        }
        public string ChannelName
        {
            get => (string)this.GetValue(ChannelNameProperty);
            set => this.SetValue(ChannelNameProperty, value);
        }
        public string Channel
        {
            get => (string)this.GetValue(ChannelProperty);
            set => this.SetValue(ChannelProperty, value);
        }
        public string ChannelType
        {
            get => (string)this.GetValue(ChannelTypeProperty);
            set => this.SetValue(ChannelTypeProperty, value);
        }
        /// <summary>
        /// Negative levels are stored as 0, so -3 becomes 0. Only assignments through this property
        /// are clamped; a binding or a direct SetValue on VUProperty bypasses the wrapper.
        /// </summary>
        public double VU
        {
            get => (double)this.GetValue(VUProperty);
            set => this.SetValue(VUProperty, value < 0 ? 0 : value);
        }
        public double MaskHeight
        {
            get => (double)this.GetValue(MaskHeightProperty);
            set => this.SetValue(MaskHeightProperty, value);
        }
        public Brush MainColor
        {
            get => (Brush)this.GetValue(MainColorProperty);
            set => this.SetValue(MainColorProperty, value);
        }
        public Brush SelectedMainColor
        {
            get => (Brush)this.GetValue(SelectedMainColorProperty);
            set => this.SetValue(SelectedMainColorProperty, value);
        }
        public Brush GainControlBG
        {
            get => (Brush)this.GetValue(GainControlBGProperty);
            set => this.SetValue(GainControlBGProperty, value);
        }
        public Color ShadowColor
        {
            get => (Color)this.GetValue(ShadowColorProperty);
            set => this.SetValue(ShadowColorProperty, value);
        }
        /// <summary>
        /// Returns null until a strip of that type has been selected. The type string is matched
        /// exactly, so ControlType.In and Str.ControlTypeIn reach the same entry only if they hold
        /// the same text.
        /// </summary>
        public static GainControl GetSelectedGainControl(string type)
        {
            if (_selectedGainControl.TryGetValue(type, out GainControl gc))
                return gc;
            return null;
        }
        /// <summary>
        /// Looks the strip up by channel key and hands back its audio endpoint; the result is null
        /// for an unknown key or for a strip that never got a usbDevice.
        /// </summary>
        public static NAudioDevice GetNAudioDevice(string channel)
        {
            if (_gainControlMap.TryGetValue(channel, out GainControl value) && value.usbDevice != null)
                return value.usbDevice;
            return null;
        }
        /// <summary>The key of the USB strip (the PC's playback endpoint) in the strips' map: GetNAudioDevice(UsbChannel).</summary>
        public const string UsbChannel = "USB";
        /// <summary>
        /// Makes this strip the USB (virtual) channel: its fader, on the 0 to 100 scale UsbDevice_VolumeChanged shows the
        /// endpoint's 0 to 200 in, sets the PC volume, and the PC's volume and mute show on it. A machine without an audio
        /// endpoint hides the strip and goes on.
        /// </summary>
        public void StartUsbDevice()
        {
            // Opens the render (playback) endpoint through NAudio's Core Audio wrapper; the second
            // argument is passed through to NAudioDevice.
            NAudioDevice device = new NAudioDevice(NAudio.CoreAudioApi.DataFlow.Render, 0);
            if (!device.Start())
            {
                // On a failed start the strip is collapsed and not registered, so usbDevice stays
                // null and GetNAudioDevice(UsbChannel) returns null.
                Visibility = Visibility.Collapsed;
                return;
            }
            // OnApplyTemplate sets up the USB fader only when usbDevice is already set, so this
            // method has to run before the template is applied; nothing here rewires a strip whose
            // template is already in place.
            usbDevice = device;
            isVirtualChannel = true;
            _gainControlMap[UsbChannel] = this;
        }
        /// <summary>
        /// Does nothing when chan is null or no strip has registered under it.
        /// </summary>
        public static void SetSelectedGainControl(string type, string chan)
        {
            if (chan != null && _gainControlMap.TryGetValue(chan, out GainControl gc))
                SetSelectedGainControl(type, gc);
        }
        /// <summary>
        /// Clears IsSelected on the strip previously recorded for this type, records value and
        /// selects it. Setting IsSelected to true re-enters this method through OnPropertyChanged
        /// with ControlType.In.
        /// </summary>
        public static void SetSelectedGainControl(string type, GainControl value)
        {
            if (_selectedGainControl.TryGetValue(type, out GainControl gc))
                gc.IsSelected = false;
            _selectedGainControl[type] = value;
            value.IsSelected = true;
            switch (type)
            {
                // Only the In and Out types move the form's channel selection and raise the static
                // events; any other type is just recorded and selected.
                case ControlType.In:
                    FrmBase.SelectInChannel(value.Channel);
                    InChannelChanged?.Invoke();
                    break;
                case ControlType.Out:
                    FrmBase.SelectOutChannel(value.Channel);
                    OutChannelChanged?.Invoke();
                    break;
            }
        }
        public static string SelectedOutChannel => GetSelectedGainControl(Str.ControlTypeOut)?.Channel;
        public static string SelectedInChannel => GetSelectedGainControl(Str.ControlTypeIn)?.Channel;
        /// <summary>
        /// The strip counts as IsEditing when it is set shorter than 44 units times the global
        /// scale; at a scale of 1.5 that means below 66. While Height is unset it is NaN, the
        /// comparison is false, and IsEditing is false.
        /// </summary>
        public bool IsEditing => Height < 44 * Scale.GlobalScaleValue;
        public bool IsSelected
        {
            get => (bool)this.GetValue(IsSelectedProperty);
            set => this.SetValue(IsSelectedProperty, value);
        }
        /// <summary>
        /// Marks this strip as part of a multi-selection. The click handlers toggle it and mirror
        /// it in the app config under IsMultipleSelecte and MultipleSelecte, LoadInputStyle
        /// restores it, and while it is set hovering leaves the border unchanged.
        /// </summary>
        public bool multiSelect = false;

        /// <summary>
        /// Set by StartUsbDevice. OnRenderSizeChanged hides btnALMute and vbDante for such a strip,
        /// btnDelay_Click opens the virtual delay dialog for it, and RefreshVU gives one without a
        /// usbDevice a random level.
        /// </summary>
        public bool isVirtualChannel = false;

        /// <summary>
        /// Non-null only on a strip that StartUsbDevice set up. Its presence switches the fader to
        /// the PC volume in OnApplyTemplate and SliderGain_SliderValueChanged, and makes RefreshVU
        /// read the endpoint's meter.
        /// </summary>
        public NAudioDevice usbDevice = null;
        /// <summary>
        /// The meter image, one pixel wide and as tall as canvasVU; DrawVU creates and replaces it
        /// and shows it through imgVU.
        /// </summary>
        WriteableBitmap wBitmap = null;
        float max = 0;
        float min = 0;
        public uint AutoPri;

        /// <summary>
        /// Resets the level and clears the bitmap when one exists. Before the first draw only VU
        /// changes.
        /// </summary>
        /// <summary>The meter's range, which MainWindow resets with the level.</summary>
        public double VU_Range { get; set; }

        /// <summary>The strip's fader.</summary>
        public NewSlider slider => sliderGain;

        /// <summary>A strip marked IsSelected becomes the selected channel of its type (In / Out), as a click makes it.</summary>
        public void SelectedChange()
        {
            if (IsSelected && Channel != null)
                SetSelectedGainControl(ChannelType, this);
        }

        public void ClearVU()
        {
            VU = 0;
            wBitmap?.Clear(Color.FromArgb(0, 0, 0, 0));
        }

        public GainControl()
        {
            try
            {
                this.Loaded += GainControl_Loaded;
                this.SizeChanged += gainControl_SizeChanged;
                InitializeComponent();
                // The four static events subscribed here (language change, forced UI refresh,
                // meter read and device levels) keep a reference to each strip for as long as
                // their sources exist.
                CSysMess.CurLanguageChanged += CSysMess_CurLanguageChanged;
                MainWindow.ForceRefreshUI += CSysMess_CurLanguageChanged;
                MainWindow.ReadVUChanged += MainWindow_ReadVUChanged;
                // Captures the constructing thread's context, so strips must be created on the UI
                // thread for the posted level updates to run there.
                dsc = (DispatcherSynchronizationContext)DispatcherSynchronizationContext.Current;
                // The device's levels (raised on the receive thread) redraw this strip's bar.
                DataReceive.DspVuEvents += (key, vu, mask) => dsc?.Post(delegate (object state)
                {
                    // A level event names a device by GUID. Every strip whose device matches and
                    // whose ControlDataContext holds ChannelData recomputes VU and redraws; the
                    // other strips ignore it.
                    if (CurMess?.GUID == key && ControlDataContext is DevOperate.ChannelData cd)
                    {
                        RefreshVU(cd.dspSignalPath);
                        DrawVU();
                    }
                }, null);
            }
            catch (Exception ex)
            {
                // A failure during construction is only written to the console; the strip keeps
                // whatever setup had completed before it.
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Built on the first draw from the RedVU and BlueVU resources, top to bottom, and kept for
        /// the strip's life, so later resource changes do not reach it.
        /// </summary>
        LinearGradientBrush bruVU = null;
        /// <summary>
        /// True while groupClick edits group bits; UpdateGain skips rewriting the group buttons
        /// while it is set.
        /// </summary>
        bool isChangeGroupInfo = false;
        /// <summary>
        /// Redraws the meter from VU. It turns VU into a bar length in pixels, renders a
        /// one-pixel-wide gradient rectangle into a RenderTargetBitmap, copies that column row by
        /// row into the WriteableBitmap's back buffer, and marks the whole bitmap dirty. The back
        /// buffer is written only between Lock and Unlock, and each exit after Lock unlocks.
        /// </summary>
        void DrawVU()
        {
            bool isLocked = false;
            try
            {
                // Nothing is drawn before the strip is loaded or before the template supplies
                // canvasVU.
                if (!IsLoaded || canvasVU == null)
                    return;

                // The bitmap is created with the canvas height at that moment, and created again
                // whenever the canvas takes another height; a collapsed canvas (height 0) keeps the last one.
                if (wBitmap == null || (wBitmap.PixelHeight != (int)canvasVU.ActualHeight && canvasVU.ActualHeight >= 1))
                {
                    // Pbgra32 with a width of 1 makes each row exactly one 4-byte pixel, and the
                    // pointer loops below rely on that. With no bitmap yet and a canvas under one
                    // pixel tall, the height is 0, the constructor throws, and the catch logs it.
                    wBitmap = new WriteableBitmap(1, (int)canvasVU.ActualHeight, 96, 96, PixelFormats.Pbgra32, null);
                    imgVU.Source = wBitmap;
                }
                wBitmap.Lock();
                isLocked = true;

                unsafe
                {
                    uint* ptr;
                    // C# takes a uint shift count modulo 32, so the first term is plain 8, which
                    // the 255 low byte already covers; the value is 0xFFFFFFFF, opaque white in
                    // Pbgra32.
                    uint white = (uint)8 << 32 | (uint)255 << 24 | (uint)255 << 16 | (uint)255 << 8 | 255;

                    double lvu;
                    // The bar length is 20·log10(VU/10)/59 of the image height, so VU 100 gives
                    // 20/59 ≈ 0.339 of it, which is 67.8 pixels on a 200-pixel image. VU 10 gives
                    // 0, and the linear branch for VU under 10 is never positive.
                    if (VU >= 10)
                        lvu = 20 * Math.Log10(VU / 10) / 59 * imgVU.ActualHeight;
                    else
                        lvu = (VU - 10) / 60 * imgVU.ActualHeight;
                    // Any VU of 10 or less, or an image with no height, therefore leaves an empty,
                    // transparent meter.
                    if (lvu <= 0)
                    {
                        wBitmap.Clear(Color.FromArgb(0, 0, 0, 0));
                        wBitmap.Unlock();
                        return;
                    }
                    // left is the first bar row and right the image's last row: with a 200-pixel
                    // image and lvu 67.8, left is 132 and right is 199.
                    int left = (int)(imgVU.ActualHeight - lvu);
                    int right = (int)(imgVU.ActualHeight - 1);
                    if (bruVU == null)
                    {
                        bruVU = new LinearGradientBrush();
                        bruVU.StartPoint = new Point(0, 0);
                        bruVU.EndPoint = new Point(0, 1);
                        bruVU.GradientStops.Add(new GradientStop((Color)FindResource("RedVU"), 0));
                        bruVU.GradientStops.Add(new GradientStop((Color)FindResource("BlueVU"), 1));
                    }

                    wBitmap.Clear(Color.FromArgb(0, 0, 0, 0));
                    // The address of row left; at 4 bytes per row that is BackBuffer + 132 * 4 in
                    // the example.
                    IntPtr pBbackBuffer = wBitmap.BackBuffer + left * 4;

                    // The gradient is rendered off screen into a one-pixel-wide bitmap as tall as
                    // the canvas, using a rectangle VU pixels tall inside a throwaway Canvas.
                    // Measure and Arrange are called by hand because that canvas is never part of
                    // the visual tree.
                    RenderTargetBitmap rtbitmap = new RenderTargetBitmap(1, (int)canvasVU.ActualHeight, 96, 96, PixelFormats.Default);
                    System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
                    rect.Width = 1;
                    rect.Height = VU;
                    rect.Fill = bruVU;
                    int topHeight = (int)(canvasVU.ActualHeight - imgVU.ActualHeight) / 2;
                    rect.Margin = new Thickness(0, 0, 0, -imgVU.ActualHeight - topHeight);

                    Canvas canvas = new Canvas();
                    canvas.Children.Add(rect);
                    canvas.Measure(new System.Windows.Size(1, canvasVU.ActualHeight));
                    canvas.Arrange(new Rect(new System.Windows.Size(1, canvasVU.ActualHeight)));
                    rtbitmap.Render(canvas);
                    // One uint per row of the rendered column; a stride of 4 bytes matches the
                    // one-pixel width.
                    uint[] pixels = new uint[rtbitmap.PixelHeight];
                    rtbitmap.CopyPixels(pixels, 4, 0);
                    ptr = (uint*)wBitmap.BackBuffer;
                    // Canvas rows below the image height are copied bottom-up into the first rows
                    // of the meter bitmap; when canvas and image are equally tall this loop does
                    // nothing.
                    for (int offY = rtbitmap.PixelHeight - 1; offY >= imgVU.ActualHeight; offY--)
                    {
                        *ptr = pixels[offY];
                        ptr++;
                    }

                    ptr = (uint*)pBbackBuffer;
                    // Fills the bar from row left downward with rendered rows lvu-1 down to 0, so
                    // the render is flipped, and stops before row right. In the example it writes
                    // rows 132 to 198 and ends with the pointer on row 199.
                    for (int offY = (int)lvu - 1; offY >= 0 && ptr < (uint*)(wBitmap.BackBuffer + right * 4); offY--)
                    {
                        *ptr = pixels[offY];
                        ptr++;
                    }
                    // The pixel where the fill stopped, row 199 in the example, is set to white.
                    if (right > left)
                    {
                        *ptr = white;
                    }
                    // Marks the whole bitmap as changed so WPF takes the new pixels after Unlock.
                    wBitmap.AddDirtyRect(new Int32Rect(0, 0, (int)wBitmap.PixelWidth, (int)wBitmap.PixelHeight));
                }
                wBitmap.Unlock();
            }
            catch (Exception ex)
            {
                // Unlocks only if the lock was taken, then logs; the meter keeps whatever was
                // written before the failure.
                if (isLocked)
                    wBitmap.Unlock();
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Sets VU from one of three sources and does not redraw; callers call DrawVU when they
        /// need the picture. The USB strip reads its endpoint's meter level, a virtual strip
        /// without an endpoint gets a random level, and a device strip reads the input level for
        /// the gain set found under key.
        /// </summary>
        void RefreshVU(string key)
        {
            if (this.usbDevice != null)
            {
                VU = usbDevice.MeterLevel;
                return;
            }
            if (this.isVirtualChannel)
            {
                // NextDouble lies in [0, 1), so the level lies in [5, 25).
                VU = new Random().NextDouble() * 20 + 5;
                return;
            }
            // key is the ChannelData's dspSignalPath; the gain set found for the current device
            // type and device info supplies the input type and channel number.
            var gs = SQLiteHelper.QueryGainSet(MainWindow.mw.curDev.devType, CSysMess.CurDevInfo, key);
            // A strip whose gain set is missing, untyped, or of a type that does not start with
            // one of the three listed prefixes keeps its current VU.
            if (gs == null || (gs.type == null) || (!gs.type.StartsWith("Input") && !gs.type.StartsWith("dummy") && !gs.type.StartsWith("Dante")))
                return;
            // The reading is scaled to a percentage of the device's maximum input: a reading of 30
            // with MaxInput 60 gives 50. int.Parse requires the gain set's channel to be a whole
            // number.
            VU = InputLevelChecker.getInstance(MainWindow.mw.curDev, CSysMess.CurDevInfo, gs.type).ReadValue(int.Parse(gs.channel)) * 100 / VolumeConsult.getInstance().getVolume(MainWindow.mw.curDev.devType, CSysMess.CurDevInfo).MaxInput;
        }

        /// <summary>
        /// Keeps PointYToValue, the whole-dB gain under the thumb, current while the thumb moves.
        /// While the text box is enlarged, the stored PointYToValue is fed back into PosToVol
        /// instead of the thumb's position; outside IsEditing a thumb move also sets
        /// isVolumeChanged.
        /// </summary>
        private void SliderGain_ThumbPositionChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (isHighlightTextBox)
            {
                PointYToValue = PosToVol(PointYToValue, borGain.ActualHeight, Height);
                return;
            }
            else
            {
                if (!IsEditing)
                {
                    PointYToValue = PosToVol((int)_sliderGain.PointYToValue, borGain.ActualHeight, Height);
                    isVolumeChanged = true;
                }
                else
                {
                    PointYToValue = PosToVol((int)_sliderGain.PointYToValue, borGain.ActualHeight, Height);
                }
            }
        }

        /// <summary>
        /// The first Loaded pulls gain, group and switch state from MainWindow.mw.curDev and then
        /// sets init, which SliderGain_SliderValueChanged requires before it sends anything; later
        /// Loaded events skip that step.
        /// </summary>
        private void GainControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!init)
                {
                    UpdateGain(MainWindow.mw.curDev);
                    UpdateButton(MainWindow.mw.curDev);
                    init = true;
                }
                // The input style is reloaded on every Loaded, so a config change shows the next
                // time the strip enters the visual tree.
                LoadInputStyle();

                if (!isInitTH)
                {
                    isInitTH = true;
                    // Runs the two call-log additions off the UI thread, once per strip; it is a
                    // background thread, so it does not keep the process alive at exit.
                    ThreadStart ts = new ThreadStart(delegate ()
                    {
                        SQLiteHelper.AddCallLogSet("multicast", MainWindow.mw.curDev, CSysMess.CurDevInfo, null, MainWindow.ethernetCount - 1, MainWindow.ethernetCount);
                        SQLiteHelper.AddCallLogSet("dante", MainWindow.mw.curDev, CSysMess.CurDevInfo, null, MainWindow.ethernetCount);
                    });
                    Thread th = new Thread(ts)
                    {
                        IsBackground = true
                    };
                    th.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        void LoadInputStyle()
        {
            // Round-trips the config value through JSON to turn whatever AppConfigHelper returns
            // into the typed map; a missing entry serialises as null and leaves InputTypeStyleMap
            // null.
            var json = JsonConvert.SerializeObject(AppConfigHelper.GetValue(Name), Formatting.Indented);
            InputTypeStyleMap = (Dictionary<string, InputTypeStyle>)JsonConvert.DeserializeObject(json, typeof(Dictionary<string, InputTypeStyle>));

            // The same round trip for the saved multi-select flag. A stored JSON boolean unboxes;
            // anything else makes the cast throw, which Loaded's catch logs. Only the strip whose
            // Channel equals the current all-channels entry takes the flag back.
            json = JsonConvert.SerializeObject(AppConfigHelper.GetValue(Str.IsMultipleSelecte), Formatting.Indented);
            var obj = JsonConvert.DeserializeObject(json);
            if (obj != null && (bool)obj == true && this.Channel == CSysMess.CurrentInAllChannels.chan.ToString())
            {
                multiSelect = true;
            }
            if (this.Tag != null)
            {
                // With a Tag set, the style comes from the configured map when that map has an
                // entry for the input type's data and that data differs from the device type;
                // otherwise InputTypeConsult supplies the style for the input type's type.
                if (InputTypeStyleMap == null)
                    InputTypeStyle = InputTypeConsult.getInstance(MainWindow.mw.curDev).GetTypeStyle(CurMess.InputType.type);
                else if (InputTypeStyleMap.ContainsKey(CurMess.InputType.data) && CurMess.InputType.data != MainWindow.mw.curDev.devType)
                {
                    InputTypeStyle = InputTypeStyleMap[CurMess.InputType.data];
                }
                else
                    InputTypeStyle = InputTypeConsult.getInstance(MainWindow.mw.curDev).GetTypeStyle(CurMess.InputType.type);
            }
        }

        /// <summary>
        /// Redraws from the current VU without reading a new level.
        /// </summary>
        private void MainWindow_ReadVUChanged()
        {
            DrawVU();
        }

        /// <summary>
        /// Also subscribed to MainWindow.ForceRefreshUI, so a forced refresh reloads the tooltip
        /// text the same way a language change does.
        /// </summary>
        private void CSysMess_CurLanguageChanged()
        {
            VUToolTip.Content = Str.VUToolTip;
        }

        /// <summary>
        /// Raised from a thread-pool task in SliderGain_SliderValueChanged with the channels that
        /// the link lookup reported as changed; handlers run off the UI thread and must marshal
        /// before touching controls.
        /// </summary>
        public event Action<GainControl, string[]> GainUpdated;

        /// <summary>
        /// A one-shot 500 ms timer, created on the first sent gain change and restarted by each
        /// later one, so the call log gets one entry per burst of fader moves.
        /// </summary>
        System.Timers.Timer updateTimer = null;
        /// <summary>
        /// Written by the link lookup task and read by UpdateTimer_Elapsed for the log entry; it
        /// holds the result of whichever lookup finished last.
        /// </summary>
        string[] linkChans = null;
        Dictionary<string, System.Collections.Stack> dicStack;
        Dictionary<string, System.Collections.Stack> dicRelStack;
        private void SliderGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Math.Truncate rounds toward zero, so only negative non-whole values lie below their
            // truncation: -12.4 is skipped, while 12.4 passes and shows as 12 dB. Nothing happens
            // while the text box has focus, so typing is not overwritten.
            if ((e.NewValue < Math.Truncate(e.NewValue)) || tbxGain.IsFocused)
                return;
            tbxGain.Text = ((int)e.NewValue).ToString() + " dB";
            // The USB strip's fader sets the PC volume: the inverse of UsbDevice_VolumeChanged (100 gives 200, 0 gives 0).
            if (usbDevice != null)
            {
                // In IsEditing form the text follows the fader but the PC volume is left
                // unchanged; the USB strip never sends to a device.
                if (!IsEditing)
                    usbDevice.Volume = (float)(2 * e.NewValue);
                return;
            }
            // Nothing goes to the device in IsEditing form, without a device or related info,
            // before the first Loaded has set init, or while UpdateButton is refreshing from
            // device data.
            if (IsEditing || CurMess == null || CurRel == null || !init || isUpdateH)
                return;
            LCString.SetControlsContentNoUpdate(this.textLevel, tbxGain.Text);
            // Each accepted change restarts the timer: moving the fader through -10, -9 and -8
            // within 300 ms sends three values to the device but writes one log entry, 500 ms
            // after -8.
            if (updateTimer == null)
            {
                updateTimer = new System.Timers.Timer();
                updateTimer.AutoReset = false;
                updateTimer.Elapsed += UpdateTimer_Elapsed;
            }
            updateTimer.Stop();
            updateTimer.Interval = 500;
            updateTimer.Start();
            // These are copied on the UI thread because dependency properties, and so CurMess,
            // CurRel, Channel and ChannelType, can only be read there; the task below uses the
            // copies.
            var devType = this.CurMess.DevType;
            var rel = this.CurRel;
            string chan = this.Channel;
            string chanType = this.ChannelType;
            // Every accepted whole-dB step goes to the device at once as GAIN on "IN"/"OUT" plus
            // the channel number; only the logging waits for the timer.
            DevCmd.SetChannelValue(CurMess, DevChannel(chanType, chan), Param.GAIN, e.NewValue);
            Task.Run(() => 
            {
                List<string> changedChan = new List<string>();
                // The link lookup runs off the UI thread and fills changedChan. int.Parse needs a
                // numeric Channel, and an exception here stays inside the task.
                linkChans = InputChannelLink.getInstance().GetLinkChans(devType, rel, int.Parse(chan), chanType, changedChan);
                if (changedChan.Count > 0)
                    GainUpdated?.Invoke(this, changedChan.ToArray());
            });
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the log call is
        /// marshalled to the UI thread with Invoke; there it reads the fader's value at that moment
        /// and the latest linkChans.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                SQLiteHelper.AddCallLogSet(CurMess.DevType, CurMess, this.CurRel, AppConfigHelper.GetValue(ControlType.Record).ToString(), Param.GAIN, sliderGain.Value, 1, int.Parse(this.Channel), this.ChannelType, null, linkChans);
            }));
        }

        /// <summary>
        /// Holds the fader value at drag start and, while the gain text box is enlarged, the
        /// strip's normal height.
        /// </summary>
        double oldval = 0d;
        /// <summary>
        /// Lays the strip out after each render size change. With isBlend set it hides every part
        /// and stops; otherwise it shows the parts, hooks the fader's drag handlers once, sizes the
        /// gain text box and the strip's container from Height, places the level label with the
        /// same steps as gainControl_SizeChanged, and redraws the meter.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (MainWindow.mw.isBlend)
            {
                try
                {
                    // These lines use the backing fields. If one is still null, the empty catch
                    // swallows the exception and execution falls through to the showing code after
                    // this block.
                    _txtMin.Visibility = Visibility.Hidden;
                    _txtMax.Visibility = Visibility.Hidden;
                    _canTick.Visibility = Visibility.Hidden;
                    _textLevel.Visibility = Visibility.Hidden;
                    _btnALMute.Visibility = Visibility.Hidden;
                    _btnGroup0.Visibility = Visibility.Hidden;
                    _btnGroup1.Visibility = Visibility.Hidden;
                    _btnGroup2.Visibility = Visibility.Hidden;
                    _btnGroup3.Visibility = Visibility.Hidden;
                    _sliderGain.Visibility = Visibility.Hidden;
                    _borGain.Visibility = Visibility.Hidden;
                    _borderInputSource.Visibility = Visibility.Hidden;
                    _vuBar.Visibility = Visibility.Hidden;
                    _vbDante.Visibility = Visibility.Hidden;
                    _tickBar.Visibility = Visibility.Hidden;
                    _btnLimit.Visibility = Visibility.Hidden;
                    _btnCompress.Visibility = Visibility.Hidden;
                    _btnAFC.Visibility = Visibility.Hidden;
                    _btnNG.Visibility = Visibility.Hidden;
                    _btnDelay.Visibility = Visibility.Hidden;
                    _btnDelay.Visibility = Visibility.Hidden;
                    _btnInPhase.Visibility = Visibility.Hidden;
                    _btnOutPhase.Visibility = Visibility.Hidden;
                    _btnOutPhase.Visibility = Visibility.Hidden;
                    _btnEQ.Visibility = Visibility.Hidden;
                    _btnMute.Visibility = Visibility.Hidden;
                    _btnExtend.Visibility = Visibility.Hidden;
                    _grdGroup.Visibility = Visibility.Hidden;
                    _borderInputSource.Visibility = Visibility.Hidden;
                    _imgVU.Visibility = Visibility.Hidden;
                    _canvasVU.Visibility = Visibility.Hidden;
                    _VUToolTip.Visibility = Visibility.Hidden;
                    _txtMin.UpdateLayout();
                    _txtMax.UpdateLayout();
                    _canTick.UpdateLayout();
                    _textLevel.UpdateLayout();
                    _btnALMute.UpdateLayout();
                    _btnGroup0.UpdateLayout();
                    _btnGroup1.UpdateLayout();
                    _btnGroup2.UpdateLayout();
                    _btnGroup3.UpdateLayout();
                    _sliderGain.UpdateLayout();
                    borGain.UpdateLayout();
                    _borderInputSource.UpdateLayout();
                    _vuBar.UpdateLayout();
                    _vbDante.UpdateLayout();
                    _tickBar.UpdateLayout();
                    _btnLimit.UpdateLayout();
                    _btnCompress.UpdateLayout();
                    _btnAFC.UpdateLayout();
                    _btnNG.UpdateLayout();
                    _btnDelay.UpdateLayout();
                    _btnDelay.UpdateLayout();
                    _btnInPhase.UpdateLayout();
                    _btnOutPhase.UpdateLayout();
                    _btnOutPhase.UpdateLayout();
                    _btnEQ.UpdateLayout();
                    _btnMute.UpdateLayout();
                    _btnExtend.UpdateLayout();
                    _grdGroup.UpdateLayout();
                    _borderInputSource.UpdateLayout();
                    _imgVU.UpdateLayout();
                    _canvasVU.UpdateLayout();
                    _VUToolTip.UpdateLayout();
                    return;
                }
                catch { }

            }

            try
            {
                _txtMin.Visibility = Visibility.Visible;
                _txtMax.Visibility = Visibility.Visible;
                _canTick.Visibility = Visibility.Visible;
                _textLevel.Visibility = Visibility.Visible;
                // The virtual (USB) strip keeps btnALMute and vbDante hidden.
                if (isVirtualChannel)
                {
                    _btnALMute.Visibility = Visibility.Hidden;
                }
                else
                {
                    _btnALMute.Visibility = Visibility.Visible;
                }
                _btnGroup0.Visibility = Visibility.Visible;
                _btnGroup1.Visibility = Visibility.Visible;
                _btnGroup2.Visibility = Visibility.Visible;
                _btnGroup3.Visibility = Visibility.Visible;
                _sliderGain.Visibility = Visibility.Visible;
                _borGain.Visibility = Visibility.Visible;
                _borderInputSource.Visibility = Visibility.Visible;
                _vuBar.Visibility = Visibility.Visible;
                if (isVirtualChannel)
                {
                    _vbDante.Visibility = Visibility.Hidden;
                }
                else
                {
                    _vbDante.Visibility = Visibility.Visible;
                }
                _tickBar.Visibility = Visibility.Visible;
                _btnLimit.Visibility = Visibility.Visible;
                _btnCompress.Visibility = Visibility.Visible;
                _btnAFC.Visibility = Visibility.Visible;
                _btnNG.Visibility = Visibility.Visible;
                _btnDelay.Visibility = Visibility.Visible;
                _btnDelay.Visibility = Visibility.Visible;
                _btnInPhase.Visibility = Visibility.Visible;
                _btnOutPhase.Visibility = Visibility.Visible;
                _btnOutPhase.Visibility = Visibility.Visible;
                _btnEQ.Visibility = Visibility.Visible;
                _btnMute.Visibility = Visibility.Visible;
                _btnExtend.Visibility = Visibility.Visible;
                _grdGroup.Visibility = Visibility.Visible;
                _borderInputSource.Visibility = Visibility.Visible;
                _imgVU.Visibility = Visibility.Visible;
                _canvasVU.Visibility = Visibility.Visible;
                _VUToolTip.Visibility = Visibility.Visible;
                // sliderGain is the lazy property, so this also fetches the fader when the
                // template has been applied but nothing has read it yet.
                if (sliderGain != null)
                {
                    // The drag handlers are attached the first time this runs with isVolumeChanged
                    // false; setting the flag afterwards keeps later resizes from attaching them
                    // again.
                    if (!isVolumeChanged)
                    {
                        if (MainWindow.mw.isBlend)
                            return;
                        // Runs when a drag on the fader ends. If the value differs from the one at
                        // drag start, it disables MainWindow.mw.butControl; the wait cursor set
                        // first is cleared at the end.
                        sliderGain.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler((sender, e) =>
                        {
                            MainWindow.mw.Cursor = Cursors.Wait;
                            NewSlider slider = (NewSlider)sender;
                            if (oldval != slider.Value)
                            {
                                if (MainWindow.mw.isBlend)
                                    return;

                                MainWindow.mw.butControl.IsEnabled = false;
                            }
                            // The change events and DragStarted are detached while the value is
                            // snapped, so the snap does not run SliderGain_SliderValueChanged.
                            // RemoveHandler with a new delegate works because delegates for the
                            // same method and target compare equal.
                            slider.ThumbPositionChanged -= SliderGain_ThumbPositionChanged;
                            slider.SliderValueChanged -= SliderGain_SliderValueChanged;
                            slider.RemoveHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(NewSlider_DragStarted));

                            if (isHighlightTextBox)
                            {
                            }
                            else
                            {
                                // Snaps the fader to the rounded whole-dB value under the thumb;
                                // while the text box is enlarged the value is left as it is.
                                PointYToValue = PosToVol((int)_sliderGain.PointYToValue, borGain.ActualHeight, Height);
                                slider.Value = PointYToValue;
                            }
                            slider.ThumbPositionChanged += SliderGain_ThumbPositionChanged;
                            slider.SliderValueChanged += SliderGain_SliderValueChanged;
                            slider.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(NewSlider_DragStarted));
                            MainWindow.mw.Cursor = null;
                        }));

                        ///Thumb 滑块
                        sliderGain.Track.Thumb.DragCompleted += (sender, e) =>
                        {
                            if (MainWindow.mw.isBlend)
                                return;
                            MainWindow.mw.butControl.IsEnabled = true;
                        };


                        // Lets NewSlider_DragStarted record oldval at each drag start.
                        sliderGain.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(NewSlider_DragStarted));
                        isVolumeChanged = true;
                    }

                    // Sets the fader from the thumb position after each resize, since the
                    // position-to-value mapping depends on the new height.
                    sliderGain.Value = PosToVol((int)_sliderGain.PointYToValue, borGain.ActualHeight, Height);
                    tbxGain.MaxValue = PosToVol((int)_sliderGain.PointYToValue, borGain.ActualHeight, Height);
                    // The font is a fifth of the strip's Height and the container is 0.82 of it:
                    // at Height 300 the font is 60 and the container 246 wide.
                    tbxGain.FontSize = Height * 0.2;
                    ControlExtend.GetContainer(this).Width = Height * 0.82;

                    // The text box is one font size tall, or one less than Height when the strip
                    // is shorter than that; at Height 300 it is 60.
                    if (isHighlightTextBox == false)
                    {
                        if (Height >= tbxGain.FontSize)
                        {
                            tbxGain.Height = tbxGain.FontSize;
                        }
                        else
                        {
                            tbxGain.Height = Height - 1;
                        }
                    }
                    else
                    {
                        if (Height >= tbxGain.FontSize)
                        {
                            // While the box is enlarged, its height is set only when the saved
                            // normal height is below the current one.
                            if (oldval < Height)
                            {
                                tbxGain.Height = tbxGain.FontSize; ;
                            }
                        }
                        else
                        {
                            tbxGain.Height = Height - 1;
                        }
                    }

                    // A strip that has not been laid out only redraws the meter; the label layout
                    // needs real sizes.
                    if (ActualHeight == 0 && ActualWidth == 0)
                    {
                        DrawVU();
                    }
                    else
                    {
                        // From here on the label layout repeats gainControl_SizeChanged step for
                        // step, so the two have to change together to stay alike.
                        double height;

                        double height2;
                        if (!isHighlightTextBox)
                        {
                            height = (_sliderGain.PointYToValue - 30) / sliderGain.ActualHeight * borGain.ActualHeight;
                            height2 = ActualHeight;
                        }
                        else
                        {
                            height = (_sliderGain.PointYToValue - 30) / sliderGain.ActualHeight * borGain.ActualHeight;
                            height2 = oldval;
                            // While enlarged, the gain border is held 30 below the saved normal
                            // height.
                            _borGain.Height = height2 - 30;
                        }
                        double width = 0;
                        double left = 0;
                        while (height > height2)
                        {
                            width = width + 0.1d;
                            height = width * 2.85d + width + width * 0.2d;
                        }

                        left = (ActualWidth - width) / 2;
                        if (width == 0)
                        {
                            left = ActualWidth * 0.12 / 2;
                            width = ActualWidth * 0.88;
                        }

                        if (width == 0)
                        {
                            height = Height * 0.6;
                        }
                        if (height < height2)
                        {
                            this.textLevel.Height = height;
                        }
                        else
                        {
                            if (width > borGain.ActualWidth - 5)
                            {
                                width = borGain.ActualWidth - 5;
                                if (width >= 20)
                                {
                                }
                                else
                                {
                                    width = ActualWidth * 0.88;
                                }
                                left = (borGain.ActualWidth - width) / 2;
                            }
                            else
                            {
                                textLevel.Width = width * 0.7;
                                left = (borGain.ActualWidth - width * 0.7) / 2;
                                textLevel.Height = height;
                            }
                        }
                        textLevel.VerticalAlignment = VerticalAlignment.Center;
                        textLevel.Margin = new Thickness(left, 0, 0, 0);
                        DrawVU();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// For S4XX strips, checks group button i when bit i of the channel's groupno is set:
        /// groupno 5, binary 0101, checks the first and third buttons. Other device types, and
        /// channels without an entry, leave the buttons unchanged.
        /// </summary>
        public void RefreshGroup()
        {
            switch (CurMess.DevType)
            {
                case Str.S4XX:
                    if (CurRel.InputGroupSetMap.TryGetValue(this.Channel, out DevOperate.IOGroup group))
                    {
                        for (int i = 0; i < 4; i++)
                            _groupButtonMap[Str.GroupName + ((char)(65 + i))].IsChecked = ((group.groupno >> i) & 1) == 1;
                    }
                    break;
            }
        }
        /// <summary>
        /// Picks the style again for dm's input type, with the same rule as LoadInputStyle: the
        /// configured map entry for the input type's data unless that data equals the device type,
        /// else InputTypeConsult's style for the type. Does nothing before a map has been loaded.
        /// </summary>
        public void ResetInputType(DevOperate.DevMess dm)
        {
            if (dm == null || InputTypeStyleMap == null)
                return;
            if (dm.InputType != null && InputTypeStyleMap.ContainsKey(dm.InputType.data) && dm.InputType.data != dm.DevType)
            {
                InputTypeStyle = InputTypeStyleMap[dm.InputType.data];
            }
            else
                InputTypeStyle = InputTypeConsult.getInstance(MainWindow.mw.curDev).GetTypeStyle(dm.InputType.type);
        }


        /// <summary>
        /// Endpoint notifications arrive on another thread; Invoke blocks that thread until
        /// btnALMute shows the endpoint's mute on the UI thread.
        /// </summary>
        private void UsbDevice_MuteChanged(object sender, MuteEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                CommonMethod.SetIsCheckedNoUpdate(this.btnALMute, usbDevice.Mute);
            }));
        }

        /// <summary>
        /// Runs synchronously on the UI thread through Invoke, so the notifying thread waits until
        /// the fader and text have been updated.
        /// </summary>
        private void UsbDevice_VolumeChanged(object sender, VolumeEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                this.sliderGain.SetForbidAutoSyncFlag();
                // Converts the USB volume (0–200) to the slider scale: 0 gives 0, 200 gives 100,
                // and 60 gives 30. SetForbidAutoSyncFlag is called first so this assignment is
                // marked as not user-driven.
                this.sliderGain.Value = usbDevice.Volume / 2;
                this.UpdateVirGain();
            }));
        }


        /// <summary>
        /// Leaves the text alone while the user is typing in it. A null gain turns into a null
        /// string, so the box then shows just " dB".
        /// </summary>
        private void UpdateVirGain()
        {
            if (this.tbxGain.IsFocused)
                return;
            if (this.CurMess != null)
                this.tbxGain.Text = this.CurMess.GetGain(this.Channel, Str.ControlTypeIn)?.ToString() + " dB";
        }
        /// <summary>
        /// Tells whether a lock policy covers this strip's channel. Only S332 and S4XX devices
        /// supply a list, S332 from its input module "1" and S4XX from the device's lockPolicy. The
        /// strip of the current all-channels entry is never locked, and strips of other device
        /// types never are.
        /// </summary>
        private bool GetIsLock()
        {
            List<DevOperate.LockPolicy> list = new List<DevOperate.LockPolicy>();
            switch (CurMess.DevType)
            {
                case Str.S332:
                case Str.S4XX:
                    if (this.Channel == CSysMess.CurrentInAllChannels.chan.ToString())
                        return false;
                    list = CurMess.DevType == Str.S332 ? ((DevOperate.Dev_4XX_CInputGain)CurMess.InputAudio.AudioModuleList["1"]).IsLock : CurMess.lockPolicy;
                    break;
            }
            foreach (DevOperate.LockPolicy lp in list)
            {
                // A policy covers channels from Left - 0.1 to Right + 0.1: with Left 3 and Right
                // 5, channel "5" is locked and "6" is not. float.Parse needs a numeric Channel.
                if (lp.Left <= float.Parse(Channel) + 0.1 && float.Parse(Channel) - 0.1 <= lp.Right)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Reacts to changes of its own dependency properties before handing them to the base
        /// class: ChannelType picks the ChannelData, Channel registers the strip and its name,
        /// IsSelected updates the selection and multi-selection, and ControlDataContext recomputes
        /// VU.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {           
            // Old and new values are boxed objects compared by reference, so this returns only for
            // the same instance, such as the same string or two nulls; equal boxed numbers or
            // bools still go through.
            if (e.NewValue == e.OldValue)
                return;
            switch (e.Property.Name)
            {
                case nameof(ChannelType):
                    // Tag must already hold the device object. The Str.Dante type uses the
                    // device's inputDanteData, and any other type uses the input's channel data
                    // for (Channel, ChannelType). Since ChannelType defaults to Str.Dante, setting
                    // it to that value first does not run this.
                    this.ControlDataContext = ((e.NewValue as string) == Str.Dante ? CurMess.inputDanteData : (DevOperate.ChannelData)CurMess.inPut.GetChannelData(Channel, ChannelType));
                    break;
                case nameof(Channel):
                    // The new key points to this strip; an entry under the old channel stays and
                    // still points here.
                    _gainControlMap[e.NewValue as string] = this;
                    // The display name comes from the gain set's tag for the current device; with
                    // no gain set the old name stays.
                    var gs = SQLiteHelper.QueryGainSet(MainWindow.mw.curDev.devType, CSysMess.CurDevInfo, (string)e.NewValue);
                    if (gs != null)
                        ChannelName = gs.tag;
                    break;
                case nameof(IsSelected):
                    // Selection always registers this strip as the ControlType.In strip, whatever
                    // ChannelType holds.
                    if (IsSelected)
                        SetSelectedGainControl(ControlType.In, this);
                    // Deselecting a multi-selected strip clears its flag and the saved config
                    // entry later, through the dispatcher queue, after the current property change
                    // has finished.
                    if (!(bool)e.NewValue && dsc != null && multiSelect)
                    {
                        dsc.Post(new SendOrPostCallback(delegate (object state)
                        {
                            this.multiSelect = false;
                            AppConfigHelper.RemoveItem(Str.IsMultipleSelecte);
                        }), null);
                    }
                    break;
                case nameof(ControlDataContext):
                    // VU is recomputed but not drawn; the next DrawVU shows it.
                    if (ControlDataContext is DevOperate.ChannelData)
                        RefreshVU(((DevOperate.ChannelData)ControlDataContext).dspSignalPath);
                    break;
                default:
                    break;
            }
            // The base call comes last, so the work above is done before the framework's own
            // handling of the change.
            base.OnPropertyChanged(e);
        }
        /// <summary>
        /// Handles a click on the strip body on the UI thread. With App.MultipleSelect on and the
        /// window in single selection or without select-all, it switches the window to
        /// multi-selection and toggles this strip in or out of it; otherwise it marks the fader
        /// selected unless the strip is multi-selected, then raises the button's click.
        /// </summary>
        private void gainControl_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                if (IsEditing)
                    return;
                if (App.MultipleSelect && (MainWindow.mw.isSingleSelectionMode == true || MainWindow.mw.isSelectAll == false))
                {
                    MainWindow.mw.EnableMultiSelectionMode(EventArgs.Empty);
                    MainWindow.mw.isSingleSelectionMode = false;
                    MainWindow.mw.isSelectAll = true;
                    // Both ifs read multiSelect before it is flipped: a strip that was not
                    // multi-selected becomes selected and saved, and one that was becomes
                    // unselected and has its config entries removed.
                    if (this.multiSelect == false)
                    {
                        IsSelected = true;
                    }
                    else
                    {
                        IsSelected = false;
                    }
                    if (this.multiSelect == false)
                    {
                        multiSelect = true;
                        AppConfigHelper.SaveItem("IsMultipleSelecte", multiSelect, 1);
                        AppConfigHelper.SaveItem("MultipleSelecte", Channel, 1);
                    }
                    else
                    {
                        multiSelect = false;
                        AppConfigHelper.RemoveItem("IsMultipleSelecte");
                        AppConfigHelper.RemoveItem("MultipleSelecte");
                    }
                    // The window's all-select handler runs after each toggle, with a null sender
                    // and args.
                    MainWindow.mw.butLinkage_AllSelect_Click(null, null);
                }
                else
                {
                    if (this.multiSelect == false)
                    {
                        // The fader is marked selected only for a strip that is not
                        // multi-selected; base.OnClick then raises the strip's Click.
                        sliderGain.IsSelected = true;
                    }
                    else
                    {
                        sliderGain.IsSelected = false;
                    }
                    base.OnClick();
                }
            }), null);
        }
        private void tbxGain_TextInput(object sender, TextCompositionEventArgs e)
        {
        }
        /// <summary>
        /// Enter calls tbxGain_LostFocus with null arguments, which restores the strip's normal
        /// height and returns before the typed value is checked or applied.
        /// </summary>
        private void tbxGain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                tbxGain_LostFocus(null, null);
        }
        /// <summary>
        /// Finds the DevMess_4XX stored under the chanType key of CSysMess.CurDevMessList and
        /// removes chan's group entry from the first related info that has one; any other device
        /// object, or an unknown key, changes nothing.
        /// </summary>
        public static void RemoveFromGroup(string chanType, string chan)
        {
            if (CSysMess.CurDevMessList.ContainsKey(chanType) && (CSysMess.CurDevMessList[chanType] is DevOperate.DevMess_4XX dm))
            {
                foreach (var irel in dm.m_relatedInfo)
                {
                    if (irel.InputGroupSetMap.TryGetValue(chan, out DevOperate.IOGroup group))
                    {
                        irel.InputGroupSetMap.Remove(chan);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Toggles one group bit when a group button is clicked. The bit index is the clicked
        /// button's position in this strip's _groupButtonMap. In multi-select mode the bit is
        /// toggled on every selected input strip, otherwise on this strip only, and only S4XX
        /// devices change bits.
        /// </summary>
        private void groupClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Invoke runs the body synchronously; any exception inside is dropped by the empty
                // catch without a log, unlike in the switch handlers.
                this.Dispatcher.Invoke(new Action(delegate ()
                {
                    // Group buttons do nothing while isBlend is set.
                    if (MainWindow.mw.isBlend)
                        return;
                    if (!IsEditing)
                    {
                        // Outside IsEditing, a group click in single selection, or without
                        // select-all, switches the window to multi-selection and toggles this
                        // strip into it, as gainControl_Click does.
                        if (MainWindow.mw.isSingleSelectionMode == true || MainWindow.mw.isSelectAll == false)
                        {
                            if (MainWindow.mw.btnAllSelect.IsChecked)
                                MainWindow.mw.butLinkage_AllSelect_Click(null, null);
                            MainWindow.mw.EnableMultiSelectionMode(EventArgs.Empty);
                            MainWindow.mw.isSingleSelectionMode = false;
                            MainWindow.mw.isSelectAll = true;
                            if (this.multiSelect == false)
                            {
                                IsSelected = true;
                            }
                            else
                            {
                                IsSelected = false;
                            }
                            if (this.multiSelect == false)
                            {
                                multiSelect = true;
                                AppConfigHelper.SaveItem("IsMultipleSelecte", multiSelect, 1);
                                AppConfigHelper.SaveItem("MultipleSelecte", Channel, 1);
                            }
                            else
                            {
                                multiSelect = false;
                                AppConfigHelper.RemoveItem("IsMultipleSelecte");
                                AppConfigHelper.RemoveItem("MultipleSelecte");
                            }
                            MainWindow.mw.butLinkage_AllSelect_Click(null, null);
                        }
                    }
                    // In IsEditing form a call with no sender stops here, before any bits change.
                    if (IsEditing && sender == null)
                    {
                        return;
                    }
                    this.isChangeGroupInfo = true;
                    int groupbit = 0;
                    var inAllControls = MainWindow.mw.GetControlsByType("In");
                    // Outside IsEditing the block above leaves isSingleSelectionMode false and
                    // isSelectAll true, so this branch is taken whenever App.MultipleSelect is on.
                    if (App.MultipleSelect && (MainWindow.mw.isSingleSelectionMode == false || MainWindow.mw.isSelectAll == true))
                    {
                        foreach (GainControl gc in inAllControls)
                        {
                            if (gc.IsSelected == true && MainWindow.mw.isSingleSelectionMode == false && MainWindow.mw.isSelectAll == true)
                            {
                                if (sender == gc.btnExtend)
                                {
                                    this.isChangeGroupInfo = false;
                                    return;
                                }
                                gc.isChangeGroupInfo = true;
                                // A strip with no group entry gets a default IOGroup with groupno
                                // 0 before its bit is toggled; this also happens for non-S4XX
                                // devices, whose bits then stay 0.
                                if (gc.CurRel.InputGroupSetMap.TryGetValue(gc.Channel, out DevOperate.IOGroup group))
                                    groupbit = group.groupno;
                                else
                                {
                                    groupbit = 0;
                                    gc.CurRel.InputGroupSetMap.Add(gc.Channel, new DevOperate.IOGroup() { busNo = 2, phase = "0", channel = int.Parse(gc.Channel), startFrequency = "80Hz", groupno = 0 });
                                }
                                switch (CurMess.DevType)
                                {
                                    case Str.S4XX:
                                        for (int i = 0; i < _groupButtonMap.Count; i++)
                                        {
                                            if (_groupButtonMap[Str.GroupName + (char)(65 + i)] == sender)
                                            {
                                                // XOR toggles, so each selected strip flips its own
                                                // bit: clicking the third button turns groupno
                                                // 0b0010 into 0b0110 on one strip and 0b0100 into
                                                // 0b0000 on another.
                                                groupbit ^= 1 << i;
                                                break;
                                            }
                                        }
                                        gc.CurRel.InputGroupSetMap[gc.Channel].groupno = groupbit;
                                        // Counts the edit on iForm; the buttons' checked state is
                                        // not set here and follows the bits at the next UpdateGain
                                        // or RefreshGroup.
                                        iForm.iInfo.SetIOMapChange();
                                        break;
                                }
                                gc.isChangeGroupInfo = false;
                            }
                        }
                    }
                    else
                    {
                        // The single-strip path does the same lookup, default entry and toggle for
                        // this strip only.
                        if (this.CurRel.InputGroupSetMap.TryGetValue(this.Channel, out DevOperate.IOGroup group))
                            groupbit = group.groupno;
                        else
                        {
                            groupbit = 0;
                            this.CurRel.InputGroupSetMap.Add(this.Channel, new DevOperate.IOGroup() { busNo = 2, phase = "0", channel = int.Parse(this.Channel), startFrequency = "80Hz", groupno = 0 });
                        }
                        switch (CurMess.DevType)
                        {
                            case Str.S4XX:
                                for (int i = 0; i < _groupButtonMap.Count; i++)
                                {
                                    if (_groupButtonMap[Str.GroupName + (char)(65 + i)] == sender)
                                    {
                                        groupbit ^= 1 << i;
                                        break;
                                    }
                                }
                                CurRel.InputGroupSetMap[this.Channel].groupno = groupbit;
                                iForm.iInfo.SetIOMapChange();
                                break;
                        }
                    }
                    this.isChangeGroupInfo = false;
                }));
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Brings the strip in line with a device object: first the group buttons from the 4XX
        /// device's related info, then the fader and the gain text. Nothing happens for a null
        /// device.
        /// </summary>
        public void UpdateGain(DevOperate.DevMess dm)
        {
            if (dm == null)
                return;
            // Any selected output strip stops the whole update, so input strips then keep their
            // last gain and group display.
            if (_selectedGainControl.TryGetValue(Str.ControlTypeOut, out GainControl gc))
                return;
            // Group buttons are rewritten only while groupClick is not mid-edit and the device
            // under dm.DevIP is a DevMess_4XX. The first related info holding this channel is
            // used, and the switch on this strip's own device type limits the rewrite to S4XX.
            if (isChangeGroupInfo == false && CSysMess.CurDevMessList.ContainsKey(dm.DevIP) && (CSysMess.CurDevMessList[dm.DevIP] is DevOperate.DevMess_4XX dm0))
            {
                foreach (var irel in dm0.m_relatedInfo)
                {
                    if (irel.InputGroupSetMap.TryGetValue(this.Channel, out DevOperate.IOGroup group))
                    {
                        switch (CurMess.DevType)
                        {
                            case Str.S4XX:
                                for (int i = 0; i < _groupButtonMap.Count; i++)
                                {
                                    _groupButtonMap[Str.GroupName + (char)(65 + i)].IsChecked = ((group.groupno >> i) & 1) == 1;
                                }
                                break;
                        }
                        break;
                    }
                }
            }

            // The fader follows the device's gain; the change is not sent back.
            int? gain = dm.GetGain(this.Channel, this.ChannelType);
            // Skipped when the device reports no gain, the template has no fader yet, the value
            // already matches, or the user is typing in the text box.
            if (gain != null && sliderGain != null && sliderGain.Value != gain.Value && !tbxGain.IsFocused)
            {
                sliderGain.SetForbidAutoSyncFlag();
                sliderGain.Value = gain.Value;
            }
            UpdateVirGain();
        }
        /// <summary>
        /// Sets the mute and DSP switches and their visibility from the strip's ChannelData,
        /// marshalled to the UI thread; nothing happens without a device object or without
        /// ChannelData.
        /// </summary>
        public void UpdateButton(DevOperate.DevMess dm)
        {
            if (dm == null)
                return;
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                if (ControlDataContext is DevOperate.ChannelData cData)
                {
                    // Held true during the refresh so SliderGain_SliderValueChanged sends nothing;
                    // it is reset at the end of this block.
                    isUpdateH = true;
                    // Both mute buttons show the device's fader mute, and only a value of 1 counts
                    // as muted.
                    btnALMute.IsChecked = btnMute.IsChecked = cData.fader_Mute == 1;
                    // A Dev_8430_ChannelData with InputType 0 hides every switch except mute; any
                    // other input type of that data shows AFC, NG, delay, phase, EQ and extend and
                    // sets them from the device values below.
                    if (cData is DevOperate.Dev_8430_ChannelData dcData)
                    {
                        btnAFC.Visibility = Visibility.Visible;
                        btnNG.Visibility = Visibility.Visible;
                        btnDelay.Visibility = Visibility.Visible;
                        btnInPhase.Visibility = Visibility.Visible;
                        btnOutPhase.Visibility = Visibility.Visible;
                        btnEQ.Visibility = Visibility.Visible;
                        btnExtend.Visibility = Visibility.Visible;
                        if (dcData.InputType == 0)
                        {
                            btnAFC.Visibility = Visibility.Collapsed;
                            btnNG.Visibility = Visibility.Collapsed;
                            btnDelay.Visibility = Visibility.Collapsed;
                            btnInPhase.Visibility = Visibility.Collapsed;
                            btnOutPhase.Visibility = Visibility.Collapsed;
                            btnEQ.Visibility = Visibility.Collapsed;
                            btnExtend.Visibility = Visibility.Collapsed;
                            btnNG.IsChecked = false;
                            btnNG.Content = "NG";
                            btnCompress.Visibility = Visibility.Collapsed;
                            btnLimit.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            // EQ is shown checked when eq_calc_Flg is 0 and unchecked otherwise,
                            // and each phase button is checked when its invert flag is 0.
                            if (dcData.eq_calc_Flg == 0)
                            {
                                btnEQ.Content = "";
                                btnEQ.IsChecked = true;
                            }
                            else
                            {
                                btnEQ.Content = "";
                                btnEQ.IsChecked = false;
                            }
                            if (dcData.input_invert == 0)
                            {
                                btnInPhase.IsChecked = true;
                            }
                            else
                            {
                                btnInPhase.IsChecked = false;
                            }
                            if (dcData.output_invert == 0)
                            {
                                btnOutPhase.IsChecked = true;
                            }
                            else
                            {
                                btnOutPhase.IsChecked = false;
                            }
                            // feedback_suppressor values 1, 2 and 3 set the AFC text to AFC, HOLD
                            // and FIXED and check it; any other value shows AFC unchecked.
                            // btnAFC_Click maps the text back: AFC to 1, HOLD to 2, anything else
                            // to 3.
                            if (dcData.feedback_suppressor == 1)
                            {
                                btnAFC.Content = "AFC";
                                btnAFC.IsChecked = true;
                            }
                            else if (dcData.feedback_suppressor == 2)
                            {
                                btnAFC.Content = "HOLD";
                                btnAFC.IsChecked = true;
                            }
                            else if (dcData.feedback_suppressor == 3)
                            {
                                btnAFC.Content = "FIXED";
                                btnAFC.IsChecked = true;
                            }
                            else
                            {
                                btnAFC.Content = "AFC";
                                btnAFC.IsChecked = false;
                            }

                            // noise_sw values 1, 2 and 3 show ON, NK and DNK checked, and any
                            // other value shows NG unchecked; btnNG_Click maps ON to 1, NK to 2
                            // and any other checked text to 3.
                            if (dcData.noise_sw == 1)
                            {
                                btnNG.Content = "ON";
                                btnNG.IsChecked = true;
                            }
                            else if (dcData.noise_sw == 2)
                            {
                                btnNG.Content = "NK";
                                btnNG.IsChecked = true;

                            }
                            else if (dcData.noise_sw == 3)
                            {
                                btnNG.Content = "DNK";
                                btnNG.IsChecked = true;
                            }
                            else
                            {
                                btnNG.Content = "NG";
                                btnNG.IsChecked = false;
                            }

                            // Any non-zero comp_mode or limit_mode counts as on.
                            if (dcData.comp_mode == 0)
                            {
                                btnCompress.IsChecked = false;
                            }
                            else
                            {
                                btnCompress.IsChecked = true;
                            }
                            if (dcData.limit_mode == 0)
                            {
                                btnLimit.IsChecked = false;
                            }
                            else
                            {
                                btnLimit.IsChecked = true;
                            }

                        }
                    }
                    else
                    {
                        // Other channel data shows only the compressor and limiter, with the same
                        // non-zero rule, and keeps NG unchecked.
                        btnAFC.Visibility = Visibility.Collapsed;
                        btnNG.Visibility = Visibility.Collapsed;
                        btnNG.IsChecked = false;
                        btnDelay.Visibility = Visibility.Collapsed;
                        btnInPhase.Visibility = Visibility.Collapsed;
                        btnOutPhase.Visibility = Visibility.Collapsed;
                        btnEQ.Visibility = Visibility.Collapsed;
                        btnExtend.Visibility = Visibility.Collapsed;                        
                        btnCompress.Visibility = Visibility.Visible;
                        btnLimit.Visibility = Visibility.Visible;
                        if (cData.comp_mode == 0)
                        {
                            btnCompress.IsChecked = false;
                        }
                        else
                        {
                            btnCompress.IsChecked = true;
                        }
                        if (cData.limit_mode == 0)
                        {
                            btnLimit.IsChecked = false;
                        }
                        else
                        {
                            btnLimit.IsChecked = true;
                        }
                    }
                    isUpdateH = false;
                }
            }));
        }
        /// <summary>
        /// UpdateGain touches controls directly, so this must be called on the UI thread;
        /// UpdateButton marshals itself.
        /// </summary>
        public void UpdateGainAndBtn(DevOperate.DevMess dm)
        {
            if (dm == null)
                return;

            UpdateGain(dm);
            UpdateButton(dm);
        }
        /// <summary>
        /// Outside IsEditing, focusing the gain text box saves the strip's height in oldval and
        /// stretches the strip to the screen's usable height: 1080 minus a work-area top of 0 minus
        /// a 23-pixel caption gives 1057, with a container 0.82 times that, about 867 wide.
        /// </summary>
        private void tbxGain_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!IsEditing)
            {
                isHighlightTextBox = true;
                oldval = Height;
                Height = SystemParameters.PrimaryScreenHeight - SystemParameters.WorkArea.Top - SystemParameters.WindowCaptionHeight;
                ControlExtend.GetContainer(this).Width = Height * 0.82;
            }
            CommonMethod.HighlightText(tbxGain);            
        }

        /// <summary>
        /// Restores the saved strip height. For a real focus loss it then clamps the typed value
        /// and applies it to the fader, whose change handler sends it; the Enter path passes null
        /// arguments and stops after the height restore.
        /// </summary>
        private void tbxGain_LostFocus(object sender, RoutedEventArgs e)
        {            
            if (!IsEditing && isHighlightTextBox)
            {
                Height = oldval;
                ControlExtend.GetContainer(this).Width = Height * 0.82;
            }
            if (sender == null || e == null)
                return;
            tbxGain.PreviewKeyDown -= new KeyEventHandler(tbxGain_PreviewKeyDown);
            // At the fader's maximum the text is set to one below it, 9 dB for a maximum of 10; at
            // the minimum the typed number is raised by one, so -80 dB becomes -79 dB. Both cases
            // lay the label out again.
            if (sliderGain.Value >= sliderGain.Maximum)
            {
                tbxGain.Text = (sliderGain.Maximum - 1).ToString() + " dB";
                gainControl_SizeChanged(this, null);
            }
            else if (sliderGain.Value <= sliderGain.Minimum)
            {
                tbxGain.Text = (int.Parse(tbxGain.Text.Replace(" dB", Str.Empty)) + 1).ToString() + " dB";
                gainControl_SizeChanged(this, null);
            }
            // The text must parse as a whole number once " dB" is removed, or int.Parse throws; an
            // unchanged value stops here without touching the fader.
            if (int.Parse(tbxGain.Text.Replace(" dB", Str.Empty)) == (int)sliderGain.Value)
                return;
            sliderGain.Value = int.Parse(tbxGain.Text.Replace(" dB", Str.Empty));

            // The global flyout closes only when a new value was applied.
            MainWindow.mw.flyoutGlobal.IsOpen = false;
        }

        /// <summary>
        /// Sends the limiter switch. Under isBlend with the compare dialog editing this channel,
        /// the state goes into the dialog's slot 8 and ValueChanged is raised on its strip instead
        /// of the device; otherwise under isBlend a switched-on limiter is sent for this strip
        /// alone. Everything else goes to this strip, or in multi-select mode to every selected
        /// input strip.
        /// </summary>
        private void btnLimit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsEditing)
                    return;
                if (MainWindow.mw.isBlend)
                {
                    if (MainWindow.mw.compareDialog != null && MainWindow.mw.compareDialog.CurrentInGainControl != null && MainWindow.mw.compareDialog.CurrentInGainControl.Channel == Channel)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        MainWindow.mw.compareDialog.SetGainBytns(MainWindow.mw.compareDialog.CurrentInGainControl, 8, (btnLimit.IsChecked == true) ? (byte)1 : (byte)0);
                        RoutedEvent routedEvent = GainControl.ValueChangedEvent;
                        MainWindow.mw.compareDialog.CurrentInGainControl.RaiseEvent(new RoutedPropertyChangedEventArgs<int>(0, 0, routedEvent));
                        return;
                    }
                    else if (btnLimit.IsChecked == true)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.LIMIT, 1);
                        return;
                    }
                }
                if (App.MultipleSelect && (MainWindow.mw.isSingleSelectionMode == false || MainWindow.mw.isSelectAll == true))
                {
                    var inAllControls = MainWindow.mw.GetControlsByType("In");
                    foreach (GainControl gc in inAllControls)
                    {
                        if (gc.IsSelected == false)
                            continue;
                        // Each selected strip sends its own button state, and only the clicked
                        // strip's button was flipped: turning Limit on here sends 1 for this strip
                        // and 0 for a selected strip whose Limit stays off.
                        UpdateGainValue(gc.CurRel, gc.CurMess, gc.Channel, gc.ChannelType, Param.LIMIT, (gc.btnLimit.IsChecked == true) ? (byte)1 : (byte)0);
                    }
                }
                else
                {
                    UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.LIMIT, (btnLimit.IsChecked == true) ? (byte)1 : (byte)0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as btnLimit_Click for the compressor, with compare slot 7 and Param.COMPRESS.
        /// </summary>
        private void btnCompress_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsEditing)
                    return;
                if (MainWindow.mw.isBlend)
                {
                    if (MainWindow.mw.compareDialog != null && MainWindow.mw.compareDialog.CurrentInGainControl != null && MainWindow.mw.compareDialog.CurrentInGainControl.Channel == Channel)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        MainWindow.mw.compareDialog.SetGainBytns(MainWindow.mw.compareDialog.CurrentInGainControl, 7, (btnCompress.IsChecked == true) ? (byte)1 : (byte)0);
                        RoutedEvent routedEvent = GainControl.ValueChangedEvent;
                        MainWindow.mw.compareDialog.CurrentInGainControl.RaiseEvent(new RoutedPropertyChangedEventArgs<int>(0, 0, routedEvent));
                        return;
                    }
                    else if (btnCompress.IsChecked == true)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.COMPRESS, 1);
                        return;
                    }
                }
                if (App.MultipleSelect && (MainWindow.mw.isSingleSelectionMode == false || MainWindow.mw.isSelectAll == true))
                {
                    var inAllControls = MainWindow.mw.GetControlsByType("In");
                    foreach (GainControl gc in inAllControls)
                    {
                        if (gc.IsSelected == false)
                            continue;
                        UpdateGainValue(gc.CurRel, gc.CurMess, gc.Channel, gc.ChannelType, Param.COMPRESS, (gc.btnCompress.IsChecked == true) ? (byte)1 : (byte)0);
                    }
                }
                else
                {
                    UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.COMPRESS, (btnCompress.IsChecked == true) ? (byte)1 : (byte)0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same flow for AFC, with compare slot 4. The value comes from the button: 0 when
        /// unchecked, else 1 for AFC, 2 for HOLD and 3 for any other text, matching the texts
        /// UpdateButton sets.
        /// </summary>
        private void btnAFC_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsEditing)
                    return;
                if (MainWindow.mw.isBlend)
                {
                    if (MainWindow.mw.compareDialog != null && MainWindow.mw.compareDialog.CurrentInGainControl != null && MainWindow.mw.compareDialog.CurrentInGainControl.Channel == Channel)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        MainWindow.mw.compareDialog.SetGainBytns(MainWindow.mw.compareDialog.CurrentInGainControl, 4, btnAFC.IsChecked == false ? (byte)0 : ((string)btnAFC.Content == "AFC" ? (byte)1 : ((string)btnAFC.Content == "HOLD" ? (byte)2 : (byte)3)));
                        RoutedEvent routedEvent = GainControl.ValueChangedEvent;
                        MainWindow.mw.compareDialog.CurrentInGainControl.RaiseEvent(new RoutedPropertyChangedEventArgs<int>(0, 0, routedEvent));
                        return;
                    }
                    else if (btnAFC.IsChecked == true)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.AFC, btnAFC.IsChecked == false ? (byte)0 : ((string)btnAFC.Content == "AFC" ? (byte)1 : ((string)btnAFC.Content == "HOLD" ? (byte)2 : (byte)3)));
                        return;
                    }
                }
                if (App.MultipleSelect && (MainWindow.mw.isSingleSelectionMode == false || MainWindow.mw.isSelectAll == true))
                {
                    var inAllControls = MainWindow.mw.GetControlsByType("In");
                    foreach (GainControl gc in inAllControls)
                    {
                        if (gc.IsSelected == false)
                            continue;
                        UpdateGainValue(gc.CurRel, gc.CurMess, gc.Channel, gc.ChannelType, Param.AFC, gc.btnAFC.IsChecked == false ? (byte)0 : ((string)gc.btnAFC.Content == "AFC" ? (byte)1 : ((string)gc.btnAFC.Content == "HOLD" ? (byte)2 : (byte)3)));
                    }
                }
                else
                {
                    UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.AFC, btnAFC.IsChecked == false ? (byte)0 : ((string)btnAFC.Content == "AFC" ? (byte)1 : ((string)btnAFC.Content == "HOLD" ? (byte)2 : (byte)3)));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same flow for the noise gate, with compare slot 5: 0 when unchecked, else 1 for ON, 2
        /// for NK and 3 otherwise.
        /// </summary>
        private void btnNG_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsEditing)
                    return;
                if (MainWindow.mw.isBlend)
                {
                    if (MainWindow.mw.compareDialog != null && MainWindow.mw.compareDialog.CurrentInGainControl != null && MainWindow.mw.compareDialog.CurrentInGainControl.Channel == Channel)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        // Content is typed as object, so == compares references; these match
                        // because UpdateButton assigns the same interned literals, while a Content
                        // set from another string instance would give 3.
                        MainWindow.mw.compareDialog.SetGainBytns(MainWindow.mw.compareDialog.CurrentInGainControl, 5, btnNG.IsChecked == false ? (byte)0 : (btnNG.Content == "ON" ? (byte)1 : (btnNG.Content == "NK" ? (byte)2 : (byte)3)));
                        RoutedEvent routedEvent = GainControl.ValueChangedEvent;
                        MainWindow.mw.compareDialog.CurrentInGainControl.RaiseEvent(new RoutedPropertyChangedEventArgs<int>(0, 0, routedEvent));
                        return;
                    }
                    else if (btnNG.IsChecked == true)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.NG, btnNG.IsChecked == false ? (byte)0 : (btnNG.Content == "ON" ? (byte)1 : (btnNG.Content == "NK" ? (byte)2 : (byte)3)));
                        return;
                    }
                }
                if (App.MultipleSelect && (MainWindow.mw.isSingleSelectionMode == false || MainWindow.mw.isSelectAll == true))
                {
                    var inAllControls = MainWindow.mw.GetControlsByType("In");
                    foreach (GainControl gc in inAllControls)
                    {
                        if (gc.IsSelected == false)
                            continue;
                        UpdateGainValue(gc.CurRel, gc.CurMess, gc.Channel, gc.ChannelType, Param.NG, gc.btnNG.IsChecked == false ? (byte)0 : (gc.btnNG.Content == "ON" ? (byte)1 : (gc.btnNG.Content == "NK" ? (byte)2 : (byte)3)));
                    }
                }
                else
                {
                    UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.NG, btnNG.IsChecked == false ? (byte)0 : (btnNG.Content == "ON" ? (byte)1 : (btnNG.Content == "NK" ? (byte)2 : (byte)3)));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Opens the delay dialog for this strip, or for each selected input strip in multi-select
        /// mode, and is not blocked by IsEditing or isBlend. Virtual strips use
        /// MainWindow.mw.delayDialog_Virtual and the others use delayDialog; each is created on
        /// first use and then reused.
        /// </summary>
        private void btnDelay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (App.MultipleSelect && (MainWindow.mw.isSingleSelectionMode == false || MainWindow.mw.isSelectAll == true))
                {
                    var inAllControls = MainWindow.mw.GetControlsByType("In");
                    foreach (GainControl gc in inAllControls)
                    {
                        if (gc.IsSelected == false)
                            continue;
                        // With several strips selected, the same dialog is loaded once per strip
                        // in turn, so it ends up showing the last selected strip of each kind.
                        if (gc.isVirtualChannel)
                        {
                            if (MainWindow.mw.delayDialog_Virtual == null)
                            {
                                MainWindow.mw.delayDialog_Virtual = new DelayDialog_Virtual();
                            }
                            // ControlDataContext that is not a Dev_8430_ChannelData is passed as
                            // null.
                            MainWindow.mw.delayDialog_Virtual.UpdateDataContext(MainWindow.mw.curDev, gc.ControlDataContext as DevOperate.Dev_8430_ChannelData, gc.CurRel);
                            MainWindow.mw.delayDialog_Virtual.Title = gc.Channel + " " + Str.DLY + " " + Str.Settings;
                            MainWindow.mw.delayDialog_Virtual.Owner = App.Current.MainWindow;
                            MainWindow.mw.delayDialog_Virtual.Show();
                            // Param and unit are cleared after Show and before InitControlValue;
                            // only the non-virtual dialog also gets the device's channel name.
                            MainWindow.mw.delayDialog_Virtual.Param = null;
                            MainWindow.mw.delayDialog_Virtual.unit = null;
                            MainWindow.mw.delayDialog_Virtual.InitControlValue();
                        }
                        else
                        {
                            if (MainWindow.mw.delayDialog == null)
                            {
                                MainWindow.mw.delayDialog = new DelayDialog();
                            }
                            MainWindow.mw.delayDialog.UpdateDataContext(MainWindow.mw.curDev, gc.ControlDataContext as DevOperate.Dev_8430_ChannelData, gc.CurRel);
                            MainWindow.mw.delayDialog.Title = gc.Channel + " " + Str.DLY + " " + Str.Settings;
                            MainWindow.mw.delayDialog.Owner = App.Current.MainWindow;
                            MainWindow.mw.delayDialog.Show();
                            MainWindow.mw.delayDialog.Param = null;
                            MainWindow.mw.delayDialog.unit = null;
                            MainWindow.mw.delayDialog.Channel = DevChannel(gc.ChannelType, gc.Channel);
                            MainWindow.mw.delayDialog.InitControlValue();
                        }
                    }
                }
                else
                { 
                    if (isVirtualChannel)
                    {
                        if (MainWindow.mw.delayDialog_Virtual == null)
                        {
                            MainWindow.mw.delayDialog_Virtual = new DelayDialog_Virtual();
                        }
                        MainWindow.mw.delayDialog_Virtual.UpdateDataContext(MainWindow.mw.curDev, ControlDataContext as DevOperate.Dev_8430_ChannelData, CurRel);
                        MainWindow.mw.delayDialog_Virtual.Title = Channel + " " + Str.DLY + " " + Str.Settings;
                        MainWindow.mw.delayDialog_Virtual.Owner = App.Current.MainWindow;
                        MainWindow.mw.delayDialog_Virtual.Show();
                        MainWindow.mw.delayDialog_Virtual.Param = null;
                        MainWindow.mw.delayDialog_Virtual.unit = null;
                        MainWindow.mw.delayDialog_Virtual.InitControlValue();
                    }
                    else
                    {
                        if (MainWindow.mw.delayDialog == null)
                        {
                            MainWindow.mw.delayDialog = new DelayDialog();
                        }
                        MainWindow.mw.delayDialog.UpdateDataContext(MainWindow.mw.curDev, ControlDataContext as DevOperate.Dev_8430_ChannelData, CurRel);
                        MainWindow.mw.delayDialog.Title = Channel + " " + Str.DLY + " " + Str.Settings;
                        MainWindow.mw.delayDialog.Owner = App.Current.MainWindow;
                        MainWindow.mw.delayDialog.Show();
                        MainWindow.mw.delayDialog.Param = null;
                        MainWindow.mw.delayDialog.unit = null;
                        MainWindow.mw.delayDialog.Channel = DevChannel(ChannelType, Channel);
                        MainWindow.mw.delayDialog.InitControlValue();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same flow for phase, telling the in and out buttons apart by the sender's type name and
        /// Name; anything else, including a null sender, is handled as the out button. Compare
        /// slots are 2 for in and 3 for out, and device values are 1 when checked.
        /// </summary>
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsEditing)
                    return;
                if (MainWindow.mw.isBlend)
                {
                    if (MainWindow.mw.compareDialog != null && MainWindow.mw.compareDialog.CurrentInGainControl != null && MainWindow.mw.compareDialog.CurrentInGainControl.Channel == Channel)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        if (sender != null && sender.GetType().ToString() == "WpfApp.Control.SelectableButton" && ((SelectableButton)sender).Name == "btnInPhase")
                            MainWindow.mw.compareDialog.SetGainBytns(MainWindow.mw.compareDialog.CurrentInGainControl, 2, btnInPhase.IsChecked == false ? (byte)0 : (btnInPhase.Content == "AFC" ? (byte)1 : (btnInPhase.Content == "HOLD" ? (byte)2 : (byte)3)));
                        else
                            MainWindow.mw.compareDialog.SetGainBytns(MainWindow.mw.compareDialog.CurrentInGainControl, 3, btnOutPhase.IsChecked == false ? (byte)0 : (btnOutPhase.Content == "AFC" ? (byte)1 : (btnOutPhase.Content == "HOLD" ? (byte)2 : (byte)3)));
                        RoutedEvent routedEvent = GainControl.ValueChangedEvent;
                        MainWindow.mw.compareDialog.CurrentInGainControl.RaiseEvent(new RoutedPropertyChangedEventArgs<int>(0, 0, routedEvent));
                        return;
                    }
                    else if (sender != null && sender.GetType().ToString() == "WpfApp.Control.SelectableButton" && ((SelectableButton)sender).Name == "btnInPhase" && btnInPhase.IsChecked == true)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.INPHASE, btnInPhase.IsChecked == true ? (byte)1 : (byte)0);
                        return;
                    }
                    else if (sender != null && sender.GetType().ToString() == "WpfApp.Control.SelectableButton" && ((SelectableButton)sender).Name == "btnOutPhase" && btnOutPhase.IsChecked == true)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.OUTPHASE, btnOutPhase.IsChecked == true ? (byte)1 : (byte)0);
                        return;
                    }
                }
                if (App.MultipleSelect && (MainWindow.mw.isSingleSelectionMode == false || MainWindow.mw.isSelectAll == true))
                {
                    var inAllControls = MainWindow.mw.GetControlsByType("In");
                    foreach (GainControl gc in inAllControls)
                    {
                        if (gc.IsSelected == false)
                            continue;
                        if (sender != null && sender.GetType().ToString() == "WpfApp.Control.SelectableButton" && ((SelectableButton)sender).Name == "btnInPhase")
                            UpdateGainValue(gc.CurRel, gc.CurMess, gc.Channel, gc.ChannelType, Param.INPHASE, gc.btnInPhase.IsChecked == true ? (byte)1 : (byte)0);
                        else
                            UpdateGainValue(gc.CurRel, gc.CurMess, gc.Channel, gc.ChannelType, Param.OUTPHASE, gc.btnOutPhase.IsChecked == true ? (byte)1 : (byte)0);
                    }
                }
                else
                {
                    if (sender != null && sender.GetType().ToString() == "WpfApp.Control.SelectableButton" && ((SelectableButton)sender).Name == "btnInPhase")
                        UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.INPHASE, btnInPhase.IsChecked == true ? (byte)1 : (byte)0);
                    else
                        UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.OUTPHASE, btnOutPhase.IsChecked == true ? (byte)1 : (byte)0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same flow for EQ, with compare slot 1 and Param.EQ set to 1 when checked.
        /// </summary>
        private void btnEQ_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsEditing)
                    return;
                if (MainWindow.mw.isBlend)
                {
                    if (MainWindow.mw.compareDialog != null && MainWindow.mw.compareDialog.CurrentInGainControl != null && MainWindow.mw.compareDialog.CurrentInGainControl.Channel == Channel)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        MainWindow.mw.compareDialog.SetGainBytns(MainWindow.mw.compareDialog.CurrentInGainControl, 1, (btnEQ.IsChecked == true) ? (byte)1 : (byte)0);
                        RoutedEvent routedEvent = GainControl.ValueChangedEvent;
                        MainWindow.mw.compareDialog.CurrentInGainControl.RaiseEvent(new RoutedPropertyChangedEventArgs<int>(0, 0, routedEvent));
                        return;
                    }
                    else if (btnEQ.IsChecked == true)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.EQ, 1);
                        return;
                    }
                }
                if (App.MultipleSelect && (MainWindow.mw.isSingleSelectionMode == false || MainWindow.mw.isSelectAll == true))
                {
                    var inAllControls = MainWindow.mw.GetControlsByType("In");
                    foreach (GainControl gc in inAllControls)
                    {
                        if (gc.IsSelected == false)
                            continue;
                        UpdateGainValue(gc.CurRel, gc.CurMess, gc.Channel, gc.ChannelType, Param.EQ, (gc.btnEQ.IsChecked == true) ? (byte)1 : (byte)0);
                    }
                }
                else
                {
                    UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.EQ, (btnEQ.IsChecked == true) ? (byte)1 : (byte)0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same flow for mute, with compare slot 0 read from btnALMute; under isBlend without a
        /// matching compare strip it always goes on to the normal send.
        /// </summary>
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsEditing)
                    return;
                if (MainWindow.mw.isBlend)
                {
                    if (MainWindow.mw.compareDialog != null && MainWindow.mw.compareDialog.CurrentInGainControl != null && MainWindow.mw.compareDialog.CurrentInGainControl.Channel == Channel)
                    {
                        MainWindow.mw._isglobalcompare = true;
                        MainWindow.mw.compareDialog.SetGainBytns(MainWindow.mw.compareDialog.CurrentInGainControl, 0, (btnALMute.IsChecked == true) ? (byte)1 : (byte)0);
                        RoutedEvent routedEvent = GainControl.ValueChangedEvent;
                        MainWindow.mw.compareDialog.CurrentInGainControl.RaiseEvent(new RoutedPropertyChangedEventArgs<int>(0, 0, routedEvent));
                        return;
                    }
                }
                if (App.MultipleSelect && (MainWindow.mw.isSingleSelectionMode == false || MainWindow.mw.isSelectAll == true))
                {
                    var inAllControls = MainWindow.mw.GetControlsByType("In");
                    foreach (GainControl gc in inAllControls)
                    {
                        if (gc.IsSelected == false)
                            continue;
                        UpdateGainValue(gc.CurRel, gc.CurMess, gc.Channel, gc.ChannelType, Param.MUTE, (gc.btnMute.IsChecked == true) ? (byte)1 : (byte)0);
                    }
                }
                else
                {
                    UpdateGainValue(CurRel, CurMess, Channel, ChannelType, Param.MUTE, (btnMute.IsChecked == true) ? (byte)1 : (byte)0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>The device's name of a strip's channel: "IN"/"OUT" + its number.</summary>
        public static string DevChannel(string channelType, string channel) => (channelType == Str.ControlTypeOut ? "OUT" : "IN") + channel;
        /// <summary>
        /// Static: it works only from the arguments it is given, so it can be called for any strip
        /// or with no strip at all.
        /// </summary>
        public static void UpdateGainValue(DevOperate.DevRelatedInfo related, DevOperate.DevMess dm, string channel, string channelType, string param, byte val)
        {
            if (dm == null)
                return;
            // The value goes to the channel's blocks on the device ("IN"/"OUT" + channel number) before the change is logged.
            // A null device returns before either step.
            DevCmd.SetChannelValue(dm, DevChannel(channelType, channel), param, val);
            // Str.S1 must hold a whole number for int.Parse.
            SQLiteHelper.AddCallLogSet(dm.DevType, dm, related, AppConfigHelper.GetValue(ControlType.Record).ToString(), channelType, 1, int.Parse(Str.S1), channel, param, val, null);
        }
        /// <summary>
        /// Sends for the current device with the related info of the selected input strip, or with
        /// null related info when no input strip is selected.
        /// </summary>
        public static void UpdateGainValue(string channel, string channelType, string param, byte val)
        {
            var gainControl = GetSelectedGainControl(Str.ControlTypeIn);
            UpdateGainValue(gainControl?.CurRel, MainWindow.mw.curDev, channel, channelType, param, val);
        }
        List<DevOperate.Param> pdlst = new List<DevOperate.Param>();
        /// <summary>
        /// Filters keys in the gain text box: top-row and keypad digits, Return, Space and the
        /// arrow keys pass, and every other key, including Minus, Subtract, Back, Delete and Tab,
        /// is marked handled before the box sees it.
        /// </summary>
        private void tbxGain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                case Key.Return:
                case Key.Space:
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }
        string[] dantechan = new string[] { "A1", "A2", "A3", "A4", "A5", "A6", "A7", "A8", "A9", "A10", "A11", "A12", "A13", "A14", "A15", "A16", "A17", "A18", "A19", "A20", "A21", "A22", "A23", "A24", "A25", "A26", "A27", "A28", "A29", "A30", "A31", "A32", "A33", "A34", "A35", "A36", "A37", "A38", "A39", "A40", "A41", "A42", "A43", "A44", "A45", "A46", "A47", "A48", "A49", "A50", "A51", "A52", "A53", "A54", "A55", "A56", "A57", "A58", "A59", "A60", "A61", "A62", "A63", "A64", "A65", "A66", "A67", "A68", "A69", "A70", "A71", "A72", "A73", "A74", "A75", "A76", "A77", "A78", "A79", "A80", "A81", "A82", "A83", "A84", "A85", "A86", "A87", "A88", "A89", "A90", "A91", "A92", "A93", "A94", "A95", "A96" };
        string[] powlist;
        /// <summary>
        /// Under isBlend with the compare dialog open, focus is requested on the fader again when
        /// the dialog's title editors do not include this strip's gain box.
        /// </summary>
        private void sliderGain_GotFocus(object sender, RoutedEventArgs e)
        {
            if (MainWindow.mw.isBlend)
            {
                if (sliderGain.IsFocused == true)
                {
                    if (MainWindow.mw.compareDialog != null)
                    {
                        GainControl inGainControl2 = this;
                        if (inGainControl2 != null && MainWindow.mw.compareDialog != null && MainWindow.mw.compareDialog.TitleEditMap != null &&
                            !MainWindow.mw.compareDialog.TitleEditMap.ContainsValue(inGainControl2.tbxGain))
                        {
                            sliderGain.Focus();
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Under isBlend, leaving the fader makes this channel's title editor in the compare dialog
        /// editable and visible when the strip is in IsEditing form, and read-only otherwise.
        /// </summary>
        private void sliderGain_LostFocus(object sender, RoutedEventArgs e)
        {
            if (MainWindow.mw.isBlend)
            {
                if (MainWindow.mw.compareDialog != null)
                {
                    GainControl inGainControl2 = this;
                    if (inGainControl2 != null && MainWindow.mw.compareDialog != null)
                    {
                        if (inGainControl2.IsEditing)
                        {
                            if (MainWindow.mw.compareDialog.TitleEditMap.ContainsKey(inGainControl2.Channel))
                            {
                                MainWindow.mw.compareDialog.TitleEditMap[inGainControl2.Channel].setEditable(true);
                                MainWindow.mw.compareDialog.TitleEditMap[inGainControl2.Channel].Visibility = Visibility.Visible;
                            }
                            return;
                        }
                        if (MainWindow.mw.compareDialog.TitleEditMap.ContainsKey(inGainControl2.Channel))
                            MainWindow.mw.compareDialog.TitleEditMap[inGainControl2.Channel].setEditable(false);
                    }
                }
            }
        }

        private void btnExtend_Click(object sender, RoutedEventArgs e)
        {

        }

        Dictionary<int, TextBlock> alTickMap = new Dictionary<int, TextBlock>();

        /// <summary>
        /// Hover outline: a 1-pixel white border, not shown on multi-selected strips.
        /// </summary>
        private void gainControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.multiSelect == false)
            {
                this.BorderBrush = Brushes.White;
                this.BorderThickness = new Thickness(1);
            }
        }

        private void gainControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.multiSelect == false)
            {
                // Only the brush is reset; the 1-pixel thickness stays.
                this.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }
        }

        /// <summary>
        /// Places the level label after a size change and redraws the meter; tbxGain_LostFocus also
        /// calls it with null args after clamping. The label height starts as the thumb position
        /// less 30, scaled from the fader's height to the gain border's.
        /// </summary>
        private void gainControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {

                if (ActualHeight == 0 && ActualWidth == 0)
                {
                    DrawVU();
                }
                else
                {
                    double height;
                    double height2;
                    if (!isHighlightTextBox)
                    {
                        // With the thumb at 230 on a 400-pixel fader and a 300-pixel border, this
                        // gives (230 - 30) / 400 * 300 = 150.
                        height = (_sliderGain.PointYToValue - 30) / sliderGain.ActualHeight * borGain.ActualHeight;
                        height2 = ActualHeight;
                    }
                    else
                    {
                        height = (_sliderGain.PointYToValue - 30) / sliderGain.ActualHeight * borGain.ActualHeight;
                        height2 = oldval;
                        _borGain.Height = height2 - 30;
                    }
                    double width = 0;
                    double left = 0;
                    // When that exceeds the room (ActualHeight, or the saved height while
                    // enlarged), width steps by 0.1 and height becomes width * 4.05; the first
                    // step already gives 0.405, so the loop ends after one pass whenever the room
                    // is at least 0.405, leaving width at 0.1.
                    while (height > height2)
                    {
                        width = width + 0.1d;
                        height = width * 2.85d + width + width * 0.2d;
                    }

                    // If the loop did not run, width is 0 and the label area becomes 88% of the
                    // strip, centred: on a 100-wide strip, left is 6 and width 88.
                    left = (ActualWidth - width) / 2;
                    if (width == 0)
                    {
                        left = ActualWidth * 0.12 / 2;
                        width = ActualWidth * 0.88;
                    }

                    // Reached only when ActualWidth is 0, since otherwise the step above has
                    // replaced a zero width.
                    if (width == 0)
                    {
                        height = Height * 0.6;
                    }
                    // A label that fits below the room takes the computed height; in the example
                    // above, with a 400-pixel strip, textLevel.Height becomes 150. Only a height
                    // exactly equal to the room reaches the width checks below.
                    if (height < height2)
                    {
                        textLevel.Height = height;
                    }
                    else
                    {
                        // A width wider than the border less 5 is cut to that, or to 88% of the
                        // strip when the cut would leave under 20; a narrower label gets 70% of
                        // the width and is centred in the border.
                        if (width > borGain.ActualWidth - 5)
                        {
                            width = borGain.ActualWidth - 5;
                            if (width >= 20)
                            {
                            }
                            else
                            {
                                width = ActualWidth * 0.88;
                            }
                            left = (borGain.ActualWidth - width) / 2;
                        }
                        else
                        {
                            textLevel.Width = width * 0.7;
                            left = (borGain.ActualWidth - width * 0.7) / 2;
                            textLevel.Height = height;
                        }
                    }
                    // The label is centred vertically and shifted right by left; the meter is then
                    // redrawn for the new size.
                    textLevel.VerticalAlignment = VerticalAlignment.Center;
                    textLevel.Margin = new Thickness(left, 0, 0, 0);
                    DrawVU();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
