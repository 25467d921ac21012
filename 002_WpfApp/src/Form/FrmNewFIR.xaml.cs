/*
 * Shows the FIR coefficients of a device's channels on one page. Up to ten fixed slots (a left
 * list control, a FIR control and a show button each) are bound to the channel names in the
 * current message's _dicFir, and the selected channel's coefficients are pushed into the plot
 * panel. The Loaded handler builds the slot lists and channel-keyed maps and hooks the slot
 * events, then calls ResetFir to bind channels to slots. Device events, slot clicks and buttons
 * all lead to leftFir_SelectedChanged, which sets Channel and calls RedrawLine. Bypass and import
 * send data to the device through DevCmd and FirTransfer, while design and filter open the
 * designer from the main window.
 */
using AppControl;
using AppHelper;
using DevOperate;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp.Form
{
    public partial class FrmNewFIR : FrmBase
    {
        /// <summary>
        /// Dependency properties behind Channel, ChannelType, IsMax and IsGPAForm, registered in
        /// the static constructor with defaults "1", "0", false and false.
        /// </summary>
        public static readonly DependencyProperty ChannelProperty;
        public static readonly DependencyProperty ChannelTypeProperty;
        public static readonly DependencyProperty IsMaxProperty;
        public static readonly DependencyProperty IsGPAFormProperty;

        /// <summary>
        /// Maps a bound channel name to the show button of its slot; ResetFir rebuilds it together
        /// with LeftFirMap and NewFirMap, so the three maps hold the same keys.
        /// </summary>
        public Dictionary<string, WpfApp.Control.SelectableButton> ShowBtnMap;
        private Dictionary<string, WpfApp.Control.LeftFirControl> btnChanList;
        private Dictionary<string, CheckBox> cbxChanList;
        /// <summary>
        /// The ten left slot controls in display order. Index i in LeftFirList, NewFirList and
        /// ShowBtnList belongs to the same slot, and ResetFir and leftFir_SelectedChanged rely on
        /// that pairing.
        /// </summary>
        private List<WpfApp.Control.LeftFirControl> LeftFirList;
        public Dictionary<string, WpfApp.Control.LeftFirControl> LeftFirMap;
        private List<WpfApp.Control.NewFirControl> NewFirList;
        public Dictionary<string, WpfApp.Control.NewFirControl> NewFirMap;
        /// <summary>
        /// True while ResetFir rebinds the slots; OnDMChanged checks it so that a data change
        /// raised during a rebuild does not start a second ResetFir.
        /// </summary>
        private bool reseting;
        private List<WpfApp.Control.SelectableButton> ShowBtnList;

        public static DependencyProperty MaxOrderProperty;
        public static DependencyProperty OrderItemsProperty;

        public int FirIndex;
        internal FrmNewFIR frm;

        /// <summary>
        /// Read-only accessors returning the underscore-prefixed element fields, so the rest of the
        /// class refers to the elements by these names.
        /// </summary>
        public WpfApp.Control.SelectableButton btn144dB
        {
            get
            {
                return _btn144dB;
            }
        }

        public WpfApp.Control.SelectableButton btn72dB
        {
            get
            {
                return _btn72dB;
            }
        }

        public WpfApp.Control.SelectableButton btnDesign
        {
            get
            {
                return _btnDesign;
            }
        }

        public WpfApp.Control.SelectableButton btnFilter
        {
            get
            {
                return _btnFilter;
            }
        }

        public WpfApp.Control.SelectableButton btnMagnitude
        {
            get
            {
                return _btnMagnitude;
            }
        }

        public WpfApp.Control.SelectableButton btnPhase
        {
            get
            {
                return _btnPhase;
            }
        }

        private WpfApp.Control.SelectableButton btnShowCh1
        {
            get
            {
                return _btnShowCh1;
            }
        }

        private WpfApp.Control.SelectableButton btnShowCh2
        {
            get
            {
                return _btnShowCh2;
            }
        }

        private WpfApp.Control.SelectableButton btnShowCh3
        {
            get
            {
                return _btnShowCh3;
            }
        }

        private WpfApp.Control.SelectableButton btnShowCh4
        {
            get
            {
                return _btnShowCh4;
            }
        }

        private WpfApp.Control.SelectableButton btnShowCh5
        {
            get
            {
                return _btnShowCh5;
            }
        }

        private WpfApp.Control.SelectableButton btnShowCh6
        {
            get
            {
                return _btnShowCh6;
            }
        }

        private WpfApp.Control.SelectableButton btnShowCh7
        {
            get
            {
                return _btnShowCh7;
            }
        }

        private WpfApp.Control.SelectableButton btnShowCh8
        {
            get
            {
                return _btnShowCh8;
            }
        }

        private WpfApp.Control.SelectableButton btnShowCh9
        {
            get
            {
                return _btnShowCh9;
            }
        }

        private WpfApp.Control.SelectableButton btnShowCh10
        {
            get
            {
                return _btnShowCh10;
            }
        }

        private WpfApp.Control.NewFirControl ctrlFir0
        {
            get
            {
                return _ctrlFir0;
            }
        }

        private WpfApp.Control.NewFirControl ctrlFir1
        {
            get
            {
                return _ctrlFir1;
            }
        }

        private WpfApp.Control.NewFirControl ctrlFir2
        {
            get
            {
                return _ctrlFir2;
            }
        }

        private WpfApp.Control.NewFirControl ctrlFir3
        {
            get
            {
                return _ctrlFir3;
            }
        }

        private WpfApp.Control.NewFirControl ctrlFir4
        {
            get
            {
                return _ctrlFir4;
            }
        }

        private WpfApp.Control.NewFirControl ctrlFir5
        {
            get
            {
                return _ctrlFir5;
            }
        }

        private WpfApp.Control.NewFirControl ctrlFir6
        {
            get
            {
                return _ctrlFir6;
            }
        }

        private WpfApp.Control.NewFirControl ctrlFir7
        {
            get
            {
                return _ctrlFir7;
            }
        }

        private WpfApp.Control.NewFirControl ctrlFir8
        {
            get
            {
                return _ctrlFir8;
            }
        }

        private WpfApp.Control.NewFirControl ctrlFir9
        {
            get
            {
                return _ctrlFir9;
            }
        }

        private WpfApp.Control.LeftFirControl leftFir0
        {
            get
            {
                return _leftFir0;
            }
        }

        private WpfApp.Control.LeftFirControl leftFir1
        {
            get
            {
                return _leftFir1;
            }
        }

        private WpfApp.Control.LeftFirControl leftFir2
        {
            get
            {
                return _leftFir2;
            }
        }

        private WpfApp.Control.LeftFirControl leftFir3
        {
            get
            {
                return _leftFir3;
            }
        }

        private WpfApp.Control.LeftFirControl leftFir4
        {
            get
            {
                return _leftFir4;
            }
        }

        private WpfApp.Control.LeftFirControl leftFir5
        {
            get
            {
                return _leftFir5;
            }
        }

        private WpfApp.Control.LeftFirControl leftFir6
        {
            get
            {
                return _leftFir6;
            }
        }

        private WpfApp.Control.LeftFirControl leftFir7
        {
            get
            {
                return _leftFir7;
            }
        }

        private WpfApp.Control.LeftFirControl leftFir8
        {
            get
            {
                return _leftFir8;
            }
        }

        private WpfApp.Control.LeftFirControl leftFir9
        {
            get
            {
                return _leftFir9;
            }
        }

        private WpfApp.Control.MyBothScrollViewer msvBtn
        {
            get
            {
                return _msvBtn;
            }
        }

        public WpfApp.Control.MyFIRPannel myFIR
        {
            get
            {
                return _myFIR;
            }
        }

        private MyGrid myGrid
        {
            get
            {
                return _myGrid;
            }
        }

        private System.Windows.Controls.RowDefinition rowFIR
        {
            get
            {
                return _rowFIR;
            }
        }

        private WpfApp.Control.MyScrollViewer svEQ
        {
            get
            {
                return _svEQ;
            }
        }

        private System.Windows.Controls.ScrollViewer svMain
        {
            get
            {
                return _svMain;
            }
        }

        /// <summary>
        /// Set by the constructor to the instance built last, so with several pages it refers to
        /// the newest one.
        /// </summary>
        public static FrmNewFIR Form
        {
            get;

            private set;
        }

        static FrmNewFIR()
        {
            // The first five properties are registered through ControlExtend.RegisterProperty.
            // OrderItems is registered directly, and its default one-element array is a single
            // instance held by the metadata, so every page that never sets OrderItems reads that
            // same array.
            IsMaxProperty = WpfApp.Control.ControlExtend.RegisterProperty("IsMax", typeof(bool), typeof(FrmNewFIR), false);
            IsGPAFormProperty = WpfApp.Control.ControlExtend.RegisterProperty("IsGPAForm", typeof(bool), typeof(FrmNewFIR), false);
            ChannelTypeProperty = WpfApp.Control.ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(FrmNewFIR), "0");
            ChannelProperty = WpfApp.Control.ControlExtend.RegisterProperty("Channel", typeof(string), typeof(FrmNewFIR), "1");
            // MaxOrder caps the coefficient count that an import accepts: with the default 2048, a
            // file of 2049 values is rejected.
            MaxOrderProperty = WpfApp.Control.ControlExtend.RegisterProperty("MaxOrder", typeof(int), typeof(FrmNewFIR), 2048);
            OrderItemsProperty = DependencyProperty.Register("OrderItems", typeof(uint[]), typeof(FrmNewFIR), new PropertyMetadata(new uint[1]));
        }

        public int MaxOrder {
            get  {
                return (int)GetValue(MaxOrderProperty);
            }

            set {
                SetValue(MaxOrderProperty, value);
            }
        }
        public uint[] OrderItems {
            get  {
                return (uint[])GetValue(OrderItemsProperty);
            }

            set {
                SetValue(OrderItemsProperty, value);
            }
        }
        /// <summary>
        /// Form is assigned after InitializeComponent, so it only refers to a page whose elements
        /// exist.
        /// </summary>
        public FrmNewFIR()
        {
            InitializeComponent();
            Form = this;
        }

        public event Action MaxClick;

        public event Action MinClick;

        public event Action<FrmNewFIR> PopWindow;

        public string Channel {
            get  {
                return (string)GetValue(ChannelProperty);
            }

            set {
                SetValue(ChannelProperty, value);
            }
        }
        public string ChannelType {
            get  {
                return (string)GetValue(ChannelTypeProperty);
            }

            set {
                SetValue(ChannelTypeProperty, value);
            }
        }
        public bool IsMax {
            get  {
                return (bool)GetValue(IsMaxProperty);
            }

            set {
                SetValue(IsMaxProperty, value);
            }
        }
        public bool IsGPAForm {
            get  {
                return (bool)GetValue(IsGPAFormProperty);
            }

            set {
                SetValue(IsGPAFormProperty, value);
            }
        }
        /// <summary>
        /// The inner panel that RedrawLine fills with the coefficient data.
        /// </summary>
        public AppControl.MyFIRPannel MyFir1 {
            get  {
                return myFIR.FirPan;
            }
        }
        protected WpfApp.Operation.DevDataOpr DeviceHelper {
            get  {
                return DevDataOpr.Inst;
            }
        }
        /// <summary>
        /// Copies the selected channel, the magnitude/phase view and the dB range from another
        /// page, then reapplies the gain range and redraws. The left slot highlight is not touched
        /// here; only the plot follows the copied Channel.
        /// </summary>
        public void CopyStatus(FrmNewFIR frmSource)
        {
            Channel = frmSource.Channel;
            myFIR.ShowPhase = frmSource.myFIR.ShowPhase;
            btnMagnitude.IsSelected = frmSource.btnMagnitude.IsSelected;
            btnPhase.IsSelected = frmSource.btnPhase.IsSelected;
            btn72dB.IsSelected = frmSource.btn72dB.IsSelected;
            btn144dB.IsSelected = frmSource.btn144dB.IsSelected;
            SetMaxMinGain();
            RedrawLine();
        }

        /// <summary>
        /// Queued on the page's dispatcher, so ResetFir touches the controls on the UI thread; it
        /// runs after this method has returned.
        /// </summary>
        public void Inst_ReadDevFinished(DevRelatedInfo devRel)
        {
            Dispatcher.BeginInvoke(new Action(() => ResetFir(devRel, devRel.Mess)));
        }

        /// <summary>
        /// Keeps the two view buttons mirroring ShowPhase, so exactly one of them is selected.
        /// </summary>
        public void ResetButton()
        {
            btnMagnitude.IsSelected = !myFIR.ShowPhase;
            btnPhase.IsSelected = myFIR.ShowPhase;
        }

        /// <summary>
        /// Example: a message with channels "A", "B", "C" binds slots 0 to 2, collapses slots 3 to
        /// 9, and keeps "B" selected if Channel was "B", otherwise selects slot 0. A null mess
        /// collapses every slot and selects nothing. ResetLeftControl and RedrawLine read CurMess
        /// rather than mess, so the text and plot come from CurMess.
        /// </summary>
        public void ResetFir(DevRelatedInfo devRel, DevMess mess)
        {
            // One slot per FIR channel of the device, in its order; the rest are hidden.
            reseting = true;
            // Clears the old bindings first, so slots that are left unbound end with a null
            // Channel, which the show-button and create handlers test for.
            ResetList();
            LeftFirMap.Clear();
            NewFirMap.Clear();
            ShowBtnMap.Clear();
            int i = 0;
            if (mess != null)
            {
                foreach (string chan in mess._dicFir.Keys)
                {
                    // Channels beyond the tenth have no slot and are not shown.
                    if (i >= LeftFirList.Count) break;
                    LeftFirList[i].Channel = chan;
                    NewFirList[i].Channel = chan;
                    LeftFirMap[chan] = LeftFirList[i];
                    NewFirMap[chan] = NewFirList[i];
                    ShowBtnMap[chan] = ShowBtnList[i];
                    ResetLeftControl(chan);
                    i++;
                }
            }
            for (int k = 0; k < LeftFirList.Count; k++)
            {
                // i is now the number of bound slots, so every slot below it is shown and the rest
                // are collapsed.
                Visibility v = k < i ? Visibility.Visible : Visibility.Collapsed;
                LeftFirList[k].Visibility = v;
                NewFirList[k].Visibility = v;
                ShowBtnList[k].Visibility = v;
            }
            // Keeps the current selection when the new channel set still contains it; otherwise it
            // falls back to the first slot.
            if (!string.IsNullOrEmpty(Channel) && LeftFirMap.ContainsKey(Channel))
                leftFir_SelectedChanged(LeftFirMap[Channel]);
            else if (i > 0)
                leftFir_SelectedChanged(LeftFirList[0]);
            // The flag is cleared before the final redraw. That redraw also runs when nothing was
            // selected, and it returns early if Channel is not in CurMess.
            reseting = false;
            RedrawLine();
        }

        /// <summary>
        /// Rebinds the slots from the page's current device and message.
        /// </summary>
        public void ResetSmallFIR()
        {
            ResetFir(CurDevRel, CurMess);
        }

        public void SetRecord()
        {
        }

        /// <summary>
        /// A different device always rebuilds the slots, with no check of the flag.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DevRelatedInfo devRel, DevMess mess)
        {
            ResetFir(devRel, mess);
        }

        /// <summary>
        /// Skipped while a rebuild is in progress, to avoid re-entering ResetFir.
        /// </summary>
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            if (!reseting) ResetFir(rel, mess);
        }

        /// <summary>
        /// Follows the input channel only when it is bound to a slot; unknown names leave the
        /// selection as it is.
        /// </summary>
        protected override void OnInChannelChanged()
        {
            if (InChannel != null && LeftFirMap != null && LeftFirMap.ContainsKey(InChannel)) leftFir_SelectedChanged(LeftFirMap[InChannel]);
        }

        /// <summary>
        /// Same as OnInChannelChanged, for the output channel.
        /// </summary>
        protected override void OnOutChannelChanged()
        {
            if (OutChannel != null && LeftFirMap != null && LeftFirMap.ContainsKey(OutChannel)) leftFir_SelectedChanged(LeftFirMap[OutChannel]);
        }

        /// <summary>
        /// The senders are compared by reference, so exactly one range button is selected; for
        /// example, a click on btn144dB sets MinGain to -144.
        /// </summary>
        private void btndB_Click(object sender, RoutedEventArgs e)
        {
            btn72dB.IsSelected = sender == btn72dB;
            btn144dB.IsSelected = sender == btn144dB;
            SetMaxMinGain();
            RedrawLine();
        }

        /// <summary>
        /// chan is read before the designer opens, so the designer gets the channel current at the
        /// click. RestComb runs on the designer's Loaded event and therefore only when that event
        /// fires after this subscription.
        /// </summary>
        public void btnDesign_Click(object sender, RoutedEventArgs e)
        {
            // The designer opens (through the main window's menu) on this page's channel; what it
            // writes comes back through AfterGeneralFir.
            string chan = Channel;
            MainWindow.Form.btnFIRDesigner.OnClick();
            FrmFIRDesigner designer = MainWindow.Form.frmFIRDesigner;
            designer.Loaded += (s, a) => designer.RestComb(chan);
        }

        /// <summary>
        /// btnDesign_Click subscribes first, so on the same Loaded event RestComb runs before
        /// ShowFilter(true).
        /// </summary>
        public void btnFilter_Click(object sender, RoutedEventArgs e)
        {
            // As btnDesign_Click, on the designer's Filter view.
            btnDesign_Click(sender, e);
            FrmFIRDesigner designer = MainWindow.Form.frmFIRDesigner;
            designer.Loaded += (s, a) => designer.ShowFilter(true);
        }

        /// <summary>
        /// RedrawLine only replots when channel is also the selected Channel; otherwise only the
        /// slot's text changes.
        /// </summary>
        public void FrmFIRDesigner_AfterGeneralFir(string channel)
        {
            // The designer wrote a new FIR into the channel: show it.
            ResetLeftControl(channel);
            RedrawLine();
        }

        /// <summary>
        /// Returns without change when there is no message, the channel has no FIR or no slot is
        /// bound to it. Info shows the coefficient count; 512 values give "512 taps". NewFirMap is
        /// indexed without its own check, because ResetFir fills it with the same keys as
        /// LeftFirMap.
        /// </summary>
        public void ResetLeftControl(string channel)
        {
            if (CurMess == null || !CurMess._dicFir.ContainsKey(channel) || !LeftFirMap.ContainsKey(channel)) return;
            FIRParam fir = CurMess._dicFir[channel];
            LeftFirMap[channel].ChannelName = channel;
            NewFirMap[channel].Info = fir.FirValue.Count + " taps";
        }

        /// <summary>
        /// Imports into the selected channel through the same path as a slot's own import button.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Channel) && LeftFirMap.ContainsKey(Channel))
                LeftFir_ImportBtnClick(LeftFirMap[Channel]);
        }

        /// <summary>
        /// Switches the plot to phase, then syncs the buttons and redraws.
        /// </summary>
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            myFIR.ShowPhase = true;
            ResetButton();
            RedrawLine();
        }

        /// <summary>
        /// A sender not in ShowBtnList gives -1, and an unbound slot has a null Channel; both are
        /// ignored.
        /// </summary>
        private void btnShowCh_IsVisibleChanged(object sender, RoutedEventArgs e)
        {
            // Show button N selects the channel of slot N.
            int idx = ShowBtnList.IndexOf(sender as SelectableButton);
            if (idx >= 0 && LeftFirList[idx].Channel != null)
                leftFir_SelectedChanged(LeftFirList[idx]);
        }

        /// <summary>
        /// Trims the text and parses it with invariant culture, exponents allowed. "1.5e-3" gives
        /// 0.0015, "1,5" throws FormatException because Float style has no thousands separator, and
        /// null throws on Trim.
        /// </summary>
        private decimal ChangeDataToD(string strData)
        {
            return decimal.Parse(strData.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
    
        /// <summary>
        /// The cast to object picks the other overload; without it the call would go to this method
        /// again.
        /// </summary>
        private void ctrlFir_CreateButtonClick(NewFirControl obj)
        {
            ctrlFir_CreateButtonClick((object)obj);
        }

        /// <summary>
        /// The slot is selected first, so Channel is the clicked channel when btnDesign_Click reads
        /// it.
        /// </summary>
        private void ctrlFir_CreateButtonClick(object obj)
        {
            // A channel's create button: the designer on that channel.
            NewFirControl ctrl = obj as NewFirControl;
            if (ctrl != null && ctrl.Channel != null && LeftFirMap.ContainsKey(ctrl.Channel))
                leftFir_SelectedChanged(LeftFirMap[ctrl.Channel]);
            btnDesign_Click(obj, null);
        }

        private void firControlList_PreviewMouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// WPF can raise Loaded again when the page is re-added to the tree. The null check lets
        /// the lists, maps and event subscriptions be created only once, so handlers are not
        /// attached twice.
        /// </summary>
        private void FrmNewFIR_Loaded(object sender, RoutedEventArgs e)
        {
            if (LeftFirList != null) return;
            // The lists and maps must exist before ResetFir, ResetList and the handlers run, since
            // all of them index into them.
            LeftFirList = new List<LeftFirControl> { leftFir0, leftFir1, leftFir2, leftFir3, leftFir4, leftFir5, leftFir6, leftFir7, leftFir8, leftFir9 };
            NewFirList = new List<NewFirControl> { ctrlFir0, ctrlFir1, ctrlFir2, ctrlFir3, ctrlFir4, ctrlFir5, ctrlFir6, ctrlFir7, ctrlFir8, ctrlFir9 };
            ShowBtnList = new List<SelectableButton> { btnShowCh1, btnShowCh2, btnShowCh3, btnShowCh4, btnShowCh5, btnShowCh6, btnShowCh7, btnShowCh8, btnShowCh9, btnShowCh10 };
            LeftFirMap = new Dictionary<string, LeftFirControl>();
            NewFirMap = new Dictionary<string, NewFirControl>();
            ShowBtnMap = new Dictionary<string, SelectableButton>();
            foreach (LeftFirControl left in LeftFirList)
            {
                left.BypassClick += LeftFir_BypassClick;
                left.ImportBtnClick += LeftFir_ImportBtnClick;
                left.SelectedChanged += leftFir_SelectedChanged;
            }
            foreach (NewFirControl ctrl in NewFirList)
                ctrl.CreateButtonClick += ctrlFir_CreateButtonClick;
            myFIR.RenderSizeChanged += myFIR_RenderSizeChanged;
            // The 72 dB range is the starting selection, applied before the first bind and redraw.
            btn72dB.IsSelected = true;
            SetMaxMinGain();
            ResetButton();
            ResetFir(CurDevRel, CurMess);
        }

        private void Inst_ReadDevFinished(DataRow obj)
        {
        }
    
        /// <summary>
        /// The existing command index of the channel's FIR module is sent as a ushort, with a
        /// single data byte.
        /// </summary>
        private void LeftFir_BypassClick(LeftFirControl ctrl)
        {
            // The channel's FIR on or off: PL_FUN_FIR_PARAM_SET to its module index, 1 = bypassed.
            if (CurDevRel == null || CurMess == null || !CurMess._dicFir.ContainsKey(ctrl.Channel)) return;
            DevCmd.Send(CurDevRel.Guid, CFunIndex.PL_FUN_FIR_PARAM_SET, (ushort)CurMess._dicFir[ctrl.Channel].channlIndex,
                new ArrayByte { Data = new byte[] { (byte)(ctrl.IsBypass ? 1 : 0) } });
        }

        /// <summary>
        /// The file dialog opens only when a device and a FIR for the channel exist.
        /// </summary>
        private void LeftFir_ImportBtnClick(LeftFirControl ctrl)
        {
            // A coefficient file (one value a line) becomes the channel's FIR and is written to the device.
            if (CurDevRel == null || CurMess == null || !CurMess._dicFir.ContainsKey(ctrl.Channel)) return;
            OpenFileDialog dlg = new OpenFileDialog { Filter = "FIR (*.txt)|*.txt|*.*|*.*" };
            if (dlg.ShowDialog() != true) return;
            bool res = false;
            List<float> coefs = FirTransfer.ReadFile(dlg.FileName, ref res);
            // A failed read, or more values than MaxOrder, returns without a message and leaves
            // the channel as it was.
            if (!res || coefs.Count > MaxOrder) return;
            FIRParam fir = CurMess._dicFir[ctrl.Channel];
            // The list in CurMess is refilled in place, so the same FIRParam holds the new values
            // before they are written and drawn. With MaxOrder 2048, a 1024-value file is accepted
            // and the slot then shows "1024 taps".
            fir.FirValue.Clear();
            fir.FirValue.AddRange(coefs);
            FirTransfer.Write(CurDevRel.Guid, (ushort)fir.channlIndex, fir.FirValue);
            ResetLeftControl(ctrl.Channel);
            RedrawLine();
        }

        /// <summary>
        /// The single place where selection changes: it clears the other slot highlights, selects
        /// the show button with the same index, then sets Channel and redraws. Controls are
        /// compared by reference.
        /// </summary>
        private void leftFir_SelectedChanged(LeftFirControl left)
        {
            foreach (LeftFirControl other in LeftFirList)
                if (other != left) other.IsSelected = false;
            left.IsSelected = true;
            for (int i = 0; i < ShowBtnList.Count; i++)
                ShowBtnList[i].IsSelected = LeftFirList[i] == left;
            Channel = left.Channel;
            RedrawLine();
        }

        /// <summary>
        /// The drawing depends on the panel size, so a resize triggers a redraw.
        /// </summary>
        private void myFIR_RenderSizeChanged()
        {
            RedrawLine();
        }

        public void RedrawLine()
        {
            // The panel draws the selected channel's coefficients.
            if (CurMess == null || string.IsNullOrEmpty(Channel) || !CurMess._dicFir.ContainsKey(Channel)) return;
            AppControl.MyFIRPannel pan = myFIR.FirPan;
            // ToArray hands the panel a new array, so later changes to FirValue reach the plot
            // only through another RedrawLine.
            pan.Data[Channel] = CurMess._dicFir[Channel].FirValue.ToArray();
            pan.CurChannel = Channel;
            pan.ShowPhase = myFIR.ShowPhase;
            pan.Hlpf[Channel] = pan;
            myFIR.Channel = Channel;
            // Drawing is skipped while the panel has no size, for example before layout or while
            // hidden. A resize or the page becoming visible redraws it later.
            if (myFIR.ActualWidth > 0 && myFIR.ActualHeight > 0)
            {
                myFIR.Redraw();
                myFIR.InvalidateVisual();
            }
        }

        /// <summary>
        /// Unbinds and unselects every slot; visibility is left to ResetFir.
        /// </summary>
        private void ResetList()
        {
            foreach (LeftFirControl left in LeftFirList)
            {
                left.Channel = null;
                left.IsSelected = false;
            }
            foreach (NewFirControl ctrl in NewFirList)
                ctrl.Channel = null;
        }

        private void SetMaxMinGain()
        {
            // 72 dB or 144 dB of range below 0 dB.
            myFIR.FirPan.MaxGain = 0;
            myFIR.FirPan.MinGain = btn144dB.IsSelected ? -144 : -72;
        }

        /// <summary>
        /// Switches the plot back to magnitude, then syncs the buttons and redraws.
        /// </summary>
        private void btnMagnitude_Click(object sender, RoutedEventArgs e)
        {
            myFIR.ShowPhase = false;
            ResetButton();
            RedrawLine();
        }

        /// <summary>
        /// Redraws on becoming visible, because RedrawLine does not draw while the panel has no
        /// size.
        /// </summary>
        private void frm_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible) RedrawLine();
        }
    }
}
