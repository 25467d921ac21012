/*
 * Shows and edits per-channel status for four channels keyed "G1" to "G4": set values (power,
 * voltage, current, load mode) in editable boxes, readings in read-only boxes, temperatures, and
 * protection lights. The constructor copies the XAML elements into properties and into
 * dictionaries keyed by channel, then subscribes to the DataReceive answer events and the CSysMess
 * change events. Those handlers do their UI work through Dispatcher.Invoke and write through
 * SetText or UpdateControl, which also record the readings SetLimitLight compares with limits.
 * Edits go the other way: Enter or loss of focus checks the number, scales it with TextToValue and
 * sends it through CSysMess.p_wndSfm, and the old-value maps stop unchanged text from being sent
 * again. The static factors multiply the power and voltage readings, and reseting keeps selections
 * made by code from reaching comOmg_SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevOperate;
using SubModule;
using WpfApp.Operation;
using static WpfApp.DialogOperate;
using WpfApp.Control;
using AppHelper;

namespace WpfApp.Homepage.NPA
{
    /// <summary>
    /// FrmAMPStatus.xaml 的交互逻辑
    /// </summary>
    public partial class FrmAMPStatus : UserControl, ILanguage
    {
        /// <summary>
        /// Static, so every instance of the page shares them. DataReceive_ReadAMPMagnification
        /// replaces this and deviceMag from the device's answer; AddValue and Offset stay at 1
        /// unless other code sets them. The power and voltage reading handlers multiply by all
        /// four, so at 1 a reading is unchanged.
        /// </summary>
        public static decimal AMPMagnification = 1;
        public static decimal deviceMag =1;
        public static decimal AddValue = 1;
        public static decimal Offset = 1;
        public static double LightLimit=100;
        /// <summary>
        /// Holds mode numbers as strings, which SetOutModeButtonStatus compares with
        /// mode.ToString(). With {"2"}, a channel in mode 2 gets a disabled button; null disables
        /// none.
        /// </summary>
        public static string[] DisableOutMode = null;
        private Dictionary<int, double> VoltageMaxMap = new Dictionary<int, double>()
        {
            { 0, 20},
            { 1, 20},
            { 2, 20},
            { 3, 20}
        };
        private Dictionary<int, double> BridgeVoltageMaxMap = new Dictionary<int, double>()
        {
            { 0, 40},
            { 1, 40},
            { 2, 40},
            { 3, 40}
        };

        #region 各种字典
        /// <summary>
        /// Holds the editable set-value boxes by channel key "G1" to "G4". The constructor fills
        /// this, UMap, IMap, OmgMap and the R maps below in one loop, so all of them hold the same
        /// four keys.
        /// </summary>
        private Dictionary<string, NumberTextBox> PMap = new Dictionary<string, NumberTextBox>();
        private Dictionary<string, NumberTextBox> UMap = new Dictionary<string, NumberTextBox>();
        private Dictionary<string, NumberTextBox> IMap = new Dictionary<string, NumberTextBox>();
        private Dictionary<string, MyComboBox> OmgMap = new Dictionary<string, MyComboBox>();
        /// <summary>
        /// Holds the read-only reading boxes that SetText writes. SetText looks in RPMap, RUMap,
        /// RIMap and ROmgMap in that order and stops at the first one that holds the channel.
        /// </summary>
        private Dictionary<string, NumberTextBox> RPMap = new Dictionary<string, NumberTextBox>();
        private Dictionary<string, NumberTextBox> RUMap = new Dictionary<string, NumberTextBox>();
        private Dictionary<string, NumberTextBox> RIMap = new Dictionary<string, NumberTextBox>();
        private Dictionary<string, NumberTextBox> ROmgMap = new Dictionary<string, NumberTextBox>();//负载阻抗
        /// <summary>
        /// Keyed by Protect.continueKeys[0..3] for the channel lights and
        /// Protect.isolatedKeys[0..4] for the isolated fault lights, plus "ampworkmode" and
        /// "ampcapvol". Reading a missing key with the indexer throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, StatusLight> LightMap = new Dictionary<string, StatusLight>();
        /// <summary>
        /// Keyed "btnOutMode0" to "btnOutMode3". btnOutMode_Click turns the last digit of the key
        /// back into a channel, so each key must end in exactly one digit.
        /// </summary>
        private Dictionary<string, SelectableButton> OutModeButtonMap = new Dictionary<string, SelectableButton>();
        /// <summary>
        /// Keyed "ROmg0" to "ROmg3". btnLimit_Click finds the clicked button by comparing Tag
        /// values, and SetLanguage reaches entries through Protect.limitKeys, so those keys must be
        /// among these.
        /// </summary>
        Dictionary<string, SelectableButton> limitBtnList = new Dictionary<string, SelectableButton>();
        /// <summary>
        /// ResetProtectStatus enables each grid only when the device's CHANNEL_INFI_PROTECT value
        /// for that channel is 1.
        /// </summary>
        Dictionary<string, Grid> InfinityMap = new Dictionary<string, Grid>();// 无穷保护按钮开关
        Dictionary<string, Grid> VROmgMap = new Dictionary<string,Grid>();//V-R配合列表
        /// <summary>
        /// SetInputV and CSysMess_CurDMChanged skip channels missing here. Each value multiplies
        /// the voltage in SetInputV and divides the raw voltage in CSysMess_CurDMChanged, so it
        /// must be non-zero wherever a non-zero reading arrives.
        /// </summary>
        Dictionary<string, decimal> vuMap = new Dictionary<string, decimal>();//V/U配置映射
        /// <summary>
        /// Set while code itself changes the load combo boxes (DataReceive_ReadImpedanceEvent,
        /// ResetOutModeButton). While it is set, comOmg_SelectionChanged returns early instead of
        /// sending the change back to the device.
        /// </summary>
        private bool reseting = false;
        /// <summary>
        /// Holds the last accepted text of each editable box, keyed by the box's Name. The
        /// lost-focus handlers send nothing while a box's text equals it. SetLimitLight updates it,
        /// so values written from the device do not count as edits.
        /// </summary>
        Dictionary<string, string> oldPowerValMap = new Dictionary<string, string>();
        Dictionary<string, string> oldCurrentValMap = new Dictionary<string, string>();
        Dictionary<string, string> oldVoltageValMap = new Dictionary<string, string>();
        #endregion
        #region TextBox控件
        /// <summary>
        /// Each property below is assigned once in the constructor from its XAML element. The
        /// setter is private, so other code can read the controls but cannot replace them.
        /// </summary>
        public NumberTextBox tbxTemp0
        {
            get;private set;
        }
        public NumberTextBox tbxTemp1
        {
            get; private set;
        }
        public NumberTextBox tbxTemp2
        {
            get; private set;
        }
        public NumberTextBox tbxTemp3
        {
            get; private set;
        }
        public NumberTextBox tbxRTemp0
        {
            get; private set;
        }
        public NumberTextBox tbxRTemp1
        {
            get; private set;
        }
        public NumberTextBox tbxRTemp2
        {
            get; private set;
        }
        public NumberTextBox tbxRTemp3
        {
            get; private set;
        }
        /// <summary>
        /// The power set box is the XAML element tbxG1. The power handlers take the channel with
        /// Substring(3), so "tbxG1" gives "G1".
        /// </summary>
        public NumberTextBox tbxPower0
        {
            get; private set;
        }
        public NumberTextBox tbxPower1
        {
            get; private set;
        }
        public NumberTextBox tbxPower2
        {
            get; private set;
        }
        public NumberTextBox tbxPower3
        {
            get; private set;
        }
        public NumberTextBox tbxRPower0
        {
            get; private set;
        }
        public NumberTextBox tbxRPower1
        {
            get; private set;
        }
        public NumberTextBox tbxRPower2
        {
            get; private set;
        }
        public NumberTextBox tbxRPower3
        {
            get; private set;
        }
        /// <summary>
        /// The current box is tbxIG1. The current handlers take Substring(4, 2), so "tbxIG1" gives
        /// "G1".
        /// </summary>
        public NumberTextBox tbxCurrent0
        {
            get; private set;
        }
        public NumberTextBox tbxCurrent1
        {
            get; private set;
        }
        public NumberTextBox tbxCurrent2
        {
            get; private set;
        }
        public NumberTextBox tbxCurrent3
        {
            get; private set;
        }
        public NumberTextBox tbxRCurrent0
        {
            get; private set;
        }
        public NumberTextBox tbxRCurrent1
        {
            get; private set;
        }
        public NumberTextBox tbxRCurrent2
        {
            get; private set;
        }
        public NumberTextBox tbxRCurrent3
        {
            get; private set;
        }
        /// <summary>
        /// Works the same way for tbxVG1: Substring(4, 2) of "tbxVG1" is "G1".
        /// </summary>
        public NumberTextBox tbxVoltage0
        {
            get; private set;
        }
        public NumberTextBox tbxVoltage1
        {
            get; private set;
        }
        public NumberTextBox tbxVoltage2
        {
            get; private set;
        }
        public NumberTextBox tbxVoltage3
        {
            get; private set;
        }
        public NumberTextBox tbxRVoltage0
        {
            get; private set;
        }
        public NumberTextBox tbxRVoltage1
        {
            get; private set;
        }
        public NumberTextBox tbxRVoltage2
        {
            get; private set;
        }
        public NumberTextBox tbxRVoltage3
        {
            get; private set;
        }
        /// <summary>
        /// comG1 to comG4. comOmg_SelectionChanged takes Substring(3), so "comG1" gives "G1".
        /// </summary>
        public MyComboBox comOmg0
        {
            get; private set;
        }
        public MyComboBox comOmg1
        {
            get; private set;
        }
        public MyComboBox comOmg2
        {
            get; private set;
        }
        public MyComboBox comOmg3
        {
            get; private set;
        }
        public NumberTextBox tbxROmg0
        {
            get; private set;
        }
        public NumberTextBox tbxROmg1
        {
            get; private set;
        }
        public NumberTextBox tbxROmg2
        {
            get; private set;
        }
        public NumberTextBox tbxROmg3
        {
            get; private set;
        }
        public NumberTextBox tbxHighR
        {
            get;private set;
        }
        public NumberTextBox tbxHighR2
        {
            get; private set;
        }
        public ComboBoxItem cbiHighR
        {
            get; private set;
        }
        public ComboBoxItem cbiHighR2
        {
            get; private set;
        }
        /// <summary>
        /// The constructor sets each button's Tag to 1ul &lt;&lt; index, so btnLimit0 holds 1 and
        /// btnLimit3 holds 8.
        /// </summary>
        public SelectableButton btnLimit0
        {
            get; private set;
        }
        public SelectableButton btnLimit1
        {
            get; private set;
        }
        public SelectableButton btnLimit2
        {
            get; private set;
        }
        public SelectableButton btnLimit3
        {
            get; private set;
        }
        public SelectableButton btnOutMode0
        {
            get; private set;
        }
        public SelectableButton btnOutMode1
        {
            get; private set;
        }
        public SelectableButton btnOutMode2
        {
            get; private set;
        }
        public SelectableButton btnOutMode3
        {
            get; private set;
        }
        /// <summary>
        /// sl0 to sl3 go into LightMap under Protect.continueKeys[0] to [3].
        /// </summary>
        public StatusLight sl0
        {
            get; private set;
        }
        public StatusLight sl1
        {
            get; private set;
        }
        public StatusLight sl2
        {
            get; private set;
        }
        public StatusLight sl3
        {
            get; private set;
        }
        /// <summary>
        /// Only channels G1 and G3 have this grid; SetComOmg shows it or collapses it.
        /// </summary>
        public Grid grdComOmg0
        {
            get; private set;
        }
        public Grid grdComOmg2
        {
            get; private set;
        }
        public Grid grdProtect
        {
            get; private set;
        }
        public Grid grdAMP
        {
            get; private set;
        }
        public Grid grdROmg0
        {
            get; private set;
        }
        public Grid grdROmg1
        {
            get; private set;
        }
        public Grid grdROmg2
        {
            get; private set;
        }
        public Grid grdROmg3
        {
            get; private set;
        }
        /// <summary>
        /// grdInfinity0 to grdInfinity3 go into InfinityMap as G1 to G4.
        /// </summary>
        public Grid grdInfinity0
        {
            get; private set;
        }
        public Grid grdInfinity1
        {
            get; private set;
        }
        public Grid grdInfinity2
        {
            get; private set;
        }
        public Grid grdInfinity3
        {
            get; private set;
        }
        public WpfApp.Control.MyGrid myGrid
        {
            get; private set;
        }
        public TextBlock txtProtect
        {
            get; private set;
        }
        public TextBlock txtTemp
        {
            get; private set;
        }
        public TextBlock txtPower
        {
            get; private set;
        }
        public TextBlock txtVoltage
        {
            get; private set;
        }
        public TextBlock txtCurrent
        {
            get; private set;
        }
        public TextBlock txtResistance
        {
            get; private set;
        }
        public TextBlock txtLChan0
        {
            get; private set;
        }
        public TextBlock txtLChan1
        {
            get; private set;
        }
        public TextBlock txtLChan2
        {
            get; private set;
        }
        public TextBlock txtLChan3
        {
            get; private set;
        }
        public TextBlock txtRChan0
        {
            get; private set;
        }
        public TextBlock txtRChan1
        {
            get; private set;
        }
        public TextBlock txtRChan2
        {
            get; private set;
        }
        public TextBlock txtRChan3
        {
            get; private set;
        }
        public TextBlock txtRTemp
        {
            get; private set;
        }
        #endregion
        #region 构造
        /// <summary>
        /// Channel i + 1 is "G{i + 1}" in every map; the edit boxes are named so that their handlers find it in their
        /// names (tbxG1: power, tbxVG1: voltage, tbxIG1: current, comG1: load). The device's answers come through the
        /// DataReceive events; FrmAMPStatus_Loaded asks for them.
        /// </summary>
        public FrmAMPStatus()
        {
            // InitializeComponent creates the named XAML elements, so it must run before the
            // assignments below copy them into the properties.
            InitializeComponent();
            tbxTemp0 = _tbxTemp0; tbxRTemp0 = _tbxRTemp0; tbxPower0 = tbxG1; tbxRPower0 = _tbxRPower0;
            tbxCurrent0 = tbxIG1; tbxRCurrent0 = _tbxRCurrent0; tbxVoltage0 = tbxVG1; tbxRVoltage0 = _tbxRVoltage0;
            comOmg0 = comG1; tbxROmg0 = _tbxROmg0; btnLimit0 = _btnLimit0; btnOutMode0 = _btnOutMode0; sl0 = _sl0;
            grdROmg0 = _grdROmg0; grdInfinity0 = _grdInfinity0; txtLChan0 = _txtLChan0; txtRChan0 = _txtRChan0;
            tbxTemp1 = _tbxTemp1; tbxRTemp1 = _tbxRTemp1; tbxPower1 = tbxG2; tbxRPower1 = _tbxRPower1;
            tbxCurrent1 = tbxIG2; tbxRCurrent1 = _tbxRCurrent1; tbxVoltage1 = tbxVG2; tbxRVoltage1 = _tbxRVoltage1;
            comOmg1 = comG2; tbxROmg1 = _tbxROmg1; btnLimit1 = _btnLimit1; btnOutMode1 = _btnOutMode1; sl1 = _sl1;
            grdROmg1 = _grdROmg1; grdInfinity1 = _grdInfinity1; txtLChan1 = _txtLChan1; txtRChan1 = _txtRChan1;
            tbxTemp2 = _tbxTemp2; tbxRTemp2 = _tbxRTemp2; tbxPower2 = tbxG3; tbxRPower2 = _tbxRPower2;
            tbxCurrent2 = tbxIG3; tbxRCurrent2 = _tbxRCurrent2; tbxVoltage2 = tbxVG3; tbxRVoltage2 = _tbxRVoltage2;
            comOmg2 = comG3; tbxROmg2 = _tbxROmg2; btnLimit2 = _btnLimit2; btnOutMode2 = _btnOutMode2; sl2 = _sl2;
            grdROmg2 = _grdROmg2; grdInfinity2 = _grdInfinity2; txtLChan2 = _txtLChan2; txtRChan2 = _txtRChan2;
            tbxTemp3 = _tbxTemp3; tbxRTemp3 = _tbxRTemp3; tbxPower3 = tbxG4; tbxRPower3 = _tbxRPower3;
            tbxCurrent3 = tbxIG4; tbxRCurrent3 = _tbxRCurrent3; tbxVoltage3 = tbxVG4; tbxRVoltage3 = _tbxRVoltage3;
            comOmg3 = comG4; tbxROmg3 = _tbxROmg3; btnLimit3 = _btnLimit3; btnOutMode3 = _btnOutMode3; sl3 = _sl3;
            grdROmg3 = _grdROmg3; grdInfinity3 = _grdInfinity3; txtLChan3 = _txtLChan3; txtRChan3 = _txtRChan3;
            tbxHighR = _tbxHighR; tbxHighR2 = _tbxHighR2; cbiHighR = _cbiHighR; cbiHighR2 = _cbiHighR2;
            grdComOmg0 = _grdComOmg0; grdComOmg2 = _grdComOmg2; grdProtect = _grdProtect; grdAMP = _grdAMP; myGrid = _myGrid;
            txtProtect = _txtProtect; txtTemp = _txtTemp; txtPower = _txtPower; txtVoltage = _txtVoltage; txtCurrent = _txtCurrent;
            txtResistance = _txtResistance; txtRTemp = _txtRTemp;

            // Arrays indexed 0 to 3 in channel order, so one loop can fill every channel map.
            NumberTextBox[] p = { tbxPower0, tbxPower1, tbxPower2, tbxPower3 }, rp = { tbxRPower0, tbxRPower1, tbxRPower2, tbxRPower3 };
            NumberTextBox[] u = { tbxVoltage0, tbxVoltage1, tbxVoltage2, tbxVoltage3 }, ru = { tbxRVoltage0, tbxRVoltage1, tbxRVoltage2, tbxRVoltage3 };
            NumberTextBox[] c = { tbxCurrent0, tbxCurrent1, tbxCurrent2, tbxCurrent3 }, rc = { tbxRCurrent0, tbxRCurrent1, tbxRCurrent2, tbxRCurrent3 };
            NumberTextBox[] ro = { tbxROmg0, tbxROmg1, tbxROmg2, tbxROmg3 };
            MyComboBox[] omg = { comOmg0, comOmg1, comOmg2, comOmg3 };
            SelectableButton[] limit = { btnLimit0, btnLimit1, btnLimit2, btnLimit3 }, outMode = { btnOutMode0, btnOutMode1, btnOutMode2, btnOutMode3 };
            StatusLight[] lights = { sl0, sl1, sl2, sl3 };
            Grid[] infinity = { grdInfinity0, grdInfinity1, grdInfinity2, grdInfinity3 }, vr = { grdROmg0, grdROmg1, grdROmg2, grdROmg3 };
            for (int i = 0; i < 4; i++)
            {
                // For i = 2 this gives "G3", the key used by every channel map and by the device's
                // channel values.
                string ch = "G" + (i + 1);
                PMap[ch] = p[i]; UMap[ch] = u[i]; IMap[ch] = c[i]; OmgMap[ch] = omg[i];
                RPMap[ch] = rp[i]; RUMap[ch] = ru[i]; RIMap[ch] = rc[i]; ROmgMap[ch] = ro[i];
                InfinityMap[ch] = infinity[i]; VROmgMap[ch] = vr[i];
                // Tag 1ul << i gives 1, 2, 4 and 8. btnLimit_Click masks a clicked button's Tag
                // with Protect.BIT_MASK and looks for the entry whose Tag equals the result.
                limitBtnList["ROmg" + i] = limit[i];
                limit[i].Tag = 1ul << i;
                OutModeButtonMap["btnOutMode" + i] = outMode[i];
                // Protect.continueKeys needs at least four entries here and Protect.isolatedKeys
                // at least five below, or the array index throws.
                LightMap[Protect.continueKeys[i]] = lights[i];
                // Seeding with the starting text means a box that loses focus without an edit
                // sends nothing.
                oldPowerValMap[p[i].Name] = p[i].Text;
                oldVoltageValMap[u[i].Name] = u[i].Text;
                oldCurrentValMap[c[i].Name] = c[i].Text;
            }
            StatusLight[] iso = { slIso0, slIso1, slIso2, slIso3, slIso4 };
            for (int i = 0; i < iso.Length; i++) LightMap[Protect.isolatedKeys[i]] = iso[i];
            LightMap["ampworkmode"] = slWorkMode;
            LightMap["ampcapvol"] = slCapVol;
            // DialogOperate.ResetComboBox finds these combo boxes under this name, which
            // ResetComboBox passes to it.
            DialogOperate.ComboBoxes["CHANNEL_IMPEDANCE_MODE"] = OmgMap;
            // Must come before any GetText, because the page's texts have to be in its Resources
            // for FindResource to find them.
            LoadTexts();

            // Each DataReceive handler does its UI work through Dispatcher.Invoke, so these events
            // may be raised off the UI thread.
            DataReceive.ReadAMPMagnification += DataReceive_ReadAMPMagnification;
            DataReceive.ReadPowerLimitEvents += DataReceive_ReadPowerLimitEvents;
            DataReceive.ReadVoltageLimitEvents += DataReceive_ReadVoltageLimitEvents;
            DataReceive.ReadCurrentLimitEvents += DataReceive_ReadCurrentLimitEvents;
            DataReceive.ReadPowerEvents += DataReceive_ReadPowerEvents;
            DataReceive.ReadVoltageEvents += DataReceive_ReadVoltageEvents;
            DataReceive.ReadCurrentEvents += DataReceive_ReadCurrentEvents;
            DataReceive.ReadImpedanceEvent += DataReceive_ReadImpedanceEvent;
            DataReceive.ReadAMPFaultStaEvents += DataReceive_ReadAMPFaultStaEvents;
            DataReceive.ReadOutModeEvents += DataReceive_ReadOutModeEvents;
            DataReceive.RefreshTemperatureEvent += DataReceive_RefreshTemperatureEvent;
            // The CSysMess language, current-device and device-data changes drive the labels, the
            // status request and the live values.
            CSysMess.MessCur.CurLanguageChanged += CSysMess_CurLanguageChanged;
            CSysMess.MessCur.CurDeviceChanged += CSysMess_CurDeviceChanged;
            CSysMess.MessCur.CurDMChanged += CSysMess_CurDMChanged;
        }
        #endregion
        #region 实现接口
        public void SetLanguage()
        {
            // Every channel label first gets Comm13. ResetChannelName, at the end, then writes the
            // current device's channel names into txtLChan0 to 3, so it must stay last and
            // CSysMess.CurDM must be set.
            txtProtect.Text = GetText("Comm1");
            txtLChan0.Text = GetText("Comm13");
            txtLChan1.Text = GetText("Comm13");
            txtLChan2.Text = GetText("Comm13");
            txtLChan3.Text = GetText("Comm13");
            txtRChan0.Text = GetText("Comm13");
            txtRChan1.Text = GetText("Comm13");
            txtRChan2.Text = GetText("Comm13");
            txtRChan3.Text = GetText("Comm13");
            txtRTemp.Text = GetText("Comm13");
            txtTemp.Text = GetText("Comm14");
            txtPower.Text = GetText("Comm7");
            txtVoltage.Text = GetText("Comm8");
            txtCurrent.Text = GetText("Comm9");
            txtResistance.Text = GetText("Comm11");
            SetLightTooltip();
            // Only the first three Protect.limitKeys get a text here. The content key is the limit
            // key plus "y0", e.g. "ROmg0y0", which LoadTexts registers for ROmg0 to ROmg3.
            for (int i = 0; i < 3; i++)
            {
                Protect.IResolve(limitBtnList[Protect.limitKeys[i]]).Content = GetText(Protect.limitKeys[i] + "y0");
            }
            ResetChannelName();
        }
        #endregion
        #region 获取各控件的配置属性
        public string GetText(string key)
        {
            // FindResource searches this control's Resources, then its ancestors and the
            // application, and throws ResourceReferenceKeyNotFoundException for a key found
            // nowhere.
            return FindResource(key).ToString();
        }
        #endregion
        #region DataReceive回调函数
        // 功率放大倍数参数读取响应
        private void DataReceive_ReadAMPMagnification(string key, uint err)
        {
            // The answer object is looked up by key in CSysMess.AESResponseMap. Both parameters
            // are divided by 1,000,000 before Operate.TToV, so 2500000 becomes 2.5. A non-zero err
            // leaves both factors as they were.
            Action ip = () =>
            {
                if (err==0)
                {
                    ReadAMPMagnification read = (ReadAMPMagnification)CSysMess.AESResponseMap[key];
                    AMPMagnification = (decimal)Operate.TToV(read.ReturnParam1 / 1000000.0);

                    
                    deviceMag = (decimal)Operate.TToV(read.ReturnParam2 / 1000000.0);                   
                }
            };
            // Invoke waits until the UI thread has run the action at Background priority, which
            // comes after input and render work already queued.
            Dispatcher.Invoke(DispatcherPriority.Background, ip);
        }
        // 获取硬件功率极限被触发情况响应回调函数 
        private void DataReceive_ReadPowerLimitEvents(string key, uint err)
        {
            // key is the channel ("G1" to "G4"). SetLimitLight works out the kind from the text,
            // so this argument must be the Comm7, Comm8 or Comm9 resource text itself.
            Action ip = () => {
                if (err == 0)
                {
                    SetLimitLight(key, this.FindResource("Comm19").ToString(), this.FindResource("Comm7").ToString());
                }
            };
            Dispatcher.Invoke(DispatcherPriority.Background, ip);
               
        }

        // 获取硬件电压极限被触发情况响应回调函数
        private void DataReceive_ReadVoltageLimitEvents(string key, uint err)
        {
            Action ip = () =>
            {
                if (err == 0)
                {
                    SetLimitLight(key, this.FindResource("Comm19").ToString(), this.FindResource("Comm8").ToString());
                }
            };
            Dispatcher.Invoke(DispatcherPriority.Background, ip);
        }

        // 获取硬件电流极限被触发情况响应回调函数
        private void DataReceive_ReadCurrentLimitEvents(string key, uint err)
        {
            Action ip = () =>
            {
                if (err == 0)
                {
                    SetLimitLight(key, this.FindResource("Comm19").ToString(), this.FindResource("Comm9").ToString());
                }
            };
            Dispatcher.Invoke(DispatcherPriority.Background, ip);
        }

        // 还原温度控制器温度
        internal void ResetTemperature()
        {
            // Clears one temperature pair per device in AllDM.OptDevGuidList, in list order. A
            // fifth device hits the default case, which returns and ends the loop.
            for (int i = 0; i < CSysMess.AllDM.OptDevGuidList.Count(); i++)
            {
                string guid = CSysMess.AllDM.OptDevGuidList[i];
                TextBox tbxTemp;
                TextBox tbxRTemp;
                switch (i)
                {
                    case 0: tbxTemp = tbxTemp0;tbxRTemp = tbxRTemp0; break;
                    case 1: tbxTemp = tbxTemp1; tbxRTemp = tbxRTemp1; break;
                    case 2: tbxTemp = tbxTemp2; tbxRTemp = tbxRTemp2; break;
                    case 3: tbxTemp = tbxTemp3; tbxRTemp = tbxRTemp3; break;
                    default:return;
                }
                tbxTemp.Text = "0.0";
                tbxRTemp.Text = "0.0";
                tbxTemp.ToolTip = tbxTemp.Text;
                tbxRTemp.ToolTip = tbxRTemp.Text;
            }
        }

        // 功率反馈值读取回调函数
        private void DataReceive_ReadPowerEvents(string key, uint err)
        {
            Action ip = () =>
            {
                if (err == 0)
                {
                    // The raw value comes from CSysMess.CurDM, which the device answer has already
                    // updated. A null result means the channel has no value, and nothing is shown.
                    decimal? result = CSysMess.CurDM.GetChannelP(key);
                    if (result != null)
                    {
                        // Worked example: if Operate.TToV gives 1500 and all four factors are 1,
                        // ps stays 1500. In IsReportA mode that shows as 1.5 W, otherwise as 1500
                        // mW.
                        double ps = Operate.TToV((double)result);

                        ps *= (double)AMPMagnification;
                        ps *= (double)deviceMag;
                        ps = ps * (double)AddValue * (double)Offset;

                        string mW = "mW";
                        if (CSysMess.IsReportA && (ps >= 1000))
                        {
                            mW = "W";
                            ps = ps / 1000;
                        }

                        // SetText puts the value in the first reading map that holds key and
                        // records it in readings for SetLimitLight.
                        SetText(key, mW, ps);
                        //20241031 主流程实时率log
                        StatusInfo _log = new StatusInfo();
                        _log.Current0 = null;
                        _log.Current1 = null;
                        _log.Current2 = null;
                        _log.Current3 = null;
                        _log.Voltage0 = null;
                        _log.Voltage1 = null;
                        _log.Voltage2 = null;
                        _log.Voltage3 = null;
                        _log.Resistance0 = null;
                        _log.Resistance1 = null;
                        _log.Resistance2 = null;
                        _log.Resistance3 = null;
                        _log.Protect0 = null;
                        _log.Protect1 = null;
                        _log.Protect2 = null;
                        _log.Protect3 = null;
                        _log.ProtectTemp = null;
                        _log.RState = null;
                        _log.OutMod0 = null;
                        _log.OutMod1 = null;
                        _log.OutMod2 = null;
                        _log.OutMod3 = null;
                        _log.Impa_RealSta0 = null;
                        _log.Impa_RealSta1 = null;
                        _log.Impa_RealSta2 = null;
                        _log.Impa_RealSta3 = null;
                        _log.Infinite0 = null;
                        _log.Infinite1 = null;
                        _log.Infinite2 = null;
                        _log.Infinite3 = null;
                        if (key == "G1")
                        {
                            _log.P0 = (float)ps;
                        }
                        if (key == "G2")
                        {
                            _log.P1 = (float)ps;
                        }
                        if (key == "G3")
                        {
                            _log.P2 = (float)ps;
                        }
                        if (key == "G4")
                        {
                            _log.P3 = (float)ps;
                        }

                        AMPStatusLogTrace.SetLogST(_log);
                        // In IsReportA mode a second value is ps divided by the scaled voltage,
                        // where ps is the value after any W conversion above: ps 12 and v 4 give
                        // 3. A result above 2000 shows as 0, and 1000 or more shows in K, so 1500
                        // becomes 1.5 K.
                        if (CSysMess.IsReportA)
                        {
                            float cur = 0.0f;

                            decimal? v = CSysMess.CurDM.GetChannelU(key);
                            if (v != null)
                            {
                                v = (decimal)Operate.TToV((double)v) * AMPMagnification * deviceMag * (decimal)AddValue * (decimal)Offset;
                                float f = (float)v;
                                // If ps or the voltage is zero, cur stays 0 rather than dividing
                                // by zero.
                                if (ps != 0d && v != 0)
                                {
                                    cur = (float)(ps / (double)f);
                                    if (cur > 2000)
                                    {
                                        cur = 0;
                                    }
                                }
                            }
                            string unit = "R";
                            double o = cur;
                            if (o >= 1000)
                            {
                                unit = "K";
                                o = o / 1000;
                            }
                            SetText(key, unit, o);
                        }
                    }
                }
            };
            Dispatcher.Invoke(DispatcherPriority.Background, ip);
        }

        // 电压反馈值读取回调函数
        private void DataReceive_ReadVoltageEvents(string key, uint err)
        {
            Action ip = () =>
            {
                if (err == 0)
                {
                    decimal? result = CSysMess.CurDM.GetChannelU(key);
                    if (result != null)
                    {
                        // Voltage is scaled like power: Operate.TToV, then the four factors. A
                        // converted 5 with deviceMag 2 and the rest at 1 gives 10.
                        double us = Operate.TToV((double)result);

                        us *= (double)AMPMagnification;
                        us *= (double)deviceMag;
                        us = us * (double)AddValue * (double)Offset;

                        // In IsReportA mode, power is voltage times the current, with the current
                        // scaled by TToV and AMPMagnification only. 10 and 250 give 2500, shown as
                        // 2.5 W. A missing current leaves p at 0, shown in mW.
                        if (CSysMess.IsReportA)
                        {
                            double p = 0.0;

                            decimal? v = CSysMess.CurDM.GetChannelI(key);
                            if (v != null)
                            {
                                v = (decimal)Operate.TToV((double)v) * AMPMagnification;
                                p = us * (double)v;

                            }
                            string unit = "mW";
                            if (p >= 1000)
                            {
                                unit = "W";
                                p = p / 1000;
                            }
                            SetText(key, unit, p);
                        }
                        
                        SetText(key, "V", us);
                    }
                }
            };
            Dispatcher.Invoke(DispatcherPriority.Background, ip);
        }

        // 电流反馈值读取回调函数
        private void DataReceive_ReadCurrentEvents(string key, uint err)
        {
            Action ip = () =>
            {
                if (err == 0)
                {
                    decimal? result = CSysMess.CurDM.GetChannelI(key);
                    if (result != null)
                    {
                        // Current is multiplied only by deviceMag, without TToV or the other
                        // factors.
                        double de = (double)result;
                        de *= (double)deviceMag;
                        //20250109 设备读取值范围为0到10A
                        if (de >= 1000)
                        {
                            de = de / 1000;
                        }
                        SetText(key, "A", de);
                    }
                }
            };
            Dispatcher.Invoke(DispatcherPriority.Background, ip);
        }
        // 实时率读取
        private void DataReceive_ReadImpedanceEvent(string key, ProAMPImpedance impedance)
        {
            Action ip = () =>
            {                    
                // The combo box changes below must not reach comOmg_SelectionChanged, which would
                // send a mode to the device.
                reseting = true;
                // Status 0 means no load value: index 0 and the Comm23 text. Status 1 shows the
                // measured impedance in Ω at index 1. Status 2 shows "9999Ω↑" at index 3. Any
                // other status changes nothing, and key must be G1 to G4 or OmgMap throws.
                switch (impedance.Status)
                {
                    case 0:
                        OmgMap[key].setBackup("-1");//-1小于10-没有数值显示 防止SelectionChanged重复设置三角波
                        OmgMap[key].SelectedIndex = 0;
                        SetComOmg(key, 0);
                        setROmgTextBox(key, GetText("Comm23"));
                        break;

                    case 1:
                        OmgMap[key].setBackup(impedance.RealTimeImpedance.ToString() + "Ω");
                        OmgMap[key].SelectedIndex = 1;
                        SetComOmg(key, 1);
                        setROmgTextBox(key, impedance.RealTimeImpedance.ToString() + "Ω");
                        break;

                    case 2:
                        OmgMap[key].setBackup("9999Ω↑");
                        OmgMap[key].SelectedIndex = 3;
                        SetComOmg(key, 1);
                        setROmgTextBox(key, "9999Ω↑");
                        break;

                    default: break;
                }
                reseting = false;
            };
            Dispatcher.Invoke(DispatcherPriority.Background, ip);
        }

        // 隔离通道报错信息读取
        private void DataReceive_ReadAMPFaultStaEvents(string key, uint err)
        {
            // A failed read does nothing. Unlike the other handlers, this check sits outside the
            // dispatched action.
            if (err == 0)
            {
                // key carries the fault word as decimal digits, and Convert.ToUInt32 throws on the
                // calling thread if it is not numeric. Entries 0, 2, 3 and 4 of the result are
                // shown; entry 1 is not.
                uint[] faultStatus = Operate.IsolatedAMPErr(Convert.ToUInt32(key));
                Action ip = () =>
                {
                    // Each light's tooltip first shows its raw entry; its state is then set from
                    // that entry.
                    Protect.IResolve(LightMap[Protect.isolatedKeys[0]]).Tooltip = faultStatus[0].ToString();
                    Protect.IResolve(LightMap[Protect.isolatedKeys[2]]).Tooltip = faultStatus[2].ToString();
                    Protect.IResolve(LightMap[Protect.isolatedKeys[3]]).Tooltip = faultStatus[3].ToString();
                    Protect.IResolve(LightMap[Protect.isolatedKeys[4]]).Tooltip = faultStatus[4].ToString();
                    // If all four entries are zero, every light is reset to normal. Otherwise a
                    // light goes to fault only when its entry is exactly 1; any other value resets
                    // it.
                    if (faultStatus[0] == 0 && faultStatus[2] == 0 && faultStatus[3] == 0 && faultStatus[4] == 0)
                    {
                        Protect.IResolve(LightMap[Protect.isolatedKeys[0]]).reSet(GetText("Comm19"));
                        Protect.IResolve(LightMap[Protect.isolatedKeys[2]]).reSet(GetText("Comm19"));
                        Protect.IResolve(LightMap[Protect.isolatedKeys[3]]).reSet(GetText("Comm19"));
                        Protect.IResolve(LightMap[Protect.isolatedKeys[4]]).reSet(GetText("Comm19"));
                    }
                    else
                    {
                        if (faultStatus[0] == 1)
                        {
                            Protect.IResolve(LightMap[Protect.isolatedKeys[0]]).Error(GetText("Comm22"), "1c90f43");
                        }
                        else
                        {
                            Protect.IResolve(LightMap[Protect.isolatedKeys[0]]).reSet(GetText("Comm19"));
                        }
                        if (faultStatus[2] == 1)
                        {
                            Protect.IResolve(LightMap[Protect.isolatedKeys[2]]).Error(GetText("Comm22"), "1c90f43");
                        }
                        else
                        {
                            Protect.IResolve(LightMap[Protect.isolatedKeys[2]]).reSet(GetText("Comm19"));
                        }
                        if (faultStatus[3] == 1)
                        {
                            Protect.IResolve(LightMap[Protect.isolatedKeys[3]]).Error(GetText("Comm22"), "1c90f43");
                        }
                        else
                        {
                            Protect.IResolve(LightMap[Protect.isolatedKeys[3]]).reSet(GetText("Comm19"));
                        }
                        if (faultStatus[4] == 1)
                        {
                            Protect.IResolve(LightMap[Protect.isolatedKeys[4]]).Error(GetText("Comm22"), "1c90f43");
                        }
                        else
                        {
                            Protect.IResolve(LightMap[Protect.isolatedKeys[4]]).reSet(GetText("Comm19"));
                        }
                    }
                };
                Dispatcher.Invoke(DispatcherPriority.Background, ip);
            }
        }
        #endregion
        #region 从软件获取数据更新文本框数值,本地做兼容处理
        internal void UpdateTextBox()
        {
            Action ip = () =>
            {
                // Makes one pass over the channels of CSysMess.CurDM.CHANNEL_R. A channel with no
                // resistance reading is skipped entirely, temperature included.
                foreach (string key in CSysMess.CurDM.CHANNEL_R.Keys)
                {
                    #region 获取通道下的负载电阻值
                    double? r = CSysMess.CurDM.GetChannelR(key);
                    if (r == null)
                    {
                        continue;
                    }
                    double v = (double)r;
                    SetText(key, "R", v);
                    #endregion

                    #region 获取通道下的温度
                    // Every channel shows the same CurDM.TT and RT values, each in its own pair of
                    // boxes.
                    switch (key)
                    {
                        case "G1": SetTemperature(tbxTemp0, tbxRTemp0);break;
                        case "G2": SetTemperature(tbxTemp1, tbxRTemp1); break;
                        case "G3": SetTemperature(tbxTemp2, tbxRTemp2); break;
                        case "G4": SetTemperature(tbxTemp3, tbxRTemp3); break;
                    }
                    
                    #endregion
                }
            };
            Dispatcher.Invoke(DispatcherPriority.Background, ip);
        }
        #endregion
        #region 切换语言
        private void CSysMess_CurLanguageChanged()
        {
            // Resources are reloaded first so that SetLanguage's GetText reads the new language.
            LoadTexts();
            // The channel names are the current device's: without one the labels wait for the page's next load.
            if (CSysMess.CurDM == null)
                return;
            SetLanguage();
        }
        #endregion
        #region 当前线程中的数据变更
        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            // A device that becomes current while the page is shown is asked for its status (the event passes the
            // device's GUID; a temperature answer, which only redraws, passes none).
            if (IsLoaded && guid != null)
                NpaStatus.Read(dm);
            TextBox tbxTemp;
            TextBox tbxRTemp;
            // rel.DeviceIndex picks the temperature pair; an index outside 0 to 3 shows nothing.
            // The values come from CSysMess.CurDM, not from dm, and F1 turns 36.26 into "36.3".
            switch (rel.DeviceIndex)
            {
                case 0: tbxTemp = tbxTemp0; tbxRTemp = tbxRTemp0; break;
                case 1: tbxTemp = tbxTemp1; tbxRTemp = tbxRTemp1; break;
                case 2: tbxTemp = tbxTemp2; tbxRTemp = tbxRTemp2; break;
                case 3: tbxTemp = tbxTemp3; tbxRTemp = tbxRTemp3; break;
                default: return;
            }
            tbxTemp.Text = CSysMess.CurDM.TT.ToString("F1");
            tbxRTemp.Text = CSysMess.CurDM.RT.ToString("F1");
            tbxTemp.ToolTip = tbxTemp.Text;
            tbxRTemp.ToolTip = tbxRTemp.Text;
        }
        #endregion
        #region 当前线程中的数据变更
        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            // Updates that arrive while the page is hidden are dropped; the next update after it
            // is shown redraws.
            if (IsVisible == false)
                return;
            Action ip = () =>
            {
                // Only channels in rel.OsId are shown. The raw voltage is truncated to uint and
                // divided by the channel's vuMap value: 500.7 becomes 500 and, with 100, shows
                // "5.00". A raw 0 shows 0 without dividing.
                foreach (KeyValuePair<string, decimal> v in vuMap)
                {
                    if (rel.OsId.Contains(v.Key) == false)
                        continue;
                    decimal? result = dm.GetChannelU(v.Key);
                    if (result == null)
                        continue;

                    // A negative raw value throws OverflowException, as every decimal to uint
                    // conversion out of range does.
                    uint nn = (uint)result;
                    if (nn == 0)
                        result = 0;
                    else
                        result = nn / v.Value;
                    UpdateControl(v.Key, "U:", ((double)result).ToString("F2"), UMap);
                }
                // Each current entry is written only to its own channel key.
                foreach (KeyValuePair<string, float> v in dm.CHANNEL_I)
                {
                    foreach (string key in vuMap.Keys)
                    {
                        if (key != v.Key || rel.OsId.Contains(key) == false)
                            continue;
                        UpdateControl(key, "I:", v.Value.ToString("F2"), IMap);
                    }
                }
                foreach (KeyValuePair<string, float> v in dm.CHANNEL_P)
                {
                    if (vuMap.ContainsKey(v.Key) == false || rel.OsId.Contains(v.Key) == false)
                        continue;
                    // Power is multiplied by 1000 and truncated: 0.0125 gives 12 and 0.9999 gives
                    // 999.
                    UpdateControl(v.Key, "P:", ((int)(v.Value * 1e3)).ToString(), PMap);
                }
                double ttt = dm.TT;
                double rrr = dm.RT;
                // These temperatures come from dm, the device that changed, and go to the pair of
                // rel.DeviceIndex; any other index shows nothing.
                if (rel.DeviceIndex == 0)
                {
                    tbxTemp0.Text = ttt.ToString("F1");
                    tbxRTemp0.Text = rrr.ToString("F1");
                    tbxTemp0.ToolTip = tbxTemp0.Text;
                    tbxRTemp0.ToolTip = tbxRTemp0.Text;
                }
                else if (rel.DeviceIndex == 1)
                {
                    tbxTemp1.Text = ttt.ToString("F1");
                    tbxRTemp1.Text = rrr.ToString("F1");
                    tbxTemp1.ToolTip = tbxTemp1.Text;
                    tbxRTemp1.ToolTip = tbxRTemp1.Text;
                }
                else if (rel.DeviceIndex == 2)
                {
                    tbxTemp2.Text = ttt.ToString("F1");
                    tbxRTemp2.Text = rrr.ToString("F1");
                    tbxTemp2.ToolTip = tbxTemp2.Text;
                    tbxRTemp2.ToolTip = tbxRTemp2.Text;
                }
                else if (rel.DeviceIndex == 3)
                {
                    tbxTemp3.Text = ttt.ToString("F1");
                    tbxRTemp3.Text = rrr.ToString("F1");
                    tbxTemp3.ToolTip = tbxTemp3.Text;
                    tbxRTemp3.ToolTip = tbxRTemp3.Text;
                }
            };
            Dispatcher.Invoke(DispatcherPriority.Background, ip);
        }
        #endregion
        #region 根据分别对应计算，在装置切换通道下也能分别存储各自的限值及输出模式
        public void ResetComboBox()
        {
            // Resets both combo groups from the current device's channel keys. Callers that must
            // not send these changes set reseting around the call, as ResetOutModeButton does.
            string[] chans = CSysMess.CurDM.CHANNEL_WORK.Keys.ToArray();
            DialogOperate.ResetComboBox(chans, "CHANNEL_WORK", 1);
            chans = CSysMess.CurDM.CHANNEL_IMPEDANCE_MODE.Keys.ToArray();
            DialogOperate.ResetComboBox(chans, "CHANNEL_IMPEDANCE_MODE", 1);
        }
        #endregion
        #region 根据分别对应计算，在装置切换通道下也能分别存储各自的限值及输出模式
        public void ResetChannelName()
        {
            // CHANNEL_NAME must hold G1 to G4 or the indexer throws. Only the left labels are set;
            // the right ones keep their text.
            txtLChan0.Text = CSysMess.CurDM.CHANNEL_NAME["G1"];
            txtLChan1.Text = CSysMess.CurDM.CHANNEL_NAME["G2"];
            txtLChan2.Text = CSysMess.CurDM.CHANNEL_NAME["G3"];
            txtLChan3.Text = CSysMess.CurDM.CHANNEL_NAME["G4"];
        }
        #endregion
        #region 根据分别对应计算，在装置切换通道下也能分别存储各自的限值及输出模式
        public void ResetLimitEnabled()
        {
        }
        #endregion
        #region 根据分别对应计算，在装置切换通道下也能分别存储各自的限值及输出模式
        public void ResetTextBoxLimit()
        {
        }
        #endregion

        //20241230 程控界面的电压显示，初始化时基于设备的放大系数计算最大值
        public void SetInputV(string chan,double vu)
        {
            if (vuMap.ContainsKey(chan))
            {
                // dU is deviceMag × vuMap value × vu: 2 × 100 × 0.05 = 10, shown as "10.0".
                // Passing false leaves the box's MaxValue as it was.
                double dU = (double)(deviceMag * (decimal)vuMap[chan] * (decimal)vu);
                UpdateControl(chan, "",dU.ToString("F1") , false , UMap);
            }            
        }
        #region R值设置
        private void ResetRText()
        {
            // Uses the first two keys of CHANNEL_P_SET. The first channel's resistance (0 if
            // missing) is scaled by TToV and the four factors, converted back by VToT, and shown
            // in the second channel's RUMap box. Fewer than two keys makes the index throw.
            string[] ch = CSysMess.CurDM.CHANNEL_P_SET.Keys.ToArray();
            double r = CSysMess.CurDM.GetChannelR(ch[0]) ?? 0d;
            r = Operate.TToV(r) * (double)AMPMagnification * (double)deviceMag * (double)AddValue * (double)Offset;
            r = Operate.VToT(r);
            UpdateControl(ch[1], "", r.ToString(), false, RUMap);
        }
        #endregion
        #region U值设置
        private void ResetUText(string chan)
        {
            // Shows TextToValue of 0 for the channel in its voltage box.
            UpdateControl(chan, "", TextToValue(chan ,0m).ToString(), false, UMap);
        }
        #endregion
        private void FrmAMPStatus_Loaded(object sender, RoutedEventArgs e)
        {
            // The current device's status: each answer comes back through the DataReceive events.
            if (CSysMess.CurDM == null)
                return;
            // SetLanguage needs CurDM for the channel names, which is why the null check comes
            // first.
            SetLanguage();
            NpaStatus.Read(CSysMess.CurDM);
        }
        #region 硬件配置
        /// <summary>
        /// Starts two tasks without waiting for them, so this method returns before the boxes
        /// change. Their UI writes go through UpdateControl and resetOutMode, which block each task
        /// on Dispatcher.Invoke until the UI thread has run the write.
        /// </summary>
        public void ResetTextBox()
        {
            Dictionary<string, float> powerMap = CSysMess.CurDM.CHANNEL_P_LIMIT.GetParamMap<float>();
            #region 最大功率
            Task thP = new Task(() =>
            {
                int len = CSysMess.CurDM.CHANNEL_I_LIMIT.Count;
                double mod = 1;
                if (CSysMess.AllDM.IS_REPORTA)
                {
                    mod = 0.001;
                }
                decimal totalP = 0;
                // The whole PMap pass repeats once per CHANNEL_I_LIMIT entry, so with four entries
                // each box is written four times with the same values.
                for (int ii = 0; ii < len; ii++)
                {
                    float temI = CSysMess.CurDM.CHANNEL_I_LIMIT[ii].Key;
                    decimal I = (decimal)temI;
                    mod = mod * (double)AMPMagnification;
                    
                    foreach (KeyValuePair<string, NumberTextBox> p in PMap)
                    {
                        // The G1 to G4 keys the constructor adds contain no "MAX", so each of them
                        // passes.
                        int find = p.Key.IndexOf("MAX");
                        if (find == -1)
                        {
                            string key = p.Key;
                            I = (decimal)CSysMess.CurDM.CHANNEL_I_LIMIT.GetParamValue(key);
                            float Ps = CSysMess.CurDM.CHANNEL_P_SET.GetParamValue<float>(key);
                            decimal pow = (decimal)CSysMess.CurDM.CHANNEL_P_LIMIT.GetParamValue(key);
                           
                            
                            if (key == "G1")
                            {
                                // Only G1's power limit is added, once per outer pass.
                                totalP += pow;
                            }

                            // With pow 100 and ChannelVoltageU() 20 the threshold is 100 × 2 / 20
                            // = 10. A current limit of 12, at or below CurrentLimitMax, takes this
                            // branch: newI = max(10, 5) = 10, then min(12, 10) = 10, capped at
                            // CurrentLimitMax, so the box shows 10. Only the display changes;
                            // nothing is sent.
                            if (I > (pow*2 / CSysMess.ChannelVoltageU()) && I<=CurrentLimitMax)
                            {
                                decimal iV = (decimal)CSysMess.CurDM.CHANNEL_I_LIMIT.GetParamValue(key);
                                decimal newI = (decimal)((pow*2 /CSysMess.ChannelVoltageU()) > 5 ? (pow*2 / CSysMess.ChannelVoltageU()) : 5m);
                                newI = (iV > newI ? newI : iV);
                                newI = newI > CurrentLimitMax ? CurrentLimitMax : newI;
                                string ttl = FindResource("Protect_TIP2").ToString();

                                setOutCurrent(key, newI);
                                setOutPower(key, pow);
                                resetOutMode(key);
                            }
                            #region 屏蔽由上位机自动调整制式的情况
                            else if(I>CurrentLimitMax)
                            {
                                decimal iV = (decimal)CSysMess.CurDM.CHANNEL_I_LIMIT.GetParamValue(key);
                                decimal newI = (decimal)((pow*2 / CSysMess.ChannelVoltageU()) > 5 ? (pow*2 / CSysMess.ChannelVoltageU()) : 5m);
                                newI = (iV > newI ? newI : iV);
                                newI = iV > CurrentLimitMax ? CurrentLimitMax : iV;
                                string ttl = FindResource("Protect_TIP2").ToString();
                                resetOutMode(key);
                            }
                            else if (I == CurrentLimitMax)
                            {
                                decimal iV = (decimal)CSysMess.CurDM.CHANNEL_I_LIMIT.GetParamValue(key);//当前电流
                                decimal newI = (decimal)((pow*2 / CSysMess.ChannelVoltageU()) > 5 ? (pow*2 / CSysMess.ChannelVoltageU0()) : 5m);//选择大的电流
                                newI = (iV > newI ? newI : iV);//自动选择合适的电流
                                newI = iV > CurrentLimitMax ? newI : iV;//防止超过最大档位
                                string ttl = FindResource("Protect_TIP2").ToString();//最大电流功率受限提示文本
                                setOutCurrent(key, I);
                                setOutPower(key, pow);
                                resetOutMode(key);
                            }
                            #endregion
                            else
                            {
                                // At or below the threshold, the device's limits are shown
                                // unchanged.
                                setOutCurrent(key, I);
                                setOutPower(key, pow);
                                resetOutMode(key);
                            }
                        }
                    }
                    
                }
            });
            thP.Start();
            #endregion
            // Shows the smaller of the scaled limit and a cap of 40.5 times the same two factors,
            // and that value also becomes the box's MaxValue. With factors 1 and 2, a limit of 25
            // gives 50 against a cap of 81, so 50 is shown; a limit of 45 gives 90, so 81 is
            // shown. Rounding is to one decimal away from zero, so 12.25 becomes 12.3.
            Task thV = new Task(() =>
                {
                    foreach (KeyValuePair<string, NumberTextBox> kvp in UMap)
                    {
                        string key = kvp.Key;
                        float mV = 40.5f;

                        mV = mV * (float)CSysMess.AllDM.AMP_MAGNIFICATION * (float)CSysMess.CurDM.AMP_DEVICE_MAGNIFICATION;
                        double V = (double)CSysMess.CurDM.CHANNEL_V_LIMIT.GetParamValue(kvp.Key);
                        V = V * CSysMess.AllDM.AMP_MAGNIFICATION * (double)CSysMess.CurDM.AMP_DEVICE_MAGNIFICATION;
                        V = Math.Round(V, 1, MidpointRounding.AwayFromZero);
                        
                        UpdateControl(key, "", (V < mV ? V : mV).ToString(), true, UMap);
                    }
                });
            thV.Start();       
        }
        #endregion
        #region 功率设置
        internal void ResetProtectStatus()
        {
            Dictionary<string, float> powerMap = CSysMess.CurDM.CHANNEL_P_LIMIT.GetParamMap<float>();
            Dictionary<string, float> voltageMap = CSysMess.CurDM.CHANNEL_V_LIMIT.GetParamMap<float>();
            Dictionary<string, float> currentMap = CSysMess.CurDM.CHANNEL_I_LIMIT.GetParamMap<float>();
            Dictionary<string, int> infinity = CSysMess.CurDM.CHANNEL_INFI_PROTECT.GetParamMap<int>();
            // Each channel's grid is enabled only when the device holds 1; any other value
            // disables it, and a missing key throws.
            InfinityMap["G1"].IsEnabled = infinity["G1"] == 1;
            InfinityMap["G2"].IsEnabled = infinity["G2"] == 1;
            InfinityMap["G3"].IsEnabled = infinity["G3"] == 1;
            InfinityMap["G4"].IsEnabled = infinity["G4"] == 1;
            #region 设置文本框在启动什么对应的状态，启用和禁用
            // Trailing '-' is trimmed first, so "2-" gives "2". Keys "0" to "3" take the left
            // channel labels and "rt0" to "rt3" the right ones; any other key is skipped by the
            // continue.
            foreach (Param p in CSysMess.CurDM.POWER_LIMIT_EVENTS_ENABLE)
            {
                double tileText;
                string tile;
                switch (p.Key.TrimEnd('-'))
                {
                    case "0":
                        tile = txtLChan0.Text;
                        break;
                    case "1":
                        tile = txtLChan1.Text;
                        break;
                    case "2":
                        tile = txtLChan2.Text;
                        break;
                    case "3":
                        tile = txtLChan3.Text;
                        break;
                    case "rt0":
                        tile = txtRChan0.Text;
                        break;
                    case "rt1":
                        tile = txtRChan1.Text;
                        break;
                    case "rt2":
                        tile = txtRChan2.Text;
                        break;
                    case "rt3":
                        tile = txtRChan3.Text;
                        break;
                    default:
                        continue;
                }
                // When enabled, three lines built from the Protecttip13 format (backslashes turned
                // to slashes) give power/1000, voltage and current/1000, so a power of 1500 shows
                // 1.5. The three maps are read with the untrimmed key. When disabled, Protecttip14
                // is appended instead.
                if (Convert.ToBoolean(p.Value) == true)
                {
                    tileText = powerMap[p.Key] / 1000;
                    tile += string.Format(FindResource("Protecttip13").ToString().Replace('\\', '/'), (string)FindResource("Comm7"), tileText);
                    tileText = voltageMap[p.Key];
                    tile += string.Format(FindResource("Protecttip13").ToString().Replace('\\', '/'), (string)FindResource("Comm8"), tileText);
                    tileText = currentMap[p.Key] / 1000;
                    tile += string.Format(FindResource("Protecttip13").ToString().Replace('\\', '/'), (string)FindResource("Comm9"), tileText);
                }
                else
                {
                    tile += FindResource("Protecttip14");
                }
                // Keys "0" to "3" use continueKeys 0 to 3; "rt0" to "rt3" use continueKeys 4 to 7.
                switch (p.Key.TrimEnd('-'))
                {
                    case "0":
                        Protect.IResolve(LightMap[Protect.continueKeys[0]]).Tooltip = tile;
                        break;
                    case "1":
                        Protect.IResolve(LightMap[Protect.continueKeys[1]]).Tooltip = tile;
                        break;
                    case "2":
                        Protect.IResolve(LightMap[Protect.continueKeys[2]]).Tooltip = tile;
                        break;
                    case "3":
                        Protect.IResolve(LightMap[Protect.continueKeys[3]]).Tooltip = tile;
                        break;
                    case "rt0":
                        Protect.IResolve(LightMap[Protect.continueKeys[4]]).Tooltip = tile;
                        break;
                    case "rt1":
                        Protect.IResolve(LightMap[Protect.continueKeys[5]]).Tooltip = tile;
                        break;
                    case "rt2":
                        Protect.IResolve(LightMap[Protect.continueKeys[6]]).Tooltip = tile;
                        break;
                    case "rt3":
                        Protect.IResolve(LightMap[Protect.continueKeys[7]]).Tooltip = tile;
                        break;
                    default:
                        continue;
                }
            }
            #endregion
            #region 设置实时率对于保护标签标识
            // In insertion order the channel lights come first, and each is skipped as n steps
            // through continueKeys. Any light that does not match continueKeys[n] is reset to
            // normal, and the loop stops once n reaches continueKeys.Length.
            int n = 0;
            foreach (KeyValuePair<string, StatusLight> kvp in LightMap)
            {
                if (n >= Protect.continueKeys.Length)
                    break;
                if (kvp.Key == Protect.continueKeys[n])
                {
                    n++;
                    continue;
                }
                Get(kvp.Key);
            }
            #endregion
            #region 根据输出模式设置开关按钮模态
            // For each impedance-mode channel, sets the button's enabled state, the mode, the R
            // set value and the label. The CNAME text uses the channel's position in the key
            // array, so the third key gets CNAME2; only CNAME0 to 3 are loaded.
            string[] chans = CSysMess.CurDM.CHANNEL_IMPEDANCE_MODE.Keys.ToArray();
            int i;
            for (i = 0; i < chans.Length; i++)
            {
                SetOutModeButtonStatus(chans[i], CSysMess.CurDM.CHANNEL_IMPEDANCE_MODE[chans[i]]);
                SetOutMode(chans[i], CSysMess.CurDM.CHANNEL_IMPEDANCE_MODE[chans[i]]);
                SetRText(chans[i], CSysMess.CurDM.CHANNEL_R_SET[chans[i]].ToString());
                SetCValue(chans[i], FindResource("CNAME"+i.ToString()).ToString(), CSysMess.CurDM.GetChannelName(chans[i]));
            }
            // A disabled limit is passed as 0 and an enabled one as its value cast to uint.
            for (i = 0; i < 4; i++)
            {
                SetLimit(i.ToString(), CSysMess.CurDM.CHANNEL_REALTIMEP_LIMIT[i.ToString()].Enable == true ? (uint)CSysMess.CurDM.CHANNEL_REALTIMEP_LIMIT[i.ToString()].Value : 0);
            }
            SetLimit("rt", CSysMess.CurDM.HC_LIMIT.Enable == true ? (uint)CSysMess.CurDM.HC_LIMIT.Value : 0);

            // Every light except the two fixed ones ends up in the normal state.
            foreach (KeyValuePair<string, StatusLight> kvp in LightMap)
            {
                if (kvp.Key == "ampworkmode" || kvp.Key == "ampcapvol")
                {
                    continue;
                }
                OnSetAmpLight(kvp.Key);
            }
            #endregion
        }
        #endregion

        private void tbxKeyDown(object sender, KeyEventArgs e)
        {

        }

        #region 功率允许范围设置
        private void tbxPowerPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!CSysMess.OPERATE_SETTING)
                return;

            TextBox tbx = (TextBox)sender;
            // Only Enter continues; any other key returns with nothing checked.
            if (e.Key != System.Windows.Input.Key.Enter)
                return;

            int value;
            // Only whole numbers are accepted: "12.5" or "" shows the Comm2 message and stops.
            if (int.TryParse(tbx.Text, out value) == false)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm2").ToString());
                return;
            }
            // The channel is the name after "tbx", e.g. "G1". In IsReportA mode TextToValue first
            // divides by 1000, so 2500 is range-checked as 2.5 converted by Operate, then
            // multiplied back by 1000 before sending.
            decimal v = TextToValue(tbx.Name.Substring(3), value);
            if (int.TryParse(((TextBox)sender).Text, out value) == false || v < PowerLimitMin || v > PowerLimitMax)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm2").ToString() + FindResource("Comm7").ToString() + PowerLimitMax + " - " + PowerLimitMin + FindResource("Comm16").ToString());
                return;
            }
            if (CSysMess.AllDM.IS_REPORTA)
            {
                value = value * 1000;
                v = v * 1000;
            }
            tbx.ToolTip = tbx.Text;

            object[] channels = CSysMess.CurDM.CHANNEL_P_LIMIT.Keys.ToArray();
            string ch = tbx.Name.Substring(3);
            // A channel that is not among the current device's power limits is ignored, unless it
            // starts with "RT".
            if ((channels.Contains(ch) == false) && (ch.StartsWith("RT") == false))
                return;

            // Enter sends only the power limit. oldPowerValMap is not updated here, so a later
            // loss of focus still sees changed text and sends both the limit and the power.
            int result = CSysMess.p_wndSfm.SetChannelPowerLimit(ch, v);
            if (result < 0)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
            }
        }
        #endregion

        #region 功率允许范围设置
        private void tbxPowerLostFocus(object sender, RoutedEventArgs e)
        {
            if (!CSysMess.OPERATE_SETTING)
                return;
            TextBox tbx = (TextBox)sender;
            // Text equal to the last accepted value sends nothing, which covers leaving a box
            // without editing it.
            if (oldPowerValMap[tbx.Name] == tbx.Text)
                return;

            int value;
            if (int.TryParse(tbx.Text, out value) == false)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm2").ToString());
                return;
            }
            decimal v = TextToValue(tbx.Name.Substring(3), value);
            if (int.TryParse(((TextBox)sender).Text, out value) == false || v < PowerLimitMin || v > PowerLimitMax)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm10").ToString() + PowerLimitMax + " - " + PowerLimitMin + FindResource("Comm16").ToString());
                return;
            }
            if (CSysMess.AllDM.IS_REPORTA)
            {
                value = value * 1000;
                v = v * 1000;
            }
            tbx.ToolTip = tbx.Text;

            object[] channels = CSysMess.CurDM.CHANNEL_P_LIMIT.Keys.ToArray();
            string ch = tbx.Name.Substring(3);
            if ((channels.Contains(ch) == false) && (ch.StartsWith("RT") == false))
                return;

            // The limit goes first. The text counts as accepted once the limit is taken, before
            // the power value is sent, so a failed power send is not retried on the next loss of
            // focus with the same text.
            int result = CSysMess.p_wndSfm.SetChannelPowerLimit(ch, v);
            if (result < 0)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
                return;
            }

            oldPowerValMap[tbx.Name] = tbx.Text;

            result = CSysMess.p_wndSfm.SetChannelPower(ch, v);
            if (result < 0)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm18").ToString());
                return;
            }
        }
        #endregion

        #region 电压允许范围设置
        private void tbxVoltagePreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!CSysMess.OPERATE_SETTING)
                return;
            if (e.Key != System.Windows.Input.Key.Enter)
                return;
            TextBox tbx = (TextBox)sender;
            int value;
            if (int.TryParse(((TextBox)sender).Text, out value) == false)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm2").ToString());
                return;
            }
            // The maximum is the device's voltage limit times AllDM.AMP_MAGNIFICATION and
            // CurDM.AMP_DEVICE_MAGNIFICATION, e.g. 20 × 1 × 2 = 40; the message shows it rounded
            // to one decimal. "tbxVG1".Substring(4, 2) is "G1".
            double dputV = (double)CSysMess.CurDM.CHANNEL_V_LIMIT.GetParamValue(tbx.Name.Substring(4, 2));
            double finalV = dputV * CSysMess.AllDM.AMP_MAGNIFICATION * (double)CSysMess.CurDM.AMP_DEVICE_MAGNIFICATION;
            // TextToValue gets the channel in the form ParamDefaultMap.KeyValueI returns, not "G1"
            // as the power handlers pass it.
            decimal v = TextToValue(ParamDefaultMap.KeyValueI(tbx.Name.Substring(4, 2)), value);;
            if (int.TryParse(((TextBox)sender).Text, out value) == false || v < VoltageLimitMin || v > (decimal)finalV)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm2").ToString() + FindResource("Comm8").ToString() + Math.Round(finalV,1) + " - " + VoltageLimitMin + FindResource("Comm8").ToString());
                return;
            }
            tbx.ToolTip = tbx.Text;

            // The channel must be in CurDM.CHANNEL_V_SET. Scaling back by 1000 in IsReportA mode
            // happens only after this check.
            object[] channels = CSysMess.CurDM.CHANNEL_V_SET.Keys.ToArray();
            string ch = tbx.Name.Substring(4, 2);
            if (channels.Contains(ch) == false)
                return;
           
            if (CSysMess.AllDM.IS_REPORTA)
            {
                value = value * 1000;
                v = v * 1000;
            }
            // Enter sends only the voltage set value, not the limit.
            int result = CSysMess.p_wndSfm.SetChannelVoltageSet(ch, v);
            if (result < 0)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
            }
        }
        #endregion

        #region 电压允许范围设置
        private void tbxVoltageLostFocus(object sender, RoutedEventArgs e)
        {
            if (!CSysMess.OPERATE_SETTING)
                return;
            TextBox tbx = (TextBox)sender;
            if (oldVoltageValMap[tbx.Name] == tbx.Text)
                return;
            int value;
            if (int.TryParse(tbx.Text, out value) == false)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm2").ToString());
                return;
            }
            double dputV = (double)CSysMess.CurDM.CHANNEL_V_LIMIT.GetParamValue(tbx.Name.Substring(4, 2));
            double finalV = dputV * CSysMess.AllDM.AMP_MAGNIFICATION * (double)CSysMess.CurDM.AMP_DEVICE_MAGNIFICATION;
            decimal v = TextToValue(ParamDefaultMap.KeyValueI(tbx.Name.Substring(4, 2)), value);;
            if (int.TryParse(((TextBox)sender).Text, out value) == false || v < VoltageLimitMin || v > (decimal)finalV)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm3").ToString() + Math.Round(finalV, 1) + " - " + VoltageLimitMin + FindResource("Comm8").ToString());
                return;
            }
            tbx.ToolTip = tbx.Text;

            object[] channels = CSysMess.CurDM.CHANNEL_V_SET.Keys.ToArray();
            string ch = tbx.Name.Substring(4, 2);
            if (channels.Contains(ch) == false)
                return;
            
            int result;
            if (CSysMess.AllDM.IS_REPORTA)
            {
                value = value * 1000;
                v = v * 1000;
            }
            // On loss of focus the limit is sent, the text is recorded as accepted, then the set
            // value is sent. If the limit fails, neither of the later steps happens.
            result = CSysMess.p_wndSfm.SetChannelVoltageLimit(ch, v);


            if (result < 0)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
                return;
            }

            oldVoltageValMap[tbx.Name] = tbx.Text;

            result = CSysMess.p_wndSfm.SetChannelVoltageSet(ch, v);
            if (result < 0)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm18").ToString());
                return;
            }
        }
        #endregion

        #region 清空电压控件文本框显示
        public void ClearTextBox()
        {
            // The voltage boxes show "0.0" and the current boxes are emptied.
            tbxVoltage0.Text = "0.0";
            tbxVoltage1.Text = "0.0";
            tbxVoltage2.Text = "0.0";
            tbxVoltage3.Text = "0.0";
            tbxCurrent0.Text = "";
            tbxCurrent1.Text = "";
            tbxCurrent2.Text = "";
            tbxCurrent3.Text = "";
        }
        #endregion
        #region 电流允许范围设置
        private void tbxCurrentPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!CSysMess.OPERATE_SETTING)
                return;
            if (e.Key != System.Windows.Input.Key.Enter)
                return;
            TextBox tbx = (TextBox)sender;
            int value;
            if (int.TryParse(((TextBox)sender).Text, out value) == false)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm2").ToString());
                return;
            }
            decimal v = TextToValue(tbx.Name.Substring(4, 2), value);
            if (int.TryParse(((TextBox)sender).Text, out value) == false || v < CurrentLimitMin || v > CurrentLimitMax)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm2").ToString() + FindResource("Comm9").ToString() + CurrentLimitMax + " - " + CurrentLimitMin + FindResource("Comm9").ToString());
                return;
            }
            tbx.ToolTip = tbx.Text;

            // The channel list comes from AllDM.CHANNEL_I_LIMIT, not from CurDM as in the power
            // and voltage handlers.
            object[] channels = CSysMess.AllDM.CHANNEL_I_LIMIT.Keys.ToArray();
            string ch = tbx.Name.Substring(4, 2);
            if (channels.Contains(ch) == false)
                return;


            if (CSysMess.AllDM.IS_REPORTA)
            {
                value = value * 1000;
                v = v * 1000;
            }
            // Enter sends only the current limit.
            int result = CSysMess.p_wndSfm.SetChannelCurrentLimit(ch, v);
            if (result < 0)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
            }
        }
        #endregion
        #region 电流允许范围设置
        private void tbxCurrentLostFocus(object sender, RoutedEventArgs e)
        {
            if (!CSysMess.OPERATE_SETTING)
                return;
            TextBox tbx = (TextBox)sender;
            if (oldCurrentValMap[tbx.Name] == tbx.Text)
                return;
            int value;
            if (int.TryParse(tbx.Text, out value) == false)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm2").ToString());
                return;
            }
            decimal v = TextToValue(tbx.Name.Substring(4, 2), value);
            if (int.TryParse(((TextBox)sender).Text, out value) == false || v < CurrentLimitMin || v > CurrentLimitMax)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm2").ToString() + FindResource("Comm9").ToString() + CurrentLimitMax + " - " + CurrentLimitMin + FindResource("Comm9").ToString());
                return;
            }
            tbx.ToolTip = tbx.Text;
            object[] channels = CSysMess.AllDM.CHANNEL_I_LIMIT.Keys.ToArray();
            string ch = tbx.Name.Substring(4, 2);
            if (channels.Contains(ch) == false)
                return;


            int result;

            if (CSysMess.AllDM.IS_REPORTA)
            {
                value = value * 1000;
                v = v * 1000;
            }
            // Same order as for power: the limit, then the accepted text, then the current value.
            result = CSysMess.p_wndSfm.SetChannelCurrentLimit(ch, v);


            if (result < 0)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
                return;
            }

            oldCurrentValMap[tbx.Name] = tbx.Text;

            result = CSysMess.p_wndSfm.SetChannelCurrent(ch, v);
            if (result < 0)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm18").ToString());
                return;
            }
        }
        #endregion
        #region 温度切换对应曲线类型选择
        private void comOmg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing is sent while setting is disabled or while reseting is set, so selections
            // made by code stay local.
            if (!CSysMess.OPERATE_SETTING || this.reseting == true)
                return;
            MyComboBox comboBox = (MyComboBox)sender;
            string chan = comboBox.Name.Substring(3);
            int middle = comboBox.SelectedIndex;
            // deal is the selected index plus 1: index 0 gives 1, 1 gives 2, 2 gives 3 and 3 gives
            // 4. No selection (-1) gives 0, which matches no case below.
            uint deal = (uint)(OmgMap[chan].SelectedIndex + 1);
            #region 切换源电阻后是否开启温度子窗口
            // Choosing the first entry on a channel that is not the current device's asks, in
            // English or Chinese depending on CSysMess.Language, whether to go back. Yes restores
            // the boxes and buttons from the device and returns without sending; no carries on. On
            // a channel of the current device, the readings are refreshed first.
            if (deal == 1)
            {
                if (!isWindow4Chan(chan))
                {
                    if (CSysMess.Language == "English")
                    {
                        bool ret = PassTools.ShowMessage(ParamDefaultMap.KeyValueI(chan) + FindResource("Comm16") +
                        FindResource("Comm20"));
                        if (ret)
                        {
                            this.ResetOutModeButton();
                            return;
                        }
                    }
                    else
                    {
                        bool ret = PassTools.ShowMessage("通道" + ParamDefaultMap.KeyValueI(chan) + "阻抗设置:【固定阻抗】将会引起显示数值错误。\n是否返回到【恒流】?");
                        if (ret)
                        {
                            this.ResetOutModeButton();
                            return;
                        }
                    }
                }
                else
                {
                    UpdateTextBox();
                }
            }
            #endregion
            if (middle == -1)
                return;
            // While the current box is enabled, both by its own IsEnabled and as WPFHelper reports
            // it, the combo box's backup text becomes "0.0A".
            if (IMap[chan].IsEnabled && WPFHelper.GetIsEnabled(IMap[chan]))
                OmgMap[chan].setBackup("0.0A");

            int n = 0;
            int result;
            // Looks for the entry chan + "max", e.g. "G1max". With only the constructor's G1 to G4
            // keys nothing matches and no unit under test changes. n stops the loop after four
            // matches.
            foreach (KeyValuePair<string, NumberTextBox> kvp in PMap)
            {
                if (n >= 4)
                {
                    break;
                }
                if (kvp.Key != (chan + "max"))
                    continue;
                n++;
                // The unit under test of the selected channel is read. A missing unit
                // under test is skipped without error.
                if (ReportModuleItem.dictAllUUT.TryGetValue(chan, out ZZReportMod.ZReportMod UUT)==false)
                {
                    continue;
                }
                else
                {
                    // Index 0 sets U_Mod -1 and I_Mod 0 under global ReportA, else -1. Index 1
                    // sets U_Mod -1 and I_Mod -1 or 1. Any other index sets U_Mod 1 and I_Mod 0 or
                    // -1.
                    if (middle == 0)
                    {
                        UUT.U_Mod = -1;
                        if (FrmDeviceSetting.Instance.IsGlobalReportA())
                        {
                            UUT.I_Mod = 0;//恒功率模式，固定电流
                        }
                        else
                        {
                            UUT.I_Mod = -1;
                        }
                    }
                    else if(middle == 1)
                    {
                        UUT.U_Mod = -1;
                        if (FrmDeviceSetting.Instance.IsGlobalReportA())
                        {
                            UUT.I_Mod = -1;
                        }
                        else
                        {
                            UUT.I_Mod = 1;
                        }
                    }
                    else
                    {
                        UUT.U_Mod = 1;
                        if (FrmDeviceSetting.Instance.IsGlobalReportA())
                        {
                            UUT.I_Mod = 0;
                        }
                        else
                        {
                            UUT.I_Mod = -1;
                        }
                    }
                }
            }
            // Sends these (Wmod, IMod) pairs: deal 1 gives (1, 0), 2 gives (0, 1) and 3 gives (1,
            // 1); deal 4 sends nothing. A failed Wmod stops before IMod is sent.
            switch (deal)
            {
                case 1:
                    result = CSysMess.p_wndSfm.SetChannelWmod(chan, 1u);
                    if (result < 0)
                    {
                        PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
                        return;
                    }
                    result = CSysMess.p_wndSfm.SetChannelIMod(chan, 0u);
                    if (result < 0)
                    {
                        PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
                    }
                    break;
                case 2:
                    result = CSysMess.p_wndSfm.SetChannelWmod(chan, 0u);
                    if (result < 0)
                    {
                        PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
                        return;
                    }
                    result = CSysMess.p_wndSfm.SetChannelIMod(chan, 1u);
                    if (result < 0)
                    {
                        PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
                    }
                    break;
                case 3:
                    result = CSysMess.p_wndSfm.SetChannelWmod(chan, 1u);
                    if (result < 0)
                    {
                        PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
                        return;
                    }
                    result = CSysMess.p_wndSfm.SetChannelIMod(chan, 1u);
                    if (result < 0)
                    {
                        PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
                    }
                    break;
            }
        }
        #endregion

        #region 写入负载电阻模式
        private void btnLimit_Click(object sender, RoutedEventArgs e)
        {
            if (!CSysMess.OPERATE_SETTING)
                return;
            SelectableButton btnLimit = (SelectableButton)sender;
            // Protect.BIT_MASK is shared and reassigned by this handler and by SetLimit, so the
            // mask applied to the Tag is whatever the last of them left. The clicked button is the
            // entry whose Tag equals the masked value.
            ulong t = (ulong)btnLimit.Tag & Protect.BIT_MASK;
            var kvp = new KeyValuePair<string, SelectableButton>();
            foreach (KeyValuePair<string, SelectableButton> v in limitBtnList)
            {
                if (v.Key == "ROmg0")
                {
                    if (t == (ulong)v.Value.Tag)
                    {
                        kvp = v;
                        break;
                    }
                }
                else if (v.Key == "ROmg1")
                {
                    if (t == (ulong)v.Value.Tag)
                    {
                        kvp = v;
                        break;
                    }
                }
                else if (v.Key == "ROmg2")
                {
                    if (t == (ulong)v.Value.Tag)
                    {
                        kvp = v;
                        break;
                    }
                }
                else if (v.Key == "ROmg3")
                {
                    if (t == (ulong)v.Value.Tag)
                    {
                        kvp = v;
                        break;
                    }
                }
            }
            // The mask and value are reset before the lookup result is checked. With no match the
            // method returns having changed Protect.BIT_MASK and sent nothing.
            Protect.BIT_MASK = 0x00000003FFul;
            ulong limitValue = 0xFFFFFFFF80600000 & Protect.BIT_MASK;//关闭除负载阻抗保护开关外的其他保护开关
            uint channelReq = 0;

            if (string.IsNullOrEmpty(kvp.Key))
                return;
            // Only the entry equal to the matched key acts. ClickStatus 0, 1 and 3 set a new mask,
            // value and view; 2 and 4 change only the button's view, and the default value
            // computed above is what gets sent.
            foreach (KeyValuePair<string, SelectableButton> v in limitBtnList)
            {
                SelectableButton btn = v.Value;
                switch (kvp.Key)
                {
                    case "ROmg0":
                        if (kvp.Key == v.Key)
                        {
                            switch (btnLimit.ClickStatus)
                            {
                                case 0:
                                    Protect.BIT_MASK = 0x0003F00ff;
                                    limitValue = 0xFFFFFFF1fF000000 & Protect.BIT_MASK;
                                    limitBtnList.Resolve1(v).OneyView("已启用");
                                    channelReq = 1;
                                    break;
                                case 1:
                                    Protect.BIT_MASK = 0x00000003FF;
                                    limitValue = 0xFFFFFFFF80600000 & Protect.BIT_MASK;//关闭除负载阻抗保护开关外的其他保护开关
                                    limitBtnList.Resolve1(v).OnetwoView("已禁用");
                                    channelReq = 1;
                                    break;
                                case 2: limitBtnList.Resolve1(v).twothreeView("已启用+-6.6%"); break;
                                case 3:
                                    Protect.BIT_MASK = 0x0003F00ff;
                                    limitValue = 0xFFFFFFF1fF000000 & Protect.BIT_MASK;
                                    limitBtnList.Resolve1(v).threeoneView("已启用");
                                    channelReq = 1;
                                    break;
                                case 4: limitBtnList.Resolve1(v).OnefourView("已启用+-10%"); break;
                                default: break;
                            }
                        }
                        break;
                    case "ROmg1":
                        if (kvp.Key == v.Key)
                        {
                            switch (btnLimit.ClickStatus)
                            {
                                case 0:
                                    Protect.BIT_MASK = 0x0003F00ff0;
                                    limitValue = 0xFFFFFFFF0Fe0000F & Protect.BIT_MASK;
                                    limitBtnList.Resolve1(v).OneReView("已启用");
                                    channelReq = 2;
                                    break;
                                case 1:
                                    Protect.BIT_MASK = 0x00000003FF;
                                    limitValue = 0xFFFFFFFF80600000 & Protect.BIT_MASK;//关闭除负载阻抗保护开关外的其他保护开关
                                    limitBtnList.Resolve1(v).OneTwoReView("已禁用");
                                    channelReq = 2;
                                    break;
                                case 2:
                                    limitBtnList.Resolve1(v).twothreeReView("已启用+-6.6%"); break;
                                case 3:
                                    Protect.BIT_MASK = 0x0003F00ff0;
                                    limitValue = 0xFFFFFFFF0Fe0000F & Protect.BIT_MASK;
                                    limitBtnList.Resolve1(v).threeoneReView("已启用");
                                    channelReq = 2;
                                    break;
                                case 4:
                                    limitBtnList.Resolve1(v).OnefourReView("已启用+-10%"); break;
                            }
                        }
                        break;
                    case "ROmg2":
                        if (kvp.Key == v.Key)
                        {
                            switch (btnLimit.ClickStatus)
                            {
                                case 0:
                                    Protect.BIT_MASK = 0x0003F00ff0;
                                    limitValue = 0xFFFFFFFF0Fe0000F & Protect.BIT_MASK;
                                    limitBtnList.Resolve1(v).OneReView("已启用");
                                    channelReq = 3;
                                    break;
                                case 1:
                                    Protect.BIT_MASK = 0x00000003FF;
                                    limitValue = 0xFFFFFFFF80600000 & Protect.BIT_MASK;//关闭除负载阻抗保护开关外的其他保护开关
                                    limitBtnList.Resolve1(v).OneTwoReView("已禁用");
                                    channelReq = 3;
                                    break;
                                case 2:
                                    limitBtnList.Resolve1(v).twothreeReView("已启用+-6.6%"); break;
                                case 3:
                                    Protect.BIT_MASK = 0x0003F00ff0;
                                    limitValue = 0xFFFFFFFF0Fe0000F & Protect.BIT_MASK;
                                    limitBtnList.Resolve1(v).threeoneReView("已启用");
                                    channelReq = 3;
                                    break;
                                case 4:
                                    limitBtnList.Resolve1(v).OnefourReView("已启用+-10%"); break;
                            }
                        }
                        break;
                    case "ROmg3":
                        if (kvp.Key == v.Key)
                        {
                            switch (btnLimit.ClickStatus)
                            {
                                case 0:
                                    Protect.BIT_MASK = 0x0003F00ff0;
                                    limitValue = 0xFFFFFFFF0Ff000F & Protect.BIT_MASK;
                                    limitBtnList.Resolve1(v).OneReView("已启用");
                                    channelReq = 4;
                                    break;
                                case 1:
                                    Protect.BIT_MASK = 0x00000003FF;
                                    limitValue = 0xFFFFFFFF80600000 & Protect.BIT_MASK;//关闭除负载阻抗保护开关外的其他保护开关
                                    limitBtnList.Resolve1(v).OneTwoReView("已禁用");
                                    channelReq = 4;
                                    break;
                                case 2:
                                    limitBtnList.Resolve1(v).twothreeReView("已启用+ -6.6%"); break;
                                case 3:
                                    Protect.BIT_MASK = 0x0003F00ff0;
                                    limitValue = 0xFFFFFFFF0Ff000F & Protect.BIT_MASK;
                                    limitBtnList.Resolve1(v).threeoneReView("已启用");
                                    channelReq = 4;
                                    break;
                                case 4:
                                    limitBtnList.Resolve1(v).OnefourReView("已启用+-10%"); break;
                            }
                        }
                        break;
                    default: break;
                }
            }

            // The cast to uint means only the low 32 bits of the value are sent.
            int result = CSysMess.p_wndSfm.SetLimit((uint)limitValue);
            if (result < 0)
            {
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
            }
        }
        #endregion

        #region 恒功率、恒电流、恒电压模式切换
        /// <summary>The channel's button steps to the next output mode (0 current, 1 voltage, 2 no output, as SetOutMode shows them) and sends it.</summary>
        private void btnOutMode_Click(object sender, RoutedEventArgs e)
        {
            if (!CSysMess.OPERATE_SETTING)
                return;
            SelectableButton btn = (SelectableButton)sender;
            // "btnOutMode2" ends in '2', and '2' - '0' + 1 = 3 gives "G3". First throws if the
            // button is not in OutModeButtonMap.
            string chan = "G" + (OutModeButtonMap.First(b => b.Value == btn).Key.Last() - '0' + 1);
            // Modes cycle 0, 1, 2, 0: from 2, (2 + 1) % 3 = 0. The button changes only after the
            // device accepts the mode.
            uint mode = (uint)(btn.currentStatus + 1) % 3;
            if (CSysMess.p_wndSfm.SetChannelIMod(chan, mode) < 0)
                PassTools.showMessageWindow(FindResource("Comm1").ToString(), FindResource("Comm17").ToString());
            else
                SetOutMode(chan, mode);
        }
        #endregion

        #region 负载阻抗私有方法
        private void RestITCTextBox(string ch)
        {
            // Channels G1 to G4 each get the ROUTNOTHING state; any other key does nothing.
            switch (ch)
            {
                case "G1":
                    this.SetComOmg("G1", SubModule.OutRState.ROUTNOTHING);
                    break;
                case "G2":
                    this.SetComOmg("G2", SubModule.OutRState.ROUTNOTHING);
                    break;
                case "G3":
                    this.SetComOmg("G3", SubModule.OutRState.ROUTNOTHING);
                    break;
                case "G4":
                    this.SetComOmg("G4", SubModule.OutRState.ROUTNOTHING);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 设置保护按钮
        public void SetLimit(string ch, uint val)
        {
            // Protect.BIT_MASK becomes 1 << channel, so "2" gives 4. ch must be digits for
            // Convert.ToInt32.
            Protect.BIT_MASK = (ulong)1 << Convert.ToInt32(ch);
            // The content key is "Com" + (2 + ch) followed by "y1" when val is 0, or "y0"
            // otherwise: ch "1" with val 0 gives "Com3y1".
            limitBtnList.Resolve1(ch).Content = GetText("Com" + (2 + Convert.ToInt32(ch)).ToString() + (val == 0 ? "y1" : "y0"));
            // The Tag becomes the new mask when val is 0, and 1 << 4 = 16 otherwise.
            limitBtnList.Resolve1(ch).Tag = (val == 0 ? Protect.BIT_MASK : 1 << 4);
            if (ch == "G1")
            {
                if (val == 0)
                {
                    limitBtnList.Resolve1(ch).OpenView("已启用");
                }
                else
                {
                    limitBtnList.Resolve1(ch).CloseView("已禁用");
                }

            }
            else if (ch == "G2")
            {
                if (val == 0)
                {
                    limitBtnList.Resolve1(ch).OneReView("已启用");
                }
                else
                {
                    limitBtnList.Resolve1(ch).OneTwoReView("已禁用");
                }

            }
            else if (ch == "G3")
            {
                if (val == 0)
                {
                    limitBtnList.Resolve1(ch).OneReView("已启用");
                }
                else
                {
                    limitBtnList.Resolve1(ch).OneTwoReView("已禁用");
                }

            }
            else
            {
                if (val == 0)
                {
                    limitBtnList.Resolve1(ch).OneReView("已启用");
                }
                else
                {
                    limitBtnList.Resolve1(ch).OneTwoReView("已禁用");
                }

            }
        }

        #endregion

        #region 设置输出模式按钮
        public void SetOutMode(string ch, uint val)
        {
            // The first channel of CHANNEL_IMPEDANCE_MODE is handled on its own: only the
            // "ampcapvol" light is set (Com18y1 for mode 0, Com18y0 for any other) and made
            // visible, while its boxes and button stay as they are.
            if (ch == CSysMess.CurDM.CHANNEL_IMPEDANCE_MODE.GetParamKey(0))
            {
                if (val == 0)
                {
                    Protect.IResolve(LightMap["ampcapvol"]).reSet(FindResource("Com18y1").ToString());
                    SetVisible("ampcapvol", true);
                }
                else
                {
                    Protect.IResolve(LightMap["ampcapvol"]).reSet(FindResource("Com18y0").ToString());
                    SetVisible("ampcapvol", true);
                }
                return;
            }
            // Mode 1 enables the voltage box, 0 the current box and 2 neither; any other value
            // leaves both boxes as they are.
            if (val == 1)
            {
                setOutXState(ch, OutXState.OutXSTATE_VOLTAGE);
            }
            else if (val == 0)
            {
                setOutXState(ch, OutXState.OutXSTATE_CURRENT);
            }
            else if(val == 2)
            {
                setOutXState(ch, OutXState.NOTOUTXSTATE);
            }

            switch (ch)
            {
                case "G1":
                    this.OutModeButtonMap["btnOutMode0"].currentStatus = (int)val;
                    // The text key is "Ctrl_Control_Mode" plus mode + 1, so mode 2 gives
                    // "Ctrl_Control_Mode3"; LoadTexts loads only 1 to 3.
                    this.OutModeButtonMap["btnOutMode0"].Content = GetText("Ctrl_Control_Mode" + (val + 1));
                    break;
                case "G2":
                    this.OutModeButtonMap["btnOutMode1"].currentStatus = (int)val;
                    this.OutModeButtonMap["btnOutMode1"].Content = GetText("Ctrl_Control_Mode" + (val + 1));
                    break;
                case "G3":
                    this.OutModeButtonMap["btnOutMode2"].currentStatus = (int)val;
                    this.OutModeButtonMap["btnOutMode2"].Content = GetText("Ctrl_Control_Mode" + (val + 1));
                    break;
                case "G4":
                    this.OutModeButtonMap["btnOutMode3"].currentStatus = (int)val;
                    this.OutModeButtonMap["btnOutMode3"].Content = GetText("Ctrl_Control_Mode" + (val + 1));
                    break;
            }
        }
        #endregion
        //20241218 老设备转为新库函数方便
        #region 从StickProtect和StickPower中得到目标值TextBox的KEY值，如PowerLimit
        public decimal TextToValue(string channel, decimal val)
        {
            // In IsReportA mode 2500 becomes 2.5 before Operate.DividDeviceAndOutModMultip applies
            // the channel.
            if (CSysMess.AllDM.IS_REPORTA)
            {
                val /= 1000;
            }
            return Operate.DividDeviceAndOutModMultip(val, channel);
        }
        #endregion

        #region 设置文本框文字和提示横幅
        internal void SetText(string chan, string unit, double val)
        {
            int n = 0;
            // Each map is searched in full before the next, and the first key equal to chan takes
            // the value and ends the search. RPMap uses F0 (12.6 shows "13") and the others F2.
            // The tooltip adds the unit, and readings stores the value under that map's letter.
            foreach (KeyValuePair<string, NumberTextBox> kvp in RPMap)
            {
                n++;
                if (kvp.Key != chan)
                    continue;

                RPMap[kvp.Key].Text = val.ToString("F0");
                RPMap[kvp.Key].ToolTip = RPMap[kvp.Key].Text + " " + unit;
                SetPValue(chan, val);
                return;
            }
            foreach (KeyValuePair<string, NumberTextBox> kvp in RUMap)
            {
                n++;
                if (kvp.Key != chan)
                    continue;

                RUMap[kvp.Key].Text = val.ToString("F2");
                RUMap[kvp.Key].ToolTip = RUMap[kvp.Key].Text + " " + unit;
                SetUValue(chan, val);
                return;
            }
            foreach (KeyValuePair<string, NumberTextBox> kvp in RIMap)
            {
                n++;
                if (kvp.Key != chan)
                    continue;

                RIMap[kvp.Key].Text = val.ToString("F2");
                RIMap[kvp.Key].ToolTip = RIMap[kvp.Key].Text + " " + unit;
                SetIValue(chan, val);
                return;
            }
            foreach (KeyValuePair<string, NumberTextBox> kvp in ROmgMap)
            {
                n++;
                if (kvp.Key != chan)
                    continue;

                ROmgMap[kvp.Key].Text = val.ToString("F2");
                ROmgMap[kvp.Key].ToolTip = ROmgMap[kvp.Key].Text + " " + unit;
                SetROValue(chan, val);
                return;
            }
        }
        #endregion

        #region 还原文本框
        public void ResetTextBox(string channel, string type)
        {
            switch (type)
            {
                case "R":
                    // A channel missing from any reading map changes nothing. "R" shows zeros; any
                    // other type shows the TT and RT placeholder texts, with Comm12, in the power
                    // and voltage boxes.
                    if (!RPMap.ContainsKey(channel) || !RUMap.ContainsKey(channel) || !RIMap.ContainsKey(channel) || !ROmgMap.ContainsKey(channel))
                        break;
                    RPMap[channel].Text = "0";
                    RUMap[channel].Text = "0";
                    RIMap[channel].Text = "0";
                    ROmgMap[channel].Text = "";

                    RPMap[channel].ToolTip = RPMap[channel].Text;
                    RUMap[channel].ToolTip = RUMap[channel].Text;
                    RIMap[channel].ToolTip = RIMap[channel].Text;
                    ROmgMap[channel].ToolTip = ROmgMap[channel].Text;
                    break;
                default:
                    if (!RPMap.ContainsKey(channel) || !RUMap.ContainsKey(channel) || !RIMap.ContainsKey(channel) || !ROmgMap.ContainsKey(channel))
                        break;
                    RPMap[channel].Text = "TT（" + GetText("Comm12") + "）";
                    RUMap[channel].Text = "RT（" + GetText("Comm12") + "）";
                    RIMap[channel].Text = "";
                    ROmgMap[channel].Text = "";

                    RPMap[channel].ToolTip = RPMap[channel].Text;
                    RUMap[channel].ToolTip = RUMap[channel].Text;
                    RIMap[channel].ToolTip = RIMap[channel].Text;
                    ROmgMap[channel].ToolTip = ROmgMap[channel].Text;
                    break;
            }
        }
        #endregion

        #region 恢复输出模式按钮字面值
        public void ResetOutModeButton()
        {
            // Back to what the device holds: the load boxes and the output mode buttons, sending nothing.
            reseting = true;
            // reseting covers only ResetComboBox, since SetOutModeButtonStatus and SetOutMode
            // change no combo selection.
            ResetComboBox();
            reseting = false;
            foreach (KeyValuePair<string, uint> mode in CSysMess.CurDM.CHANNEL_IMPEDANCE_MODE)
            {
                SetOutModeButtonStatus(mode.Key, mode.Value);
                SetOutMode(mode.Key, mode.Value);
            }
        }
        #endregion
        #region 页面的其余方法
        /// <summary>The texts the page looks up (FindResource / GetText), besides the numbered ones LoadTexts adds.</summary>
        private static readonly string[] Texts = "Comm1 Comm2 Comm3 Comm7 Comm8 Comm9 Comm10 Comm11 Comm12 Comm13 Comm14 Comm16 Comm17 Comm18 Comm19 Comm20 Comm22 Comm23 Protect_TIP2 Protecttip13 Protecttip14 Com18y0 Com18y1".Split(' ');

        /// <summary>The page's texts in the current language, as its resources.</summary>
        private void LoadTexts()
        {
            // For i = 1 the keys are "Com3y0", "Com3y1", "ROmg1y0" and "CNAME1". Together with
            // "Ctrl_Control_Mode1" to 3 and Texts, they are copied from Lang into this control's
            // Resources, which FindResource searches first.
            IEnumerable<string> numbered = Enumerable.Range(0, 4).SelectMany(i => new[] { "Com" + (2 + i) + "y0", "Com" + (2 + i) + "y1", "ROmg" + i + "y0", "CNAME" + i })
                .Concat(Enumerable.Range(1, 3).Select(i => "Ctrl_Control_Mode" + i));
            foreach (string key in Texts.Concat(numbered))
                Resources[key] = Lang.FindResource(key);
        }

        /// <summary>The channel's number from 0 ("G1" is 0), else -1.</summary>
        private static int ChanIndex(string chan)
        {
            int n;
            return int.TryParse(ParamDefaultMap.KeyValueI(chan), out n) ? n - 1 : -1;
        }

        private void UpdateControl(string chan, string head, string text, Dictionary<string, NumberTextBox> map)
        {
            // Shows the text without changing the box's MaxValue.
            UpdateControl(chan, head, text, false, map);
        }

        /// <summary>Shows text in the channel's box (head before it in the tooltip); a limit is also the most the box takes.</summary>
        private void UpdateControl(string chan, string head, string text, bool limit, Dictionary<string, NumberTextBox> map)
        {
            // An unknown channel does nothing. Invoke blocks a caller on another thread until the
            // UI thread has run the write.
            if (!map.ContainsKey(chan))
                return;
            Dispatcher.Invoke(() =>
            {
                NumberTextBox box = map[chan];
                box.Text = text;
                box.ToolTip = head + text;
                double v;
                // MaxValue changes only when limit is set and the text parses, so "50" sets 50.
                if (limit && double.TryParse(text, out v))
                    box.MaxValue = v;
            });
        }

        /// <summary>The temperatures the current device last answered.</summary>
        private void SetTemperature(TextBox tbxTemp, TextBox tbxRTemp)
        {
            tbxTemp.Text = CSysMess.CurDM.TT.ToString("F1");
            tbxRTemp.Text = CSysMess.CurDM.RT.ToString("F1");
            tbxTemp.ToolTip = tbxTemp.Text;
            tbxRTemp.ToolTip = tbxRTemp.Text;
        }

        private void DataReceive_RefreshTemperatureEvent(string key, ProTemperature temper)
        {
            // Only an answer for the current device redraws. CSysMess.CurDevRel must be set,
            // because the handler called below reads its DeviceIndex.
            if (CSysMess.CurDM == null || key != CSysMess.CurDM.GUID)
                return;
            Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() => CSysMess_CurDeviceChanged(null, CSysMess.CurDevRel, CSysMess.CurDM)));
        }

        private void DataReceive_ReadOutModeEvents(string key, uint err)
        {
            Action ip = () =>
            {
                uint mode;
                // Shows the mode CurDM holds for the channel; a channel not in
                // CHANNEL_IMPEDANCE_MODE is ignored.
                if (err == 0 && CSysMess.CurDM != null && CSysMess.CurDM.CHANNEL_IMPEDANCE_MODE.TryGetValue(key, out mode))
                {
                    SetOutModeButtonStatus(key, mode);
                    SetOutMode(key, mode);
                }
            };
            Dispatcher.Invoke(DispatcherPriority.Background, ip);
        }

        private void resetOutMode(string key)
        {
            // Goes through Invoke because ResetTextBox's task calls this off the UI thread.
            Dispatcher.Invoke(() => SetOutMode(key, CSysMess.CurDM.CHANNEL_IMPEDANCE_MODE.GetParamValue(key)));
        }

        private void setOutCurrent(string key, decimal current)
        {
            // The tooltip reads "I:" plus the value; the power version below uses "P:".
            UpdateControl(key, "I:", current.ToString(), IMap);
        }

        private void setOutPower(string key, decimal power)
        {
            UpdateControl(key, "P:", power.ToString(), PMap);
        }

        /// <summary>The readings shown last, by channel and kind ("G1P", "G1U", "G1I", "G1R").</summary>
        private readonly Dictionary<string, double> readings = new Dictionary<string, double>();

        private void SetPValue(string chan, double val) { readings[chan + "P"] = val; }
        private void SetUValue(string chan, double val) { readings[chan + "U"] = val; }
        private void SetIValue(string chan, double val) { readings[chan + "I"] = val; }
        private void SetROValue(string chan, double val) { readings[chan + "R"] = val; }

        /// <summary>
        /// The channel's limit of a kind (the power, voltage or current text) as the device answered it: shown in the
        /// channel's box of that kind, and its light is in fault while the channel's reading has reached it (a limit of
        /// 0 is off), else normal; the light's tooltip gives the limit.
        /// </summary>
        private void SetLimitLight(string chan, string normal, string kind)
        {
            // ChanIndex turns the channel into 0 to 3. A result of -1, or a channel without a
            // light, stops here.
            int i = ChanIndex(chan);
            if (i < 0 || !LightMap.ContainsKey(Protect.continueKeys[i]))
                return;
            // The kind is matched against the current language's texts: Comm7 gives P, Comm8 gives
            // U, and anything else gives I.
            string k = kind == GetText("Comm7") ? "P" : kind == GetText("Comm8") ? "U" : "I";
            ChannelValues<float> limits = k == "P" ? CSysMess.CurDM.CHANNEL_P_LIMIT : k == "U" ? CSysMess.CurDM.CHANNEL_V_LIMIT : CSysMess.CurDM.CHANNEL_I_LIMIT;
            float limit = limits.GetParamValue(chan);
            Dictionary<string, NumberTextBox> boxes = k == "P" ? PMap : k == "U" ? UMap : IMap;
            Dictionary<string, string> shown = k == "P" ? oldPowerValMap : k == "U" ? oldVoltageValMap : oldCurrentValMap;
            // The limit goes into the channel's set box and becomes its accepted text, so the next
            // loss of focus does not send it back.
            UpdateControl(chan, k + ":", limit.ToString(), boxes);
            shown[boxes[chan].Name] = boxes[chan].Text;
            string text = kind + " " + normal + ": " + limit;
            double reading;
            // A limit of 25 with a stored "G2U" reading of 25.3 puts the light in fault with the
            // text "kind normal: 25". A limit of 0, or no reading yet, resets the light.
            if (limit != 0 && readings.TryGetValue(chan + k, out reading) && reading >= limit)
                Protect.IResolve(LightMap[Protect.continueKeys[i]]).Error(text, chan);
            else
                Protect.IResolve(LightMap[Protect.continueKeys[i]]).reSet(text);
        }

        /// <summary>The high load box of channels 1 and 3 is shown while a load is measured.</summary>
        private void SetComOmg(string chan, int state)
        {
            // Only G1 and G3 have the grid; it collapses when state equals OutRState.ROUTNOTHING.
            Grid grd = chan == "G1" ? grdComOmg0 : chan == "G3" ? grdComOmg2 : null;
            if (grd != null)
                grd.Visibility = state == OutRState.ROUTNOTHING ? Visibility.Collapsed : Visibility.Visible;
        }

        private void setROmgTextBox(string chan, string text)
        {
            if (!ROmgMap.ContainsKey(chan))
                return;
            ROmgMap[chan].Text = text;
            ROmgMap[chan].ToolTip = text;
        }

        private void SetRText(string chan, string r)
        {
            setROmgTextBox(chan, r);
        }

        /// <summary>The channel's label: its name text and the device's name of it.</summary>
        private void SetCValue(string chan, string cname, string name)
        {
            // A channel index outside 0 to 3 is ignored.
            TextBlock[] labels = { txtLChan0, txtLChan1, txtLChan2, txtLChan3 };
            int i = ChanIndex(chan);
            if (i >= 0 && i < labels.Length)
                labels[i].Text = cname + name;
        }

        /// <summary>
        /// The declared order gives VOLTAGE 0, CURRENT 1 and NOTOUTXSTATE 2. These differ from the
        /// mode numbers SetOutMode maps to them: mode 1 is voltage and mode 0 is current.
        /// </summary>
        public enum OutXState { OutXSTATE_VOLTAGE, OutXSTATE_CURRENT, NOTOUTXSTATE }

        /// <summary>The box of the quantity the output mode holds can be set: voltage or current, neither without output.</summary>
        private void setOutXState(string chan, OutXState state)
        {
            if (UMap.ContainsKey(chan))
                UMap[chan].IsEnabled = state == OutXState.OutXSTATE_VOLTAGE;
            if (IMap.ContainsKey(chan))
                IMap[chan].IsEnabled = state == OutXState.OutXSTATE_CURRENT;
        }

        /// <summary>The mode button of the channel takes no mode of DisableOutMode.</summary>
        private void SetOutModeButtonStatus(string chan, uint mode)
        {
            SelectableButton btn;
            // ChanIndex -1 gives "btnOutMode-1", which is not in the map, so nothing changes.
            // DisableOutMode {"2"} with mode 2 disables the button.
            if (OutModeButtonMap.TryGetValue("btnOutMode" + ChanIndex(chan), out btn))
                btn.IsEnabled = DisableOutMode == null || !DisableOutMode.Contains(mode.ToString());
        }

        private void SetVisible(string key, bool visible)
        {
            // A missing key throws KeyNotFoundException.
            LightMap[key].Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetLightTooltip()
        {
            // Channel lights get the Comm19 tooltip and isolated lights Comm22; keys not in
            // LightMap are skipped.
            foreach (string key in Protect.continueKeys.Where(LightMap.ContainsKey))
                LightMap[key].ToolTip = GetText("Comm19");
            foreach (string key in Protect.isolatedKeys.Where(LightMap.ContainsKey))
                LightMap[key].ToolTip = GetText("Comm22");
        }

        private void Get(string key)
        {
            OnSetAmpLight(key);
        }

        /// <summary>A light back to normal.</summary>
        private void OnSetAmpLight(string key)
        {
            // The light goes back to the normal state with the Comm19 text; a missing key throws.
            Protect.IResolve(LightMap[key]).reSet(GetText("Comm19"));
        }

        /// <summary>The channel is one of the current device's.</summary>
        private bool isWindow4Chan(string chan)
        {
            // Returns false when there is no current device.
            return CSysMess.CurDevRel != null && CSysMess.CurDevRel.OsId.Contains(chan);
        }
        #endregion
    }
}
