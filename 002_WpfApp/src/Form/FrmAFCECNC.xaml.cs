using System;
using System.Collections.Generic;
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

        private void FrmAFCECNC_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
        }

        protected override void OnOutChannelChanged()
        {
            base.OnOutChannelChanged();
        }

        /// <summary>
        /// Called when the input channel changes. All five controls are reset to the new channel's
        /// group, then visibility is re-evaluated.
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
            // The tabs appear only when both the AEC and ANC coefficients are loaded. Until then
            // myGrid covers the area instead.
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
            // The visibility switch above is applied even when no input-channel group exists. The
            // control resets below need a group.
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
            // Panel colours are updated only when both arguments are given. Callers that pass
            // nulls get only the state reset.
            if (rel != null && mess != null)
            {
                afc.ResetPanelBackColor(rel,mess);
            }
        }

        /// <summary>
        /// Same visibility rule as ResetControl, without touching the controls' state.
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
            // Only info messages are handled; other device operations are ignored here.
            if (mess.Operate == DEVOPType.MESS_INFO)
            {
                // Only afc, anc and echo are reset here. ResetControl then resets all five again
                // whenever the group exists.
                if (UP_SET.curdev.Item(UP_SET.InChannelGuid) != null)
                {
                    afc.ResetUIState(UP_SET.curdev.Item(UP_SET.InChannelGuid));
                    anc.ResetUIState(UP_SET.curdev.Item(UP_SET.InChannelGuid));
                    echo.ResetUIState(UP_SET.curdev.Item(UP_SET.InChannelGuid));
                }
                ResetControl(rel,mess);
            }
        }
        /// <summary>
        /// Responds to a DM write on the current input channel's group.
        /// </summary>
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
            // A write to the AEC or ANC FIN address refreshes only that control's FIR view and
            // skips the full reset.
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
            // Any other DM address resets every control and re-checks tab visibility.
            afc.ResetUIState(dgInfo);
            anc.ResetUIState(dgInfo);
            aec.ResetUIState(dgInfo);
            echo.ResetUIState(dgInfo);
            reverb.ResetUIState(dgInfo);
            ResetControl(null, null);
        }

        private void BtnANC_ByPass_Click(object secder, RoutedEventArgs e)
        {
		}
    }
}
