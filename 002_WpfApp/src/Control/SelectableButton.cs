using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Control
{
    /// <summary>
    /// The button of every page: a Button that also carries a selected state (IsSelected, with
    /// IsSelectedChanged) and an on/off state (IsChecked); neither changes by itself on a click,
    /// the page's Click handler sets them. Channel buttons carry their channel (Id, ButtonType,
    /// InChannel, OutChannel) and the per-channel values a page keeps on them. Its default style
    /// (Themes/Generic.xaml) shows a selected, checked or highlighted button in the highlight colour.
    /// </summary>
    public class SelectableButton : Button
    {
        /// <summary>
        /// What a matrix cross-point button stands for.
        /// </summary>
        public enum SelectType
        {
            Mute,
            NoUse,
            Normal
        }

        static SelectableButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectableButton), new FrameworkPropertyMetadata(typeof(SelectableButton)));
        }

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(SelectableButton),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsSelectedValueChanged));
        public static readonly DependencyProperty IsCheckedProperty = ControlExtend.RegisterProperty("IsChecked", typeof(bool), typeof(SelectableButton), false);
        public static readonly DependencyProperty IsHighlightProperty = ControlExtend.RegisterProperty("IsHighlight", typeof(bool), typeof(SelectableButton), false);
        public static readonly DependencyProperty ImageSourceProperty = ControlExtend.RegisterProperty("ImageSource", typeof(string), typeof(SelectableButton), null);
        public static readonly DependencyProperty CheckTypeProperty = ControlExtend.RegisterProperty("CheckType", typeof(SelectType), typeof(SelectableButton), SelectType.Normal);

        public static readonly RoutedEvent IsSelectedChangedEvent = EventManager.RegisterRoutedEvent("IsSelectedChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<bool>), typeof(SelectableButton));

        private static void IsSelectedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SelectableButton)d).RaiseEvent(new RoutedPropertyChangedEventArgs<bool>((bool)e.OldValue, (bool)e.NewValue, IsSelectedChangedEvent));
        }

        public event RoutedPropertyChangedEventHandler<bool> IsSelectedChanged
        {
            add { AddHandler(IsSelectedChangedEvent, value); }
            remove { RemoveHandler(IsSelectedChangedEvent, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Same state as IsChecked, under the name some pages use.
        /// </summary>
        public bool IChecked
        {
            get { return IsChecked; }
            set { IsChecked = value; }
        }

        /// <summary>The amplifier pages keep a button down (pressed) as its selected state.</summary>
        public new bool IsPressed
        {
            get { return IsSelected; }
            set { IsSelected = value; }
        }

        /// <summary>The caption: the content as text.</summary>
        public string Text
        {
            get { return Content as string; }
            set { Content = value; }
        }

        public bool IsHighlight
        {
            get { return (bool)GetValue(IsHighlightProperty); }
            set { SetValue(IsHighlightProperty, value); }
        }

        /// <summary>
        /// Name of the icon a dialog button shows ("yes", "no").
        /// </summary>
        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public SelectType CheckType
        {
            get { return (SelectType)GetValue(CheckTypeProperty); }
            set { SetValue(CheckTypeProperty, value); }
        }

        public bool IsNormal
        {
            get { return CheckType == SelectType.Normal; }
        }

        /// <summary>
        /// Mute state of a matrix cross-point as the page last showed it.
        /// </summary>
        public bool uimute { get; set; }

        public int Id { get; set; }
        public string ButtonType { get; set; }
        public string InChannel { get; set; }
        public string OutChannel { get; set; }

        // values an AGC page keeps per channel button
        public double Target_Threshold { get; set; }
        public double Attack { get; set; }
        public double Release { get; set; }
        public double Attack_Threshold { get; set; }
        public double SliderValue { get; set; }
        public double SliderRawValue { get; set; }
        public bool SliderIsMove { get; set; }
        public string Stack { get; set; }
        public bool DisableIsEnabled { get; set; }
        /// <summary>The state a click on the amplifier status page's limit button leaves (0 off, 1 on; set by its views).</summary>
        public int ClickStatus { get; set; }
        /// <summary>The output mode the amplifier status page's mode button shows.</summary>
        public int currentStatus { get; set; }
        /// <summary>The button's path toggle (FrmDEQ): ticked, its path is taken out.</summary>
        public DisableToggle btnDisable { get; } = new DisableToggle();

        /// <summary>
        /// Background brush of the button; setting it paints the button.
        /// </summary>
        public Brush BtnBrush
        {
            get { return Background; }
            set { Background = value; }
        }

        /// <summary>
        /// Drops a background set from code, so the style's colour shows again.
        /// </summary>
        public void ResetColor()
        {
            ClearValue(BackgroundProperty);
        }

        /// <summary>
        /// Clicks the button from code: raises Click and runs its command.
        /// </summary>
        public new void OnClick()
        {
            base.OnClick();
        }
    }
}
