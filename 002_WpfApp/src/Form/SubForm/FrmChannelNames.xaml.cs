/*
 * Dialog that lists the input and output channels, each with an editable name box, and on OK
 * writes the boxes' text back into the input and output name dictionaries. When the window loads,
 * AddNames builds one grid row per channel for each side. Each box's Tag carries its channel key,
 * so CollectNames can map text back to channels without depending on row order. Cancel closes
 * without collecting, so the dictionaries change only through OK.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevOperate;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp.Form.SubForm {
    /// <summary>
    /// FrmChannelNames.xaml 的交互逻辑
    /// </summary>
    public partial class FrmChannelNames : FrmWinBase {
        /// <summary>
        /// 准备编辑的输入通道名称。
        /// </summary>
        Dictionary<string, string> _inNames = AppCommon.Current.InCHNames;
        /// <summary>
        /// 准备编辑的输出通道名称。
        /// </summary>
        Dictionary<string, string> _outNames = AppCommon.Current.OutCHNames;


        /// <summary>
        /// 创建频道名称和ID的编辑窗体。
        /// </summary>
        public FrmChannelNames() {
            // Both paths leave the fields holding the current input and output name dictionaries,
            // read when the form is constructed rather than when OK is pressed.
            if (Operation.AppInfo.IsCardDante) {
                _inNames = AppCommon.Current.InCHNames;
                _outNames = AppCommon.Current.OutCHNames;
            }
            InitializeComponent();
        }


        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e) {
            {
                // The outer grid gets two star rows in a 1:2 height ratio and two equal-width
                // columns; for example, 300 px of height splits into 100 and 200.
                grdMain.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                grdMain.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });
                grdMain.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                grdMain.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            }
            // Both sides use the same builder; the prefix selects which channel list the project
            // returns.
            AddNames(gridIn, "IN", _inNames);
            AddNames(gridOut, "OUT", _outNames);
        }

        /// <summary>
        /// A row per channel of the current device (else per name already given): the channel and a box with its name.
        /// </summary>
        private void AddNames(Grid grid, string prefix, Dictionary<string, string> names) {
            // When the current device yields no channels, the keys already in the dictionary
            // become the rows instead; an empty dictionary then gives an empty grid.
            List<string> chans = ProjectFile.Channels(CSysMess.CurMess, prefix);
            if (chans.Count == 0) chans.AddRange(names.Keys);
            // Column 0 sizes to the widest label, and column 1 takes the remaining width for the
            // boxes.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            foreach (string chan in chans) {
                grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                TextBlock label = new TextBlock() { Text = chan, Margin = new Thickness(2), VerticalAlignment = VerticalAlignment.Center };
                // The initial text comes from ProjectFile.ChannelName, not from the dictionary;
                // Tag keeps the channel key that CollectNames later uses as the dictionary key.
                TextBox box = new TextBox() { Text = ProjectFile.ChannelName(CSysMess.CurMess, chan), Tag = chan, Margin = new Thickness(2) };
                // The row just added is the last one, so its index is Count - 1; the label stays
                // in column 0 by default.
                Grid.SetRow(label, grid.RowDefinitions.Count - 1);
                Grid.SetRow(box, grid.RowDefinitions.Count - 1);
                Grid.SetColumn(box, 1);
                grid.Children.Add(label);
                grid.Children.Add(box);
            }
        }

        /// <summary>The names in the boxes go into the project's channel names (saved with it).</summary>
        private static void CollectNames(Grid grid, Dictionary<string, string> names) {
            // Only TextBoxes are read, so the TextBlock labels in the same grid are skipped. The
            // indexer adds a missing key or overwrites an existing one.
            foreach (UIElement child in grid.Children) {
                if (child is TextBox box)
                    names[(string)box.Tag] = box.Text;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            // Both sides are collected before DialogResult is set, so a caller that reads the
            // dictionaries after ShowDialog returns true sees the edited names.
            CollectNames(gridIn, _inNames);
            CollectNames(gridOut, _outNames);
            this.DialogResult = true;
            this.Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            // Closing without setting DialogResult leaves the dictionaries untouched and makes
            // ShowDialog return false.
            this.Close();
        }
    }
}
