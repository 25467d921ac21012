using DevOperate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Control
{
    /// <summary>
    /// DEQControl.xaml 的交互逻辑
    /// </summary>
    public partial class DEQControl : UserControl
    {
        public static readonly DependencyProperty XHProperty;
        private string[] linkChans;
        private Dictionary<string, Stack> dicStack = new Dictionary<string, Stack>();
        private Dictionary<string, Stack> dicRelStack = new Dictionary<string, Stack>();
        static DEQControl()
        {
            XHProperty = ControlExtend.RegisterProperty("XH", typeof(int), typeof(DEQControl), 0);
        }

        /// <summary>
        /// 生成DEQ
        /// </summary>
        public DEQControl()
        {
            InitializeComponent();
            SetLanguage();
        }

        public void SetLanguage()
        {
        }

        private Timer updateTimer;
        private bool reseting;

        /// <summary>
        /// CurMess is null unless Tag holds a DevMess, and the timer handler does not check for
        /// this.
        /// </summary>
        private DevMess CurMess { get => this.Tag as DevMess; }
        public string Channel
        {
            get;
            set;
        }
        public int XH
        {
            get { return (int)GetValue(XHProperty); }
            set { SetValue(XHProperty, value); }
        }
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer fires on a worker thread, so the combo boxes and bypass button are only
            // touched through the main control's dispatcher.
            GlobalData.MainControl.Dispatcher.Invoke(() => {
                // Mode and type device values are used straight as combo indexes 0 to 3; a value
                // outside that range changes the selection in a way that does not match the
                // device.
                this.comMode.SelectedIndex = (Byte)this.CurMess.GetTagValue(DevOperate.Tag.DEQModeValue);
                this.comType.SelectedIndex = (Byte)this.CurMess.GetTagValue(DevOperate.Tag.DEQTypeValue);
                // Any nonzero bypass byte counts as selected.
                this.btnBypass.IsSelected = (Byte)this.CurMess.GetTagValue(DevOperate.Tag.DEQBypassValue) == 0 ? false : true;
            });
            
        }

        private void DEQControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguage();
        }
        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {

        }


        #region 加载DECControl
        public void LoadDEQ()
        {
        }

        #region 操作值的显示
        private void tbx_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void comType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }


        #endregion

        private void tbx_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void tbx_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void tbx_GotFocus(object sender, RoutedEventArgs e)
        {
        }


        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
