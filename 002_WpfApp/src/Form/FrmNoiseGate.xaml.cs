using AppControl;
using AppHelper;
using DevOperate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form
{
    public partial class FrmNoiseGate : FrmBase
    {
        private Dictionary<string, SelectableButton> btnChanList = new Dictionary<string, SelectableButton>();
        private Dictionary<string, string> chanList = new Dictionary<string, string>();
        private System.Timers.Timer updateTimer;
        private string[] linkChans;
        private Dictionary<string, Stack> dicStack = new Dictionary<string, Stack>();
        private Dictionary<string, Stack> dicRelStack = new Dictionary<string, Stack>();

        public FrmNoiseGate()
        {
            this.InitializeComponent();
            this.IsVisibleChanged += FrmNoiseGate_IsVisibleChanged;
            this.updateTimer = new System.Timers.Timer(200);
            this.updateTimer.Elapsed += UpdateTimer_Elapsed;
            this.updateTimer.Start();
        }
        /// <summary>A shown page shows the current input's gate and its curve's layers.</summary>
        private void FrmNoiseGate_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
                return;
            OnInChannelChanged();
            ResetLine();
        }

        private void SliderResetLine(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ResetLine();
        }

        private void BtnNGEnabled_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton button = sender as SelectableButton;
            bool flag = (bool)button.IsSelected;
            DevSettings.SetParamsByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, button.InChannel, param => param.Name == "NG Bypass", flag);
            DevSettings.ResetNG();
        }

        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            using (List<Param>.Enumerator enumerator = DevSettings.GetParamsByType(EffectorType.GuiNodeDynamicProcessorNoiseGate).GetEnumerator())
            {
                Func<ChanelInfo, bool> predicate = null;
                Param d;
                while (enumerator.MoveNext())
                {
                    d = enumerator.Current;
                    if (predicate == null)
                    {
                        predicate = p => (p.UpdateTime.AddMilliseconds(500.0) <= DateTime.Now) && DevSettings.ReadStage(EffectorType.GuiNodeDynamicProcessorNoiseGate, p.In1);
                    }
                    foreach (ChanelInfo info in from i in DevSettings.ChanelMap
                                                where i.Key == DevSettings.CurrentType
                                                select i.Value into j
                                                from k in j
                                                where k.In1 == d.ChannelIndex
                                                select k into l
                                                where predicate(l)
                                                select l)
                    {
                    }
                }
            }
        }

        private void GetLinkInfo(string para)
        {
            IEnumerable<ChanelInfo> source = from i in DevSettings.ChanelMap
                                             where i.Key == DevSettings.CurrentType
                                             select i.Value into j
                                             from k in j
                                             where !string.IsNullOrEmpty(k.In1) && k.In1.Contains("in")
                                             select k;
            if (source.Count<ChanelInfo>() != 0)
            {
                this.linkChans = new string[] { (from k in source
                                                 where k.In1 == para.Split(new char[] { '_' })[3]
                                                 select k).First<ChanelInfo>().Name };
            }
        }

        private void SliderThrd_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            string str = Convert.ToString(e.NewValue);
            if (this.chanList.Count < 1)
            {
                string innerName = "in" + this.myGrid.CurrentInChanel.ToString();
                DevSettings.SetParamByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, innerName, delegate (Param p)
                {
                    if ((p.Name == "NG Threshold") && (p.ParamType == EffectorType.GuiNodeDynamicProcessorNoiseGate))
                    {
                        return p.ChannelIndex == innerName;
                    }
                    return false;
                }, str);
                DevSettings.ResetNG();
            }
            else
            {
                foreach (SelectableButton button in this.btnChanList.Values)
                {
                    DevSettings.SetParamByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, button.InChannel, p => ((p.Name == "NG Threshold") && ((p.ParamType == EffectorType.GuiNodeDynamicProcessorNoiseGate) || (p.ParamType == EffectorType.GuiNodeOutput))) && (p.ChannelIndex == button.InChannel), str);
                    DevSettings.ResetNG();
                }
            }
        }

        private void SliderRelease_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            string str = Convert.ToString(e.NewValue);
            if (this.chanList.Count < 1)
            {
                string innerName = "in" + this.myGrid.CurrentInChanel.ToString();
                DevSettings.SetParamByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, innerName, delegate (Param p)
                {
                    if ((p.Name == "NG Release") && (p.ParamType == EffectorType.GuiNodeDynamicProcessorNoiseGate))
                    {
                        return p.ChannelIndex == innerName;
                    }
                    return false;
                }, str);
                DevSettings.ResetNG();
            }
            else
            {
                foreach (SelectableButton button in this.btnChanList.Values)
                {
                    DevSettings.SetParamByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, button.InChannel, p => ((p.Name == "NG Release") && ((p.ParamType == EffectorType.GuiNodeDynamicProcessorNoiseGate) || (p.ParamType == EffectorType.GuiNodeOutput))) && (p.ChannelIndex == button.InChannel), str);
                    DevSettings.ResetNG();
                }
            }
        }

        private void SliderAttack_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            string str = Convert.ToString(e.NewValue);
            if (this.chanList.Count < 1)
            {
                string innerName = "in" + this.myGrid.CurrentInChanel.ToString();
                DevSettings.SetParamByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, innerName, delegate (Param p)
                {
                    if ((p.Name == "NG Attack") && (p.ParamType == EffectorType.GuiNodeDynamicProcessorNoiseGate))
                    {
                        return p.ChannelIndex == innerName;
                    }
                    return false;
                }, str);
                DevSettings.ResetNG();
            }
            else
            {
                foreach (SelectableButton button in this.btnChanList.Values)
                {
                    DevSettings.SetParamByChannel(EffectorType.GuiNodeDynamicProcessorNoiseGate, button.InChannel, p => ((p.Name == "NG Attack") && ((p.ParamType == EffectorType.GuiNodeDynamicProcessorNoiseGate) || (p.ParamType == EffectorType.GuiNodeOutput))) && (p.ChannelIndex == button.InChannel), str);
                    DevSettings.ResetNG();
                }
            }
            
        }


        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            OnInChannelChanged();
        }

        /// <summary>The page's title and its AGC panel's texts.</summary>
        public override void SetLanguage()
        {
            base.SetLanguage();
            AGC.SetLanguage();
        }

        /// <summary>Shows the current input's gate as the device's model holds it.</summary>
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            string inChannel = "in" + this.myGrid.CurrentInChanel;
            object bypass = DevSettings.GetValueByName(inChannel, "NG Bypass");
            if (bypass == null)
                return;
            this.btnNGEnabled.InChannel = inChannel;
            this.btnNGEnabled.IsSelected = Convert.ToInt32(bypass) == 0;
            this.sliderThrd.Value = Convert.ToDouble(DevSettings.GetValueByName(inChannel, "NG Threshold"));
            this.sliderRelease.Value = Convert.ToDouble(DevSettings.GetValueByName(inChannel, "NG Release"));
            this.sliderAttack.Value = Convert.ToDouble(DevSettings.GetValueByName(inChannel, "NG Attack"));
        }

        protected override void OnInChannelChanged()
        {
            // The picked input ("IN2", "CH2") becomes the grid's current input.
            if (InChannel != null && int.TryParse(new string(InChannel.Where(char.IsDigit).ToArray()), out int ch))
                this.myGrid.CurrentInChanel = ch;
            this.myGrid.CurrentInChanelName = this.myGrid.CurrentInChanelName;
            OnDMChanged(null, null, CSysMess.CurMess);
        }

        public void ResetButton()
        {
        }

        public void ResetLine()
        {
            this.chart.Point1 = new Point(20.0, 19.0);
            this.chart.AutoLayers[0] = false;
            this.chart.AutoLayers[1] = true;
            this.chart.AutoLayers[2] = false;
            this.chart.AutoLayers[3] = true;
            this.chart.AutoLayers[4] = DevSettings.GetInChannelCount(DevSettings.CurrentType) <= 8;
        }

        public void ResetSmallNG()
        {
        }

        public void SetNGBypass(string inchannel, uint val, bool chanLink = true)
        {
        }

        void chart_PointMoved(int idx, Point pos, bool update)
        {
            if (idx == 2)
            {
                this.chart.DrcRmsIsVisibility = Visibility.Hidden;
            }
        }

        internal void UpdateRmsDrc()
        {
            this.chart.DrcRmsIsVisibility = Visibility.Visible;
        }

        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
