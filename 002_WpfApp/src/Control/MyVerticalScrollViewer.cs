/*
 * A UserControl around a templated ScrollViewer that scrolls only horizontally, in PageOffset
 * steps, from the wheel over the content grid and from two page buttons. Pressing a button sets
 * isNextDown or isPreDown, captures the mouse and starts a System.Timers.Timer. Each timer tick
 * moves to the UI thread and repeats that button's click step. Releasing the button stops the
 * timer and clears both flags. The buttons show only while the content is wider than the viewer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Timers;

namespace WpfApp.Control
{
    /// <summary>
    /// 带有滚动条的ScrollViewer
    /// </summary>
    public class MyVerticalScrollViewer : UserControl
    {
        #region 变量
        private ScrollViewer _svForm;
        private SelectableButton _btnPrePage;
        private SelectableButton _btnNextPage;
        private Grid _grdContent;
        public static readonly DependencyProperty PageOffsetProperty;
        #endregion

        #region 控件属性

        private Grid grdContent
        {
            get { return _grdContent; }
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
        #endregion

        #region 静态方法及依赖属性

        static MyVerticalScrollViewer()
        {
            PageOffsetProperty = ControlExtend.RegisterProperty("PageOffset", typeof(Double), typeof(MyVerticalScrollViewer), 20d);
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyVerticalScrollViewer), new FrameworkPropertyMetadata(typeof(MyVerticalScrollViewer)));
        }

        #endregion

        #region 可用属性

        public double PageOffset
        {
            get { return (double)GetValue(PageOffsetProperty); }
            set { SetValue(PageOffsetProperty, value); }
        }

        #endregion

        #region 构造函数等

        public MyVerticalScrollViewer()
        {
        }

        /// <summary>
        /// Takes the parts of the template (Themes/Generic.xaml) and connects their handlers.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // grdContent and both page buttons must exist with these types, because the hookups
            // below dereference them.
            _svForm = GetTemplateChild("svForm") as ScrollViewer;
            _grdContent = GetTemplateChild("grdContent") as Grid;
            _btnPrePage = GetTemplateChild("btnPrePage") as SelectableButton;
            _btnNextPage = GetTemplateChild("btnNextPage") as SelectableButton;
            _grdContent.SizeChanged += GrdContent_SizeChanged;
            _grdContent.MouseWheel += GrdContent_MouseWheel;
            _btnPrePage.Click += btnPrePage_Click;
            _btnNextPage.Click += btnNextPage_Click;
            _btnPrePage.PreviewMouseDown += btnPrePage_MouseDown;
            _btnNextPage.PreviewMouseDown += btnNextPage_MouseDown;
            _btnPrePage.PreviewMouseUp += btn_MouseUp;
            _btnNextPage.PreviewMouseUp += btn_MouseUp;
            // holding a page button repeats its step until the button is let go
            tmMouseDown = new Timer(500);
            // AutoReset keeps its default of true, so Elapsed fires every interval until
            // btn_MouseUp stops the timer; the first repeat comes 500 ms after the press.
            tmMouseDown.Elapsed += TmMouseDown_Elapsed;
        }

        #endregion

        #region 事件及事件方法

        private Timer tmMouseDown;
        private bool isNextDown = false;
        private bool isPreDown = false;
        /// <summary>
        /// Elapsed runs on a thread-pool thread, so the work is marshalled to the UI thread before
        /// it touches the viewer.
        /// </summary>
        private void TmMouseDown_Elapsed(object sender, ElapsedEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
              delegate
              {
                  if (isNextDown)
                  {
                      btnNextPage_Click(null, null);
                      // While content remains to the right, the interval drops to 300 ms so
                      // repeats come faster after the first wait. Example: content 1000, viewer
                      // 600 and offset 200 give 400 > 200.
                      if (grdContent.ActualWidth - svForm.ActualWidth > svForm.HorizontalOffset)
                      {
                          tmMouseDown.Interval = 300;
                      }
                  }

                  if (isPreDown)
                  {
                      // At offset 0 there is nothing to step back to; once a step reaches 0 the
                      // flag is cleared, so later ticks skip this branch until the next press.
                      if (svForm.HorizontalOffset > 0)
                      {
                          btnPrePage_Click(null, null);
                          if (svForm.HorizontalOffset <= 0)
                          {
                              isPreDown = false;
                          }
                      }
                  }
              }));
        }

        private void btn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Mouse capture was taken on press, so the release arrives here even if the pointer
            // has left the button. Any exception from the cast or the release is ignored, and the
            // timer is stopped either way.
            try
            {
                ((SelectableButton)sender).ReleaseMouseCapture();
            }
            catch
            {
            }
            tmMouseDown.Stop();
            isNextDown = isPreDown = false;
        }

        private void btnNextPage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The flag is set before the timer starts, so the first tick already knows which
                // button is held.
                isNextDown = true;
                ((SelectableButton)sender).CaptureMouse();
            }
            catch
            {
            }
            tmMouseDown.Start();
        }

        private void btnPrePage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                isPreDown = true;
                ((SelectableButton)sender).CaptureMouse();
            }
            catch
            {
            }
            tmMouseDown.Start();
        }

        private void GrdContent_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // This acts only while the content is wider than the viewer, moving one PageOffset per
            // notch whatever the size of Delta.
            if (grdContent.ActualWidth > svForm.ActualWidth)
            {
                if (e.Delta < 0)
                    //水平滚动条向右滚动
                    svForm.ScrollToHorizontalOffset(svForm.HorizontalOffset + PageOffset);
                else
                    //水平滚动条向左滚动
                    svForm.ScrollToHorizontalOffset(svForm.HorizontalOffset - PageOffset);
            }
        }

        /// <summary>
        /// 控件尺寸改变
        /// </summary>
        private void GrdContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // the page buttons show only while the content is wider than the view
            btnPrePage.Visibility = btnNextPage.Visibility = grdContent.ActualWidth > svForm.ActualWidth ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// 上一页按钮
        /// </summary>
        private void btnPrePage_Click(object sender, RoutedEventArgs e)
        {
            // If the overflow is no larger than one step, the view jumps straight to 0. Otherwise
            // the offset is cut to a whole number and reduced by PageOffset. Example: content
            // 1000, viewer 600, offset 57.6 and step 20 give 37.
            if (grdContent.ActualWidth - svForm.ActualWidth > PageOffset)
            {
                svForm.ScrollToHorizontalOffset((int)svForm.HorizontalOffset - PageOffset);
            }
            else
                svForm.ScrollToHorizontalOffset(0);
        }

        /// <summary>
        /// 下一页按钮
        /// </summary>
        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            // This steps forward only while a whole step still fits before the right edge, and
            // otherwise jumps to the last position. Example: with content 1000, viewer 600 and
            // step 20, offset 300 goes to 320, but at offset 385 the sum 1005 is not below 1000,
            // so the view goes to 400.
            if (svForm.ActualWidth + svForm.HorizontalOffset + PageOffset < grdContent.ActualWidth)
            {
                svForm.ScrollToHorizontalOffset((int)svForm.HorizontalOffset + PageOffset);
            }
            else
                svForm.ScrollToHorizontalOffset(grdContent.ActualWidth - svForm.ActualWidth);
        }

        #endregion

        #region 方法及函数

        /// <summary>
        /// 滚动到指定横向位置
        /// </summary>
        internal void ScrollToHorizontalOffset(double pos)
        {
            svForm.ScrollToHorizontalOffset(pos);
        }

        #endregion
    }
}
