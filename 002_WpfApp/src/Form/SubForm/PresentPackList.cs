/*
 * Lists the distinct Chane values from a factory's One collection so the user can pick one. OK is
 * enabled only while an item is selected, and it closes with true, leaving the choice in
 * listBox.SelectedItem.
 */
using AppHelper;
using DevOperate;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// PresentPackList.xaml 的交互逻辑
    /// </summary>
    public partial class PresentPackList : FrmWinBase
    {
        public PresentPackList()
        {
            InitializeComponent();
        }

        /// <summary>The channels whose blocks the factory file holds, to pick one.</summary>
        public PresentPackList(DevFactory fac)
        {
            InitializeComponent();
            // Distinct keeps first-occurrence order, so a channel repeated across blocks appears
            // once, where it first occurs.
            listBox.ItemsSource = fac.One.Select(p => p.Chane).Distinct().ToList();
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection disables OK again.
            if (listBox.SelectedItem != null)
                btnOK.IsEnabled = true;
            else
                btnOK.IsEnabled = false;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

    }
}
