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
    /// <summary>
    /// Configuration window for the FIR filters of one device. It has ten channel slots, each with
    /// a show button, a NewFirControl and a LeftFirControl.
    /// </summary>
    public class FrmNewFIR : FrmBase
    {
        private WpfApp.Control.SelectableButton _btn144dB;
        private WpfApp.Control.SelectableButton _btn72dB;
        private WpfApp.Control.SelectableButton _btnDesign;
        private WpfApp.Control.SelectableButton _btnFilter;
        private WpfApp.Control.SelectableButton _btnPhase;
        private WpfApp.Control.SelectableButton _btnMagnitude;
        /// <summary>
        /// The show buttons are numbered 1 to 10, while the matching NewFirControl and
        /// LeftFirControl fields below are numbered 0 to 9. Button N pairs with control N-1 by
        /// name.
        /// </summary>
        private WpfApp.Control.SelectableButton _btnShowCh1;
        private WpfApp.Control.SelectableButton _btnShowCh2;
        private WpfApp.Control.SelectableButton _btnShowCh3;
        private WpfApp.Control.SelectableButton _btnShowCh4;
        private WpfApp.Control.SelectableButton _btnShowCh5;
        private WpfApp.Control.SelectableButton _btnShowCh6;
        private WpfApp.Control.SelectableButton _btnShowCh7;
        private WpfApp.Control.SelectableButton _btnShowCh8;
        private WpfApp.Control.SelectableButton _btnShowCh9;
        private WpfApp.Control.SelectableButton _btnShowCh10;
        /// <summary>
        /// One right-hand FIR control per channel slot, ten in all.
        /// </summary>
        private WpfApp.Control.NewFirControl _ctrlFir0;
        private WpfApp.Control.NewFirControl _ctrlFir1;
        private WpfApp.Control.NewFirControl _ctrlFir2;
        private WpfApp.Control.NewFirControl _ctrlFir3;
        private WpfApp.Control.NewFirControl _ctrlFir4;
        private WpfApp.Control.NewFirControl _ctrlFir5;
        private WpfApp.Control.NewFirControl _ctrlFir6;
        private WpfApp.Control.NewFirControl _ctrlFir7;
        private WpfApp.Control.NewFirControl _ctrlFir8;
        private WpfApp.Control.NewFirControl _ctrlFir9;
        /// <summary>
        /// One left-hand control per channel slot, carrying the per-channel bypass, import and
        /// selection events handled below.
        /// </summary>
        private WpfApp.Control.LeftFirControl _leftFir0;
        private WpfApp.Control.LeftFirControl _leftFir1;
        private WpfApp.Control.LeftFirControl _leftFir2;
        private WpfApp.Control.LeftFirControl _leftFir3;
        private WpfApp.Control.LeftFirControl _leftFir4;
        private WpfApp.Control.LeftFirControl _leftFir5;
        private WpfApp.Control.LeftFirControl _leftFir6;
        private WpfApp.Control.LeftFirControl _leftFir7;
        private WpfApp.Control.LeftFirControl _leftFir8;
        private WpfApp.Control.LeftFirControl _leftFir9;
        private WpfApp.Control.MyBothScrollViewer _msvBtn;
        private WpfApp.Control.MyFIRPannel _myFIR;
        private MyGrid _myGrid;
        private System.Windows.Controls.RowDefinition _rowFIR;
        private System.Windows.Controls.StackPanel _stackEQ;
        private WpfApp.Control.MyScrollViewer _svEQ;
        private System.Windows.Controls.ScrollViewer _svMain;

        public static readonly DependencyProperty ChannelProperty;
        public static readonly DependencyProperty ChannelTypeProperty;
        public static readonly DependencyProperty IsMaxProperty;
        public static readonly DependencyProperty IsGPAFormProperty;

        /// <summary>
        /// The maps are keyed by string. Callers must use the same key form for every map, or
        /// lookups across them miss.
        /// </summary>
        public Dictionary<string, WpfApp.Control.SelectableButton> ShowBtnMap;
        private Dictionary<string, WpfApp.Control.LeftFirControl> btnChanList;
        private Dictionary<string, CheckBox> cbxChanList;
        private List<WpfApp.Control.LeftFirControl> LeftFirList;
        public Dictionary<string, WpfApp.Control.LeftFirControl> LeftFirMap;
        private List<WpfApp.Control.NewFirControl> NewFirList;
        public Dictionary<string, WpfApp.Control.NewFirControl> NewFirMap;
        /// <summary>
        /// Flag for the form's own reset passes, kept as instance state rather than local to any
        /// one method.
        /// </summary>
        private bool reseting;
        private List<WpfApp.Control.SelectableButton> ShowBtnList;

        public static DependencyProperty MaxOrderProperty;
        public static DependencyProperty OrderItemsProperty;

        public int FirIndex;
        /// <summary>
        /// A second FrmNewFIR reference held by this form. It is kept separate from the static Form
        /// property.
        /// </summary>
        internal FrmNewFIR frm;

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
        /// A single static slot for the form. Only this class can assign it, so every other reader
        /// sees whatever instance the class last stored.
        /// </summary>
        public static FrmNewFIR Form
        {
            get;

            private set;
        }

        /// <summary>
        /// Registers the form's dependency properties once per type. The defaults are what a new
        /// form shows before anything is assigned: not maximized, not the GPA variant, channel type
        /// "0", channel "1" and a maximum order of 2048.
        /// </summary>
        static FrmNewFIR()
        {
            IsMaxProperty = WpfApp.Control.ControlExtend.RegisterProperty("IsMax", typeof(bool), typeof(FrmNewFIR), false);
            IsGPAFormProperty = WpfApp.Control.ControlExtend.RegisterProperty("IsGPAForm", typeof(bool), typeof(FrmNewFIR), false);
            // Channel type and channel are held as strings, not numbers, so comparisons against
            // them are string comparisons ("10" is not numerically ordered after "9").
            ChannelTypeProperty = WpfApp.Control.ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(FrmNewFIR), "0");
            ChannelProperty = WpfApp.Control.ControlExtend.RegisterProperty("Channel", typeof(string), typeof(FrmNewFIR), "1");
            // The 2048 default is an int, matching the registered type. A default whose runtime
            // type differs from the registered property type makes registration throw, so keep the
            // literal and the typeof in step if either changes.
            MaxOrderProperty = WpfApp.Control.ControlExtend.RegisterProperty("MaxOrder", typeof(int), typeof(FrmNewFIR), 2048);
            // This one is registered directly rather than through ControlExtend.RegisterProperty.
            // The one-element array given as the default is a single instance shared by every
            // FrmNewFIR that has not set its own value, so writing into that array in place is
            // seen by all of them.
            OrderItemsProperty = DependencyProperty.Register("OrderItems", typeof(uint[]), typeof(FrmNewFIR), new PropertyMetadata(new uint[1]));
        }

        public int MaxOrder {
            get  {
                return 0;
            }

            set {
            }
        }
        public uint[] OrderItems {
            get  {
                return null;
            }

            set {
            }
        }
        public FrmNewFIR()
        {
        }

        /// <summary>
        /// MaxClick and MinClick take no arguments. Handlers must read IsMax or other state from
        /// the form itself.
        /// </summary>
        public event Action MaxClick;

        public event Action MinClick;

        /// <summary>
        /// Hands the form instance to the subscriber, so the receiver gets this object itself
        /// rather than a copy of its settings.
        /// </summary>
        public event Action<FrmNewFIR> PopWindow;

        public string Channel {
            get  {
                return null;
            }

            set {
            }
        }
        public string ChannelType {
            get  {
                return null;
            }

            set {
            }
        }
        public bool IsMax {
            get  {
                return true;
            }

            set {
            }
        }
        public bool IsGPAForm {
            get  {
                return true;
            }

            set {
            }
        }
        public AppControl.MyFIRPannel MyFir1 {
            get  {
                return null;
            }
        }
        protected WpfApp.Operation.DevDataOpr DeviceHelper {
            get  {
                return null;
            }
        }
        /// <summary>
        /// Takes another FrmNewFIR as the source, so two instances of this window can be kept in
        /// the same view state.
        /// </summary>
        public void CopyStatus(FrmNewFIR frmSource)
        {
        }

        /// <summary>
        /// Public overload taking DevRelatedInfo. A private overload with the same name takes a
        /// DataRow instead, so overload resolution chooses between them by argument type.
        /// </summary>
        public void Inst_ReadDevFinished(DevRelatedInfo devRel)
        {
        }

        public void ResetButton()
        {
        }

        public void ResetFir(DevRelatedInfo devRel, DevMess mess)
        {
        }

        public void ResetSmallFIR()
        {
        }

        public void SetRecord()
        {
        }

        /// <summary>
        /// Override of the FrmBase hook with the same signature as OnDMChanged below. The base
        /// class decides which of the two is raised.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DevRelatedInfo devRel, DevMess mess)
        {
        }

        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
        }

        protected override void OnInChannelChanged()
        {
        }

        protected override void OnOutChannelChanged()
        {
        }

        private void btndB_Click(object sender, RoutedEventArgs e)
        {
        }

        public void btnDesign_Click(object sender, RoutedEventArgs e)
        {
        }

        public void btnFilter_Click(object sender, RoutedEventArgs e)
        {
        }

        public void FrmFIRDesigner_AfterGeneralFir(string channel)
        {
        }

        public void ResetLeftControl(string channel)
        {
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnShowCh_IsVisibleChanged(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Returns decimal rather than double, so values parsed here keep their decimal digits
        /// exactly.
        /// </summary>
        private decimal ChangeDataToD(string strData)
        {
            return (default(decimal));
        }
    
        /// <summary>
        /// Two overloads share this name, one typed to NewFirControl and one taking object. A call
        /// with a NewFirControl-typed argument binds to the typed one; anything typed as object
        /// binds to the other.
        /// </summary>
        private void ctrlFir_CreateButtonClick(NewFirControl obj)
        {
        }

        private void ctrlFir_CreateButtonClick(object obj)
        {
        }

        /// <summary>
        /// Handles PreviewMouseMove, a tunnelling event, so it runs before the child controls see
        /// the move.
        /// </summary>
        private void firControlList_PreviewMouseMove(object sender, MouseEventArgs e)
        {
        }

        private void FrmNewFIR_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Inst_ReadDevFinished(DataRow obj)
        {
        }
    
        private void LeftFir_BypassClick(LeftFirControl ctrl)
        {
        }

        private void LeftFir_ImportBtnClick(LeftFirControl ctrl)
        {
        }

        private void leftFir_SelectedChanged(LeftFirControl left)
        {
        }

        private void myFIR_RenderSizeChanged()
        {
        }

        public void RedrawLine()
        {
        }

        private void ResetList()
        {
        }

        private void SetMaxMinGain()
        {
        }

        private void btnMagnitude_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Receives DependencyPropertyChangedEventArgs, unlike btnShowCh_IsVisibleChanged above,
        /// which is declared with RoutedEventArgs.
        /// </summary>
        private void frm_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
