/*
 * Runs a DEQ page with four channel buttons (in0 to in3) and three DEQ controls that all show the
 * blocks of the picked button's channel. Device and path changes reset the pick to in0 and reload
 * the controls. A path change also sends a read request, or "2-30" when no connected device is
 * shown, while device messages for the shown device only reload. A click picks its channel and
 * reloads; when deq1 has linkBypass set, it also clears that state on the device and sends reads
 * for the channel. All commands go to CurMess through DevDEQ.NetSend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevOperate;
using System.Data;
using AppHelper;
using WpfApp.Control;
using WpfApp.Operation;
using Enumerable = System.Linq.Enumerable;
using Clipboard = System.Windows.Clipboard;
using System.IO.Ports;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmDEQ.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDEQ : FrmBase
    {
        /// <summary>
        /// Key of the button ResetButton selects for Dante_tx; an empty value means in0.
        /// </summary>
        public string Channel
        {
            get { return (string)GetValue(ChannelProperty); }
            set { SetValue(ChannelProperty, value); }
        }
        /// <summary>
        /// Prefix that OnInChannelChanged and OnOutChannelChanged join to a channel index to find a
        /// button; ResetButton compares it with the Dante and Line types.
        /// </summary>
        public string ChannelType
        {
            get { return (string)GetValue(ChannelTypeProperty); }
            set { SetValue(ChannelTypeProperty, value); }
        }

        #region Define property
        /// <summary>
        /// 按键类型
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(FrmDEQ), null);

        public static readonly DependencyProperty ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(string), typeof(FrmDEQ), null); 
        #endregion

        private Dictionary<string, SelectableButton> btnChanList = new Dictionary<string, SelectableButton>();
        /// <summary>
        /// Set true only while a path change resets the selection.
        /// </summary>
        private bool isClearSelect = false;

        /// <summary>The sources the picked button shows (DevMess.*Channel) and the ones before.</summary>
        private string InChannelADI, OldInChannelADI, OutChannelADI, OldOutChannelADI;
        /// <summary>The key of the button clicked last, and the last Dante receive command.</summary>
        private string OldChanID, LastRxCmd;
        /// <summary>The device the page shows.</summary>
        private string PathGuid => CurMess?.GUID;
        /// <summary>The position (from 0) of the picked input / output channel.</summary>
        private int InCurChan => ChanIndex(InChannel);
        private int OutCurChan => ChanIndex(OutChannel);

        /// <summary>
        /// Keeps only the digits and subtracts 1: "Ch3" gives 2, "CH12" gives 11 and "in0" gives
        /// -1. Null or no digits give 0.
        /// </summary>
        private static int ChanIndex(string channel)
        {
            int n;
            return channel != null && int.TryParse(new string(channel.Where(char.IsDigit).ToArray()), out n) ? n - 1 : 0;
        }

        public FrmDEQ()
        {
            InitializeComponent();
            // the channel buttons by key: "in0" is the first
            foreach (var btn in new[] { btnChan0, btnChan1, btnChan2, btnChan3 })
                btnChanList.Add("in" + btnChanList.Count, btn);
        }

        /// <summary>A text command of the page to the current device (DevDEQ.NetSend).</summary>
        private void NetSend(string cmd)
        {
            DevDEQ.NetSend(CurMess, cmd);
        }

        /// <summary>The three blocks of the picked button's channel (the n-th channel with DEQ blocks) are read and shown.</summary>
        private void DevMessItemChange(DevMess mess)
        {
            // The key of the first selected button, or in0 when none is selected. The part after
            // "in" indexes the channels DevDEQ.Channels lists, so "in2" takes the third, and a
            // missing one gives null.
            string key = btnChanList.FirstOrDefault(k => k.Value.IsSelected).Key ?? "in0";
            string chan = DevDEQ.Channels(mess).ElementAtOrDefault(int.Parse(key.Substring(2)));
            // All three controls get the same device and channel before each one reloads.
            foreach (DEQControl deq in new[] { deq1, deq2, deq3 })
            {
                deq.Tag = mess;
                deq.Channel = chan;
                deq.LoadDEQ();
            }
        }

        /// <summary>A device picked is a path change.</summary>
        protected override void OnDeviceChanged(string guid, DevRelatedInfo devRel, DevMess mess)
        {
            OnDMChanged(guid, DevRelatedInfo.PathChanged, mess);
        }

        /// <summary>
        /// Showing and hiding both reset the pick to in0; only showing reloads.
        /// </summary>
        private void FrmDEQ_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (btnChanList == null) return;
            foreach (var item in btnChanList)
            {
                item.Value.IsSelected = false;
            }
            btnChanList["in0"].IsSelected = true;
            if (IsVisible) DevMessItemChange(CurMess);
        }
        public override void SetLanguage()
        {
            deq1.SetLanguage();
            deq2.SetLanguage();
        }

        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            // On a path change the pick goes back to in0 before the reload, so the controls show
            // the first channel.
            if (rel == DevRelatedInfo.PathChanged)
            {
                isClearSelect = true;
                ChannelChange();
                isClearSelect = false;
                DevMessItemChange(mess);
            }
            else if (rel == DevRelatedInfo.DevMess)
            {
                // A message from another device leaves the page unchanged.
                if (guid == this.PathGuid)
                {
                    DevMessItemChange(mess);
                }
            }
            string cmd = (2) + "-" + ((int)ChannelTypeInt.PEQ_rx0);
            // With no device or a disconnected one, a path change sends "2-30" instead of the
            // read.
            if (mess == null || mess.UIType == DevDetailType.Dev_Disconnect)
            {
                if (rel == DevRelatedInfo.PathChanged)
                {
                    NetSend(2 + "-" + 30);
                }
            }
            else if (rel == DevRelatedInfo.PathChanged)
            {
                // only on a path change: the answer to a read is a message too, and would read again
                NetSend(cmd);
            }
        }

        /// <summary>
        /// Selects the button for the input channel, e.g. type "in" and "Ch2" give "in1". Other
        /// buttons keep their selection, and an unknown key does nothing.
        /// </summary>
        protected override void OnInChannelChanged()
        {
            SelectableButton btn;
            if (this.btnChanList.TryGetValue(this.ChannelType + InCurChan, out btn))
                btn.IsSelected = true;
        }

        /// <summary>
        /// Does the same for the output channel.
        /// </summary>
        protected override void OnOutChannelChanged()
        {
            SelectableButton btn;
            if (this.btnChanList.TryGetValue(this.ChannelType + OutCurChan, out btn))
                btn.IsSelected = true;
        }

        /// <summary>
        /// Clears every button and selects in0.
        /// </summary>
        public void ChannelChange()
        {
            if (btnChanList == null) return;
            foreach (var item in btnChanList)
            {
                item.Value.IsSelected = false;
            }
            btnChanList["in0"].IsSelected = true;
        }

        #region Button Event
        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton selectBtn = sender as SelectableButton;
            if (selectBtn.Name == "btnLink")
                return;
            String cmd = "", para = "";
            // OldChanID gets the clicked button's key, or null when its name is not among the
            // four.
            var item2 = btnChanList.Where(k => k.Value.Name == selectBtn.Name).FirstOrDefault();
            OldChanID = item2.Key;
            // the clicked channel is picked and its blocks shown
            foreach (var item in btnChanList)
                item.Value.IsSelected = item.Value == selectBtn;
            // Reloads the controls for the newly picked channel.
            DevMessItemChange(CurMess);
            if (!string.IsNullOrWhiteSpace(cmd) && (sender as SelectableButton).IsSelected)
            {
                para = "-" + ((int)deq1.PEQBypass).ToString();
            }
            if (deq1.linkBypass == 0)
            {
                if (!string.IsNullOrWhiteSpace(cmd))
                {
                    NetSend(cmd + para);
                    string cmd1 = (2) + "-" + ((int)ChannelTypeInt.PEQ_rx0 + int.Parse(selectBtn.Name.Substring(selectBtn.Name.Length - 1, 1)));
                    NetSend(cmd1);
                }
            }
            else
            {
                // With linkBypass set, the clicked (now selected) button shows a notice.
                // linkBypass is cleared before sending, so the next click takes the other path,
                // and then "1-uint8-122-0" and a read for the channel go out; btnChan2 sends "2-"
                // followed by PEQ_rx0 plus 2.
                if (selectBtn.IsSelected)
                {
                    MessageBox.Show(Window.GetWindow(this), SR.GetString(SRID.Dev_ResetPathCheck));
                    GrayCover.Hide();
                    deq1.linkBypass = 0;
                    NetSend(string.Concat("1-uint8-122-", 0));
                    string cmd1 = (2) + "-" + ((int)ChannelTypeInt.PEQ_rx0 + int.Parse(selectBtn.Name.Substring(selectBtn.Name.Length - 1, 1)));
                    NetSend(cmd1);
                    // DanteChan takes the same digit; for Dante_rx it also goes out as
                    // "255-48-{digit}" and is kept in LastRxCmd.
                    DevMess.DanteChan = int.Parse(selectBtn.Name.Substring(selectBtn.Name.Length - 1, 1));
                    if (ChannelType == "Dante_rx")
                    {
                        string rx_cmd = string.Concat(255, '-', 48, '-', DevMess.DanteChan);
                        NetSend(rx_cmd);
                        LastRxCmd = rx_cmd;
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when a button becomes selected. The four channel buttons move the current
        /// input source to OldInChannelADI before taking the new one. btnChan4 to btnChan7 set
        /// InChannelADI without keeping the old value and move the output source instead.
        /// </summary>
        private void SelectableButton_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue && sender is SelectableButton selectBtn)
            {
                if (selectBtn.Name == "btnLink")
                    return;
                switch (selectBtn.Name)
                {
                    case "btnChan0":
                        OldInChannelADI = InChannelADI;
                        InChannelADI = DevMess.AudioInChannel;
                        break;
                    case "btnChan1":
                        OldInChannelADI = InChannelADI;
                        InChannelADI = DevMess.AnalogInChannel;
                        break;
                    case "btnChan2":
                        OldInChannelADI = InChannelADI;
                        InChannelADI = DevMess.DanteInChannel;
                        break;
                    case "btnChan3":
                        OldInChannelADI = InChannelADI;
                        InChannelADI = DevMess.DanteInChannel;
                        break;

                    case "btnChan4":
                        InChannelADI = DevMess.LocalOutChannel;
                        OldOutChannelADI = OutChannelADI;
                        OutChannelADI = DevMess.DanteOutChannel;
                        break;
                    case "btnChan5":
                        InChannelADI = DevMess.MonitorOutChannel;
                        OldOutChannelADI = OutChannelADI;
                        OutChannelADI = DevMess.DanteOutChannel;
                        break;
                    case "btnChan6":
                        InChannelADI = DevMess.DanteOutChannel;
                        OldOutChannelADI = OutChannelADI;
                        OutChannelADI = DevMess.LocalOutChannel;
                        break;
                    case "btnChan7":
                        InChannelADI = DevMess.MonitorOutChannel;
                        OldOutChannelADI = OutChannelADI;
                        OutChannelADI = DevMess.LocalOutChannel;
                        break;

                    default:
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets the disable-button direction of in1 to in3 from the type, selects Channel (or in0)
        /// for Dante_tx, hides in1 to in3 for Line types and then applies the device's Bypass
        /// flags.
        /// </summary>
        private void ResetButton(DevMess mess)
        {
            btnChanList["in1"].btnDisable.ChangeInOut(ChannelType == "Dante_tx", ChannelType == "Dante_rx");
            btnChanList["in2"].btnDisable.ChangeInOut(ChannelType == "Dante_tx", ChannelType == "Dante_rx");
            btnChanList["in3"].btnDisable.ChangeInOut(ChannelType == "Dante_tx", ChannelType == "Dante_rx");

            if (ChannelType == "Dante_tx")
            {
                string channel = Channel;
                if (string.IsNullOrEmpty(Channel))
                {
                    channel = "in0";
                }
                // Channel must be one of the four keys, or the lookup throws; other buttons keep
                // their selection.
                btnChanList[channel].IsSelected = true;
            }

            btnChanList["in1"].Visibility = ChannelType != "Line_tx" && ChannelType != "Line_rx" ? Visibility.Visible : Visibility.Collapsed;
            btnChanList["in2"].Visibility = ChannelType != "Line_tx" && ChannelType != "Line_rx" ? Visibility.Visible : Visibility.Collapsed;
            btnChanList["in3"].Visibility = ChannelType != "Line_tx" && ChannelType != "Line_rx" ? Visibility.Visible : Visibility.Collapsed;
            // A false Dante_Tx flag hides in2. Otherwise a false EQ, DRC or Gain Tx flag enables
            // every disable button and unchecks those of in0 and in2; the three checks have the
            // same effect, so any one is enough.
            if (!mess.DevAuto.Bypass[(int)ChannelTypeInt.Dante_Tx])
            {
                btnChanList["in2"].Visibility = Visibility.Collapsed;
            }
            else
            {
                if (!mess.DevAuto.Bypass[(int)ChannelTypeInt.EQ_Tx])
                {
                    foreach (var item in btnChanList)
                    {
                        item.Value.DisableIsEnabled = true;
                    }
                    btnChanList["in0"].btnDisable.IsChecked = false;
                    btnChanList["in2"].btnDisable.IsChecked = false;
                }
                if (!mess.DevAuto.Bypass[(int)ChannelTypeInt.DRC_Tx])
                {
                    foreach (var item in btnChanList)
                    {
                        item.Value.DisableIsEnabled = true;
                    }
                    btnChanList["in0"].btnDisable.IsChecked = false;
                    btnChanList["in2"].btnDisable.IsChecked = false;
                }
                if (!mess.DevAuto.Bypass[(int)ChannelTypeInt.Gain_Tx])
                {
                    foreach (var item in btnChanList)
                    {
                        item.Value.DisableIsEnabled = true;
                    }
                    btnChanList["in0"].btnDisable.IsChecked = false;
                    btnChanList["in2"].btnDisable.IsChecked = false;
                }
            }

            // The Rx flags do the same for in3.
            if (!mess.DevAuto.Bypass[(int)ChannelTypeInt.Dante_Rx])
            {
                btnChanList["in3"].Visibility = Visibility.Collapsed;
            }
            else
            {
                if (!mess.DevAuto.Bypass[(int)ChannelTypeInt.EQ_Rx])
                {
                    foreach (var item in btnChanList)
                    {
                        item.Value.DisableIsEnabled = true;
                    }
                    btnChanList["in0"].btnDisable.IsChecked = false;
                    btnChanList["in3"].btnDisable.IsChecked = false;
                }
                if (!mess.DevAuto.Bypass[(int)ChannelTypeInt.DRC_Rx])
                {
                    foreach (var item in btnChanList)
                    {
                        item.Value.DisableIsEnabled = true;
                    }
                    btnChanList["in0"].btnDisable.IsChecked = false;
                    btnChanList["in3"].btnDisable.IsChecked = false;
                }
                if (!mess.DevAuto.Bypass[(int)ChannelTypeInt.Gain_Rx])
                {
                    foreach (var item in btnChanList)
                    {
                        item.Value.DisableIsEnabled = true;
                    }
                    btnChanList["in0"].btnDisable.IsChecked = false;
                    btnChanList["in3"].btnDisable.IsChecked = false;
                }
            }
        }
    }
}
