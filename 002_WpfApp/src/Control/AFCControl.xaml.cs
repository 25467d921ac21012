/*
 * Drives a small AFC panel for one input channel of the current device: an on/off switch and two
 * mutually exclusive mode buttons. The three buttons stand for one stored parameter: 0 off, 1 on,
 * 2 on with the first mode, 3 on with the second. Clicks send it through CommDataMessage and store
 * it with SetCommInfo. ResetSmallAFC redraws from the stored value when the panel loads, after a
 * mode click, on every device change and on block changes for feedback blocks.
 */
using APDefine.NP;
using DevOperate;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Control
{
    /// <summary>
    /// AFCControl.xaml 的交互逻辑
    /// </summary>
    public partial class AFCControl : UserControl
    {
        /// <summary>
        /// 当前设备信息
        /// </summary>
        public DevMess CurMess
        {
            get { return CSysMess.CurMess; }
        }

        /// <summary>
        /// 通道源名称
        /// </summary>
        public string InChannel
        {
            // Set by the host; it names the channel whose AFC row is read and sent, and only the
            // exact local type picks the Local button names, any other value the Remote ones.
            set; get;
        }
        // 构造函数
        public AFCControl()
        {
            InitializeComponent();
            // The panel shows the channel's AFC of the current device when shown and when the device or its blocks change.
            Loaded += (sender, e) => { SetLanguage(); ResetSmallAFC(); };
            CSysMess.CurDeviceChanged += (guid, rel, dm) => Dispatcher.BeginInvoke(new Action(ResetSmallAFC));
            CSysMess.CurDMChanged += (guid, rel, dm) => { if (dm != null && dm.Mess is ProFeedBack) Dispatcher.BeginInvoke(new Action(ResetSmallAFC)); };
        }
        // 语言变化
        public virtual void SetLanguage()
        {
            Resources["AFC_BtnOff"] = Lang.FindResource("Off");
            Resources["AFC_BtnOn"] = Lang.FindResource("On");

            if (InChannel == DataDefine.LocalDataki0)
            {
                Resources["AFC_BtnName1"] = Lang.FindResource("Local_BtnName1");
                Resources["AFC_BtnName2"] = Lang.FindResource("Local_BtnName2");
            }
            else
            {
                Resources["AFC_BtnName1"] = Lang.FindResource("Remote_BtnName1");
                Resources["AFC_BtnName2"] = Lang.FindResource("Remote_BtnName2");
            }
        }

        // 重置
        public void ResetButton()
        {
            // Clears the three buttons without sending anything or touching the stored value.
            btnOnOff.IsChecked = false;
            btn1.IsChecked = false;
            btn2.IsChecked = false;
        }

        /// <summary>
        /// AFC开关
        /// </summary>
        private void btnOnOff_Click(object sender, RoutedEventArgs e)
        {
            // The switch toggles itself and sends 1 or 0 without the channel link, so only this
            // channel changes.
            btnOnOff.IsChecked = !btnOnOff.IsChecked;
            SetAFCBypass(InChannel, (byte)(btnOnOff.IsChecked == true ? 1 : 0), false);
        }

        /// <summary>
        /// 优先暂停
        /// </summary>
        private void btn1_Click(object sender, RoutedEventArgs e)
        {
            // The mode buttons exclude each other, and a click sets its own button on even if it
            // was already on.
            if (btn2.IsChecked == true)
                btn2.IsChecked = false;
            
            btn1.IsChecked = true;

            // Sends 2 through the channel link, then 0 to this channel alone; the second mode
            // mirrors this with 0 linked and 1 alone.
            SetAFCBypass(InChannel, 2);//left
            SetAFCBypass(InChannel, 0, false);//right

            // 修改小窗口状态
            ResetSmallAFC();
        }

        /// <summary>
        /// 优先播放
        /// </summary>
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            if (btn1.IsChecked == true)
                btn1.IsChecked = false;
            btn2.IsChecked = true;

            SetAFCBypass(InChannel, 0);//left
            SetAFCBypass(InChannel, 1, false);//right

            // 修改小窗口状态
            ResetSmallAFC();
        }

        public void ResetSmallAFC()
        {
            // Starts from all off, so a missing AFC block, or no parameter for this channel and
            // chip, shows the panel off.
            btnOnOff.IsChecked = false;
            btn1.IsChecked = false;
            btn2.IsChecked = false;
            // 获取通道控制数据
            ushort channel = 0;
            int chipID = 0;
            // Resolves InChannel to a channel number and chip without the link; the stored
            // parameter must match both.
            this.GetControlChannel(DataDefine.AFC, InChannel, out channel, out chipID, false);

            CommInfo info = InfoDeal.FindCurComm(CurMess, DataDefine.AFC);
            if (info == null)
                return;

            var par = info.Parameters.Find(p => p.Channel == channel && p.ChipID == chipID);
            if (par == null)
                return;

            // Values other than 0 to 3 leave everything off.
            if (par.Value == 0)
            {
                btnOnOff.IsChecked = false;
                btn1.IsChecked = false;
                btn2.IsChecked = false;
            }
            else if (par.Value == 1)
            {
                btnOnOff.IsChecked = true;
                btn1.IsChecked = false;
                btn2.IsChecked = false;
            }
            else if (par.Value == 2)
            {
                btnOnOff.IsChecked = true;
                btn1.IsChecked = true;
                btn2.IsChecked = false;
            }
            else if (par.Value == 3)
            {
                btnOnOff.IsChecked = true;
                btn1.IsChecked = false;
                btn2.IsChecked = true;
            }
        }

        /// <summary>Shows the channel's AFC of the group's device: the current one (UP_SET.InChannelGuid).</summary>
        public void ResetUIState(DevGroupInfo dgInfo)
        {
            // The group is not read; the panel redraws for the current device and InChannel.
            ResetSmallAFC();
        }

        /// <summary>The panel is greyed while the device has no session.</summary>
        public void ResetPanelBackColor(DevRelatedInfo rel, DevMess mess)
        {
            Background = mess.UIType == DevDetailType.Dev_Connect ? Brushes.Transparent : Brushes.LightGray;
        }

        /// <summary>
        /// 设置AFC Bypass
        /// </summary>
        internal void SetAFCBypass(string channel, uint val, bool chanLink = true)
        {
            ushort channNO;
            int chipID;
            // chanLink decides both how GetControlChannel resolves the channel and how the value
            // is saved: by channel name when linked, with ValueType.Pos when not.
            this.GetControlChannel(DataDefine.AFC, channel, out channNO, out chipID,chanLink);
            uint value;
            CommDataMessage.SetAFCBypass(CurMess, channNO, chipID, val, out value);

            //设置保存
            if (chanLink)
                this.SetCommInfo(DataDefine.AFC, DataDefine.ByPass, val, channel);
            else
                this.SetCommInfo(DataDefine.AFC, DataDefine.ByPass, val, channel,ValueType.Pos);
        }
    }
}
