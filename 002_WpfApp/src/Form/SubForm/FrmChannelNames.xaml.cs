using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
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
            // These assignments repeat the field initializers with the same sources, so the
            // dictionaries are the same whether or not the flag is set.
            if (Operation.AppInfo.IsCardDante) {
                _inNames = AppCommon.Current.InCHNames;
                _outNames = AppCommon.Current.OutCHNames;
            }
            InitializeComponent();
        }


        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e) {
            {
                // Two rows in a 1:2 ratio and two equal columns are added at load; the XAML
                // children already use Row and Column 0–1 and lay out against these.
                grdMain.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                grdMain.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });
                grdMain.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                grdMain.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = true;
            this.Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
    }
}
