/*
 * Shows and edits which local, remote and output channels feed the current device's AEC or automix
 * block, plus its automix switch and its AEC and noise levels. Device and block events are put on
 * the UI thread and run one refresh. That refresh clears the buttons and builds three
 * name-to-button maps (four channels each, sixteen for Mix and MixPro). It then greys buttons
 * outside the maps and selects the ones named in the device's channel links. Clicks toggle a
 * button and, on a master, send a device-map connect; channel clicks need a refresh to have built
 * the maps first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WpfApp.Properties;
using DevOperate;
using System.Windows.Threading;
using APDefine;
using APDefine.NP;
using WpfApp.Homepage;

namespace WpfApp.Control
{
    /// <summary>
    /// AECControl.xaml 的交互逻辑
    /// </summary>
    public partial class AECControl : UserControl
    {
        /// <summary>
        /// Keyed by the names the refresh writes (LocalIn0, RemoteIn0, Out0 and so on); they stay
        /// null until the first refresh and are rebuilt on every refresh.
        /// </summary>
        private Dictionary<string, SelectableButton> localBtnList, remoteBtnList, outputBtnList;

        /// <summary>
        /// 当前设备信息
        /// </summary>
        public DevMess CurMess
        {
            // Read through on every access, so it follows CSysMess's current device rather than
            // the device shown at the last refresh.
            get { return CSysMess.CurMess; }
        }
        /// <summary>
        /// 当前设备关联信息
        /// </summary>
        public DevRelatedInfo DevRel
        {
            get { return CSysMess.CurDevRel; }
        }
        /// <summary>
        /// 输入通道
        /// </summary>
        public string InChannel { get; set; }
        /// <summary>
        /// 输出通道
        /// </summary>
        public string OutChannel { get; set; }
        // 构造函数
        public AECControl()
        {
            InitializeComponent();

            // Device changes and device-map changes both run the same refresh handler.
            // CSysMess raises its events on the thread that sent or received the block.
            CSysMess.CurDeviceChanged += (guid, rel, dm) => Dispatcher.BeginInvoke(new Action(() => CSysMess_CurDeviceChanged(guid, rel, dm)));
            CSysMess.CurDMChanged += (guid, rel, dm) => Dispatcher.BeginInvoke(new Action(() => CSysMess_CurDMChanged(guid, rel, dm)));
        }
        // 设备发生变化时(包括设备映射)
        private void CSysMess_CurDeviceChanged(string guid,DevRelatedInfo rel, DevMess dm)
        {
            // A null event device or no current device leaves the panel as it is.
            if (dm == null || CurMess == null)
                return;
            // Refreshes only for the current device itself, or for a device whose map entry in the
            // current topology points at the current device; events for any other device are
            // ignored.
            if (!dm.Guid.Equals(CurMess.Guid) && !CSysMess.CurTopo.DevMaps[dm.Guid].Guid.Equals(CurMess.Guid))
                return;
            
            // Clears every selection and heading star first, so channels unlinked since the last
            // refresh do not stay lit.
            ResetButton();
            
            // The default maps cover channels 0 to 3, and every type other than Mix and MixPro
            // keeps them.
            localBtnList = new Dictionary<string, SelectableButton>() { { "LocalIn0", btnLocalIn0 }, { "LocalIn1", btnLocalIn1 }, { "LocalIn2", btnLocalIn2 }, { "LocalIn3", btnLocalIn3 } };
            remoteBtnList = new Dictionary<string, SelectableButton>() { { "RemoteIn0", btnRemoteIn0 }, { "RemoteIn1", btnRemoteIn1 }, { "RemoteIn2", btnRemoteIn2 }, { "RemoteIn3", btnRemoteIn3 } };
            outputBtnList = new Dictionary<string, SelectableButton> { { "Out0", btnOut0 }, { "Out1", btnOut1 }, { "Out2", btnOut2 }, { "Out3", btnOut3 } };
            string type = dm.DevType;

            // Mix and MixPro widen all three maps to channels 0 to 15.
            if (type.Equals(DevInfo.DevMix) || type.Equals(DevInfo.DevMixPro))
            {
                localBtnList = new Dictionary<string, SelectableButton>() { { "LocalIn0", btnLocalIn0 }, { "LocalIn1", btnLocalIn1 }, { "LocalIn2", btnLocalIn2 }, { "LocalIn3", btnLocalIn3 },
                                            { "LocalIn4", btnLocalIn4 }, { "LocalIn5", btnLocalIn5 }, { "LocalIn6", btnLocalIn6 }, { "LocalIn7", btnLocalIn7 },
                                            { "LocalIn8", btnLocalIn8 }, { "LocalIn9", btnLocalIn9 }, { "LocalIn10", btnLocalIn10 }, { "LocalIn11", btnLocalIn11 },
                                            { "LocalIn12", btnLocalIn12 }, { "LocalIn13", btnLocalIn13 }, { "LocalIn14", btnLocalIn14 }, { "LocalIn15", btnLocalIn15 } };
                remoteBtnList = new Dictionary<string, SelectableButton>() { { "RemoteIn0", btnRemoteIn0 }, { "RemoteIn1", btnRemoteIn1 }, { "RemoteIn2", btnRemoteIn2 }, { "RemoteIn3", btnRemoteIn3 },
                                            { "RemoteIn4", btnRemoteIn4 }, { "RemoteIn5", btnRemoteIn5 }, { "RemoteIn6", btnRemoteIn6 }, { "RemoteIn7", btnRemoteIn7 },
                                            { "RemoteIn8", btnRemoteIn8 }, { "RemoteIn9", btnRemoteIn9 }, { "RemoteIn10", btnRemoteIn10 }, { "RemoteIn11", btnRemoteIn11 },
                                            { "RemoteIn12", btnRemoteIn12 }, { "RemoteIn13", btnRemoteIn13 }, { "RemoteIn14", btnRemoteIn14 }, { "RemoteIn15", btnRemoteIn15 } };
                outputBtnList = new Dictionary<string, SelectableButton> { { "Out0", btnOut0 }, { "Out1", btnOut1 }, { "Out2", btnOut2 }, { "Out3", btnOut3 },
                                            { "Out4", btnOut4 }, { "Out5", btnOut5 }, { "Out6", btnOut6 }, { "Out7", btnOut7 }, { "Out8", btnOut8 }, { "Out9", btnOut9 },
                                            { "Out10", btnOut10 }, { "Out11", btnOut11 }, { "Out12", btnOut12 }, { "Out13", btnOut13 }, { "Out14", btnOut14 }, { "Out15", btnOut15 } };
            }
            
            // Buttons beyond the device's channels have no map entry: they are off.
            foreach (SelectableButton btn in grdBtns.Children.OfType<SelectableButton>())
                btn.IsEnabled = localBtnList.ContainsValue(btn) || remoteBtnList.ContainsValue(btn) || outputBtnList.ContainsValue(btn);

            // 将线路点亮
            if (rel != null)
            {
                // Only links whose DevGuid is the event's device count; the channel type picks the
                // map and ChanGuid must be one of its keys, e.g. a local link "LocalIn5" on a
                // four-channel device finds no key and is skipped.
                foreach (var dp in rel.ChanInfo)
                {
                    if (dp.DevGuid.Equals(dm.Guid))
                    {
                        if (dp.ChanType.Equals(DataDefine.LocalDataki0))
                        {
                            // Local(AEC/Mix)
                            string btnName = dp.ChanGuid;
                            if (localBtnList.ContainsKey(btnName))
                            {
                                // A heading gets its star on the first linked channel of its
                                // group; later matches see the star and leave the text alone.
                                if (!txtLocal.Text.EndsWith("*"))
                                    txtLocal.Text = "Local *";

                                localBtnList[btnName].IsSelected = true;
                            }
                        }
                        else if (dp.ChanType.Equals(DataDefine.RmtDataki0))
                        {
                            //Remote(AEC/Mix)
                            string btnName = dp.ChanGuid;
                            if (remoteBtnList.ContainsKey(btnName))
                            {
                                if (!txtRemote.Text.EndsWith("*"))
                                    txtRemote.Text = "Remote *";

                                remoteBtnList[btnName].IsSelected = true;
                            }
                        }
                        else if (dp.ChanType.Contains(DataDefine.AudioOutput))
                        {
                            //Mix Output
                            string btnName = dp.ChanGuid;
                            if (outputBtnList.ContainsKey(btnName))
                            {
                                if (!txtOutput.Text.EndsWith("*"))
                                    txtOutput.Text = "Output *";

                                outputBtnList[btnName].IsSelected = true;
                            }
                        }
                    }
                }
            }

            // Copies the device's cached automix and remote values into resources for the XAML;
            // btnAutoMix_Click writes the LocalData value into the same cache. SetLanguage runs
            // after this and for MixPro can replace the starred Local and Remote headings.
            AbstractDevice dev = CSysMess.GetDevByGuid(dm.Guid);
            Resources[DataDefine.LocalData] = dev.tempValue[DataDefine.LocalData].ToString();
            Resources[DataDefine.RmtData] = dev.tempValue[DataDefine.RmtData].ToString();

            // 设置语言
            SetLanguage();
        }
        /// <summary>Shows the group's first device: its channel links, automix and levels.</summary>
        public void ResetUIState(DevGroupInfo dgInfo)
        {
            // Only the device on channel 0 of the group is shown; a group without one, or whose
            // device has no relation entry under its full name, leaves the panel unchanged.
            DevByChannel dbc = dgInfo.GetDevByChannel(0);
            if (dbc == null || !CSysMess.GuidAndDevRel.TryGetValue(dbc.FullName, out DevRelatedInfo rel))
                return;
            // Reuses the event refresh with the relation's own device, so its guid filter still
            // applies: a device that is neither current nor mapped to it is not drawn.
            CSysMess_CurDeviceChanged(rel.Guid, rel, rel.Mess);
            AECSetFIRToUI(dbc);
        }

        /// <summary>The device's AEC and noise levels (G3SMDefine's blocks) in their boxes; showing them sends nothing.</summary>
        public void AECSetFIRToUI(DevByChannel dbc)
        {
            // Both blocks are read with the "ALL" selector from the device found by the channel's
            // full name; a missing block leaves its box as it was.
            DevMess dm = CSysMess.GetMessForGUID(dbc.FullName);
            ProAEC_Level_Set aec = HomeRules.Block<ProAEC_Level_Set>(dm, G3SMDefine.DM_AEC_FIN_ADDR, "ALL"), noise = HomeRules.Block<ProAEC_Level_Set>(dm, G3SMDefine.DM_ANC_FIN_ADDR, "ALL");
            // The handlers are detached while the indexes are set, so showing a stored level does
            // not send it back, and are reattached right after.
            comANELevel.SelectionChanged -= comANELevel_SelectionChanged;
            comNoiseLevel.SelectionChanged -= comNoiseLevel_SelectionChanged;
            // A stored level outside the box's items, e.g. 5 in a box of five items (0 to 4), is
            // not shown.
            if (aec != null && aec.Level < comANELevel.Items.Count)
                comANELevel.SelectIndex = (int)aec.Level;
            if (noise != null && noise.Level < comNoiseLevel.Items.Count)
                comNoiseLevel.SelectIndex = (int)noise.Level;
            comANELevel.SelectionChanged += comANELevel_SelectionChanged;
            comNoiseLevel.SelectionChanged += comNoiseLevel_SelectionChanged;
        }

        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            // Block changes get the same full refresh as a device change.
            CSysMess_CurDeviceChanged(guid, rel, dm);
        }
        // 设置语言
        public virtual void SetLanguage()
        {
            // Returns when there are no resources; otherwise it expects a current device.
            if (Resources == null)
                return;

            // Mix types other than MixPro get the localised AEC title; MixPro and every non-Mix
            // type get the fixed text "Gated Automix".
            if (CurMess.DevType.StartsWith(DataDefine.DevMixName) && CurMess.DevType != DevInfo.DevMixPro)
                Resources[DataDefine.AEC + DataDefine.Title] = Lang.FindResource("AEC");
            else
                Resources[DataDefine.AEC + DataDefine.Title] = "Gated Automix";

            // For MixPro, the Local and Remote headings take their resource texts when present,
            // which drops any star the refresh set.
            if (CurMess.DevType == DevInfo.DevMixPro)
            {
                if (Resources["GatedAmix_Connected_Local"] != null)
                    txtLocal.Text = Convert.ToString(Resources["GatedAmix_Connected_Local"]); ;

                if (Resources["GatedAmix_Connected_Remote"] != null)
                    txtRemote.Text = Convert.ToString(Resources["GatedAmix_Connected_Remote"]); ;
            }
        }
        // 重置
        internal void ResetButton()
        {
            // Every button in the grid is enabled and unselected here; the refresh then greys the
            // ones outside its maps.
            List<SelectableButton> btnList = grdBtns.Children.OfType<SelectableButton>().ToList();
            foreach (var btn in btnList)
            {
                btn.IsEnabled = true;
                btn.IsSelected = false;
            }
            // Headings go back to their unstarred resource texts, and the refresh adds stars again
            // for linked channels.
            txtLocal.Text = Resources["LOCAL_NODATA"].ToString();
            txtRemote.Text = Resources["Remote"].ToString();
            txtOutput.Text = Resources["Mix_Output"].ToString();
        }

        /// <summary>
        /// Local通道源选择
        /// </summary>
        private void LocalBtn_Click(object sender, RoutedEventArgs e)
        {
            // The button toggles its own selection. The map is then found by the button's content,
            // so that text must match a map key.
            SelectableButton btn = sender as SelectableButton;
            btn.IsSelected = !btn.IsSelected;
            string key = btn.Content.ToString();
            localBtnList[key].IsSelected = btn.IsSelected;

            // Only a master sends the change. On other devices the toggle is shown but not sent,
            // and the next refresh redraws from the stored links.
            if (CSysMess.CurDeviceIsMaster())
            {
                // 如果此通道物理连接则应设备映射
                CSysMess.DevMapConnect(CurMess,DevRel.DevSerialNO,DataDefine.LocalDataki0, btn.Id.ToString(), btn.IsSelected);
            }
        }

        /// <summary>
        /// Remote通道源选择
        /// </summary>  
        private void RemoteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as the local handler, with the remote map and the remote channel type.
            SelectableButton btn = sender as SelectableButton;
            btn.IsSelected = !btn.IsSelected;
            string key = btn.Content.ToString();
            remoteBtnList[key].IsSelected = btn.IsSelected;
            if (CSysMess.CurDeviceIsMaster())
            {
                // 如果此通道物理连接则应设备映射
                CSysMess.DevMapConnect(CurMess,DevRel.DevSerialNO,DataDefine.RmtDataki0, btn.Id.ToString(), btn.IsSelected);
            }
        }
        /// <summary>
        /// Mix输出通道
        /// </summary>
        private void OutputBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same flow again; every output button sends the channel type AudioOutput with 0
            // appended, and the button's Id names the channel.
            SelectableButton btn = sender as SelectableButton;
            btn.IsSelected = !btn.IsSelected;
            string key = btn.Content.ToString();
            outputBtnList[key].IsSelected = btn.IsSelected;

            if (CSysMess.CurDeviceIsMaster())
            {
                // 如果次通道物理连接则应设备映射
                CSysMess.DevMapConnect(CurMess,DevRel.DevSerialNO,DataDefine.AudioOutput + 0, btn.Id.ToString(), btn.IsSelected);
            }
        }
        /// <summary>
        /// 自动Mix控制
        /// </summary>
        private void btnAutoMix_Click(object sender, RoutedEventArgs e)
        {
            // On a device that is not a master, the click is ignored before the switch toggles.
            if (!CSysMess.CurDeviceIsMaster())
                return;
            btnAutoMix.IsChecked = !btnAutoMix.IsChecked;

            try
            {
                // The frame's routing fields are fixed numbers; only the single data byte changes,
                // 1 for on and 0 for off.
                CommData cd = new CommData();
                cd.FirstKi = 2;
                cd.FirstKo = 25;
                cd.TouchKi = 2;
                cd.TouchKo = 0;
                cd.MsgType = 0;
                cd.ModuleID = 0;
                cd.Data = new byte[] { (btnAutoMix.IsChecked == true ? (byte)(1) : (byte)0) };

                // 未连接情况
                if (!cd.Source_DevMess.ConnectType.Equals("CC-USB") && cd.Source_DevMess.FW != "Virtual" && cd.Source_DevMess.Guid.Equals(cd.Source_DevMess.InfoGUID))
                {
                    // Reached when the message's source device, as CommData gives it, is neither
                    // on CC-USB nor virtual and its Guid equals its InfoGUID; the user is asked to
                    // connect and nothing is sent or saved.
                    MessageBox.Show(Lang.FindResource("PlzConnectDevice").ToString());
                    return;
                }

                // 如果此设备为从机设备 则给主机设备发送消息  
                if (DevRel.Relateor != null)
                {
                    // A slave's block goes out with its master as the source device.
                    cd.Source_DevMess = DevRel.Relateor;
                }

                cd.Value = (btnAutoMix.IsChecked == true) ? 1 : 0;
                SocketMessageManager.SendMessage(cd);

                // After sending, the state is saved in memory and in the device's cache, which the
                // refresh reads back into the LocalData resource.
                CSysMess.SaveValueToMem(CurMess, DataDefine.LocalData, (btnAutoMix.IsChecked == true) ? 1 : 0);

                AbstractDevice dev = CSysMess.GetDevByGuid(CurMess.Guid);
                dev.tempValue[DataDefine.LocalData] = (btnAutoMix.IsChecked == true) ? 1 : 0;
            }
            catch (Exception ex)
            {
                // Any failure in building, sending or saving is only logged, and the switch keeps
                // its toggled state.
                DevOperate.LogRecord.LogError(string.Format("AEC Communication failure({0})", ex.Message));
            }
        }

        /// <summary>
        /// AEC等级
        /// </summary>
        private void comANELevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 不是主机，则不发送数据
            if (!CSysMess.CurDeviceIsMaster() || CurMess.DevType == DevInfo.DevMix || CurMess.DevType == DevInfo.DevMixPro)
                return;

            // Sent only when the device is a master and is neither Mix nor MixPro.
            DataDefine.SetAECLevel(comANELevel.SelectIndex);
        }
        // 噪声补偿
        private void comNoiseLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 不是主机，则不发送数据
            if (CurMess.DevType == DevInfo.DevMix || !CSysMess.CurDeviceIsMaster())
                return;

            // Unlike AEC levels, MixPro masters do send noise levels; only Mix and non-master
            // devices are skipped.
            DataDefine.SetNoiseLevel(comNoiseLevel.SelectIndex);
        }
    }
}
