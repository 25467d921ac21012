using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WpfApp.Control
{
    /// <summary>
    /// The gain fader: a Slider that reports user changes (SliderValueChanged; a change made
    /// after SetForbidAutoSyncFlag is not reported) and the thumb's position from the top of the
    /// fader (PointYToValue, with ThumbPositionChanged).
    /// </summary>
    public class NewSlider : Slider
    {
        /// <summary>Sets Value (the AGC control's sliders).</summary>
        public void SetValue(double value)
        {
            Value = value;
        }

        public static readonly RoutedEvent SliderValueChangedEvent = EventManager.RegisterRoutedEvent("SliderValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<double>), typeof(NewSlider));
        public static readonly RoutedEvent ThumbPositionChangedEvent = EventManager.RegisterRoutedEvent("ThumbPositionChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<double>), typeof(NewSlider));
        public static readonly DependencyProperty IsSelectedProperty = ControlExtend.RegisterProperty("IsSelected", typeof(bool), typeof(NewSlider), false);

        private bool forbidAutoSync;
        private double pointY;

        public event RoutedPropertyChangedEventHandler<double> SliderValueChanged
        {
            add { AddHandler(SliderValueChangedEvent, value); }
            remove { RemoveHandler(SliderValueChangedEvent, value); }
        }

        public event RoutedPropertyChangedEventHandler<double> ThumbPositionChanged
        {
            add { AddHandler(ThumbPositionChangedEvent, value); }
            remove { RemoveHandler(ThumbPositionChangedEvent, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// The track of the template (null before the template is applied).
        /// </summary>
        public Track Track
        {
            get { return GetTemplateChild("PART_Track") as Track; }
        }

        /// <summary>
        /// Distance of the thumb from the top of the fader, in pixels.
        /// </summary>
        public double PointYToValue
        {
            get { return pointY; }
        }

        /// <summary>
        /// The next value change comes from the device, not the user: it is not reported.
        /// </summary>
        public void SetForbidAutoSyncFlag()
        {
            forbidAutoSync = true;
        }

        /// <summary>Reports the minimum as the user's value again, so a muted strip resends it (AutoMixChannel).</summary>
        public void SendGainMinimum(object sender)
        {
            RaiseEvent(new RoutedPropertyChangedEventArgs<double>(Value, Minimum, SliderValueChangedEvent));
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            UpdatePointY();
            if (forbidAutoSync)
                forbidAutoSync = false;
            else
                RaiseEvent(new RoutedPropertyChangedEventArgs<double>(oldValue, newValue, SliderValueChangedEvent));
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            UpdatePointY();
        }

        private void UpdatePointY()
        {
            double old = pointY;
            pointY = ValueRange.ValueToPointY(Value, ActualHeight, Minimum, Maximum);
            if (old != pointY)
                RaiseEvent(new RoutedPropertyChangedEventArgs<double>(old, pointY, ThumbPositionChangedEvent));
        }
    }
}
