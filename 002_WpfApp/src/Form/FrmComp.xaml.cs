using DevOperate;
using DevProperty;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Control;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmComp.xaml 的交互逻辑
    /// </summary>
    public partial class FrmComp : FrmBase
    {
        private Dictionary<string, SelectableButton> btnChanList = new Dictionary<string, SelectableButton>();
        private Dictionary<string, string> chanList = new Dictionary<string, string>();

        /// <summary>
        /// Threshold range per line: threshold -220..162, HPF1 -280..120, HPF2 -280..40.
        /// </summary>
        private Dictionary<string, decimal[]> thrdRange;//线对应范围
        double minValue, maxValue, virtualMinValue, virtualMaxValue;

        #region 属性

        /// <summary>
        /// The default value passed is the value ChanType has at static init.
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(String), typeof(FrmComp), ChanType);


        public static readonly DependencyProperty SliderBrushProperty = ControlExtend.RegisterProperty("SliderBrush", typeof(Brush), typeof(FrmComp), null);

        #endregion


        private List<string> unitList;
        private string[] linkChans = null;
        private Dictionary<string, Stack> dicStack = null;
        private Dictionary<string, Stack> dicRelStack = null;
        private System.Timers.Timer updateTimer = null;

        public FrmComp()
        {
            InitializeComponent();
            chanList = chText.ToDictionary();

            // Each array is {min, max} in dB.
            thrdRange = new Dictionary<string, decimal[]>() { { DevDefine.piThreshold, new decimal[] { -220, 162 } }, { DevDefine.piThresholdHPF1, new decimal[] { -280, 120 } }, { DevDefine.piThresholdHPF2, new decimal[] { -280, 40 } } };

            btnChanList.Add(chInLR, btnInLR);
            btnChanList.Add(chInL, btnInL);
            btnChanList.Add(chInR, btnInR);
            btnChanList.Add(chInMono, btnInMono);
            btnChanList.Add(chInSide, btnInSide);
            btnChanList.Add(chInMid, btnInMid);
            btnChanList.Add(chOutL, btnOutL);
            btnChanList.Add(chOutR, btnOutR);
            btnChanList.Add(chOutMono, btnOutMono);

            foreach (var item in btnChanList)
            {
                item.Value.Visibility = Visibility.Hidden;
            }


            minValue = -80;
            maxValue = 80;
            // The compressor only offers dB; TextToValue and ValueToText are identity functions
            // for that reason.
            unitList = new List<string> { chText.dB };
            sliderComp.ComboBox.ItemsSource = unitList;

            gridComp.Background = WpfApp.SystemSet.SysMess.BgColor;
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(FrmComp_IsVisibleChanged);

            SysMess.CurLanguageChanged += new CSysMess.DelegateCurLanguageChanged(CSysMess_CurLanguageChanged);
            CSysMess_CurLanguageChanged();

            dicStack = new Dictionary<string, Stack>() {
                { DevDefine.ptInputL1, new Stack() },
                { DevDefine.ptInputR1, new Stack() },
                { DevDefine.ptInputMono, new Stack() },
                { DevDefine.ptInputSide, new Stack() },
                { DevDefine.ptInputMid, new Stack() },
                { DevDefine.ptOutputL, new Stack() },
                { DevDefine.ptOutputR, new Stack() },
                { DevDefine.ptOutputMono, new Stack() }
            };
            dicRelStack = new Dictionary<string, Stack>() {
                { DevDefine.ptInputL1, new Stack() },
                { DevDefine.ptInputR1, new Stack() },
                { DevDefine.ptInputL2, new Stack() },
                { DevDefine.ptInputR2, new Stack() },
                { DevDefine.ptInputMono, new Stack() },
                { DevDefine.ptInputSide, new Stack() },
                { DevDefine.ptInputMid, new Stack() },
                { DevDefine.ptOutputL, new Stack() },
                { DevDefine.ptOutputR, new Stack() },
                { DevDefine.ptOutputMono, new Stack() }
            };
            // One-shot 300 ms timer; SliderCompRelease restarts it, so linked channels are synced
            // 300 ms after the last release change.
            updateTimer = new System.Timers.Timer(300);
            updateTimer.Enabled = false;
            updateTimer.AutoReset = false;
            updateTimer.Elapsed += UpdateTimer_Elapsed;
        }

        private void FrmComp_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                if (isInHadware)//Grid
                {
                    myGrid.UpdateForm(DevFind);
                    HideFirstLine();
                }
                else
                {
                    gridDesign.Visibility = Visibility.Visible;
                    myGrid.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                gridDesign.Visibility = Visibility.Collapsed;
            }
        }
        private void CSysMess_CurLanguageChanged()
        {
            sliderComp.ComboBox.ItemsSource = unitList;
        }

        /// <summary>
        /// Setting this also sets ChanType, and the button text overwrites the channel value.
        /// </summary>
        public string ChannelType
        {
            get { return (string)GetValue(ChannelTypeProperty); }
            set
            {
                SetValue(ChannelTypeProperty, value);
                ChanType = Channel;
                ChanType = btnComp.Content.ToString();
            }
        }

        /// <summary>
        /// Read-only alias for ChanType.
        /// </summary>
        public string Channel
        {
            get { return ChanType; }
        }

        public Brush SliderBrush
        {
            get { return (Brush)GetValue(SliderBrushProperty); }
            set { SetValue(SliderBrushProperty, value); }
        }

        #region 通用方法集

        #region (1.A值和S值转换)


        public double TextToValue(double val) { return val; }

        public double ValueToText(double val) { return val; }

        #endregion

        private void SliderComp_ComboBoxSelectedChanaged(int idx)
        {
            try
            {
                //值对应的索引被切换
                SysMess.SysSet.CompSelectIndex = idx;

                ChanType = Channel;
                string eng = chText.dict[btnComp.Content.ToString()];
                ChanType = eng;

                //重新获取界面数据
                ResetUI();
                ResetLine();
            }
            catch
            {
            }

        }



        /// <summary>
        /// Runs on the UI thread. Unlike the limiter there is no reseting flag, so slider handlers
        /// may fire during the rebuild.
        /// </summary>
        public void ResetUI()
        {
            this.Dispatcher.Invoke((Action)delegate
            {
                ResetSliderCompItems();
                string target = Channel;
                CheckSideLink(ref target);

                if(isInHadware)
                {
                    myGrid.UpdateForm(devInfo, myGrid.FeatherType == FeatherType.MDP? DevFind.DeviceIndex: -1);
                    HideFirstLine();
                    myGrid.BackReason -= MyGrid_BackReason;
                    myGrid.BackReason += MyGrid_BackReason;

                    DevMess mess = deFind.pickMess;
                    if (myGrid != null && mess != null)
                    {
                        for (int i = 0; i < myGrid.DoubleGridList.Count; i++)
                        {
                            Param para = myGrid.DoubleGridList[i].para.Clone();
                            if (rel != null && rel.Count > 0)
                                if (!OpDevBase.CheckReleaceParaObj(myGrid.DoubleGridList[i].para))
                                    continue;
                            // Unlike the limiter, L2 and R2 targets are treated as their side too.
                            if (target == DevDefine.ptInputL1 || target == DevDefine.ptInputL2)
                            {
                                if (para.nClass == DevDefine.ptInputR2)
                                    para.nClass = DevDefine.ptInputL2;
                                else if (para.nClass == DevDefine.ptInputR1)
                                    para.nClass = DevDefine.ptInputL1;
                            }
                            else if (target == DevDefine.ptInputR1 || target == DevDefine.ptInputR2)
                            {
                                if (para.nClass == DevDefine.ptInputL2)
                                    para.nClass = DevDefine.ptInputR2;
                                else if (para.nClass == DevDefine.ptInputL1)
                                    para.nClass = DevDefine.ptInputR1;
                            }
                            else if (rel == DevRelatedInfo.Fail)
                            {
                                if (para.nClass == DevDefine.ptInputL2)
                                    para.nClass = DevDefine.ptInputL1;
                                else if (para.nClass == DevDefine.ptInputR2)
                                    para.nClass = DevDefine.ptInputR1;
                            }
                            OpDevViewToGui.SetCompButtonEnable(Channel, myGrid.DoubleGridList[i].grid, para.para, para.gNode, false);
                        }

                    }

                    UpdateSliderComp();
                }
                else
                {
                    UpdateDataGrid dg = new UpdateDataGrid();

                    dg.UpdateForm(gridDesign, DevDefine.piRatio, target, chantype: ChanType == FeatherType.TCL ? ProductAttribute.TCLChannelStereo : null);
                    if(dg.myGridList.Count >0)
                        gridDesign.CurrentGrid = dg.myGridList[0];

                    dg.BackReason += Dg_BackReason;

                    dg.ThenByDown();
                    float val = dg.GetCompEnable(target);
                    // Offline: applies the enable state read from the grid, without linking.
                    SetCompressBypass(ChanType, target, (uint)val, false);
                }

                base.EndOpate();

                ResetButton();
            });
        }
        private void UpdateSliderComp()
        {
            if (Channel == null)
                return;

            string target = Channel;
            string single = target;
            CheckSideLink(ref target);
            string parent = null;
            int mdpIndex = 0;
            Regex reg = null;
            if (isInHadware)
            {
                if (single.StartsWith(DevDefine.ptInput))
                {
                    switch (single[1])
                    {
                        case 'L':
                            single = DevDefine.ptInputL1;
                            break;
                        case 'R':
                            single = DevDefine.ptInputR1;
                            break;
                        default:
                            single = DevDefine.pt_INPUT + single[1];
                            break;
                    }
                }
                parent = SubOut.GetParentGuid(single);
                mdpIndex = FeatherType == FeatherType.MDP ? deFind.pickMess.DeviceIndex : -1;
                reg = new Regex("\\." + deFind.pickMess.FeatherType + "\\((\\d+)");
            }
            else
            {
                parent = devInfo.GUID;
            }

            UpdateDataGrid dg = new UpdateDataGrid();


            // MDP sub-index orders for recg and ProCompressor channels; they must be set before
            // UpdateForm.
            if (Device.Mess.FeatherType == FeatherType.MDP)
            {
                if (ChanType == FeatherType.recg)
                    dg.SetMdpIndex2(new int[] { 1, 7, 3, 5 });
                else if (ChanType == FeatherType.ProCompressor)
                    dg.SetMdpIndex2(new int[] { 1, 4, 2, 3 });
            }

            dg.UpdateForm(isInHadware ? DevFind : gridDesign, DevDefine.pt_CTEMP, target);

            if (dg.Count == 0)
                return;

            dg.ReceiveParamEqual(DevDefine.pt_VTEMP, target);
            dg.ReceiveParamEqual(DevDefine.ptThresholdHPF1, target);
            dg.ReceiveParamEqual(DevDefine.ptThresholdHPF2, target);


            if (dg.dpr.FeatherType == FeatherType.MDP)
            {
                if (Channel.ContainStr("ProCompAdv"))
                {
                    dg.ReceiveParamEqual(DevDefine.pt_DPK_AT_V_x);
                    dg.ReceiveParamEqual(DevDefine.pt_DPK_RL_V_x);
                }

                if (ChanType == Device.Basic.Channel.Deesser)
                    dg.ReceiveParamEqual(DevDefine.pt_RATIO);
                else
                {
                    dg.ReceiveParamEqual(DevDefine.ptRatio);
                }
                // Deesser and Sidechain get no attack/release rows. Linkwitz attack is not tied to
                // a device index.
                if (ChanType != Device.Basic.Channel.Deesser && ChanType != Device.Basic.Channel.Sidechain)
                {
                    dg.ThenByCustom(DevDefine.ptRelease, null, reg, parent, mdpIndex);
                    dg.ThenByCustom(DevDefine.ptAttack, null, reg, parent, ChanType == Device.Basic.Channel.Linkwitz ? -1 : mdpIndex);
                }

                if (ChanType == FeatherType.TCL)//ATT开启后 threshold修改最大最小值
                    dg.ThenByCustom(DevDefine.ptThreshold);
            }
            else
            {
                if (ChanType == Device.Basic.Channel.Deesser)
                    dg.ReceiveParamEqual(DevDefine.pt_RATIO, target);
                else
                {
                    dg.ReceiveParamEqual(DevDefine.ptRatio, target);
                    dg.ReceiveParamEqual(DevDefine.ptAttack, target);
                }
                dg.ReceiveParamEqual(DevDefine.ptRelease, target);

            }


            if (deFind == null || deFind.pickMess == null)
                dg.ThenByDevice(DevDefine.piGain, -1);
            else
                dg.ThenByDevice(DevDefine.piGain, deFind.pickMess.DeviceIndex);

            if (deFind == null || deFind.pickMess == null)
                dg.ThenByDevice(DevDefine.piThreshold, -1);
            else
            {
                // These outputs and mono inputs always read threshold from device index -1.
                if (target == DevDefine.ptOutputL || target == DevDefine.ptOutputMono || 
                    target == DevDefine.ptOutputR || target == DevDefine.ptInputMid ||
                    target == DevDefine.ptInputMono)
                    dg.ThenByDevice(DevDefine.piThreshold, -1);
                else
                    dg.ThenByDevice(DevDefine.piThreshold, deFind.pickMess.DeviceIndex);
            }
            // Connection hidden: the threshold is clamped to -140..60. Collapsed: the threshold
            // max/min is driven by the controller.
            if (sliderComp.ConnectVisibility != Visibility.Visible)
            {
                if (sliderComp.ConnectVisibility == Visibility.Hidden)
                {
                    dg.ReceiveParamEqual(DevDefine.ptConnectChannel);
                    object tag = dg.SetMinMax(DevDefine.ptThreshold, -140, 60);

                    if (tag != null)
                    {
                        dg.PickCustom(DevDefine.ptThreshold, null, chTag: tag);
                    }
                }
                else
                {
                    dg.UpdateParamEqual(DevDefine.ptThreshold, "ptThreshold");

                    dg.ThenByUMC(deFind == null || deFind.pickMess == null ? 0 : deFind.pickMess.DeviceIndex,
                        new UpdateMaxMinController()
                        {
                            chan = this.Channel,
                            propGrid = this,
                            canTag = "ptThreshold",
                            cs = ComboBox_SelectionChanged
                        }, reg, parent);


                }
            }

            if (ChanType == FeatherType.ADEA)
            {
                dg.ReceiveParamEqual(DevDefine.piThreshold, target);
            }
            else
            {
                dg.ReceiveParamEqual(DevDefine.piThreshold, target, chantype: ChanType == FeatherType.ProCompressor ? ProductAttribute.ProCompChange : null);
            }


            OpDevViewToGui.SetDataGridCompThreshold(target, ChanType, deFind == null || deFind.pickMess == null ? -1 : deFind.pickMess.DeviceIndex, dg, dg.dpr.FeatherType == FeatherType.MDP);

            // Only FBA devices supporting that firmware get the server-side threshold command.
            if (ChanType == FeatherType.FBA && SysMess.SysSet.SupportVersion("v2.0.4.71"))
            {
                OpDevViewToView.SetDataGridCompThresholdServer(sliderComp.TB, virtualMaxValue, false);
            }

            dg.BackReason -= Dg_BackReason;
            dg.BackReason += Dg_BackReason;
        }

        private void SliderResetLine(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (E_Thumb == null || E_Thumb.IsDragging == false)
                ResetLine();
        }

        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            GetLinkInfo(DevDefine.piRelease);
        }

        /// <summary>
        /// Syncs one field (para) to each linked MDP channel except the current one. Called from
        /// the timer thread.
        /// </summary>
        private void GetLinkInfo(string para)
        {
            linkChans = OpDevBase.GetLinkChans("MDP", Channel);
            int time = 0;
            foreach (var item in linkChans)
            {
                if (item == Channel)
                    continue;
                DevMess mess = deFind.BackReason(SubOut.GetParentGuid(item)).mess;
                Param p = mess.GetPara(item, DevDefine.pt_CTEMP, para);
                OpDevViewToGui.SetParamAftReadFromDev(item, para, p, ref time, null, false);
            }
        }

        private void SliderKnee_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OpDevViewToGui.SetDataGridComp(Channel, DevDefine.ptKnee, DevDefine.piCkneeK16, (int)sliderKnee.SliderValue);
            SliderResetLine(sender, e);
        }

        private void SliderAttack_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A null event is a read request from ResetLine: the slider is reloaded from the view
            // and nothing is written.
            if (e == null)
            {
                sliderAttack.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptAttack, DevDefine.piAttack);
                return;
            }
            OpDevViewToGui.SetDataGridComp(Channel, DevDefine.pt_DPK_AT_V_x, (int)sliderAttack.SliderValue);
            SliderResetLine(sender, e);
        }

        private void SliderCompRelease_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OpDevViewToGui.SetDataGridComp(Channel, DevDefine.pt_DPK_RL_V_x, (int)sliderCompRelease.SliderValue);
            // Stop then Start restarts the 300 ms delay, so only the last change in a burst syncs
            // the linked channels.
            updateTimer.Stop();
            updateTimer.Start();
            SliderResetLine(sender, e);
        }

        private void SliderRatio_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SliderResetLine(sender, e);
        }

        private void SliderComp_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SliderResetLine(sender, e);
        }

        protected override void OnInChannelChanged()
        {
            ResetUI();
        }

        protected override void OnOutChannelChanged()
        {
            ResetUI();
        }

        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            ResetUI();
        }

        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            ResetUI();
        }

        public void ResetButton()
        {
            btnCompEnable.IChecked = (decimal)Channel[DevDefine.piViaEC] != 0;
            if (isInHadware)
            {
                if (btnCompEnable.Enable)
                    OpDevViewToView.SetDataGridCompCommandCancel(btnCompEnable);
            }
        }

        public void ResetSmallComp()
        {
            UpdateSliderComp();
        }
        /// <summary>
        /// The combo is reset with the list before it is cleared and refilled, so the list always
        /// ends with only dB.
        /// </summary>
        private void ResetSliderCompItems()
        {
            OpDevBase.ResetComboBox(sliderComp.ComboBox, (int)SysMess.SysSet.CompSelectIndex, unitList, ref SelectText);

            unitList.Clear();
            unitList.Add(chText.dB);
        }
        private void ResetLine()
        {
            if (!isInHadware)
            {
                // The third argument carries the release value in the gain slot on purpose.
                OpDevViewToView.ResetPointsCutlineGUI(chart, sliderComp.SliderValue,        //阈值
                    sliderComp.SliderValue + sliderRatio.SliderValue,           //压缩比
                    sliderCompRelease.SliderValue,                              //GAIN故意传出Release值
                    sliderAttack.SliderValue,                                   //ATTACK
                    sliderKnee.SliderValue,                                     //KNEE
                    Channel);

                // With a connection shown, only the first point is drawn.
                if (sliderComp.ConnectVisibility == Visibility.Visible)
                    chart.SetPoints(new System.Windows.Point[] { chart.ArrayPoint[0] });

            }


            if (myGrid.Visibility == Visibility.Visible)
            {
                if (DevDefine.pt_VTEMP == Channel)
                {
                    chart.Visibility = Visibility.Hidden;
                }
                else if (myGrid.DoubleGridList.Count == 0)
                    chart.Visibility = Visibility.Hidden;
                else
                {
                    chart.Visibility = Visibility.Visible;
                    btnCompEnable.Enable = true;

                    if (sliderAttack.Visibility == Visibility.Visible)
                        //隐藏FBA部分UI控件时不响应读取
                        SliderAttack_SliderValueChanged(null, null);
                }
            }
        }

        #endregion

        /// <summary>
        /// In the hardware path, val is computed but not sent; only ThenByUMC(0) runs.
        /// </summary>
        private void btnCompEnable_Click(object sender, RoutedEventArgs e)
        {
            if (OpenFlag)
            {
                bool on = btnCompEnable.IChecked;//true关
                uint num;
                if (on)
                {
                    num = 1;
                }
                else
                {
                    num = 0;
                }

                SetCompressBypass(ChanType, this.Channel, num);
            }
            else
            {
                if (isInHadware)
                {
                    UpdateDataGrid dg = new UpdateDataGrid();
                    dg.UpdateForm(DevFind, DevDefine.pt_CTEMP);
                    dg.ThenByDown();
                    string g = dg.GetBeStringValue(Device.Basic.Channel.CorrectOutput(Channel));
                    float val = (string.IsNullOrWhiteSpace(g)? 0 : float.Parse(g)) - (btnCompEnable.IChecked == true ? 0 : 1);
                    dg.ThenByUMC(0);
                }
                else
                {
                    UpdateDataGrid dg = new UpdateDataGrid();
                    dg.SetComp(ChanType, Channel, DevDefine.piViaEC, btnCompEnable.IChecked==true? 1f : 0f);
                    dg.Update();
                    SetCompressBypass(ChanType, Channel, btnCompEnable.IChecked == true ? 1U : 0U);//本身联动
                }
            }
        }

        internal void SetCompressBypass(string chantype, string channel, uint val, bool chanLink = true)
        {
            try
            {
                // A value of 1 means bypass, so the button is unchecked.
                if (val == 1U)//关
                {
                    btnCompEnable.IChecked = false;
                }
                else//开
                {
                    btnCompEnable.IChecked = true;
                }
                ResetLine();

                if (!isInHadware)
                {
                    OpDevViewToView.SetCompres(chantype, channel, val);
                }
                else
                {
                    if(chanLink && btnCompEnable.Enable)
                        OpDevViewToView.SetDataGridCompCommandCancel(btnCompEnable);
                }

            }
            catch (Exception err)
            {
                System.Windows.MessageBox.Show(DevOperate.OpDevBase.DevErrInfo + err.Message, "SetComressBypass");
            }
        }


        #region (2.控件初始化动作)

        private void chart_PointMoved(int idx, Point pos, bool update)
        {
            if(idx == 0)
            {
                // Threshold = X of point 0 minus the ratio; for example X 30 with ratio 4 gives
                // 26, and X -6 with ratio 4 gives -10.
                int val = (int)(pos.X - (int)Math.Round(sliderRatio.SliderValue, halfNum, MidpointRounding.AwayFromZero));
                OpDevViewToGui.SetDataGridComp(Channel, DevDefine.piThreshold, val);//直接修改
                ResetSliderCompItems();
                UpdateSliderComp();
            }
            else if(idx == 1)
            {
                // An X of exactly 0 is ignored. Otherwise ratio = X minus the threshold; for
                // example X 30 with threshold 26 gives 4.
                if (pos.X == 0)
                    return;
                int val = (int)(Math.Round(pos.X - sliderComp.SliderValue, halfNum, MidpointRounding.AwayFromZero));
                OpDevViewToGui.SetDataGridComp(Channel, DevDefine.piRatio, val);
                ResetSliderCompItems();
                UpdateSliderComp();
            }
            else if (idx == 2)
            {
                OpDevViewToGui.SetDataGridComp(Channel, DevDefine.pt_DPK_RL_V_x, (int)pos.X);//直接修改
                if(update)
                    sliderCompRelease.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptRelease, DevDefine.piRelease);
            }
            else if(idx == 3)
            {
                OpDevViewToGui.SetDataGridComp(Channel, DevDefine.pt_DPK_AT_V_x, (int)pos.X);
                if (update)
                    sliderAttack.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptAttack, DevDefine.piAttack);
            }
            else if (idx == 4)
            {
                OpDevViewToGui.SetDataGridComp(Channel, DevDefine.ptKnee, DevDefine.piCkneeK16, (int)pos.X);
                if (update)
                    sliderKnee.SliderValue = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptKnee, DevDefine.piCkneeK16);
            }

            ResetLine();
        }
        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
            if (isInHadware)
            {
                if ((sender as SelectableButton).Content.ToString() != btnChanList[Channel].Content.ToString())
                    (sender as SelectableButton).IsSelected = false;
            }
            else
                this.SelectedButton = (sender as SelectableButton);
            btnChanList[Channel].IsSelected = true;

        }

        #endregion
    }
}
