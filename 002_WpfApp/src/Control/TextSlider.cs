/*
 * Value, a two-way bindable dependency property, is the one number that the inner Slider and
 * NumberTextBox both show. A slider drag snaps the slider's value and sets Value, and a commit of
 * the box (Enter or focus loss) copies the box's committed value into Value. The change callback
 * then writes Value back into both parts and raises SliderValueChanged followed by ValueChanged.
 * Changing Minimum, Maximum, UnitStep or Format passes the new limits to both parts and snaps
 * Value into them.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// A slider with a number box beside it (TB), an optional unit list in front (ComboBox, shown
    /// once it holds items), a title and a unit. Value is kept in [Minimum, Maximum] on the grid of
    /// UnitStep; dragging the slider or committing the box changes it, and every change raises
    /// SliderValueChanged and ValueChanged. The other range names (UnitMin, SliderMin, ...) are the
    /// same values under the names the pages use.
    /// </summary>
    public class TextSlider : UserControl
    {
        /// <summary>
        /// Bound two-way by default, so a page binding to Value also gets the slider and box
        /// changes back; the callback runs only when the stored value really changes.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(TextSlider),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((TextSlider)d).OnValueChanged((double)e.OldValue, (double)e.NewValue)));
        /// <summary>
        /// Each range property re-runs OnRangeChanged, so setting Minimum, Maximum, UnitStep or
        /// Format in any order pushes all four to the parts again.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(TextSlider),
            new FrameworkPropertyMetadata(0d, (d, e) => ((TextSlider)d).OnRangeChanged()));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(TextSlider),
            new FrameworkPropertyMetadata(100d, (d, e) => ((TextSlider)d).OnRangeChanged()));
        public static readonly DependencyProperty UnitStepProperty = DependencyProperty.Register("UnitStep", typeof(double), typeof(TextSlider),
            new FrameworkPropertyMetadata(0d, (d, e) => ((TextSlider)d).OnRangeChanged()));
        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register("Format", typeof(string), typeof(TextSlider),
            new FrameworkPropertyMetadata(null, (d, e) => ((TextSlider)d).OnRangeChanged()));
        /// <summary>
        /// Only the inner slider turns; the grid still keeps the title, list, slider, box and unit
        /// in one row.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(TextSlider),
            new FrameworkPropertyMetadata(Orientation.Horizontal, (d, e) => ((TextSlider)d).slider.Orientation = (Orientation)e.NewValue));
        public static readonly DependencyProperty ConnectVisibilityProperty = ControlExtend.RegisterProperty("ConnectVisibility", typeof(Visibility), typeof(TextSlider), Visibility.Collapsed);

        /// <summary>
        /// Both events carry the same old and new value and are raised one after the other on every
        /// change of Value.
        /// </summary>
        public static readonly RoutedEvent SliderValueChangedEvent = EventManager.RegisterRoutedEvent("SliderValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<double>), typeof(TextSlider));
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<double>), typeof(TextSlider));

        private readonly Slider slider = new Slider { VerticalAlignment = VerticalAlignment.Center };
        private readonly NumberTextBox tb = new NumberTextBox { MinWidth = 50, VerticalContentAlignment = VerticalAlignment.Center };
        /// <summary>
        /// Collapsed until the constructor's collection handler sees at least one item in the list.
        /// </summary>
        private readonly MyComboBox comboBox = new MyComboBox { Visibility = Visibility.Collapsed, MinWidth = 60 };
        private readonly TextBlock title = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBlock unit = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        /// <summary>
        /// leftColumn holds the title and rightColumn the number box; SliderLeftWidth and
        /// SliderRightWidth size them.
        /// </summary>
        private readonly ColumnDefinition leftColumn = new ColumnDefinition { Width = GridLength.Auto };
        private readonly ColumnDefinition rightColumn = new ColumnDefinition { Width = GridLength.Auto };

        public TextSlider()
        {
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(leftColumn);
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(rightColumn);
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The array index is the column: title 0, list 1, slider 2 in the only star-sized
            // column, box 3, unit 4.
            UIElement[] parts = { title, comboBox, slider, tb, unit };
            for (int i = 0; i < parts.Length; i++)
            {
                Grid.SetColumn(parts[i], i);
                grid.Children.Add(parts[i]);
            }
            Content = grid;
            // The defaults reach the parts before any handler is attached, so setting up the
            // slider's limits cannot feed back into Value.
            OnRangeChanged();
            tb.Value = Value;
            // A drag is snapped before it becomes Value; the callback then writes the snapped
            // value back into the slider, so the thumb lands on the step.
            slider.ValueChanged += (s, e) => Value = ValueRange.Snap(e.NewValue, Minimum, Maximum, UnitStep);
            // NumberTextBox commits in its class handlers OnLostFocus and OnPreviewKeyDown, which
            // WPF runs before instance handlers such as these two, so tb.Value already holds the
            // parsed, limited value here.
            tb.LostFocus += (s, e) => Value = tb.Value;
            tb.PreviewKeyDown += (s, e) => { if (e.Key == System.Windows.Input.Key.Enter) Value = tb.Value; };
            // SelectedIndex is -1 when the selection is cleared, and setting
            // MyComboBox.SelectIndex from code raises this too.
            comboBox.SelectionChanged += (s, e) => ComboBoxSelectedChanaged?.Invoke(comboBox.SelectedIndex);
            ((INotifyCollectionChanged)comboBox.Items).CollectionChanged += (s, e) =>
                comboBox.Visibility = comboBox.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        public event RoutedPropertyChangedEventHandler<double> SliderValueChanged
        {
            add { AddHandler(SliderValueChangedEvent, value); }
            remove { RemoveHandler(SliderValueChangedEvent, value); }
        }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        /// <summary>
        /// Raised with the index chosen in the unit list.
        /// </summary>
        public event Action<int> ComboBoxSelectedChanaged;

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            // base.SetValue is needed because the SetValue property below hides the inherited
            // method name inside this class.
            set { base.SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { base.SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { base.SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Step of Value; 0 leaves it unrounded.
        /// </summary>
        public double UnitStep
        {
            get { return (double)GetValue(UnitStepProperty); }
            set { base.SetValue(UnitStepProperty, value); }
        }

        /// <summary>
        /// Format of the number in the box; empty gives the decimals of UnitStep.
        /// </summary>
        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { base.SetValue(FormatProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { base.SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Visibility of the link mark of a linked channel.
        /// </summary>
        public Visibility ConnectVisibility
        {
            get { return (Visibility)GetValue(ConnectVisibilityProperty); }
            set { base.SetValue(ConnectVisibilityProperty, value); }
        }

        public double SliderValue { get { return Value; } set { Value = value; } }
        public new double SetValue { get { return Value; } set { Value = value; } }
        public double MinValue { get { return Minimum; } set { Minimum = value; } }
        public double UnitMin { get { return Minimum; } set { Minimum = value; } }
        public double SliderMin { get { return Minimum; } set { Minimum = value; } }
        public double SliderMinimum { get { return Minimum; } set { Minimum = value; } }
        public double UnitMax { get { return Maximum; } set { Maximum = value; } }
        public double SliderMax { get { return Maximum; } set { Maximum = value; } }
        public double IntervalValue { get { return UnitStep; } set { UnitStep = value; } }
        /// <summary>
        /// LargeChange goes straight to the inner slider, and OnRangeChanged never overwrites it,
        /// unlike SmallChange.
        /// </summary>
        public double SliderLargeChange { get { return slider.LargeChange; } set { slider.LargeChange = value; } }
        /// <summary>
        /// The Auto width these columns start with has Value 1, so the getter reads 1 until a width
        /// is set; any set fixes the column to that many pixels.
        /// </summary>
        public double SliderLeftWidth { get { return leftColumn.Width.Value; } set { leftColumn.Width = new GridLength(value); } }
        public double SliderRightWidth { get { return rightColumn.Width.Value; } set { rightColumn.Width = new GridLength(value); } }
        public bool Enable { get { return IsEnabled; } set { IsEnabled = value; } }

        /// <summary>
        /// The number box.
        /// </summary>
        public NumberTextBox TB
        {
            // Limits, step and format set directly on the box are overwritten by the next
            // OnRangeChanged.
            get { return tb; }
        }

        /// <summary>
        /// The unit list in front of the slider.
        /// </summary>
        public MyComboBox ComboBox
        {
            get { return comboBox; }
        }

        /// <summary>
        /// Text of the number box.
        /// </summary>
        public string Text
        {
            get { return tb.Text; }
            // Writes the box text only; Value follows at the next Enter, focus loss or
            // lostFocusHandle.
            set { tb.Text = value; }
        }

        /// <summary>
        /// Shows v in the number box without moving the slider or changing Value.
        /// </summary>
        public void SetTextValue(double v)
        {
            // Snapped with the current limits and step, so the text shows what Value would become;
            // until the box is committed, Value and the slider keep their old value.
            tb.Text = ValueRange.Format(ValueRange.Snap(v, Minimum, Maximum, UnitStep), Format, UnitStep);
        }

        /// <summary>
        /// Commits the number box, as its focus loss does.
        /// </summary>
        public void lostFocusHandle()
        {
            // Commit alone changes only the box's own value; the next line hands it to Value,
            // which moves the slider and raises both events if it differs.
            tb.Commit();
            Value = tb.Value;
        }

        /// <summary>
        /// Sets the title, the decimals of the number and the unit shown after it.
        /// </summary>
        public void Setting(string title, int decimals, string unit)
        {
            this.title.Text = title;
            this.unit.Text = unit;
            // A decimals value of 2 gives "F2"; setting Format re-runs OnRangeChanged, which hands
            // it to the box.
            Format = "F" + decimals;
        }

        private void OnRangeChanged()
        {
            slider.Minimum = Minimum;
            slider.Maximum = Maximum;
            // A UnitStep of 0 would give a keyboard step of nothing, so the slider then steps by
            // 1.
            slider.SmallChange = UnitStep > 0 ? UnitStep : 1;
            tb.MinValue = Minimum;
            tb.MaxValue = Maximum;
            tb.Step = UnitStep;
            tb.Format = Format;
            // Value is snapped last, after both parts have the new limits: with Value 120 and
            // Maximum lowered to 100 it is limited to 100, and its callback updates the slider and
            // the box.
            Value = ValueRange.Snap(Value, Minimum, Maximum, UnitStep);
        }

        private void OnValueChanged(double oldValue, double newValue)
        {
            // The slider is set first, the box second and the events last, so handlers of either
            // event read both parts already showing newValue. The slider's own ValueChanged fires
            // here and sets Value to the value the slider now holds, which changes nothing when
            // newValue already lies on the step grid.
            slider.Value = newValue;
            tb.Value = newValue;
            RaiseEvent(new RoutedPropertyChangedEventArgs<double>(oldValue, newValue, SliderValueChangedEvent));
            RaiseEvent(new RoutedPropertyChangedEventArgs<double>(oldValue, newValue, ValueChangedEvent));
        }
    }
}
