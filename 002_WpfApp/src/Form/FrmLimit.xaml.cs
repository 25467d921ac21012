using DevOperate;
using DevProperty;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfApp.Control;

namespace WpfApp.Form {
    /// <summary>
    /// FrmLimit.xaml 的交互逻辑
    /// </summary>
    public partial class FrmLimit : FrmBase {

        /// <summary>
        /// Maps each channel key to its selector button; SelectableButton_Click indexes it by
        /// Channel, so Channel must be one of the nine keys added in the constructor.
        /// </summary>
        private Dictionary<string, SelectableButton> btnChanList = new Dictionary<string, SelectableButton>();
        private Dictionary<string, string> chanList = new Dictionary<string, string>();

        private bool reseting = false;
        public string unit = null;

        /// <summary>
        /// 用于联动同MDP通道
        /// </summary>
        private string[] linkChans = null;
        /// <summary>
        /// Per-channel stacks keyed by DevDefine port names; dicRelStack also holds the L2/R2
        /// inputs, so release-time history can be kept for those while dicStack cannot.
        /// </summary>
        private Dictionary<string, Stack> dicStack = null;
        private Dictionary<string, Stack> dicRelStack = null;
        /// <summary>
        /// One-shot 300 ms timer (AutoReset false): each Start fires Elapsed once, on a thread-pool
        /// thread rather than the UI thread.
        /// </summary>
        private System.Timers.Timer updateTimer = null;
        private List<string> unitList;

        public FrmLimit() {
            InitializeComponent();
            chanList = chText.ToDictionary();
            btnChanList.Add(chInLR, btnInLR);
            btnChanList.Add(chInL, btnInL);
            btnChanList.Add(chInR, btnInR);
            btnChanList.Add(chInMono, btnInMono);
            btnChanList.Add(chInSide, btnInSide);
            btnChanList.Add(chInMid, btnInMid);
            btnChanList.Add(chOutL, btnOutL);
            btnChanList.Add(chOutR, btnOutR);
            btnChanList.Add(chOutMono, btnOutMono);

            // All channel buttons start hidden; selection is still kept in step through
            // btnChanList in SelectableButton_Click.
            foreach (var item in btnChanList) {
                item.Value.Visibility = Visibility.Hidden;
            }

            gridLimit.Background = WpfApp.SystemSet.SysMess.BgColor;
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(FrmLimit_IsVisibleChanged);

            SysMess.CurLanguageChanged += new CSysMess.DelegateCurLanguageChanged(CSysMess_CurLanguageChanged);
            // Called once directly so the unit list is bound before the first language change ever
            // fires.
            CSysMess_CurLanguageChanged();
            // The order of this list is what SysSet.LimitSelectIndex points into; ResetComboBox
            // wraps the stored index with modulo Count, so reordering or adding units changes
            // which unit a saved index selects.
            unitList = new List<string> { chText.dB, chText.mW, chText.V, chText.dBV, chText.dBu };
            sliderLimit.ComboBox.ItemsSource = unitList;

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
            updateTimer = new System.Timers.Timer(300);
            updateTimer.Enabled = false;
            updateTimer.AutoReset = false;
            updateTimer.Elapsed += UpdateTimer_Elapsed;
        }

        /// <summary>
        /// On show, the hardware path refreshes the grid from the live device; offline, the design
        /// grid is shown in place of myGrid. On hide only the design grid is collapsed.
        /// </summary>
        private void FrmLimit_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (this.IsVisible) {
                if (isInHadware)//Grid
                {
                    myGrid.UpdateForm(DevFind);
                    HideFirstLine();
                } else {
                    gridDesign.Visibility = Visibility.Visible;
                    myGrid.Visibility = Visibility.Collapsed;
                }
            } else {
                gridDesign.Visibility = Visibility.Collapsed;
            }
        }

        private void CSysMess_CurLanguageChanged() {
            sliderLimit.ComboBox.ItemsSource = unitList;
        }


        /// <summary>
        /// Converts the value entered in the selected unit back for the device; dB passes through
        /// unchanged. The mW branch passes 8 as the second argument of the conversion helper.
        /// </summary>
        public double TextToValue(double val) {
            if (unit == chText.dBu)
                return OpDevBase.DBuToDB(val, out double v).dB;
            else if (unit == chText.dBV)
                return OpDevBase.DBToDBu(val).dBu;
            else if (unit == chText.mW)
                return OpDevBase.DBuToW(val, 8).dBu;
            else if (unit == chText.V)
                return OpDevBase.DBuToV(val).dBu;
            else//dB
            {
                return val;
            }
        }
        /// <summary>
        /// The chan argument is not read; the result is the same as the single-argument overload.
        /// </summary>
        public double ValueToText(double val, string chan) {
            if (unit == chText.dBu)
                return OpDevBase.DBToDBu(val).dBu;
            else if (unit == chText.dBV)
                return OpDevBase.DBToDBuV(val).dBu;
            else if (unit == chText.mW)
                return OpDevBase.WToDBu(val, 8).dBu;
            else if (unit == chText.V)
                return OpDevBase.VToDBu(val).dBu;
            else//DB
            {
                return val;
            }
        }
        public double ValueToText(double val) {
            if (unit == chText.dBu)
                return OpDevBase.DBToDBu(val).dBu;
            else if (unit == chText.dBV)
                return OpDevBase.DBToDBuV(val).dBu;
            else if (unit == chText.mW)
                return OpDevBase.WToDBu(val, 8).dBu;
            else if (unit == chText.V)
                return OpDevBase.VToDBu(val).dBu;
            else//DB
            {
                return val;
            }
        }

        /// <summary>
        /// Pushes a changed release time. Returns early while ResetUI is repopulating (reseting) so
        /// the repopulated values are not echoed back as edits, and also when the form is not open.
        /// </summary>
        private void SliderResetLine(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (reseting)
                return;

            if (!OpenFlag) return;
            if (isInHadware) {
                base.StartOpate();
                //判断当前Channel
                string guid = SubOut.GetParentGuid(Channel);
                DevMess mess = this.deFind.BackReason(guid).mess;
                if (rel.TopInput.Device && rel.TopInput.Type && rel.TopInput.Mess)
                    mess = rel.TopInput.Mess;
                object param = mess.GetParamValue(Channel, Channel, DevDefine.ptLimit, DevDefine.piSetReleaseTime);

                // Length passed with the order: 80 by default, 20 when no release-time param can
                // be found, 1000 when an MDP sub-channel param is found.
                int len = 80;
                if (param == null)//MDP
                {
                    if (mess.FeatherType == FeatherType.MDP) {
                        // Stereo input names are folded onto their first pair: any input whose
                        // second character is 'L' maps to ptInputL1, 'R' to ptInputR1, anything
                        // else to pt_INPUT plus that character. The same mapping is repeated in
                        // UpdateSliderLimit and btnLimitEnable_Click; keep them in step.
                        string single = Channel;
                        if (single.StartsWith(DevDefine.ptInput)) {
                            switch (single[1]) {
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
                        param = mess.GetParamValue(single, Channel, DevDefine.ptLimit, DevDefine.piSetReleaseTime);
                        if (param == null)
                            len = 20;
                        else {
                            len = 1000;
                            // With MDP the lookup returns an array indexed by DeviceIndex; only a
                            // Param at that index is unwrapped.
                            if (param is Array array) {//如果有MDP，为array
                                if (array.GetValue(mess.DeviceIndex) is Param param2)
                                    param = param2.paramValue;
                            } else if (param is Param param3)
                                param = param3.paramValue;
                        }

                    } else
                        len = 20;
                }
                // The top of the channel's stack is the last value pushed; if it equals the slider
                // value, this change was raised by our own write and is skipped.
                decimal val = sliderLimitRelease.SliderValue;
                //缓冲池中末尾数据与这次操作结果一致，则不进行操作
                //末尾值为由Down操作引起的变化
                if (dicRelStack[Channel].Count > 0 && (decimal)dicRelStack[Channel].Peek() == val) {
                    return;
                }
                // A decimal param is compared directly. Otherwise the stored value is treated as
                // tenths: 10 * param is compared with the slider value, so param 2.5 with a slider
                // value from 25 up to just under 26 counts as no change. A param that is neither
                // decimal nor convertible to decimal throws here.
                if (param is decimal d) {
                    if (d == val)
                        return;
                } else {
                    if (val - 10 * (decimal)param >= 0 && val - 10 * (decimal)param < 1)
                        return;
                }

                // The handler is detached so the write-back on the next lines does not re-enter
                // this method; it is attached again after the order is queued.
                sliderLimitRelease.SliderValueChanged -= SliderLimitRelease_SliderValueChanged;
                //先Up操作标明到Up值
                param = mess.GetParamValue(Channel, Channel, DevDefine.ptLimit, DevDefine.piSetReleaseTime);
                // Two pushes: first the value currently on the device, then the new value, so the
                // next Peek sees the new value and the guard above drops the echo.
                dicRelStack[Channel].Push(param);
                SetLimitValue(rel, Channel, (double)OpDevBase.TryParse(param));
                dicRelStack[Channel].Push(val);
                sliderLimitRelease.SliderValue = val;

                OpDevBase.SetRealMessView(guid, Channel, Channel, DevDefine.ptLimit, DevDefine.piSetReleaseTime, val);
                AddOrder(new Param(guid, "Hardware", Channel, DevDefine.ptLimit, DevDefine.piSetReleaseTime, val, len, OpDevBase.noChecks));
                sliderLimitRelease.SliderValueChanged += SliderLimitRelease_SliderValueChanged;


            } else {
                // Offline: the value is written into the design grid and then read back down.
                UpdateDataGrid dg = new UpdateDataGrid();
                dg.SetLimit(Channel, DevDefine.piSetReleaseTime, (float)sliderLimitRelease.SliderValue);
                dg.Update();
                dg.ThenByDown();
            }
        }

        /// <summary>
        /// Raised on a timer thread; GetLinkInfo touches device messages from there.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e) {
            GetLinkInfo(Channel, DevDefine.piSetReleaseTime);
        }

        /// <summary>
        /// Copies the release time to every linked MDP channel except the current one. Note that
        /// the local linkChans hides the field of the same name. The reads always use
        /// piSetReleaseTime; para names only the target field passed on.
        /// </summary>
        private void GetLinkInfo(string channel, string para) {
            string[] linkChans = OpDevBase.GetLinkChans("MDP", channel);
            int time = 0;
            foreach (var item in linkChans) {
                if (item == Channel)
                    continue;
                DevMess mess = deFindMDP.BackReason(SubOut.GetParentGuid(item)).mess;
                Param p = mess.GetPara(item, DevDefine.ptLimit, DevDefine.piSetReleaseTime);
                OpDevViewToGui.SetParamAftReadFromDev(item, para, p, ref time, null, false);
            }
        }

        private void SliderLimitRelease_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            // Only reacts once the thumb is released, so a drag sends one order instead of one per
            // step.
            if (E_Thumb == null || E_Thumb.IsDragging == false)
                if (reseting == false) {
                    SliderResetLine(sender, e);
                    GetLinkInfo(Channel, DevDefine.piSetReleaseTime);
                }
        }

        /// <summary>
        /// Slider range per unit; default is 0 to 100, and dB widens the minimum to -200. The dBV
        /// and dBu limits differ slightly because of the offset between the two scales.
        /// </summary>
        public void GetLimitValue(string chan, string unit, out double min, out double max) {
            min = 0; max = 100;
            if (unit == chText.dB) {
                min = -200;
            } else if (unit == chText.mW) {
                min = 0.000001;
                max = 100000000;
            } else if (unit == chText.V) {
                min = 0.000006;
                max = 100000;
            } else if (unit == chText.dBV) {
                min = -223.0539;
                max = 162.9382;
            } else if (unit == chText.dBu) {
                min = -223.0401;
                max = 162.9512;
            }
        }
        public void ResetSmallLimit(bool resetAmpText) {
            UpdateSliderLimit(resetAmpText);
        }
        /// <summary>
        /// Called from ResetLine with null arguments; that call is ignored here, which stops
        /// ResetLine and this handler from calling each other forever.
        /// </summary>
        private void SliderLimit_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (e != null && (E_Thumb == null || E_Thumb.IsDragging == false)) {
                ResetLine();
            }
        }

        /// <summary>
        /// Applies the limit slider value to the unit's device item. The slider value is shifted by
        /// DeviceNum, rounded to halfNum places, converted by TextToValue and rounded to one place;
        /// a NaN result is dropped. Any exception is shown in a message box rather than thrown.
        /// </summary>
        public void SetLimitValue(DevRelatedInfo rel, string channel, double old) {
            try {
                if (rel == DevRelatedInfo.Fail)
                    return;
                if (rel.Type && rel.Mess && rel.Device) {
                    DevInfo dev = rel.OutputDev(channel);
                    // Walks the device tree: first child, then the child at unitChanIndex, then
                    // its first child. Each index must exist or the catch below shows the error.
                    DevItem dmdp = dev.DeviceList[0];
                    DevItem dm = dmdp.DeviceList[unitChanIndex];
                    DevItem da = dm.DeviceList[0];
                    DevMess mess = this.deFind.BackReason(dev.GUID).mess;
                    double target = 0;
                    target = sliderLimit.SliderValue;//获取当前下限界面数值
                    double val = Math.Round(target - rel.DeviceNum, halfNum, MidpointRounding.AwayFromZero);//换算到设备值
                    val = Math.Round((double)TextToValue(val), 1, MidpointRounding.AwayFromZero);
                    if (double.IsNaN(val)) {
                        return;
                    }
                    int size = rel.LinkCount(dmdp.FeatherType);


                    OpDevViewToGui.SetLimitDevData(dm, da, val, old);
                    SetLimitEnable(dm, da, val);
                }
            } catch (Exception err) {
                System.Windows.MessageBox.Show(err.Message);
            }

        }

        protected override void OnInChannelChanged() {
            ResetUI(false);
        }

        protected override void OnOutChannelChanged() {
            ResetUI(false);
        }

        public void UpdateBind(string chanType) {
            ChannelType = chanType;
        }

        /// <summary>
        /// Stores the new unit index, then rebuilds the UI so every value is shown in the new unit.
        /// Errors are swallowed, so a failed lookup in chText.dict leaves the old UI.
        /// </summary>
        private void SliderLimit_ComboBoxSelectedChanaged(int idx) {
            try {
                //值对应的索引被切换
                SysMess.SysSet.LimitSelectIndex = idx;

                // ChanType is set twice; the second assignment from chText.dict wins.
                ChanType = Channel;
                string eng = chText.dict[btnLimit.Content.ToString()];
                ChanType = eng;

                //重新获取界面数据
                ResetUI(false);
                ResetLine();
            } catch {
            }
        }

        /// <summary>
        /// Marshals the whole rebuild onto the UI thread, because it can be reached from device
        /// callbacks. reseting stays true across it so the slider handlers ignore the values set
        /// here.
        /// </summary>
        public void ResetUI(bool resetAmpText) {
            this.Dispatcher.Invoke((Action)delegate {
                reseting = true;
                ResetSliderLimitItems();
                string target = Channel;

                if (isInHadware) {
                    myGrid.UpdateForm(devInfo, myGrid.FeatherType == FeatherType.MDP ? DevFind.DeviceIndex : -1);
                    HideFirstLine();
                    // Detach then attach, so repeated resets leave a single handler.
                    myGrid.BackReason -= MyGrid_BackReason;
                    myGrid.BackReason += MyGrid_BackReason;

                    DevMess mess = deFind.pickMess;
                    if (myGrid != null && mess != null) {
                        for (int i = 0; i < myGrid.DoubleGridList.Count; i++) {
                            Param para = myGrid.DoubleGridList[i].para.Clone();
                            if (rel != null && rel.Count > 0)
                                if (OpenFlag && !OpDevBase.CheckReleaceParaObj(myGrid.DoubleGridList[i].para))
                                    continue;

                            // When the current channel is L1 or R1, grid params of the opposite
                            // side are renamed to this side before the button state is set. With
                            // no relation the L2/R2 entries fall back to L1/R1.
                            if (target == DevDefine.ptInputL1) {
                                if (para.nClass == DevDefine.ptInputR2)
                                    para.nClass = DevDefine.ptInputL2;
                                else if (para.nClass == DevDefine.ptInputR1)
                                    para.nClass = DevDefine.ptInputL1;
                            } else if (target == DevDefine.ptInputR1) {
                                if (para.nClass == DevDefine.ptInputL2)
                                    para.nClass = DevDefine.ptInputR2;
                                else if (para.nClass == DevDefine.ptInputL1)
                                    para.nClass = DevDefine.ptInputR1;
                            } else if (rel == DevRelatedInfo.Fail) {
                                if (para.nClass == DevDefine.ptInputL2)
                                    para.nClass = DevDefine.ptInputL1;
                                else if (para.nClass == DevDefine.ptInputR2)
                                    para.nClass = DevDefine.ptInputR1;
                            }
                            OpDevViewToGui.SetLimitButtonEnable(Channel, myGrid.DoubleGridList[i].grid, para.para, para.gNode, false);
                        }

                    }

                } else {
                    UpdateDataGrid dg = new UpdateDataGrid();

                    // Offline path: the design grid is filled for the channel, and the enable
                    // state read from it is applied without linking (chanLink false).
                    dg.UpdateForm(gridDesign, DevDefine.piFreqRsp, target, chantype: ChanType == FeatherType.TCL ? ProductAttribute.TCLChannelStereo : null);

                    if (dg.myGridList.Count > 0)
                        gridDesign.CurrentGrid = dg.myGridList[0];
                    dg.BackReason += Dg_BackReason;
                    dg.ThenByDown();
                    float val = dg.GetLimitEnable(target);
                    SetLimitBypass(target, (uint)val, false);
                }


                base.EndOpate();

                // Must run after EndOpate and before ResetButton, so the sliders are set while
                // reseting is still true and do not send changes.
                ResetSlider(deFind.pickMess, resetAmpText);

                ResetButton();
                reseting = false;
            });
        }

        /// <summary>
        /// Rebuilds the release-time grid for the current channel. Returns early when Channel is
        /// null or when the grid has no entries.
        /// </summary>
        private void UpdateSliderLimit(bool resetAmpText) {
            if (Channel == null) return;

            string target = Channel;
            string single = target;
            string parent = null;
            int mdpIndex = 0;
            Regex reg = null;
            if (isInHadware) {
                if (single.StartsWith(DevDefine.ptInput)) {
                    switch (single[1]) {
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
            } else {
                parent = devInfo.GUID;
            }

            UpdateDataGrid dg = new UpdateDataGrid();

            dg.UpdateForm(isInHadware ? DevFind : gridDesign, DevDefine.piReleaseTime, target);
            if (dg.Count == 0)
                return;

            if (dg.dpr.FeatherType == FeatherType.MDP) {
                // Only when the grid has an item whose content is "Limit". If the release-time tag
                // holds a Param that is not ChildHadware, the tag is cleared so ThenByCustom uses
                // no tag.
                int index = dg.myGridList.FindIndex((MyGrid g) => g.Content.ToString() == "Limit");
                if (index > -1)//如果存在Limit项目
                {
                    MyGrid gp = dg.myGridList[index];
                    int idx = 0;
                    idx = Array.FindIndex(gp.DoubleGridList[0].para.IndexList, (int i) => i == DevDefine.piReleaseTime);
                    var tag = gp.DoubleGridList[0].para.Tag;
                    if (tag is Array ts) {
                        if (ts.Length > idx) {
                            object o = ts.GetValue(idx);
                            if (o is Array os) {
                                if (os.GetValue(0) is Param p) {
                                    if (!p.ChildHadware)
                                        tag = null;
                                }
                            }
                        }
                    }
                    dg.ThenByCustom(DevDefine.ptLimit, tag: tag);
                    // Per-device rows are added only when no MDP device is picked (DeviceIndex
                    // -1), or when the setting asks for the MDP grid only.
                    if (deFind.pickMess.DeviceIndex == -1 || WpfApp.SystemSet.SysMess.SysSet.OnlyUpdateMDPGrid == 1)
                        dg.ThenByDevice();
                }
                else//反之
                    dg.ReceiveByThenByUpdateContent(DevDefine.piReleaseTime);
                       
            } else {
                dg.ReceiveByThenByUpdateContent(DevDefine.piReleaseTime);
            }

            int mdp = -1;
            if (deFind != null && deFind.pickMess != null)
                mdp = deFind.pickMess.DeviceIndex;

            SetLimitValue(dg, target, mdp);
            dg.BackReason -= Dg_BackReason;
            dg.BackReason += Dg_BackReason;
        }

        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess) {
            ResetUI(false);
        }

        /// <summary>
        /// TCL mono and TDM devices have no limiter: the controls are disabled and the chart and
        /// grid hidden, and the method returns there.
        /// </summary>
        public void ResetSlider( DevMess mess, bool resetAmpText) {
            try {
                if (mess.FeatherType == FeatherType.TCL && (mess.deviceType.ContainStr(ProductAttribute.TCLTypeMono) || mess.deviceType == FeatherType.TDM))//不支持
                {
                    //隐藏UI
                    sliderLimit.Enable = false;
                    sliderLimitRelease.Enable = false;
                    myGrid.Visibility = Visibility.Hidden;
                    chart.Visibility = Visibility.Hidden;
                    return;
                }
                else {
                    btnLimitEnable.IsEnabled = true;
                    sliderLimit.Enable = true;
                    sliderLimitRelease.Enable = true;
                    myGrid.Visibility = Visibility.Visible;
                    chart.Visibility = Visibility.Visible;
                }

                double val;
                UpdateSliderLimit(resetAmpText);
                val = ValueToText((double)(decimal)Channel[DevDefine.piLimitMin]);
                // SliderLargeChange is set to the same value as the minimum.
                sliderLimit.SliderMinimum = sliderLimit.SliderLargeChange = (val);
                // Chart slots 2 and 3 and the X of points 0 and 1 follow the slider minimum, so
                // the curve cannot be dragged below it.
                if (chart != null) {
                    chart.ArrayMin[2] = sliderLimit.SliderMinimum;
                    chart.ArrayMin[3] = sliderLimit.SliderMinimum;
                    chart.ArrayPoint[0].X = sliderLimit.SliderMinimum;
                    chart.ArrayPoint[1].X = sliderLimit.SliderMinimum;
                }
                // Values are only reloaded outside a reset, unless the caller asks for it with
                // resetAmpText.
                if (reseting == false || resetAmpText) {
                    ResetSliderValue(mess);
                    ResetLine();
                }
            } catch { }
        }
        public void ResetSliderValue(DevMess mess) {
            if (myGrid.DoubleGridList.Count == 0)
                return;
            
            Param param = myGrid.DoubleGridList[0].para;
            DevDefine.DM dm = DevMess.GetDictionary(mess.deviceType, false);
            double val;
            string sign = null;
#pragma warning disable
            double gNode = (double)param.gNode;
            // BK10 devices: if the key ends in "31" or there is no gNode, the channel limit is
            // used; otherwise the stored node value is used.
            if (mess != null && mess.deviceType.EndsWith(FeatherType.BK10)) {
                if (OpenFlag) {
                    if (param.gListKey.EndsWith("31") || param.gNode == null)
                        val = ValueToText((double)(decimal)Channel[DevDefine.piLimit]);
                    else
#pragma warning restore CS0253 // 可能非有意的引用比较: 左侧为 "object"，右侧为 "decimal"
                        if (param.gNode == (decimal)Channel[DevDefine.piLimit])
                            val = ValueToText(Channel.PiValue(this.Device.DeviceIndex, DevDefine.piLimit));
                        else
                            return;
                } else {
                    if (param.gListKey.EndsWith("31") || param.gNode == null)
                        val = ValueToText((double)(decimal)Channel[DevDefine.piLimit]);
                    else
                        val = gNode;
                }
            } else {
                val = ValueToText(gNode);
                if (unit == chText.dB) {
                    sliderLimit.TB.ToolTip = string.Format("max {0}dB", (double)(decimal)Channel[DevDefine.ptLimit, DevDefine.piLimitMax] - (dm.rangeNum - 1));
                }
            }
            // Detached so setting the value does not redraw or send; attached again at the end of
            // the method.
            sliderLimit.SliderValueChanged -= SliderLimit_SliderValueChanged;
            sliderLimit.SliderValue = (val);
#pragma warning restore 
            // sign is always null here, so in dB the text becomes the value to one decimal place,
            // with "dBu" for ADEA and "dB" for others.
            if (unit == chText.dB && sign == null) {
                sign = val.ToString("f1");
                if (mess.deviceType == FeatherType.ADEA)
                    sign += "dBu";
                else
                    sign += "dB";
            }
            if (isInHadware) {
                sliderLimit.TB.Text = sign;
                SelectText(sliderLimit.TB);
            }
            sliderLimit.TB.ToolTip = string.Format("max {0}{1}", (double)(decimal)Channel[DevDefine.piLimitMax], unit);

            val = OpDevViewToGui.GetFromViewValue(Channel, DevDefine.ptLimit, DevDefine.piSetReleaseTime);
            sliderLimitRelease.SliderValue = val;
            ResetLine();

            sliderLimit.SliderValueChanged += SliderLimit_SliderValueChanged;
            if(isInHadware)
                OpDevViewToView.SetDataGridLimitRelCommand(sliderLimitRelease.TB);

        }

        /// <summary>
        /// The stored index is wrapped with modulo the list count, so an out-of-range saved index
        /// still selects a valid unit; it must not be negative. The selection handler is detached
        /// before attaching so it is only attached once.
        /// </summary>
        public void ResetComboBox()
        {
            int max = unitList.Count;
            int idx = (int)(SysMess.SysSet.LimitSelectIndex % max);
            sliderLimit.ComboBox.SelectedIndex = idx;
            sliderLimit.ComboBox.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            sliderLimit.ComboBox.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            unit = (string)(sliderLimit.ComboBox.SelectedItem);
        }

        private void ResetSliderLimitItems() {
            ResetComboBox();

            if (unit == null)
                unit = sliderLimit.ComboBox.SelectedItem as string;

        }

        public void ResetButton() {

            btnLimitEnable.IChecked = (decimal)Channel[DevDefine.piLimitEnable] != 0;
            if (isInHadware && btnLimitEnable.Enable)
                OpDevViewToView.SetDataGridLimitCommandCancel(btnLimitEnable);
        }

        /// <summary>
        /// Skipped during a reset. The second point is the threshold plus the max minus the min,
        /// taken from the channel values.
        /// </summary>
        private void ResetLine() {
            if (reseting)
                return;
            if (!isInHadware) {
                OpDevViewToView.ResetPointsCutlineGUI(chart, sliderLimit.SliderValue,
                    (sliderLimit.SliderValue + ValueToText((double)(decimal)Channel[DevDefine.piLimitMax]) - (double)(decimal)Channel[DevDefine.piLimitMin]),
                    sliderLimitRelease.SliderValue, 0, 0, Channel);
            }
            if (myGrid.Visibility == Visibility.Visible) {

                if (myGrid.DoubleGridList.Count == 0) {
                    chart.Visibility = Visibility.Hidden;
                } else {
                    chart.Visibility = Visibility.Visible;
                    btnLimitEnable.Enable = true;

                    // Passes null args, which SliderLimit_SliderValueChanged ignores.
                    SliderLimit_SliderValueChanged(null, null);
                }
            }
        }




        /// <summary>
        /// IChecked true sends 1. In the hardware path, the bypass is only set when it differs from
        /// the device value; a param that is neither decimal nor convertible to decimal throws at
        /// the cast.
        /// </summary>
        private void btnLimitEnable_Click(object sender, RoutedEventArgs e) {
            if (OpenFlag) {
                bool on = btnLimitEnable.IChecked;//true关
                uint num;
                if (on) {
                    num = 1;
                } else {
                    num = 0;
                }
                SetLimitBypass(this.Channel, num);
            } else {
                if (isInHadware) {
                    UpdateDataGrid dg = new UpdateDataGrid();
                    dg.UpdateForm(DevFind, DevDefine.piFreqRsp);
                    dg.ThenByDown();
                    //判断当前Channel
                    string guid = SubOut.GetParentGuid(Channel);
                    DevMess mess = this.deFind.BackReason(guid).mess;
                    object param = mess.GetParamValue(Channel, DevDefine.ptLimit, DevDefine.piLimitEnable);
                    int len = 80;
                    string single = Channel;
                    if (mess.FeatherType == FeatherType.MDP)
                    {
                        if (single.StartsWith(DevDefine.ptInput)) {
                            switch (single[1]) {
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
                    }
                    param = mess.GetParamValue(single, Channel, DevDefine.ptLimit, DevDefine.piLimitEnable);
                    if (param == null) {
                        param = mess.GetParamValue(single, DevDefine.ptLimit, DevDefine.piLimitEnable);
                        if (param == null)
                            len = 20;
                    } else {
                        len = 1000;
                        if (param is Array array) {//如果有MDP，为array
                            if (array.GetValue(mess.DeviceIndex) is Param param2)
                                param = param2.paramValue;
                        } else if (param is Param param3)
                            param = param3.paramValue;
                    }
                    uint val = btnLimitEnable.IChecked == true ? 1U : 0U;
                    if ((decimal)param != val) {
                        SetLimitBypass(Channel, val);
                    }

                } else {
                    UpdateDataGrid dg = new UpdateDataGrid();
                    dg.SetLimit(Channel, DevDefine.piLimitEnable, btnLimitEnable.IChecked == true ? 1f : 0f);
                    dg.Update();
                    SetLimitBypass(Channel, btnLimitEnable.IChecked == true ? 1U : 0U);//本身联动
                }
            }
        }


        /// <summary>
        /// A value of 0 unchecks the button. Offline, the view command is sent as well. Linking is
        /// skipped when chanLink is false, as ResetUI does to avoid echoing.
        /// </summary>
        public void SetLimitBypass(string outchannel, uint val, bool chanLink = true) {
            try {
                string channel = outchannel;
                bool b = val == 0U;
                if(!isInHadware)
                    OpDevViewToView.SetLimitCommand(channel, val);

                btnLimitEnable.IChecked = !b;

                ResetLine();
                if (chanLink && btnLimitEnable.Enable)
                    OpDevViewToView.SetDataGridLimitCommandCancel(btnLimitEnable);

            } catch (Exception err) {
                System.Windows.MessageBox.Show(DevOperate.OpDevBase.DevErrInfo + err.Message, "SetComressBypass");
            }
        }

        /// <summary>
        /// Points 0 and 1 move the limit level, taking the whole-number part of X; other points
        /// move the release time.
        /// </summary>
        private void chart_PointMoved(int idx, Point pos, bool update) {
            try {
                double val;
                if (idx == 0 || idx == 1) {
                    val = ((int)pos.X);
                    double minus;
                    OpDevViewToGui.SaveViewInformal(Channel, DevDefine.piLimit, out minus);
                    if(minus != val)
                        OpDevViewToGui.SaveViewInformal(Channel, DevDefine.piLimit, out val);
                    // A dummy FBA message is passed so ResetSliderValue takes the non-BK10 branch.
                    ResetSliderValue(new DevMess() { deviceType = FeatherType.FBA });
                    string single = Channel;
                    UpdateDataGrid dg = new UpdateDataGrid();
                    dg.UpdateForm(gridDesign, DevDefine.piFreqRsp, single, chantype: ChanType == FeatherType.TCL ? ProductAttribute.TCLChannelStereo : null);

                    dg.ThenByCustom(DevDefine.ptLimit, DevDefine.piLimitMax, tag: Device.Basic.Channel.LimitMaxIsCanvas);
                    List<Pm> pms = OpDevViewToGui.SetDeviceLimitMax(Channel, out minus, null);
                    dg.SetLimit(DevDefine.ptLimit, DevDefine.piLimitMax, "f0", "", ((int)minus).ToString(), null);
                    dg.Update();
                    dg.UpdateMaxByDown();
                }
                else {
                    val = (pos.X);
                    double minus;
                    OpDevViewToGui.SetReal(Channel, DevDefine.piSetReleaseTime, out minus);
                    if (minus != val)
                        OpDevViewToGui.SetReal(Channel, DevDefine.piSetReleaseTime, out val, true);
                    sliderLimitRelease.SliderValue = val;
                }
            } catch {
            }
        }

        /// <summary>
        /// Strips dB suffixes and clamps to 5..100; empty input becomes 100. Text that fails to
        /// parse is kept as typed.
        /// </summary>
        private void tbxHighR_LostFocus(object sender, RoutedEventArgs e) {
            ComboBox cb = sender as ComboBox;
            string val = cb.Text;
            val = val.Replace("db", "");
            val = val.Replace("dB", "");
            if (string.IsNullOrWhiteSpace(val))
                val = "100";
            else {
                if (double.TryParse(val, out double i)) {
                    if (i < 5)
                        val = "5";
                    else if (i > 100)
                        val = "100";
                }
            }
            cb.Text = val + "dB";
        }

        /// <summary>
        /// Backspace and Delete always pass; other keys only if they are numeric.
        /// </summary>
        private void tbxHighR_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key.ToString().Contains("Back") || e.Key == Key.Delete)
                e.Handled = false;
            else
                e.Handled = !OpDevBase.DB_IsNumberKey(e.Key);
        }

        private void tbxHighR_KeyDown(object sender, KeyEventArgs e) {
            switch (e.Key) {
                case Key.Enter:
                    btnLimitEnable.Focus();
                    btnLimitEnable_Click(null, null);
                    break;
            }
        }

        private void SelectableButton_Click(object sender, RoutedEventArgs e) {
            if (isInHadware)
            {
                if ((sender as SelectableButton).Content.ToString() != btnChanList[Channel].Content.ToString())
                    (sender as SelectableButton).IsSelected = false;
            }
            else
                this.SelectedButton = (sender as SelectableButton);
            btnChanList[Channel].IsSelected = true;
        }
    }
}
