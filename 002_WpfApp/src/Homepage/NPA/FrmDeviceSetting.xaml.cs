/*
 * Runs the settings page for the devices selected in NpaHost: work on/standby, power LED, wiring
 * check, the mark-button check, and the mains voltage and current readout. A device change wraps
 * the current device from CSysMess.MessCur in dataInfo. Once the control is loaded, ValidateLoaded
 * requests the device's states and mains and redraws the views. Commands go to the selected
 * devices through the Message client registered for each IP, as strings built from the device's
 * KeyRoot. Answers arrive through CSysMess and DataReceive events, whose handlers redraw on
 * myGrid's Dispatcher, and a one-second timer started by the mark button drives the button's
 * reset.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WpfApp.Form;
using WpfApp.Operation;
using WpfApp.Control;


namespace WpfApp.Homepage.NPA
{
    using Message = DevOperate.Message;

    /// <summary>
    /// FrmDeviceSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDeviceSetting : UserControl, System.Windows.Markup.IComponentConnector, ILanguage
    {
        /// <summary>
        /// Each property returns the underscore-named element field, so they are null until
        /// InitializeComponent runs. Most handlers below use the underscore fields directly.
        /// </summary>
        public RowDefinition rowEnd
        {
            get { return _rowEnd; }
        }
        public RowDefinition rowWorkMode1
        {
            get { return _rowWorkMode1; }
        }
        public RowDefinition rowWorkMode2
        {
            get { return _rowWorkMode2; }
        }
        public RowDefinition rowVirtualMix
        {
            get { return _rowVirtualMix; }
        }
        public SmallWorkMode smallWorkMode0
        {
            get { return _smallWorkMode0; }
        }
        public SmallWorkMode smallWorkMode1
        {
            get { return _smallWorkMode1; }
        }
        public SmallSingleLine smallSingleLine
        {
            get { return _smallSingleLine; }
        }
        public TextBlock txtPwrLed
        {
            get { return _txtPwrLed; }
        }
        public TextBlock txtCall
        {
            get { return _txtCall; }
        }
        public Button btnWork
        {
            get { return _btnWork; }
        }
        public SelectableButton btnPwrLedON
        {
            get { return _btnPwrLedON; }
        }
        public SelectableButton btnPwrLedOFF
        {
            get { return _btnPwrLedOFF; }
        }
        public SelectableButton btnInitON
        {
            get { return _btnInitON; }
        }
        public SelectableButton btnInitOFF
        {
            get { return _btnInitOFF; }
        }
        public TextBlock txtInit
        {
            get { return _txtInit; }
        }
        public TextBlock txtWorkOFF
        {
            get { return _txtWorkOFF; }
        }
        public TextBlock txtWorkON
        {
            get { return _txtWorkON; }
        }
        public StatusLight slOFF
        {
            get { return _slOFF; }
        }
        public StatusLight slON
        {
            get { return _slON; }
        }
        public SelectableButton btnMark
        {
            get { return _btnMark; }
        }
        public SelectableButton btnLink
        {
            get { return _btnLink; }
        }
        public SelectableButton btnLinkType
        {
            get { return _btnLinkType; }
        }
        public Grid grdWorkStatus
        {
            get { return _grdWorkStatus; }
        }
        public MyGrid myGrid
        {
            get { return _myGrid; }
        }
        public Button btnMarkElli
        {
            get { return _btnMarkElli; }
        }
        public Border bdAC_V
        {
            get { return _bdAC_V; }
        }
        public Border bdAC_C
        {
            get { return _bdAC_C; }
        }
        public TextBlock txtMainsStatus
        {
            get { return _txtMainsStatus; }
        }
        public TextBlock txtAC_V
        {
            get { return _txtAC_V; }
        }
        public TextBlock txtAC_C
        {
            get { return _txtAC_C; }
        }
        public Grid gd_Main
        {
            get { return _gd_Main; }
        }
        public SelectableButton btn_DivSleepSet
        {
            get { return _btn_DivSleepSet; }
        }
        /// <summary>
        /// Both read the shared CSysMess.MessCur on each access rather than holding a copy.
        /// </summary>
        DevMess Mess
        {
            get
            {
                return CSysMess.MessCur.Mess;
            }
        }

        DevRelatedInfo DevRel
        {
            get
            {
                return CSysMess.MessCur.DevRel;
            }
        }

        Dictionary<string, ProAMPImpedance> lastImpedanceList = new Dictionary<string, ProAMPImpedance>();
        Dictionary<string, ProWorkMode> lastWorkModeList = new Dictionary<string, ProWorkMode>();

        /// <summary>
        /// Holds the last sum ResetWorkStatus computed (work-mode value plus twice the device
        /// status), not a raw status. The next sum is compared against it to skip redraws.
        /// </summary>
        int lastStatus = 0;
        /// <summary>
        /// The last seen dataInfo.ON. ResetWorkStatus resets the work-mode switches only when ON
        /// changes.
        /// </summary>
        bool lastWorkON = false;

        public FrmDeviceSetting()
        {
            InitializeComponent();
            // Afterwards, Instance refers to the most recently constructed page.
            Instance = this;

            CSysMess.MessCur.CurLanguageChanged += CSysMess_CurLanguageChanged;
            CSysMess.MessCur.CurDeviceChanged += CSysMess_CurDeviceChanged;
            CSysMess.MessCur.CurDMChanged += CSysMess_CurDMChanged;
            CSysMess.MessCur.CurDeviceBeforeChange += CSysMess_CurDeviceBeforeChanged;
            // The device's power state and mains answers redraw the page; the timer drives the mark button.
            DataReceive.OnLineState += DataReceive_OnLineState;
            DataReceive.ReadMainsEvents += DataReceive_MainsRead;
            // Ticks come one second apart. The value in timerCount, not the timer itself, decides
            // what each tick does.
            timerMark.Interval = 1000;
            timerMark.Elapsed += TimerMark_Elapsed;

            SetLanguage();
        }

        void CSysMess_CurLanguageChanged()
        {
            if (this.ValidateTextForLanguage())
            {
                SetLanguage();
            }
        }

        System.Timers.Timer timerMark = new System.Timers.Timer();
        /// <summary>
        /// Counts ticks since the mark button started the timer. btnWork_Click sets it to 7, and a
        /// device still in run mode 0 at the third tick sets it back to 0.
        /// </summary>
        int timerCount = 0;
        bool reseting = false;
        bool isDeviceMark;
        bool IsOneLoad;
        /// <summary>The current device's wiring check, and the device the page shows (set with the current device).</summary>
        Mark mark = new Mark();
        /// <summary>
        /// The same object as dataInfo when a device change sets it. The timer uses it only after
        /// checking it and its Mess and Rel for null.
        /// </summary>
        DevTypeReceived tagDev;

        private void TimerMark_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Incremented on the timer's thread. The work below runs later on myGrid's Dispatcher
            // because it touches controls.
            timerCount++;

            this.myGrid.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // Timeline after btnMark_Click: ticks 1 and 2 do nothing, tick 3 restores the
                    // button, tick 4 does nothing and tick 5 stops the timer. If the device's
                    // run-mode state reads 0 at tick 3, that tick also asks for the debug work
                    // state and restarts the count, so the three-tick cycle repeats.
                    if (timerCount == 3)
                    {
                        if (!reseting)
                        {
                            // The button returns to unpressed and the ellipse to grey
                            // (126,126,126) only while the mark status is below STATUS_OVERLOAD.
                            // At or above it, both stay as they are.
                            if (mark.MarkStatus < DevOperate.Mark.STATUS_OVERLOAD)
                            {
                                this._btnMark.IsPressed = false;
                                this._btnMarkElli.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(126, 126, 126));

                                ResetMatrix();
                            }

                            if (tagDev != null && tagDev.Mess != null && tagDev.Rel != null)
                            {
                                if (Message.Ach.Manage.GetState(tagDev.Mess.KeyRoot + "_SET_" + DM.DM_COM_RUN_MODE) == "0")
                                {
                                    tagDev.DataReceive.GetState_Debug_WORK(tagDev.Mess.KeyRoot + "_SET_" + DM.DM_COM_DEBUG_SUB_ONOFF);
                                    timerCount = 0;
                                }
                            }
                        }
                    }
                    else if (timerCount > 4)
                    {

                        // From the fifth tick on, the check is marked finished, the count is reset
                        // and the timer stops. The mains readout is then redrawn from the cached
                        // answer.
                        mark.IsCheck = false;

                        timerCount = 0;
                        timerMark.Stop();

                        if (!reseting)
                        {
                            ResetMainsAC();
                        }
                    }
                }));

            GC.Collect();
        }

        public DevTypeReceived dataInfo;

        private void DataReceive_OnLineState(string key)
        {
            // Only keys that start with the current device's KeyLinkIDPtl are handled. Anything
            // that arrives while no device is current returns early.
            if (this.DevRel == null || this.Mess == null || !key.StartsWith(this.Mess.KeyLinkIDPtl))
            {
                return;
            }

            // Invoke waits for the UI thread. ResetWorkStatus then compares its own sum and
            // redraws only what changed.
            if (lastStatus != dataInfo.Device.Status)
            {
                this.myGrid.Dispatcher.Invoke(new Action(delegate
                {
                    ResetWorkStatus();
                }));
            }
        }

        private void DataReceive_MainsRead(string key, uint err)
        {
            // Answers for other devices are ignored, and the redraw is queued on the UI thread
            // without waiting.
            if (key != CSysMess.MessCur.DevID)
            {
                return;
            }

            this.myGrid.Dispatcher.BeginInvoke((Action)(() =>
            {
                ResetMainsAC();
            }));
        }

        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            this.IsOneLoad = false;
            // dataInfo and tagDev point to one new NPA wrapper of the device's messages. A null dm
            // clears both, which keeps ValidateLoaded from running until the next device change.
            dataInfo = tagDev = dm == null ? null : new DevTypeReceived(dm, DevModelType.NPA);
            // The wiring check follows the new device's Guid, or null when rel is null.
            mark.Key = rel?.Guid;
            this.ValidateLoaded();
        }

        /// <summary>Once per device while the page is loaded: asks for its states and mains, and shows what is known.</summary>
        private void ValidateLoaded()
        {
            // Needs the control loaded, a current device and its wrapper. Whichever of Loaded and
            // a device change comes last does the work.
            if (IsOneLoad || !IsLoaded || DevRel == null || dataInfo == null) return;
            IsOneLoad = true;
            // No request is sent when no client is registered for the device's IP. The views below
            // are drawn from what is already known.
            Message.GetClientByIp(DevRel.IP)?.Send(Mess.KeyRoot + "_DB_STATE_READ", new DataInfo().DataDispos);
            ResetMatrix();
            ResetWorkStatus();
            ResetSignalAC();
        }

        /// <summary>Asks the current device for its mains voltage and current; the answer redraws them (DataReceive_MainsRead).</summary>
        public void ResetSignalAC()
        {
            if (DevRel == null || Mess == null) return;
            // The ?. skips the request when no client exists for the IP, leaving the readout as it
            // was.
            Message.GetClientByIp(DevRel.IP)?.Send(Mess.KeyRoot + "_DB_MAINS_READ", new DataInfo().DataDispos);
        }

        /// <summary>The work button's caption and tag ("ON" / "1", "OFF" / "0").</summary>
        private void UpdateWorkBtnTextAndTag(string text, string tag)
        {
            this._btnWork.Content = text;
            this._btnWork.Tag = tag;
        }

        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            // Only a message set that contains SET_361 triggers a redraw of the work status and a
            // new mains request. This is the same number the mark button sends as SET_361(*).
            if (dm.States.ContainsKey("SET_361")) ///显示机器状态
            {
                this.myGrid.Dispatcher.BeginInvoke((Action)(() =>
                {
                    ResetWorkStatus();
                    ResetSignalAC();
                }));
            }
        }

        private void CSysMess_CurDeviceBeforeChanged(DataRow cur_dr, DataRow next_dr)
        {
        }

        public void ResetButton()
        {
        }

        public void ResetMainsAC()
        {
            // Draws only when exactly one device is selected and it is the very object held as the
            // current DevRel. With several devices selected, or a different one, nothing changes.
            NpaHost mainForm = NpaHost.Inst;
            DevRelatedInfo rel;

            if (mainForm.focusList.Count == 1)
            {
                rel = mainForm.focusList[0];

                if (rel == CSysMess.MessCur.DevRel)
                {
                    Message mim = Message.GetClientByIp(rel.IP);

                    if (mim != null)
                    {
                        // Both start at 0, so without a cached MAINS_READ answer the formatting
                        // below sees 0.00 and hides both borders.
                        double? v = 0;
                        double? c = 0;

                        if (mim.CmdMain.List.ContainsKey(rel.Key + "_DB_" + "MAINS_READ"))
                        {
                            this.bdAC_C.Visibility = System.Windows.Visibility.Visible;
                            this.bdAC_V.Visibility = System.Windows.Visibility.Visible;

                            // The cached answer's third argument is the voltage and its fourth the
                            // current, keyed by the device's Key plus "_DB_MAINS_READ".
                            v = StringHelper.Double(mim.CmdMain.List[rel.Key + "_DB_" + "MAINS_READ"].Args[2]);

                            c = StringHelper.Double(mim.CmdMain.List[rel.Key + "_DB_" + "MAINS_READ"].Args[3]);

                            this._txtAC_V.Text = v.ToString() + "Ⅴ";
                            this._txtAC_C.Text = c.ToString() + "Ⅰ";

                            this._bdAC_V.ToolTip = "";

                            this._bdAC_C.ToolTip = "";

                        }

                        //reset主电源电压、电流值和待机状态

                        if (v.HasValue && c.HasValue)
                        {
                            // The Roman-numeral letters are literal characters in the format
                            // string, so a voltage of 220.5 reads 220.50Ⅴ. Any voltage that rounds
                            // to 0.00, such as 0.004, hides both borders.
                            this._txtAC_V.Text = v.Value.ToString("0.00" + "Ⅴ");
                            this._txtAC_C.Text = c.Value.ToString("0.00" + "Ⅰ");

                            if (v.Value.ToString("0.00") == "0.00")
                            {
                                this._bdAC_V.Visibility = System.Windows.Visibility.Hidden;
                                this._bdAC_V.ToolTip = "";

                                this._bdAC_C.Visibility = System.Windows.Visibility.Hidden;
                                this._bdAC_C.ToolTip = "";
                            }
                            else
                            {
                                this._bdAC_V.Visibility = System.Windows.Visibility.Visible;
                                this._bdAC_C.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                    }
                    else
                    {
                        // With no client for the device's IP, both readouts are hidden and their
                        // tooltips cleared.
                        this.bdAC_C.Visibility = System.Windows.Visibility.Hidden;
                        this.bdAC_C.ToolTip = "";

                        this.bdAC_V.Visibility = System.Windows.Visibility.Hidden;
                        this.bdAC_V.ToolTip = "";

                    }
                }
            }
        }

        internal void ResetWorkStatus()
        {
            // The sum packs the work-mode value with the status: mode 1 and status 2 give 5. The
            // status branch below runs only when this sum differs from lastStatus.
            int status = smallWorkMode0.Mode + dataInfo.Device.Status * 2;

            try
            {
                if (lastStatus != status)
                {
                    //设备状态:
                    //SOC：（04H（工作）或01H（待机）)
                    //断电（02H）
                    switch (dataInfo.Device.Status)
                    {
                        //未读到
                        //0：断电状态
                        //1：待机状态
                        //2：工作状态
                        case 0:
                            smallWorkMode0.Mode = -1;
                            smallWorkMode1.Mode = -1;
                            this._grdWorkStatus.IsEnabled = false;
                            this._btnWork.Content = "ON";
                            break;
                        case 1:
                            this._grdWorkStatus.IsEnabled = true;
                            this._btnWork.Content = "ON";
                            break;
                        default:
                            this._grdWorkStatus.IsEnabled = true;
                            this._btnWork.Content = "OFF";

                            break;
                    }

                    lastStatus = status;
                }

                // The switches are touched only when ON changes. Every branch that sets a mode
                // sets both modes to -1. The modes stay as they were only when Status is 0, or,
                // for XAMP, when SignalValue is neither 0 nor 1.
                if (lastWorkON != this.dataInfo.ON)
                {
                    smallWorkMode0.IsCheck = false;
                    smallWorkMode1.IsCheck = false;

                    if (dataInfo.ON)
                    {
                        switch (dataInfo.ModelType)
                        {
                            case DevModelType.XAMP:
                                int hot = dataInfo.Device.ComSoc;
                                //模式跟踪
                                //SOC：（04H（工作）或01H（待机）)
                                if (dataInfo.Device.Status != 0)
                                {
                                    switch (dataInfo.Device.SignalValue)
                                    {
                                        case 0: //模式跟踪关状态
                                            if ((hot & 0x04) == 0x04)
                                            {
                                                smallWorkMode0.Mode = -1;
                                                smallWorkMode1.Mode = -1;
                                            }
                                            else
                                            {
                                                smallWorkMode0.Mode = -1;
                                                smallWorkMode1.Mode = -1;
                                            }
                                            break;
                                        case 0x01: //模式跟踪开状态
                                            if ((hot & 0x04) == 0x04)
                                            {
                                                smallWorkMode0.Mode = -1;
                                                smallWorkMode1.Mode = -1;
                                            }
                                            if ((hot & 0x04) == 0x00)
                                            {
                                                smallWorkMode0.Mode = -1;
                                                smallWorkMode1.Mode = -1;
                                            }
                                            break;
                                    }
                                }
                                break;
                            default:
                                if (dataInfo.Device.Status != 0)
                                {
                                    smallWorkMode0.Mode = -1;
                                    smallWorkMode1.Mode = -1;
                                }
                                break;
                        }
                    }
                    else
                    {
                        smallWorkMode0.Mode = -1;
                        smallWorkMode1.Mode = -1;
                    }

                    lastWorkON = dataInfo.ON;
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged. If the throw came before they were stored,
                // lastStatus or lastWorkON keep their old values, so the next call tries again.
                LogHelper.Error(ex.Message);
            }
        }

        private void btnWork_Click(object sender, RoutedEventArgs e)
        {
            // While the work group is disabled (status 0), the button does nothing.
            if (!this._grdWorkStatus.IsEnabled)
            {
                return;
            }

            NpaHost mainForm = NpaHost.Inst;
            DevRelatedInfo rel;
            Message mim;

            // Iterates backwards, so index Count-1 is the first device processed. Only that device
            // follows the button text; the others follow their stored "02" or "04" state.
            for (int i = mainForm.focusList.Count - 1; i >= 0; i--)
            {
                rel = mainForm.focusList[i];
                if (Message.Ach.Manage.ContainsKey(rel.IP))
                {
                    mim = Message.Ach.Manage.GetClient(rel.IP);
                    //使设备处于非运行状态设备
                    //首先判断是否需要工作开关
                    string dm_s01;

                    // Devices without a connected socket are skipped, and so are all devices when
                    // NpaHost has no related list.
                    if (mainForm.rlRelatedList == null || rel == null || mim == null || mim.RsSocket == null || mim.RsSocket.RemoteEndPoint == null)
                    {
                        continue;
                    }

                    // A device whose COM_IsShutDowm state is "1" first gets a 0x01 standby
                    // command, then the same 0x02/0x04 choice as the other branch.
                    if (Message.Ach.Manage.GetState(rel.Mess.KeyRoot + "_" + "COM_IsShutDowm") == "1")
                    {
                        dm_s01 = "0x01";
                        mim.Send(rel.Mess.KeyRoot + "_" + "COM_STANBY_SET(" + dm_s01 + ")", new DataInfo().DataDispos);


                        // For the first device processed the button text decides the command; for
                        // the others the first field of the stored COM_STANBY_SET state decides:
                        // "02" resends 0x02 and "04" resends 0x04. Local Status is set to match
                        // before sending.
                        if ((i != mainForm.focusList.Count - 1 && Message.Ach.Manage.GetState(rel.Mess.KeyRoot + "_" + "COM_STANBY_SET").Split(',')[0] == "02") || (i == mainForm.focusList.Count - 1 && this.btnWork.Content.ToString() == "ON"))
                        {
                            dm_s01 = "0x02";
                            // dataInfo wraps the current device, yet Status is set for every
                            // device processed. After the loop it holds the value chosen for focus
                            // index 0, the last one handled.
                            this.dataInfo.Device.Status = 2;
                            mim.Send(rel.Mess.KeyRoot + "_" + "COM_STANBY_SET(" + dm_s01 + ")", new DataInfo().DataDispos);
                        }
                        else if (Message.Ach.Manage.GetState(rel.Mess.KeyRoot + "_" + "COM_STANBY_SET").Split(',')[0] == "04" || (i == mainForm.focusList.Count - 1 && this.btnWork.Content.ToString() == "OFF"))
                        {
                            dm_s01 = "0x04";
                            this.dataInfo.Device.Status = 4;
                            mim.Send(rel.Mess.KeyRoot + "_" + "COM_STANBY_SET(" + dm_s01 + ")", new DataInfo().DataDispos);
                        }
                    }
                    else
                    {
                        if ((i != mainForm.focusList.Count - 1 && Message.Ach.Manage.GetState(rel.Mess.KeyRoot + "_" + "COM_STANBY_SET").Split(',')[0] == "02") || (i == mainForm.focusList.Count - 1 && this.btnWork.Content.ToString() == "ON"))
                        {
                            dm_s01 = "0x02";
                            this.dataInfo.Device.Status = 2;
                            mim.Send(rel.Mess.KeyRoot + "_" + "COM_STANBY_SET(" + dm_s01 + ")", new DataInfo().DataDispos);
                        }
                        else if (Message.Ach.Manage.GetState(rel.Mess.KeyRoot + "_" + "COM_STANBY_SET").Split(',')[0] == "04" || (i == mainForm.focusList.Count - 1 && this.btnWork.Content.ToString() == "OFF"))
                        {
                            dm_s01 = "0x04";
                            this.dataInfo.Device.Status = 4;
                            mim.Send(rel.Mess.KeyRoot + "_" + "COM_STANBY_SET(" + dm_s01 + ")", new DataInfo().DataDispos);
                        }
                    }

                    // If the mark timer is running, its next tick sees a count above 4 and stops
                    // it.
                    timerCount = 7;
                }
            }
            // The loop leaves the caption unchanged, so this only pairs the tag with it: ON gets
            // "1" and OFF gets "0".
            if (this.btnWork.Content.ToString() == "ON")
            {
                UpdateWorkBtnTextAndTag("ON", "1");
            }
            else
            {
                UpdateWorkBtnTextAndTag("OFF", "0");
            }
            

            // After a press on ON, the new status 2 falls to the default case and, if the sum
            // changed, recaptions the button OFF.
            ResetWorkStatus();
        }

        private void btnInitON_Click(object sender, RoutedEventArgs e)
        {
           
            //初始化
            FrmConfigLanuch step = new FrmConfigLanuch();

            // After the launch dialog closes, each non-group entry of its related list passes its
            // SocValue to every rel with the same LinkIDString in the "ak47" type. That rel is
            // stored back under its IP in both that type's Rels and the group's Rels. The dialog's
            // mark status then drives the single-line view.
            step.EventClosed += delegate()
            {
                foreach (DevRelatedInfo item in step.mainForm.rlRelatedList)
                {
                    foreach (DevRelatedInfo rel in this.dataInfo.Rel.Group.Tys["ak47"].Rels.Values)
                    {
                        if (item.Mess.IsGroup == false && rel.LinkIDString == item.LinkIDString)
                        {

                            rel.SocValue = item.SocValue;

                            this.dataInfo.Rel.Group.Tys["ak47"].Rels[rel.IP] = rel;
                            this.dataInfo.Rel.Group.Rels[rel.IP] = rel;
                        }
                    }
                }
                this.smallSingleLine.Mark = step.markStatus;
            };
            step.Show();
        }

        private void btnInitOFF_Click(object sender, RoutedEventArgs e)
        {
            // Every selected device gets SendCheck with false, and the single-line view is then
            // set to mark 0.
            foreach (DevRelatedInfo rel in NpaHost.Inst.focusList)
            {
                FrmConfigLanuch.SendCheck(rel, false);
            }
            this.smallSingleLine.Mark = 0;
        }

        internal void ResetMatrix()
        {
            NpaHost mainForm = NpaHost.Inst;
            string status;
            Message mim;
            DevRelatedInfo rel;

            // With an empty related list, the single-line view shows the stored mark status of the
            // current check.
            if (mainForm.rlRelatedList.Count == 0)
            {
                this.smallSingleLine.Mark = mark.MarkStatus;
            }

            // Walks the selection from the end, so focus index 0 is processed last and its
            // settings decide the final layout and modes.
            for (int i = mainForm.focusList.Count - 1; i >= 0; i--)
            {
                rel = mainForm.focusList[i];
                if (Message.Ach.Manage.ContainsKey(rel.IP))
                {
                    mim = Message.Ach.Manage.GetClient(rel.IP);

                    if (mainForm.rlRelatedList == null || rel == null || mim == null || mim.RsSocket == null || mim.RsSocket.RemoteEndPoint == null)
                    {
                        continue;
                    }

                    if (rel.Mess.IsGroup)
                    {
                        // A group listing several members is skipped while dataInfo is unset.
                        // Otherwise dataInfo is built once from that member's device row.
                        if (rel.Mess.List.Split(',').Length != 1 && dataInfo == null) continue;
                        if (dataInfo == null)
                        {
                            // The group's List, a single link id here, selects the device row. The
                            // params loop reads DM_SET_005 into status, and the wrapper is built
                            // as XAMP. Once dataInfo exists, from a device change or an earlier
                            // pass, it is reused for every group entry.
                            DevMess dm = new DevMess(mainForm.SQLite2.GetDataRow("select * from device where ilinkid = " + rel.Mess.List + ""));
                            foreach (Param item in CSysMess.MessCur.Games.CustomModelDM[dm.CustomModel][dm.ProCur].Params)
                            {
                                if (item.Key == "DM_SET_005")
                                    status = mim.CmdStatus.List[rel.Key + "_SET_DM_SET_005"].Args[0];
                            }
                            dataInfo = new DevTypeReceived(dm, DevModelType.XAMP);

                        }
                        mim = Message.Ach.Manage.GetClient(CSysMess.MessCur.DevRel.IP);
                        // DM_SET_N3 is prefixed with 0x for parsing, so a state of 0C gives 12.
                        // Its 0x04 bit is set, so mode 0 becomes 1 and mode 1 becomes 0; with the
                        // bit clear, the two are swapped. SignalValue 0 and 1 make the same
                        // choice, and any other value leaves both modes as they were.
                        int hot = StringHelper.Integer("0x" + dataInfo.GetState("DM_SET_N3"));

                        smallWorkMode0.IsCheck = false;
                        smallWorkMode1.IsCheck = false;

                        switch (dataInfo.Device.SignalValue)
                        {
                            case 0: //模式跟踪关状态
                                if ((hot & 0x04) == 0x04)
                                {
                                    smallWorkMode0.Mode = 1;
                                    smallWorkMode1.Mode = 0;
                                }
                                else
                                {
                                    smallWorkMode0.Mode = 0;
                                    smallWorkMode1.Mode = 1;
                                }
                                break;

                            case 0x01: //模式跟踪开状态
                                if ((hot & 0x04) == 0x04)
                                {
                                    smallWorkMode0.Mode = 1;
                                    smallWorkMode1.Mode = 0;
                                }
                                if ((hot & 0x04) == 0x00)
                                {
                                    smallWorkMode0.Mode = 0;
                                    smallWorkMode1.Mode = 1;
                                }
                                break;
                        }
                    }
                    else
                    {
                        bool isShow = true;

                        foreach (var item in CSysMess.MessCur.Games.Pro[rel.Mess.ProCur].Props["amp_enable"] as Dictionary<string, ProAMPEnable>)
                        {
                            if (item.Key.ToString() == "AMP_EN_010" && item.Value.SKeyC == 0x002A)
                            {
                                this._btnLink.Visibility = System.Windows.Visibility.Hidden;
                            }

                        }

                        // Without a virtual mix, the link and ellipse-mark buttons show and the
                        // virtual-mix row collapses. With one, they hide, the row sizes to its
                        // content and the mark button shows.
                        if (rel.Mess.VirtualMix == null && isShow == true)
                        {
                            this._btnLink.Visibility = System.Windows.Visibility.Visible;
                            this.rowVirtualMix.Height = new GridLength(0);
                            this.btnMarkElli.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            this._btnLink.Visibility = System.Windows.Visibility.Hidden;
                            this.rowVirtualMix.Height = GridLength.Auto;
                            this.btnMarkElli.Visibility = System.Windows.Visibility.Hidden;
                            this._btnMark.Visibility = System.Windows.Visibility.Visible;
                        }

                        // Devices with no mark data hide the single-line view and collapse its
                        // row.
                        if (rel.Mess.Mark == null)
                        {
                            this.rowWorkMode1.Height = new GridLength(0);
                            this.smallSingleLine.Visibility = System.Windows.Visibility.Hidden;
                        }
                        else
                        {
                            this.rowWorkMode1.Height = GridLength.Auto;
                            this.smallSingleLine.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                }
            }
        }

        private void btnMark_Click(object sender, RoutedEventArgs e)
        {
            Message mim;
            DevRelatedInfo rel;
            NpaHost mainForm = NpaHost.Inst;

            // Stopping and zeroing first makes the tick count start from this press, even if a
            // previous check was still running.
            this.timerMark.Stop();
            this.timerCount = 0;

            this._btnMark.IsPressed = true;
            this.timerCount = 0;
            this.timerMark.Start();
            reseting = true;

            for (int i = mainForm.focusList.Count - 1; i >= 0; i--)
            {
                rel = mainForm.focusList[i];
                if (Message.Ach.Manage.ContainsKey(rel.IP))
                {
                    mim = Message.Ach.Manage.GetClient(rel.IP);
                    if (mainForm.rlRelatedList == null || rel == null || mim == null || mim.RsSocket == null || mim.RsSocket.RemoteEndPoint == null)
                    {
                        continue;
                    }
                    // Each selected device with a connected socket gets SET_361(*). Unlike the
                    // other commands here, no DataInfo callback is passed.
                    mim.Send(rel.Mess.KeyRoot + "_" + "SET_" + "361(*)");
                }
            }

            reseting = false;
        }

        public void SetLanguage()
        {
            ValidateClassProperty.ValidateText(this, new string[] { "Init", "Work" }, new string[][] { new string[] { "关闭", "打开" }, new string[] { "关闭", "打开" } });

            txtPwrLed.Text = "电源指示灯";
            txtPwrLed.ToolTip = "指示设备是否通电";

            txtCall.Text = "故障检测";

            txtInit.Text = "接线检测";
            txtInit.ToolTip = "忘记关闭接线测试,\r\n将扬声器长时间接在线路上会导致测试结果错误";
            txtWorkON.Text = "";
            txtWorkOFF.Text = "";

            _txtMainsStatus.Text = "无电源";

            _btnLink.Text = "抗啸叫";
            _btnLinkType.Text = "静音";
            _btnMarkElli.Content = "啸叫检测";
            _btn_DivSleepSet.Text = "进入浅睡";
            _btn_DivSleepSet.Tag = "  浅 睡  ";
        }

        public string GetText(string key)
        {
            // Every key comes back unchanged.
            switch (key)
            {
                default:
                    return key;
            }
        }

        private void btnPwrLedON_Click(object sender, RoutedEventArgs e)
        {
            // The two LED buttons stay opposite: the clicked one flips and the other takes the
            // reverse. This button always sends 0x01, whatever state the flip leaves.
            this._btnPwrLedON.IsPressed = !this._btnPwrLedON.IsPressed;
            this._btnPwrLedOFF.IsPressed = !this._btnPwrLedON.IsPressed;

            NpaHost mainForm = NpaHost.Inst;
            DevRelatedInfo rel;

            for (int i = mainForm.focusList.Count - 1; i >= 0; i--)
            {
                rel = mainForm.focusList[i];

                if (Message.Ach.Manage.ContainsKey(rel.IP))
                {
                    Message mim = Message.Ach.Manage.GetClient(rel.IP);

                    mim.Send(rel.Mess.KeyRoot + "_" + "SET_" + "364(0x01)", new DataInfo().DataDispos);
                }
            }
        }

        private void btnPwrLedOFF_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of the ON handler; this button always sends 0x00.
            this._btnPwrLedOFF.IsPressed = !this._btnPwrLedOFF.IsPressed;
            this._btnPwrLedON.IsPressed = !this._btnPwrLedOFF.IsPressed;

            NpaHost mainForm = NpaHost.Inst;
            DevRelatedInfo rel;

            for (int i = mainForm.focusList.Count - 1; i >= 0; i--)
            {
                rel = mainForm.focusList[i];

                if (Message.Ach.Manage.ContainsKey(rel.IP))
                {
                    Message mim = Message.Ach.Manage.GetClient(rel.IP);

                    mim.Send(rel.Mess.KeyRoot + "_" + "SET_" + "364(0x00)", new DataInfo().DataDispos);
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The sender is cast to UserControl, so this handler expects to be attached to a
            // UserControl.
            ValidateClassProperty.ValidateUserControl((UserControl)sender);
            this.ValidateLoaded();
        }

        private void IsCompanyEntity()
        {
        }

        #region 同一个事件调用不同方法,两个方法以上均可
        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
            // Routes shared clicks by element name. Only _btnMark is handled; any other name does
            // nothing.
            if (sender is SelectableButton)
            {
                switch (((SelectableButton)sender).Name)
                {
                    case "_btnMark":
                        btnMark_Click(sender, e);
                        break;
                }
            }
        }
        #endregion
    }
}
