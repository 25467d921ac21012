/*
 * A UserControl that wraps a templated ScrollViewer and moves it with two Slider controls.
 * OnApplyTemplate looks up the named parts and hooks them up. Slider values become scroll offsets.
 * Size changes of the content grid decide, while AutoSet is on, which sliders are visible. The
 * mouse wheel is caught in the tunnelling preview phase and turned into fixed vertical steps of
 * VerticalPageOffset. The Show field keeps a vertical-slider visibility that was asked for before
 * the template existed, so OnApplyTemplate can apply it afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Control
{
    /// <summary>
    /// 带有滚动条的ScrollViewer
    /// </summary>
    public class MyBothScrollViewer : UserControl
    {

        /// <summary>
        /// These are template parts found by name in OnApplyTemplate; until then they are null, and
        /// so are the public accessors below.
        /// </summary>
        private Slider _slHorizontal;
        private Slider _slVertical;
        private ScrollViewer _svForm;
        private Grid _grdContent;
        /// <summary>
        /// The static constructor gives these defaults of true, 20 and 20; VerticalPageOffset is
        /// the wheel step in device-independent pixels.
        /// </summary>
        public static readonly DependencyProperty AutoSetProperty;
        public static readonly DependencyProperty HorizontalPageOffsetProperty;
        public static readonly DependencyProperty VerticalPageOffsetProperty;

        /// <summary>
        /// 滚动条容器
        /// </summary>
        public Grid grdContent
        {
            get { return _grdContent; }
        }

        public ScrollViewer svForm
        {
            get { return _svForm; }
        }

        public Slider slHorizontal
        {
            get { return _slHorizontal; }
        }

        public Slider slVertical
        {
            get { return _slVertical; }
        }

        /// <summary>
        /// 页面载入后触发自动设置滚动条
        /// </summary>
        public bool AutoSet
        {
            get { return (bool)GetValue(AutoSetProperty); }
            set { SetValue(AutoSetProperty, value); }
        }
        public double HorizontalPageOffset
        {
            get { return (double)GetValue(HorizontalPageOffsetProperty); }
            set { SetValue(HorizontalPageOffsetProperty, value); }
        }
        public double VerticalPageOffset
        {
            get { return (double)GetValue(VerticalPageOffsetProperty); }
            set { SetValue(VerticalPageOffsetProperty, value); }
        }
        static MyBothScrollViewer()
        {
            AutoSetProperty = ControlExtend.RegisterProperty("AutoSet", typeof(Boolean), typeof(MyBothScrollViewer), true);
            HorizontalPageOffsetProperty = ControlExtend.RegisterProperty("HorizontalPageOffset", typeof(Double), typeof(MyBothScrollViewer), 20d);
            VerticalPageOffsetProperty = ControlExtend.RegisterProperty("VerticalPageOffset", typeof(Double), typeof(MyBothScrollViewer), 20d);
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyBothScrollViewer), new FrameworkPropertyMetadata(typeof(MyBothScrollViewer)));
        }

        public MyBothScrollViewer()
        {
            // PreviewMouseWheel tunnels, so this handler runs before the inner ScrollViewer gets
            // the wheel.
            this.PreviewMouseWheel += new MouseWheelEventHandler(MyBothScrollViewer_PreviewMouseWheel);
        }

        /// <summary>
        /// Takes the parts of the template (Themes/Generic.xaml) and connects their handlers.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The as casts give null for a missing or mistyped part; grdContent and both sliders
            // must exist, because the hookups below dereference them.
            _svForm = GetTemplateChild("svForm") as ScrollViewer;
            _grdContent = GetTemplateChild("grdContent") as Grid;
            _slHorizontal = GetTemplateChild("slHorizontal") as Slider;
            _slVertical = GetTemplateChild("slVertical") as Slider;
            _grdContent.SizeChanged += GrdContent_SizeChanged;
            _slHorizontal.ValueChanged += SlHorizontal_ValueChanged;
            _slVertical.ValueChanged += SlVertical_ValueChanged;
            // This applies any visibility set through SetVerticalScroll before the template
            // existed; with no such call Show is false and the vertical slider starts hidden.
            SetVerticalScroll(Show);
        }

        private bool Show = false;
        private void MyBothScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each notch moves by VerticalPageOffset whatever the size of Delta, and a Delta of
            // zero counts as downward. Example: offset 100 with the default step 20 gives 80 for
            // an upward turn. Handled keeps the ScrollViewer from scrolling a second time.
            if (e.Delta > 0)
            {
                svForm.ScrollToVerticalOffset(svForm.VerticalOffset - VerticalPageOffset);
                e.Handled = true;
            }
            else
            {
                svForm.ScrollToVerticalOffset(svForm.VerticalOffset + VerticalPageOffset);
                e.Handled = true;
            }
        }

        #region 重置页事件及方法

        public event EventHandler ResetPageBtnEvent;
        /// <summary>
        /// 跳到第一页事件
        /// </summary>
        public void ResetPageBtn()
        {
            // With no subscribers this does nothing; otherwise each handler gets this control as
            // sender.
            if (ResetPageBtnEvent != null)
                ResetPageBtnEvent(this, new EventArgs());
        }

        #endregion

        #region 显示滚动条等

        public void SetVerticalScroll(bool show)
        {
            Show = show;
            // Before OnApplyTemplate only Show is updated, and OnApplyTemplate applies it later.
            if (_slVertical == null)
                return;
            if (show)
                _slVertical.Visibility = System.Windows.Visibility.Visible;
            else
                _slVertical.Visibility = System.Windows.Visibility.Hidden;

        }

        #endregion

        #region 横向滚动条代码

        /// <summary> 
        /// 横向拖动调整滚动条
        /// </summary> 
        private void SlHorizontal_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is passed unchanged as the horizontal offset in pixels.
            svForm.ScrollToHorizontalOffset(_slHorizontal.Value);
        }

        #endregion

        #region 纵向滚动条代码

        /// <summary> 
        /// 纵向拖动调整滚动条
        /// </summary> 
        private void SlVertical_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            svForm.ScrollToVerticalOffset(_slVertical.Value);
        }

        #endregion
        /// <summary>
        /// With AutoSet each slider shows only while the content overflows the view in its direction.
        /// </summary>
        private void GrdContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // With AutoSet off, the sliders keep whatever visibility they already have.
            if (!AutoSet)
                return;
            // Example: content 800 wide in a 600-wide viewer shows the horizontal slider, while
            // 500 or exactly 600 hides it; the vertical test works the same way on heights.
            _slHorizontal.Visibility = grdContent.ActualWidth > svForm.ActualWidth ? Visibility.Visible : Visibility.Hidden;
            SetVerticalScroll(grdContent.ActualHeight > svForm.ActualHeight);
        }

        #region 滚动到指定垂直位置

        /// <summary>
        /// 纵向滚动到指定位置
        /// </summary>
        internal void ScrollToVerticalOffset(double pos)
        {
            svForm.ScrollToVerticalOffset(pos);
        }

        #endregion


        #region 滚动到指定水平位置

        /// <summary>
        /// 横向滚动到指定位置
        /// </summary>
        internal void ScrollToHorizontalOffset(double pos)
        {
            svForm.ScrollToHorizontalOffset(pos);
        }

        #endregion
        #region 滚动到控件的位置

        /// <summary>
        /// 滚动到控件的位置
        /// </summary>
        public void ScrollToControl(FrameworkElement TargetControl, ScrollDirection Direction)
        {
            // Only one axis moves per call, and the offset ControlExtend computes for the target
            // becomes the scroll position unchanged.
            if (Direction == ScrollDirection.Horizontal)
            {
                double _s = ControlExtend.GetHorizontalOffset(TargetControl);
                svForm.ScrollToHorizontalOffset(_s);
            }
            if (Direction == ScrollDirection.Vertical)
            {
                double _s = ControlExtend.GetVerticalOffset(TargetControl);

                svForm.ScrollToVerticalOffset(_s);
            }

        }

        #endregion

    }
}
