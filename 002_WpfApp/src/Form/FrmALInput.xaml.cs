/*
 * Drives a form of eight input strips: the constructor indexes each strip by its Channel string
 * and subscribes to its source changes, and the overrides react to input channel, device and DM
 * changes by reselecting, reloading and redrawing the strips. Strip values are read from DM under
 * the key "CH" plus the channel. Source changes go into DM.CurMp.DigitalMap or through
 * DM.SetAsylumValue, and then the buttons are redrawn. The static tables and counters are shared
 * by every instance; the tables start empty and the counters start at -1.
 */
using AppControl;
using MyComboBox = WpfApp.Control.MyComboBox;
using DevOperate;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmALInput.xaml 的交互逻辑
    /// </summary>
    public partial class FrmALInput : FrmBase
    {
        public static Dictionary<uint, string> InputSourceNames;
        public static Dictionary<string, Dictionary<uint, string>> ChanInputSourceNames;
        public static Dictionary<uint, string> NoiseNames;
        public static Dictionary<int, string> InModeMap;
        public static List<string> DanteChannel;
        public static List<string> NotAnalogChannel;
        public static List<uint> _48VMap;
        /// <summary>
        /// Eight fixed slots (the view's _alIn0 to _alIn7), exposed read-only through alIn0 to alIn7 so callers cannot swap a
        /// control out.
        /// </summary>
        public static int danteNum;
        public static int dsNum;
        public static int aesNum;

        public ALInputControl alIn0 => _alIn0;

        public ALInputControl alIn1 => _alIn1;

        public ALInputControl alIn2 => _alIn2;

        public ALInputControl alIn3 => _alIn3;

        public ALInputControl alIn4 => _alIn4;

        public ALInputControl alIn5 => _alIn5;

        public ALInputControl alIn6 => _alIn6;

        public ALInputControl alIn7 => _alIn7;

        /// <summary>
        /// Keyed by each strip's Channel and filled once in the constructor, so the handlers below
        /// reach only the eight strips.
        /// </summary>
        public Dictionary<string, ALInputControl> GainControlMap { get; set; }

        static FrmALInput() {
            InputSourceNames = new Dictionary<uint, string>();
            ChanInputSourceNames = new Dictionary<string, Dictionary<uint, string>>();
            NoiseNames = new Dictionary<uint, string>();
            InModeMap = new Dictionary<int, string>();
            DanteChannel = new List<string>();
            NotAnalogChannel = new List<string>();
            _48VMap = new List<uint>();
            danteNum = -1;
            dsNum = -1;
            aesNum = -1;
        }

        /// <summary>
        /// At most one strip ends up selected, the one whose Channel equals InChannel. If none
        /// matches, every strip is cleared.
        /// </summary>
        protected override void OnInChannelChanged()
        {
            foreach (ALInputControl al in GainControlMap.Values)
                al.IsSelected = al.Channel == InChannel;
        }

        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            foreach (ALInputControl al in GainControlMap.Values)
                al.DeviceChanged();
            // Runs after each strip's DeviceChanged, then reloads sensitivity and source from DM.
            ResetSlider();
        }

        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            ResetSlider();
            ResetButton();
        }

        internal void ResetButton()
        {
            foreach (ALInputControl al in GainControlMap.Values)
                al.ResetButton();
        }

        internal void SetSenseLevel(string chan, int idx)
        {
            if (GainControlMap.TryGetValue(chan, out ALInputControl al))
                al.SetSenseLevel(idx);
        }

        /// <summary>Each strip shows the sensitivity and the source the device model holds (the device's last answer).</summary>
        internal void ResetSlider() {
            foreach (ALInputControl al in GainControlMap.Values)
            {
                double? level = DM.GetValue("CH" + al.Channel, EDMControlProp.DCP_IN_DIGISENSITIVE);
                // A missing level leaves the strip's slider as it is. A present one is truncated,
                // so 12.8 becomes 12.
                if (level != null)
                    SetSenseLevel(al.Channel, (int)level);
                double? source = DM.GetValue("CH" + al.Channel, EDMControlProp.DCP_IN_DIGIMODE);
                // A missing source maps to uint.MaxValue, which SetSource ignores.
                SetSource(al.Channel, source == null ? uint.MaxValue : (uint)source);
            }
        }

        public FrmALInput()
        {
            InitializeComponent();
            GainControlMap = new Dictionary<string, ALInputControl>();
            // The _alIn fields are set only by InitializeComponent, so the map is built after it.
            // The indexer assignment means a repeated Channel would replace the earlier strip
            // instead of throwing.
            foreach (ALInputControl al in new[] { alIn0, alIn1, alIn2, alIn3, alIn4, alIn5, alIn6, alIn7 })
            {
                GainControlMap[al.Channel] = al;
                al.InputSourceChanged += InputSourceChange;
            }
        }

        /// <summary>Selects the item of comSource whose Tag is the source input chan shows.</summary>
        internal void FindComboItem(string chan, MyComboBox comSource) {
            // Returns with the selection unchanged when no source is stored for this channel.
            if (!DM.CurMp.DigitalMap.TryGetValue("CH" + chan, out MpValue v))
                return;
            foreach (object item in comSource.Items)
            {
                // Tags are compared as numbers, so a Tag of "3" matches an SValue of 3. The first
                // match wins, and with no match the selection stays as it was.
                if (item is ComboBoxItem ci && ci.Tag != null && System.Convert.ToDouble(ci.Tag) == v.SValue)
                {
                    comSource.SelectedItem = item;
                    break;
                }
            }
        }

        internal void SetDigital(string chan, int dgt)
        {
            // Redraws every strip, not just chan's, after the write.
            DM.SetAsylumValue("CH" + chan, dgt, EDMControlProp.DCP_IN_DIGIMODE);
            ResetButton();
        }

        /// <summary>Input chan shows source mode (uint.MaxValue: none reported, the strip keeps what it shows).</summary>
        internal void SetSource(string chan, uint mode) {
            if (mode == uint.MaxValue || !GainControlMap.TryGetValue(chan, out ALInputControl al))
                return;
            // Replaces any earlier entry with a new MpValue holding only mode as SValue. Unlike
            // SetDigital, only this one strip is redrawn.
            DM.CurMp.DigitalMap["CH" + chan] = new MpValue { SValue = mode };
            al.ResetButton();
        }

        private void InputSourceChange(string chans, RoutedEventArgs e)
        {
            // A source change of one strip changes what the others show (the device's source is shared).
            ResetButton();
        }
    }
}
