/*
 * Shows one checkbox per table column so the user can choose which columns are visible, and
 * returns the choice in ColumnsVisible. The constructor builds the checkboxes from the caption and
 * visibility maps. cbxAll sets them all at once, and btnOK_Click copies their states into
 * ColumnsVisible while closing with true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmColumns.xaml 的交互逻辑
    /// </summary>
    public partial class FrmColumns : FrmWinBase
    {
        /// <summary>
        /// Filled only by btnOK_Click, keyed by column index; it stays null when the dialog is
        /// cancelled.
        /// </summary>
        public Dictionary<int, bool> ColumnsVisible;
        Dictionary<int, CheckBox> CheckBoxMap;
        public FrmColumns(Dictionary<int, string> collist, Dictionary<int, bool> visible)
        {
            InitializeComponent();
            AddColumns(collist, visible);
        }
        private void AddColumns(Dictionary<int, string> collist, Dictionary<int, bool> visible)
        {
            CheckBoxMap = new Dictionary<int, CheckBox>();
            //add col checkbox
            int Nr = 0;
            // Both maps are read with keys 0 to Count - 1, so each must hold every index in that
            // range.
            Nr = collist.Count;
            RowDefinition[] RowDef = new RowDefinition[Nr];

            for (int inx = 0; inx < Nr; inx++)
            {
                RowDef[inx] = new RowDefinition();
                grd.RowDefinitions.Add(RowDef[inx]);
            }
            for (int inx = 0; inx < Nr; inx++)
            {
                var colCheck = new CheckBox();
                colCheck.Content = collist[inx];
                // Only the first three columns, indexes 0 to 2, are shown. The rest stay collapsed
                // but still keep and report their checked state.
                if (inx > 2)
                {
                    colCheck.Visibility = Visibility.Collapsed;
                }
                grd.Children.Add(colCheck);
                Grid.SetRow(colCheck, inx);

                colCheck.IsChecked = visible[inx];
                // The caption text is also used as a resource key, and the resource reference
                // takes the place of the plain Content set above.
                colCheck.SetResourceReference(CheckBox.ContentProperty, collist[inx]);

                CheckBoxMap.Add(inx, colCheck);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            ColumnsVisible = new Dictionary<int, bool>();
            for (int i = 0; i < CheckBoxMap.Count; i++)
            {
                // Every column is written, hidden ones too; unchecked or indeterminate gives
                // false.
                ColumnsVisible[i] = (CheckBoxMap[i].IsChecked == true);
            }
            
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            frm.BorderThickness = new System.Windows.Thickness(1);
        }

        private void cbxAll_Checked(object sender, RoutedEventArgs e)
        {
            // CheckBoxMap is null until AddColumns runs in the constructor.
            if (CheckBoxMap != null)
            {
                CheckBoxMap.ToList().ForEach(d =>
                {
                    // Copies cbxAll's current state to every checkbox, including the collapsed
                    // ones.
                    if (cbxAll.IsChecked == true)
                    {
                        d.Value.IsChecked = true;
                    }
                    else
                    {
                        d.Value.IsChecked = false;
                    }
                });
            }
        }
    }
}
