/*
 * Runs the main window of an editor for networked audio-processing devices. The constructor looks
 * up 16 input and 16 output gain strips by name and keys them "IN1".."IN16" and "OUT1".."OUT16".
 * It creates the processing pages and subscribes to device events from DataReceive, TcpOpr,
 * CSysMess and DevDataOpr, mostly moving their work onto the UI thread through DispatcherInvoke.
 * Choosing a device sets CSysMess.CurMess, and its change event rebinds every strip, the hot key
 * and the online-test timer, while three System.Timers timers poll levels and readings on pool
 * threads. Side-bar buttons open pages through OpenFrm, which stores the sender's name in
 * senderSource for MoveToFrm to act on later; project files are saved and opened through
 * AppCommon.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using WpfApp.Control;
using WpfApp.Form.SubForm;
using System.ComponentModel;
using WpfApp.Form;
using System.Windows.Media.Animation;
using WpfApp.Operation;
using WpfApp.Homepage.NPA;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using DevOperate;
using Newtonsoft.Json;

namespace WpfApp
{
    /// <summary>
    /// 主界面
    /// </summary>
    public partial class MainWindow : Window, ILanguage
    {
        #region 字段属性
        /// <summary>
        /// Win32 system-command message. Resize_MouseLeftButtonDown sends it with wParam 61440 plus
        /// a ResizeDirection value, which starts the system's own sizing loop from that edge, so
        /// the borderless window resizes like a framed one.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        /// <summary>
        /// Resize_MouseLeftButtonDown parses a grip's name after "Resize" into this enum and adds
        /// the value to 61440, so the order and the start at 1 decide which edge a grip drags.
        /// Example: grip "ResizeBottomRight" gives BottomRight = 8, so wParam is 61448; reordering
        /// the members would move every grip to a different edge.
        /// </summary>
        public enum ResizeDirection
        {
            Left = 1, Right, Top, TopLeft, TopRight, Bottom, BottomLeft, BottomRight, 
        }
        /// <summary>
        /// Assigned in the SourceInitialized handler the constructor attaches, so it stays null
        /// until the window has a Win32 handle; Resize_MouseLeftButtonDown checks for null before
        /// sending the sizing message.
        /// </summary>
        public HwndSource HwndSource;
        public Dictionary<ResizeDirection, Cursor> cursors = new Dictionary<ResizeDirection, Cursor>();

        /// <summary>
        /// Resize_MouseLeftButtonDown sends WM_SYSCOMMAND to this window's handle through this
        /// import.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll" )]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Window_PreviewMouseMove sets this to "" on every mouse move, and Window_PreviewMouseUp
        /// handles page switching only while it equals "". Before the first mouse move over the
        /// window it is null, so a click arriving before any move switches nothing.
        /// </summary>
        string MoveMode;
        public static bool ExtenderEnabled = false;

        private void VcreditWindowBehindCode_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// These settings are read from App.config once, when the class is first used; AppSettings
        /// gives null for a missing key, so the literal after ?? is the default. HotKeys passes
        /// ShortKey and AMPShortKey to HotKeyCode.For and turns the result into a Key with
        /// KeyInterop.KeyFromVirtualKey.
        /// </summary>
        public static string ShortKey = ConfigurationManager.AppSettings["ShortKey"] ?? "65";
        public static string AMPShortKey = ConfigurationManager.AppSettings["AMPShortKey"] ?? "67";
        /// <summary>
        /// The App.config key read here is "VDN299ShortKey", not the field's own name; the default
        /// applies when that key is absent.
        /// </summary>
        public static string VDNShortKey = ConfigurationManager.AppSettings["VDN299ShortKey"] ?? "85";

        /// <summary>
        /// 窗体
        /// </summary>
        public static MainWindow Form { get; private set; }

        /// <summary>
        /// The page objects are built once in the constructor and reused each time OpenFrm shows
        /// them; frmAFCECNC, frmAGC and frmVirtualNetwork are built on their first opening instead.
        /// OpenFrm adds a page to mainGrid the first time it has no parent, and the two FrmEQ pages
        /// differ only in the ChannelType and Channel strings they get.
        /// </summary>
        public FrmEQ frmEQ_In;
        public FrmEQ frmEQ_Out;
        /// <summary>
        /// The three FIR pages get ReadDevFinished from the constructor and the designer's
        /// AfterGeneralFir from BtnFIRDesigner_Click. OpenFrm compares their Name strings
        /// ("frmFIR_In", "frmFIR_GPA", "frmFIR_Out") to skip ResetDrg and MovetoFirFrmPoint, so
        /// renaming them changes that behaviour.
        /// </summary>
        public FrmNewFIR frmFIR_In;
        public FrmNewFIR frmFIR_GPA;
        public FrmNewFIR frmFIR_Out;
        public FrmFIR frmSmallFIR;
        public FrmAFCECNC frmAFCECNC;
        public FrmAGC frmAGC;
        public FrmVirtualNetwork frmVirtualNetwork;
        public FrmComp frmComp_In;
        public FrmComp frmComp_Out;
        public FrmLimit frmLimit;
        public FrmNoiseGate frmNoiseGate;
        public FrmALInput frmALInput;
        public FrmDEQ frmDEQ;
        /// <summary>
        /// Built in the constructor and added to grdHomepage; both home buttons call ResetChannel
        /// with CSysMess.CurMess and ResetHomePage before showing it, and ShowChannelNames resets
        /// its channel names.
        /// </summary>
        public WpfApp.Homepage.Homepage homepage;
        /// <summary>The delay dialog a gain strip opens (GainControl creates it).</summary>
        public DelayDialog delayDialog;
        /// <summary>The delay dialog of a virtual device's strip (GainControl creates it).</summary>
        public DelayDialog_Virtual delayDialog_Virtual;
        /// <summary>Strip selection state GainControl keeps while strips are picked one by one or all together.</summary>
        public bool isSingleSelectionMode;
        public bool isSelectAll;
        public bool isBlend;
        public bool _isglobalcompare;
        /// <summary>Number of network ports the strips' call log counts (multicast and dante rows).</summary>
        public static int ethernetCount = 1;
        /// <summary>Raised when the texts and colours of every strip must be shown again.</summary>
        public static event Action ForceRefreshUI;

        /// <summary>The current device's model (the strips read their device type and levels from it).</summary>
        public DevMess curDev
        {
            // Reads CSysMess.CurMess on every access, so it follows whatever device is current
            // without being set here, and gives whatever CSysMess holds when no device is chosen.
            get { return CSysMess.CurMess; }
        }
        /// <summary>The comparison of an input strip; nothing opens one yet, so it stays null.</summary>
        public CompareDialog compareDialog;
        /// <summary>The button a strip disables while its gain is dragged in blend mode: the center control.</summary>
        public MenuImgButton butControl
        {
            get { return btnCenterControl; }
        }
        /// <summary>The device detail panel a FIR read resets.</summary>
        public static DevDetails DevDetails = new DevDetails();
        /// <summary>The factory data read from a device; dropped when it is saved.</summary>
        public static DevMess DevFacMess;
        private WindowResources _resources;
        /// <summary>The window's brushes and styles by key.</summary>
        public WindowResources resources
        {
            // The wrapper is made on the first access and kept, so every caller shares one
            // instance bound to this window.
            get { return _resources ?? (_resources = new WindowResources(this)); }
        }

        /// <summary>
        /// The comparison of one input strip (CurrentInGainControl): a strip whose switch changes hands the switch's
        /// state to it with SetGainBytns (index 0 mute, 1 EQ, 2/3 phase, 4 AFC, 5 NG, 7 compressor, 8 limit).
        /// Nothing opens a comparison yet, so MainWindow.compareDialog stays null.
        /// </summary>
        public class CompareDialog
        {
            /// <summary>
            /// SetGainBytns compares by reference against this strip; while it is null no call
            /// stores anything.
            /// </summary>
            public GainControl CurrentInGainControl;
            /// <summary>The title editors of the compared strips, by channel.</summary>
            public readonly Dictionary<string, NumberTextBox> TitleEditMap = new Dictionary<string, NumberTextBox>();
            /// <summary>The compared strip's switch states, one byte per index.</summary>
            public readonly byte[] GainBytes = new byte[9];

            /// <summary>
            /// index must be 0..8, the bounds of GainBytes; a larger index throws
            /// IndexOutOfRangeException. A call for any strip other than CurrentInGainControl is
            /// dropped without effect.
            /// </summary>
            public void SetGainBytns(GainControl gc, int index, byte value)
            {
                if (gc == CurrentInGainControl)
                    GainBytes[index] = value;
            }
        }

        public class WindowResources
        {
            private readonly FrameworkElement owner;
            public WindowResources(FrameworkElement owner) { this.owner = owner; }
            public T GetResource<T>(string key) where T : class
            {
                // TryFindResource searches the owner's resources and then the application's,
                // returning null when nothing is found; the as cast also gives null when the
                // resource is of another type, so callers must handle null either way.
                return owner.TryFindResource(key) as T;
            }
        }

        /// <summary>The gain strips of one kind ("In" or "Out"), channel order.</summary>
        public List<GainControl> GetControlsByType(string type)
        {
            // Matches by key prefix after upper-casing: "In" becomes "IN" and picks "IN1".."IN16",
            // and "Out" becomes "OUT". The strips come in the map's enumeration order; a null type
            // throws before any matching.
            return _gainControlMap.Where(kv => kv.Key.StartsWith(type.ToUpper())).Select(kv => kv.Value).ToList();
        }

        /// <summary>A strip was picked in multi-selection mode: the all-select button is shown.</summary>
        public void EnableMultiSelectionMode(EventArgs e)
        {
            btnAllSelect.Visibility = Visibility.Visible;
        }

        /// <summary>A click on the all-select button selects every input strip, or none when all are; a call
        /// without sender (a strip changed) only shows whether all are selected.</summary>
        public void butLinkage_AllSelect_Click(object sender, RoutedEventArgs e)
        {
            // Called with a sender by the all-select button and with a null sender when a strip's
            // selection changes.
            var ins = GetControlsByType("In");
            if (sender != null)
            {
                // Example: 3 of 16 input strips selected, so All is false and all becomes true,
                // selecting every strip; with all 16 selected, all becomes false and every strip
                // is cleared. With no input strips All is true, so nothing changes and the button
                // ends up checked.
                bool all = !ins.All(g => g.IsSelected);
                foreach (var g in ins)
                    g.IsSelected = all;
            }
            // Computed after any toggle, so the button shows the final state; a call without
            // sender only brings the button in line with the strips.
            btnAllSelect.IsChecked = ins.All(g => g.IsSelected);
        }

        /// <summary>The element that had focus before the first message box; focus goes back to it.</summary>
        public IInputElement CurrentlyFocusObj;
        /// <summary>What the message boxes read at load: "cai" (a menu is open), "ge", "second" (a second
        /// confirmation is pending); each "True" or "False".</summary>
        public static Dictionary<string, string> DiskData = new Dictionary<string, string> { { "cai", "False" }, { "ge", "False" }, { "second", "False" } };

        /// <summary>Titles of the sub forms (FrmWinBase windows other than message boxes) that are shown, oldest first.</summary>
        public static List<string> SubFormlist
        {
            get
            {
                // Builds a fresh list from Application.Current.Windows on every access, so
                // repeated reads cost a full scan; the Windows collection belongs to the
                // application's UI thread.
                return Application.Current.Windows.OfType<FrmWinBase>().Where(w => w.IsVisible && !(w is FrmMessageBox)).Select(w => w.Title).ToList();
            }
        }

        /// <summary>True while a sub form is shown.</summary>
        public static bool IsSubFormShow
        {
            get { return SubFormlist.Count > 0; }
        }

        /// <summary>The first open window with this title, or null.</summary>
        public static Window GetWindowByTitle(string title)
        {
            // Titles are compared exactly; when several open windows share a title the first in
            // Application.Current.Windows is returned.
            return Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.Title == title);
        }

        /// <summary>The element that has the keyboard focus.</summary>
        public static IInputElement GetFocousWindow()
        {
            return Keyboard.FocusedElement;
        }

        /// <summary>A non-modal message box comes to the front above its owner.</summary>
        public static void NotifyMsg(Window msg)
        {
            // Setting Topmost true and then false raises the window above the others once without
            // keeping it pinned on top, then Focus moves keyboard focus to it.
            msg.Topmost = true;
            msg.Topmost = false;
            msg.Focus();
        }

        /// <summary>The dialogs' text colour (the main window's resource "TextBlockForeground"), else the block's own.</summary>
        public static System.Windows.Media.Brush GetTextBlockForeground(TextBlock tb)
        {
            // Falls back to the block's own Foreground when Form is still null, when the key is
            // missing or when the resource is not a Brush.
            return Form?.TryFindResource("TextBlockForeground") as System.Windows.Media.Brush ?? tb.Foreground;
        }


        /// <summary>
        /// 记录所有调节框
        /// </summary>
        public static event Action ReadVUChanged;
        /// <summary>
        /// 是否读取设备最大最小值
        /// </summary>
        public static bool ReadVU
        {
            // Plain wrapper over the public static _readVU field. VUTm_Elapsed polls only while
            // both ReadVU and ReadGain are true, so turning off either one stops both the
            // per-channel gain requests and the VU read.
            get { return _readVU; }
            set { _readVU = value; }
        }
        /// <summary>
        /// 设备音量读取
        /// </summary>
        public static bool ReadGain
        {
            get { return _readGain; }
            set { _readGain = value; }
        }

        /// <summary>
        /// Evaluated once when the class is first used: App.config must hold a "TEST" key, because
        /// its value is dereferenced with ToString; "1" sets the flag and any other value clears
        /// it.
        /// </summary>
        public static bool isTesting = (ConfigurationManager.AppSettings["TEST"].ToString() == "1");

        /// <summary>
        /// 设备读取管理对象
        /// </summary>
        DevDataOpr DevDataHelper { get { return DevDataOpr.Inst; } }
        public static uint unReadproid = 917695500;
        /// <summary>
        /// 读取VU
        /// </summary>
        public static bool _readVU = true;
        /// <summary>
        /// 读取Gain
        /// </summary>
        public static bool _readGain = true;
        /// <summary>
        /// 更进度通知
        /// </summary>
        public static FrmProgress FrmProgress
        {
            get
            {
                // A form that was closed and disposed is replaced on the next access instead of
                // being shown again, so callers always get a usable instance.
                if (_frmProgress == null || _frmProgress.IsDisposed)
                {
                    _frmProgress = new FrmProgress();
                }
                return _frmProgress;
            }
        }
        bool enableMenuMouseMove = false;
        /// <summary>
        /// 是否正在关闭
        /// </summary>
        public static bool isCloseing = false;
        /// <summary>
        /// 是否显示进度条
        /// </summary>
        public static bool IsProgressShow = false;
        /// <summary>
        /// 用于储存Gain控件与对应的判断键
        /// </summary>
        public Dictionary<string, GainControl> GainControlMap
        {
            // Returns the same dictionary the constructor fills, not a copy, so a caller that
            // changes it changes what VUTm_Elapsed, ShowChannelNames and the device-change binding
            // iterate.
            get { return _gainControlMap; }
        }

        public static event Action<string, DevRelatedInfo, DevMess> UpdateDeviceInfo;
        public static event Action<string, DevRelatedInfo, DevMess> UpdateAutoMix;

        /// <summary>
        /// UpArrowMaxMinMethod stores ActualWidth and ActualHeight here whenever the window is in
        /// its normal state.
        /// </summary>
        public double OriWidth { get; set; }
        public double OriHeight { get; set; }

        private static FrmProgress _frmProgress;
        private Dictionary<string, GainControl> _gainControlMap;
        private List<GainControl> _gainControlList;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on thread-pool threads and repeats by default, so the
        /// handlers marshal UI work through DispatcherInvoke, and a handler slower than its
        /// interval can overlap its next run.
        /// </summary>
        private System.Timers.Timer VUTm;
        private System.Timers.Timer ReadTm;
        private System.Timers.Timer OnlineTestTm;
        /// <summary>The online test's device reads.</summary>
        private readonly DataReadTask opt = new DataReadTask();
        /// <summary>Ctrl + this key opens the device management (set by HotKeys for the current device).</summary>
        private KeyBinding hotKeyBinding;
        /// <summary>
        /// Toggled by BtnDsp_Click. It decides which scene panel the center control opens, which
        /// devices MoveToChannal accepts for the first eight inputs and InputSum, whether the FIR
        /// designer asks for the work mode, and whether OpenFrm shows FIR_AllAChannel.
        /// </summary>
        public bool showDSP;
        private static DispatcherTimer GetHostIPTimer = new DispatcherTimer();
        /// <summary>
        /// Device list items keyed by GUID. LoadCombin adds one item per DevRelated entry that has
        /// none yet; handlers look items up here to update their state text and enabled flag.
        /// </summary>
        private ConcurrentDictionary<string, DeviceItem> _deviceMap;
        private ConcurrentDictionary<string, GroupDeviceBox> _groupMap;
        /// <summary>
        /// Set by CSysMess_CurDeviceChanged to the item of the new current device, which is null
        /// when that device has no item in _deviceMap.
        /// </summary>
        private DeviceItem _selectedItem;
        public static string[] ShowWindowKey;
        public bool SingleWindow;
        private DateTime _datetime;
        /// <summary>
        /// _stByChangeTotalTime is the scene-switch time in milliseconds the scene texts show:
        /// below 1000 it is printed as milliseconds, otherwise divided by 1000 and printed as
        /// seconds.
        /// </summary>
        public int _inStByChangeTotalTime;
        public int _outStByChangeTotalTime;
        public int _stByChangeTotalTime;
        private int vucount;
        private bool ICOF;
        private DispatcherTimer dt;
        /// <summary>
        /// The BiultNet of the last RefreshLinkData call. MoveToChannal's "InputSum2" case sets its
        /// changeViewAB, so RefreshLinkData must have run at least once before that case is
        /// reached.
        /// </summary>
        private BiultNet bn;
        private bool useEffect;
        /// <summary>
        /// Wheel scrolling state: Window_PreviewMouseWheel sets the start and target offsets and
        /// resets timerCnt, and ScrollTimer_Tick steps between them.
        /// </summary>
        private double startPos;
        private double endPos;
        private int timerCnt;
        /// <summary>
        /// Ticks every 10 ms. MoveToChannal subtracts its interval in milliseconds (10) from a
        /// strip's Y position when scrolling the output view to it.
        /// </summary>
        private DispatcherTimer scrollTimer;
        private readonly int stpIndex_Mixer;
        private readonly int stpIndex_InFIR;
        private readonly int stpIndex_OutFIR;
        private readonly int stpIndex_GPAFIR;
        private readonly int stpIndex_InDelay;
        private readonly int stpIndex_OutDelay;
        private Visibility inDelayVis;
        private Visibility outDelayVis;
        private readonly int stpIndex_InEQ;
        private readonly int stpIndex_OutEQ;
        private string readmedir;
        private Dictionary<string, string> dicLang;
        private UDPBroadcast udpBro;
        private bool settingGPA;
        /// <summary>
        /// Both flags are cleared by EndDelayTime together with the GPA masks.
        /// </summary>
        private bool settingALDelay;
        private bool IsOpen;
        #endregion
        private List<string> onlineTestKeys = new List<string>();
        private List<string> broadcastKeys = new List<string>() { "M","L","K","X", "N" };    // shift键 M 合集Mix A/B/C/D L/R ；shift键 K 加vox Mic一起 ； N  混音主菜单 M混音衰减

        /// <summary>
        /// The window under the names other files use (Form, mw, Instance).
        /// </summary>
        public static MainWindow mw { get { return Form; } }
        public static MainWindow Instance { get { return Form; } }
        /// <summary>The device items selected in the device list.</summary>
        public static List<DeviceItem> devs = new List<DeviceItem>();
        /// <summary>Every found or added device (BiultNet, DevDataOpr).</summary>
        public static List<DevRelatedInfo> DevRelated { get; } = new List<DevRelatedInfo>();
        /// <summary>Address, preset and product each found device reported (BiultNet).</summary>
        public List<BaseMode> DevBms { get; } = new List<BaseMode>();
        /// <summary>
        /// OpenFrm stores the Name of the element it was given; MoveToFrm compares this against
        /// button names to decide which page to open, then clears it to "".
        /// </summary>
        public string senderSource;
        /// <summary>
        /// The project file path. When it is empty, Save goes to Save As, and PcSave(ref bool) asks
        /// for a path first; IsModified shows its file name in the title.
        /// </summary>
        public string CurrentPath;
        /// <summary>
        /// Chooses how OpenFrm blocks the input and delay pages for certain devices: when false
        /// they are blocked at once; when true only if AdaptDevice.GetActModel reports a nonzero
        /// action model.
        /// </summary>
        public bool IsLE70;
        /// <summary>
        /// bStByChangeWorker_DoWork sets isChanged to 1 while it shows the switching time.
        /// </summary>
        private int isChanged;
        /// <summary>
        /// OpenFrm clears the three FIR tabs only when isRestorePurge is 0 and isFirAppFault is
        /// nonzero.
        /// </summary>
        private int isFirAppFault;
        private int isRestorePurge;
        /// <summary>
        /// The bgBtn and MenuImgButton handlers reset this to false whenever the window is in its
        /// normal state.
        /// </summary>
        private bool recallMaxMinAdverseEffect;
        private bool isModified;

        /// <summary>
        /// Order matters here: InitializeComponent must run first so FindName can resolve the named
        /// strips, and Form is assigned before any handler can read MainWindow.Form. Event
        /// subscriptions come before the timers start at the very end, so the first ticks find the
        /// maps filled.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // Static members such as mw, Instance, GetTextBlockForeground and the handlers that
            // read Form.SelectedItem reach this window through this assignment.
            Form = this;
            _deviceMap = new ConcurrentDictionary<string, DeviceItem>();
            _groupMap = new ConcurrentDictionary<string, GroupDeviceBox>();
            _gainControlMap = new Dictionary<string, GainControl>();
            _gainControlList = new List<GainControl>();
            // Named strips map to one-based keys: gainIn0 becomes "IN1" and gainOut15 becomes
            // "OUT16". The list interleaves them as gainIn0, gainOut0, gainIn1, and so on. A name
            // FindName cannot find stores null under its key and in the list.
            for (int i = 0; i < 16; i++)
            {
                var gin = (GainControl)FindName("gainIn" + i);
                var gout = (GainControl)FindName("gainOut" + i);
                _gainControlMap["IN" + (i + 1)] = gin;
                _gainControlMap["OUT" + (i + 1)] = gout;
                _gainControlList.Add(gin);
                _gainControlList.Add(gout);
            }
            // The USB strip follows the PC's playback endpoint (hidden on a machine without one).
            gainUsb.StartUsbDevice();
            // The EQ pages receive the names of the channel-type and channel settings as strings;
            // input and output differ only in the "In" and "Out" prefix.
            frmEQ_In = new FrmEQ { ChannelType = "InChannelType", Channel = "InChannel" };
            frmEQ_Out = new FrmEQ { ChannelType = "OutChannelType", Channel = "OutChannel" };
            frmFIR_In = new FrmNewFIR { Name = "frmFIR_In" };
            frmFIR_GPA = new FrmNewFIR { Name = "frmFIR_GPA", IsGPAForm = true };
            frmFIR_Out = new FrmNewFIR { Name = "frmFIR_Out", ChannelType = "1" };
            frmSmallFIR = new FrmFIR { Name = "frmSmallFIR" };
            frmComp_In = new FrmComp { ChannelType = "InChannelType" };
            frmComp_Out = new FrmComp { ChannelType = "OutChannelType" };
            frmLimit = new FrmLimit();
            frmNoiseGate = new FrmNoiseGate();
            frmALInput = new FrmALInput();
            frmDEQ = new FrmDEQ();
            // frmDelay_In and frmDelay_Out are declared in the window's markup, so only their
            // ChannelType is set here.
            frmDelay_In.ChannelType = "C16";
            frmDelay_Out.ChannelType = "C16";
            homepage = new WpfApp.Homepage.Homepage();
            grdHomepage.Children.Add(homepage);
            // A GPA block's FIR opens the GPA FIR page on that channel.
            WpfApp.Homepage.ViewModel.GetInstance().Locator.FIR.Opened += (chan, show) => DispatcherInvoke(() =>
            {
                // A closing notice (show false) is ignored, so only openings move the view.
                if (!show)
                    return;
                // The channel is stored before the button is selected, so whatever the selection
                // opens already sees the new channel.
                frmFIR_GPA.Channel = chan;
                btnFIR_GPA.IsSelected = true;
            });
            // The input page's regulator tabs are shown in this window's ccRegulatorTabs host.
            ccRegulatorTabs.Content = frmInput.contentRegulator.Tabs;
            // The amplifier pages reach the main window's selection through NpaHost.
            NpaHost.Inst.FocusUpdated += (s, refresh) => DispatcherInvoke(() =>
            {
                // Every focus update re-marks the selected device item; when refresh is true the
                // strips are also reloaded through RefreshData.
                RefreshDevItemState();
                if (refresh)
                    RefreshData();
            });

            // Ten ticks of 10 ms make one wheel step, so a wheel scroll glides over about 100 ms
            // (see ScrollTimer_Tick).
            scrollTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(10) };
            scrollTimer.Tick += ScrollTimer_Tick;
            // Polls levels every 500 ms; VUTm_Elapsed decides on each tick whether there is
            // anything to read.
            VUTm = new System.Timers.Timer(500);
            VUTm.Elapsed += VUTm_Elapsed;
            // Every second raises ReadVUChanged on the UI thread, so its subscribers can touch
            // controls directly.
            ReadTm = new System.Timers.Timer(1000);
            ReadTm.Elapsed += (s, e) => DispatcherInvoke(() => ReadVUChanged?.Invoke());
            // Created stopped; OnlinTestModeChanged starts it only while the current device is
            // listed as online in TcpOpr.OnlineTestList.
            OnlineTestTm = new System.Timers.Timer(1000);
            OnlineTestTm.Elapsed += OnlineTestTm_Elapsed;
            // WorkerReportsProgress must be true for ReportProgress to be allowed, since
            // ProgressChanged is attached.
            bStByChangeWorker = new BackgroundWorker { WorkerReportsProgress = true };
            bStByChangeWorker.DoWork += bStByChangeWorker_DoWork;
            bStByChangeWorker.ProgressChanged += bStByChangeWorker_ProgressChanged;
            bStByChangeWorker.RunWorkerCompleted += bStByChangeWorker_RunWorkerCompleted;
            frmFIR_In.MaxClick += frmFIR_In_MaxClick;
            frmFIR_GPA.MaxClick += frmFIR_GPA_MaxClick;
            frmFIR_Out.MaxClick += frmFIR_Out_MaxClick;

            // DevReconnect shares the online handler, so a reconnect shows the device item as
            // online and enabled again.
            DataReceive.OnLineState += DataReceive_OnLineState;
            TcpOpr.DevReconnect += DataReceive_OnLineState;
            // An offline notice only changes the item's text; unlike the lock-status handler it
            // leaves the item enabled.
            TcpOpr.DevOffLine += key => DispatcherInvoke(() =>
            {
                var item = GetDevItem(key);
                if (item != null)
                    item._deviceState.Text = GetText("DeviceOffline");
            });
            // The work-mode reply is marshalled here because DataReceive_ReadWorkModeEvents
            // touches the designer's controls directly.
            DataReceive.PresetValidGet += DataReceive_PresetValidGet;
            DataReceive.ReadWorkModeEvents += (key, err) => DispatcherInvoke(() => DataReceive_ReadWorkModeEvents(key, err));
            DataReceive.ReadStByActEvents += DataReceive_ReadStByActEvents;
            DataReceive.ReadChannelGain += g => DispatcherInvoke(UpdateGain);
            DataReceive.ReadNameEvent += ReadNameEvent;
            DataReceive.ReadJointTestParam += DataReceive_ReadJointTestParam;
            DataReceive.ReadRemoteCtrl += DataReceive_ReadRemoteCtrl;
            DataReceive.DeviceLockGetStatus += DataReceive_DeviceLockGetStatus;
            CSysMess.CurDeviceChanged += CSysMess_CurDeviceChanged;
            CSysMess.CurDMChanged += CSysMess_CurDMChanged;
            // Two handlers on the same event run in subscription order: first the main window
            // starts the full data read and enables the item, then the three FIR pages take the
            // finished device.
            DevDataHelper.ReadDevFinished += rel => DispatcherInvoke(() => DevDataHelper_ReadDevFinished(rel));
            DevDataHelper.ReadDevFinished += rel => DispatcherInvoke(() =>
            {
                frmFIR_In.Inst_ReadDevFinished(rel);
                frmFIR_GPA.Inst_ReadDevFinished(rel);
                frmFIR_Out.Inst_ReadDevFinished(rel);
            });
            DevDataHelper.Refrshed += rel => DispatcherInvoke(() => DevDataHelper_Refrshed(rel));
            // A PresentationSource exists only once the window has a Win32 handle, which is why
            // the handle is taken in SourceInitialized rather than here.
            SourceInitialized += (s, e) => HwndSource = (HwndSource)PresentationSource.FromVisual(this);

            // The language, theme, help and new-device menus are built before SetLanguage writes
            // the texts; the timers start last, when everything they touch exists.
            InitLanguage();
            InitThemes();
            InitHelpFile();
            InitNewDevices();
            SetLanguage();
            VUTm.Start();
            ReadTm.Start();
        }

        /// <summary>The local settings discovery hands on.</summary>
        public static AppConfigMag _appConfigMag = new AppConfigMag();
        /// <summary>The device the window operates on, and the preset services.</summary>
        public static DevOprInfo DevOprInfo { get; } = new DevOprInfo();
        /// <summary>Registration of found devices.</summary>
        public DeviceHelper DeviceHelper { get; } = new DeviceHelper();

        /// <summary>Finds the devices on the network (BiultNet.Refresh); each answer is listed by LoadCombin.</summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Each click starts a separate scan with its own BiultNet; its Finished event runs
            // Bn_Finished.
            var net = new BiultNet(this) { _scanTotalTime = 3000 };
            net.Finished += Bn_Finished;
            net.Refresh();
        }

        /// <summary>
        /// Lists each device of DevRelated that has no item yet (name, model image, offline until it connects);
        /// a click on an item makes its device the current one.
        /// </summary>
        public void LoadCombin()
        {
            // Iterates a copy of DevRelated, so entries added meanwhile do not break the loop. A
            // device that already has an item is skipped, so repeated calls add only new devices.
            foreach (var rel in DevRelated.ToList())
            {
                if (_deviceMap.ContainsKey(rel.Guid))
                    continue;
                // A new item starts enabled with the offline text; DataReceive_OnLineState
                // switches it to online when the device connects.
                var item = new DeviceItem { DevRel = rel, Guid = rel.Guid, IsEnabled = true };
                var text = new StackPanel();
                text.Children.Add(new TextBlock { Text = rel.DeviceName });
                text.Children.Add(item._deviceState);
                item.Content = text;
                // A click makes this item's device the current one: CurMess is set first and
                // CurDevRel second, and CSysMess's change event then rebinds the strips through
                // CSysMess_CurDeviceChanged.
                item.Click += (s, e) =>
                {
                    CSysMess.CurMess = rel.Mess;
                    CSysMess.CurDevRel = rel;
                };
                // The name TextBlock must stay the first child of the item's panel, because
                // ReadNameEvent casts Children[0] to TextBlock to show a device's new name.
                _deviceMap[rel.Guid] = item;
                NpaHost.Inst.rlRelatedList.Add(rel);
                stpDevices.Children.Add(item);
                item.SetImageFh(CSysMess.GetModeImg(rel.ModelID));
                item._deviceState.Text = GetText("DeviceOffline");
            }
        }

        /// <summary>title with the program's version ("title V1.2.3.4").</summary>
        public string TitleVersion(string title)
        {
            return title.Split(new[] { " V" }, StringSplitOptions.None)[0] + " V" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>Runs action on the window's thread.</summary>
        public void DispatcherInvoke(Action action)
        {
            // On the UI thread the action runs inline; from any other thread Dispatcher.Invoke is
            // synchronous, so the calling thread waits until the UI thread has run the action.
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.Invoke(action);
        }

        /// <summary>The device item selected in the device list (the current device).</summary>
        public DeviceItem SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; }
        }

        /// <summary>The project has changes not saved: the title shows the file with a "*".</summary>
        public bool IsModified
        {
            get { return isModified; }
            set
            {
                // Example: CurrentPath "C:\p\show.plt" with value true gives "show.plt *"; with an
                // empty path the title becomes " *" or "". Reset_txtArchiveName clears the mark
                // after a successful save.
                isModified = value;
                txtArchiveName.Text = (string.IsNullOrEmpty(CurrentPath) ? "" : Path.GetFileName(CurrentPath)) + (value ? " *" : "");
            }
        }

        public DeviceItem GetDevItem(string guid)
        {
            // A null guid returns null without a lookup, since a ConcurrentDictionary throws on a
            // null key.
            DeviceItem item = null;
            if (guid != null)
                _deviceMap.TryGetValue(guid, out item);
            return item;
        }

        /// <summary>Marks the item of the current device selected and the others not.</summary>
        public void RefreshDevItemState()
        {
            // Compares by reference with SelectedItem, so at most one item is marked, and none
            // when SelectedItem is null.
            foreach (var item in _deviceMap.Values)
                item.IsSelected = item == SelectedItem;
        }

        /// <summary>Closes the sessions of all devices.</summary>
        public void OfflineDevice()
        {
            // Enumerating a ConcurrentDictionary's keys tolerates items added meanwhile; the
            // items' state text is not changed here.
            foreach (var key in _deviceMap.Keys)
                OfflineDevice(key);
            RefreshDevItemState();
        }

        /// <summary>Closes the session of one device.</summary>
        public void OfflineDevice(string key)
        {
            TcpOpr.CloseTCP(key);
        }

        /// <summary>Reads the levels of the current device's strips while ReadVU is on.</summary>
        private void VUTm_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The item belongs to the window's thread, so its GUID is read there.
            string guid = null;
            // The UI thread may be busy, so this timer thread can wait here; because the timer
            // repeats every 500 ms, other ticks can start meanwhile on other pool threads.
            DispatcherInvoke(() => guid = SelectedItem?.GUID);
            // Nothing is read while either reading flag is off, when no device is selected, or
            // when TcpOpr has no socket for the selected device.
            if (!ReadVU || !ReadGain || guid == null || !TcpOpr.SocketList.ContainsKey(guid))
                return;
            // One gain request per strip key, 32 in all, each marshalled to the UI thread by
            // DataReceive_ReadChannelGain; the VU read below then starts from the timer thread.
            foreach (var chan in _gainControlMap.Keys)
                DataReceive_ReadChannelGain(guid, chan);
            DataReceive.AsyncReadVu(guid);
        }

        /// <summary>Moves the strips' view a step from startPos toward endPos per tick (the wheel).</summary>
        private void ScrollTimer_Tick(object sender, EventArgs e)
        {
            // Linear steps over ten ticks: with startPos 100 and endPos 220, tick 1 scrolls to
            // 112, tick 5 to 160 and tick 10 to 220, then the timer stops.
            timerCnt++;
            double pos = startPos + (endPos - startPos) * timerCnt / 10.0;
            bsvIn.ScrollToHorizontalOffset(pos);
            if (timerCnt >= 10)
                scrollTimer.Stop();
        }

        /// <summary>The page shown in the pages' area (a FrmBase), or null.</summary>
        public FrameworkElement GetCurFrm()
        {
            // Looks for a visible page in mainGrid first and then in grdBigCenter; only the
            // Visibility property is compared, not whether a parent hides the page.
            return mainGrid.Children.OfType<FrmBase>().FirstOrDefault(f => f.Visibility == Visibility.Visible)
                ?? grdBigCenter.Children.OfType<FrmBase>().FirstOrDefault(f => f.Visibility == Visibility.Visible);
        }

        /// <summary>The grid shown in the pages' area (home, center control), or null.</summary>
        public FrameworkElement GetCurGrid()
        {
            // Checks the home grid, the center-control grid and the DIF440 layout in that order;
            // each must be a Grid for the cast, and an empty grid counts as not shown.
            return new FrameworkElement[] { grdHomepage, grdBigCenter, mainGrid_DIF440 }.FirstOrDefault(g => g.Visibility == Visibility.Visible && ((Grid)g).Children.Count > 0);
        }

        /// <summary>Hides every page and grid of the pages' area of window w.</summary>
        public void ResetframGridVisibility(FrameworkElement w)
        {
            // Only direct children of mainGrid are touched; Hidden keeps their layout space,
            // unlike Collapsed.
            foreach (UIElement child in mainGrid.Children)
                if (child is FrmBase || child == grdBigCenter || child == grdHomepage || child == mainGrid_DIF440)
                    child.Visibility = Visibility.Hidden;
        }

        /// <summary>The home grid to show (grid itself), after hiding the other layout.</summary>
        private FrameworkElement UpdateVisibilityRoader(Grid grid)
        {
            // Only mainGrid_DIF440's visibility is set here; the grid passed in is returned
            // unchanged for the caller to show.
            mainGrid_DIF440.Visibility = grid == mainGrid_DIF440 ? Visibility.Visible : Visibility.Hidden;
            return grid;
        }

        /// <summary>A click on the window's top area while it is normal keeps the window's size as it is.</summary>
        private void UpArrowMaxMinMethod()
        {
            OriWidth = ActualWidth;
            OriHeight = ActualHeight;
        }

        /// <summary>The gain strip of a channel (input n: gainIn n, output n: gainOut n).</summary>
        private GainControl getCurGain(Tuple<SystemChannelType, int> chan)
        {
            // Item2 is zero-based: (Output, 3) gives "gainOut3", which the constructor keys as
            // "OUT4". Returns null when no element has that name or it is not a GainControl.
            return FindName((chan.Item1 == SystemChannelType.Input ? "gainIn" : "gainOut") + chan.Item2) as GainControl;
        }

        /// <summary>Leaves the GPA / delay setting: its masks go and the pages show again.</summary>
        public void EndDelayTime()
        {
            settingGPA = false;
            settingALDelay = false;
            GPA_MaskLayerGrid.Visibility = Visibility.Hidden;
            MaskGPALayer.Visibility = Visibility.Hidden;
        }

        /// <summary>Asks whether the file opens as a preset of the current device (yes) or as the scenes of all devices (no).</summary>
        private bool IsPromptPreAction()
        {
            // Yes gives true (preset of the current device); any other answer gives false.
            return MessageBox.Show(GetText("deviceSyncMes"), GetText("Open"), MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        /// <summary>The strips and pages show the current device's model again.</summary>
        public void RefreshData()
        {
            // Callable from any thread, because the strip update is marshalled onto the UI thread.
            DispatcherInvoke(UpdateGain);
        }

        /// <summary>The strips and the home page show the names of the current device's channels (ProjectFile.ChannelName).</summary>
        private void ShowChannelNames()
        {
            // Each strip asks ProjectFile.ChannelName for its key ("IN3", "OUT12") on the current
            // device, which can still be null when no device is chosen.
            foreach (var gc in _gainControlMap)
                gc.Value.ChannelName = ProjectFile.ChannelName(CSysMess.CurMess, gc.Key);
            homepage.ResetChannelName();
        }

        /// <summary>Ctrl + the current device family's key (App.config ShortKey, AMPShortKey for amplifiers) opens the device management.</summary>
        private void HotKeys()
        {
            // Devices count as amplifiers only when a current device exists and CSysMess reports
            // NPA or AMP; with no device the general ShortKey is used.
            bool isAmp = CSysMess.CurMess != null && (CSysMess.IsNPA || CSysMess.IsAMPDevice);
            Key key = KeyInterop.KeyFromVirtualKey(HotKeyCode.For(isAmp, ShortKey, AMPShortKey));
            // The command, its binding and the key binding are created once; later calls only
            // change the key, so the window never holds two of these shortcuts.
            if (hotKeyBinding == null)
            {
                var open = new RoutedCommand();
                CommandBindings.Add(new CommandBinding(open, (s, e) => btnDeviceManage_Click(s, e)));
                hotKeyBinding = new KeyBinding(open, key, ModifierKeys.Control);
                InputBindings.Add(hotKeyBinding);
            }
            hotKeyBinding.Key = key;
        }

        /// <summary>The online test reads run while the current device is online.</summary>
        private void OnlinTestModeChanged()
        {
            // TryGetValue with an out bool starts the timer only when the device has an entry and
            // it is true; every other case stops it. OnlineTestTm_Elapsed reads SelectedItem.GUID,
            // and a change to no device stops the timer through this method.
            string key = SelectedItem?.GUID;
            if (key != null && TcpOpr.OnlineTestList.TryGetValue(key, out bool online) && online)
                OnlineTestTm.Start();
            else
                OnlineTestTm.Stop();
        }

        /// <summary>A DIF440 device is added like any other, and the DIF440 home layout shows it.</summary>
        private void btnNewDevice440_Click(object sender, RoutedEventArgs e)
        {
            btnNewDevice_Click(sender, e);
            btnHome_DIF440.IsSelected = true;
        }

        /// <summary>The center control takes the pages' area: no page of the side bar stays selected.</summary>
        private void StByMenuGroup()
        {
            foreach (var btn in stpFunTab.Children.OfType<SelectableButton>())
                btn.IsSelected = false;
        }

        /// <summary>A button of the side bar becomes the selected one; its IsSelectedChanged opens its page.</summary>
        private void SideBar_Click(object sender, RoutedEventArgs e)
        {
            foreach (var btn in stpFunTab.Children.OfType<SelectableButton>())
                btn.IsSelected = btn == sender;
        }

        /// <summary>The language, theme and help entries of the System menu.</summary>
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            // Both language items have GroupName "English", the theme items have SignImage1, and
            // any other item is a help entry opened as a PDF by its Name.
            var item = (Item)sender;
            if (item.GroupName == "English")
            {
                // The language is loaded before SysLang and the EN flag change, so SetLanguage
                // below reads the new texts.
                AppHelper.Language.Instance().Load(item.Name);
                CSysMess.SysLang = item.Name;
                EN.IsSelected = item.Name == "en_US";
                SetLanguage();
            }
            else if (item.SignImage1 != null)
            {
                // The theme is the one whose PathList holds this item's image path; when none
                // matches the theme stays, but ForceRefreshUI is still raised.
                AppThemes.CurrentTheme = AppThemes.AppThemeMap.Values.FirstOrDefault(t => t.PathList.ContainsValue(item.SignImage1)) ?? AppThemes.CurrentTheme;
                ForceRefreshUI?.Invoke();
            }
            else
            {
                // Example: the help item "User Manual" opens "<program folder>\User Manual.pdf"
                // with its associated program; when the file is missing an error popup shows the
                // full path.
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, item.Name + ".pdf");
                if (File.Exists(file))
                    Process.Start(file);
                else
                    PopupCtrl.Form.POP(file, PopupCtrl.PopupType.Error);
            }
        }

        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            // With no related info the selection becomes null and the NPA focus list stays empty.
            SelectedItem= this.GetDevItem(rel?.Guid);
            NpaHost.Inst.focusList.Clear();
            if (rel != null)
                NpaHost.Inst.focusList.Add(rel);
            RefreshDevItemState();
            var _dm = CSysMess.CurMess;
            // The gain strips show the current device: its model (Tag), its entry (DataContext) and their channel
            // ("IN3": input strip "3"), then its gains and switches.
            if (dm != null)
                foreach (var gc in _gainControlMap)
                {
                    // Tag, DataContext, Channel and ChannelType are set before ControlDataContext,
                    // because GetChannelData reads the strip's Channel and ChannelType; then gain
                    // and buttons load from dm.
                    gc.Value.Tag = dm;
                    gc.Value.DataContext = rel;
                    // TrimStart drops every leading I, N, O, U or T: "OUT12" gives "12" and "IN3"
                    // gives "3".
                    gc.Value.Channel = gc.Key.TrimStart('I', 'N', 'O', 'U', 'T');
                    gc.Value.ChannelType = gc.Key.StartsWith("IN") ? ControlType.In : ControlType.Out;
                    gc.Value.ControlDataContext = dm.inPut.GetChannelData(gc.Value.Channel, gc.Value.ChannelType);
                    gc.Value.UpdateGain(dm);
                    gc.Value.UpdateButton(dm);
                }
            // After the strips, the names, the shortcut and the online-test timer follow the new
            // device, in that order.
            this.ShowChannelNames();
            this.HotKeys();
            this.OnlinTestModeChanged();
        }

        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            // A change of the current device's model only reloads the strips, unlike
            // CSysMess_CurDeviceChanged, which also rebinds them.
            this.RefreshData();
        }

        /// <summary>
        /// 设备上线状态
        /// </summary>
        /// <param name="key">devGuid</param>
        private void DataReceive_OnLineState(string key)
        {
            //修改UI需要切换线程
            this.DispatcherInvoke(() =>
            {
                // The item is enabled again here, which undoes the disabling done by
                // DataReceive_DeviceLockGetStatus.
                DeviceItem item;
                this._deviceMap.TryGetValue(key, out item);
                if (item != null)
                {
                    item._deviceState.Text = this.GetText("DeviceOnline");
                    item.IsEnabled = true;
                    RefreshDevItemState();
                }
            });
        }
        private void DevDataHelper_Refrshed(DevRelatedInfo related)
        {
            // Looked up by related.DevGuid; a device without an item is ignored.
            if(_deviceMap.ContainsKey(related.DevGuid))
            {
                var dev = _deviceMap[related.DevGuid];
                dev.SetImageFh(CSysMess.GetModeImg(related.ModelID));
            }
        }
        private void DevDataHelper_ReadDevFinished(DevRelatedInfo rel)
        {
            // The device's full data read starts first, then its item is enabled and marked, then
            // the name read is requested.
            DataReceive.AsyncReadDevData(rel);
            DeviceItem item;
            this._deviceMap.TryGetValue(rel.DevGuid, out item);
            if (item != null)
                item.IsEnabled = true;
            this.RefreshDevItemState();
            DataReceive.AsyncReadPre0CallName(rel.DevGuid);
        }
        /// <summary>
        /// 分别读取左右声道交叉/ 策略数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="joint"></param>
        private void DataReceive_ReadJointTestParam(ProJointTestParmaStatusRead joint)
        {
            this.DispatcherInvoke(() =>
            {
                // Strategy data is stored only while the virtual network page is the page shown;
                // at other times the message is dropped.
                FrmVirtualNetwork front_frmVT = MainWindow.Form.GetCurFrm() as FrmVirtualNetwork;
                if (front_frmVT != null)
                {
                    FrmVirtualNetwork frmVT = front_frmVT;
                    // The branches are checked left, right, mono: a message that carries both a
                    // left and a right strategy updates only the left.
                    if (joint.L_strategy != null)//左声道策略数据
                    {
                        ComWave12.WareSpecAndPara wareSpecAndPara = new ComWave12.WareSpecAndPara();

                        wareSpecAndPara.Wn = joint.L_wn;
                        wareSpecAndPara.bandWidth = joint.L_bandWidth;
                        wareSpecAndPara.bandWidth2 = joint.L_bandWidth2;
                        wareSpecAndPara.lowGain = joint.L_lowGain;
                        wareSpecAndPara.highGain = joint.L_highGain;                      
                        wareSpecAndPara.eqType = joint.L_strategy;
                        wareSpecAndPara.WaveType = (ComWave12.WaveType)joint.L_waveType;

                        StrategyTools.L_wareSpecAndPara = wareSpecAndPara;
                    }
                    else if(joint.R_strategy != null)//右声道策略数据
                    {
                        ComWave12.WareSpecAndPara wareSpecAndPara = new ComWave12.WareSpecAndPara();

                        wareSpecAndPara.Wn = joint.R_wn;
                        wareSpecAndPara.bandWidth = joint.R_bandWidth;
                        wareSpecAndPara.bandWidth2 = joint.R_bandWidth2;
                        wareSpecAndPara.lowGain = joint.R_lowGain;
                        wareSpecAndPara.highGain = joint.R_highGain;
                        wareSpecAndPara.eqType = joint.R_strategy;
                        wareSpecAndPara.WaveType = (ComWave12.WaveType)joint.R_waveType;

                        StrategyTools.R_wareSpecAndPara = wareSpecAndPara;
                    }
                    else if (joint.mono_strategy != null)//单声道策略数据
                    {
                        ComWave12.WareSpecAndPara wareSpecAndPara = new ComWave12.WareSpecAndPara();

                        wareSpecAndPara.Wn = joint.mono_Wn;
                        wareSpecAndPara.bandWidth = joint.mono_bandWidth;
                        wareSpecAndPara.bandWidth2 = joint.mono_bandWidth;
                        wareSpecAndPara.lowGain = joint.mono_lowGain;
                        wareSpecAndPara.highGain = joint.mono_highGain;
                        wareSpecAndPara.eqType = joint.mono_strategy;
                        wareSpecAndPara.WaveType = (ComWave12.WaveType)joint.mono_waveType;

                        StrategyTools.mono_wareSpecAndPara = wareSpecAndPara;
                    }
                }
            });
        }
        /// <summary>
        /// 调用le70 vxp etc.Gain读取方法
        /// </summary>
        /// <param name="key"></param>
        /// <param name="chan"></param>
        private void DataReceive_ReadChannelGain(string key, string chan)
        {
            this.DispatcherInvoke(() =>
            {
                // The asynchronous request is started on the UI thread, and each call waits there
                // for its turn.
                DataReceive.AsyncReadOuptGain(key, chan);
            });
        }

        /// <summary>Turns DSP mode (showDSP) on or off; the button shows it checked while on.</summary>
        private void BtnDsp_Click(object sender, RoutedEventArgs e)
        {
            // Flips the flag and copies the new value to the button in one chained assignment.
            btnDsp.IsChecked = showDSP = !showDSP;
        }

        private void BtnFIRDesigner_Click(object sender, RoutedEventArgs e)
        {
            // In DSP mode the selected device's work mode is requested; the reply reaches
            // DataReceive_ReadWorkModeEvents, which shows its messages on the designer.
            if(showDSP == true)
            {
            DataReadTask dt = new DataReadTask();
            dt.GetWorkMode(this.SelectedItem?.GUID);
            }
            btnFIRDesigner.IsSelected = true;

            // Taken before the designer opens, so it names the page that was showing; "" when none
            // was.
            FirDesignerWorkMode.previousScreen = GetCurFrm()?.Name ?? "";
            // A new designer is made on each click; its generated FIR goes to all three FIR pages.
            frmFIRDesigner = new FrmFIRDesigner();
            frmFIRDesigner.AfterGeneralFir += frmFIR_In.FrmFIRDesigner_AfterGeneralFir;
            frmFIRDesigner.AfterGeneralFir += frmFIR_GPA.FrmFIRDesigner_AfterGeneralFir;
            frmFIRDesigner.AfterGeneralFir += frmFIR_Out.FrmFIRDesigner_AfterGeneralFir;
            this.OpenFrm(sender, frmFIRDesigner);
        }

        private void DataReceive_ReadWorkModeEvents(string key, uint err)
        {
            // Replies for devices other than the selected one, or arriving with no selection, are
            // ignored.
            if (Form.SelectedItem != null)
            {
                if (key == Form.SelectedItem.GUID)
                {
                    // A device missing from WorkModes counts as scope 0.
                    FirDesignerWorkMode.dataScopeIndex = DataReceive.WorkModes.TryGetValue(key, out byte mode) ? mode : 0;
                    // Messages are raised only while the designer's max grid has non-zero width.
                    // frmFIRDesigner is created only by the designer button handler, so a reply
                    // the center-control or input button asked for before that shows nothing.
                    if (frmFIRDesigner == null) return;
                    // Each message appears only while the designer's max grid has nonzero width:
                    // the path message when a path is set, the engineer message when the scope is
                    // nonzero and no path is set.
                    if (String.IsNullOrEmpty(frmFIRDesigner.txblPath.Text) == false && frmFIRDesigner.Grid_MaxGrid.Width != 0)
                    PopupCtrl.Instance().PopUpFIRDesignerMessageDialog(frmFIRDesigner.txblPath.Text, this.GetText("pathMes"), (MessageDialogBtn)7, 4000);
                    if (FirDesignerWorkMode.dataScopeIndex != 0 && String.IsNullOrEmpty(frmFIRDesigner.txblPath.Text) == true && frmFIRDesigner.Grid_MaxGrid.Width != 0)
                    {
                        if (frmFIRDesigner.Grid_MaxGrid.Width != 0)
                            PopupCtrl.Instance().PopUpFIRDesignerMessageDialog(this.GetText("PreviousScreen:") + " " + FirDesignerWorkMode.previousScreen, this.GetText("engineerStatus") + " " + this.GetText("isStartMes"), (MessageDialogBtn)9, 4000);
                    }
                    // The work-mode message appears when the audio-set index is nonzero; index 26
                    // prints "User" where other indexes print their translated text.
                    if (FirDesignerWorkMode.dataAudioSetIndex != 0 && FirDesignerWorkMode.dataAudioSetIndex != 26 && frmFIRDesigner.Grid_MaxGrid.Width != 0)
                    PopupCtrl.Instance().PopUpFIRDesignerMessageDialog(this.GetText("dataScopeTxt") + " " + this.GetText(FirDesignerWorkMode.dataScopeIndex.ToString()) + " " + this.GetText("dataAudioSetTxt") + " " + this.GetText(FirDesignerWorkMode.dataAudioSetIndex.ToString()), this.GetText("wrokeModeMes"), (MessageDialogBtn)8, 3000);
                    else if (FirDesignerWorkMode.dataAudioSetIndex == 26 && frmFIRDesigner.Grid_MaxGrid.Width != 0)
                    PopupCtrl.Instance().PopUpFIRDesignerMessageDialog(this.GetText("dataScopeTxt") + " " + this.GetText(FirDesignerWorkMode.dataScopeIndex.ToString()) + " " + this.GetText("dataAudioSetTxt") + " " + "User", this.GetText("wrokeModeMes"), (MessageDialogBtn)8, 3000);
                }
            }
        }

        private void DataReceive_ReadStByActEvents(string key, uint err)
        {
            // SingleWindow false writes the time into frmScene's title label; true shows it as a
            // popup message over frmSceneOld.
            if (this.SingleWindow == false)
            {
                DataReadTask dt = new DataReadTask();
                // The binding reads SelectedItem.GUID, not the event's key, so a device must be
                // selected here.
                dt.BindData2StByAct(this.SelectedItem.GUID);

                // The retry and fast-change buttons become visible before any text is written.
                frmScene.RetryBtn.Visibility = System.Windows.Visibility.Visible;
                frmScene.fastSceneChangeBtn.Visibility = System.Windows.Visibility.Visible;

                frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes");

                if (Form.SelectedItem != null)
                {
                    if (key == Form.SelectedItem.GUID)
                    {
                        // When the grid holds exactly two children, the two extra titles are
                        // removed before the time is shown.
                        if (frmScene.StByMenuGrid.Children.Count == 2)
                        {
                            frmScene.StByMenuGrid.Children.Remove(frmScene.labStByTitle2);
                            frmScene.StByMenuGrid.Children.Remove(frmScene.labStByTitle3);
                        }

                        // While btnInSt6 is hidden, 150 ms is added to times under a second: 420
                        // shows "570 ms", but 1500 shows "1.5 s" with nothing added.
                        if (frmScene.btnInSt6.Visibility == System.Windows.Visibility.Hidden)
                        {
                            // Below 1000 the time is whole milliseconds; from 1000 it is divided
                            // by 1000.0 and shown in seconds, e.g. 2250 gives "2.25 s".
                            if (_stByChangeTotalTime < 1000)
                                frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes_CostTime") + " " + (_stByChangeTotalTime + 150).ToString() + " " + "ms";
                            else
                            {
                                frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes_CostTime") + " " + _stByChangeTotalTime / 1000.0 + " " + "s";
                            }
                            return;
                        }
                        else
                        {
                            if(_stByChangeTotalTime < 1000)
                                frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes_CostTime") + " " + _stByChangeTotalTime.ToString() + " " + "ms";
                            else
                            {
                                    frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes_CostTime") + " " + _stByChangeTotalTime / 1000.0 + " " + "s";
                            }

                            return;
                           
                        }
                    }
                }

                // For another device, or with no selection, the same removal and time text follow.
                if (frmScene.StByMenuGrid.Children.Count == 2)
                {
                    frmScene.StByMenuGrid.Children.Remove(frmScene.labStByTitle2);
                    frmScene.StByMenuGrid.Children.Remove(frmScene.labStByTitle3);
                }

                if (frmScene.btnInSt6.Visibility == System.Windows.Visibility.Hidden)
                {
                    if (_stByChangeTotalTime < 1000)
                        frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes_CostTime") + " " + (_stByChangeTotalTime + 150).ToString() + " " + "ms";
                    else
                    {
                        frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes_CostTime") + " " + _stByChangeTotalTime / 1000.0 + " " + "s";
                    }

                    return;
                }
                else
                {
                    if (_stByChangeTotalTime < 1000)
                        frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes_CostTime") + " " + _stByChangeTotalTime.ToString() + " " + "ms";
                    else
                    {
                        frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes_CostTime") + " " + _stByChangeTotalTime / 1000.0 + " " + "s";
                    }

                    return;
                }
            }
            else
            {
                // SingleWindow mode shows the same times in popups that close after 5000 ms.
                DataReadTask dt = new DataReadTask();
                dt.BindData2StByAct(this.SelectedItem.GUID);

                if (Form.SelectedItem != null)
                {
                    if (key == Form.SelectedItem.GUID)
                    {
                        // Same rule as the frmScene branch: plus 150 ms below a second while
                        // btnInSt6 is hidden.
                        if(frmSceneOld.btnInSt6.Visibility == System.Windows.Visibility.Hidden)
                        {
                            if (_stByChangeTotalTime < 1000)
                                PopupCtrl.Instance().PopUpMessageDialog(this.GetText("SwitchesBetweenScenes_CostTime") + " " + (_stByChangeTotalTime + 150).ToString() + " " + "ms", (MessageDialogBtn)12, 5000);
                            else
                            {
                                    PopupCtrl.Instance().PopUpMessageDialog(this.GetText("SwitchesBetweenScenes_CostTime") + " " + _stByChangeTotalTime / 1000.0 + " " + "s", (MessageDialogBtn)12, 5000);
                            }
                            return;
                        }
                        else
                        {
                            if (_stByChangeTotalTime < 1000)
                                PopupCtrl.Instance().PopUpMessageDialog(this.GetText("SwitchesBetweenScenes_CostTime") + " " + _stByChangeTotalTime.ToString() + " " + "ms", (MessageDialogBtn)12, 5000);
                            else
                            {
                                    PopupCtrl.Instance().PopUpMessageDialog(this.GetText("SwitchesBetweenScenes_CostTime") + " " + _stByChangeTotalTime / 1000.0 + " " + "s", (MessageDialogBtn)12, 5000);
                            }

                            return;
                        }
                    }
                }

                if(frmSceneOld.btnInSt6.Visibility == System.Windows.Visibility.Hidden)
                {
                    if (_stByChangeTotalTime < 1000)
                        PopupCtrl.Instance().PopUpMessageDialog(this.GetText("SwitchesBetweenScenes_CostTime") + " " + (_stByChangeTotalTime + 150).ToString() + " " + "ms", (MessageDialogBtn)12, 5000);
                    else
                    {
                            PopupCtrl.Instance().PopUpMessageDialog(this.GetText("SwitchesBetweenScenes_CostTime") + " " + _stByChangeTotalTime / 1000.0 + " " + "s", (MessageDialogBtn)12, 5000);
                    }

                    return;
                }
                else
                {
                    if (_stByChangeTotalTime < 1000)
                        PopupCtrl.Instance().PopUpMessageDialog(this.GetText("SwitchesBetweenScenes_CostTime") + " " + _stByChangeTotalTime.ToString() + " " + "ms", (MessageDialogBtn)12, 5000);
                    else
                    {
                            PopupCtrl.Instance().PopUpMessageDialog(this.GetText("SwitchesBetweenScenes_CostTime") + " " + _stByChangeTotalTime / 1000.0 + " " + "s", (MessageDialogBtn)12, 5000);
                    }

                    return;
                }

            }
        }

        /// <summary>
        /// Its handlers are attached in the constructor; no code in this class starts it.
        /// </summary>
        BackgroundWorker bStByChangeWorker;

        /// <summary>
        /// The loops below change nothing themselves: each pass waits on the UI thread to rewrite
        /// the label, and they end only when other code raises _stByChangeTotalTime past 1000 and
        /// then past 27000.
        /// </summary>
        private void bStByChangeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // frmScene's visual tree belongs to the UI thread, so it is changed through the
            // Dispatcher.
            this.Dispatcher.Invoke(() =>
            {
                if (frmScene.StByMenuGrid.Children.Count == 2)
                {
                    frmScene.StByMenuGrid.Children.Remove(frmScene.labStByTitle2);
                    frmScene.StByMenuGrid.Children.Remove(frmScene.labStByTitle3);
                }
            });

            // Below a second the text is in milliseconds, with 150 added while btnInSt6 is hidden.
            while (_stByChangeTotalTime < 1000)
            {
                isChanged = 1;
                this.Dispatcher.Invoke(() =>
                {
                    if (frmScene.btnInSt6.Visibility == System.Windows.Visibility.Hidden)
                        frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes_ChangingTime") + " " + (_stByChangeTotalTime + 150).ToString() + " " + "ms";
                    else
                        frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes_ChangingTime") + " " + _stByChangeTotalTime.ToString() + " " + "ms";
                });
            }

            if (_stByChangeTotalTime >= 1000)
            {
                isChanged = 1;
                // From 1 s to 27 s the text is in seconds with one decimal in the current culture:
                // 2345 gives "2.3" (or "2,3" where a comma is the decimal mark).
                while (_stByChangeTotalTime < 27000)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes_ChangingTime") + " " + (Convert.ToDouble(_stByChangeTotalTime) / 1000.0).ToString("N1", System.Globalization.CultureInfo.CurrentCulture) + " " + "s";

                        {
                                frmScene.labStByTitle.Content = this.GetText("SwitchesBetweenScenes_ChangingTime") + " " + (_stByChangeTotalTime / 1000.0).ToString("N1", System.Globalization.CultureInfo.CurrentCulture) + " " + "s";
                        }
                        
                    });
                }
            }
        }

        private void bStByChangeWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            
        }

        private void bStByChangeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        private void DataReceive_DeviceLockGetStatus(string key, ProDeviceLockStatus status)
        {
            // Only an IsLocked value of 0 acts; any other value leaves the device as it is.
            if (status.IsLocked == 0)
            {
                this.DispatcherInvoke(() =>
                {
                    // The session is closed before the item is marked offline and disabled;
                    // DataReceive_OnLineState enables it again when the device is back online.
                    this.OfflineDevice(key);
                    DeviceItem item;
                    this._deviceMap.TryGetValue(key, out item);
                    if (item != null)
                    {
                        item._deviceState.Text = this.GetText("DeviceOffline");
                        item.IsEnabled = false;
                        RefreshDevItemState();
                    }
                });
            }
        }

        /// <summary>
        /// 预设有效性 0x51
        /// </summary>
        private void DataReceive_PresetValidGet(string key)
        {
                // The preset data is bound for the selected device, whatever key raised the event;
                // a device must be selected.
                DataReadTask dt = new DataReadTask();
                dt.BindData2PreLP(this.SelectedItem.GUID);
        }

        /// <summary>
        /// 刷新连接
        /// </summary>
        /// <param name="guid"></param>
        public void RefreshLinkData(string guid)
        {
            // Only devices listed in _deviceMap are refreshed.
            if (_deviceMap.ContainsKey(guid))
            {
                var dev = _deviceMap[guid];
                // CenterHelper.threadLock serializes this with other code holding the same lock,
                // so two refreshes never build their BiultNet at once.
                lock (Center.CenterHelper.threadLock)
                {
                    DeviceItem item = this.GetDevItem(guid);
                    if (item == null)
                        return;
                    var dt = new DataReadTask();
                    // The new BiultNet replaces bn, so MoveToChannal's "InputSum2" case reaches
                    // the latest one; Finished later stops monitoring this guid through
                    // Bn_Finished.
                    this.bn = new BiultNet();
                    this.bn.dt = dt;
                    this.bn.Finished += Bn_Finished;
                    this.bn.key = guid;
                    this.bn.Refresh();
                }
            }
        }

        private void DataReceive_ReadRemoteCtrl(string key, ProRemoteCtrl prc)
        {
            // The remote-control state is requested for the selected device, so a device must be
            // selected when this event arrives.
            this.DispatcherInvoke(() =>
            {
                DataReadTask dt = new DataReadTask();
                dt.GetRemoteCtrl(Form.SelectedItem.GUID);
                // A hardware-right value of 0 labels the switch OFF and ON; any other value labels
                // it Unlock and Lock.
                if (prc.IshardRightEnble == 0)
                {
                    btnRemote.switchBtn.OffSwitcBtnToScri = GetText("OFF");
                    btnRemote.switchBtn.OnSwitcBtnToScri = GetText("ON");
                }
                else
                {
                    btnRemote.switchBtn.OffSwitcBtnToScri = GetText("Unlock");
                    btnRemote.switchBtn.OnSwitcBtnToScri = GetText("Lock");
                }
            });
        }

        private void Bn_Finished(BiultNet bn)
        {
            // Stops DevDataOpr's monitoring of the scanned key and writes a trace line.
            DevDataHelper.StopMonitorDev(bn.key);
            Trace.WriteLine("结束读取IO  " + "等待" + this.GetText("DeviceOnline"));
        }

        public void ClearVU()
        {
            // Every strip's VU and range go to 12 and the three total meters are cleared;
            // btn_IsSelectedChanged calls this whenever a side-bar page opens.
            foreach (var key in this.GainControlMap.Keys)
            {
                var gain = this.GainControlMap[key];
                gain.VU_Range = 12;
                gain.VU = 12;
            }
            totalIn.ClearVU();
            totalOut.ClearVU();
            alTotal.ClearVU();
        }

        private void Window_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            //若点击返回桌面，则恢复正常大小，亦或是点击任务栏其他选项时
            if (WindowState == WindowState.Minimized)
            {
                // Minimized windows may only minimize; a normal window may resize again; a
                // maximized window keeps its mode.
                this.ResizeMode = ResizeMode.CanMinimize;
            }
            else
            {
                if (MainWindow.Form.WindowState != WindowState.Maximized)
                {
                    this.ResizeMode = ResizeMode.CanResize;
                }
            }

            // Only left-button releases switch pages, and only after a mouse move has set MoveMode
            // to "".
            if (e.ChangedButton == MouseButton.Left)
            {
                if (this.MoveMode == "")
                {
                    #region 切换窗体
                    // Goes on only when isCursorPosInElement returns true and the click came from
                    // a FrameworkElement.
                    if (e.LeftButton == MouseButtonState.Released && this.isCursorPosInElement(this.frm))
                    {
                        var element = e.OriginalSource as FrameworkElement;
                        if (element == null)
                        {
                            return;
                        }

                        // The first two input and output strips and both totals open the input
                        // page on its Gain tab, instead of a menu button's page.
                        if (element.Name == "gainIn0" || element.Name == "gainIn1" || element.Name == "gainOut0" || element.Name == "gainOut1" || element.Name == "totalIn" || element.Name == "totalOut")
                        {
                            this.btnInput.OnClick();
                            this.frmInput.MoveToFrm("Gain");
                            this.frmInput.contentRegulator.GetGainTabItem().IsSelected = true;
                            this.frmInput.contentRegulator.GetGainTabItem().IsEnabled = true;

                            // Canvas.GetLeft gives NaN when stpFunTab has no Canvas.Left set, and
                            // that NaN is what both widths then receive.
                            this.frmInput.contentRegulator.externalRegGainWidth = Canvas.GetLeft(this.stpFunTab);
                            this.frmInput.contentRegulator.externalRegDelayWidth = Canvas.GetLeft(this.stpFunTab);
                            return;
                        }

                        // Any other click runs the nearest MenuImgButton ancestor's click; a click
                        // outside any menu button does nothing.
                        var menu = element.FindParent<MenuImgButton>();
                        if (menu == null)
                        {
                            return;
                        }

                        menu.OnClick();
                    }
                    #endregion 切换窗体
                }
            }
        }

        private void Window_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Any mouse move over the window makes the next left-button release eligible for page
            // switching.
            this.MoveMode = "";
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            FrmSetting frmConnect = new FrmSetting();
        }
        private void btnSaveFile_Click(object sender, RoutedEventArgs e)
        {
            btnSave_Click(sender, e);
        }

        private void btnPort_Click(object sender, RoutedEventArgs e)
        {
            FrmFirwarePort frmPort = new FrmFirwarePort();
            frmPort.Show();
        }
        private void btnCamera_Click(object sender, RoutedEventArgs e)
        {
            FrmShowCamera Camera = new FrmShowCamera();
            Camera.Show();
        }

        /// <summary>
        /// 修改名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChannelName_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns true only when the dialog accepts; cancel leaves names and the
            // modified mark untouched.
            if (new FrmChannelNames { Owner = this }.ShowDialog() == true)
            {
                IsModified = true;
                // The new names are sent to the current device before the strips and home page
                // show them.
                ProjectFile.SendNames(CSysMess.CurMess);
                ShowChannelNames();
            }
        }
        /// <summary>
        /// 通道管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChannelManage_Click(object sender, RoutedEventArgs e)
        {
            new FrmChannelLink("IN") { Owner = this }.ShowDialog();
        }
        /// <summary>
        /// 通道复制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChannelCopy_Click(object sender, RoutedEventArgs e)
        {
            // The source is the input page's current channel; its filters are copied before the
            // target is asked for.
            string src = FrmBase.InChannel;
            AppCommon.CopyFilter("", CSysMess.CurDevRel, src);
            // The dialog opens prefilled with the source channel; its text on OK names the channel
            // the filters are pasted to.
            var f = new FrmInputText { Owner = this, Text = src };
            // Only a failed paste shows an error; a cancelled dialog pastes nothing and shows
            // nothing.
            if (f.ShowDialog() == true && !AppCommon.PrasteFilter("", CSysMess.CurDevRel, f.Text))
                PopupCtrl.Form.POP(GetText("Failed"), PopupCtrl.PopupType.Error);
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Without a path the click acts as Save As; otherwise the project is written to
            // CurrentPath and the result is reported.
            if (string.IsNullOrEmpty(CurrentPath))
                btnSaveAs_Click(sender, e);
            else if (PcSave(CurrentPath))
            {
                PopupCtrl.Form.POP(GetText("Save") + " " + GetText("Success"), PopupCtrl.PopupType.Succeed);
                Reset_txtArchiveName();
            }
            else
                PopupCtrl.Form.POP(GetText("Save") + " " + GetText("Failed"), PopupCtrl.PopupType.Error);
        }

        public bool PcSave(string path)
        {
            // An empty or null path fails at once without calling AppCommon.
            return !string.IsNullOrEmpty(path) && AppCommon.PcSave(path);
        }

        /// <summary>Saves to CurrentPath, asking for it first where there is none (cancel: isUserCancel).</summary>
        public bool PcSave(ref bool isUserCancel)
        {
            // isUserCancel is set only on cancel and never cleared here, so callers start it
            // false.
            if (string.IsNullOrEmpty(CurrentPath))
            {
                var dialog = new System.Windows.Forms.SaveFileDialog { DefaultExt = "plt", Filter = "*.plt|*.plt", RestoreDirectory = true };
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    isUserCancel = true;
                    return false;
                }
                // The chosen path becomes CurrentPath before the save runs, so it stays even if
                // the save then fails.
                CurrentPath = dialog.FileName;
            }
            return AppCommon.PcSave(CurrentPath);
        }

        public bool OpenProSave(string path, bool b)
        {
            return AppCommon.OpenProSave(path);
        }
        /// <summary>
        /// 另存为
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.DefaultExt = "plt";
            // The filter shows only .plt files, and DefaultExt adds ".plt" when none is typed.
            dialog.Filter = "增益分配器工程文件|*.plt";
            dialog.RestoreDirectory = true;
            dialog.Title = this.GetText("SaveFile");

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // CurrentPath changes as soon as a file is chosen, before the save is attempted.
                this.CurrentPath = dialog.FileName;

                // The task at once hands the save back to the UI thread, so the save runs there
                // after this click handler returns.
                Task.Factory.StartNew(() =>
                {
                    this.DispatcherInvoke(() =>
                    {
                        try
                        {
                            // A false result is turned into an IOException, so a failed save and a
                            // thrown exception reach the same popup.
                            if (!this.PcSave(this.CurrentPath)) throw new IOException(this.CurrentPath);
                            PopupCtrl.Form.POP(this.GetText("Save") + " " + this.GetText("Success"), PopupCtrl.PopupType.Succeed);
                            this.Reset_txtArchiveName();
                        }
                        catch
                        {
                            // OK retries the save once with the same path; the retry's result is
                            // not reported.
                            var r = PopupCtrl.Form.POP(this.GetText("Save") + " " + this.GetText("Failed"), PopupCtrl.PopupType.Error, MessageBoxButton.OKCancel, "Retry");
                            if (r == MessageBoxResult.OK)
                            {
                                this.PcSave(this.CurrentPath);
                            }
                        }
                    }); ;
                });
            }
        }
        /// <summary>
        /// 打开（预设）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // The preset-or-scenes answer is asked first, and it decides the whole flow below.
            bool isPre = this.IsPromptPreAction();

            string strInfo;
            if (isPre)
            {
                strInfo = AppHelper.Language.Instance().GetText("deviceSyncMes");
            }
            else
            {
                strInfo = AppHelper.Language.Instance().GetText("deviceRecallMes");
            }

            // The dialog accepts both .pea and .plt files.
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.DefaultExt = "pea";
            dialog.Filter = "增益分配器工程文件|*.pea;*.plt";
            dialog.RestoreDirectory = true;
            dialog.Title = "打开工程";

            // FileOk runs while the dialog is still open, before ShowDialog returns; any name
            // other than "NewProject.pea" becomes CurrentPath here.
            dialog.FileOk += (o, e1) =>
            {
                if(dialog.FileName == "NewProject.pea")
                {
                    PopupCtrl.Form.POP(this.GetText("Save") + " " + this.GetText("Success"), PopupCtrl.PopupType.Succeed);
                    this.Reset_txtArchiveName();
                }
                else
                {
                    this.CurrentPath = dialog.FileName;
                }
            };
            // Cancel ends here, before any device is paused.
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            // 解决 当文件被占用 【进程无法访问的情况】
            // The devices other than the selected one (all of them when none is selected), taken here on the UI
            // thread: a device item's GUID can't be read from the task.
            var others = this._deviceMap.Keys.Where(k => k != this.SelectedItem?.GUID).ToList();
            // StartNew runs the pause loop on a pool thread so its 500 ms sleeps do not block the
            // UI.
            Task.Factory.StartNew(() =>
            {
                // The background loop sleeps 500 ms per pass and pauses every device except the
                // selected one. It exits once DataReceive reports that all of them are paused
                // (at once when there are none).
                bool flag = false;
                while (flag == false)
                {
                    Thread.Sleep(500);

                    if (isPre == false)
                    {
                        foreach(var guid in others)
                        {
                            DataReceive.SetPause(guid);
                        }
                        
                        // All on an empty list is true, so with no other devices the loop ends
                        // after its first sleep.
                        flag = others.All(DataReceive.IsEnablePause);
                    }
                    else
                    {
                        flag = true;
                    }
                }

                // Opening and reporting happen on the UI thread once pausing is done.
                this.DispatcherInvoke(() =>
                {
                    // A preset opens into the current device and is then saved back to the project
                    // file, asking for a path when there is none; a cancelled save dialog shows
                    // nothing.
                    if (isPre)
                    {
                        if (this.OpenProSave(this.CurrentPath, false))
                        {
                            PopupCtrl.Form.POP(AppHelper.Language.Instance().GetText("presetOpenSuccMes"), PopupCtrl.PopupType.Succeed);
                        }
                        else
                        {
                            PopupCtrl.Form.POP(AppHelper.Language.Instance().GetText("presetOpenFailMes"), PopupCtrl.PopupType.Error);
                        }
                        bool IsUserCancel = false;//保持窗口调出时的状态
                        if (this.PcSave(ref IsUserCancel))
                        {
                            this.Reset_txtArchiveName();
                        }
                        else
                        {
                            if (!IsUserCancel)
                            {
                                PopupCtrl.Form.POP(this.GetText("Save") + " " + this.GetText("Failed"), PopupCtrl.PopupType.Error);
                            }
                        }
                    }
                    else
                    {
                        // A scene file opens for all devices and only the open result is reported.
                        if (this.OpenProSave(this.CurrentPath, false))
                        {
                            PopupCtrl.Form.POP(AppHelper.Language.Instance().GetText("scenesOpenSuccMes"), PopupCtrl.PopupType.Succeed);
                        }
                        else
                        {
                            PopupCtrl.Form.POP(AppHelper.Language.Instance().GetText("scenesOpenFailMes"), PopupCtrl.PopupType.Error);
                        }
                    }


                    // The delay setting and masks are closed and the names reloaded whatever the
                    // open result was.
                    this.EndDelayTime(); //gpa 关闭前向延时后向延时
                    this.GPA_MaskLayerGrid.Visibility = System.Windows.Visibility.Hidden;
                    this.ShowChannelNames();

                    var ct = (this.GetCurFrm() as FrmBase);
                    if (ct != null)
                    {
                        // Removing before adding leaves exactly one subscription even when this
                        // runs again on the same page; frmIsVisibleChanged removes itself once the
                        // page hides.
                        ct.IsVisibleChanged -= this.frmIsVisibleChanged;
                        ct.IsVisibleChanged += this.frmIsVisibleChanged;
                    }

                    // 解决 当文件被占用 【进程无法访问的情况】
                    if (isPre == false)
                    {
                        // Only the devices paused above are resumed, so the selected device is
                        // never paused or resumed here.
                        foreach (var guid in others)
                        {
                            DataReceive.SetResume(guid);
                        }
                    }
                });
            });

        }

        public void UpdateEQ()
        {
            this.frmEQ_In.UpEQRender();
            this.frmEQ_Out.UpEQRender();
        }

        public void UpdateGain()
        {
            // Each of the 32 strips reloads from its current data through SelectedChange.
            foreach (var g in this._gainControlList)
            {
                g.SelectedChange();
            }
        }
        
        public void UpdateGain2()
        {
            // Runs the same SelectedChange pass over all strips as UpdateGain.
            foreach (var g in this._gainControlList)
            {
                g.SelectedChange();
            }
        }

        private void btnLink_Click(object sender, RoutedEventArgs e)
        {
            // With no selection the button does nothing.
            if (SelectedItem != null)
                RefreshLinkData(SelectedItem.GUID);
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The flag is raised first, so code that checks isCloseing sees it before the timers
            // and connections stop.
            isCloseing = true;
            VUTm.Stop();
            ReadTm.Stop();
            OnlineTestTm.Stop();
            TcpOpr.AllTaskClose();
            // Shutdown ends the application whatever its ShutdownMode, closing any other open
            // windows too.
            Application.Current.Shutdown();
        }

        private void btnDisConnect_Click(object sender, RoutedEventArgs e)
        {
            // Closes the selected device's session only; its item text is left to the offline
            // handlers.
            if (SelectedItem != null)
                OfflineDevice(SelectedItem.GUID);
        }

        private void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no device is selected.
            SelectedItem?.Connect();
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            FrmAbout about = new FrmAbout();
            about.Show();
        }

        private void btnHome_DIF440_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
            {
                // The home page is reset to the current device before the layout is chosen.
                homepage.ResetChannel(CSysMess.CurMess);
                homepage.ResetHomePage();
                // Every page and grid in the pages' area is hidden first; the branches below show
                // the layout.
                MainWindow.Form.ResetframGridVisibility(this.frm);

                // With frmmore.btnInst3 selected, the standard gain layout and line view appear
                // even on this DIF440 button, and the method ends.
                if (this.frmmore.btnInst3.IsSelected == true)
                {
                    this.grdMain.Visibility = System.Windows.Visibility.Visible;
                    this.gainGrid.Visibility = System.Windows.Visibility.Visible;
                    this.gainGrid2.Visibility = System.Windows.Visibility.Visible;

                    this.mainGrid.Visibility = System.Windows.Visibility.Hidden;
                    this.mainGrid_DIF440.Visibility = System.Windows.Visibility.Hidden;

                    this.imglogo_grid.Visibility = System.Windows.Visibility.Visible;
                    this.grdHomepage.Visibility = System.Windows.Visibility.Visible;
                    this.GridBackgroundImg.Visibility = System.Windows.Visibility.Hidden;

                    this.bsvInstuline.Visibility = System.Windows.Visibility.Visible;
                    this.bsvInstuline440.Visibility = System.Windows.Visibility.Hidden;

                    return;
                }

                if (this.frmmore.btnInst3.IsSelected == false)
                {
                    // Otherwise the DIF440 layout and its own line view are shown, and the
                    // standard line view is hidden.
                    var ugrid = UpdateVisibilityRoader(this.mainGrid_DIF440);
                    if (ugrid != null)
                    {
                        ugrid.Visibility = System.Windows.Visibility.Visible;
                    }

                    this.grdHomepage.Visibility = System.Windows.Visibility.Visible;
                    this.GridBackgroundImg.Visibility = System.Windows.Visibility.Hidden;

                    this.bsvInstuline.Visibility = System.Windows.Visibility.Hidden;
                    this.bsvInstuline440.Visibility = System.Windows.Visibility.Visible;
                }
            }

        }

        private void btnHome_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
            {
                // Same steps as the DIF440 home, but the final branch shows mainGrid.
                homepage.ResetChannel(CSysMess.CurMess);
                homepage.ResetHomePage();
                MainWindow.Form.ResetframGridVisibility(this.frm);

                if (this.frmmore.btnInst3.IsSelected == true)
                {
                    this.grdMain.Visibility = System.Windows.Visibility.Visible;
                    this.gainGrid.Visibility = System.Windows.Visibility.Visible;
                    this.gainGrid2.Visibility = System.Windows.Visibility.Visible;

                    this.mainGrid.Visibility = System.Windows.Visibility.Hidden;
                    this.mainGrid_DIF440.Visibility = System.Windows.Visibility.Hidden;

                    this.imglogo_grid.Visibility = System.Windows.Visibility.Visible;
                    this.grdHomepage.Visibility = System.Windows.Visibility.Visible;
                    this.GridBackgroundImg.Visibility = System.Windows.Visibility.Hidden;

                    this.bsvInstuline.Visibility = System.Windows.Visibility.Visible;
                    this.bsvInstuline440.Visibility = System.Windows.Visibility.Hidden;

                    return;
                }

                if (this.frmmore.btnInst3.IsSelected == false)
                {
                    // Passing mainGrid hides mainGrid_DIF440, then mainGrid is shown with the
                    // standard line view.
                    var ugrid = UpdateVisibilityRoader(this.mainGrid);
                    if (ugrid != null)
                    {
                        ugrid.Visibility = System.Windows.Visibility.Visible;
                    }

                    this.grdHomepage.Visibility = System.Windows.Visibility.Visible;
                    this.GridBackgroundImg.Visibility = System.Windows.Visibility.Hidden;

                    this.bsvInstuline.Visibility = System.Windows.Visibility.Visible;
                    this.bsvInstuline440.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        private void btn_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // Reacts only when a button becomes selected; the meters are cleared before the page
            // opens.
            if (e.NewValue == true)
            {
                this.ClearVU();
                // The side bar buttons that share this handler open their page.
                var pages = new Dictionary<object, FrmBase>
                {
                    { btnInput, frmInput }, { btnComp_In, frmComp_In }, { btnDelay_In, frmDelay_In },
                    { btnMatrixMix, frmMatrixMix }, { btnMatrixMix1, frmMatrixMix }, { btnMatrixMix3, frmGPAMatrixMix },
                    { btnDeq_Out, frmDEQ }, { btnComp_Out, frmComp_Out }, { btnLimit, frmLimit },
                };
                // Buttons are matched by reference; a sender not in the table, or whose page is
                // still null, opens nothing. btnMatrixMix and btnMatrixMix1 both open
                // frmMatrixMix.
                if (pages.TryGetValue(sender, out FrmBase frm) && frm != null)
                    OpenFrm(sender, frm);
            }
        }

        private void AddDeviceEvents(string key, BaseMode bm, ProDevInf inf)
        {
            
        }

        /// <summary>
        /// Returns null when a device of another mode has no link record; every branch builds its
        /// DataSet with the UserMem manager, whatever DataType it stores.
        /// </summary>
        private DevRelatedInfo AddNewDevice(string newKey, uint devId, string devUint, ProDevInf inf,BaseMode bm)
        {
            // Dif440, Dif440AB and Avb each take their record from a fixed family, so their
            // DataType comes from there, not from the device key.
            DevRelatedInfo related = null;
            // Dif440, Dif440AB and Avb devices use a fixed 64 x 64 link count and version 0. Every
            // other mode takes both from the new device's own link record.
            if (bm.Mode == ModeName.Dif440)
            {
                // Looked up by devId; with no match DataType falls back to UserMem.
                var rel = DevLink.Dif440.GetDataSet().FirstOrDefault(d => d.DevId == devId);
                var dataType = rel == null ? DataSetType.UserMem : rel.DataType;

                related = new DevRelatedInfo()
                {
                    ConnCollect = ConnHelper.BuidensNew("", bm.UseMode == DevUseMode.Ext, bm.Uint),
                    Mode = eMode.MODE_Dif440,
                    DataSet = DataControlFactory.CreateManager(DataSetType.UserMem).DDM,
                    DevGuid = newKey,
                    DevId = devId,
                    DevInf = inf,
                    UseMode = bm.UseMode,
                    Version = 0,
                    DevLinkNuber = new DevOperate.Content.DevLink.BasicUtility.DevLinkNuber() { CN = 64, DN = 64 },
                    DataType = dataType
                };
            }
            else if (bm.Mode == ModeName.Dif440AB)
            {
                var rel = DevLink.Dif440AB.GetDataSet().FirstOrDefault(d => d.DevId == devId);
                var dataType = rel == null ? DataSetType.UserMem : rel.DataType;
                related = new DevRelatedInfo()
                {
                    ConnCollect = ConnHelper.BuidensNew("", bm.UseMode == DevUseMode.Ext, bm.Uint),
                    Mode = eMode.MODE_Dif440AB,
                    DataSet = DataControlFactory.CreateManager(DataSetType.UserMem).DDM,
                    DevGuid = newKey,
                    DevId = devId,
                    DevInf = inf,
                    UseMode = bm.UseMode,
                    Version = 0,
                    DevLinkNuber = new DevOperate.Content.DevLink.BasicUtility.DevLinkNuber() { CN = 64, DN = 64 },
                    DataType = dataType
                };
            }
            else if (bm.Mode == ModeName.Avb)
            {
                // Avb devices take their data type from the Dif430lb family.
                var rel = DevLink.Dif430lb.GetDataSet().FirstOrDefault(d => d.DevId == devId);
                var dataType = rel == null ? DataSetType.UserMem : rel.DataType;

                related = new DevRelatedInfo()
                {
                    ConnCollect = ConnHelper.BuidensNew("", bm.UseMode == DevUseMode.Ext, bm.Uint),
                    Mode = eMode.MODE_AVB,
                    DataSet = DataControlFactory.CreateManager(DataSetType.UserMem).DDM,
                    DevGuid = newKey,
                    DevId = devId,
                    DevInf = inf,
                    UseMode = bm.UseMode,
                    Version = 0,
                    DevLinkNuber = new DevOperate.Content.DevLink.BasicUtility.DevLinkNuber() { CN = 64, DN = 64 },
                    DataType = dataType
                };
            }
            else
            {
                // Other modes need the new device's link record. If there is none, the
                // method returns null and the caller must handle that.
                var rel = DevLink.GetDevLink(newKey);
                if (rel != null)
                {
                    // Example: a record whose TupVersion names a family in which devId is listed
                    // gives that entry's DataType; otherwise UserMem is used.
                    var rel1 = DevLinkAll.GetDevLink(rel.TupVersion).GetDataSet().FirstOrDefault(d => d.DevId == devId);
                    var dataType = rel1 == null ? DataSetType.UserMem : rel1.DataType;
                    // Mode is set to MODE_LE70 for every device outside the three fixed modes.
                    related = new DevRelatedInfo()
                    {
                        ConnCollect = ConnHelper.BuidensNew("", bm.UseMode == DevUseMode.Ext, bm.Uint),
                        Mode = eMode.MODE_LE70,
                        DataSet = DataControlFactory.CreateManager(DataSetType.UserMem).DDM,
                        DevGuid = newKey,
                        DevId = devId,
                        DevInf = inf,
                        UseMode = bm.UseMode,
                        Version = rel.TupVersion,
                        DevLinkNuber = rel.DevLink,
                        DataType = dataType
                    };
                }
            }

            return related;
        }

        private void ReadNameEvent(string key, string devName)
        {
            // The name goes both into CSysMess's related info and into the list item's first
            // TextBlock built by LoadCombin.
            DispatcherInvoke(() =>
            {
                DevRelatedInfo rel;
                if (CSysMess.GuidAndDevRel.TryGetValue(key, out rel))
                    rel.DeviceName = devName;
                var item = GetDevItem(key);
                // Only items whose Content is the StackPanel LoadCombin built are renamed.
                if (item != null && item.Content is StackPanel text)
                    ((TextBlock)text.Children[0]).Text = devName;
            });
        }

        private void btnDeviceManage_Click(object sender, RoutedEventArgs e)
        {
            // Modal: the main window waits until the device management closes.
            FrmDeviceManage frmDvMg = new FrmDeviceManage { Owner = this };
            frmDvMg.ShowDialog();
        }

        /// <summary>
        /// 设置中英文语言
        /// </summary>
        public void SetLanguage()
        {
            #region 读国际化工具
            // The JSON file is read on every call; when it is missing the dictionary stays empty.
            Dictionary<string, string> dicLang = new Dictionary<string, string>();
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"\Languages_en_US.json"))
            {
                string json = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"\Languages_en_US.json");
                dicLang = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            }
            #endregion

            // When the scene popup is shown it is closed with the delay setting; open popups are
            // then closed and reopened at once.
            if (this.ScenesPreshPop != null)
            {
                if (this.ScenesPreshPop.Visibility == Visibility.Visible)
                {
                    this.EndDelayTime(); //gpa 关闭前向延时后向延时
                    this.ScenesPreshPop.Visibility = Visibility.Hidden;
                    this.popNewDevice.IsOpen = false;
                }
                if (this.popNewDevice != null)
                {
                    if (this.popNewDevice.IsOpen == true)
                    {
                        this.popNewDevice.IsOpen = false;
                        this.popNewDevice.IsOpen = true;
                    }
                }
                if (this.popFile != null)
                {
                    if (this.popFile.IsOpen == true)
                    {
                        this.popFile.IsOpen = false;
                        this.popFile.IsOpen = true;
                    }
                }
            }

            // Texts are refreshed only while btnInst0 is selected. English takes texts from the
            // Language service, and any other language reads keys of the form "<EN.Text>:<key>"
            // from the English JSON file, which holds each of them in Chinese, the one other language.
            if (frmmore.btnInst0.IsSelected)
            {
                // English takes each text from GetText; otherwise every key must be in the JSON
                // file, since a missing key throws KeyNotFoundException.
                if(EN.IsSelected)
                {
                    this.btnMin.ToolTip = this.GetText("Minimize");
                    this.btnMax.ToolTip = this.GetText("Restore");
                    this.btnClose.ToolTip = this.GetText("Close");
                    this.ResizeTopLeft.ToolTip = this.GetText("ResizeTopLeft");
                    this.ResizeTop.ToolTip = this.GetText("ResizeTop");
                    this.ResizeTopRight.ToolTip = this.GetText("ResizeTopRight");
                    this.ResizeLeft.ToolTip = this.GetText("ResizeLeft");
                    this.ResizeRight.ToolTip = this.GetText("ResizeRight");
                    this.ResizeBottomLeft.ToolTip = this.GetText("ResizeBottomLeft");
                    this.ResizeBottom.ToolTip = this.GetText("ResizeBottom");
                    this.ResizeBottomRight.ToolTip = this.GetText("ResizeBottomRight");

                    this.btnFile.Text = this.GetText("File");
                    this.btnNewProject.Text = this.GetText("NewProject");
                    this.btnAddDevice.Text = this.GetText("AddDevice");
                    this.btnOpen.Text = this.GetText("Open");
                    this.btnSave.Text = this.GetText("Save");
                    this.btnSaveAs.Text = this.GetText("SaveAs");

                    this.btnDevice.Text = this.GetText("Device");
                    this.btnDeviceManage.Text = this.GetText("DeviceManage");
                    this.btnChannelName.Text = this.GetText("RenameTupName");
                    this.btnChannelCopy.Text = this.GetText("TupMigration");
                    this.btnCenterControl.Text = this.GetText("CenterControl");
                    this.btnCamera.Text = this.GetText("Camera");
                    this.btnGPIO.Text = this.GetText("GPIO");
                    this.btnRemote.Text = this.GetText("RR");

                    this.btnConnection.Text = this.GetText("Connection");
                    this.btnPort.Text = this.GetText("Port");
                    this.btnConnect.Text = this.GetText("Connect");
                    this.btnDisConnect.Text = this.GetText("Disconnect");
                    this.btnConnectAll.Text = this.GetText("ConnectAll");
                    this.btnDisConnectAll.Text = this.GetText("DisconnectAll");
                    this.btnComSetting.Text = this.GetText("condition");

                    this.btnSaveFile.Text = this.GetText("SaveFile");
                    this.btnPreset.Text = this.GetText("Preset");
                    this.btnChannelManage.Text = this.GetText("TupManagement");

                    this.btnSystem.Text = this.GetText("System");
                    this.btnThemes.Text = this.GetText("Themes");
                    this.btnLanguage.Text = this.GetText("Language");
                    this.btnAbout.Text = this.GetText("About");
                    this.btnUpgrade.Text = this.GetText("Upgrade");
                    this.btnHelpFile.Text = this.GetText("HelpFile");
                }
                else
                {
                    // Keys join EN's text, a colon and the text key: with EN.Text "X" the tooltip
                    // reads key "X:Minimize".
                    this.btnMin.ToolTip = dicLang[this.EN.Text + ":" + "Minimize"];
                    this.btnMax.ToolTip = dicLang[this.EN.Text + ":" + "Restore"];
                    this.btnClose.ToolTip = dicLang[this.EN.Text + ":" + "Close"];
                    this.ResizeTopLeft.ToolTip = dicLang[this.EN.Text + ":" + "ResizeTopLeft"];
                    this.ResizeTop.ToolTip = dicLang[this.EN.Text + ":" + "ResizeTop"];
                    this.ResizeTopRight.ToolTip = dicLang[this.EN.Text + ":" + "ResizeTopRight"];
                    this.ResizeLeft.ToolTip = dicLang[this.EN.Text + ":" + "ResizeLeft"];
                    this.ResizeRight.ToolTip = dicLang[this.EN.Text + ":" + "ResizeRight"];
                    this.ResizeBottomLeft.ToolTip = dicLang[this.EN.Text + ":" + "ResizeBottomLeft"];
                    this.ResizeBottom.ToolTip = dicLang[this.EN.Text + ":" + "ResizeBottom"];
                    this.ResizeBottomRight.ToolTip = dicLang[this.EN.Text + ":" + "ResizeBottomRight"];

                    this.btnFile.Text = dicLang[this.EN.Text + ":" + "File"];
                    this.btnNewProject.Text = dicLang[this.EN.Text + ":" + "NewProject"];
                    this.btnAddDevice.Text = dicLang[this.EN.Text + ":" + "AddDevice"];
                    this.btnOpen.Text = dicLang[this.EN.Text + ":" + "Open"];
                    this.btnSave.Text = dicLang[this.EN.Text + ":" + "Save"];
                    this.btnSaveAs.Text = dicLang[this.EN.Text + ":" + "SaveAs"];

                    this.btnDevice.Text = dicLang[this.EN.Text + ":" + "Device"];
                    this.btnDeviceManage.Text = dicLang[this.EN.Text + ":" + "DeviceManage"];
                    this.btnChannelName.Text = dicLang[this.EN.Text + ":" + "RenameTupName"];
                    this.btnChannelCopy.Text = dicLang[this.EN.Text + ":" + "TupMigration"];
                    this.btnCenterControl.Text = dicLang[this.EN.Text + ":" + "CenterControl"];
                    this.btnCamera.Text = dicLang[this.EN.Text + ":" + "Camera"];
                    this.btnGPIO.Text = dicLang[this.EN.Text + ":" + "GPIO"];
                    this.btnRemote.Text = dicLang[this.EN.Text + ":" + "RR"];

                    this.btnConnection.Text = dicLang[this.EN.Text + ":" + "Connection"];
                    this.btnPort.Text = dicLang[this.EN.Text + ":" + "Port"];
                    this.btnConnect.Text = dicLang[this.EN.Text + ":" + "Connect"];
                    this.btnDisConnect.Text = dicLang[this.EN.Text + ":" + "Disconnect"];
                    this.btnConnectAll.Text = dicLang[this.EN.Text + ":" + "ConnectAll"];
                    this.btnDisConnectAll.Text = dicLang[this.EN.Text + ":" + "DisconnectAll"];
                    this.btnComSetting.Text = dicLang[this.EN.Text + ":" + "condition"];

                    this.btnSaveFile.Text = dicLang[this.EN.Text + ":" + "SaveFile"];
                    this.btnPreset.Text = dicLang[this.EN.Text + ":" + "Preset"];
                    this.btnChannelManage.Text = dicLang[this.EN.Text + ":" + "TupManagement"];

                    this.btnSystem.Text = dicLang[this.EN.Text + ":" + "System"];
                    this.btnThemes.Text = dicLang[this.EN.Text + ":" + "Themes"];
                    this.btnLanguage.Text = dicLang[this.EN.Text + ":" + "Language"];
                    this.btnAbout.Text = dicLang[this.EN.Text + ":" + "About"];
                    this.btnUpgrade.Text = dicLang[this.EN.Text + ":" + "Upgrade"];
                    this.btnHelpFile.Text = dicLang[this.EN.Text + ":" + "HelpFile"];
                }
            }
        }

        public virtual string GetText(string key)
        {
            // Every text of this window goes through the Language singleton, so it reflects the
            // language last loaded.
            return AppHelper.Language.Instance().GetText(key);
        }

        private void Window_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // When the cursor check reports true the wheel is left to whatever is under the
            // cursor.
            CursorEnfoce e1 = new CursorEnfoce();
            e1.isCursorPosEnfoced = e1.isCursorPos();

            if (e1.isCursorPosEnfoced == true)
            {
                return;
            }

            // Scrolling needs a selected device.
            if (this.SelectedItem != null)
            {
                var x = e.GetPosition(this);
                // Only a band inside the window scrolls: more than 52 from the left, 185 from the
                // right, 122 from the top and 12 from the bottom. With a 1280-wide window x must
                // lie between 52 and 1095.
                var hit = x.X > 52 && x.X < ActualWidth - 185 && x.Y < ActualHeight - 12 && x.Y > 122;
                if (!hit)
                {
                    return;
                }

                // The input, output, EQ, compressor and matrix pages keep the wheel for
                // themselves, per the comment below.
                var curfrm = MainWindow.Form.GetCurFrm() as FrmBase;
                // Input, output, EQ, compressor and matrix-mix forms scroll
                // themselves, so the main horizontal scroll must not compete with them.
                if (curfrm is FrmInput || curfrm is FrmOutput)
                {
                    return;
                }
                else
                {
                    if (curfrm is FrmDEQ || curfrm is FrmEQ || curfrm is FrmComp || curfrm is FrmMatrixMix)
                    {
                        return;
                    }
                }

                if (e.Delta > 0)
                {
                    this.scrollTimer.Tag = 2;
                }
                else
                {
                    this.scrollTimer.Tag = -2;
                }
                // Restarting the count makes a new wheel step begin its glide from the current
                // offset.
                this.timerCnt = 0;
                this.startPos = this.bsvIn.HorizontalOffset;
                // Wheel away from the user (Delta positive) scrolls left: offset 300 with Delta
                // 120 gives a target of 180.
                this.endPos = this.bsvIn.HorizontalOffset - e.Delta;
                this.scrollTimer.Start();
            }
        }
        #region FIR
        private void btnConnectAll_Click(object sender, RoutedEventArgs e)
        {
            // Each listed device is asked to connect; state changes arrive later through the
            // online events.
            foreach (var key in this._deviceMap.Keys)
            {
                DeviceItem item;
                this._deviceMap.TryGetValue(key, out item);
                if (item != null)
                {
                    item.Connect();
                }
            }
        }

        private void btnDisConnectAll_Click(object sender, RoutedEventArgs e)
        {
            // Sessions close first, then monitoring stops, then no item is left marked.
            this.OfflineDevice();
            this.DevDataHelper.StopMonitor();
            this.RefreshDevItemState();
        }

        private void btnNewProject_Click(object sender, RoutedEventArgs e)
        {
            // An open new-device popup closes before the scene popup toggles.
            if (this.popNewDevice.IsOpen)
            {
                this.popNewDevice.IsOpen = false;
            }

            // Closing the scene popup also ends any GPA or delay setting.
            if (this.ScenesPreshPop.Visibility == System.Windows.Visibility.Hidden)
            {
                this.ScenesPreshPop.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.EndDelayTime(); //gpa 关闭前向延时后向延时
                this.ScenesPreshPop.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void frmALDelayIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only hiding matters: the EQ pages' menus become visible again.
            if ((bool)e.NewValue == true)
                return;

            frmEQ_In.MenuVisibilityGrd.Visibility = Visibility.Visible;
            frmEQ_Out.MenuVisibilityGrd.Visibility = Visibility.Visible;
        }

        private void frmGPAMatrixIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
                return;

            frmEQ_In.MenuVisibilityGrd.Visibility = Visibility.Visible;
            frmEQ_Out.MenuVisibilityGrd.Visibility = Visibility.Visible;
        }

        private void frmIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only hiding matters here: masks go away and the delay setting ends.
            if ((bool)e.NewValue == true)
                return;

            this.FIR_MaskLayerGrid.Visibility = System.Windows.Visibility.Hidden;
            this.GPA_MaskLayerGrid.Visibility = System.Windows.Visibility.Hidden;
            this.FIR_AllAChannel.Visibility = System.Windows.Visibility.Hidden;

            this.EndDelayTime(); //gpa 关闭前向延时后向延时

            // Removes itself from the page GetCurFrm now returns; btnOpen_Click attaches it after
            // opening a file.
            var ct = (this.GetCurFrm() as FrmBase);
            if (ct != null)
            {
                ct.IsVisibleChanged -= this.frmIsVisibleChanged;
            }
        }

        /// <summary>
        /// 双击显示界面,并滚动至合适的滚动条下
        /// </summary>
        /// <param name="channel">通道名称:"Out 1"</param>
        public void MoveToChannal(string channel)
        {
            //选中控件
            this.gainOut0.IsSelected = false;
            // Every output, input and total strip is deselected first, so at most the strip picked
            // below stays selected.
            this.gainOut1.IsSelected = false;
            this.gainOut2.IsSelected = false;
            this.gainOut3.IsSelected = false;
            this.gainOut4.IsSelected = false;
            this.gainOut5.IsSelected = false;
            this.gainOut6.IsSelected = false;
            this.gainOut7.IsSelected = false;
            this.gainOut8.IsSelected = false;
            this.gainOut9.IsSelected = false;
            this.gainOut10.IsSelected = false;
            this.gainOut11.IsSelected = false;
            this.gainOut12.IsSelected = false;
            this.gainOut13.IsSelected = false;
            this.gainOut14.IsSelected = false;
            this.gainOut15.IsSelected = false;

            this.gainIn0.IsSelected = false;
            this.gainIn1.IsSelected = false;
            this.gainIn2.IsSelected = false;
            this.gainIn3.IsSelected = false;
            this.gainIn4.IsSelected = false;
            this.gainIn5.IsSelected = false;
            this.gainIn6.IsSelected = false;
            this.gainIn7.IsSelected = false;
            this.gainIn8.IsSelected = false;
            this.gainIn9.IsSelected = false;
            this.gainIn10.IsSelected = false;
            this.gainIn11.IsSelected = false;
            this.gainIn12.IsSelected = false;
            this.gainIn13.IsSelected = false;
            this.gainIn14.IsSelected = false;
            this.gainIn15.IsSelected = false;

            // The three totals are cleared as well.
            this.alTotal.IsSelected = false;
            this.totalIn.IsSelected = false;
            this.totalOut.IsSelected = false;

            //调用MoveToFrm,完成界面显示
            var ii = this._deviceMap[this.SelectedItem.GUID].SelectedIndex;
            // adc and dac default to channel 0; each case sets the channel of the gain control it
            // selects.
            var adc = Tuple.Create(SystemChannelType.Input, 0);
            // adc and dac start at channel 0; a case that breaks leaves dac at what it set, and
            // the scroll code below uses it.
            var dac = Tuple.Create(SystemChannelType.Output, 0);
            // Each case accepts only certain SelectedIndex values of the selected device's item;
            // on a match it selects the strip, moves to it and returns, otherwise it breaks to the
            // output scroll below. This needs a selected device with an item in _deviceMap.
            switch (channel)
            {
                // Outputs 1 to 8 accept index 19 only.
                case "Output1":
                    dac = Tuple.Create(SystemChannelType.Output, 0);
                    if (ii == 19)
                    {
                        this.gainOut0.IsSelected = true;
                        this.gainOut0.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            // gain.IsSelected = true is the whole else body; this MoveToFrm runs
                            // after it whenever gain is not null.
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        // The break leads to the output scroll below with dac at output 0, which
                        // shows the output grid.
                        break;
                    }
                    return;
                case "Output2":
                    dac = Tuple.Create(SystemChannelType.Output, 1);
                    if (ii == 19)
                    {
                        this.gainOut1.IsSelected = true;
                        this.gainOut1.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Output3":
                    dac = Tuple.Create(SystemChannelType.Output, 2);
                    if (ii == 19)
                    {
                        this.gainOut2.IsSelected = true;
                        this.gainOut2.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Output4":
                    dac = Tuple.Create(SystemChannelType.Output, 3);
                    if (ii == 19)
                    {
                        this.gainOut3.IsSelected = true;
                        this.gainOut3.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Output5":
                    dac = Tuple.Create(SystemChannelType.Output, 4);
                    if (ii == 19)
                    {
                        this.gainOut4.IsSelected = true;
                        this.gainOut4.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Output6":
                    dac = Tuple.Create(SystemChannelType.Output, 5);
                    if (ii == 19)
                    {
                        this.gainOut5.IsSelected = true;
                        this.gainOut5.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Output7":
                    dac = Tuple.Create(SystemChannelType.Output, 6);
                    if (ii == 19)
                    {
                        this.gainOut6.IsSelected = true;
                        this.gainOut6.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Output8":
                    dac = Tuple.Create(SystemChannelType.Output, 7);
                    if (ii == 19)
                    {
                        this.gainOut7.IsSelected = true;
                        this.gainOut7.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                // Outputs 9 to 12 accept indexes 19, 31 and 13.
                case "Output9":
                    dac = Tuple.Create(SystemChannelType.Output, 8);
                    if (ii == 19 || ii == 31 || ii == 13)
                    {
                        this.gainOut8.IsSelected = true;
                        this.gainOut8.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Output10":
                    dac = Tuple.Create(SystemChannelType.Output, 9);
                    if (ii == 19 || ii == 31 || ii == 13)
                    {
                        this.gainOut9.IsSelected = true;
                        this.gainOut9.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Output11":
                    dac = Tuple.Create(SystemChannelType.Output, 10);
                    if (ii == 19 || ii == 31 || ii == 13)
                    {
                        this.gainOut10.IsSelected = true;
                        this.gainOut10.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Output12":
                    dac = Tuple.Create(SystemChannelType.Output, 11);
                    if (ii == 19 || ii == 31 || ii == 13)
                    {
                        this.gainOut11.IsSelected = true;
                        this.gainOut11.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                // Outputs 13 to 16 accept 31 and 13.
                case "Output13":
                    dac = Tuple.Create(SystemChannelType.Output, 12);
                    if (ii == 31 || ii == 13)
                    {
                        this.gainOut12.IsSelected = true;
                        this.gainOut12.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Output14":
                    dac = Tuple.Create(SystemChannelType.Output, 13);
                    if (ii == 31 || ii == 13)
                    {
                        this.gainOut13.IsSelected = true;
                        this.gainOut13.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Output15":
                    dac = Tuple.Create(SystemChannelType.Output, 14);
                    if (ii == 31 || ii == 13)
                    {
                        this.gainOut14.IsSelected = true;
                        this.gainOut14.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Output16":
                    dac = Tuple.Create(SystemChannelType.Output, 15);
                    if (ii == 31 || ii == 13)
                    {
                        this.gainOut15.IsSelected = true;
                        this.gainOut15.SelectedChange();
                        var gain = getCurGain(dac);
                        if (gain == null) return;                        
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                // The first eight inputs accept different index sets with and without DSP mode;
                // DSP mode allows more indexes.
                case "Input1":
                    adc = Tuple.Create(SystemChannelType.Input, 0);
                    // In DSP mode Input1 accepts fourteen indexes; otherwise eight.
                    if (this.showDSP == true)
                    {
                        if (ii == 31 || ii == 0 || ii == 19 || ii == 7 || ii == 26 || ii == 21 || ii == 22 || ii == 23 || ii == 24 || ii == 25 || ii == 29 || ii == 33 || ii == 34 || ii == 13)
                        {
                            this.gainIn0.IsSelected = true;
                            this.gainIn0.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                    else
                    {
                        // Without DSP mode Input1 accepts 0, 19, 21, 22, 23, 24, 29 and 34.
                        if (ii == 0 || ii == 19 || ii == 21 || ii == 22 || ii == 23 || ii == 24  || ii == 29 || ii == 34)
                        {
                            this.gainIn0.IsSelected = true;
                            this.gainIn0.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                case "Input2":
                    // Input2 accepts ten indexes in DSP mode and five without.
                    adc = Tuple.Create(SystemChannelType.Input, 1);
                    if (this.showDSP == true)
                    {
                        if (ii == 31 || ii == 0 || ii == 19 || ii == 7 || ii == 26 || ii == 25 || ii == 29 || ii == 33 || ii == 34 || ii == 13)
                        {
                            this.gainIn1.IsSelected = true;
                            this.gainIn1.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                    else
                    {
                        if (ii == 0 || ii == 19 || ii == 25 || ii == 29 || ii == 34)
                        {
                            this.gainIn1.IsSelected = true;
                            this.gainIn1.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                case "Input3":
                    // Inputs 3 and 4 accept six indexes in DSP mode and only 19 without.
                    adc = Tuple.Create(SystemChannelType.Input, 2);
                    if (this.showDSP == true)
                    {
                        if (ii == 31 || ii == 19 || ii == 7 || ii == 26 || ii == 33 || ii == 13)
                        {
                            this.gainIn2.IsSelected = true;
                            this.gainIn2.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                    else
                    {
                        if (ii == 19)
                        {
                            this.gainIn2.IsSelected = true;
                            this.gainIn2.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                case "Input4":
                    adc = Tuple.Create(SystemChannelType.Input, 3);
                    if (this.showDSP == true)
                    {
                        if (ii == 31 || ii == 19 || ii == 7 || ii == 26 || ii == 33 || ii == 13)
                        {
                            this.gainIn3.IsSelected = true;
                            this.gainIn3.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                    else
                    {
                        if (ii == 19)
                        {
                            this.gainIn3.IsSelected = true;
                            this.gainIn3.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                case "Input5":
                    // Inputs 5 and 6 add 30 and 27 to the DSP set of inputs 3 and 4.
                    adc = Tuple.Create(SystemChannelType.Input, 4);
                    if (this.showDSP == true)
                    {
                        if (ii == 31 || ii == 19 || ii == 7 || ii == 26 || ii == 30 || ii == 33 || ii == 27 || ii == 13)
                        {
                            this.gainIn4.IsSelected = true;
                            this.gainIn4.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                    else
                    {
                        if (ii == 19)
                        {
                            this.gainIn4.IsSelected = true;
                            this.gainIn4.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                case "Input6":
                    adc = Tuple.Create(SystemChannelType.Input, 5);
                    if (this.showDSP == true)
                    {
                        if (ii == 31 || ii == 19 || ii == 7 || ii == 26 || ii == 30 || ii == 33 || ii == 27 || ii == 13)
                        {
                            this.gainIn5.IsSelected = true;
                            this.gainIn5.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                    else
                    {
                        if (ii == 19)
                        {
                            this.gainIn5.IsSelected = true;
                            this.gainIn5.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                case "Input7":
                    // Input7 in DSP mode accepts 19, 7 and 26; Input8 adds 13.
                    adc = Tuple.Create(SystemChannelType.Input, 6);
                    if (this.showDSP == true)
                    {
                        if (ii == 19 || ii == 7 || ii == 26)
                        {
                            this.gainIn6.IsSelected = true;
                            this.gainIn6.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                    else
                    {
                        if (ii == 19)
                        {
                            this.gainIn6.IsSelected = true;
                            this.gainIn6.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                case "Input8":
                    adc = Tuple.Create(SystemChannelType.Input, 7);
                    if (this.showDSP == true)
                    {
                        if (ii == 19 || ii == 7 || ii == 26 || ii == 13)
                        {
                            this.gainIn7.IsSelected = true;
                            this.gainIn7.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                    else
                    {
                        if (ii == 19)
                        {
                            this.gainIn7.IsSelected = true;
                            this.gainIn7.SelectedChange();
                            var gain = getCurGain(adc);
                            if (gain == null) return;
                            else
                                gain.IsSelected = true;
                            this.MoveToFrm(gain);
                        }
                        else
                        {
                            break;
                        }
                    return;
                    }
                case "Input9":
                    // Inputs 9 to 12 accept 19 and 13 whatever the DSP mode.
                    adc = Tuple.Create(SystemChannelType.Input, 8);
                    if (ii == 19 || ii == 13)
                    {
                        this.gainIn8.IsSelected = true;
                        this.gainIn8.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Input10":
                    adc = Tuple.Create(SystemChannelType.Input, 9);
                    if (ii == 19 || ii == 13)
                    {
                        this.gainIn9.IsSelected = true;
                        this.gainIn9.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Input11":
                    adc = Tuple.Create(SystemChannelType.Input, 10);
                    if (ii == 19 || ii == 13)
                    {
                        this.gainIn10.IsSelected = true;
                        this.gainIn10.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Input12":
                    adc = Tuple.Create(SystemChannelType.Input, 11);
                    if (ii == 19 || ii == 13)
                    {
                        this.gainIn11.IsSelected = true;
                        this.gainIn11.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                // Inputs 13 to 16 accept 13 only.
                case "Input13":
                    adc = Tuple.Create(SystemChannelType.Input, 12);
                    if (ii == 13)
                    {
                        this.gainIn12.IsSelected = true;
                        this.gainIn12.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Input14":
                    adc = Tuple.Create(SystemChannelType.Input, 13);
                    if (ii == 13)
                    {
                        this.gainIn13.IsSelected = true;
                        this.gainIn13.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Input15":
                    adc = Tuple.Create(SystemChannelType.Input, 14);
                    if (ii == 13)
                    {
                        this.gainIn14.IsSelected = true;
                        this.gainIn14.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "Input16":
                    adc = Tuple.Create(SystemChannelType.Input, 15);
                    if (ii == 13)
                    {
                        this.gainIn15.IsSelected = true;
                        this.gainIn15.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                // ALSum only selects the total; it neither reloads it nor moves the view.
                case "ALSum":
                    if (ii == 19)
                    {
                        this.alTotal.IsSelected = true;
                    }
                    else
                    {
                        break;
                    }
                    return;
                // MicA to MicD are input strips 12 to 15, VoxA to VoxD strips 8 to 11, and
                // PlayStreamA to PlayStreamD strips 0 to 3; all accept index 19 only.
                case "MicA":
                    adc = Tuple.Create(SystemChannelType.Input, 12);
                    if (ii == 19)
                    {
                        this.gainIn12.IsSelected = true;
                        this.gainIn12.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "MicB":
                    adc = Tuple.Create(SystemChannelType.Input, 13);
                    if (ii == 19)
                    {
                        this.gainIn13.IsSelected = true;
                        this.gainIn13.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "MicC":
                    adc = Tuple.Create(SystemChannelType.Input, 14);
                    if (ii == 19)
                    {
                        this.gainIn14.IsSelected = true;
                        this.gainIn14.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "MicD":
                    adc = Tuple.Create(SystemChannelType.Input, 15);
                    if (ii == 19)
                    {
                        this.gainIn15.IsSelected = true;
                        this.gainIn15.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "VoxA":
                    adc = Tuple.Create(SystemChannelType.Input, 8);
                    if (ii == 19)
                    {
                        this.gainIn8.IsSelected = true;
                        this.gainIn8.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "VoxB":
                    adc = Tuple.Create(SystemChannelType.Input, 9);
                    if (ii == 19)
                    {
                        this.gainIn9.IsSelected = true;
                        this.gainIn9.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "VoxC":
                    adc = Tuple.Create(SystemChannelType.Input, 10);
                    if (ii == 19)
                    {
                        this.gainIn10.IsSelected = true;
                        this.gainIn10.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "VoxD":
                    adc = Tuple.Create(SystemChannelType.Input, 11);
                    if (ii == 19)
                    {
                        this.gainIn11.IsSelected = true;
                        this.gainIn11.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "PlayStreamA":
                    adc = Tuple.Create(SystemChannelType.Input, 0);
                    if (ii == 19)
                    {
                        this.gainIn0.IsSelected = true;
                        this.gainIn0.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "PlayStreamB":
                    adc = Tuple.Create(SystemChannelType.Input, 1);
                    if (ii == 19)
                    {
                        this.gainIn1.IsSelected = true;
                        this.gainIn1.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "PlayStreamC":
                    adc = Tuple.Create(SystemChannelType.Input, 2);
                    if (ii == 19)
                    {
                        this.gainIn2.IsSelected = true;
                        this.gainIn2.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "PlayStreamD":
                    adc = Tuple.Create(SystemChannelType.Input, 3);
                    if (ii == 19)
                    {
                        this.gainIn3.IsSelected = true;
                        this.gainIn3.SelectedChange();
                        var gain = getCurGain(adc);
                        if (gain == null) return;
                        else
                            gain.IsSelected = true;
                            this.MoveToFrm(gain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                // The sums move the view to the input gain grid instead of a strip.
                case "OutputSum":
                    if (ii == 19)
                    {
                        this.totalOut.IsSelected = true;
                        this.totalOut.SelectedChange();
                        var rel = this._deviceMap[this.SelectedItem.GUID].DevRelated;
                        this.MoveToFrm(this.grdInGain);
                    }
                    else
                    {
                        break;
                    }
                    return;
                case "InputSum":
                    // InputSum accepts 31, 19, 7 and 26 in DSP mode and 19 otherwise.
                    if (this.showDSP == true)
                    {
                        if (ii == 31 || ii == 19 || ii == 7 || ii == 26)
                        {
                            this.totalIn.IsSelected = true;
                            this.totalIn.SelectedChange();
                            var rel = this._deviceMap[this.SelectedItem.GUID].DevRelated;
                            this.MoveToFrm(this.grdInGain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                    else
                    {
                        if (ii == 19)
                        {
                            this.totalIn.IsSelected = true;
                            this.totalIn.SelectedChange();
                            var rel = this._deviceMap[this.SelectedItem.GUID].DevRelated;
                            this.MoveToFrm(this.grdInGain);
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                // InputSum2 moves first and selects afterwards, the reverse of the other sums.
                case "InputSum2":
                    if (ii == 19)
                    {
                        var rel = this._deviceMap[this.SelectedItem.GUID].DevRelated;
                        this.MoveToFrm(this.grdInGain);
                        this.totalIn.IsSelected = true;
                        this.totalIn.SelectedChange();
                        // bn must have been set by RefreshLinkData before this case runs.
                        this.bn.changeViewAB = true;
                    }
                    else
                    {
                        break;
                    }
                    return;
            }

            // Both branches run the same steps: pick the output grid of the layout in use and
            // scroll to a neighbour of the dac strip.
            if (ii == 19 || ii == 13 || ii == 31)
            {
                Grid grdOutput = new Grid();
                Grid grdInput = new Grid();
                // When both layouts hold their views the second one wins, since it is checked
                // last; when neither does, grdOutput stays a new empty Grid.
                if (this.grdMainGain.Children.Contains(this.bsvIn))
                {
                    grdOutput = this.bsvOut.GetChildByName<Grid>("grdOutGain");
                    grdInput = this.bsvIn.GetChildByName<Grid>("grdInGain");
                }

                if (this.grdMainGain2.Children.Contains(this.bsvIn2))
                {
                    grdOutput = this.bsvOut2.GetChildByName<Grid>("grdOutGain2");
                    grdInput = this.bsvIn2.GetChildByName<Grid>("gridInGain2");
                }

                // Outputs 0 and 1 only show the grid, without scrolling.
                if (dac.Item2 == 0 || dac.Item2 == 1)
                {
                    this.MoveToFrm(grdOutput);
                    return;
                }

                // Even channels scroll to the next strip, odd ones to the previous: index 4 goes
                // to "gainOut5", index 7 to "gainOut6".
                if (dac.Item2 % 2 == 0)
                {
                    var none2 = dac.Item2 + 1;
                    if (this.grdMainGain.Children.Contains(this.bsvIn))
                    {
                        this.MoveToFrm(grdOutput);
                        var ctl = grdOutput.GetChildByName<FrameworkElement>("gainOut" + none2);
                        ctl.UpdateLayout();
                        // The strip's position is measured inside the output view after a layout
                        // pass, so ActualWidth and the offset are current.
                        var y = ctl.TranslatePointTo(this.bsvOut, new Point(0, 0));
                        // Y is lifted by the scroll timer's interval in milliseconds, 10, so the
                        // strip lands 10 units below the top edge.
                        var point = new Point(ctl.ActualWidth, y.Y - this.scrollTimer.Interval.TotalMilliseconds);
                        this.bsvOut.LineScrollTo(point);
                        return;
                    }

                    // The second layout names its strips "gainOuts" followed by the number.
                    if (this.grdMainGain2.Children.Contains(this.bsvIn2))
                    {
                        this.MoveToFrm(grdOutput);
                        var ctl = grdOutput.GetChildByName<FrameworkElement>("gainOuts" + none2);
                        ctl.UpdateLayout();
                        var y = ctl.TranslatePointTo(this.bsvOut2, new Point(0, 0));
                        var point = new Point(ctl.ActualWidth, y.Y - this.scrollTimer.Interval.TotalMilliseconds);
                        this.bsvOut2.LineScrollTo(point);
                        return;
                    }
                }

                if (dac.Item2 % 2 != 0)
                {
                    // Odd indexes step down one: index 9 gives "gainOut8" (or "gainOuts8").
                    var none1 = dac.Item2 - 1;
                    if (this.grdMainGain.Children.Contains(this.bsvIn))
                    {
                        this.MoveToFrm(grdOutput);
                        var ctl = grdOutput.GetChildByName<FrameworkElement>("gainOut" + none1);
                        ctl.UpdateLayout();
                        var y = ctl.TranslatePointTo(this.bsvOut, new Point(0, 0));
                        var point = new Point(ctl.ActualWidth, y.Y - this.scrollTimer.Interval.TotalMilliseconds);
                        this.bsvOut.LineScrollTo(point);
                        return;
                    }

                    if (this.grdMainGain2.Children.Contains(this.bsvIn2))
                    {
                        this.MoveToFrm(grdOutput);
                        var ctl = grdOutput.GetChildByName<FrameworkElement>("gainOuts" + none1);
                        ctl.UpdateLayout();
                        var y = ctl.TranslatePointTo(this.bsvOut2, new Point(0, 0));
                        var point = new Point(ctl.ActualWidth, y.Y - this.scrollTimer.Interval.TotalMilliseconds);
                        this.bsvOut2.LineScrollTo(point);
                        return;
                    }

                }
            }
            else
            {
                // Outside indexes 19, 13 and 31 the same choice of grid and neighbour applies.
                Grid grdOutput = new Grid();
                Grid grdInput = new Grid();
                if (this.grdMainGain.Children.Contains(this.bsvIn))
                {
                    grdOutput = this.bsvOut.GetChildByName<Grid>("grdOutGain");
                    grdInput = this.bsvIn.GetChildByName<Grid>("grdInGain");
                }

                if (this.grdMainGain2.Children.Contains(this.bsvIn2))
                {
                    grdOutput = this.bsvOut2.GetChildByName<Grid>("grdOutGain2");
                    grdInput = this.bsvIn2.GetChildByName<Grid>("gridInGain2");
                }

                if (dac.Item2 == 0 || dac.Item2 == 1)
                {
                    this.MoveToFrm(grdOutput);
                    return;
                }

                if (dac.Item2 % 2 == 0)
                {
                    var none2 = dac.Item2 + 1;
                    if (this.grdMainGain.Children.Contains(this.bsvIn))
                    {
                        this.MoveToFrm(grdOutput);
                        var ctl = grdOutput.GetChildByName<FrameworkElement>("gainOut" + none2);
                        ctl.UpdateLayout();
                        var y = ctl.TranslatePointTo(this.bsvOut, new Point(0, 0));
                        var point = new Point(ctl.ActualWidth, y.Y - this.scrollTimer.Interval.TotalMilliseconds);
                        this.bsvOut.LineScrollTo(point);
                        return;
                    }

                    if (this.grdMainGain2.Children.Contains(this.bsvIn2))
                    {
                        this.MoveToFrm(grdOutput);
                        var ctl = grdOutput.GetChildByName<FrameworkElement>("gainOuts" + none2);
                        ctl.UpdateLayout();
                        var y = ctl.TranslatePointTo(this.bsvOut2, new Point(0, 0));
                        var point = new Point(ctl.ActualWidth, y.Y - this.scrollTimer.Interval.TotalMilliseconds);
                        this.bsvOut2.LineScrollTo(point);
                        return;
                    }
                }

                if (dac.Item2 % 2 != 0)
                {
                    var none1 = dac.Item2 - 1;
                    if (this.grdMainGain.Children.Contains(this.bsvIn))
                    {
                        this.MoveToFrm(grdOutput);
                        var ctl = grdOutput.GetChildByName<FrameworkElement>("gainOut" + none1);
                        ctl.UpdateLayout();
                        var y = ctl.TranslatePointTo(this.bsvOut, new Point(0, 0));
                        var point = new Point(ctl.ActualWidth, y.Y - this.scrollTimer.Interval.TotalMilliseconds);
                        this.bsvOut.LineScrollTo(point);
                        return;
                    }

                    if (this.grdMainGain2.Children.Contains(this.bsvIn2))
                    {
                        this.MoveToFrm(grdOutput);
                        var ctl = grdOutput.GetChildByName<FrameworkElement>("gainOuts" + none1);
                        ctl.UpdateLayout();
                        var y = ctl.TranslatePointTo(this.bsvOut2, new Point(0, 0));
                        var point = new Point(ctl.ActualWidth, y.Y - this.scrollTimer.Interval.TotalMilliseconds);
                        this.bsvOut2.LineScrollTo(point);
                        return;
                    }

                }

            }
        }

        /// <summary>
        /// 内容切换
        /// </summary>
        /// <param name="vs"></param>
        private void MoveToFrm(FrameworkElement vs)
        {
            // senderSource, set by the last OpenFrm, picks the page opened here; the selected
            // device must have an item in _deviceMap.
            var ii = this._deviceMap[SelectedItem.GUID].SelectedIndex;
            // For most names both branches click the same button; the index matters only for
            // btnDelay_Out, the matrix buttons and btnMatrixMix3.
            if (this.senderSource == "btnPeq_Out")
            {
                if (ii == 19 || ii == 13)
                {
                    this.btnPeq_Out.OnClick();
                }
                else
                {
                    this.btnPeq_Out.OnClick();
                }
            }

            // Outside indexes 19, 13 and 21 the output delay button is also selected and enabled.
            if (this.senderSource == "btnDelay_Out")
            {
                if (ii == 19 || ii == 13 || ii == 21)
                {
                    OpenFrm(this.btnDelay_Out, this.frmDelay_Out);
                    if (this.useEffect)
                    {
                        this.frmDelay_Out.zero.OnClick();
                    }
                }
                else
                {
                    OpenFrm(this.btnDelay_Out, this.frmDelay_Out);
                    if (this.useEffect)
                    {
                        this.frmDelay_Out.zero.OnClick();
                    }
                    btnDelay_Out.IsSelected = true;
                    btnDelay_Out.IsEnabled = true;
                }
            }

            if (this.senderSource == "btnComp_Out")
            {
                if (ii == 19 || ii == 13)
                {
                    this.btnComp_Out.OnClick();
                }
                else
                {
                    this.btnComp_Out.OnClick();
                }
            }

            if (this.senderSource == "btnLimit")
            {
                if (ii == 19 || ii == 13)
                {
                    this.btnLimit.OnClick();
                }
                else
                {
                    this.btnLimit.OnClick();
                }
            }

            if (this.senderSource == "btnOutput")
            {
                this.btnOutput.OnClick();
            }

            if(this.senderSource == "btnDeq_Out")
            {
                if (ii == 19 || ii == 13)
                {
                    this.btnDeq_Out.OnClick();
                }
                else
                {
                    this.btnDeq_Out.OnClick();
                }
            }

            // Indexes 19 and 13 click all three matrix buttons in turn; other indexes open
            // frmMatrixMix directly.
            if (this.senderSource == "btnMatrixMix1" || this.senderSource == "btnMatrixMix2" || this.senderSource == "btnMatrixMix")
            {
                if (ii == 19 || ii == 13)
                {
                    this.btnMatrixMix1.OnClick();
                    this.btnMatrixMix.OnClick();
                    this.btnMatrixMix2.OnClick();
                }
                else
                {
                    OpenFrm(this.btnMatrixMix, this.frmMatrixMix);
                }
            }

            if (this.senderSource == "btnFIR_GPA")
            {
                if (ii == 19 || ii == 13)
                {
                    this.btnFIR_GPA.OnClick();
                }
                else
                {
                    this.btnFIR_GPA.OnClick();
                }
            }

            if (this.senderSource == "btnFIR_Out")
            {
                if (ii == 19 || ii == 13)
                {
                    this.btnFIR_Out.OnClick();
                }
                else
                {
                    this.btnFIR_Out.OnClick();
                }
            }

            if (this.senderSource == "btnComp_Out")
            {
                if (ii == 19 || ii == 13)
                {
                    this.btnComp_Out.OnClick();
                }
                else
                {
                    this.btnComp_Out.OnClick();
                }
            }

            if (this.senderSource == "btnLimit")
            {
                if (ii == 19 || ii == 13)
                {
                    this.btnLimit.OnClick();
                }
                else
                {
                    this.btnLimit.OnClick();
                }
            }

            if (this.senderSource == "btnDelay_In")
            {
                if (ii == 19 || ii == 13 || ii == 21)
                {
                    OpenFrm(this.btnDelay_In, this.frmDelay_In);
                    if (this.useEffect)
                    {
                        this.frmDelay_In.zero.OnClick();
                    }
                }
                else
                {
                    OpenFrm(this.btnDelay_In, this.frmDelay_In);
                    if (this.useEffect)
                    {
                        this.frmDelay_In.zero.OnClick();
                    }
                }
            }

            if (this.senderSource == "btnDeq_In")
            {
                if (ii == 19 || ii == 13)
                {
                    this.btnDeq_In.OnClick();
                }
                else
                {
                    this.btnDeq_In.OnClick();
                }
            }
                
            // Outside indexes 19, 13 and 31 a new FrmGPAMatrixMix is opened instead of the shared
            // frmGPAMatrixMix.
            if(this.senderSource == "btnMatrixMix3")
            {
                if (ii == 19 || ii == 13 || ii == 31)
                {
                    OpenFrm(this.btnMatrixMix3, this.frmGPAMatrixMix);
                }
                else
                {
                    FrmGPAMatrixMix frmGPAMatrixMix = new FrmGPAMatrixMix();
                    OpenFrm(this.btnMatrixMix3, frmGPAMatrixMix);
                }
            }

            if (this.senderSource == "btnPeq_In")
            {
                if (ii == 19 || ii == 13)
                {
                    this.btnPeq_In.OnClick();
                }
                else
                {
                    this.btnPeq_In.OnClick();
                }
            }

            if (this.senderSource == "btnComp_In")
            {
                if (ii == 19 || ii == 13)
                {
                    this.btnComp_In.OnClick();
                }
                else
                {
                    this.btnComp_In.OnClick();
                }
            }

            // Input and output strips 0 to 7 open the regulator's Gain tab, strips 8 to 11 its
            // Delay tab; other elements leave the tab as it is.
            if (vs == this.gainIn0 || vs == this.gainIn1 || vs == this.gainIn2 || vs == this.gainIn3 || vs == this.gainIn4 || vs == this.gainIn5 || vs == this.gainIn6 || vs == this.gainIn7 || vs == this.gainOut0 || vs == this.gainOut1 || vs == this.gainOut2 || vs == this.gainOut3 || vs == this.gainOut4 || vs == this.gainOut5 || vs == this.gainOut6 || vs == this.gainOut7)
            {
                frmInput.MoveToFrm("Gain");
                this.frmInput.contentRegulator.GetGainTabItem().IsSelected = true;
                this.frmInput.contentRegulator.GetGainTabItem().IsEnabled = true;
            }
            else if (vs == this.gainIn8 || vs == this.gainIn9 || vs == this.gainIn10 || vs == this.gainIn11 || vs == this.gainOut8 || vs == this.gainOut9 || vs == this.gainOut10 || vs == this.gainOut11)
            {
                frmInput.MoveToFrm("Delay");
                this.frmInput.contentRegulator.GetDelayTabItem().IsSelected = true;
                this.frmInput.contentRegulator.GetDelayTabItem().IsEnabled = true;
            }


            // Cleared after use, so a later call opens no page unless OpenFrm has set a new name.
            this.senderSource = "";

            // Both are read after the page opening above, so they may name the page just opened.
            var curGrid = MainWindow.Form.GetCurGrid() as Grid;
            var curFrm = MainWindow.Form.GetCurFrm() as FrmBase;

            // Indexes 19 and 13 also swap back from the second layout when no page is shown.
            if (ii == 19 || ii == 13)
            {
                if (MainWindow.Form.SingleWindow == false)
                {
                    // The current grid is hidden whenever one is shown or bsvIn sits in
                    // grdMainGain; only when neither holds are both line views hidden instead.
                    if (!((curGrid == null) && !this.grdMainGain.Children.Contains(this.bsvIn)))
                    {
                        if (curGrid != null)
                            curGrid.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.bsvIn.Visibility = Visibility.Hidden;
                        this.bsvIn2.Visibility = Visibility.Hidden;
                    }
                }

                if (curFrm != null)
                    curFrm.Visibility = Visibility.Hidden;
                else if (curFrm == null && this.bsvIn2.Visibility == Visibility.Visible)
                {
                    this.bsvIn2.Visibility = Visibility.Hidden;
                    this.bsvIn.Visibility = Visibility.Visible;
                    // The glide restarts with the positions of the last wheel scroll.
                    this.scrollTimer.Start();
                }

                // The home view is hidden and the menu's Z order reset in both branches.
                this.bsvHome.Visibility = Visibility.Hidden;
                this.grdMenu.ClearValue(Grid.ZIndexProperty);
            }
            else
            {
                if (MainWindow.Form.SingleWindow == false)
                {
                    if (!((curGrid == null) && !this.grdMainGain.Children.Contains(this.bsvIn)))
                    {
                        if (curGrid != null)
                            curGrid.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.bsvIn.Visibility = Visibility.Hidden;
                        this.bsvIn2.Visibility = Visibility.Hidden;
                    }
                }

                if (curFrm != null)
                    curFrm.Visibility = Visibility.Hidden;

                this.bsvHome.Visibility = Visibility.Hidden;
                this.grdMenu.ClearValue(Grid.ZIndexProperty);
            }

            // The element's position inside svMain decides the vertical offset.
            var pt = vs.TranslatePointTo(this.svMain, new Point(0, 0));
            // Both branches scroll only elements whose parent is a Grid; they differ only in the X
            // passed to LineScrollTo, 0 or 1.
            if (ii != 19 && ii != 13)
            {
                if (vs.Parent as Grid != null)
                {
                    this.bsvIn.LineScrollTo(new Point(0, pt.Y));
                    this.bsvIn.ScrollToVerticalOffset(pt.Y);
                }
            }
            else
            {
                if (vs.Parent as Grid != null)
                {
                    this.bsvIn.LineScrollTo(new Point(1, pt.Y));
                    this.bsvIn.ScrollToVerticalOffset(pt.Y);
                }
            }
        }

        private void OnlineTestTm_Elapsed(object sender, ElapsedEventArgs e)
        {
            // This runs on a timer thread and reads four values for the selected device on each
            // tick, so a selected device must exist while the timer is running.
            // The recording runtimes and the space left have no function code and nothing shows them:
            // only the joint test parameters are read.
            this.opt.ReadJointTestParam(this.SelectedItem.GUID);
        }


        #endregion

        /// <summary>
        /// 打开子菜单
        /// </summary>
        /// <param name="frm"></param>
        private void OpenFrm(object sender, FrmBase frm)
        {
            // The sender's name is stored and later compared against button names in MoveToFrm.
            this.senderSource = (sender as FrameworkElement)?.Name;

            // The FIR tab is shown first, whichever page opens.
            FrmBase frmRemoveFIR = new FrmBase();
            frmInput.MoveToFrm("FIR");
            // The three FIR tabs are emptied and hidden only when isRestorePurge is 0 and
            // isFirAppFault is nonzero.
            if (isRestorePurge == 0)
            {
                if (isFirAppFault != 0)
                {
                    MainWindow.Form.frmInput.contentRegulator.FIR.Header_FrmInFIR = null;
                    MainWindow.Form.frmInput.contentRegulator.FIR.tabItem_FirIn.Content = null;
                    MainWindow.Form.frmInput.contentRegulator.FIR.tabItem_FirIn.Visibility = System.Windows.Visibility.Hidden;
                    frmRemoveFIR = MainWindow.Form.frmInput.contentRegulator.FIR.FrmInFIR;
                    MainWindow.Form.frmInput.contentRegulator.FIR.FrmInFIR = null;
                    frmRemoveFIR = null;

                    MainWindow.Form.frmInput.contentRegulator.FIR.Header_FrmGPAFIR = null;
                    MainWindow.Form.frmInput.contentRegulator.FIR.tabItem_FirGPA.Content = null;
                    MainWindow.Form.frmInput.contentRegulator.FIR.tabItem_FirGPA.Visibility = System.Windows.Visibility.Hidden;
                    frmRemoveFIR = MainWindow.Form.frmInput.contentRegulator.FIR.FrmGPAFIR;
                    MainWindow.Form.frmInput.contentRegulator.FIR.FrmGPAFIR = null;
                    frmRemoveFIR = null;

                    MainWindow.Form.frmInput.contentRegulator.FIR.Header_FrmOutFIR = null;
                    MainWindow.Form.frmInput.contentRegulator.FIR.tabItem_FirOut.Content = null;
                    MainWindow.Form.frmInput.contentRegulator.FIR.tabItem_FirOut.Visibility = System.Windows.Visibility.Hidden;
                    frmRemoveFIR = MainWindow.Form.frmInput.contentRegulator.FIR.FrmOutFIR;
                    MainWindow.Form.frmInput.contentRegulator.FIR.FrmOutFIR = null;
                    frmRemoveFIR = null;
                }
            }
            // Any on-screen keyboard of the input and output pages closes before a page changes.
            frmInput.CloseSubKeyboard();
            frmOutput.CloseSubKeyboard();

            // The GPA masks are hidden before a new page shows; the end of this method sets the
            // masks for it.
            this.GPA_MaskLayerGrid.Visibility = System.Windows.Visibility.Hidden;
            MaskGPALayer.Visibility = System.Windows.Visibility.Hidden;

            // A page shows the selected device (an item of _deviceMap): none is opened before one is selected.
            if (frm != null && SelectedItem != null)
            {

                // The selected device's list index decides the blocking rules below.
                var ii = this._deviceMap[SelectedItem.GUID].SelectedIndex;

                // The drag state resets for every page except the delay and FIR pages.
                if (frm.Name != "frmDelay_In" && frm.Name != "frmDelay_Out" && frm.Name != "frmFIR_In" && frm.Name != "frmFIR_GPA" && frm.Name != "frmFIR_Out")
                    this.frmInput.ResetDrg();

                // For indexes 19, 21, 13 and 31 with btnInst0 selected on a non-LE70 device, the
                // input page is not shown: the button is deselected and disabled, the work mode is
                // requested and the method returns. Each such call attaches one more pair of hover
                // handlers.
                if (frm.Name == "frmInput" && (ii == 19 || ii == 21 || ii == 13 || ii == 31) && this.frmmore.btnInst0.IsSelected && !this.IsLE70)
                {
                    this.btnInput.IsSelected = false;
                    this.btnInput.IsEnabled = false;
                    // While the button is not selected, hovering keeps it disabled.
                    this.btnInput.MouseEnter += (o, e) =>
                    {
                        if (this.btnInput.IsSelected == false)
                        {
                            this.btnInput.IsEnabled = false;
                            return;
                        }
                    };
                    this.btnInput.MouseLeave += (o, e) =>
                    {
                        if (this.btnInput.IsSelected == false)
                        {
                            this.btnInput.IsEnabled = false;
                            return;
                        }
                    };
                    // The work-mode reply reaches DataReceive_ReadWorkModeEvents, which shows it
                    // only while a designer exists.
                    DataReadTask dt = new DataReadTask();
                    dt.GetWorkMode(this.SelectedItem.GUID);
                    return;
                }

                // On an LE70 device the button is blocked only when the device reports a nonzero
                // action model, and the page still opens below.
                if (frm.Name == "frmInput" && (ii == 19 || ii == 21 || ii == 13 || ii == 31) && this.frmmore.btnInst0.IsSelected && this.IsLE70)
                {
                    uint actionModel = 0;
                    WpfApp.Operation.AdaptDevice.GetActModel(this.SelectedItem.GUID, out actionModel);
                    if (actionModel != 0)
                    {
                        this.btnInput.IsSelected = false;
                        this.btnInput.IsEnabled = false;
                        this.btnInput.MouseEnter += (o, e) =>
                        {
                            if (this.btnInput.IsSelected == false)
                            {
                                this.btnInput.IsEnabled = false;
                                return;
                            }
                        };
                        this.btnInput.MouseLeave += (o, e) =>
                        {
                            if (this.btnInput.IsSelected == false)
                            {
                                this.btnInput.IsEnabled = false;
                                return;
                            }
                        };
                    }
                }

                // The input delay page follows the same rule as the input page for non-LE70
                // devices, returning before it shows.
                if (frm.Name == "frmDelay_In" && (ii == 19 || ii == 21 || ii == 13 || ii == 31) && this.frmmore.btnInst0.IsSelected && !this.IsLE70)
                {
                    this.btnDelay_In.IsSelected = false;
                    this.btnDelay_In.IsEnabled = false;
                    this.btnDelay_In.MouseEnter += (o, e) =>
                    {
                        if (this.btnDelay_In.IsSelected == false)
                        {
                            this.btnDelay_In.IsEnabled = false;
                            return;
                        }
                    };
                    this.btnDelay_In.MouseLeave += (o, e) =>
                    {
                        if (this.btnDelay_In.IsSelected == false)
                        {
                            this.btnDelay_In.IsEnabled = false;
                            return;
                        }
                    };
                    return;
                }

                // On LE70 devices only a nonzero action model blocks the delay button, and the
                // page still opens.
                if (frm.Name == "frmDelay_In" && (ii == 19 || ii == 21 || ii == 13 || ii == 31) && this.frmmore.btnInst0.IsSelected && this.IsLE70)
                {
                    uint actionModel = 0;
                    AdaptDevice.GetActModel(this.SelectedItem.GUID, out actionModel);
                    if (actionModel != 0)
                    {
                        this.btnDelay_In.IsSelected = false;
                        this.btnDelay_In.IsEnabled = false;
                        this.btnDelay_In.MouseEnter += (o, e) =>
                        {
                            if (this.btnDelay_In.IsSelected == false)
                            {
                                this.btnDelay_In.IsEnabled = false;
                                return;
                            }
                        };
                        this.btnDelay_In.MouseLeave += (o, e) =>
                        {
                            if (this.btnDelay_In.IsSelected == false)
                            {
                                this.btnDelay_In.IsEnabled = false;
                                return;
                            }
                        };
                    }
                }

                // The output delay page is blocked the same way on non-LE70 devices.
                if (frm.Name == "frmDelay_Out" && (ii == 19 || ii == 21 || ii == 13 || ii == 31) && this.frmmore.btnInst0.IsSelected && !this.IsLE70)
                {
                    this.btnDelay_Out.IsSelected = false;
                    this.btnDelay_Out.IsEnabled = false;
                    this.btnDelay_Out.MouseEnter += (o, e) =>
                    {
                        if (this.btnDelay_Out.IsSelected == false)
                        {
                            this.btnDelay_Out.IsEnabled = false;
                            return;
                        }
                    };
                    this.btnDelay_Out.MouseLeave += (o, e) =>
                    {
                        if (this.btnDelay_Out.IsSelected == false)
                        {
                            this.btnDelay_Out.IsEnabled = false;
                            return;
                        }
                    };
                    return;
                }

                // Same LE70 rule for the output delay page.
                if (frm.Name == "frmDelay_Out" && (ii == 19 || ii == 21 || ii == 13 || ii == 31) && this.frmmore.btnInst0.IsSelected && this.IsLE70)
                {
                    uint actionModel = 0;
                    AdaptDevice.GetActModel(this.SelectedItem.GUID, out actionModel);
                    if (actionModel != 0)
                    {
                        this.btnDelay_Out.IsSelected = false;
                        this.btnDelay_Out.IsEnabled = false;
                        this.btnDelay_Out.MouseEnter += (o, e) =>
                        {
                            if (this.btnDelay_Out.IsSelected == false)
                            {
                                this.btnDelay_Out.IsEnabled = false;
                                return;
                            }
                        };
                        this.btnDelay_Out.MouseLeave += (o, e) =>
                        {
                            if (this.btnDelay_Out.IsSelected == false)
                            {
                                this.btnDelay_Out.IsEnabled = false;
                                return;
                            }
                        };
                    }
                }

                // A page made in code joins the pages' area the first time it opens; the page shown
                // before it is hidden.
                if (frm.Parent == null)
                    mainGrid.Children.Add(frm);
                // Any other page shown is hidden, so only one page is visible in the pages' area.
                var shown = GetCurFrm();
                if (shown != null && shown != frm)
                    shown.Visibility = Visibility.Hidden;
                frm.Visibility = Visibility.Visible;
                // Pages other than FIR and delay jump their content to the FIR point.
                if(frm.Name != "frmFIR_In" && frm.Name != "frmFIR_GPA" && frm.Name != "frmFIR_Out" && frm.Name != "frmDelay_In" && frm.Name != "frmDelay_Out")
                    frm.Content.MovetoFirFrmPoint();

                // Both branches show the FIR mask and the GPA mask layer and hide
                // GPA_MaskLayerGrid; only FIR_AllAChannel differs, shown in DSP mode alone.
                if(showDSP==true)
                {
                    FIRMaskLayer.Visibility = System.Windows.Visibility.Visible;
                    this.GPA_MaskLayerGrid.Visibility = System.Windows.Visibility.Hidden;
                    MaskGPALayer.Visibility = System.Windows.Visibility.Visible;
                    this.FIR_AllAChannel.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    FIRMaskLayer.Visibility = System.Windows.Visibility.Visible;
                    this.GPA_MaskLayerGrid.Visibility = System.Windows.Visibility.Hidden;
                    MaskGPALayer.Visibility = System.Windows.Visibility.Visible;
                    this.FIR_AllAChannel.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        #region  PDM
        /// <summary>
        /// 初始化语言
        /// </summary>
        private void InitLanguage()
        {
            #region 读国际化工具
            // The labels come from Languages_en_US.json; when it is missing the dictionary stays
            // empty, and the lookups below throw KeyNotFoundException during construction.
            Dictionary<string, string> dicLang = new Dictionary<string, string>();
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"\Languages_en_US.json"))
            {
                string json = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"\Languages_en_US.json");
                dicLang = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            }
            #endregion

            // Both items use GroupName "English", which is how Item_Click recognizes a language
            // choice; their Name is the code passed to Language.Load.
            Item item0 = new Item();
            item0.Icon = this.FindResource("imgLanguage");
            item0.ChildsMode = false;
            item0.Header = dicLang["Language:" + "English"];
            item0.Name = dicLang["Language:" + "English" + "_Name"];
            item0.GroupName = "English";
            item0.Click += Item_Click;

            Item item1 = new Item();
            item1.Icon = this.FindResource("imgLanguage");
            item1.ChildsMode = false;
            item1.Header = dicLang["Language:" + "中文（简体）"];
            item1.Name = dicLang["Language:" + "中文（简体）" + "_Name"];
            item1.GroupName = "English"; // 用于判断选择状态，暂时用English，如果　还有其它语言　再用新的名，如　CN
            item1.Click += Item_Click;
            // The Chinese item is offered only when Languages_zh_CN.json exists in the program
            // folder.
            if (!File.Exists(string.Format("{0}/Languages_zh_CN.json", AppDomain.CurrentDomain.BaseDirectory)))
            {
                popLanguage.Items.Add(item0);
            }
            else
            {
                popLanguage.Items.Add(item0);
                popLanguage.Items.Add(item1);
            }
        }

        /// <summary>
        /// 语言选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLanguage_Click(object sender, RoutedEventArgs e)
        {
            //生成下拉菜单
            popLanguage.IsOpen = true;
        }

        /// <summary>
        /// 初始化皮肤
        /// </summary>
        private void InitThemes()
        {
            // Item_Click finds a theme by matching SignImage1 against each theme's PathList, so
            // these paths must match the theme definitions exactly.
            Item item = new Item();
            item.Icon = this.FindResource("imgDefault");
            item.ChildsMode = false;
            item.Header = "Red";
            item.Name = "CURRENTSKIN_ICON_RED";
            item.SignImage1 = "Resources/ImageRes//Signimage1.png";

            item.Click += Item_Click;

            Item item1 = new Item();
            item1.Icon = this.FindResource("imgDefault");
            item1.ChildsMode = false;
            item1.Header = "Blu";
            item1.Name = "CURRENTSKIN_ICON";
            item1.SignImage1 = "Resources/ImageRes//Signimage2.png";
            item1.Click += Item_Click;

            Item item2 = new Item();
            item2.Icon = this.FindResource("imgDefault");
            item2.ChildsMode = false;
            item2.Header = "WhiSilver";
            item2.Name = "WhiSilver_ICON";
            item2.SignImage1 = "Resources/ImageRes//Signimage3.png";
            item2.Click += Item_Click;


            // The menu lists WhiSilver, Red and Blu in that order.
            popThemes.Items.Add(item2);
            popThemes.Items.Add(item);
            popThemes.Items.Add(item1);
        }

        /// <summary>
        /// 初始化帮助文档
        /// </summary>
        private void InitHelpFile()
        {
            // Item_Click opens "<program folder>\User Manual.pdf" for this item, built from its
            // Name.
            Item item = new Item();
            item.Icon = this.FindResource("wlpt");
            item.ChildsMode = false;
            item.Header = "User Manual";
            item.Name = "User Manual";
            item.Click += Item_Click;
            popFile.Items.Add(item);
        }

        /// <summary>
        /// 初始化新建菜单
        /// </summary>
        public void InitNewDevices()
        {
            // One entry per distinct new-device key in DevLink.DevLinks; keys unknown to
            // DataControlFactory are skipped.
            var lst = DevLink.DevLinks.Select(d => d.NewDev).Distinct().ToList();
            foreach (var key in lst)
            {
                if (!DataControlFactory.KeyMap.Any(d => d.Key == key))
                    continue;

                var ig = new IconComboBoxItem();
                ig.Icon = this.FindResource("imgMix");
                ig.Tag = key;

                // "DIF440" also selects the DIF440 home after adding; the others only add.
                if (key == "DIF440")  // 用于DIF440的弹出，暂时需要添加
                    ig.Click += this.btnNewDevice440_Click;
                else
                    ig.Click += this.btnNewDevice_Click;

                var span = new Label();
                span.SetResourceReference(Label.StyleProperty, "MenuItemText");
                // The label text comes from DevNameExCommon, which must hold every listed key.
                span.Content = DevOperate.Content.BasicConfig.DevNameExCommon[key];

                // PreviewMouseDown fires before Click, so pressing an entry first runs
                // btnOpenFile_Click's save flow and only then adds the device.
                ig.PreviewMouseDown += this.btnOpenFile_Click;
                ig.Content = span;
                this.popNewDevice.Items.Add(ig);
            }
        }
        #endregion PDM

        #region  自定义按钮事件处理函数

        /// <summary>
        /// 新建器材事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">IconComboBoxItem.tag中用于存储设备KEY</param>
        private void btnNewDevice_Click(object sender, RoutedEventArgs e)
        {
            // The popup closes before anything else; a sender that is not an IconComboBoxItem ends
            // the method.
            this.popNewDevice.IsOpen = false;
            IconComboBoxItem btn = null;
            try
            {
                btn = sender as IconComboBoxItem;
                if (btn == null)
                    return;
            }
            catch
            {
                return;
            }

            // The item's Tag holds the device key; the factory returns a manager and the key of
            // the new device.
            var dm = DataControlFactory.CreateDataManager(btn.Tag.ToString(), out string key);

            // The new device's information joins DevRelated, and LoadCombin adds its item.
            DevRelated.Add(dm.ReadDeviceInf(key));
            this.LoadCombin();
            this.RefreshDevItemState();
        }

        /// <summary>
        /// 皮肤更换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnThemes_Click(object sender, RoutedEventArgs e)
        {
            //生成下拉菜单
            popThemes.IsOpen = true;
        }
        /// <summary>
        /// 文件另存为
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            // The default name is the current time as 14 digits, year to second, with extension
            // .pea.
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = ".pea";
            dialog.RestoreDirectory = true;
            dialog.Title = this.GetText("Export1CCommandSettingTable");
            dialog.FileName = DateTime.Now.ToString("yyyyMMddHHmmss");
            dialog.Filter = "增益分配器工程文件|*" + ".pea";

            // 解决 当文件被占用 【进程无法访问的情况】
            bool flag = false;
            // This loop runs on the UI thread, sleeping 500 ms per pass, until pausing is
            // confirmed.
            while (flag == false)
            {
                Thread.Sleep(500);

                {
                    var guid = this.SelectedItem?.GUID;

                    // Every device except the selected one is asked to pause.
                    var devs = this._deviceMap.Values.Where(d => d.GUID != this.SelectedItem?.GUID).ToList();
                    foreach (var dev in devs)
                    {
                        guid = dev.GUID;
                        DataReceive.SetPause(guid);
                    }

                    // The check covers the last device paused in the pass; with no other devices
                    // the loop ends after one pass.
                    flag = devs.Count == 0 || DataReceive.IsEnablePause(guid);
                }
            }

            // Cancel skips the save, and the other devices resume below.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // An existing file is deleted first; if deletion fails an error shows and the
                // method returns.
                if (File.Exists(dialog.FileName))
                {
                    try
                    {
                        File.Delete(dialog.FileName);
                    }
                    catch
                    {                        
                        PopupCtrl.Form.POP(this.GetText("Save") + " " + this.GetText("Failed"), PopupCtrl.PopupType.Error);
                        return;
                    }
                }

                // After a successful save to the chosen file, CurrentPath is switched to the new
                // file; the old file is left as it was.
                if (this.PcSave(dialog.FileName))
                {
                    PopupCtrl.Form.POP(this.GetText("Save") + " " + this.GetText("Success"), PopupCtrl.PopupType.Succeed);
                    this.CurrentPath = dialog.FileName;
                    this.Reset_txtArchiveName();
                }
                else
                {
                    PopupCtrl.Form.POP(this.GetText("Save") + " " + this.GetText("Failed"), PopupCtrl.PopupType.Error);
                }
            }

            // 解决 当文件被占用 【进程无法访问的情况】
            {
                // Every device except the selected one is resumed after the dialog.
                var guid = this.SelectedItem?.GUID;

                var devs = this._deviceMap.Values.Where(d => d.GUID != this.SelectedItem?.GUID).ToList();
                foreach (var dev in devs)
                {
                    guid = dev.GUID;
                    DataReceive.SetResume(guid);
                }
            }
        }

        /// <summary>
        /// The two scene panels live as long as the window; SingleWindow decides which one the
        /// scene-switch messages use.
        /// </summary>
        public SceneShow frmScene = new SceneShow();
        public SS_DSP frmSceneOld = new SS_DSP();
        /// <summary>
        /// Set by BtnFIRDesigner_Click; DataReceive_ReadWorkModeEvents returns early while it is
        /// null.
        /// </summary>
        public FrmFIRDesigner frmFIRDesigner;
        private void btnCenterControl_Click(object sender, RoutedEventArgs e)
        {
            DataReadTask dt = new DataReadTask();
            // Reads the selected device's work mode (nothing is read without one).
            dt.GetWorkMode(this.SelectedItem?.GUID);

            btnCenterControl.IsSelected = true;
            StByMenuGroup();
            // DSP mode off opens the SceneShow panel, on opens SS_DSP; both branches first clear
            // grdBigCenter and reset SingleWindow.
            if (MainWindow.Form.showDSP == false)
            {
                btnCenterControl.IsChecked = false;
                this.SingleWindow = false;
                this.grdBigCenter.Children.Clear();
                // Exceptions from Close are swallowed, so a panel that cannot be closed still
                // opens below.
                try
                {
                    frmScene.Close();
                }
                catch { }
                frmScene.txtShowWinName.visibility = false;
                frmScene.showVisibility = false;
                frmScene.WindowName.Content = this.GetText("CenterControl");
                // grdBigCenter is the sender, so senderSource becomes "grdBigCenter"; OpenFrm adds
                // the panel to mainGrid if it has no parent.
                OpenFrm(this.grdBigCenter, frmScene);
            }
            else
            {
                btnCenterControl.IsChecked = false;
                this.SingleWindow = false;
                this.grdBigCenter.Children.Clear();
                try
                {
                    frmSceneOld.Close();
                }
                catch { }
                frmSceneOld.StByMenuWindowLabel.txtShowWinName.visibility = false;
                frmSceneOld.showVisibility = false;
                frmSceneOld.StByTitle.Content = this.GetText("CenterControl");
                OpenFrm(this.grdBigCenter, frmSceneOld);
            }
            // The central control commands, over the scene panel.
            new FrmCenterControl { Owner = this }.ShowDialog();
        }

        private void frm_ContentRendered(object sender, EventArgs e)
        {
        }

        private void btnComSetting_Click(object sender, RoutedEventArgs e)
        {
            // The button stays selected after the modal dialog closes.
            btnComSetting.IsSelected = true;
            new FrmComSetting { Owner = this }.ShowDialog();
        }
       
        private void btnRemote_Click(object sender, RoutedEventArgs e)
        {
            UDPRemote UR = new UDPRemote();
            UR.Show();
        }

        private void btnGPIO_Click(object sender, RoutedEventArgs e)
        {
            FrmGPIO frmGPIO = new FrmGPIO { Owner = this };
            frmGPIO.ShowDialog();
        }

        private void btnTestSignal_Click(object sender, RoutedEventArgs e)
        {
            new FrmTestSignal_DAP { Owner = this }.Show();
        }

        /// <summary>The program's language, chosen in a dialog; the main window shows it.</summary>
        private void btnLanguageSetting_Click(object sender, RoutedEventArgs e)
        {
            // After the modal dialog, EN follows the chosen language code before the texts are
            // rewritten.
            new FrmLanguageSetting { Owner = this }.ShowDialog();
            EN.IsSelected = AppHelper.Language.Instance().Code == "en_US";
            SetLanguage();
        }

        /// <summary>The selected device's name (sent to the device), group and factory.</summary>
        private void btnDeviceName_Click(object sender, RoutedEventArgs e)
        {
            // Nothing opens when the selected item has no related device info.
            if (SelectedItem?.DevRel != null)
                new FrmDeviceName(SelectedItem.DevRel) { Owner = this }.ShowDialog();
        }

        private void btnVirtualDevice_Click(object sender, RoutedEventArgs e)
        {
            new FrmVirtualDeviceManage { Owner = this }.ShowDialog();
        }

        /// <summary>The selected device's network settings (the device as discovery found it, else its address).</summary>
        private void btnNetSetting_Click(object sender, RoutedEventArgs e)
        {
            // When discovery left no network entry for the item, a new entry carrying only the
            // device's IP is used.
            if (SelectedItem?.DevRel != null)
                new FrmNetSetting(SelectedItem.DevRel, SelectedItem.NetDevics ?? new NetDev { IP = SelectedItem.DevRel.IP }, this) { Owner = this }.ShowDialog();
        }

        private void btnNetLink_Click(object sender, RoutedEventArgs e)
        {
            new FrmNetLink { Owner = this }.ShowDialog();
        }
        #endregion


        #region IDE天空蓝
        private void btnMatrix1_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // Only selection opens the page; deselection is ignored.
            if (e.NewValue)
                OpenFrm(sender, frmMatrixMix);
        }

        private void btnMatrixMix2_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmGPAMatrixMix);
        }

        private void btnALDelay_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmALDelay);
        }

        private void frmFIR_In_MaxClick()
        {
        }

        private void frmFIR_GPA_MaxClick()
        {
        }

        private void frmFIR_Out_MaxClick()
        {
        }
        #endregion


        #region grdLogoTitle

        public void labGroup_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Label labMouse = e.Source as Label;
            // A double click on the label named labGroup or labTitle toggles maximize like the
            // button; the Name check on labGroup holds as long as the markup keeps that name.
            if (labGroup.Name == "labGroup" && e.ClickCount == 2 && labMouse != null && (labMouse.Name == "labGroup" || labMouse.Name == "labTitle"))
            {
                btnMax.OnClick();
                return;
            }
            // DragMove needs the left button held down, which a single left click guarantees.
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 1)
                this.DragMove();
        }

        private void trang_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btnMax.OnClick();
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between maximized and normal; a minimized window becomes maximized.
            this.WindowState = this.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A menu of the menu bar shows or hides the panel of its items (the element after it).
        /// </summary>
        private void btnMenu_Click(object sender, RoutedEventArgs e)
        {
            // The clicked menu button must be the first child of a Panel whose second child holds
            // the items; Collapsed frees their space, unlike Hidden.
            var panel = (Panel)((FrameworkElement)sender).Parent;
            var items = panel.Children[1];
            items.Visibility = items.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        private void btnAddDevice_Click(object sender, RoutedEventArgs e)
        {
            popNewDevice.IsOpen = true;
        }

        private void btnHelpFile_Click(object sender, RoutedEventArgs e)
        {
            popFile.IsOpen = true;
        }

        /// <summary>
        /// A grip at the window's border resizes it the way the system's frame does.
        /// </summary>
        private void Resize_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The grip's name minus "Resize" is parsed into the enum: "ResizeTopLeft" gives
            // TopLeft = 4 and wParam 61444. A grip whose name has no matching member throws from
            // Enum.Parse.
            var dir = (ResizeDirection)Enum.Parse(typeof(ResizeDirection), ((FrameworkElement)sender).Name.Substring("Resize".Length));
            if (HwndSource != null)
                SendMessage(HwndSource.Handle, WM_SYSCOMMAND, (IntPtr)(61440 + dir), IntPtr.Zero);
        }

        /// <summary>
        /// 清除标题功能
        /// </summary>
        public void Reset_txtArchiveName()
        {
            // Returns early while the title block does not exist yet; otherwise the title loses
            // its unsaved mark.
            if (this.txtArchiveName == null)
            {
                return;
            }
            this.IsModified = false;
        }

        #endregion

        /// <summary>
        /// 监听窗体大小改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The maximize button's tooltip swaps between Maximize and Restore to match the window
            // state, comparing with the texts of the current language.
            if (this.frm.WindowState == WindowState.Maximized)
            {
                if (this.btnMax.ToolTip.ToString() == this.GetText("Maximize"))
                {
                    this.btnMax.ToolTip = this.GetText("Restore");
                }
                return;
            }
            else if (this.frm.WindowState == WindowState.Normal)
            {
                if (this.btnMax.ToolTip.ToString() == this.GetText("Restore"))
                {
                    this.btnMax.ToolTip = this.GetText("Maximize");
                }
                return;
            }
        }

        private void ResetFrmEQ(FrmEQ frm, double Magnification)
        {
            // Every size is a base value times Magnification: 1.5 gives grdMenu 60 by 142.5 and
            // painteqefficient 846 by 384.
            frm.grdMenu.Height = Magnification * 40;
            frm.grdMenu.Width = Magnification * 95;
            frm.LabelTitle.Width = 75 * Magnification;
            frm.LabelTitle.Height = 15 * Magnification;
            frm.FilterCurIndicator.Width = 48 * Magnification;
            frm.FilterCurIndicator.Height = 10 * Magnification;
            frm.EqCurIndicator.Width = 48 * Magnification;
            frm.EqCurIndicator.Height = 10 * Magnification;
            frm.SPLMenu.Width = 95 * Magnification;
            frm.SPLMenu.Height = 53 * Magnification;
            frm.GrdFrequency.Width = 578 * Magnification;
            frm.GrdFrequency.Height = 35 * Magnification;
            frm.painteqefficient.Width = 564 * Magnification;
            frm.painteqefficient.Height = 256 * Magnification;
            frm.cmbBandNum.Width = 70 * Magnification;
            frm.cmbBandNum.Height = 22 * Magnification;
            frm.ChangeID.Width = 50 * Magnification;
            frm.ChangeID.Height = 23 * Magnification;
            frm.EQAchievecopy_AllChannelsCanvas.Width = 103 * Magnification;
            frm.EQAchievecopy_AllChannelsCanvas.Height = 32 * Magnification;
            frm.BackBtn.Width = 50 * Magnification;
            frm.BackBtn.Height = 22 * Magnification;
            frm.downeq.Width = 50 * Magnification;
            frm.downeq.Height = 22 * Magnification;
        }
        /// <summary>
        /// 判断鼠标是否在元素范围内
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private bool isCursorPosInElement(UIElement element)
        {
            CursorEnfoce poslimi = new CursorEnfoce();
            poslimi.isCursorPosEnfoced = poslimi.isCursorPos();
            // Logs the result before returning it.
            App.LogApp.WriteLine(poslimi.isCursorPosEnfoced.ToString());
            return poslimi.isCursorPosEnfoced;
        }

        /// <summary>
        /// 屏蔽增益分配器外部清除最大化和最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // These mouse handlers act only in the normal window state: they store the size and
            // clear the flag, while a maximized or minimized window is left alone.
            if (WindowState == System.Windows.WindowState.Normal)
            {
                UpArrowMaxMinMethod();

                recallMaxMinAdverseEffect = false;
            }
        }

        private void bgBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Normal)
            {
                UpArrowMaxMinMethod();
                recallMaxMinAdverseEffect = false;
            }
        }

        private void bgBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Normal)
            {
                UpArrowMaxMinMethod();
                recallMaxMinAdverseEffect = false;
            }
        }

        private void bgBtn_MouseMove(object sender, MouseEventArgs e)
        {
            // A mouse move only clears the flag; it does not store the size.
            if (WindowState == System.Windows.WindowState.Normal)
            {
                recallMaxMinAdverseEffect = false;
            }
        }

        private void bgBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Normal)
            {
                UpArrowMaxMinMethod();

                recallMaxMinAdverseEffect = false;
            }
        }

        private void MenuImgButton_BtnMouseDown(object sender, RoutedEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Normal)
            {
                UpArrowMaxMinMethod();

                recallMaxMinAdverseEffect = false;
            }
        }

        private void MenuImgButton_BtnMouseUp(object sender, RoutedEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Normal)
            {
                UpArrowMaxMinMethod();

                recallMaxMinAdverseEffect = false;
            }
        }

        #region 侧边栏选中状态
        private void btn_btnALInput_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // Each page opens when its button becomes selected; deselection does nothing.
            if (e.NewValue)
                OpenFrm(sender, frmALInput);
        }

        private void btn_btnALNG_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmNoiseGate);
        }

        private void btn_btnPeq_In_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmEQ_In);
        }

        private void btnDeq_In_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmDEQ);
        }

        private void btnFIR_In_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmFIR_In);
        }

        private void btnFIR_Out_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmFIR_Out);
        }

        private void btnSmallFIR_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmSmallFIR);
        }

        private void btnAFCECNC_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // The page is built on first selection and reused afterwards.
            if (e.NewValue)
                OpenFrm(sender, frmAFCECNC ?? (frmAFCECNC = new FrmAFCECNC()));
        }

        private void btnAGC_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmAGC ?? (frmAGC = new FrmAGC()));
        }

        /// <summary>The virtual network page: while it is shown the online test's strategies are kept (DataReceive_ReadJointTestParam).</summary>
        private void btnVirtualNetwork_Click(object sender, RoutedEventArgs e)
        {
            // Opens on every click, not only on selection; the page is built once and reused.
            OpenFrm(sender, frmVirtualNetwork ?? (frmVirtualNetwork = new FrmVirtualNetwork()));
        }

        private void btn_btnPeq_Out_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmEQ_Out);
        }

        private void btnDelay_Out_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmDelay_Out);
        }

        private void btn_btnALLimit_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmLimit);
        }

        private void btn_btnOutput_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmOutput);
        }

        private void btn_btnFIR_GPA_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
                OpenFrm(sender, frmFIR_GPA);
        }

        private void svMenu_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }
        #endregion 侧边栏选中状态
    }
}
