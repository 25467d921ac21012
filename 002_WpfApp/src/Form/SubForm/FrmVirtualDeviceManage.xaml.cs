/*
 * Shows every channel of every virtual device in Para.devLst as one row of a six-column grid. Each
 * row holds a checkbox for the channel's isActive flag, its MAC, the device and channel names, an
 * output-side label and a blank cell. OK copies the checkbox states back to the channels through
 * each checkbox's Tag, rebinds the virtual devices and closes with true. Cancel leaves every
 * channel untouched.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AppControl;
using AppHelper;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmVirtualDeviceManage.xaml 的交互逻辑
    /// </summary>
    public partial class FrmVirtualDeviceManage : FrmWinBase
    {
        public FrmVirtualDeviceManage()
        {
            InitializeComponent();
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            CheckBox ck;
            // Exactly six elements are added per channel, in column order; the layout below
            // depends on that count.
            List<UIElement> ctrLst = new List<UIElement>();
            for (int i = 0; i < DevOperate.Para.devLst.Count; ++i)
            {
                VirtualDevice dev = DevOperate.Para.devLst[i];
                foreach (DevChannel chan in dev.chans)
                {
                    ck = new CheckBox();
                    ck.VerticalAlignment = VerticalAlignment.Center;
                    ck.VerticalContentAlignment = VerticalAlignment.Center;
                    ck.Margin = new Thickness(1);
                    ck.IsChecked = chan.isActive;
                    //为了防止修改对象跟实体产生冲突，用绑定TAG的方式，来关联对象。
                    ck.Tag = chan;

                    ctrLst.Add(ck);

                    ctrLst.Add(new TextBlock() { Text = chan.mac, VerticalAlignment = System.Windows.VerticalAlignment.Center, Margin = new Thickness(5, 1, 5, 1) });
                    ctrLst.Add(new TextBlock() { Text = dev.name, VerticalAlignment = System.Windows.VerticalAlignment.Center, Margin = new Thickness(5, 1, 5, 1) });
                    ctrLst.Add(new TextBlock() { Text = chan.name, VerticalAlignment = System.Windows.VerticalAlignment.Center, Margin = new Thickness(5, 1, 5, 1) });
                    // outputChannel 0 gets one label and any other value the other.
                    ctrLst.Add(new TextBlock() { Text = chan.outputChannel == 0 ? "左通道" : "右通道", VerticalAlignment = System.Windows.VerticalAlignment.Center, Margin = new Thickness(5, 1, 5, 1) });
                    ctrLst.Add(new TextBlock() { Text = "" });
                }
            }
            // Six star columns split the width evenly.
            for (int i = 0; i < 6; ++i)
            {
                ColumnDefinition c = new ColumnDefinition();
                c.Width = new GridLength(1, GridUnitType.Star);
                gridDeviceList.ColumnDefinitions.Add(c);
            }
            // Rows are added per element, but only the first ctrLst.Count / 6 receive children;
            // empty Auto rows take no height.
            for (int i = 0; i < ctrLst.Count; ++i)
            {
                RowDefinition r = new RowDefinition();
                r.Height = new GridLength(1, GridUnitType.Auto);
                gridDeviceList.RowDefinitions.Add(r);
            }
            for (int i = 0; i < ctrLst.Count; ++i)
            {
                // Element i goes to row i / 6, column i % 6; element 6, for example, lands in row
                // 1, column 0 as the second channel's checkbox.
                int row = i / 6, col = i % 6;
                gridDeviceList.Children.Add(ctrLst[i]);
                Grid.SetRow(ctrLst[i], row);
                Grid.SetColumn(ctrLst[i], col);
            }
        }

        private void btnOK_ClickAsync(object sender, RoutedEventArgs e)
        {
            List<CheckBox> box = new List<CheckBox>();
            foreach (UIElement el in this.gridDeviceList.Children)
            {
                // An exact type match picks out the checkboxes and skips the TextBlocks.
                if (el.GetType() != typeof(CheckBox))
                    continue;
                box.Add((CheckBox)el);
            }
            foreach (CheckBox ck in box)
            {
                (ck.Tag as DevChannel).isActive = (bool)ck.IsChecked;
            }
            // Rebinding runs after every flag is written, so it sees the full new set.
            DataOperate.MacManage.BindVirtualDevice();
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
