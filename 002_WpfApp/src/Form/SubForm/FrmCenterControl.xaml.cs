/*
 * Lets the user pick a central-control type and a control, then shows the control code built for
 * that choice in txtCodeStr. The Loaded handler fills comControlType. comControl_SelectionChanged
 * then runs two steps. loadParam rebuilds the parameter editors in gridControl from
 * dtControlTypeAndParam and wires them to each other. buildFrame turns the chosen control's value
 * into a frame head and prints the bytes that Protocol.Control returns. Box_TextChanged and
 * Com_SelectionChanged send every edit back through comControl_SelectionChanged, so each change
 * rebuilds both the editors and the shown code. Option captions come from languageMap, which must
 * be loaded before any addOptions call.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static AppHelper.LanguageHelper;
using static WpfApp.scanBase;
using WpfApp.Control;
using AppHelper;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmCenterControl.xaml 的交互逻辑
    /// </summary>
    public partial class FrmCenterControl : FrmWinBase
    {

        /// <summary>
        /// Rows that describe the parameter editors. Each row has a ControlType, read as a
        /// CentralControl value, and a ControlVal text. loadParam replaces the list on every run,
        /// and the handlers it wires read rows by the index taken from an editor's name.
        /// </summary>
        private List<ControlTypeAndParam> dtControlTypeAndParam;
        private Dictionary<string, string> languageMap;
        /// <summary>
        /// Parts of the last frame built by buildFrame. valType and valControl hold the indexes of
        /// the chosen type option and the chosen control option.
        /// </summary>
        private byte[] frameHead;
        private byte frameEnd;
        private ushort valType;
        private ushort valControl;

        public FrmCenterControl()
        {
            InitializeComponent();
        }
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Captions are looked up in this map by each option's key, so it must be loaded before
            // any combo box is filled.
            languageMap = languageHelper.GetLanguageListByFormKey(this.Name);


            txtControlType.DataContext = scanBase.tblControlType;
            //I/O类型
            for (int i = 0; i < scanBase.tblControlType.Count; i++)
            {
                // Adds one option per row of tblControlType. Its Value is the row index i and its
                // caption is the language entry comControlType_i.
                addOptions(comControlType, i, "");
            }
            comControlType.DataContext = GetBind(comControlType);
            comControlType.SelectedIndex = 0;
            // This direct call passes a null sender, so the handler returns at its null check
            // without refilling comControl.
            comControlType_SelectionChanged(null, null);

        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        private void comControlType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            // Casting a null sender gives null instead of throwing; the check below relies on this
            // for direct calls.
            var com = (ComboBox)sender;
            if (com == null)
            {
                return;
            }

            // Cleared first so that switching type replaces the options instead of appending a
            // second set.
            comControl.Items.Clear();

            // The list is filled from every row of tblControl, whichever type is selected.
            for (int i = 0; i < scanBase.tblControl.Count; i++)
            {
                addOptions(comControl, i, "");
            }
            comControl.DataContext = GetBind(comControl);
            // Selecting index 0 gives comControl a SelectedValue for loadParam and buildFrame to
            // parse.
            comControl.SelectedIndex = 0;
        }
        private void comControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips loadParam while the Loaded handler is still filling the combo boxes, and while
            // the list is emptied for a new control type.
            if (!this.IsLoaded || comControl.SelectedValue == null)
            {
                return;
            }
            // loadParam and buildFrame both read comControl.SelectedValue, which the guard above
            // has checked is set.
            loadParam();
            // Shows the code of the chosen control.
            buildFrame();
        }
        private void addOptions(MyComboBox com, int i, String fixedVal)
        {
            // Each option is a SysLang whose Key, and caption key, is the combo name plus the
            // index; the third option of comControl gets comControl_2. FixedVal carries a payload
            // that callers read back, such as a checkbox option's text.
            DevOperate.SysLang l = new DevOperate.SysLang();
            l.Key = com.Name + "_" + i;
#pragma warning disable CS0618 // 类型或成员已过时
            // The Value setter is marked obsolete, so the warning is silenced around this one
            // assignment.
            l.Value = i;
#pragma warning restore CS0618 // 类型或成员已过时
            l.FixedVal = fixedVal;
            l.Name = languageHelper.GetString(languageMap, com.Name + "_" + i);
            com.Items.Add(l);
        }


        private void Box_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            if (txtBox.Text.Equals(""))
            {
                return;
            }
            // Text that is not a whole number, for example a sign only, is left as typed.
            int pad_value;
            if (!int.TryParse(txtBox.Text, out pad_value))
            {
                return;
            }
            // Writes back the parsed number, so "007" becomes "7".
            txtBox.Text = pad_value + "";
            // Tag holds the lowest allowed value as text; loadParam sets it from the first part of
            // ControlVal. With Tag "10", typing 5 shows 10.
            int pad_range = int.Parse(txtBox.Tag + "");
            if (pad_value < pad_range)
            {
                txtBox.Text = (pad_range) + "";
            }

            // Each accepted edit rebuilds the parameter editors and the shown code.
            comControl_SelectionChanged(null, null);

        }

        private void Com_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any change in a parameter combo rebuilds the editors and the code the same way.
            comControl_SelectionChanged(null, null);
        }
        /// <summary>
        /// 显示选中设备的信息
        /// </summary>
        private void buildFrame()
        {
            // The chosen control's SelectedValue is read as a hex string and becomes the frame
            // head.
            frameHead = Methods.hexStrToByteArray(comControl.SelectedValue.ToString());
            // The option's Value is its index from addOptions, so the second type gives valType 1.
            // With nothing selected the value is 0.
            valType = byte.Parse(comControlType.SelectedItem != null ? ((DevOperate.SysLang)comControlType.SelectedItem).Value.ToString() : "0");
            valControl = byte.Parse(comControl.SelectedItem != null ? ((DevOperate.SysLang)comControl.SelectedItem).Value.ToString() : "0");
            frameEnd = 0x7D;

            // BitConverter.ToString prints the bytes as hyphen-separated hex pairs; the bytes 0x7E
            // and 0x01 give "7E-01".
            txtCodeStr.Text = BitConverter.ToString(Protocol.Control(frameHead, frameEnd, valType));
            
        }
        private void loadParam()
        {
            // SelectedValue must be a CentralControl name or number, or Enum.Parse throws. Its
            // number also indexes tblpCentralControl below.
            CentralControl rowControlType = (CentralControl)Enum.Parse(typeof(CentralControl), comControl.SelectedValue.ToString());
            // Selects the row's control again (its ID is its option's Value), so no selection
            // change follows.
            comControl.SelectedValue = scanBase.tblpCentralControl[(int)rowControlType].ID;

            // Removes the previous run's editors before new ones are built.
            gridControl.Children.Clear();
            bool isAdd = false;

            dtControlTypeAndParam = new List<ControlTypeAndParam>();

            // Rows are ordered by ControlType before any editor is built.
            dtControlTypeAndParam.Sort((a, b) => a.ControlType.CompareTo(b.ControlType));

            // isAdd flips on each iteration, and every iteration adds one captioned editor. Even
            // positions build from row i; odd positions build from row i - 1, the row the
            // iteration before used.
            for (int i = 0; i < dtControlTypeAndParam.Count; i++)
            {
                if (!isAdd)
                {
                    isAdd = !isAdd;
                    rowControlType = (CentralControl)Enum.Parse(typeof(CentralControl), dtControlTypeAndParam[i].ControlType + "");
                    String controlVal = dtControlTypeAndParam[i].ControlVal.ToString();

                    // A ControlType outside the four cases adds no editor.
                    switch (rowControlType)
                    {
                        case CentralControl.CheckBox:
                            // CheckBox rows list their options separated by '|'. Each option keeps
                            // its own text as FixedVal.
                            string[] controlslimitCheckbox = controlVal.Split('|');

                            var rowControl7 = new MyComboBox() { Height = 35, Margin = new Thickness(10, 0, 10, 30) };
                            gridControl.Children.Add(new StackPanel()
                            {
                                Orientation = Orientation.Vertical,
                                Children =
                                {
                                    new TextBlock(){ Text= languageHelper.GetString(languageMap, "CTRL_CheckBox"), Margin=new Thickness(25,10,10,0), VerticalAlignment=VerticalAlignment.Center, Width=200 },
                                    rowControl7
                                }
                            });

                            for (int k = 0; k < controlslimitCheckbox.Length; k++)
                            {
                                addOptions(rowControl7, k, controlslimitCheckbox[k]);
                            }
                            rowControl7.DataContext = GetBind(rowControl7);

                            rowControl7.SelectedIndex = 0;

                            break;
                        case CentralControl.Limit:
                            // Limit rows give a range as "min-max". The box starts at min, and Tag
                            // keeps min as the lowest value Box_TextChanged allows, so "1-10"
                            // starts it at 1.
                            string[] controlslimit = controlVal.Split('-');
                            int range2 = int.Parse(controlslimit[0]);
                            var rowControl = new MyTextBox() { Height = 35, Margin = new Thickness(10, 0, 10, 30), Text = range2 + "", Tag = range2 + "" };
                            gridControl.Children.Add(new StackPanel()
                            {
                                Orientation = Orientation.Vertical,
                                Children =
                                {
                                    new TextBlock(){ Text= languageHelper.GetString(languageMap, "CTRL_Limit"), Margin=new Thickness(25,10,10,0), VerticalAlignment=VerticalAlignment.Center, Width=200 },
                                    rowControl
                                }
                            });

                            break;
                        case CentralControl.Level:
                            // Level rows use the same "min-max" form as Limit and build the same
                            // kind of box.
                            string[] controlslevel = controlVal.Split('-');
                            int range22 = int.Parse(controlslevel[0]);
                            var rowControl22 = new MyTextBox() { Height = 35, Margin = new Thickness(10, 0, 10, 30), Text = range22 + "", Tag = range22 + "" };
                            gridControl.Children.Add(new StackPanel()
                            {
                                Orientation = Orientation.Vertical,
                                Children =
                                {
                                    new TextBlock(){ Text= languageHelper.GetString(languageMap, "CTRL_Level"), Margin=new Thickness(25,10,10,0), VerticalAlignment=VerticalAlignment.Center, Width=200 },
                                    rowControl22
                                }
                            });

                            break;
                        case CentralControl.List:
                            // List options carry their index as FixedVal, so "a|b|c" gives
                            // FixedVals 0, 1 and 2.
                            string[] controlslist = controlVal.Split('|');

                            var rowControl2 = new MyComboBox() { Height = 35, Margin = new Thickness(10, 0, 10, 30) };
                            gridControl.Children.Add(new StackPanel()
                            {
                                Orientation = Orientation.Vertical,
                                Children =
                                {
                                    new TextBlock(){ Text= languageHelper.GetString(languageMap, "CTRL_List"), Margin=new Thickness(25,10,10,0), VerticalAlignment=VerticalAlignment.Center, Width=200 },
                                    rowControl2
                                }
                            });
                            for (int j = 0; j < controlslist.Length; j++)
                            {
                                addOptions(rowControl2, j, j + "");
                            }
                            rowControl2.DataContext = GetBind(rowControl2);

                            rowControl2.SelectedIndex = 0;


                            break;
                    }

                }
                else
                {
                    isAdd = !isAdd;
                    // The same four kinds are built from row i - 1, with the same captions as the
                    // even branch.
                    rowControlType = (CentralControl)Enum.Parse(typeof(CentralControl), dtControlTypeAndParam[i - 1].ControlType + "");

                    switch (rowControlType)
                    {
                        case CentralControl.CheckBox:
                            string[] controlsCheckbox = dtControlTypeAndParam[i - 1].ControlVal.ToString().Split('|');

                            var rowControl7 = new MyComboBox() { Height = 35, Margin = new Thickness(10, 0, 10, 30) };
                            gridControl.Children.Add(new StackPanel()
                            {
                                Orientation = Orientation.Vertical,
                                Children =
                                {
                                    new TextBlock(){ Text= languageHelper.GetString(languageMap, "CTRL_CheckBox"), Margin=new Thickness(25,10,10,0), VerticalAlignment=VerticalAlignment.Center, Width=200 },
                                    rowControl7
                                }
                            });

                            for (int k = 0; k < controlsCheckbox.Length; k++)
                            {
                                addOptions(rowControl7, k, controlsCheckbox[k]);
                            }
                            rowControl7.DataContext = GetBind(rowControl7);
                            rowControl7.SelectedIndex = 0;

                            break;
                        case CentralControl.Limit:
                            string[] controlslimit = dtControlTypeAndParam[i - 1].ControlVal.ToString().Split('-');
                            int range2 = int.Parse(controlslimit[0]);
                            var rowControl = new MyTextBox() { Height = 35, Margin = new Thickness(10, 0, 10, 30), Text = range2 + "", Tag = range2 + "" };
                            gridControl.Children.Add(new StackPanel()
                            {
                                Orientation = Orientation.Vertical,
                                Children =
                                {
                                    new TextBlock(){ Text= languageHelper.GetString(languageMap, "CTRL_Limit"), Margin=new Thickness(25,10,10,0), VerticalAlignment=VerticalAlignment.Center, Width=200 },
                                    rowControl
                                }
                            });

                            break;
                        case CentralControl.Level:
                            string[] controlslimit2 = dtControlTypeAndParam[i - 1].ControlVal.ToString().Split('-');
                            int range22 = int.Parse(controlslimit2[0]);
                            var rowControl22 = new MyTextBox() { Height = 35, Margin = new Thickness(10, 0, 10, 30), Text = range22 + "", Tag = range22 + "" };
                            gridControl.Children.Add(new StackPanel()
                            {
                                Orientation = Orientation.Vertical,
                                Children =
                                {
                                    new TextBlock(){ Text= languageHelper.GetString(languageMap, "CTRL_Level"), Margin=new Thickness(25,10,10,0), VerticalAlignment=VerticalAlignment.Center, Width=200 },
                                    rowControl22
                                }
                            });

                            break;
                        case CentralControl.List:
                            string[] controlslist = dtControlTypeAndParam[i - 1].ControlVal.ToString().Split('|');

                            var rowControl2 = new MyComboBox() { Height = 35, Margin = new Thickness(10, 0, 10, 30) };
                            gridControl.Children.Add(new StackPanel()
                            {
                                Orientation = Orientation.Vertical,
                                Children =
                                {
                                    new TextBlock(){ Text= languageHelper.GetString(languageMap, "CTRL_List"), Margin=new Thickness(25,10,10,0), VerticalAlignment=VerticalAlignment.Center, Width=200 },
                                    rowControl2
                                }
                            });
                            for (int j = 0; j < controlslist.Length; j++)
                            {
                                addOptions(rowControl2, j, j + "");
                            }
                            rowControl2.DataContext = GetBind(rowControl2);
                            rowControl2.SelectedIndex = 0;

                            break;
                    }
                }
            }

            // Children[1] is the combo that the other editors drive. With fewer than two children,
            // or a second child that is not a MyComboBox, no handlers are wired.
            MyComboBox fristCom = gridControl.Children.Count > 1 ? gridControl.Children[1] as MyComboBox : null;
            if (fristCom == null)
            {
                return;
            }
            // control is declared inside the loop, so each handler keeps its own editor.
            foreach (var item in gridControl.Children)
            {
                System.Windows.Controls.Control control = (System.Windows.Controls.Control)item;

                if (control is MyComboBox)
                {
                    ((MyComboBox)control).SelectionChanged += (s, c) =>
                    {
                        MyComboBox bindCombobox = fristCom;
                        // The row index is read from fristCom's name after its eighth character,
                        // so that name must carry a number from position 8 onward.
                        string bindName = bindCombobox.Name.Substring(8);
                        // Changes in fristCom itself are ignored; a change in any other combo
                        // refills fristCom.
                        if (!bindCombobox.Name.Equals(control.Name))
                        {
                            // The row must exist: index 2 needs at least three rows.
                            if (dtControlTypeAndParam.Count >= (1 + int.Parse(bindName)))
                            {
                                rowControlType = (CentralControl)Enum.Parse(typeof(CentralControl), dtControlTypeAndParam[int.Parse(bindName)].ControlType + "");
                                string[] controlsCheckbox = dtControlTypeAndParam[int.Parse(bindName)].ControlVal.ToString().Split('|');
                                string[] controlslimit = dtControlTypeAndParam[int.Parse(bindName)].ControlVal.ToString().Split('-');

                                switch (rowControlType)
                                {
                                    case CentralControl.CheckBox:

                                        // A chosen value of "1" enables fristCom with every '|'
                                        // option of the row and selects the Param of the first
                                        // schedule entry. Any other value leaves it disabled with
                                        // only the first option.
                                        if (((DevOperate.SysLang)((MyComboBox)control).SelectedValue).Value.Equals("1"))
                                        {
                                            bindCombobox.IsEnabled = true;
                                            bindCombobox.Items.Clear();
                                            for (int i = 0; i < controlsCheckbox.Length; i++)
                                            {
                                                addOptions(bindCombobox, i, controlsCheckbox[i]);
                                            }
                                            bindCombobox.DataContext = GetBind(bindCombobox);
                                            bindCombobox.SelectedValue = scanBase.flagtblScheduleList[0].Param;
                                        }
                                        else
                                        {
                                            bindCombobox.IsEnabled = false;
                                            bindCombobox.Items.Clear();
                                            addOptions(bindCombobox, 0, controlsCheckbox[0]);
                                            bindCombobox.DataContext = GetBind(bindCombobox);
                                            bindCombobox.SelectedIndex = 0;
                                        }
                                        break;
                                    case CentralControl.Limit:
                                        break;
                                    case CentralControl.Level:
                                        break;
                                    case CentralControl.List:

                                        List<DevOperate.SysLang> langCollector = new List<DevOperate.SysLang>();
                                        // The chosen option's Value is compared with names from
                                        // scanBase tables. The sound entry 255 offers connection
                                        // options 0, 1 and 5. The review entry 5 offers 0 and 5.
                                        // The multiview entry 4 offers the row's values from 2 to
                                        // 9.
                                        if (((DevOperate.SysLang)((MyComboBox)control).SelectedValue).Value.Equals(scanBase.GetName(tblCentralControlSound,255)))
                                        {
                                            bindCombobox.IsEnabled = true;
                                            bindCombobox.Items.Clear();

                                            langCollector.Add(new DevOperate.SysLang() { Name = scanBase.GetName(tblCentralControlConnection, 0), Value = 0 });
                                            langCollector.Add(new DevOperate.SysLang() { Name = scanBase.GetName(tblCentralControlConnection, 1), Value = 1 });
                                            langCollector.Add(new DevOperate.SysLang() { Name = scanBase.GetName(tblCentralControlConnection, 5), Value = 5 });
                                        }
                                        else if (((DevOperate.SysLang)((MyComboBox)control).SelectedValue).Value.Equals(scanBase.GetName(tblCentralControlReview, 5)))
                                        {
                                            bindCombobox.IsEnabled = true;
                                            bindCombobox.Items.Clear();
                                            langCollector.Add(new DevOperate.SysLang() { Name = scanBase.GetName(tblCentralControlConnection, 0), Value = 0 });
                                            langCollector.Add(new DevOperate.SysLang() { Name = scanBase.GetName(tblCentralControlConnection, 5), Value = 5 });

                                        }
                                        else if (((DevOperate.SysLang)((MyComboBox)control).SelectedValue).Value.Equals(scanBase.GetName(tblCentralControlMultiview, 4)))
                                        {
                                            bindCombobox.IsEnabled = true;
                                            bindCombobox.Items.Clear();
                                            // Splits on '-' and keeps parts from 2 to 9, using
                                            // each part's position as the option index; "1-4-12"
                                            // keeps only 4, at index 1.
                                            for (int i = 0; i < controlslimit.Length; i++)
                                            {
                                                if (Convert.ToInt32(controlslimit[i]) < 2)
                                                {
                                                    continue;
                                                }
                                                if (Convert.ToInt32(controlslimit[i]) > 9)
                                                {
                                                    continue;
                                                }
                                                addOptions(bindCombobox, i, "");
                                            }
                                            bindCombobox.DataContext = GetBind(bindCombobox);
                                        }
                                        else
                                        {
                                            bindCombobox.IsEnabled = false;
                                            bindCombobox.Items.Clear();
                                            // Here the index text from fristCom's name is compared
                                            // with the multiview name, and the combo becomes
                                            // editable only on a match.
                                            if (bindName.Equals(scanBase.GetName(tblCentralControlMultiview, 4)))
                                            {
                                                bindCombobox.IsEditable = true;
                                                bindCombobox.DataContext = GetBind(bindCombobox);
                                            }
                                            bindCombobox.IsEnabled = false;
                                        }
                                        // The gathered connection options are added with their
                                        // number as FixedVal; in the sound case 5 goes in at index
                                        // 2.
                                        if (langCollector.Count > 0)
                                        {
                                            int i = 0;
                                            langCollector.ForEach(p =>
                                            {
                                                addOptions(bindCombobox, i, p.Value + "");
                                                bindCombobox.IsEnabled = true;
                                                i++;
                                            });
                                            bindCombobox.DataContext = GetBind(bindCombobox);
                                        }

                                        break;

                                }
                            }

                        }
                    };

                }
                else if (control is MyTextBox)
                {
                    ((MyTextBox)control).TextChanged += (s, c) =>
                    {
                        if (control.Tag != null)
                        {
                            MyComboBox bindCombobox = null;
                            // The box names its partner combo through Tag. The text after the
                            // eighth character is matched against the same part of each child's
                            // name, and the last match is kept.
                            String bindName = control.Tag.ToString().Substring(8);
                            for (var z = 0; z < gridControl.Children.Count; z++)
                            {
                                System.Windows.Controls.Control subControl2 = (System.Windows.Controls.Control)gridControl.Children[z];
                                if (subControl2.Name.Substring(8).Equals(bindName))
                                {
                                    bindCombobox = (MyComboBox)subControl2;
                                }
                            }

                            // Every limit is parsed before the switch, so the row's ControlVal
                            // must have the form "min-max".
                            if (dtControlTypeAndParam.Count >= (1 + int.Parse(bindName)))
                            {
                                rowControlType = (CentralControl)Enum.Parse(typeof(CentralControl), dtControlTypeAndParam[int.Parse(bindName)].ControlType + "");
                                string[] controlslimit = dtControlTypeAndParam[int.Parse(bindName)].ControlVal.ToString().Split('-');
                                string[] controlslevel = dtControlTypeAndParam[int.Parse(bindName)].ControlVal.ToString().Split('-');
                                // vararge2 counts the values in the range and range2 is its start,
                                // so "1-10" gives 10 values starting at 1.
                                int vararge2 = int.Parse(controlslimit[1]) - int.Parse(controlslimit[0]) + 1;
                                int range2 = int.Parse(controlslimit[0]);
                                int vararge22 = int.Parse(controlslevel[1]) - int.Parse(controlslevel[0]) + 1;
                                int range22 = int.Parse(controlslevel[0]);

                                switch (rowControlType)
                                {

                                    case CentralControl.Limit:
                                        // Common.ValidNumber receives the count and the start of
                                        // the range.
                                        Common.ValidNumber((MyTextBox)control, vararge2, range2);
                                        break;
                                    case CentralControl.Level:
                                        Common.ValidNumber((MyTextBox)control, vararge22, range22);
                                        break;
                                    case CentralControl.List:

                                        break;

                                }
                            }
                        }

                    };
                }


            }

        }
    }
}
