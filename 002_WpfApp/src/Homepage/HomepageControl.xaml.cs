/*
 * Keeps the home page in step with the selected device's model. Change events are queued onto the
 * UI thread and, for the current device only, the DevRelatedInfo flags choose a channel refresh, a
 * page refresh or both. ResetChannel builds input, auto-mix, output and FIR blocks again whenever
 * the device GUID and model number change. The blocks are kept in maps keyed by channel name,
 * which the per-channel Reset methods read. ResetHomePage updates the auto-mix panel, names and
 * stage modes. For devices with at least five matrices it also redraws the matrix grids, and a
 * click on a cell toggles a mixer mute and sends it to the device.
 */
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
        /// <summary>
        /// These maps are filled only by BuildChannels and cleared together there. Most Reset
        /// methods skip a channel that has no block.
        /// </summary>
        private Dictionary<string, AutoMixControl> AutoControlMap = new Dictionary<string, AutoMixControl>();
        private Dictionary<string, InputControl> InputControlMap = new Dictionary<string, InputControl>();
        private Dictionary<string, GPAControl> GPAControlMap = new Dictionary<string, GPAControl>();
        private Dictionary<string, OutputControl> OutputControlMap = new Dictionary<string, OutputControl>();
        /// <summary>
        /// The border and text block that show each output's display name above its OutputControl.
        /// </summary>
        private Dictionary<string, Border> OutputNameBdMap = new Dictionary<string, Border>();
        private Dictionary<string, TextBlock> OutputNameMap = new Dictionary<string, TextBlock>();

        public Homepage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the same handler directly on the caller's thread, without the dispatcher check that
        /// CSysMess_Changed adds.
        /// </summary>
        public void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            CSysMess_CurDMChanged(guid, rel, dm);
        }

        /// <summary>
        /// The two flags are independent. When both are set, the channel blocks are rebuilt first,
        /// so ResetHomePage updates the auto-mix panel and names of the new blocks.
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

        /// <summary>
        /// Builds the channel blocks when another device (or product) is shown, then shows each channel's
        /// gain and stages as the device model holds them.
        /// </summary>
        public void ResetChannel(DevMess dm)
        {
            if (dm == null)
            {
                return;
            }
            // The key is GUID and model joined by a slash, so GUID "A" with model "X" gives "A/X".
            // The same device refreshes values only, and a new model rebuilds. builtFor starts
            // null and the joined string never is, so the first call always builds.
            if (builtFor != dm.GUID + "/" + dm.ModelNo)
            {
                builtFor = dm.GUID + "/" + dm.ModelNo;
                BuildChannels(dm);
            }
            // Uses the union of input and output channel names. Distinct refreshes a channel in
            // both maps only once, and ToList takes a snapshot before the refresh calls run.
            foreach (string chan in InputControlMap.Keys.Concat(OutputControlMap.Keys).Distinct().ToList())
            {
                ResetInputOutputGain(chan);
                ResetEQ(chan);
                ResetNewFIR(chan);
                // Each stage block is looked up by type, stage name and channel. A null result
                // leaves that stage's display as it was.
                ProRmsDrc comp = HomeRules.Block<ProRmsDrc>(dm, "COMP", chan);
                if (comp != null)
                {
                    // Bypass 0 means the stage is on. Knee, min and max go in as zero because
                    // ResetCompLine shows only the enabled state.
                    ResetCompLine(chan, comp.Ratio, comp.Threshold, 0, 0, 0, comp.Bypass == 0);
                }
                ProDelay delay = HomeRules.Block<ProDelay>(dm, "DELAY", chan);
                if (delay != null)
                {
                    ResetDelay(chan, delay.Bypass == 0, delay.Delay);
                }
                ProFeedBack afc = HomeRules.Block<ProFeedBack>(dm, "AFC", chan);
                if (afc != null)
                {
                    // AFC and AGC use an Enable field, so there nonzero means on, the opposite
                    // sense to the Bypass fields.
                    ResetAFC(chan, afc.Enable != 0, afc.Mode);
                }
                ProRmsDrc ng = HomeRules.Block<ProRmsDrc>(dm, "NG", chan);
                if (ng != null)
                {
                    // The threshold is shown with one decimal, so -60 shows as "NG -60.0".
                    ResetNGLine(chan, ng.Threshold, 0, 0, ng.Bypass == 0);
                }
                ProAGC agc = HomeRules.Block<ProAGC>(dm, "AGC", chan);
                if (agc != null)
                {
                    ResetAGCLine(chan, agc.Ratio, agc.Threshold, agc.Target, 0, 0, agc.Enable != 0);
                }
            }
        }

        /// <summary>
        /// The GUID/model key the blocks were last built for, or null before the first build.
        /// </summary>
        private string builtFor;

        /// <summary>
        /// Discards every block and rebuilds them in device channel order. Each input is followed
        /// by its auto-mix block if it has an auto-mix entry, so inputs IN1 and IN2 with auto-mix
        /// only on IN2 give Input(IN1), Input(IN2), AutoMix(IN2). Each output gets one grid row,
        /// with its name above its control. An FIR row adds a GPA row as well.
        /// </summary>
        private void BuildChannels(DevMess dm)
        {
            InputControlMap.Clear();
            OutputControlMap.Clear();
            AutoControlMap.Clear();
            GPAControlMap.Clear();
            OutputNameBdMap.Clear();
            OutputNameMap.Clear();
            // The panels must be cleared with the maps, or the old blocks would stay on screen
            // beside the new ones.
            pnlIn.Children.Clear();
            ClearRows(grdOut);
            ClearRows(grdGPA);
            Dictionary<string, ProAutoMix> autoMix = dm.ProAutoMixMap;
            foreach (string chan in HomeRules.Channels(dm, "IN"))
            {
                InputControlMap[chan] = new InputControl(chan);
                pnlIn.Children.Add(InputControlMap[chan]);
                if (autoMix.ContainsKey(chan))
                {
                    AutoControlMap[chan] = new AutoMixControl();
                    pnlIn.Children.Add(AutoControlMap[chan]);
                }
            }
            foreach (string chan in HomeRules.Channels(dm, "OUT"))
            {
                OutputNameMap[chan] = new TextBlock();
                OutputNameBdMap[chan] = new Border { Child = OutputNameMap[chan] };
                OutputControlMap[chan] = new OutputControl(chan);
                AddRow(grdOut, new StackPanel { Children = { OutputNameBdMap[chan], OutputControlMap[chan] } });
                if (DevCmd.Row(dm, "FIR", chan) != null)
                {
                    GPAControlMap[chan] = new GPAControl();
                    AddRow(grdGPA, GPAControlMap[chan]);
                }
            }
            // A new AutoMixControl has no channel in its Tag, and until ResetAutoMix sets it, its
            // clicks do nothing.
            ResetAutoMix();
            ResetChannelNames();
        }

        private static void ClearRows(Grid grd)
        {
            grd.Children.Clear();
            grd.RowDefinitions.Clear();
        }

        /// <summary>
        /// Appends an auto-height row and puts the element in it. The third call places its element
        /// in row 2.
        /// </summary>
        private static void AddRow(Grid grd, UIElement element)
        {
            grd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(element, grd.RowDefinitions.Count - 1);
            grd.Children.Add(element);
        }

        /// <summary>The page follows the selected device's changes (they come on the thread that sent or received them).</summary>
        private void Homepage_Loaded(object sender, RoutedEventArgs e)
        {
            // Static lock checks read Common.gridLock, so it is pointed at this page's lock grid.
            // Handlers are removed before they are added, so a repeated Loaded does not subscribe
            // twice. The direct call then shows the device that is already selected.
            Common.gridLock = grdLock;
            CSysMess.CurDeviceChanged -= CSysMess_Changed;
            CSysMess.CurDMChanged -= CSysMess_Changed;
            CSysMess.CurDeviceChanged += CSysMess_Changed;
            CSysMess.CurDMChanged += CSysMess_Changed;
            ResetLockIcon();
            CSysMess_Changed(CSysMess.CurDm?.GUID, CSysMess.CurDevRelated, CSysMess.CurDm);
        }

        private void CSysMess_Changed(string guid, DevRelatedInfo rel, DevMess dm)
        {
            // Events may arrive on other threads, so the work is queued onto the UI thread. When
            // it runs, the reference check drops updates for a device that is no longer current,
            // and for a null info or model.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (rel != null && dm != null && dm == CSysMess.CurDm)
                {
                    CSysMess_CurDMChanged(guid, rel, dm);
                }
            }));
        }

        /// <summary>A locked page takes no clicks on its blocks.</summary>
        public void SetLock(bool islock)
        {
            // Records the lock in the shared preset status and disables grdBody, so no block
            // inside it takes input.
            CSysMess.PresetLockStatus.IsLocked = islock;
            grdBody.IsEnabled = !islock;
            ResetLockIcon();
        }

        /// <summary>
        /// Both lock checks read the grid stored in Common.gridLock by Homepage_Loaded.
        /// </summary>
        private static bool GetIsInLock()
        {
            return SelectableButtonCache.GetInstance().GetIsLock(Common.gridLock);
        }

        private static bool GetIsOutLock()
        {
            return SelectableButtonCache.GetInstance().GetIsLock(Common.gridLock);
        }

        /// <summary>
        /// Does nothing while no device is selected. Otherwise it updates auto mix and names before
        /// the stage modes and matrices.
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
            //2.矩阵: the stages show the device's work mode; the matrices are drawn for a device that has all five
            npaControl0.WorkMode = npaControl1.WorkMode = vm.CurDevice.WorkMode;
            npaControl0.ResetMode();
            npaControl1.ResetMode();
            // ResetMatrix reads matrixList entries 0 to 4, so it runs only when all five are
            // present.
            if (vm.CurDevice.matrixList.Count >= 5)
            {
                ResetMatrix();
            }
        }

        public void ResetChannelName()
        {
            ResetChannelNames();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Only input blocks show NG. The label carries the threshold, and min and max are not
        /// shown.
        /// </summary>
        public void ResetNGLine(string chan, double value, double min, double max, bool enabled)
        {
            if (InputControlMap.ContainsKey(chan))
            {
                InputControlMap[chan].SetStatus("NG", enabled, "NG " + value.ToString("0.0"));
            }
        }

        /// <summary>Shows the gain the device model holds for the channel.</summary>
        public void ResetInputOutputGain(string chan)
        {
            // Reads the gain from the view model's current device, not from a model passed in.
            ProGain gain = HomeRules.Block<ProGain>(ViewModel.GetInstance().CurDevice, "GAIN", chan);
            if (gain != null)
            {
                ResetInputOutput(chan, gain.Gain);
            }
        }

        /// <summary>
        /// A channel that Common classes as input or output must already have a block in that map,
        /// because the lookup is direct.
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
        /// Only outputs show delay, and they need a block in OutputControlMap.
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
            // OrangeRed shows locked and LightGray unlocked, as the cache reports for grdLock.
            grdLock.Background = SelectableButtonCache.GetInstance().GetIsLock(grdLock) ? Brushes.OrangeRed : Brushes.LightGray;
        }

        public void ResetAFC(string chan, bool enabled, uint level)
        {
            if (InputControlMap.ContainsKey(chan))
            {
                InputControlMap[chan].SetAFC(enabled, level);
            }
        }

        /// <summary>
        /// A channel present in both maps has both its blocks updated.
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
            if (InputControlMap.ContainsKey(chan))
            {
                InputControlMap[chan].SetStatus("EXP", enabled);
            }
        }

        /// <summary>
        /// Like ResetInputOutput, this needs a block for each side that Common assigns the channel
        /// to, and it shows only the enabled state.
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
            if (InputControlMap.ContainsKey(chan))
            {
                InputControlMap[chan].SetStatus("AGC", enabled);
            }
        }

        /// <summary>
        /// compEnabled drives the output's comp mark, and clipEnable with clip drives its limit.
        /// </summary>
        public void ResetLimitLine(string chan, double ratio, double comp, double knee, double clip, double min, double max, bool compEnabled, bool clipEnable)
        {
            if (OutputControlMap.ContainsKey(chan))
            {
                OutputControlMap[chan].SetComp(compEnabled);
                OutputControlMap[chan].SetLimit(chan, clipEnable, clip);
            }
        }

        /// <summary>
        /// Writes each block's map key into its Tag, which its click handler reads.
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
        /// Updates the FIR mark on the input and output blocks, and the GPA block reloads name and
        /// bypass for the channel.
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

        /// <summary>
        /// Unlike the output-only overload, this one sets the limit on input and output blocks
        /// alike.
        /// </summary>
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
        /// Matrices 0 to 2 are drawn as mixer grids with one row per output and one column per
        /// input, backed by the input, ProcFrgPa and ProcFrg mixer maps. Matrices 3 and 4 are drawn
        /// as bridge/parallel stages for Preout0 and Preout1. Each stage's mode text is reset
        /// before it is drawn.
        /// </summary>
        public void ResetMatrix()
        {
            ViewModel vm = ViewModel.GetInstance();
            DevMess mess = vm.CurDevice;

            // The last argument goes into every cell's Tag. It must equal the matrix's position in
            // matrixList, because the click handler uses it to find the matrix and its mixer map.
            DrawMatrix(grdInMatrix, mess, vm.CurDevice.matrixList[0].OutputChanList.Count, vm.CurDevice.matrixList[0].InputChanList, mess.InputMixerMap, 0);
            DrawMatrix(grdMatrix, mess, vm.CurDevice.matrixList[1].OutputChanList.Count, vm.CurDevice.matrixList[1].InputChanList, mess.ProcFrgPaMixerMap, 1);
            DrawMatrix(grdMatrix1, mess, vm.CurDevice.matrixList[2].OutputChanList.Count, vm.CurDevice.matrixList[2].InputChanList, mess.ProcFrgMixerMap, 2);

            npaControl0.ResetMode();

            // The single input list is wrapped, and i1 = 1 selects it as list[0].
            DrawBridgeOrPrallel(grdMatrix2, canMatrix2, npaControl0, mess, vm.CurDevice.matrixList[3].OutputChanList.Count,
                new List<List<string>> { vm.CurDevice.matrixList[3].InputChanList }, 1, Common.GetOutputChan(OutputType.Preout0));

            npaControl1.ResetMode();

            DrawBridgeOrPrallel(grdMatrix3, canMatrix3, npaControl1, mess, vm.CurDevice.matrixList[4].OutputChanList.Count,
                new List<List<string>> { vm.CurDevice.matrixList[4].InputChanList }, 1, Common.GetOutputChan(OutputType.Preout1));
        }

        /// <summary>
        /// Draws a bridge / parallel stage: merged (bridge), every input goes to out0; else each input to its own row.
        /// The stage's mode control shows out0.
        /// </summary>
        private void DrawBridgeOrPrallel(Grid mainGrid, FrameworkElement middleCtrl, FrameworkElement rightCtrl, DevMess mess, int rowcnt, List<List<string>> list, int i1, string out0)
        {
            NPAControl npa = rightCtrl as NPAControl;
            // Merge applies only to an NPAControl in merge mode, and any other right-hand control
            // draws parallel.
            bool merge = npa != null && npa.WorkMode == ProWorkMode.merge;
            if (npa != null)
            {
                npa.chan = out0;
            }
            List<string> chans = list[i1 - 1];
            // With 2 rows and 2 inputs, merge lights (0,0) and (0,1) and parallel lights (0,0) and
            // (1,1). The null tag makes these cells ignore clicks.
            DrawCells(mainGrid, rowcnt, chans.Count, (r, c) => merge ? r == 0 : r == c, null);
            middleCtrl.Visibility = Visibility.Visible;
        }

        /// <summary>Draws the matrix: a cell per output row and input column, lit where the point is on (not muted).</summary>
        public static void DrawMatrix(Grid grd, DevMess mess, int rowcnt, List<string> chanlist, Dictionary<string, ProMixer> mixerList, int matrixIndex)
        {
            // A cell is lit when its mixer point exists and its mute byte is 0. A missing mixer
            // draws dim. Each tag holds {matrixIndex, row, column} for the click handler.
            DrawCells(grd, rowcnt, chanlist.Count, (r, c) =>
            {
                ProMixer mixer = HomeRules.MixerPoint(mixerList, r, c, chanlist.Count, out int index);
                return mixer != null && mixer.Mute[index] == 0;
            }, (r, c) => new int[] { matrixIndex, r, c });
        }

        /// <summary>
        /// Replaces the grid's rows, columns and children with an evenly divided rowcnt by colcnt
        /// grid of 12x12 cells, and a zero count gives an empty grid. on is called once per cell,
        /// and tag is only called when it is given.
        /// </summary>
        private static void DrawCells(Grid grd, int rowcnt, int colcnt, Func<int, int, bool> on, Func<int, int, object> tag)
        {
            ClearRows(grd);
            grd.ColumnDefinitions.Clear();
            for (int r = 0; r < rowcnt; r++)
            {
                grd.RowDefinitions.Add(new RowDefinition());
            }
            for (int c = 0; c < colcnt; c++)
            {
                grd.ColumnDefinitions.Add(new ColumnDefinition());
            }
            for (int r = 0; r < rowcnt; r++)
            {
                for (int c = 0; c < colcnt; c++)
                {
                    Border cell = new Border { Width = 12, Height = 12, Margin = new Thickness(1), Background = on(r, c) ? Brushes.LimeGreen : Brushes.DimGray, Tag = tag?.Invoke(r, c) };
                    Grid.SetRow(cell, r);
                    Grid.SetColumn(cell, c);
                    grd.Children.Add(cell);
                }
            }
        }

        /// <summary>A click on a matrix point switches it and sends the mixer block to the device.</summary>
        private void grdMatrix_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The clicked element must be a cell carrying an int[] tag. Clicks on the grid itself,
            // on bridge/parallel cells, while no device is selected or while locked do nothing.
            Border cell = e.OriginalSource as Border;
            int[] point = cell?.Tag as int[];
            DevMess dm = ViewModel.GetInstance().CurDevice;
            if (point == null || dm == null || GetIsInLock())
            {
                return;
            }
            MatrixInfo matrix = dm.matrixList[point[0]];
            Dictionary<string, ProMixer> map = MatrixInfo.MixerMap(dm, point[0]);
            // Uses the same row, column and input-count mapping as DrawMatrix, so the cell and the
            // mute entry match.
            ProMixer mixer = HomeRules.MixerPoint(map, point[1], point[2], matrix.InputChanList.Count, out int index);
            if (mixer == null)
            {
                return;
            }
            // 0 becomes 1 and any other value becomes 0.
            mixer.Mute[index] = (byte)(mixer.Mute[index] == 0 ? 1 : 0);
            // The cell is recoloured only when the send reports success. On failure the toggled
            // value stays in the model, but the cell keeps its old colour.
            if (DevCmd.SendBlock(dm, matrix.MdIndex, mixer))
            {
                cell.Background = mixer.Mute[index] == 0 ? Brushes.LimeGreen : Brushes.DimGray;
            }
        }

        /// <summary>
        /// Runs a full home page refresh.
        /// </summary>
        internal void ResetInputOutput()
        {
            ResetHomePage();
        }

        private void grdLock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes the opposite of the lock state the cache reports for grdLock.
            SetLock(!SelectableButtonCache.GetInstance().GetIsLock(grdLock));
        }

        /// <summary>Each auto-mix block shows whether its channel mixes automatically.</summary>
        private void ResetAutoMixPanel()
        {
            Dictionary<string, ProAutoMix> map = ViewModel.GetInstance().CurDevice.ProAutoMixMap;
            AutoControlMap.Each(auto =>
            {
                // A channel with no auto-mix entry shows as off. Exactly one of the two borders is
                // visible.
                bool enabled = map.ContainsKey(auto.Key) && map[auto.Key].Enabled;
                auto.Value.borderAuto.Visibility = enabled ? Visibility.Visible : Visibility.Collapsed;
                auto.Value.bdOffAuto.Visibility = enabled ? Visibility.Collapsed : Visibility.Visible;
            });
        }

        private void ResetChannelNames()
        {
            InputControlMap.Values.Each(ic => ic.SetName());
            OutputControlMap.Values.Each(oc => oc.SetName());
            // Inputs and outputs set their own names, and output headers take the display name
            // that ChannelNameMgt gives.
            OutputNameMap.Each(name => name.Value.Text = ChannelNameMgt.GetInstance().GetDisplayChanName(name.Key));
        }
    }
}
