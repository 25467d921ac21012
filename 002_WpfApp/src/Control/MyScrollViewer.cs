/*
 * A UserControl around a templated ScrollViewer that scrolls it in fixed PageOffset steps, from
 * the mouse wheel and from previous and next page buttons. OnApplyTemplate finds the template
 * parts by name and hooks the content grid's size changes and both button clicks. Each size change
 * recomputes VerticalScrollBarVisibility and HorizontalScrollBarVisibility from the viewer's
 * scrollable range. The page buttons read those two properties to choose which axis to move. The
 * wheel scrolls vertically, or horizontally while Shift is held, and IsIsEnabledMouseWheel can
 * switch the wheel off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;


namespace WpfApp.Control
{
    /// <summary>
    /// 带有滚动条的ScrollViewer
    /// </summary>
    public class MyScrollViewer : UserControl
    {
        #region 变量
        /// <summary>
        /// These are template parts, null until OnApplyTemplate assigns them. Every scroll method
        /// and both offset properties go through svForm, so they work only after the template has
        /// been applied.
        /// </summary>
        private ScrollViewer _svForm;
        private SelectableButton _btnPrePage;
        private SelectableButton _btnNextPage;
        private Grid _grdContent;
        private Grid _grdControl;
        private ScrollBar _PART_HorizontalScrollBar;
        public static readonly DependencyProperty PageOffsetProperty;
        public static readonly DependencyProperty BtnPreNextVisableProperty;
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty;
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty;
        public static readonly DependencyProperty IsIsEnabledMouseWheelProperty;
        #endregion

        #region 控件属性

        private Grid grdContent
        {
            get { return _grdContent; }
        }

        private Grid grdControl
        {
            get { return _grdControl; }
        }

        private ScrollViewer svForm
        {
            get { return _svForm; }
        }

        private SelectableButton btnPrePage
        {
            get { return _btnPrePage; }
        }

        private SelectableButton btnNextPage
        {
            get { return _btnNextPage; }
        }

        private ScrollBar PART_HorizontalScrollBar
        {
            get { return _PART_HorizontalScrollBar; }
        }

        #endregion

        #region 静态方法及依赖属性

        static MyScrollViewer()
        {
            // The default style key makes the theme's style for this type, with its named parts,
            // apply to the control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyScrollViewer), new FrameworkPropertyMetadata(typeof(MyScrollViewer)));
            PageOffsetProperty = ControlExtend.RegisterProperty("PageOffset", typeof(Double), typeof(MyScrollViewer), 20d);
            BtnPreNextVisableProperty = DependencyProperty.Register("BtnPreNextVisable", typeof(Visibility), typeof(MyScrollViewer), new PropertyMetadata(Visibility.Visible, BtnPreNextVisableValueChanged));

            // Both visibilities start Hidden. GrdContent_SizeChanged rewrites them on every
            // content resize, so a value set from outside holds only until the next size change.
            VerticalScrollBarVisibilityProperty = ControlExtend.RegisterProperty("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(MyScrollViewer), ScrollBarVisibility.Hidden);
            HorizontalScrollBarVisibilityProperty = ControlExtend.RegisterProperty("HorizontalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(MyScrollViewer), ScrollBarVisibility.Hidden);
            IsIsEnabledMouseWheelProperty = ControlExtend.RegisterProperty("IsIsEnabledMouseWheel", typeof(Boolean), typeof(MyScrollViewer), true);
        }
        private static void BtnPreNextVisableValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion

        #region 可用属性

        public double PageOffset
        {
            get { return (double)GetValue(PageOffsetProperty); }
            set { SetValue(PageOffsetProperty, value); }
        }

        /// <summary>
        /// 开启关闭鼠标滚轮功能
        /// </summary>
        public bool IsIsEnabledMouseWheel
        {
            get { return (bool)GetValue(IsIsEnabledMouseWheelProperty); }
            set { SetValue(IsIsEnabledMouseWheelProperty, value); }
        }

        /// <summary>
        /// 隐藏或显示快速翻页按钮
        /// </summary>
        public Visibility BtnPreNextVisable
        {
            get { return (Visibility)GetValue(BtnPreNextVisableProperty); }
            set { SetValue(BtnPreNextVisableProperty, value); }
        }
        /// <summary>
        /// 纵向滚动条显示与隐藏
        /// </summary>
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); }
            set { SetValue(VerticalScrollBarVisibilityProperty, value); }
        }
        /// <summary>
        /// 横向滚动条显示与隐藏
        /// </summary>
        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); }
            set { SetValue(HorizontalScrollBarVisibilityProperty, value); }
        }

        /// <summary>
        /// These offsets are read live from the inner viewer and can be read only once
        /// OnApplyTemplate has set svForm.
        /// </summary>
        public double HorizontalOffset
        {
            get { return this.svForm.HorizontalOffset; }
        }
        public double VerticalOffset
        {
            get { return this.svForm.VerticalOffset; }
        }

        #endregion

        #region 构造函数等

        public MyScrollViewer()
        {
            // This is hooked on the tunnelling preview event so the control sees the wheel before
            // the inner ScrollViewer does.
            this.PreviewMouseWheel += new MouseWheelEventHandler(SvForm_PreviewMouseWheel);

        }

        /// <summary>
        /// Takes the parts of the template (Themes/Generic.xaml) and connects their handlers.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The as casts give null for a missing or mistyped part; grdContent and both page
            // buttons must exist, because the hookups below dereference them.
            _svForm = GetTemplateChild("svForm") as ScrollViewer;
            _grdContent = GetTemplateChild("grdContent") as Grid;
            _grdControl = GetTemplateChild("grdControl") as Grid;
            _btnPrePage = GetTemplateChild("btnPrePage") as SelectableButton;
            _btnNextPage = GetTemplateChild("btnNextPage") as SelectableButton;
            _PART_HorizontalScrollBar = GetTemplateChild("PART_HorizontalScrollBar") as ScrollBar;
            _grdContent.SizeChanged += GrdContent_SizeChanged;
            _btnPrePage.Click += btnPrePage_Click;
            _btnNextPage.Click += btnNextPage_Click;
        }

        #endregion

        #region 事件及事件方法

        /// <summary>
        /// 响应鼠标滚轮的滚动
        /// </summary>
        private void SvForm_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Handled is set before the IsIsEnabledMouseWheel check, so with the wheel switched
            // off the event still stops here and nothing scrolls.
            e.Handled = true;
            if (IsIsEnabledMouseWheel)
            {
                // Either Shift key makes the wheel horizontal. Each notch moves one PageOffset
                // whatever the size of Delta, and a positive Delta moves back. Example: horizontal
                // offset 60, PageOffset 20 and Delta 120 with Shift held give 40.
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    if (e.Delta > 0)
                        svForm.ScrollToHorizontalOffset(svForm.HorizontalOffset - PageOffset);
                    else
                        svForm.ScrollToHorizontalOffset(svForm.HorizontalOffset + PageOffset);
                }
                else
                {
                    if (e.Delta > 0)
                        svForm.ScrollToVerticalOffset(svForm.VerticalOffset - PageOffset);
                    else
                        svForm.ScrollToVerticalOffset(svForm.VerticalOffset + PageOffset);
                }
            }
        }

        /// <summary>
        /// 控件尺寸改变
        /// </summary>
        private void GrdContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // ScrollableHeight and ScrollableWidth are the extent minus the viewport, so a
            // positive value means the content overflows on that axis. Example: extent 900 in a
            // 600 viewport gives 300 and a visible bar, while exactly 600 gives 0 and a hidden
            // one.
            if (svForm.ScrollableHeight > 0)
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            if (svForm.ScrollableWidth > 0)
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }

        }

        /// <summary>
        /// 上一页按钮
        /// </summary>
        private void btnPrePage_Click(object sender, RoutedEventArgs e)
        {
            // Vertical wins when both are visible, so one click moves only one axis, and with
            // neither visible the click does nothing. The offset is cut to a whole number before
            // the step. Example: 57.6 with PageOffset 20 becomes 57 - 20 = 37.
            if (VerticalScrollBarVisibility == ScrollBarVisibility.Visible)
                svForm.ScrollToVerticalOffset((int)svForm.VerticalOffset - PageOffset);
            else if (HorizontalScrollBarVisibility == ScrollBarVisibility.Visible)
                svForm.ScrollToHorizontalOffset((int)svForm.HorizontalOffset - PageOffset);
        }

        /// <summary>
        /// 下一页按钮
        /// </summary>
        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            // This mirrors the previous-page button going forward. Example: vertical offset 57.6
            // with PageOffset 20 gives 57 + 20 = 77.
            if (VerticalScrollBarVisibility == ScrollBarVisibility.Visible)
                svForm.ScrollToVerticalOffset((int)svForm.VerticalOffset + PageOffset);
            else if (HorizontalScrollBarVisibility == ScrollBarVisibility.Visible)
                svForm.ScrollToHorizontalOffset((int)svForm.HorizontalOffset + PageOffset);
        }

        #endregion

        #region 方法及函数

        /// <summary>The size of the scrolled content (FrmMatrixMix centres it when shown).</summary>
        public double ExtentHeight { get { return svForm == null ? 0 : svForm.ExtentHeight; } }
        /// <summary>
        /// Like ExtentHeight, this returns 0 instead of touching svForm before the template is
        /// applied.
        /// </summary>
        public double ExtentWidth { get { return svForm == null ? 0 : svForm.ExtentWidth; } }

        /// <summary>
        /// 横向滚动到指定位置
        /// </summary>
        public void ScrollToHOffset(double pos)
        {
            // This is the public counterpart of the internal ScrollToHorizontalOffset below; both
            // hand the position to the inner viewer unchanged.
            svForm.ScrollToHorizontalOffset(pos);
        }

        /// <summary>
        /// 纵向滚动到指定纵向位置
        /// </summary>
        public void ScrollToVOffset(double pos)
        {
            // This is the public counterpart of the internal ScrollToVerticalOffset, with the same
            // pass-through behaviour.
            svForm.ScrollToVerticalOffset(pos);
        }
        /// <summary>
        /// 滚动到指定横向位置
        /// </summary>
        internal void ScrollToHorizontalOffset(double pos)
        {
            svForm.ScrollToHorizontalOffset(pos);
        }

        /// <summary>
        /// 滚动到指定纵向位置
        /// </summary>
        internal void ScrollToVerticalOffset(double pos)
        {
            svForm.ScrollToVerticalOffset(pos);
        }


        /// <summary>
        /// 滚动到控件的位置
        /// </summary>
        public void ScrollToControl(FrameworkElement TargetControl, ScrollDirection Direction)
        {
            // Only the named axis moves, and the offset ControlExtend works out for the target is
            // used as is. Any other Direction value leaves the view where it is.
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
