using DevOperate;
using WpfApp.Control;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form
{
    /// <summary>
    /// Settings form with one delay control per channel, held in fields _alIn0 to _alIn15 and
    /// _alOut0 to _alOut15, so each side has exactly 16 controls, numbered 0 to 15.
    /// </summary>
    public class FrmALDelay : FrmBase
    {
        private SelectableButton _btnMs;
        private SelectableButton _btnFt;
        private SelectableButton _btnCm;
        private SelectableButton _btnMuteInAll;
        private SelectableButton _btnMuteOutAll;
        private SelectableButton _btnRefreshInAll;
        private SelectableButton _btnRefreshOutAll;
        private MyGrid _myGrid;
        private Grid _grd;
        private Grid _grdDelay;
        private MyBothScrollViewer _msvDelay;
        private ALDelayControl _alIn0;
        private ALDelayControl _alIn1;
        private ALDelayControl _alIn2;
        private ALDelayControl _alIn3;
        private ALDelayControl _alIn4;
        private ALDelayControl _alIn5;
        private ALDelayControl _alIn6;
        private ALDelayControl _alIn7;
        private ALDelayControl _alIn8;
        private ALDelayControl _alIn9;
        private ALDelayControl _alIn10;
        private ALDelayControl _alIn11;
        private ALDelayControl _alIn12;
        private ALDelayControl _alIn13;
        private ALDelayControl _alIn14;
        private ALDelayControl _alIn15;
        private ALDelayControl _alOut0;
        private ALDelayControl _alOut1;
        private ALDelayControl _alOut2;
        private ALDelayControl _alOut3;
        private ALDelayControl _alOut4;
        private ALDelayControl _alOut5;
        private ALDelayControl _alOut6;
        private ALDelayControl _alOut7;
        private ALDelayControl _alOut8;
        private ALDelayControl _alOut9;
        private ALDelayControl _alOut10;
        private ALDelayControl _alOut11;
        private ALDelayControl _alOut12;
        private ALDelayControl _alOut13;
        private ALDelayControl _alOut14;
        private ALDelayControl _alOut15;
        /// <summary>
        /// Unit the delay values are shown in. Kept per form, so every channel on this page uses
        /// the same unit.
        /// </summary>
        private DelayUnit _curUnit;
        /// <summary>
        /// Inputs and outputs keep separate defaults. The bypass flag is stored as a byte, not a
        /// bool, and the time as a float.
        /// </summary>
        private byte defInBypass;
        private float defInTime;
        private byte defOutBypass;
        private float defOutTime;
        /// <summary>
        /// Lookup from a string key to a control, one map per side, so input and output keys never
        /// collide even if they are spelled the same.
        /// </summary>
        private Dictionary<string, ALDelayControl> inMap;
        private Dictionary<string, ALDelayControl> outMap;

        private MyGrid myGrid
        {
            get { return null; }
        }

        private Grid grd
        {
            get { return null; }
        }

        private Grid grdDelay
        {
            get { return null; }
        }

        private MyBothScrollViewer msvDelay
        {
            get { return null; }
        }

        private SelectableButton btnMs
        {
            get { return null; }
        }

        private SelectableButton btnCm
        {
            get { return null; }
        }

        private SelectableButton btnFt
        {
            get { return null; }
        }

        private SelectableButton btnRefreshInAll
        {
            get { return null; }
        }

        private SelectableButton btnRefreshOutAll
        {
            get { return null; }
        }

        private SelectableButton btnMuteInAll
        {
            get { return null; }
        }

        private SelectableButton btnMuteOutAll
        {
            get { return null; }
        }

        public ALDelayControl alIn0
        {
            get { return null; }
        }

        public ALDelayControl alIn1
        {
            get { return null; }
        }

        public ALDelayControl alIn2
        {
            get { return null; }
        }

        public ALDelayControl alIn3
        {
            get { return null; }
        }

        public ALDelayControl alIn4
        {
            get { return null; }
        }

        public ALDelayControl alIn5
        {
            get { return null; }
        }

        public ALDelayControl alIn6
        {
            get { return null; }
        }

        public ALDelayControl alIn7
        {
            get { return null; }
        }

        public ALDelayControl alIn8
        {
            get { return null; }
        }

        public ALDelayControl alIn9
        {
            get { return null; }
        }

        public ALDelayControl alIn10
        {
            get { return null; }
        }

        public ALDelayControl alIn11
        {
            get { return null; }
        }

        public ALDelayControl alIn12
        {
            get { return null; }
        }

        public ALDelayControl alIn13
        {
            get { return null; }
        }

        public ALDelayControl alIn14
        {
            get { return null; }
        }

        public ALDelayControl alIn15
        {
            get { return null; }
        }

        public ALDelayControl alOut0
        {
            get { return null; }
        }

        public ALDelayControl alOut1
        {
            get { return null; }
        }

        public ALDelayControl alOut2
        {
            get { return null; }
        }

        public ALDelayControl alOut3
        {
            get { return null; }
        }

        public ALDelayControl alOut4
        {
            get { return null; }
        }

        public ALDelayControl alOut5
        {
            get { return null; }
        }

        public ALDelayControl alOut6
        {
            get { return null; }
        }

        public ALDelayControl alOut7
        {
            get { return null; }
        }

        public ALDelayControl alOut8
        {
            get { return null; }
        }

        public ALDelayControl alOut9
        {
            get { return null; }
        }

        public ALDelayControl alOut10
        {
            get { return null; }
        }

        public ALDelayControl alOut11
        {
            get { return null; }
        }

        public ALDelayControl alOut12
        {
            get { return null; }
        }

        public ALDelayControl alOut13
        {
            get { return null; }
        }

        public ALDelayControl alOut14
        {
            get { return null; }
        }

        public ALDelayControl alOut15
        {
            get { return null; }
        }

        public bool IsMax
        {
            get { return true; }
            set
            {
            }
        }

        public override void SetLanguage()
        {
        }

        public FrmALDelay()
        {
        }

        private void FrmALDelay_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        public string Unit
        {
            get { return null; }
        }

        public DelayUnit CurUnit
        {
            get { return default(DelayUnit); }
            set
            {
            }
        }

        private void DelayChanged(string channel)
        {
        }

        /// <summary>
        /// The handler receives this form itself, so one handler can serve several forms and still
        /// tell which one raised the event.
        /// </summary>
        public event Action<FrmALDelay> PopWindow;
        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
        }

        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
        }

        /// <summary>
        /// When no unit is passed, unit is the DelayUnit member whose value is zero, not the
        /// current value of CurUnit.
        /// </summary>
        public void ResetSlider(DevRelatedInfo rel, DevMess mess, DelayUnit unit = default(DelayUnit))
        {
        }

        public void ResetSmallDelay()
        {
        }

        public void ResetButton()
        {
        }

        private void btnMuteInAll_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnRefreshInAll_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnMuteOutAll_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnRefreshOutAll_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnMs_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnCm_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnFt_Click(object sender, RoutedEventArgs e)
        {
        }

        private double MsToCm(double val)
        {
            return 0;
        }

        private double MsToFt(double val)
        {
            return 0;
        }

        private double CmToMs(double val)
        {
            return 0;
        }

        private double FtToMs(double val)
        {
            return 0;
        }

        /// <summary>
        /// The pair OtherToMs and MsToOther take the unit as an argument instead of reading
        /// CurUnit, so a caller can convert between milliseconds and any unit without changing what
        /// the page displays.
        /// </summary>
        public double OtherToMs(double currentV, DelayUnit unit)
        {
            return 0;
        }

        public double MsToOther(double currentV, DelayUnit unit)
        {
            return 0;
        }
    }
}
