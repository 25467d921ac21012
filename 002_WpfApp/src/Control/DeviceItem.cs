/*
 * Shows one networked device as a selectable item with an online dot, a background by device
 * family, a logo, lock buttons and a popup holding the master gain. Named parts of the template
 * are looked up on first use and cached. Once the item is loaded, timerOnLine calls OnOffLine
 * every 500 ms, and that queues SetState on the UI thread only when session presence differs from
 * OldOnline. timerUpdate runs only while the gain popup is open and refreshes the gain lock and
 * background. A gain slider move is written to the module data at once, or is queued with undo and
 * redo actions on a shared background thread that runs edits one at a time.
 */
using AppHelper;
using DevOperate;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using WpfApp.Operation;

namespace WpfApp.Control
{
    public partial class DeviceItem : SelectableButton, ILanguage
    {
        #region "News Member"

        public static readonly DependencyProperty OnlineBrushProperty;

        public Brush OnlineBrush
        {
            get { return (Brush)GetValue(OnlineBrushProperty); }
            set { SetValue(OnlineBrushProperty, value); }
        }

        /// <summary>
        /// These static fields are set in the static constructor below, so they exist before any
        /// instance reads or writes through them.
        /// </summary>
        public static readonly DependencyProperty GuidProperty;

        public static readonly DependencyProperty MessProperty;

        public static readonly DependencyProperty DevRelProperty;

        public static readonly DependencyProperty FactNameProperty;

        public static readonly DependencyProperty IndexProperty;

        public static readonly DependencyProperty ConnectionInfoProperty;

        public static readonly DependencyProperty NetDevProperty;

        public static readonly DependencyProperty ConnectStatusProperty;

        /// <summary>
        /// Each part is looked up by name in the applied template and cached in its backing field.
        /// A null result is not cached, so a lookup made before the template is applied is tried
        /// again on the next access. The ! only silences the nullable warning and does not stop a
        /// null from coming back.
        /// </summary>
        private Popup popGain => _popGain ??= this.GetChildObject<Popup>("popGain")!;

        private Image devLogo => _devLogo ??= this.GetChildObject<Image>("devLogo")!;

        public MainGainControl mainGain => _mainGain ??= this.GetChildObject<MainGainControl>("mainGain");

        private Grid grdMVol => _grdMVol ??= this.GetChildObject<Grid>("grdMVol")!;

        private Border border => _border ??= this.GetChildObject<Border>("MainBorder")!;

        private Ellipse iconOnline => _iconOnline ??= this.GetChildObject<Ellipse>("IconOnline")!;

        private TextBlock txtVol => _txtVol ??= this.GetChildObject<TextBlock>("txtVol")!;

        public SelectableButton btnMute => _btnMute ??= this.GetChildObject<SelectableButton>("btnMute")!;

        public SelectableButton btnDelete => _btnDelete ??= this.GetChildObject<SelectableButton>("btnDelete")!;

        public SelectableButton btnRefresh => _btnRefresh ??= this.GetChildObject<SelectableButton>("btnRefresh")!;

        private SelectableButton btnOpenGain => _btnOpenGain ??= this.GetChildObject<SelectableButton>("btnOpenGain")!;

        private SelectableButton btnLock => _btnLock ??= this.GetChildObject<SelectableButton>("btnLock")!;

        private SelectableButton btnDeviceLock => _btnDeviceLock ??= this.GetChildObject<SelectableButton>("btnDeviceLock")!;

        /// <summary>
        /// Holds the online state that SetState last showed. OnOffLine compares it with whether a
        /// session exists, and SetLanguage picks the tooltip text from it.
        /// </summary>
        public bool OldOnline = false;

        /// <summary>
        /// System.Timers timers raise Elapsed on a pool thread, so both handlers have to marshal to
        /// the UI before they touch controls.
        /// </summary>
        private Timer timerUpdate;
        private Timer timerOnLine;

        private DateTime dtOnOffLine = DateTime.Now;

        private Popup _popGain;
        private Image _devLogo;
        private MainGainControl _mainGain;
        private Grid _grdMVol;
        private Border _border;
        private Ellipse _iconOnline;
        private TextBlock _txtVol;
        private SelectableButton _btnMute;
        private SelectableButton _btnDelete;
        private SelectableButton _btnRefresh;
        private SelectableButton _btnOpenGain;
        private SelectableButton _btnLock;
        private SelectableButton _btnDeviceLock;

        /// <summary>Shows the online state again when the device's session opened or closed.</summary>
        public void OnOffLine()
        {
            // A session counts as present when LinkStatus is non-null. SetState sets OldOnline
            // from its own wider conditions, so the two checks need not agree. BeginInvoke is
            // needed because this runs on the timer's pool thread.
            if ((DevRel?.LinkStatus != null) != OldOnline)
                Dispatcher.BeginInvoke(new Action(SetState));
        }

        #endregion

        #region Events

        /// <summary>
        /// Creates the reconnect queue and registers the dependency properties. String properties
        /// default to empty, except Index, which defaults to "1". Object-typed properties default
        /// to null.
        /// </summary>
        static DeviceItem()
        {
            reconnectRow = new Queue<DevRelatedInfo>();
            ConnectionInfoProperty = ControlExtend.RegisterProperty("ConnectionInfo", typeof(string), typeof(DeviceItem), "");
            GuidProperty = ControlExtend.RegisterProperty("Guid", typeof(string), typeof(DeviceItem), "");
            FactNameProperty = ControlExtend.RegisterProperty("FactName", typeof(string), typeof(DeviceItem), "");
            IndexProperty = ControlExtend.RegisterProperty(nameof(Index)!, typeof(string), typeof(DeviceItem), defaultValue: "1");

            MessProperty = ControlExtend.RegisterProperty("Mess", typeof(DevMess), typeof(DeviceItem), null);

            DevRelProperty = ControlExtend.RegisterProperty("DevRel", typeof(DevRelatedInfo), typeof(DeviceItem), null);
            OnlineBrushProperty = ControlExtend.RegisterProperty("OnlineBrush", typeof(Brush), typeof(DeviceItem), null);

            // The registered name matches the CLR property NetDevics, not the field name.
            NetDevProperty = ControlExtend.RegisterProperty("NetDevics", typeof(NetDev), typeof(DeviceItem), null);

            ConnectStatusProperty = ControlExtend.RegisterProperty("ConnectStatus", typeof(string), typeof(DeviceItem), "");
        }

        public DeviceItem()
        {
            // The template comes from the item's own resource dictionary under one key. Every
            // named part the lazy properties look for must exist in it, or those properties return
            // null.
            Template = (ControlTemplate)((ResourceDictionary)Application.LoadComponent(new Uri("/WpfApp;component/src/Control/DeviceItem.xaml", UriKind.Relative)))["DeviceItemTemplate"];
            Loaded += DeviceItem_Loaded;
            IsSelectedChanged += DeviceItem_IsSelectedChanged;
        }

        /// <summary>Joins the parts of the template to their handlers, and shows the logo set before.</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            btnMute.Click += btnMute_Click;
            btnDelete.Click += btnDelete_Click;
            btnRefresh.Click += btnRefresh_Click;
            btnOpenGain.Click += btnOpenGain_Click;
            btnLock.Click += btnLock_Click;
            popGain.Closed += popGain_Closed;
            mainGain.GainChanged += SlMainGain_ThumbPositionChanged;
            // SetImageFh can run before the template exists, while devLogo is still null. It keeps
            // the path in imagePath, so the logo is loaded here once the parts are present.
            if (imagePath != null) SetImageFh(imagePath);
        }
        private string imagePath;

        public DevRelatedInfo DevRel
        {
            get => (DevRelatedInfo)GetValue(DevRelProperty);
            set => SetValue(DevRelProperty, value);
        }

        /// <summary>
        /// There is no setter, so the value has to come from a binding or a SetValue call. The as
        /// cast gives null while the property is unset.
        /// </summary>
        public DevMess Mess => GetValue(MessProperty) as DevMess;

        public NetDev NetDevics
        {
            get => (NetDev)GetValue(NetDevProperty);
            set => SetValue(NetDevProperty, value);
        }

        public string ConnectionInfo
        {
            get => (string)GetValue(ConnectionInfoProperty);
            set => SetValue(ConnectionInfoProperty, value);
        }

        public string Index
        {
            get => (string)GetValue(IndexProperty);
            set => SetValue(IndexProperty, value);
        }

        public string FactName
        {
            get => (string)GetValue(FactNameProperty);
            set => SetValue(FactNameProperty, value);
        }

        public string ConnectStatus
        {
            get => (string)GetValue(ConnectStatusProperty);
            set => SetValue(ConnectStatusProperty, value);
        }

        public string Guid
        {
            get => (string)GetValue(GuidProperty);
            set => SetValue(GuidProperty, value);
        }
        /// <summary>The device's key under the name the main window uses.</summary>
        public string GUID
        {
            get => Guid;
            set => Guid = value;
        }

        public DevRelatedInfo DevRelated => DevRel;

        /// <summary>The product of the device: the main window picks its layout by it.</summary>
        public int SelectedIndex => DevRel == null ? 0 : (int)DevRel.ModelID;

        /// <summary>The online / offline text of the item.</summary>
        public TextBlock _deviceState => this.GetChildObject<TextBlock>("txtState") ?? _state;
        /// <summary>
        /// A detached fallback, so _deviceState never returns null before the template is applied.
        /// Text written to it is not shown, because it is not in the visual tree.
        /// </summary>
        private readonly TextBlock _state = new TextBlock();

        /// <summary>Opens the device's session off the caller's thread; once it is open all its parameters are read.</summary>
        public void Connect()
        {
            // DevRel is read into a local on the UI thread because a DependencyObject can only be
            // read from its own thread. The task uses this copy.
            DevRelatedInfo rel = DevRel;
            if (rel != null)
                Task.Factory.StartNew(() =>
                {
                    // The full read starts only when the TCP connect succeeds. A failed connect is
                    // not retried here.
                    if (TcpOpr.ConnectTCP(rel.IP, rel.Port))
                        DevDataOpr.Inst.BeginRead(rel);
                });
        }

        /// <summary>Shows the model's image (a file beside the program) as the item's logo.</summary>
        public void SetImageFh(string path)
        {
            imagePath = path;
            // The path is taken relative to the program's folder. If path is already absolute,
            // Path.Combine returns it unchanged.
            string file = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            // A missing file, or a template not yet applied, leaves the current logo in place
            // without an error.
            if (devLogo != null && File.Exists(file))
                devLogo.Source = new BitmapImage(new Uri(file, UriKind.Absolute));
        }

        bool ggain;
        /// <summary>
        /// Holds a clone of TempGain, taken each time the gain popup is opened.
        /// </summary>
        public ProGain TempGGain { get; set; }
        /// <summary>
        /// Caches one background brush per device family for this item, so SetDeviceBrush does not
        /// build a new brush on every timer tick.
        /// </summary>
        Dictionary<DevInterface, Brush> _brushMap = new Dictionary<DevInterface, Brush>();

        double min = 0;
        double max = 0;

        #endregion

        #region Method And Funcation
        internal void UpdateSlider()
        {
            if (popGain.IsOpen)
            {
                // While the popup is open, the slider shows the G value of the temporary gain. It
                // falls back to 20 when that value is missing, the same level ResetGGain uploads
                // when the gain is reset.
                mainGain.Gain = DevRel.TempGain?.G?.Value ?? 20;
            }

            if (DevRel?.LinkStatus == null || mainGain == null)
                return;
        }

        public void SlMainGain_ThumbPositionChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Math.Round uses banker's rounding by default, so 20.5 becomes 20 and 21.5 becomes
            // 22.
            var value = Math.Round(mainGain.Gain, 0);
            // Only the level 20 is shown in black, and every other level in red.
            if (value == 20)
            {
                mainGain.uCurrentValue.Foreground = Brushes.Black;
            }
            else
            {
                mainGain.uCurrentValue.Foreground = Brushes.Red;
            }

            // Nothing is sent when the rounded level already equals the G of the current set data.
            // If any link in the null-conditional chain is null, the comparison is false and the
            // change goes ahead.
            if (value == DevRel.SetGain?.CurrData?.AsDevData<DevOption<DevGainOption>>()?.Data?.G?.Value)
                return;
            // Snapshot of the module data taken before any change. The undo action reads the old G
            // back from it.
            var data = TaskOperate.CopyData(TaskOperate.ModuleData);

            // The new gain carries the rounded level and the current switch state from TempGain.
            var gain = new DevGain(DevRel.GID)
            {
                G = { Value = (int)value },
                GS = DevRel.TempGain.GS,
            };
            // TempGain's G is updated before either path runs, so the posts and mute-state calls
            // below send the new level.
            DevRel.TempGain.G.SetWithoutNotify((int)value);

            // When the task data has Id 0, the change is applied synchronously on the calling
            // thread with IsAll set. The option is stored with Id 0 under this item's Guid, and no
            // undo record is made. The wrapped Action is invoked at once, not queued.
            if (TaskOperate.Data.Id == 0)
            {
                gain.IsAll = true;
                TaskOperate.UploadData();
                var go = gain.ToOption();
                go.Id = 0;
                TaskOperate.ModuleData.GetOption<DevOption<DevGainOption>>(Guid).Data = go;
                TaskOperate.GetData();
                new Action(() =>
                {
                    DevRel.LinkStatus.TempGain = DevRel.TempGain;
                    DevRelatedInfo.PostGain(DevRel.IPAddr, DevRel.LinkStatus.TempGain);
                })();
                return;
            }

            // Every other change runs later on the queueModify1 thread, after all earlier gain
            // edits in call order.
            new Action(() =>
            {
                var option = TaskOperate.GetOption<DevOption<DevGainOption>>(DevRel.GID);
                // option.Data is what undo puts back, and go is what redo puts back.
                var go = option.Data.UpdateValue(gain);

                ChangeRecordManager.AddChangeRecord(new ChangeRecord
                {
                    RecordTime = DateTime.Now,
                    EditName = SystemConfig.LoginName,
                    UndoAction = () =>
                    {
                        new Action(() =>
                        {
                            TaskOperate.Data.GetOption<DevOption<DevGainOption>>(DevRel.GID).Data = option.Data;
                        })();
                        // Undo restores the temporary G from the snapshot taken before the change,
                        // not from the option that was replaced.
                        DevRel.TempGain.G.SetWithoutNotify((int)data.GetDev(DevRel.GID).GetParam<DevOption<DevGainOption>>().Data.G.Value);

                        ProjectManager.SetModuleModified(ModuleTypes.EditMixer);
                        // The switch passed to the device is on only when DevEnableGainG is
                        // enabled and the gain's own switch is on. Redo and the forward path below
                        // pass it the same way.
                        DevControl.ActiveNetDevMuteState(DevRel.IPAddr, DevRel.TempGain.G.Value, SystemConfig.DevEnableGainG && DevRel.TempGain.GS.Value);
                        new Action(() =>
                        {
                            DevRel.LinkStatus.TempGain = DevRel.TempGain;
                            DevRelatedInfo.PostGain(DevRel.IPAddr, DevRel.LinkStatus.TempGain);
                        })();

                    },
                    RedoAction = () =>
                    {
                        new Action(() =>
                        {
                            TaskOperate.Data.GetOption<DevOption<DevGainOption>>(DevRel.GID).Data = go;
                        })();
                        DevRel.TempGain.G.SetWithoutNotify(gain.G.Value);

                        ProjectManager.SetModuleModified(ModuleTypes.EditMixer);
                        DevControl.ActiveNetDevMuteState(DevRel.IPAddr, DevRel.TempGain.G.Value, SystemConfig.DevEnableGainG && DevRel.TempGain.GS.Value);
                        new Action(() =>
                        {
                            DevRel.LinkStatus.TempGain = DevRel.TempGain;
                            DevRelatedInfo.PostGain(DevRel.IPAddr, DevRel.LinkStatus.TempGain);
                        })();
                    },
                    GetDescription1 = () => "update gain",
                    GetDescription2 = () => Guid
                });
                ProjectManager.SetModuleModified(ModuleTypes.EditMixer);
                DevControl.ActiveNetDevMuteState(DevRel.IPAddr, DevRel.TempGain.G.Value, SystemConfig.DevEnableGainG && DevRel.TempGain.GS.Value);

                // The set data is read again after the edit. If it already holds the new level,
                // the change is logged and DevControl.SetGain is called for this device.
                var curr = DevRel.SetGain?.CurrData?.AsDevData<DevOption<DevGainOption>>()?.Data?.G?.Value;
                Debug.WriteLine("===");
                Debug.WriteLine(gain.G.Value);
                Debug.WriteLine(curr);
                Debug.WriteLine("===");
                if (curr == gain.G.Value)
                {
                    // Log writes only to the debug output.
                    log.Info($"Revert Data : [IP: {DevRel.IPAddr}, Gain: {curr}]");
                    DevControl.SetGain(DevRel.GID);
                }
            }).Exec(queueModify1);
        }
        private Brush BGBrush
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// On select, the item is added to MainWindow.devs once, because the Contains check stops
        /// duplicates, and then all borders are recoloured. On deselect, it is only removed.
        /// </summary>
        private void DeviceItem_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.NewValue)
            {
                if (!MainWindow.devs.Contains(this))
                {
                    MainWindow.devs.Add(this);
                }
                RedefineColor();
            }
            else
            {
                MainWindow.devs.Remove(this);
            }
        }

        private void TimerUpdate_Elapsed(object sender, ElapsedEventArgs e)
        {
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                // The slider is locked only when three things hold: the interface-wide gain lock
                // is on; the device either has no panel lock or has its gain panel-locked; and the
                // gain switch is on. For example, a panel lock that leaves gain free gives false,
                // so the slider stays free. Invoke blocks the timer thread until this has run.
                mainGain.LockInterface = NetDevice.GainLockInterface
                    && (!DevControl.ExistProLock(DevRel.LinkStatus.IPAddr) 
                        || DevControl.GetProEQLock(DevRel.LinkStatus.IPAddr, LockParamType.Gain))
                    && DevRel.TempGain.GS.Value == true;
                SetDeviceBrush();
            });
        }

        private void TimerOnLine_Elapsed(object sender, ElapsedEventArgs e)
        {
            OnOffLine();
        }

        /// <summary>
        /// Both timers are created here; timerOnLine follows the online state, timerUpdate is started
        /// only while the gain popup is open.
        /// </summary>
        private void DeviceItem_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SetDeviceBrush();
                // AutoReset defaults to true, so this timer repeats every 500 ms once
                // btnOpenGain_Click starts it.
                timerUpdate = new Timer(500);
                timerUpdate.Elapsed += TimerUpdate_Elapsed;

                timerOnLine = new Timer()
                {
                    Interval = 500
                };
                timerOnLine.Elapsed += TimerOnLine_Elapsed;
                // Only the online timer starts on load.
                timerOnLine.Start();
            }
            catch { }
            // Any failure above is swallowed, so this line still runs. A loaded item starts
            // deselected, and if it was selected the change handler removes it from
            // MainWindow.devs.
            IsSelected = false;
        }

        private void LoadDevImg()
        {
            // The logo is cleared first, so every early return below leaves no image rather than
            // an old one.
            devLogo.Source = null;

            if (NetDevics == null || NetDevics.Devs == null || NetDevics.Devs.DevInfo == null)
                return;
            var logo = NetDevics.Devs.DevInfo.DevLogo;
            if (logo == null)
                return;
            if (logo.Size != null)
            {
                devLogo.Width = logo.Size.Width;
                devLogo.Height = logo.Size.Height;
            }
            else
            {
                // Falls back to 12 × 12 when the logo gives no size.
                devLogo.Width = 12;
                devLogo.Height = 12;
            }

            if (logo.Type == 0)
            {
                // The path is built by concatenation, so DevImgTypePath must end with a directory
                // separator.
                var file = $"{SystemConfig.DevImgTypePath}{logo.FileName}";
                if (!File.Exists(file))
                    return;
                // File logos of type 0 are shown in grey. Other types are decoded from the bytes
                // in FileStream.
                devLogo.Source = ToGrayBitmap(file);
            }
            else
            {
                if (logo.FileStream == null)
                    return;
                var img = new BitmapImage();
                img.BeginInit();
                img.StreamSource = new MemoryStream(logo.FileStream);
                img.EndInit();
                devLogo.Source = img;
            }
        }

        /// <summary>
        /// 在线状态
        /// </summary>
        public void SetState()
        {
            // The item counts as online only when all of the following hold: it has a DevRel; it
            // has no NetDevics or that device is online; the device is related; and the project is
            // started.
            if (DevRel != null &&
                 (
                   (NetDevics == null || NetDevics.IsOnline) 
                   && DevRel.IsRelateDev && BasicProject.IsStarted)
                 )
            {
                OldOnline = true;

                iconOnline.Fill = MainWindow.Instance.resources.GetResource<Brush>("DeviceOnlineInactiveStyle");

                // The online tooltip reads DevRel.LinkStatus, so this branch expects a live
                // session.
                iconOnline.ToolTip = new TextBlock { Text = GetText("MsgOnLine") + "\n" + DevRel.LinkStatus.ConnectionStatus };
            }
            else
            {
                OldOnline = false;
                iconOnline.Fill = MainWindow.Instance.resources.GetResource<Brush>("BrushListOffText");
                // The offline tooltip is empty while the item is selected.
                iconOnline.ToolTip = new TextBlock { Text = !IsSelected ? GetText("MsgOffLine") : "" };
                // When offline, both lock buttons are shown as unlocked.
                UpdateLockState(false, false);
            }
            // Showing the state sends nothing: the mute goes to the device from btnMute_Click.
        }

        /// <summary>
        /// 是否有设备锁
        /// </summary>
        /// <returns></returns>
        private bool GetIsOutLock()
        {
            return true;
        }

        public void ResetGGain(bool ggain)
        {
            this.ggain = ggain;
            if (!ggain)
            {
                // Turning the feature off uploads a fixed level of 20 with the switch off. Turning
                // it on uploads the current temporary gain.
                DevRel.SetAndUploadGain(DevRel.GID, new ProGain { G = 20, GS = false }, true);
            }
            else
            {
                DevRel.SetAndUploadGain(DevRel.GID, (ProGain)DevRel.TempGain, true);
            }
            ResetLinkData();
        }

        public void ResetLinkData()
        {
        }

        private void Inst_ReadDevFinished(DevRelatedInfo obj)
        {
            Debug.WriteLine("ReadDevFinished: " + obj?.IPAddr);
        }

        public void StartSignalTimer()
        {
            // NetDevics must be set before this is called.
            NetDevics.LockCheckTimerStart();
        }

        public void miIP_Click(object sender, RoutedEventArgs e)
        {
            // The web settings page opens only for the device kinds checked here. Any other device
            // does nothing.
            if (DevRel.LinkStatus.IsCameraSet || DevRel.LinkStatus.IsCameraUpgBios || DevRel.LinkStatus.IsFIFALL5320 || DevRel.LinkStatus.IsFIFALL5320_DAU || DevRel.LinkStatus.IsSecondDau)
            {
                OpenNetSetting();
            }
        }

        private void OpenNetSetting()
        {
            // The page defaults to the device's index page at its IP. Each later matching flag
            // overrides the earlier ones, so if both IsCameraSet and IsSecondDau are set, the
            // plain index page is used.
            var web =
                $"http://{DevRel.LinkStatus.IPAddr}/html/index.html";

            if (DevRel.LinkStatus.IsCameraSet)
            {
                web = $"http://{DevRel.LinkStatus.IPAddr}/html/index.html#/settingsEvoUC/device/network";
            }

            if (DevRel.LinkStatus.IsCameraUpgBios)
                web = $"http://{DevRel.LinkStatus.IPAddr}?page_name=upgrade";

            if (DevRel.LinkStatus.IsFIFALL5320)
                web = $"http://{DevRel.LinkStatus.IPAddr}/html/index.html#/setting/device/network";

            if (DevRel.LinkStatus.IsFIFALL5320_DAU)
                web = $"http://{DevRel.LinkStatus.IPAddr}/html/index.html#/setting/device/network";

            if (DevRel.LinkStatus.IsSecondDau)
                web = $"http://{DevRel.LinkStatus.IPAddr}/html/index.html";

            Process.Start(web);
        }

        /// <summary>Reads all parameters of the device again.</summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Monitoring is stopped by Guid, and the read is started again from the related info.
            DevDataOpr.Inst.StopMonitorDev(Guid);
            DevDataOpr.Inst.BeginRead(DevRel);
        }

        /// <summary>Mutes or unmutes the device's outputs (the master gain's switch).</summary>
        public void btnMute_Click(object sender, RoutedEventArgs e)
        {
            // The switch is flipped locally and mirrored on the button. It is sent with the
            // current level as it stands, not gated by DevEnableGainG the way the gain path gates
            // it.
            DevRel.TempGain.GS.Value = !DevRel.TempGain.GS.Value;
            btnMute.IsSelected = DevRel.TempGain.GS.Value;
            DevRel.ActiveNetDevMuteState(DevRel.IPAddr, DevRel.TempGain.G.Value, DevRel.TempGain.GS.Value);
        }

        public void SetLinkState()
        {
        }

        public void SetLanguage()
        {
            // The tooltip is rebuilt from OldOnline in the new language. The online text loses its
            // connection status line until SetState runs again.
            if (iconOnline != null)
                iconOnline.ToolTip = new TextBlock { Text = GetText(OldOnline ? "MsgOnLine" : "MsgOffLine") };
        }

        public string GetText(string key)
        {
            // Texts are looked up per device Guid.
            return TempData.GetText(Guid, key);
        }

        #endregion

        /// <summary>Closes the device's session and takes it off the device list.</summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The session is closed by Guid before the item is removed from both lists. The item
            // is also removed from its parent, but only when that parent is a Panel.
            TcpOpr.CloseTCP(Guid);
            MainWindow.DevRelated.Remove(DevRel);
            MainWindow.devs.Remove(this);
            (Parent as Panel)?.Children.Remove(this);
        }

        public bool AskSave()
        {
            // Asks only when the set gain has changed on a related device, and never for the one
            // product name excluded here. Cancel returns false; OK, or no pending change, returns
            // true.
            if (DevRel.SetGain.IsChanged && DevRel.DevInfo.ProductName != "F2065" && DevRel.IsRelateDev)
            {
                if (MessageBoxResult.Cancel == MessageBox.Warning(LanguageManager.GetValue("MsgControllerChange") + "\n" + LanguageManager.GetValue("MsgPleaseSave"), LanguageManager.GetValue("MsgTitleWarning"), MessageBoxButton.OKCancel))
                    return false;
            }
            return true;
        }

        private void btnOpenGain_Click(object sender, RoutedEventArgs e)
        {
            // The online timer stops while gain editing begins. popGain_Closed stops only
            // timerUpdate.
            timerOnLine.Stop();
            mainGain.InitFloat();

            mainGain.Info = TempData.GetBindDev(Guid)?.DevInfo;
            DevControl.RemoveRequest(DevRel.IPAddr);

            dtOnOffLine = DateTime.Now;
            // Snapshot of the gain as it was when the popup opened.
            TempGGain = (ProGain)DevRel.TempGain.Clone();
            // timerUpdate is null until Loaded has run, so the popup can still open before then
            // without the lock refresh.
            timerUpdate?.Start();
            popGain.IsOpen = true;
        }

        private void popGain_Closed(object sender, EventArgs e)
        {
            timerUpdate?.Stop();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>Locks or unlocks the device with a password, then shows its lock.</summary>
        private void btnLock_Click(object sender, RoutedEventArgs e)
        {
            // The current device is published on CSysMess before the modal dialog opens.
            // ShowDialog blocks, and the lock buttons are refreshed from the device message and
            // the panel lock after it closes.
            CSysMess.CurDevRel = DevRel;
            new WpfApp.Form.SubForm.FrmDeviceLockUnLock(DevRel, DevRel.Mess) { Owner = Window.GetWindow(this) }.ShowDialog();
            UpdateLockState(DevRel.Mess?.i_activelock ?? false, DevControl.ExistProLock(DevRel.IPAddr));
        }

        #region Online DeviceLock Checker
        /// <summary>
        /// Sends the lock request, then maps the current parameter's type to the panel locks it
        /// covers. A gain-delay parameter updates both gain and delay. An IC gain updates both gain
        /// and buzz. A mute group or switch updates mute. A gain or WAH parameter updates gain.
        /// Each type test is separate, and any exception is swallowed.
        /// </summary>
        public void DeviceLockStatusChange()
        {
            try
            {
                Debug.WriteLine(DevRel.LinkStatus.Param);
                DevRel.LinkStatus.SendLockedRequest();
                if (DevRel.LinkStatus.Param is DevMuteGroup muteGroup)
                {
                    DevControl.UpdateProLock(DevRel.LinkStatus.IPAddr, LockParamType.Mute, muteGroup.IsProLock);
                }
                if (DevRel.LinkStatus.Param is DevGain gain)
                {
                    DevControl.UpdateProLock(DevRel.LinkStatus.IPAddr, LockParamType.Gain, gain.IsProLock);
                }
                if (DevRel.LinkStatus.Param is DevGainDly gainDly)
                {
                    DevControl.UpdateProLock(DevRel.LinkStatus.IPAddr, LockParamType.Gain, gainDly.IsProLock);
                    DevControl.UpdateProLock(DevRel.LinkStatus.IPAddr, LockParamType.Delay, gainDly.IsProLock);
                }
                if (DevRel.LinkStatus.Param is DevSwitch swth)
                {
                    DevControl.UpdateProLock(DevRel.LinkStatus.IPAddr, LockParamType.Mute, swth.IsProLock);
                }
                if (DevRel.LinkStatus.Param is DevICGain gainv)
                {
                    DevControl.UpdateProLock(DevRel.LinkStatus.IPAddr, LockParamType.Gain, gainv.IsProLock);
                    DevControl.UpdateProLock(DevRel.LinkStatus.IPAddr, LockParamType.Buzz, gainv.IsProLock);
                }
                if (DevRel.LinkStatus.Param is DevWAH wah)
                {
                    DevControl.UpdateProLock(DevRel.LinkStatus.IPAddr, LockParamType.Gain, wah.IsProLock);
                }
            }
            catch { }
        }
        #endregion

        #region Parts of the item

        /// <summary>Devices waiting to be connected again.</summary>
        private static Queue<DevRelatedInfo> reconnectRow;
        /// <summary>The master gain edits, run one at a time in order.</summary>
        private static readonly System.Collections.Concurrent.BlockingCollection<Action> queueModify1 = StartQueue();
        private static readonly Log log = new Log();

        /// <summary>
        /// One background thread consumes the queue for the life of the process and runs each
        /// action in the order added. Because it is a background thread, it does not keep the
        /// process alive.
        /// </summary>
        private static System.Collections.Concurrent.BlockingCollection<Action> StartQueue()
        {
            var q = new System.Collections.Concurrent.BlockingCollection<Action>();
            new System.Threading.Thread(() => { foreach (Action a in q.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
            return q;
        }

        private class Log { public void Info(string s) { System.Diagnostics.Debug.WriteLine(s); } }

        /// <summary>
        /// This nested class hides System.Windows.MessageBox inside DeviceItem, so the
        /// MessageBox.Warning call in AskSave resolves here.
        /// </summary>
        private static class MessageBox
        {
            public static MessageBoxResult Warning(string text, string caption, MessageBoxButton buttons) { return System.Windows.MessageBox.Show(text, caption, buttons, MessageBoxImage.Warning); }
        }

        /// <summary>The selected item's border takes the selection colour, the others none.</summary>
        private void RedefineColor()
        {
            // Only this item gets the highlight, and every other selected item gets a transparent
            // border. With several items selected, only the one selected last is highlighted.
            foreach (DeviceItem d in MainWindow.devs)
                if (d.border != null) d.border.BorderBrush = d == this ? SystemColors.HighlightBrush : Brushes.Transparent;
        }

        /// <summary>The item's background by the device's family (one brush per family), online or not.</summary>
        private void SetDeviceBrush()
        {
            if (border == null || DevRel == null) return;
            // A model not found in ProInterface falls back to the default family value.
            DevInterface itfc = CSysMess.ProInterface.TryGetValue(DevRel.ModelID, out DevInterface i) ? i : default(DevInterface);
            if (!_brushMap.TryGetValue(itfc, out Brush b))
                _brushMap[itfc] = b = new SolidColorBrush(Color.FromRgb(0x30, (byte)(0x40 + 0x20 * ((int)itfc % 4)), 0x60));
            // Without a session, the background is grey, whatever the family.
            border.Background = DevRel.LinkStatus != null ? b : Brushes.Gray;
        }

        /// <summary>Shows the device's and the panel's lock.</summary>
        private void UpdateLockState(bool devLocked, bool proLocked)
        {
            // The null checks let this run before the template is applied.
            if (btnDeviceLock != null) btnDeviceLock.IsSelected = devLocked;
            if (btnLock != null) btnLock.IsSelected = proLocked;
        }

        private static ImageSource ToGrayBitmap(string file)
        {
            // Gray8 has no alpha channel, so transparent areas of the file do not stay
            // transparent.
            return new FormatConvertedBitmap(new BitmapImage(new Uri(file, UriKind.Absolute)), PixelFormats.Gray8, null, 0);
        }
        #endregion
    }
}
