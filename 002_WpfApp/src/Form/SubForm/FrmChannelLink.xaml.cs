namespace WpfApp.Form.SubForm
{
    using AppControl;
    using DevOperate;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using WpfApp.Control;
    using WpfApp.Form;
    using WpfApp.Operation;

    public class FrmChannelLink : FrmWinBase
    {
        /// <summary>
        /// Channel list entries keyed by channel string, so a channel can be found again without
        /// walking the list.
        /// </summary>
        private Dictionary<string, MyListBoxItem> _channelItemMap;

        private string _channelType;

        /// <summary>
        /// Set while a link is being edited, so selection handlers can tell user edits from
        /// refreshes.
        /// </summary>
        private bool _editing;

        /// <summary>
        /// One parameter check box per parameter name, keyed so a group's shared parameters can be
        /// ticked by name.
        /// </summary>
        private Dictionary<string, CheckBox> _paramsItemMap;

        private LinkOpr _unionOpr;

        /// <summary>
        /// Only channels of this type are offered for linking.
        /// </summary>
        public FrmChannelLink(string channelType)
        {
        }

        private void btnBreak_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnUnion_Click(object sender, RoutedEventArgs e)
        {
        }

        private void cbxParams_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void cbxSelectAllFunc_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Receives the links keyed by an integer index.
        /// </summary>
        private void ConfirmJointDebug(Dictionary<int, ChannelLink> channelLinks)
        {
        }

        private void CreateTreeViewItem(TreeViewItem tvi, string chan)
        {
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// As written, this always returns null, so no enclosing group is ever found.
        /// </summary>
        private TreeViewItem GetGroupItem(TreeViewItem item)
        {
            return null;
        }

        private void lstChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void SetParamsCheckBoxList(Dictionary<string, ArrayList> param, string type)
        {
        }

        private void tvGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }
    }
}
