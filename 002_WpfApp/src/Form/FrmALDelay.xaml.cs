/*
 * Shows 32 delay strips, 16 inputs and 16 outputs, and sets each channel's delay on the current
 * device in milliseconds, centimeters or feet. The constructor names each strip by its channel and
 * keys it in one of two maps. A change on a strip goes to the device through DelayChanged, always
 * converted to milliseconds. Device changes, model changes and the window being shown reload every
 * strip's value and mute from the model's delay blocks. The shown unit is kept in _curUnit, which
 * every conversion reads, and it is reassigned in CurUnit only after each strip has been
 * converted.
 */
using DevOperate;
using WpfApp.Control;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form
{
    public partial class FrmALDelay : FrmBase
    {
        /// <summary>
        /// The unit the strips show their values in; the conversions to and from milliseconds read
        /// it, and in this code only the CurUnit setter assigns it.
        /// </summary>
        private DelayUnit _curUnit;
        private byte defInBypass;
        private float defInTime;
        private byte defOutBypass;
        private float defOutTime;
        /// <summary>
        /// Strips keyed by channel name, "IN1" to "IN16" and "OUT1" to "OUT16"; DelayChanged uses
        /// these maps to find the strip that raised the change.
        /// </summary>
        private Dictionary<string, ALDelayControl> inMap;
        private Dictionary<string, ALDelayControl> outMap;

        private MyGrid myGrid
        {
            get { return _myGrid; }
        }

        private Grid grd
        {
            get { return _grd; }
        }

        private Grid grdDelay
        {
            get { return _grdDelay; }
        }

        private MyBothScrollViewer msvDelay
        {
            get { return _msvDelay; }
        }

        private SelectableButton btnMs
        {
            get { return _btnMs; }
        }

        private SelectableButton btnCm
        {
            get { return _btnCm; }
        }

        private SelectableButton btnFt
        {
            get { return _btnFt; }
        }

        private SelectableButton btnRefreshInAll
        {
            get { return _btnRefreshInAll; }
        }

        private SelectableButton btnRefreshOutAll
        {
            get { return _btnRefreshOutAll; }
        }

        private SelectableButton btnMuteInAll
        {
            get { return _btnMuteInAll; }
        }

        private SelectableButton btnMuteOutAll
        {
            get { return _btnMuteOutAll; }
        }

        public ALDelayControl alIn0
        {
            get { return _alIn0; }
        }

        public ALDelayControl alIn1
        {
            get { return _alIn1; }
        }

        public ALDelayControl alIn2
        {
            get { return _alIn2; }
        }

        public ALDelayControl alIn3
        {
            get { return _alIn3; }
        }

        public ALDelayControl alIn4
        {
            get { return _alIn4; }
        }

        public ALDelayControl alIn5
        {
            get { return _alIn5; }
        }

        public ALDelayControl alIn6
        {
            get { return _alIn6; }
        }

        public ALDelayControl alIn7
        {
            get { return _alIn7; }
        }

        public ALDelayControl alIn8
        {
            get { return _alIn8; }
        }

        public ALDelayControl alIn9
        {
            get { return _alIn9; }
        }

        public ALDelayControl alIn10
        {
            get { return _alIn10; }
        }

        public ALDelayControl alIn11
        {
            get { return _alIn11; }
        }

        public ALDelayControl alIn12
        {
            get { return _alIn12; }
        }

        public ALDelayControl alIn13
        {
            get { return _alIn13; }
        }

        public ALDelayControl alIn14
        {
            get { return _alIn14; }
        }

        public ALDelayControl alIn15
        {
            get { return _alIn15; }
        }

        public ALDelayControl alOut0
        {
            get { return _alOut0; }
        }

        public ALDelayControl alOut1
        {
            get { return _alOut1; }
        }

        public ALDelayControl alOut2
        {
            get { return _alOut2; }
        }

        public ALDelayControl alOut3
        {
            get { return _alOut3; }
        }

        public ALDelayControl alOut4
        {
            get { return _alOut4; }
        }

        public ALDelayControl alOut5
        {
            get { return _alOut5; }
        }

        public ALDelayControl alOut6
        {
            get { return _alOut6; }
        }

        public ALDelayControl alOut7
        {
            get { return _alOut7; }
        }

        public ALDelayControl alOut8
        {
            get { return _alOut8; }
        }

        public ALDelayControl alOut9
        {
            get { return _alOut9; }
        }

        public ALDelayControl alOut10
        {
            get { return _alOut10; }
        }

        public ALDelayControl alOut11
        {
            get { return _alOut11; }
        }

        public ALDelayControl alOut12
        {
            get { return _alOut12; }
        }

        public ALDelayControl alOut13
        {
            get { return _alOut13; }
        }

        public ALDelayControl alOut14
        {
            get { return _alOut14; }
        }

        public ALDelayControl alOut15
        {
            get { return _alOut15; }
        }

        public bool IsMax
        {
            get { return true; }
            set
            {
            }
        }

        /// <summary>The title and the texts of the mute and refresh buttons of both sides.</summary>
        public override void SetLanguage()
        {
            base.SetLanguage();
            btnMuteInAll.Content = GetText("Mute In");
            btnRefreshInAll.Content = GetText("Refresh In");
            btnMuteOutAll.Content = GetText("Mute Out");
            btnRefreshOutAll.Content = GetText("Refresh Out");
        }

        public FrmALDelay()
        {
            InitializeComponent();
            inMap = new Dictionary<string, ALDelayControl>();
            outMap = new Dictionary<string, ALDelayControl>();
            ALDelayControl[] ins = { alIn0, alIn1, alIn2, alIn3, alIn4, alIn5, alIn6, alIn7, alIn8, alIn9, alIn10, alIn11, alIn12, alIn13, alIn14, alIn15 };
            ALDelayControl[] outs = { alOut0, alOut1, alOut2, alOut3, alOut4, alOut5, alOut6, alOut7, alOut8, alOut9, alOut10, alOut11, alOut12, alOut13, alOut14, alOut15 };
            // Strip i gets channel number i + 1, so alIn0 is "IN1" and alOut15 is "OUT16"; the
            // channel is set before the map insert because it is the key.
            for (int i = 0; i < 16; i++)
            {
                ins[i].Channel = "IN" + (i + 1);
                outs[i].Channel = "OUT" + (i + 1);
                inMap[ins[i].Channel] = ins[i];
                outMap[outs[i].Channel] = outs[i];
                ins[i].DelayChanged += DelayChanged;
                outs[i].DelayChanged += DelayChanged;
            }
            btnMs.IsSelected = true;
            // Each time the window becomes visible, the strips are reloaded to match the current
            // model.
            IsVisibleChanged += FrmALDelay_IsVisibleChanged;
        }

        /// <summary>
        /// Input strips followed by output strips; each per-strip loop below goes over this
        /// sequence.
        /// </summary>
        private IEnumerable<ALDelayControl> Strips { get { return inMap.Values.Concat(outMap.Values); } }

        private void FrmALDelay_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
                ResetSmallDelay();
        }
        public string Unit
        {
            // The enum name of the shown unit, taken from _curUnit.
            get { return _curUnit.ToString(); }
        }

        /// <summary>Every strip is shown in the new unit: its value converted, its range that of the unit.</summary>
        public DelayUnit CurUnit
        {
            get { return _curUnit; }
            set
            {
                btnMs.IsSelected = value == DelayUnit.Millisecond;
                btnCm.IsSelected = value == DelayUnit.Centimeter;
                btnFt.IsSelected = value == DelayUnit.Feet;
                foreach (ALDelayControl ctrl in Strips)
                {
                    // The value is read in the old unit before _curUnit changes; assigning
                    // _curUnit first would convert the value as if it were already in the new
                    // unit.
                    double ms = OtherToMs(ctrl.Value, _curUnit);
                    // The slider range is 500 ms expressed in the new unit, and the step is 1 for
                    // milliseconds, 0.01 for centimeters and 0.001 for feet.
                    ctrl.Slider.UnitMax = MsToOther(500, value);
                    ctrl.Slider.UnitStep = value == DelayUnit.Millisecond ? 1 : value == DelayUnit.Centimeter ? 0.01 : 0.001;
                    ctrl.SetValue(MsToOther(ms, value));
                }
                _curUnit = value;
            }
        }

        /// <summary>A strip's delay, in the shown unit, goes to the device as milliseconds.</summary>
        private void DelayChanged(string channel)
        {
            // A channel in neither map makes the dictionary indexer throw KeyNotFoundException.
            ALDelayControl ctrl = inMap.ContainsKey(channel) ? inMap[channel] : outMap[channel];
            // The device receives milliseconds whatever unit the strip shows, so a strip showing
            // centimeters is converted back before sending.
            DevCmd.SetValue(CurMess, "DELAY", channel, "Delay", (float)OtherToMs(ctrl.Value, _curUnit));
        }

        public event Action<FrmALDelay> PopWindow;
        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            // A new device reloads every strip and both mute buttons from its model, in the
            // current unit.
            ResetSlider(rel, null, _curUnit);
            ResetButton();
        }

        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            // Only delay-block messages for the device this window shows cause a reload; other
            // messages and other devices are ignored.
            if (mess != null && mess.Mess is ProDelay && guid == CurMess?.GUID)
            {
                ResetSlider(rel, mess, _curUnit);
                ResetButton();
            }
        }

        /// <summary>The delay block of a strip's channel in the current device's model, or null.</summary>
        private ProDelay Block(ALDelayControl ctrl)
        {
            return WpfApp.Homepage.HomeRules.Block<ProDelay>(CurMess, "DELAY", ctrl.Channel);
        }

        /// <summary>
        /// Loads each strip's value from the current device's delay block for its channel, shown in
        /// the given unit.
        /// </summary>
        public void ResetSlider(DevRelatedInfo rel, DevMess mess, DelayUnit unit = default(DelayUnit))
        {
            foreach (ALDelayControl ctrl in Strips)
            {
                ProDelay d = Block(ctrl);
                // A strip is enabled only if the model has a delay block for its channel; a
                // disabled strip keeps the value it last showed.
                ctrl.IsEnabled = d != null;
                // The block's delay is taken as milliseconds and converted into the given unit.
                if (d != null) ctrl.SetValue(MsToOther(d.Delay, unit));
            }
        }

        /// <summary>Every strip shows its delay and mute as the device model holds them.</summary>
        public void ResetSmallDelay()
        {
            // The current unit is passed so that a reload does not change the unit the strips are
            // shown in.
            ResetSlider(CurDevRel, null, _curUnit);
            ResetButton();
        }

        /// <summary>The mute buttons show the bypass of each channel's delay.</summary>
        public void ResetButton()
        {
            foreach (ALDelayControl ctrl in Strips)
            {
                ProDelay d = Block(ctrl);
                // A strip counts as muted when its block's bypass is nonzero; a strip without a
                // block is shown unmuted.
                ctrl.Mute = d != null && d.Bypass != 0;
            }
            // Each all-mute button is selected when every enabled strip of its side is muted; with
            // no enabled strip, All over the empty set is true, so the button shows as selected.
            btnMuteInAll.IsSelected = inMap.Values.Where(c => c.IsEnabled).All(c => c.Mute);
            btnMuteOutAll.IsSelected = outMap.Values.Where(c => c.IsEnabled).All(c => c.Mute);
        }

        /// <summary>Mutes or opens the delay of every strip of one side.</summary>
        private static void MuteAll(SelectableButton btn, IEnumerable<ALDelayControl> strips)
        {
            // The button is toggled first and its new state drives every strip, so a side that is
            // partly muted, whose button is therefore unselected, becomes fully muted in one
            // click.
            btn.IsSelected = !btn.IsSelected;
            foreach (ALDelayControl ctrl in strips)
            {
                ctrl.Mute = btn.IsSelected;
                // Bypass is sent as 1 to mute and 0 to open, for disabled strips as well, because
                // all strips of the side are passed in.
                FrmDelay.SetDelayBypass(ctrl.Channel, null, (byte)(btn.IsSelected ? 1 : 0), false);
            }
        }

        private void btnMuteInAll_Click(object sender, RoutedEventArgs e)
        {
            MuteAll(btnMuteInAll, inMap.Values);
        }

        private void btnRefreshInAll_Click(object sender, RoutedEventArgs e)
        {
            // Each input strip refreshes itself; output strips are left as they are.
            foreach (ALDelayControl ctrl in inMap.Values) ctrl.Refresh();
        }

        private void btnMuteOutAll_Click(object sender, RoutedEventArgs e)
        {
            MuteAll(btnMuteOutAll, outMap.Values);
        }

        private void btnRefreshOutAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (ALDelayControl ctrl in outMap.Values) ctrl.Refresh();
        }

        private void btnMs_Click(object sender, RoutedEventArgs e)
        {
            // The CurUnit setter also selects this button and clears the other two.
            CurUnit = DelayUnit.Millisecond;
        }

        private void btnCm_Click(object sender, RoutedEventArgs e)
        {
            CurUnit = DelayUnit.Centimeter;
        }

        private void btnFt_Click(object sender, RoutedEventArgs e)
        {
            CurUnit = DelayUnit.Feet;
        }

        /// <summary>
        /// Fixed-unit shortcuts for centimeters and feet over the same DelayConvert calls.
        /// </summary>
        private double MsToCm(double val)
        {
            return DelayConvert.MsToOther(val, DelayUnit.Centimeter);
        }

        private double MsToFt(double val)
        {
            return DelayConvert.MsToOther(val, DelayUnit.Feet);
        }

        private double CmToMs(double val)
        {
            return DelayConvert.OtherToMs(val, DelayUnit.Centimeter);
        }

        private double FtToMs(double val)
        {
            return DelayConvert.OtherToMs(val, DelayUnit.Feet);
        }

        /// <summary>
        /// Both public wrappers go through DelayConvert; CurUnit, DelayChanged and ResetSlider use
        /// them to move between the shown unit and milliseconds.
        /// </summary>
        public double OtherToMs(double currentV, DelayUnit unit)
        {
            return DelayConvert.OtherToMs(currentV, unit);
        }

        public double MsToOther(double currentV, DelayUnit unit)
        {
            return DelayConvert.MsToOther(currentV, unit);
        }
    }
}
