/*
 * Two WPF pages of one device-control program share the global UP_SET kernel and device state.
 * FrmFIR lets the user pick one of up to sixteen FIN channels, read its bands back from the
 * device, toggle each band's bypass and load a preset of small FIR coefficients into a band. The
 * kernel's current-FIR table carries the last load selections until the next read-back, and a
 * notify callback registered in the constructor refreshes the page on the UI thread. FrmAFCECNC
 * hosts the AFC, ANC, AEC, echo and reverb panels. It shows their tabs only once both AEC and ANC
 * coefficients are loaded, and a cover grid otherwise. Its visibility, channel, device and DM
 * notifications end in resetting those panels from the input channel's group info, except DM
 * writes to the AEC or ANC FIN address, which refresh only that panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevOperate;
using AppHelper;
using APDefine;
using APDefine.NP;
using APDefine.B3;
using System.Data;
using Microsoft.Win32;
using WpfApp.Control;

namespace WpfApp.Form
{
    public partial class FrmFIR : FrmBase
    {
        /// <summary>
        /// Sixteen channel labels, bypass buttons and load buttons, kept in index order. A
        /// channel's number everywhere below is its label's position in chanList, and band i uses
        /// bypassList[i].
        /// </summary>
        private List<TextBlock> chanList;
        private List<SelectableButton> bypassList;
        private List<SelectableButton> loadList;
        /// <summary>The page's current small FIR: [0] the selected channel's label; [1, n] the load's selections, kept by the kernel (GetCurrentFIRInfo).</summary>
        private readonly SmallFIRState cur_SmallFIR = new SmallFIRState();

        /// <summary>
        /// Only the label is stored here. Every [row, col] access calls GetCurrentFIRInfo again and
        /// indexes the kernel's array, so a write through this indexer lands in the kernel's own
        /// table.
        /// </summary>
        private class SmallFIRState
        {
            public TextBlock Channel;
            /// <summary>
            /// Any row but 0 gives null, and row 0 gives null with no selection, so
            /// chanList.IndexOf(cur_SmallFIR[0]) is -1 whenever no channel is picked. That is the
            /// check the click handlers make.
            /// </summary>
            public TextBlock this[int row] { get { return row == 0 ? Channel : null; } }
            public string this[int row, int col]
            {
                get { return UP_SET.wKernal.GetCurrentFIRInfo()[row, col]; }
                set { UP_SET.wKernal.GetCurrentFIRInfo()[row, col] = value; }
            }
        }

        /// <summary>
        /// Wrappers over the XAML-named elements. The constructor gathers them into the three lists
        /// in this order.
        /// </summary>
        private TextBlock txtChan0 { get { return _txtChan0; } }
        private TextBlock txtChan1 { get { return _txtChan1; } }
        private TextBlock txtChan2 { get { return _txtChan2; } }
        private TextBlock txtChan3 { get { return _txtChan3; } }
        private TextBlock txtChan4 { get { return _txtChan4; } }
        private TextBlock txtChan5 { get { return _txtChan5; } }
        private TextBlock txtChan6 { get { return _txtChan6; } }
        private TextBlock txtChan7 { get { return _txtChan7; } }
        private TextBlock txtChan8 { get { return _txtChan8; } }
        private TextBlock txtChan9 { get { return _txtChan9; } }
        private TextBlock txtChan10 { get { return _txtChan10; } }
        private TextBlock txtChan11 { get { return _txtChan11; } }
        private TextBlock txtChan12 { get { return _txtChan12; } }
        private TextBlock txtChan13 { get { return _txtChan13; } }
        private TextBlock txtChan14 { get { return _txtChan14; } }
        private TextBlock txtChan15 { get { return _txtChan15; } }
        private MyComboBox ComB { get { return _comB; } }
        private MyComboBox ComBand { get { return _comBand; } }
        private MyComboBox ComWN { get { return _comWN; } }
        private MyComboBox ComChn { get { return _comchn; } }
        private TextBox TxtFLN { get { return _txtFLN; } }
        private TextBox TxtFHN { get { return _txtFHN; } }
        private Grid grdFIR { get { return _grdFIR; } }
        private SelectableButton btnBypass0 { get { return _btnBypass0; } }
        private SelectableButton btnBypass1 { get { return _btnBypass1; } }
        private SelectableButton btnBypass2 { get { return _btnBypass2; } }
        private SelectableButton btnBypass3 { get { return _btnBypass3; } }
        private SelectableButton btnBypass4 { get { return _btnBypass4; } }
        private SelectableButton btnBypass5 { get { return _btnBypass5; } }
        private SelectableButton btnBypass6 { get { return _btnBypass6; } }
        private SelectableButton btnBypass7 { get { return _btnBypass7; } }
        private SelectableButton btnBypass8 { get { return _btnBypass8; } }
        private SelectableButton btnBypass9 { get { return _btnBypass9; } }
        private SelectableButton btnBypass10 { get { return _btnBypass10; } }
        private SelectableButton btnBypass11 { get { return _btnBypass11; } }
        private SelectableButton btnBypass12 { get { return _btnBypass12; } }
        private SelectableButton btnBypass13 { get { return _btnBypass13; } }
        private SelectableButton btnBypass14 { get { return _btnBypass14; } }
        private SelectableButton btnBypass15 { get { return _btnBypass15; } }
        private SelectableButton btnLoad0 { get { return _btnLoad0; } }
        private SelectableButton btnLoad1 { get { return _btnLoad1; } }
        private SelectableButton btnLoad2 { get { return _btnLoad2; } }
        private SelectableButton btnLoad3 { get { return _btnLoad3; } }
        private SelectableButton btnLoad4 { get { return _btnLoad4; } }
        private SelectableButton btnLoad5 { get { return _btnLoad5; } }
        private SelectableButton btnLoad6 { get { return _btnLoad6; } }
        private SelectableButton btnLoad7 { get { return _btnLoad7; } }
        private SelectableButton btnLoad8 { get { return _btnLoad8; } }
        private SelectableButton btnLoad9 { get { return _btnLoad9; } }
        private SelectableButton btnLoad10 { get { return _btnLoad10; } }
        private SelectableButton btnLoad11 { get { return _btnLoad11; } }
        private SelectableButton btnLoad12 { get { return _btnLoad12; } }
        private SelectableButton btnLoad13 { get { return _btnLoad13; } }
        private SelectableButton btnLoad14 { get { return _btnLoad14; } }
        private SelectableButton btnLoad15 { get { return _btnLoad15; } }

        public FrmFIR()
        {
            InitializeComponent();
            chanList = new List<TextBlock>
            {
                txtChan0, txtChan1, txtChan2, txtChan3, txtChan4, txtChan5, txtChan6, txtChan7,
                txtChan8, txtChan9, txtChan10, txtChan11, txtChan12, txtChan13, txtChan14, txtChan15
            };
            bypassList = new List<SelectableButton>
            {
                btnBypass0, btnBypass1, btnBypass2, btnBypass3, btnBypass4, btnBypass5, btnBypass6, btnBypass7,
                btnBypass8, btnBypass9, btnBypass10, btnBypass11, btnBypass12, btnBypass13, btnBypass14, btnBypass15
            };
            loadList = new List<SelectableButton>
            {
                btnLoad0, btnLoad1, btnLoad2, btnLoad3, btnLoad4, btnLoad5, btnLoad6, btnLoad7,
                btnLoad8, btnLoad9, btnLoad10, btnLoad11, btnLoad12, btnLoad13, btnLoad14, btnLoad15
            };
            // The box lists 1 to 16, but btnLoadClick sends and stores its 0-based SelectedIndex.
            // For example, choosing "1" sends 0.
            ComChn.ItemsSource = Enumerable.Range(1, chanList.Count).ToList();
            // The coefficient file's dialogs, the channel read back and the link's messages come to this page.
            UP_SET.wKernal.AskFileName = save =>
            {
                // save=true gives a save dialog, otherwise an open dialog. A cancelled dialog
                // hands null back to the kernel.
                FileDialog dlg = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
                dlg.Filter = "FIN (*.txt)|*.txt|*.*|*.*";
                return dlg.ShowDialog() == true ? dlg.FileName : null;
            };
            // The callback is queued on the page's dispatcher, so it touches controls on the UI
            // thread. It gets a channel index and refreshes only when coefficients are loaded and
            // the index is the selected label's, so read-backs for other channels are ignored and
            // the "not ready" box is not raised from here.
            UP_SET.hWnd = ch => Dispatcher.BeginInvoke(new Action(() =>
            {
                if (UP_SET.LOAD_FIN_COEF_COMPLETE && ch == chanList.IndexOf(cur_SmallFIR[0])) ResetSmallFIR();
            }));
            // Registers that callback with the USB layer for the PC kernel handle. btnLoadClick
            // registers it again after switching device.
            UP_USBControl.SET_NOTIFY_WND(UP_SET.wPCKernal, UP_SET.hWnd);
            // Kernel messages appear in a message box on the UI thread. The handler is added each
            // time a page is constructed.
            UpCoord.MessShown += mess => Dispatcher.BeginInvoke(new Action(() => MessageBox.Show(mess.StrMess)));
        }

        private void ResetButton(DevMess mess)
        {
            // One label a FIN channel of the device (its FIR rows), named after it; the others are hidden.
            B3Model3024 model = B3Model3024.Of(mess);
            for (int i = 0; i < chanList.Count; i++)
            {
                // Example: a model with 4 channels shows labels 0 to 3 and collapses 4 to 15. A
                // null model collapses all sixteen.
                bool has = model != null && i < model.Channels.Count;
                chanList[i].Visibility = has ? Visibility.Visible : Visibility.Collapsed;
                if (has) chanList[i].Text = model.Channels[i].FirFileName;
                // Bold marks the selected label; with no selection, no label is bold.
                chanList[i].FontWeight = chanList[i] == cur_SmallFIR[0] ? FontWeights.Bold : FontWeights.Normal;
            }
        }
        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            // Clearing the selection before redrawing means no label is bold. The bypass and load
            // handlers then return early until a channel is picked again.
            cur_SmallFIR.Channel = null;
            ResetButton(mess);
        }

        /// <summary>Selects a channel and reads its bands back from the device (hWnd then shows them).</summary>
        private void txtChan_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // ResetButton redraws with the new bold label, then the read is requested. Its result
            // arrives later through hWnd, not here.
            cur_SmallFIR.Channel = sender as TextBlock;
            ResetButton(CurMess);
            UP_SET.wDevEQ.ReadFIN(chanList.IndexOf(cur_SmallFIR[0]));
        }
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {


        }

        #region button click
        private void btnBypassClick(object sender, RoutedEventArgs e)
        {
            // The toggle happens only with coefficients loaded and a channel selected. With no
            // channel, the click changes nothing, not even the button.
            if (UP_SET.LOAD_FIN_COEF_COMPLETE)
            {
                int channel = chanList.IndexOf(cur_SmallFIR[0]);
                if (channel < 0)
                {
                    return;
                }
                (sender as SelectableButton).IsChecked = !(sender as SelectableButton).IsChecked;
                for (int i = 0; i < B3define.SMALL_FINMAXBAND; i++)
                {
                    UP_SET.wDevEQ.SetFINBypass(i, channel, bypassList[i].IsChecked);
                }
            }
            else
            {
                MessageBox.Show("FIN coefficient is not ready!");
            }

        }

        /// <summary>
        /// Called from hWnd after a read-back. It pulls the selected channel's per-band state and
        /// the stored load selections back into the controls.
        /// </summary>
        internal void ResetSmallFIR()
        {
            if (UP_SET.LOAD_FIN_COEF_COMPLETE)
            {
                int channel = chanList.IndexOf(cur_SmallFIR[0]);
                if (channel < 0)
                {
                    return;
                }
                for (int i = 0; i < B3define.SMALL_FINMAXBAND; i++)
                {
                    int bypass = UP_SET.wDevEQ.GetTap(i, channel);
                    // A tap value of 1 checks the band's bypass button; any other value clears it.
                    bypassList[i].IsChecked = (bypass == 1) ? true : false;
                }
                string [,] cur_SmallFIRInfo = UP_SET.wKernal.GetCurrentFIRInfo();
                UInt32 curPreset = 0,curWN = 0,curChnN = 0,curfln = 0,curfhn = 0;
                // A cell that fails to parse leaves 0, so that box falls back to its first item
                // and the text box shows 0. Example: "3" in column 1 selects the fourth window
                // item.
                UInt32.TryParse(cur_SmallFIRInfo[1, 0], out curPreset);
                UInt32.TryParse(cur_SmallFIRInfo[1, 1], out curWN);
                UInt32.TryParse(cur_SmallFIRInfo[1, 2], out curChnN);
                UInt32.TryParse(cur_SmallFIRInfo[1, 3], out curfln);
                UInt32.TryParse(cur_SmallFIRInfo[1, 4], out curfhn);
                // Columns map as 0 preset, 1 window, 2 channel box, 3 and 4 the two frequency
                // boxes. This is the same layout btnLoadClick writes.
                this.ComB.SelectedIndex = (int)curPreset;
                this.ComWN.SelectedIndex = (int)curWN;
                this.ComChn.SelectedIndex = (int)curChnN;
                this.TxtFLN.Text = ((int)curfln).ToString();
                this.TxtFHN.Text = ((int)curfhn).ToString();
            }
            else
            {
                MessageBox.Show("FIN coefficient is not ready!");
            }
        }

        private void btnLoadClick(object sender, RoutedEventArgs e)
        {
            if (UP_SET.LOAD_FIN_COEF_COMPLETE)
            {
                // A box with nothing selected gives -1, which is passed on unchanged.
                int presetN = ComB.SelectedIndex;
                int dataN = ComWN.SelectedIndex;
                int chanN = ComChn.SelectedIndex;
                // These two boxes must hold whole numbers before a load; otherwise the user is
                // told and nothing is loaded.
                int fln, fhn;
                if (!int.TryParse(TxtFLN.Text, out fln) || !int.TryParse(TxtFHN.Text, out fhn))
                {
                    MessageBox.Show(GetText("InputError"));
                    return;
                }

                // The load button's Tag holds its band number and must convert to an integer.
                int band = Convert.ToInt32((sender as SelectableButton).Tag);
                int channel = chanList.IndexOf(cur_SmallFIR[0]);
                if (channel < 0)
                {
                    return;
                }
                // The load proceeds only when the input channel's group and a 3024 inner model are
                // both present. Otherwise it stops without a message.
                DevGroupInfo dgInfo = UP_SET.curdev.Item(UP_SET.InChannelGuid);
                int devAddr = OPType.GetDevAdress();
                B3Model3024 inner = GetModelInfo.Inner as B3Model3024;
                if (dgInfo == null || inner == null)
                {
                    return;
                }
                
                DevByChannel group = dgInfo.GetDevByChannel(0);
                if (group == null)
                {
                    return;
                }
                // returnV stays 0 when channel 0's device already has the current address, so the
                // load goes straight through.
                int returnV = 0;
                // When channel 0's device has another address, each device in the group with the
                // current address is selected in the coordinator. The module is then cleared and
                // the kernel's messages refreshed. Only a refresh returning 0 reloads the current
                // device, re-registers hWnd and refreshes system parameters.
                if (group.Uproj.DevAdd != devAddr)
                {
                    foreach (var item in group.AllDevByChannel.Values)
                    {
                        if (item.Uproj.DevAdd == devAddr)
                        {
                            UpCoord.SelectNotityCoord(item.FullName);
                            UpCoord.SelectNotityB3(item.FullName);
                        }
                    }
                    GetModelInfo.Model.ClearDevCurModule();
                    returnV= UP_USBControl.REFRESH_MESSAGE(UP_SET.wPCKernal);
                    if (returnV == 0)
                    {
                        UP_SET.curdev = APCommonMethod.DefaultMethod.GetCurDevice(UP_SET.CurDevGroupType);
                        UP_USBControl.SET_NOTIFY_WND(UP_SET.wPCKernal, UP_SET.hWnd);
                        UP_USBControl.REFRESH_SYSTEM_PARAM(UP_SET.wPCKernal);
                    }
                }
                // A nonzero refresh result skips the load and reports "Load failed" as an
                // interrupt-failure message.
                if (returnV == 0)
                {
                    UP_SET.wKernal.DevLoadSmallFINCoeff(band, presetN, dataN, chanN, fln, fhn, (UInt32)channel,UP_SET.curdev.DevAdress,UP_SET.curdev.ChipIDStr);
                }
                else
                {
                    DevMess mess = new DevMess()
                    {
                        ErrorLevel = COMMESS.INTERR_FAILURE,
                        StrMess = "Load failed"
                    };
                    UpCoord.ShowMess(mess);
                }
                // The selections go into the kernel's table whether the load ran or not.
                // ResetSmallFIR reads them back into the boxes on the next read-back.
                cur_SmallFIR[1, 2] = chanN.ToString();
                cur_SmallFIR[1, 0] = presetN.ToString();
                cur_SmallFIR[1, 1] = dataN.ToString();
                cur_SmallFIR[1, 3] = fln.ToString();
                cur_SmallFIR[1, 4] = fhn.ToString();
            }
            else
            {
                MessageBox.Show("FIN coefficient is not ready!");
            }
        }

        /// <summary>
        /// 加载小FIR文件事件
        /// </summary>
        private void btnFir_Click(object sender, RoutedEventArgs e)
        {
            // Only a file that loads fills the preset box, with 1 to Presets.Count. A failed load
            // keeps the old list.
            if (UP_SET.wKernal.LoadSmallFIRCoeffFile())
                ComB.ItemsSource = Enumerable.Range(1, UP_SET.wKernal.Presets.Count).ToList();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            UP_SET.wKernal.SaveSmallFineCoeffFile();
        }
        #endregion
    }

	public partial class FrmAFCECNC : FrmBase
	{
        private DataRow[] drs2;
        public MyGrid myGrid { get { return _myGrid; } }
        public AFCControl afc { get { return _afc; } }
        public ANCControl anc { get { return _anc; } }
        public AECControl aec { get { return _aec; } }
        public EchoControl echo { get { return _echo; } }
        public ReverbControl reverb { get { return _reverb; } }
        private SelectableButton btnanc_bypass { get { return _btnanc_bypass; } }
        public Grid AGrid { get { return _AGrid; } }
        public Echo_Reveb_Control echo_reveb { get { return _echo_reveb; } }
        public TabItem AFC { get { return _AFC; } }
        public TabItem AEC { get { return _AEC; } }
        public TabItem Echo { get { return _Echo; } }
        public TabItem Echo_Reveb { get { return _Echo_Reveb; } }
        public TabItem ANC { get { return _ANC; } }
        public TabControl tabAFENC { get { return _tabAFENC; } }
		public FrmAFCECNC()
		{
			InitializeComponent();
			this.IsVisibleChanged += FrmAFCECNC_IsVisibleChanged;
		}

        /// <summary>
        /// Fires on both showing and hiding; only showing passes the IsVisible test.
        /// </summary>
        private void FrmAFCECNC_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A page being shown shows the current device: its tabs or the cover, and every panel.
            if (IsVisible)
                ResetControl(null, null);
        }

        protected override void OnOutChannelChanged()
        {
            base.OnOutChannelChanged();
        }

        /// <summary>
        /// Rebuilds the five panels for the new input channel's group, then calls ResetControl.
        /// ResetControl resets the same five again and updates the cover, the ANC bypass button and
        /// the automix strips. With no group, nothing changes.
        /// </summary>
        protected override void OnInChannelChanged()
        {
            DevGroupInfo dgInfo = UP_SET.curdev.Item(UP_SET.InChannelGuid);
            if (dgInfo == null)
            {
                return;
            }
            afc.ResetUIState(dgInfo);
            anc.ResetUIState(dgInfo);
            aec.ResetUIState(dgInfo);
            echo.ResetUIState(dgInfo);
            reverb.ResetUIState(dgInfo);
            ResetControl(null, null);
        }

        public void ResetControl(DevRelatedInfo rel, DevMess mess)
        {
            // The tabs need both AEC and ANC coefficients. Until both are loaded, the myGrid cover
            // stays shown and the tabs are hidden.
            if (UP_SET.LOAD_AEC_COEF_COMPLETE && UP_SET.LOAD_ANC_COEF_COMPLETE)
            {
                myGrid.Visibility = Visibility.Hidden;
                _tabAFENC.Visibility = Visibility.Visible;
            }
            else
            {
                myGrid.Visibility = Visibility.Visible;
                _tabAFENC.Visibility = Visibility.Hidden;
            }
            // The button is selected only when the ANC level block exists and its Enable is 0. A
            // missing block compares null with 0, which gives false.
            btnanc_bypass.IsSelected = WpfApp.Homepage.HomeRules.Block<ProAEC_Level_Set>(CurMess, G3SMDefine.DM_ANC_FIN_ADDR, "ALL")?.Enable == 0;
            // The automix strips: input n of the device's automix blocks is strip "n"; kept while the inputs stay.
            List<string> mixIns = CurMess?.ProAutoMixMap.Keys.Select(k => k.Substring(2)).ToList() ?? new List<string>();
            // The list is replaced only when it differs item for item from the one shown. A
            // refresh with the same inputs leaves the strips as they are.
            if (!(_autoMix.ItemsSource is List<string> shown && shown.SequenceEqual(mixIns)))
                _autoMix.ItemsSource = mixIns;
            // Panel resets need the input channel's group. Without it, ResetControl stops after
            // the cover, the ANC button and the strips.
            DevGroupInfo dgInfo = UP_SET.curdev.Item(UP_SET.InChannelGuid);
            if (dgInfo == null)
            {
                return;
            }
            afc.ResetUIState(dgInfo);
            anc.ResetUIState(dgInfo);
            aec.ResetUIState(dgInfo);
            echo.ResetUIState(dgInfo);
            reverb.ResetUIState(dgInfo);
            // Panel colors are refreshed only from OnDeviceChanged, the one caller here that
            // passes a relation and a message.
            if (rel != null && mess != null)
            {
                afc.ResetPanelBackColor(rel,mess);
            }
        }

        /// <summary>
        /// Does the same cover and tab switch as the start of ResetControl, without touching the
        /// panels or buttons.
        /// </summary>
        public void ResetAECANCButton()
        {
            if (UP_SET.LOAD_AEC_COEF_COMPLETE && UP_SET.LOAD_ANC_COEF_COMPLETE)
            {
                myGrid.Visibility = Visibility.Hidden;
                _tabAFENC.Visibility = Visibility.Visible;
            }
            else
            {
                myGrid.Visibility = Visibility.Visible;
                _tabAFENC.Visibility = Visibility.Hidden;
            }
        }

        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            // Only MESS_INFO messages redraw; other operations are ignored. The three resets here
            // run again inside ResetControl, along with AEC and reverb.
            if (mess.Operate == DEVOPType.MESS_INFO)
            {
                if (UP_SET.curdev.Item(UP_SET.InChannelGuid) != null)
                {
                    afc.ResetUIState(UP_SET.curdev.Item(UP_SET.InChannelGuid));
                    anc.ResetUIState(UP_SET.curdev.Item(UP_SET.InChannelGuid));
                    echo.ResetUIState(UP_SET.curdev.Item(UP_SET.InChannelGuid));
                }
                ResetControl(rel,mess);
            }
        }
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            DevGroupInfo dgInfo = UP_SET.curdev.Item(UP_SET.InChannelGuid);
            if (dgInfo == null)
            {
                return;
            }
            DevByChannel dbc = dgInfo.GetDevByChannel(0);
            if (dbc == null)
            {
                return;
            }
            // A DM write at the AEC or ANC FIN address refreshes only that panel's FIR display
            // from channel 0's device and skips the full reset. Any other address resets every
            // panel and the page.
            if (rel.DMAdr == G3SMDefine.DM_AEC_FIN_ADDR)
            {
                this.aec.AECSetFIRToUI(dbc);
                return;
            }
            if (rel.DMAdr == G3SMDefine.DM_ANC_FIN_ADDR)
            {
                this.anc.AECSetFIRToUI(dbc);
                return;
            }
            afc.ResetUIState(dgInfo);
            anc.ResetUIState(dgInfo);
            aec.ResetUIState(dgInfo);
            echo.ResetUIState(dgInfo);
            reverb.ResetUIState(dgInfo);
            ResetControl(null, null);
        }

        /// <summary>Bypasses the device's ANC (its noise level block off) or releases it, from the state the model holds.</summary>
        private void BtnANC_ByPass_Click(object secder, RoutedEventArgs e)
        {
            ProAEC_Level_Set level = WpfApp.Homepage.HomeRules.Block<ProAEC_Level_Set>(CurMess, G3SMDefine.DM_ANC_FIN_ADDR, "ALL");
            // The value written is "Enable == 0" as read before the write, so 0 becomes true and
            // any other value false. The button updates only when SetValue reports success,
            // reading Enable from the same block object afterwards.
            if (level != null && DevCmd.SetValue(CurMess, G3SMDefine.DM_ANC_FIN_ADDR, "ALL", "Enable", level.Enable == 0))
                btnanc_bypass.IsSelected = level.Enable == 0;
		}
    }
}
