/*
 * A templated control that shows one device's work mode in a combo box and its route as a set of
 * lit buttons, drawn either as a route lock or as a matrix. OnApplyTemplate takes the named
 * template parts and hooks the combo box. Loaded subscribes to the language and device events of
 * CSysMess and draws once. DeviceChanged queues ResetButton on the dispatcher for the current
 * device only. ResetButton picks ResetRoutelock or ResetMatrix by IsRouteLock; both decode
 * Mess.RouteLock through ProtocolNode.RouteLock_Bit and light the matching buttons of
 * routeBtnList. A combo box change is sent to the device as a work mode unless reseting or
 * disableWorkMode holds, which keeps redraws from sending a mode back.
 */
using DevOperate;
using System;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;

namespace WpfApp.Control
{
    /// <summary>
    /// SmallWorkMode.xaml 的交互逻辑
    /// </summary>
    public partial class SmallWorkMode : UserControl
    {
        /// <summary>
        /// Index defaults to 0; IsRouteLock defaults to false and calls IsRouteLockyChanged on each
        /// change, so flipping it redraws the buttons.
        /// </summary>
        static SmallWorkMode()
        {
            IndexProperty = ControlExtend.RegisterProperty("Index", typeof(Int32), typeof(SmallWorkMode), 0);
            IsRouteLockProperty = DependencyProperty.Register("IsRouteLock", typeof(bool), typeof(SmallWorkMode), new PropertyMetadata(false, IsRouteLockyChanged));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SmallWorkMode), new FrameworkPropertyMetadata(typeof(SmallWorkMode)));
        }
        /// <summary>
        /// Template parts filled in OnApplyTemplate and null until then; SetLanguage tests
        /// _cbiMode0 and DeviceChanged tests _comMode for that.
        /// </summary>
        private MyComboBox _comMode;
        /// <summary>
        /// The eight lettered buttons, A1 to D2, are the route buttons SetRouteLayout arranges into
        /// routeBtnList, grouped differently for each layout.
        /// </summary>
        private SelectableButton _btnOut0;
        private SelectableButton _btnOut1;
        private SelectableButton _btnA1;
        private SelectableButton _btnA2;
        private SelectableButton _btnB1;
        private SelectableButton _btnB2;
        private SelectableButton _btnC1;
        private SelectableButton _btnC2;
        private SelectableButton _btnD1;
        private SelectableButton _btnD2;
        private TextBlock _txtSign0;
        private TextBlock _txtSign1;
        private Grid _grdRoute0;
        private Grid _grdRoute1;
        private ColumnDefinition _colIn0;
        private ColumnDefinition _colIn1;
        private ColumnDefinition _colIn2;
        private ColumnDefinition _colIn3;
        /// <summary>
        /// The four mode items whose text SetLanguage writes.
        /// </summary>
        private ComboBoxItem _cbiMode0;
        private ComboBoxItem _cbiMode1;
        private ComboBoxItem _cbiMode2;
        private ComboBoxItem _cbiMode3;
        private Border _bdr_Routelock;
        /// <summary>
        /// Label strips for input and output numbers; SetRouteLayout sets their ItemOfLine, and
        /// ResetMatrix reads the length of the first input line to choose its formula.
        /// </summary>
        private LineLabels msvMixInMatrix;
        private LineLabels msvMixOutMatrix;
        /// <summary>
        /// Rows of route buttons indexed [i][j] by ResetRoutelock and ResetMatrix; SetRouteLayout
        /// replaces it as a whole for each layout code it knows.
        /// </summary>
        private List<List<SelectableButton>> routeBtnList;
        private Dictionary<string, SelectableButton> dictRouteBtn;
        /// <summary>
        /// Set while the selection is changed in code, so comMode_SelectionChanged does
        /// not send that change back to the device.
        /// </summary>
        private bool reseting;
        /// <summary>
        /// While true, comMode_SelectionChanged sends nothing; IsCheck reads and writes the same
        /// flag inverted.
        /// </summary>
        public bool disableWorkMode;
        public SmallWorkMode()
        {
            // Only Loaded is hooked here; the template parts arrive later, in OnApplyTemplate.
            this.Loaded += SmallWorkMode_Loaded;
        }

        /// <summary>
        /// Handler for CSysMess.CurLanguageChanged, subscribed in SmallWorkMode_Loaded.
        /// </summary>
        private void CSysMess_CurLanguageChanged()
        {
            this.SetLanguage();
        }

        /// <summary>The mode names of the combo box items, in the order of ProWorkMode.</summary>
        public void SetLanguage()
        {
            // Returns while the template has not been applied, since the items come from it;
            // OnApplyTemplate calls this again once they exist.
            if (_cbiMode0 == null)
                return;
            _cbiMode0.Content = LoginWindow.language.GetItemString("SepMode");
            _cbiMode1.Content = LoginWindow.language.GetItemString("ThcvMode");
            _cbiMode2.Content = LoginWindow.language.GetItemString("Vga4kMode");
            _cbiMode3.Content = LoginWindow.language.GetItemString("OtherMode");
        }

        /// <summary>Takes the named parts of the template (Themes/Generic.xaml).</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _comMode = GetTemplateChild("comMode") as MyComboBox;
            _btnOut0 = GetTemplateChild("btnOut0") as SelectableButton;
            _btnOut1 = GetTemplateChild("btnOut1") as SelectableButton;
            _btnA1 = GetTemplateChild("btnA1") as SelectableButton;
            _btnA2 = GetTemplateChild("btnA2") as SelectableButton;
            _btnB1 = GetTemplateChild("btnB1") as SelectableButton;
            _btnB2 = GetTemplateChild("btnB2") as SelectableButton;
            _btnC1 = GetTemplateChild("btnC1") as SelectableButton;
            _btnC2 = GetTemplateChild("btnC2") as SelectableButton;
            _btnD1 = GetTemplateChild("btnD1") as SelectableButton;
            _btnD2 = GetTemplateChild("btnD2") as SelectableButton;
            _txtSign0 = GetTemplateChild("txtSign0") as TextBlock;
            _txtSign1 = GetTemplateChild("txtSign1") as TextBlock;
            _grdRoute0 = GetTemplateChild("grdRoute0") as Grid;
            _grdRoute1 = GetTemplateChild("grdRoute1") as Grid;
            _colIn0 = GetTemplateChild("colIn0") as ColumnDefinition;
            _colIn1 = GetTemplateChild("colIn1") as ColumnDefinition;
            _colIn2 = GetTemplateChild("colIn2") as ColumnDefinition;
            _colIn3 = GetTemplateChild("colIn3") as ColumnDefinition;
            _cbiMode0 = GetTemplateChild("cbiMode0") as ComboBoxItem;
            _cbiMode1 = GetTemplateChild("cbiMode1") as ComboBoxItem;
            _cbiMode2 = GetTemplateChild("cbiMode2") as ComboBoxItem;
            _cbiMode3 = GetTemplateChild("cbiMode3") as ComboBoxItem;
            _bdr_Routelock = GetTemplateChild("bdr_Routelock") as Border;
            msvMixInMatrix = GetTemplateChild("msvMixInMatrix") as LineLabels;
            msvMixOutMatrix = GetTemplateChild("msvMixOutMatrix") as LineLabels;
            // Hooked after the parts are taken so the handler can read comMode; each applied
            // template hooks its own combo box.
            _comMode.SelectionChanged += comMode_SelectionChanged;
            SetLanguage();
        }
        #region Control

        #region Control

        /// <summary>
        /// Read-only access to the template parts for code outside the control; each is null before
        /// OnApplyTemplate.
        /// </summary>
        public MyComboBox comMode
        {
            get { return _comMode; }
        }
        public SelectableButton btnOut0
        {
            get { return _btnOut0; }
        }
        public SelectableButton btnOut1
        {
            get { return _btnOut1; }
        }

        public SelectableButton btnA1
        {
            get { return _btnA1; }
        }
        public SelectableButton btnA2
        {
            get { return _btnA2; }
        }
        public SelectableButton btnB1
        {
            get { return _btnB1; }
        }
        public SelectableButton btnB2
        {
            get { return _btnB2; }
        }
        public SelectableButton btnC1
        {
            get { return _btnC1; }
        }
        public SelectableButton btnC2
        {
            get { return _btnC2; }
        }
        public SelectableButton btnD1
        {
            get { return _btnD1; }
        }
        public SelectableButton btnD2
        {
            get { return _btnD2; }
        }

        public TextBlock txtSign0
        {
            get { return _txtSign0; }
        }
        public TextBlock txtSign1
        {
            get { return _txtSign1; }
        }
        public Grid grdRoute0
        {
            get { return _grdRoute0; }
        }
        public Grid grdRoute1
        {
            get { return _grdRoute1; }
        }
        public ColumnDefinition colIn0
        {
            get { return _colIn0; }
        }
        public ColumnDefinition colIn1
        {
            get { return _colIn1; }
        }
        public ColumnDefinition colIn2
        {
            get { return _colIn2; }
        }
        public ColumnDefinition colIn3
        {
            get { return _colIn3; }
        }
        public ComboBoxItem cbiMode0
        {
            get { return _cbiMode0; }
        }
        public ComboBoxItem cbiMode1
        {
            get { return _cbiMode1; }
        }
        public ComboBoxItem cbiMode2
        {
            get { return _cbiMode2; }
        }
        public ComboBoxItem cbiMode3
        {
            get { return _cbiMode3; }
        }
        public Border bdr_Routelock
        {
            get { return _bdr_Routelock; }
        }
        #endregion
        #endregion
        #region Property
        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }
        public static readonly DependencyProperty IndexProperty;
        public bool IsRouteLock
        {
            get { return (bool)GetValue(IsRouteLockProperty); }
            set { SetValue(IsRouteLockProperty, value); }
        }
        public static readonly DependencyProperty IsRouteLockProperty;
        /// <summary>
        /// The mode shown (the combo box index, -1 for none). The amplifier settings page clears
        /// IsCheck before setting it, so a mode it shows is not sent back to the device.
        /// </summary>
        public int Mode
        {
            get { return _comMode == null ? -1 : _comMode.SelectedIndex; }
            set { if (_comMode != null) _comMode.SelectedIndex = value; }
        }
        /// <summary>Whether a change of the mode is sent to the device (the opposite of disableWorkMode).</summary>
        public bool IsCheck
        {
            get { return !disableWorkMode; }
            set { disableWorkMode = !value; }
        }
        /// <summary>
        /// Passes the current device so that DeviceChanged's own check (dm equal to Mess) passes
        /// and the redraw is queued; guid and rel are not read there.
        /// </summary>
        private static void IsRouteLockyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The flag chooses the view ResetButton shows: the route lock or the matrix.
            SmallWorkMode swm = (SmallWorkMode)d;
            swm.DeviceChanged(null, null, swm.Mess);
        }
        #endregion
        #region Method

        internal void DeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            // The current device's buttons are shown again; what is selected in code is not sent back to the device.
            if (dm == null || dm != Mess || _comMode == null)
                return;
            // BeginInvoke queues the redraw on the control's dispatcher and returns, so the redraw
            // runs on the UI thread after the caller's code finishes.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // reseting covers the WorkMode = SEP inside ResetRoutelock and ResetMatrix, whose
                // SelectionChanged would otherwise send SEP to the device.
                reseting = true;
                ResetButton();
                reseting = false;
            }));
        }
        private void btnRoute_Click(object sender, RoutedEventArgs e)
        {
        }
        private void SmallWorkMode_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing each handler before adding it keeps one subscription per event when Loaded
            // fires again, as it does each time the control re-enters the visual tree.
            CSysMess.CurLanguageChanged -= CSysMess_CurLanguageChanged;
            CSysMess.CurLanguageChanged += CSysMess_CurLanguageChanged;
            CSysMess.CurDeviceChanged -= DeviceChanged;
            CSysMess.CurDeviceChanged += DeviceChanged;
            CSysMess.CurDMChanged -= DeviceChanged;
            CSysMess.CurDMChanged += DeviceChanged;
            // Draws the current device at once instead of waiting for the next device event.
            DeviceChanged(null, null, Mess);
        }

        /// <summary>
        /// Reads the application's current device on each access, so the dm != Mess test in
        /// DeviceChanged compares against the device current at that moment.
        /// </summary>
        private DevMess Mess
        {
            get
            {
                return WpfApplication.CurMess;
            }
        }
        private DevRelatedInfo DevRel
        {
            get
            {
                return WpfApplication.CurDevRel;
            }
        }
        /// <summary>
        /// The combo box index is cast straight to ProWorkMode, so the item order must match the
        /// enum; the setter moves the selection and so raises comMode_SelectionChanged.
        /// </summary>
        public ProWorkMode WorkMode
        {
            get
            {
                Int32 comboboxcount = comMode.Items.Count;
                if (comMode.SelectedIndex < comboboxcount)
                {
                    return (DevOperate.ProWorkMode)comMode.SelectedIndex;
                }
                else
                {
                    return WorkMode;
                }
            }
            set
            {
                comMode.SelectedIndex = (Int32)value;
            }
        }
        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing is sent while IsCheck is false, while code is redrawing (reseting), or with
            // no current device.
            if (disableWorkMode != true)
            {
                if (reseting)
                {
                    return;
                }
                if (this.Mess != null)
                {
                    // The last item of the list is never sent: with five items, picking index 4
                    // changes nothing on the device.
                    if ((Int32)WorkMode == comMode.Items.Count - 1)
                    {
                        return;
                    }
                    // An exception from SendCmd is caught and dropped, so the picked mode stays
                    // shown whether or not it reached the device.
                    try
                    {
                        this.DevRel.SendCmd(ProtocolNode.Set_WorkMode_Single((int)WorkMode), this.Mess);
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
        }
        private void ResetComboBox()
        {
            reseting = true;
            switch (WorkMode)
            {
                case ProWorkMode.SEP:
                    this.comMode.SelectedItem = LoginWindow.language.GetItemString("SepMode");
                    break;
                case ProWorkMode.THCV:
                    this.comMode.SelectedItem = LoginWindow.language.GetItemString("ThcvMode");
                    break;
                case ProWorkMode.VGA4K:
                    this.comMode.SelectedItem = LoginWindow.language.GetItemString("Vga4kMode");
                    break;
                case ProWorkMode.OTHER:
                    this.comMode.SelectedItem = LoginWindow.language.GetItemString("OtherMode");
                    break;
            }
            reseting = false;
        }

        /// <summary>
        /// 显示当前状态下按钮被选中状态
        /// </summary>
        public void ResetButton()
        {
            // IsRouteLock chooses the view; with no current device nothing is redrawn and the
            // buttons keep their state.
            if (this.IsRouteLock)
            {
                if (Mess != null)
                {
                    ResetRoutelock();
                }
            }
            else
            {
                if (Mess != null)
                {
                    ResetMatrix();
                }
            }
        }
        public void ResetRoutelock()
        {
            String innum, outnum;
            // SEP is shown in the combo box whenever a route is drawn.
            this.WorkMode = ProWorkMode.SEP;
            SetRouteLayout("05");
            // RouteLock_Bit splits Mess.RouteLock into a route string whose characters are read as
            // digits, plus the input and output numbers as strings; if any of the three is empty,
            // every button is left as it was.
            String routestr = ProtocolNode.RouteLock_Bit(Mess.RouteLock, out innum, out outnum);
            if (routestr != "" && innum != "" && outnum != "")
            {
                // Every button is either lit or cleared, so walking rows and columns from the end
                // does not change the result.
                for (int i = routeBtnList.Count - 1; i >= 0; i--)
                {
                    List<SelectableButton> sblists = routeBtnList[i];
                    for (int j = sblists.Count - 1; j >= 0; j--)
                    {
                        // A digit character minus 48, the code of '0', gives its value. A button
                        // lights when its column j equals the digit at position innum and its row
                        // parity matches the output: innum "1", a first digit '1' and outnum "2"
                        // light column 1 of rows 1 and 3.
                        if (j == Convert.ToInt32(routestr[Convert.ToInt32(innum) - 1]) - 48 && i % 2 == Convert.ToInt32(outnum) - 1)
                        {
                            sblists[j].IsSelected = true;
                        }
                        else
                        {
                            sblists[j].IsSelected = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Like ResetRoutelock, but odd rows shift the column by an offset and only the two rows of
        /// the chosen output can light.
        /// </summary>
        public void ResetMatrix()
        {
            String innum, outnum;
            this.WorkMode = ProWorkMode.SEP;
            SetRouteLayout("05");
            String routestr = ProtocolNode.RouteLock_Bit(Mess.RouteLock, out innum, out outnum);
            if (routestr != "" && innum != "" && outnum != "")
            {
                // The length of the first input label line chooses the formula; any length other
                // than 2 or 20 leaves the buttons as they were.
                Int32 count = this.msvMixInMatrix.ItemOfLine[0].Count;
                if (count == 2)
                {
                    for (int i = routeBtnList.Count - 1; i >= 0; i--)
                    {
                        List<SelectableButton> sblists = routeBtnList[i];
                        for (int j = sblists.Count - 1; j >= 0; j--)
                        {
                            // With 2 labels per line, odd rows shift the column by 2 and only rows
                            // (outnum-1)*2 and (outnum-1)*2+1 qualify: outnum "2" and digit 1 ask
                            // for column 1 on row 2 and column 3 on row 3.
                            if ((j == (Convert.ToInt32(routestr[Convert.ToInt32(innum) - 1]) - 48 + (i % 2) * 2))
                                && (i < Convert.ToInt32(outnum) * 2)
                                && (i >= (Convert.ToInt32(outnum) - 1) * 2))
                            {
                                sblists[j].IsSelected = true;
                            }
                            else
                            {
                                sblists[j].IsSelected = false;
                            }
                        }
                    }
                }
                else if (count == 20)
                {
                    for (int i = routeBtnList.Count - 1; i >= 0; i--)
                    {
                        List<SelectableButton> sblists = routeBtnList[i];
                        for (int j = sblists.Count - 1; j >= 0; j--)
                        {
                            // With 20 labels per line the odd-row shift is 16 and the same two
                            // rows per output apply, so outnum "1" and digit 0 ask for column 0 on
                            // row 0 and column 16 on row 1.
                            if ((j == (Convert.ToInt32(routestr[Convert.ToInt32(innum) - 1]) - 48 + (i % 2) * 16))
                                && (i < Convert.ToInt32(outnum) * 2)
                                && (i >= (Convert.ToInt32(outnum) - 1) * 2))
                            {
                                sblists[j].IsSelected = true;
                            }
                            else
                            {
                                sblists[j].IsSelected = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets the input and output labels and the rows of routeBtnList for a layout code; a code
        /// with no case changes nothing.
        /// </summary>
        private void SetRouteLayout(string code)
        {
            switch (code)
            {
                // "03": two lines of two inputs and four single outputs, with the route buttons in
                // four rows of two that pair A with B and C with D.
                case "03":
                    msvMixInMatrix.ItemOfLine = new List<List<string>>()
                   {
                       new List<string>(){"1","2" },
                       new List<string>(){"3","4" }
                   };
                    msvMixOutMatrix.ItemOfLine = new List<List<string>>()
                   {
                       new List<string>(){"1" },
                       new List<string>(){"2" },
                       new List<string>(){"3" },
                       new List<string>(){"4"}
                   };
                    routeBtnList = new List<List<SelectableButton>>()
                   {
                       new List<SelectableButton>() { _btnA1, _btnB1 },
                       new List<SelectableButton>() { _btnA2, _btnB2 },
                       new List<SelectableButton>() { _btnC1, _btnD1 },
                       new List<SelectableButton>() { _btnC2, _btnD2 }
                   };
                    break;
                // "07": one line of four inputs and four single outputs, with each route button in
                // its own row, A1 to D2 in order.
                case "07":
                    msvMixInMatrix.ItemOfLine = new List<List<string>>()
                   {
                       new List<string>(){ "1","2","3","4" }
                   };
                    msvMixOutMatrix.ItemOfLine = new List<List<string>>()
                   {
                       new List<string>(){"1" },
                       new List<string>(){"2" },
                       new List<string>(){"3" },
                       new List<string>(){"4" }
                   };
                    routeBtnList = new List<List<SelectableButton>>()
                   {
                       new List<SelectableButton>()  { _btnA1},
                       new List<SelectableButton>()  { _btnA2 },
                       new List<SelectableButton>()  { _btnB1 },
                       new List<SelectableButton>()  { _btnB2 },
                       new List<SelectableButton>()  { _btnC1 },
                       new List<SelectableButton>()  { _btnC2 },
                       new List<SelectableButton>()  { _btnD1 },
                       new List<SelectableButton>()  { _btnD2 }
                   };
                    break;
                // "08": sixteen inputs and sixteen outputs in lines of four, with the same eight
                // single-button rows as "07".
                case "08":
                    msvMixInMatrix.ItemOfLine = new List<List<string>>()
                   {
                       new List<string>(){ "1","2","3","4" },
                       new List<string>(){ "5","6","7","8" },
                       new List<string>(){ "9","10","11","12" },
                       new List<string>(){ "13","14","15","16"}
                   };
                    msvMixOutMatrix.ItemOfLine = new List<List<string>>()
                   {
                       new List<string>(){"1","2","3","4" },
                       new List<string>(){"5","6","7","8" },
                       new List<string>(){"9","10","11","12" },
                       new List<string>(){"13","14","15","16"}
                   };
                    routeBtnList = new List<List<SelectableButton>>()
                   {
                       new List<SelectableButton>() { _btnA1},
                       new List<SelectableButton>() { _btnA2},
                       new List<SelectableButton>() { _btnB1},
                       new List<SelectableButton>() { _btnB2},
                       new List<SelectableButton>() { _btnC1},
                       new List<SelectableButton>() { _btnC2},
                       new List<SelectableButton>() { _btnD1},
                       new List<SelectableButton>() { _btnD2}
                   };
                    break;
            }
        }
        #endregion
    }
}
