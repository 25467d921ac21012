namespace WpfApp.Form.SubForm
{
    using AppControl;
    using AppHelper;
    using DevOperate;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WpfApp.Control;
    using WpfApp.Form;
    using WpfApp.Operation;

    public class FrmNetLink : FrmWinBase
    {
        private bool _editing;
        /// <summary>
        /// Parameter check boxes are keyed first by channel type, then by parameter name, because
        /// each channel type has its own parameter set.
        /// </summary>
        private Dictionary<string, Dictionary<string, CheckBox>> _paramsItemMap;
        private Dictionary<string, MyListBoxItem> _deviceItemMap;
        /// <summary>
        /// Device tree nodes keyed by device id, so a device already placed in a group can be found
        /// and moved.
        /// </summary>
        private Dictionary<string, MyTreeViewItem> _deviceTreeItemMap;
        private LinkOpr _unionOpr;
        /// <summary>
        /// Node for a group still being created, kept apart from existing groups until it is
        /// confirmed.
        /// </summary>
        private MyTreeViewItem tviNewGrp;
        /// <summary>
        /// Record whether a group has no members on the in side or the out side.
        /// </summary>
        private bool groupInIsnull;
        private bool groupOutIsnull;

        public FrmNetLink() { }

        private void CreateDeviceList(DevRelatedInfo rel)
        {
        }

        private void SetParamsCheckBoxList(string channelType, Dictionary<string, System.Collections.ArrayList> dicParam, string type)
        {
        }

        /// <summary>
        /// As written, this always returns null, so no group node is produced.
        /// </summary>
        private MyTreeViewItem CreateGroupNode(DevLinkGroup linkGroup)
        {
            return null;
        }

        /// <summary>
        /// The ismain flag marks the group's main device among its members.
        /// </summary>
        private void CreateDeviceNode(TreeViewItem tvi, string guid, bool ismain)
        {
        }

        private TreeViewItem GetGroupItem(TreeViewItem item)
        {
            // As written, this always returns null, so no parent group is found.
            return null;
        }

        private void ReLoaded(uint proid)
        {
        }

        /// <summary>
        /// Two overloads: this one takes raw parameter lists for a single channel type, the other a
        /// whole link group.
        /// </summary>
        private void SetNetLinkParams(Dictionary<string, System.Collections.ArrayList> linkParas, string chanType)
        {
        }

        private void SetNetLinkParams(DevLinkGroup group)
        {
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void cbxParams_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void cbxSelectAllFunc_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void tvGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }

        private void btnUnion_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnBreak_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
        }

        private void comMainDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void ResetMode()
        {
        }

        public void SetLanguage()
        {
        }

        private void cbxAsyn_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Group renames are taken both on focus loss and on a key press, so either path ends the
        /// edit.
        /// </summary>
        private void tbxGrpName_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void tbxGrpName_KeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
