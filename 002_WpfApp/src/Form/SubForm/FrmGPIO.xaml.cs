/*
 * Lets the user set up one GPIO pin: its number, its direction and its action, plus the audio
 * channel it is tied to, and sends the result through Protocol. Loaded reads the audio channel
 * counts and fills the pin and direction lists, and the action list is refilled whenever the pin
 * or direction changes. A change of action runs loadParam, which builds channel combos in
 * gridControl, named ctrl1_n for input and ctrl2_n for output. btnSubmit_Click collects each
 * combo's channel number under its name. MakeGPIOInfo then sends either a control code or the
 * channel of the first parameter row.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static AppHelper.LanguageHelper;
using WpfApp.Control;
using AppHelper;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmGPIO.xaml 的交互逻辑
    /// </summary>
    public partial class FrmGPIO : FrmWinBase
    {
        /// <summary>
        /// Comma lists of channel names such as "CH_1,CH_2". getAllChannelNames builds them and
        /// addChannels splits them into combo options.
        /// </summary>
        private string InputChannelNames="";
        private string OutputChannelNames="";
        /// <summary>
        /// Parameter rows for the pin, rebuilt by loadParam. MakeGPIOInfo reads row 0 to choose
        /// between ctrl1_0 and ctrl2_0.
        /// </summary>
        private List<GPIOTypeAndParam> dtGPIOTypeAndParam;
        private Dictionary<string, string> languageMap;
        private bool loading;

        public FrmGPIO()
        {
            InitializeComponent();
        }
        public FrmGPIO(String key)
        {
            InitializeComponent();
        }
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            languageMap = languageHelper.GetLanguageListByFormKey(this.Name);

            // The channel lists are read before any parameter combo is built from them.
            getAllChannelNames();

            txtGPIONo.DataContext = scanBase.tblGpioType;
            //I/O类型
            for (int i = 0; i < scanBase.tblGpioType.Count; i++)
            {
                addOptions(comGPIONo, i, "");
            }
            comGPIONo.DataContext = GetBind(comGPIONo);
            comGPIONo.SelectedIndex = 0;
            // The direct call passes a null sender, so the handler stops at its null check without
            // refilling comActType.
            comGPIONo_SelectionChanged(null, null);

            //Input Output
            comGpioDir.DataContext = scanBase.tblGpioDir;
            for (int i = 0; i < scanBase.tblGpioDir.Count; i++)
            {
                addOptions(comGpioDir, i, "");
            }
            comGpioDir.DataContext = GetBind(comGpioDir);
            comGpioDir.SelectedIndex = 0;
            // This call also returns at the null check, before comActType is cleared.
            comGpioDir_SelectionChanged(null, null);

        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
      
        private void comGPIONo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }
            // comActType is cleared here and in comGpioDir_SelectionChanged before it is refilled.
            comActType.Items.Clear();
            var com = (ComboBox)sender;
            if (com == null)
            {
                return;
            }

            // Action options come from every row of tblpGpioActType, whichever pin is selected.
            // Each option's Value is its row index.
            for (int i = 0; i < scanBase.tblpGpioActType.Count; i++)
            {
                addOptions(comActType, i, "");
            }

            comActType.DataContext = GetBind(comActType);
            comActType.SelectedIndex = 0;
        }
        private void comGpioDir_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }
            
            var com = (ComboBox)sender;
            if (com == null)
            {
                return;
            }
            comActType.Items.Clear();

            for (int i = 0; i < scanBase.tblpGpioActType.Count; i++)
            {
                addOptions(comActType, i, "");
            }

            comActType.DataContext = GetBind(comActType);
            comActType.SelectedIndex = 0;
        }

        private void comActType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }

            loadParam();
        }

        private void TxtParam_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks any typed text that is not a whole number, so letters and a lone minus sign
            // never reach the box.
            e.Handled = !int.TryParse(e.Text, out _);
        }


        private void addOptions(MyComboBox com, int i, String fixedVal)
        {
            DevOperate.SysLang l = new DevOperate.SysLang();
            l.Key = com.Name + "_" + i;
#pragma warning disable CS0618 // 类型或成员已过时
            l.Value = i;
#pragma warning restore CS0618 // 类型或成员已过时
            l.FixedVal = fixedVal;
            l.Name = languageHelper.GetString(languageMap, com.Name + "_" + i);
            com.Items.Add(l);
        }

        private void loadParam()
        {



            if (comActType.SelectedValue == null)
            {
                // With no action chosen, the value of the second action row is selected, so
                // tblpGpioActType needs at least two rows.
                comActType.SelectedValue = scanBase.tblpGpioActType[1].GpioActType;
            }


            gridControl.Children.Clear();
            bool isAdd = false;
            // Appending "" turns a null value into empty text, so the check below only ever sees
            // "".
            var extraInfotxt = comActType.SelectedValue + "";
            if (extraInfotxt == null || extraInfotxt == "")
            {
                return;
            }
            dtGPIOTypeAndParam = new List<GPIOTypeAndParam>();
            // The pin's parameter: a channel on the side its direction gives (GPIOType 0 input, 1 output).
            byte.TryParse(comGPIONo.SelectedValue + "", out byte pin);
            int.TryParse(comGpioDir.SelectedValue + "", out int dir);
            // Without a current device message, model number 0 is used.
            dtGPIOTypeAndParam.Add(new GPIOTypeAndParam((uint)(CSysMess.CurMess?.ModelNo ?? 0), pin, dir));
            GPIOType rowControlType;
            // A row of type 2 brings an extra row built from 255, 5 and 2.
            if (dtGPIOTypeAndParam.Where(g => g.ControlType == 2).Any())
            {
                dtGPIOTypeAndParam.Add(new GPIOTypeAndParam(255, 5, 2));
            }

            dtGPIOTypeAndParam.Sort((a, b) => a.ControlType.CompareTo(b.ControlType));
            // Even iterations build a captioned combo from row i. Odd iterations build a bare
            // combo from row i - 1, indented by 25 to line up under the caption. Each combo is
            // named ctrl1_i or ctrl2_i, with i its position; btnSubmit_Click submits it under that
            // key.
            for (int i = 0; i < dtGPIOTypeAndParam.Count; i++)
            {
                if (!isAdd)
                {
                    isAdd = !isAdd;
                    rowControlType = (GPIOType)Enum.Parse(typeof(GPIOType), dtGPIOTypeAndParam[i].ControlType + "");

                    switch (rowControlType)
                    {
                        // Rows of any type other than Input or Output, such as type 2, add no
                        // combo.
                        case GPIOType.Input:
                            var rowControl = new MyComboBox() { Height = 35, Margin = new Thickness(10, 0, 10, 30), Width = 200 };
                            gridControl.Children.Add(new StackPanel()
                            {
                                Orientation = Orientation.Vertical,
                                Children =
                                {
                                    new TextBlock(){ Text= languageHelper.GetString(languageMap, "CTRL_INPUT"), Margin=new Thickness(25,10,10,0), VerticalAlignment=VerticalAlignment.Center, Width=200 },
                                    rowControl
                                }
                            });
                            rowControl.DataContext = InputChannelNames;
                            addChannels(rowControl, InputChannelNames, "ctrl1_" + i);
                            rowControl.SelectedIndex = 0;

                            break;
                        case GPIOType.Output:
                            var rowControl2 = new MyComboBox() { Height = 35, Margin = new Thickness(10, 0, 10, 30), Width = 200 };
                            gridControl.Children.Add(new StackPanel()
                            {
                                Orientation = Orientation.Vertical,
                                Children =
                                {
                                    new TextBlock(){ Text= languageHelper.GetString(languageMap, "CTRL_OUTPUT"), Margin=new Thickness(25,10,10,0), VerticalAlignment=VerticalAlignment.Center, Width=200 },
                                    rowControl2
                                }
                            });
                            rowControl2.DataContext = OutputChannelNames;
                            addChannels(rowControl2, OutputChannelNames, "ctrl2_" + i);
                            rowControl2.SelectedIndex = 0;

                            break;
                    }

                }
                else
                {
                    isAdd = !isAdd;
                    rowControlType = (GPIOType)Enum.Parse(typeof(GPIOType), dtGPIOTypeAndParam[i - 1].ControlType + "");

                    switch (rowControlType)
                    {
                        case GPIOType.Input:
                            var rowControl = new MyComboBox() { Height = 35, Margin = new Thickness(25, 0, 10, 30), Width = 200 };
                            gridControl.Children.Add(rowControl);
                            rowControl.DataContext = InputChannelNames;
                            addChannels(rowControl, InputChannelNames, "ctrl1_" + i);
                            rowControl.SelectedIndex = 0;

                            break;
                        case GPIOType.Output:
                            var rowControl2 = new MyComboBox() { Height = 35, Margin = new Thickness(25, 0, 10, 30), Width = 200 };
                            gridControl.Children.Add(rowControl2);
                            rowControl2.DataContext = OutputChannelNames;
                            addChannels(rowControl2, OutputChannelNames, "ctrl2_" + i);

                            rowControl2.SelectedIndex = 0;
                            break;
                    }
                }
            }

            if (dtGPIOTypeAndParam.Count > 1)
            {
                // Children[1] is the second child of gridControl: the bare combo of the first pair.
                MyComboBox fristCom = (MyComboBox)gridControl.Children[1];
                fristCom.SelectedIndex = 0;
            }

        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (comGPIONo.SelectedValue == null)
            {
                WPFMessageBox.ShowError("Please select GPIO NO");
                return;
            }

            // The action's index becomes the text passed to Methods.parseParam; with no action
            // selected, "2" is used.
            var extraInfotxt = comActType.SelectedItem != null ? ((DevOperate.SysLang)comActType.SelectedItem).Value.ToString() : "2";
            Dictionary<string, string> paraMap = Methods.parseParam(extraInfotxt);
            foreach (var item in gridControl.Children)
            {
                // The first combo of a pair stands in a StackPanel under its caption.
                System.Windows.Controls.Control control = (item as StackPanel)?.Children.OfType<MyComboBox>().FirstOrDefault() ?? item as System.Windows.Controls.Control;
                // A child that is neither a Control nor a StackPanel holding a combo stops the
                // submit with an error and leaves the dialog open.
                if (control == null)
                {
                    WPFMessageBox.ShowError("Param.lose");
                    return;
                }
                if (control is MyComboBox)
                {
                    // Each combo's FixedVal, its channel number, is stored under the combo's name;
                    // CH_4 on the first output combo gives paraMap["ctrl2_0"] = "4".
                    paraMap[control.Name] = ((DevOperate.SysLang)((MyComboBox)control).SelectedItem).FixedVal + "";
                }
            }

            MakeGPIOInfo(paraMap);
            this.DialogResult = true;
        }

        private void MakeGPIOInfo(Dictionary<string, string> paraMap)
        {
            // gpioNo and IN_OUT become 0 when their text does not parse. channel_num starts as the
            // direction value.
            byte.TryParse(comGPIONo.SelectedValue+"", out byte gpioNo);
            byte.TryParse(comActType.SelectedItem != null ? ((DevOperate.SysLang)comActType.SelectedItem).Value.ToString() : "0", out byte IN_OUT);
           
            byte.TryParse(comGpioDir.SelectedValue+"", out byte channel_num);
            // Action value 2 is a control code built from head 0x7E, tail 0x7D and the direction
            // value; every other action sends the channel of the pin's parameter row.
            if (IN_OUT == 2)
            {
                byte[] frameHead = { 0x7E };
                byte frameEnd = 0x7D;
                ushort.TryParse(channel_num+"", out ushort valType);

                Protocol.Control(frameHead, frameEnd, valType);
                // The pin keeps its action and the value the code is built from.
                Protocol.setGpioParam(gpioNo, IN_OUT, channel_num);
            }
            else {

                // Only the first iteration runs, because both branches return after sending; row 0
                // picks key ctrl1_0 or ctrl2_0. Pin 3, action 1 and CH_4 on output send
                // setGpioParam(3, 1, 4). An empty paraMap sends nothing.
                for (var i = 0; i < paraMap.Keys.Count; i++)
                {
                    if (dtGPIOTypeAndParam[i].ControlType == 0)
                    {
                        channel_num = Convert.ToByte(paraMap[$"ctrl1_{i}"]);
                        Protocol.setGpioParam(gpioNo, IN_OUT, channel_num);

                        return;
                    }
                    else
                    {
                        channel_num = Convert.ToByte(paraMap[$"ctrl2_{i}"]);
                        Protocol.setGpioParam(gpioNo, IN_OUT, channel_num);
                        return;
                    }
                }
            }

        }

        private void btnResetALL_Click(object sender, RoutedEventArgs e)
        {
            // Every pin goes back to action 0 with value 0, and the dialog to its first options.
            for (int i = 0; i < scanBase.tblGpioType.Count; i++)
                Protocol.setGpioParam((byte)i, 0, 0);
            comGPIONo.SelectedIndex = comGpioDir.SelectedIndex = comActType.SelectedIndex = 0;
        }

        #region 辅助方法
        /// <summary>A channel list's options: each channel ("CH_n") with its number as FixedVal; name: the key its value is submitted under.</summary>
        private void addChannels(MyComboBox com, string channelNames, string name)
        {
            com.Name = name;
            com.DisplayMemberPath = "Name";
            // "CH_12" gives FixedVal "12". Empty entries are skipped, so an empty list gives no
            // options.
            foreach (string ch in channelNames.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                com.Items.Add(new DevOperate.SysLang { Key = ch, Name = ch, FixedVal = ch.Substring(ch.IndexOf('_') + 1) });
        }

        private void getAllChannelNames()
        {

            // Input falls back to 16 channels when the device read fails.
            int count = 16;

            DvAudInChSetting @by = new DvAudInChSetting();

            if (Protocol.GetAudioinChannelSetting(0, ref @by))
            {
                Res_8.res_model model = FirmwareUpdate.ByteUtils.GetFixStructure<Res_8.res_model>(
                    Res_8.res_model.getSize(),
                    Res_8.res_model.getHeader(),
                    out byte[] output,
                    @by.arrBuffer
                );
                // The channel count is the number of entries parsed from the reply buffer.
                count = model.value.Count;

            }

            // A count of 4 gives "CH_1,CH_2,CH_3,CH_4".
            InputChannelNames = string.Join(",", Enumerable.Range(1, count).Select(p => $"CH_{p}"));


            @by = new DvAudInChSetting();
            // The output list changes only when this read succeeds. Otherwise it keeps its current
            // value, empty at first, and output combos get no options.
            if (Protocol.GetAudioOutChannelSetting(0, ref @by))
            {
                Res_8.res_model model = FirmwareUpdate.ByteUtils.GetFixStructure<Res_8.res_model>(
                    Res_8.res_model.getSize(),
                    Res_8.res_model.getHeader(),
                    out byte[] output,
                    @by.arrBuffer
                );


                count = model.value.Count;
                OutputChannelNames = string.Join(",", Enumerable.Range(1, count).Select(p => $"CH_{p}"));
            }

        }
        #endregion
    }
}
