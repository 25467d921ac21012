/*
 * Progress window shown modally in place of the main window: ShowDialog hides the main window and
 * OnClosed makes it visible again. The constructor registers the instance as AppInfo.ProgressForm
 * and closing clears it, so other code can reach the open progress window while it exists.
 * Progress is given either as Value against Total or as Percent, and a Percent change fills in
 * whichever of the pair is missing. The close button raises Canceled only when Cancelable is set,
 * leaving the handler to stop the work. Two static helpers read or clear an event's delegate field
 * through reflection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp.Form.SubForm {
    /// <summary>
    /// FrmProgress.xaml 的交互逻辑
    /// </summary>
    public partial class FrmProgress : Window {
        /// <summary>
        /// 百分值的依赖属性。
        /// </summary>
        public static readonly DependencyProperty ValueProperty = ControlExtend.RegisterProperty("Value", typeof(double), typeof(FrmProgress), (double)0);
        /// <summary>
        /// 百分值的依赖属性。
        /// </summary>
        public static readonly DependencyProperty PercentProperty = ControlExtend.RegisterProperty("Percent", typeof(double), typeof(FrmProgress), (double)0);
        /// <summary>
        /// 最大值的依赖属性。
        /// </summary>
        public static readonly DependencyProperty TotalProperty = ControlExtend.RegisterProperty("Total", typeof(double), typeof(FrmProgress), (double)100);
        /// <summary>
        /// 显示的文本的依赖属性。
        /// </summary>
        public static readonly DependencyProperty TextProperty = ControlExtend.RegisterProperty("Text", typeof(string), typeof(FrmProgress), AppCommon.GetText("Progress", "Progress"));
        /// <summary>
        /// 是否允许中止的依赖属性。
        /// </summary>
        public static readonly DependencyProperty CancelableProperty = ControlExtend.RegisterProperty("Cancelable", typeof(bool), typeof(FrmProgress), (bool)false);
        /// <summary>
        /// 内容区域的宽度的依赖属性。
        /// </summary>
        public static readonly DependencyProperty ContentWidthProperty = ControlExtend.RegisterProperty("ContentWidth", typeof(double), typeof(FrmInputText), (double)100);
        /// <summary>
        /// 内容区域的高度的依赖属性。
        /// </summary>
        public static readonly DependencyProperty ContentHeightProperty = ControlExtend.RegisterProperty("ContentHeight", typeof(double), typeof(FrmInputText), (double)100);


        /// <summary>
        /// 是否允许中止。
        /// </summary>
        public bool Cancelable
        {
            get { return (bool)GetValue(CancelableProperty); }
            set { SetValue(CancelableProperty, value); }
        }
        /// <summary>
        /// 显示的文本。
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// 最大值。
        /// </summary>
        public double Total
        {
            get { return (double)GetValue(TotalProperty); }
            set { SetValue(TotalProperty, value); }
        }
        /// <summary>
        /// 百分值。
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        /// <summary>
        /// 百分比。
        /// </summary>
        public double Percent
        {
            get { return (double)GetValue(PercentProperty); }
            set { SetValue(PercentProperty, value); }
        }
        /// <summary>
        /// 内容区域的宽度。
        /// </summary>
        public double ContentWidth
        {
            get { return (double)GetValue(ContentWidthProperty); }
            set { SetValue(ContentWidthProperty, value); }
        }
        /// <summary>
        /// 内容区域的高度。
        /// </summary>
        public double ContentHeight
        {
            get { return (double)GetValue(ContentHeightProperty); }
            set { SetValue(ContentHeightProperty, value); }
        }


        /// <summary>
        /// 属性值更改之后。
        /// </summary>
        /// <param name="e">包含事件数据的事件数据。</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
            base.OnPropertyChanged(e);
            // Only Percent changes trigger the sync. While Value is 0, it becomes Total × Percent
            // / 100; for example, Total 200 and Percent 25 give 50. Once Value is non-zero, later
            // Percent changes leave it alone. The second test computes Percent from Value only
            // when Percent is 0 and Total is positive; for example, Value 30 over Total 120 gives
            // 25.
            if (e.Property == PercentProperty) {
                if (Value == 0 && Percent > 0) Value = Total * Percent * 0.01;
                if (Value > 0 && Percent == 0 && Total > 0) Percent = Value / Total * 100;
            }
        }


        /// <summary>
        /// 创建具有指定的进度显示的窗体。
        /// </summary>
        public FrmProgress() {
            // The instance is registered before InitializeComponent, so AppInfo.ProgressForm
            // refers to it while the XAML loads.
            Operation.AppInfo.ProgressForm = this;
            InitializeComponent();
        }
        /// <summary>
        /// Declared with new, so the main window is hidden only when this is called through an
        /// FrmProgress reference; a call through a Window reference skips the hiding.
        /// </summary>
        public new Nullable<bool> ShowDialog() {
            App.Current.MainWindow.Visibility = Visibility.Hidden;
            return base.ShowDialog();

        }
        public event Action Canceled;
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            // The button never closes the window itself; it only raises Canceled, and only when
            // Cancelable is true.
            if (Cancelable) Canceled?.Invoke();
        }
        /// <summary>True once the form has closed (a closed window cannot be shown again).</summary>
        public bool IsDisposed { get; private set; }
        protected override void OnClosed(EventArgs e) {
            // IsDisposed is set before ProgressForm is cleared and the main window is restored, so
            // code reached during those steps already sees the form as closed.
            IsDisposed = true;
            Operation.AppInfo.ProgressForm = null;

            App.Current.MainWindow.Visibility = Visibility.Visible;
            base.OnClosed(e);
        }


        /// <summary>  
        /// 通过反射查找指定对象的事件处理方法。
        /// </summary>  
        /// <typeparam name="T">对象的类型。</typeparam>  
        /// <param name="obj">对象。</param>  
        /// <param name="eventName">事件名称。</param>  
        /// <returns>事件名称。</returns> 
        public static Delegate[] GetInvocationList<T>(T obj, string eventName) where T : class {
            // Looks up a non-public instance or static field named eventName on the static type T,
            // reads it as a MulticastDelegate and returns its handlers. The result is null when
            // the field holds no handlers or holds something other than a delegate.
            return (typeof(T).GetField(eventName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static).GetValue(obj) as MulticastDelegate)?.GetInvocationList();
        }
        /// <summary>  
        /// 通过反射清空指定对象的事件处理方法。
        /// </summary>  
        /// <typeparam name="T">对象的类型。</typeparam>  
        /// <param name="obj">对象。</param>  
        /// <param name="eventName">事件名称。</param>  
        public static void ClearInvocationList<T>(T obj, string eventName) where T : class => typeof(T).GetField(eventName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static).SetValue(obj, null);
    }
}
