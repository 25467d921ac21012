using DevOperate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Control;

namespace WpfApp.Homepage
{
    /// <summary>
    /// HomepageControl.xaml 的交互逻辑
    /// </summary>
    public partial class Homepage : UserControl
    {
        private Dictionary<string, AutoMixControl> AutoControlMap = new Dictionary<string, AutoMixControl>();
        private Dictionary<string, InputControl> InputControlMap = new Dictionary<string, InputControl>();
        private Dictionary<string, GPAControl> GPAControlMap = new Dictionary<string, GPAControl>();
        private Dictionary<string, OutputControl> OutputControlMap = new Dictionary<string, OutputControl>();
        private Dictionary<string, Border> OutputNameBdMap = new Dictionary<string, Border>();
        private Dictionary<string, TextBlock> OutputNameMap = new Dictionary<string, TextBlock>();

        public Homepage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Device changes take the same path as settings changes.
        /// </summary>
        public void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            CSysMess_CurDMChanged(guid, rel, dm);
        }

        /// <summary>
        /// Channel data is refreshed before the home page, so the page is redrawn with current
        /// channel data.
        /// </summary>
        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            if (rel.RefreshChannel)
            {
                ResetChannel(dm);
            }
            if (rel.RefreshHomePage)
            {
                ResetHomePage();
            }
        }

        public void ResetChannel(DevMess dm)
        {
        }

        private void Homepage_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public void SetLock(bool islock)
        {
        }

        private static bool GetIsInLock()
        {
            // Input and output lock states both come from the same shared lock grid.
            return SelectableButtonCache.GetInstance().GetIsLock(Common.gridLock);
        }

        private static bool GetIsOutLock()
        {
            return SelectableButtonCache.GetInstance().GetIsLock(Common.gridLock);
        }

        /// <summary>
        /// Does nothing while no device is selected, so the later steps can assume CurDevice is
        /// set.
        /// </summary>
        public void ResetHomePage()
        {
            ViewModel vm = ViewModel.GetInstance();
            if (vm.CurDevice == null)
            {
                return;
            }

            //1.自动混音
            ResetAutoMixPanel();
            ResetChannelNames();
        }

        public void ResetChannelName()
        {
            ResetChannelNames();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }

        public void ResetNGLine(string chan, double value, double min, double max, bool enabled)
        {
        }

        public void ResetInputOutputGain(string chan)
        {
        }

        /// <summary>
        /// Channels that are neither input nor output are ignored, but an input or output channel
        /// missing from its map throws, unlike the ContainsKey checks in the other methods.
        /// </summary>
        public void ResetInputOutput(string chan, double gain)
        {
            if (Common.IsInputChan(chan))
            {
                InputControlMap[chan].SetGain(gain);
            }
            else if (Common.IsOutputChan(chan))
            {
                OutputControlMap[chan].SetGain(gain);
            }
        }

        /// <summary>
        /// Delay applies only to output channels; input channels are ignored.
        /// </summary>
        public void ResetDelay(string chan, bool enabled, double delay)
        {
            if (Common.IsOutputChan(chan))
            {
                OutputControlMap[chan].SetDelay(enabled, delay);
            }
        }

        public void ResetLockIcon()
        {
        }

        public void ResetAFC(string chan, bool enabled, uint level)
        {
            if (InputControlMap.ContainsKey(chan))
            {
                InputControlMap[chan].SetAFC(enabled, level);
            }
        }

        /// <summary>
        /// One channel can be in both maps, and then both controls are updated.
        /// </summary>
        public void ResetEQ(string chan)
        {
            if (InputControlMap.ContainsKey(chan))
            {
                InputControlMap[chan].SetEQ();
            }

            if (OutputControlMap.ContainsKey(chan))
            {
                OutputControlMap[chan].SetEQ();
            }
        }

        public void ResetExtendLine(string chan, double ratio, double value, double knee, double min, double max, bool enabled)
        {
        }

        /// <summary>
        /// Uses direct indexing: an input or output channel must already be in its map or this
        /// throws.
        /// </summary>
        public void ResetCompLine(string chan, double ratio, double value, double knee, double min, double max, bool enabled)
        {
            if (Common.IsInputChan(chan))
            {
                InputControl ip = InputControlMap[chan];
                ip.SetComp(enabled);
            }

            if (Common.IsOutputChan(chan))
            {
                OutputControl oc = OutputControlMap[chan];
                oc.SetComp(enabled);
            }
        }

        public void ResetAGCLine(string chan, double ratio, double AttackThrd, double TargetThrd, double min, double max, bool enabled)
        {
        }

        public void ResetLimitLine(string chan, double ratio, double comp, double knee, double clip, double min, double max, bool compEnabled, bool clipEnable)
        {
        }

        /// <summary>
        /// Rewrites every auto-mix block with its own key as the channel.
        /// </summary>
        public void ResetAutoMix()
        {
            AutoControlMap.Each(auto =>
              {
                  auto.Value.ResetAutoMix(auto.Key);
              });
        }

        public void ResetAutoMix(string chan)
        {
            if (AutoControlMap.ContainsKey(chan))
            {
                AutoControlMap[chan].ResetAutoMix(chan);
            }
        }

        /// <summary>
        /// The same channel can appear as an input, an output and a GPA block, and each that exists
        /// is updated.
        /// </summary>
        public void ResetNewFIR(string chan)
        {
            if (InputControlMap.ContainsKey(chan))
            {
                InputControlMap[chan].SetNewFIRStatus();
            }
            if (OutputControlMap.ContainsKey(chan))
            {
                OutputControlMap[chan].SetNewFIRStatus();
            }

            if (GPAControlMap.ContainsKey(chan))
            {
                GPAControlMap[chan].SetFir(chan);
            }
        }

        public void ResetFIR(string chan, bool bypass)
        {
            if (OutputControlMap.ContainsKey(chan))
            {
                OutputControlMap[chan].SetFIR(bypass);
            }
        }

        public void ResetLimitLine(string chan, double value, double min, double max, bool enabled)
        {
            if (InputControlMap.ContainsKey(chan))
            {
                InputControl ip = InputControlMap[chan];
                ip.SetLimit(chan, enabled, value);
            }

            if (OutputControlMap.ContainsKey(chan))
            {
                OutputControl oc = OutputControlMap[chan];
                oc.SetLimit(chan, enabled, value);
            }
        }

        /// <summary>
        /// Requires a selected device with at least five matrices: indices 0 to 2 are the plain
        /// mixers and 3 and 4 the two bridge or parallel stages.
        /// </summary>
        public void ResetMatrix()
        {
            ViewModel vm = ViewModel.GetInstance();
            DevMess mess = vm.CurDevice;

            DrawMatrix(grdInMatrix, mess, vm.CurDevice.matrixList[0].OutputChanList.Count, vm.CurDevice.matrixList[0].InputChanList, mess.InputMixerMap, 0);
            DrawMatrix(grdMatrix, mess, vm.CurDevice.matrixList[1].OutputChanList.Count, vm.CurDevice.matrixList[1].InputChanList, mess.ProcFrgPaMixerMap, 1);
            DrawMatrix(grdMatrix1, mess, vm.CurDevice.matrixList[2].OutputChanList.Count, vm.CurDevice.matrixList[2].InputChanList, mess.ProcFrgMixerMap, 2);

            // The mode label is reset before each bridge or parallel stage is drawn.
            npaControl0.ResetMode();

            // Row count comes from that matrix's output list; its single input list is wrapped to
            // fit the list-of-lists parameter.
            DrawBridgeOrPrallel(grdMatrix2, canMatrix2, npaControl0, mess, vm.CurDevice.matrixList[3].OutputChanList.Count,
                new List<List<string>> { vm.CurDevice.matrixList[3].InputChanList }, 1, Common.GetOutputChan(OutputType.Preout0));

            npaControl1.ResetMode();

            DrawBridgeOrPrallel(grdMatrix3, canMatrix3, npaControl1, mess, vm.CurDevice.matrixList[4].OutputChanList.Count,
                new List<List<string>> { vm.CurDevice.matrixList[4].InputChanList }, 1, Common.GetOutputChan(OutputType.Preout1));
        }

        private void DrawBridgeOrPrallel(Grid mainGrid, FrameworkElement middleCtrl, FrameworkElement rightCtrl, DevMess mess, int rowcnt, List<List<string>> list, int i1, string out0)
        {
        }

        public static void DrawMatrix(Grid grd, DevMess mess, int rowcnt, List<string> chanlist, Dictionary<string, ProMixer> mixerList, int matrixIndex)
        {
        }

        private void grdMatrix_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        internal void ResetInputOutput()
        {
            ResetHomePage();
        }

        private void grdLock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void ResetAutoMixPanel()
        {
        }

        private void ResetChannelNames()
        {
        }
    }
}
