/*
 * Lets the user link channels of one type on the current device into groups, or break such groups.
 * The constructor keeps the channel type and builds a LinkOpr for the current device's GUID. Each
 * Union or Break goes to that LinkOpr and is followed by a full rebuild of the channel list and
 * group tree through FrmWinBase_Loaded. LinkOpr.Apply is called only from OK; Cancel just closes
 * with a false DialogResult.
 */
namespace WpfApp.Form.SubForm
{
    using AppControl;
    using DevOperate;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using WpfApp.Control;
    using WpfApp.Form;
    using WpfApp.Operation;

    public partial class FrmChannelLink : FrmWinBase
    {
        /// <summary>
        /// Maps each shown channel name to its list item; it is rebuilt on every load and decides
        /// which groups may be shown.
        /// </summary>
        private Dictionary<string, MyListBoxItem> _channelItemMap;

        private string _channelType;

        private bool _editing;

        private Dictionary<string, CheckBox> _paramsItemMap;

        private LinkOpr _unionOpr;

        public FrmChannelLink(string channelType)
        {
            InitializeComponent();
            _channelType = channelType;
            // With no current message the null-conditional passes a null GUID to LinkOpr.
            _unionOpr = new LinkOpr(CSysMess.CurMess?.GUID);
            _channelItemMap = new Dictionary<string, MyListBoxItem>();
        }

        private void btnBreak_Click(object sender, RoutedEventArgs e)
        {
            if ((tvGroup.SelectedItem as TreeViewItem)?.Tag is DevLinkGroup group)
            {
                _unionOpr.Break(group);
                // The rebuild drops the broken group from the tree and disables Break again, since
                // the old selection is gone.
                FrmWinBase_Loaded(null, null);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            _unionOpr.Apply();
            DialogResult = true;
        }

        private void btnUnion_Click(object sender, RoutedEventArgs e)
        {
            // Each item's Tag is its channel name, set when the list is filled.
            _unionOpr.Union(lstChannel.SelectedItems.Cast<MyListBoxItem>().Select(i => (string)i.Tag));
            FrmWinBase_Loaded(null, null);
        }

        private void cbxParams_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void cbxSelectAllFunc_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ConfirmJointDebug(Dictionary<int, DevLinkGroup> channelLinks)
        {
        }

        private void CreateTreeViewItem(TreeViewItem tvi, string chan)
        {
            // The child node carries the group as its Tag, so Break also works when a channel node
            // under the group is selected.
            tvi.Items.Add(new TreeViewItem { Header = chan, Tag = tvi.Tag });
        }

        /// <summary>Shows the device's channels of the type and its link groups of them.</summary>
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            lstChannel.Items.Clear();
            _channelItemMap.Clear();
            foreach (string chan in LinkOpr.Channels(CSysMess.CurMess, _channelType))
            {
                MyListBoxItem item = new MyListBoxItem { Content = chan, Tag = chan };
                _channelItemMap[chan] = item;
                lstChannel.Items.Add(item);
            }
            tvGroup.Items.Clear();
            // A group is shown only if every one of its channels is in this list; for example, a
            // group of "A" and "B" is skipped when "B" is of another type.
            foreach (DevLinkGroup group in _unionOpr.Groups.Where(g => g.chans.All(_channelItemMap.ContainsKey)))
            {
                TreeViewItem tvi = new TreeViewItem { Header = group.name, Tag = group, IsExpanded = true };
                foreach (string chan in group.chans)
                    CreateTreeViewItem(tvi, chan);
                tvGroup.Items.Add(tvi);
            }
            btnBreak.IsEnabled = false;
        }

        private TreeViewItem GetGroupItem(TreeViewItem item)
        {
            return null;
        }

        private void lstChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Linking needs at least two selected channels.
            btnUnion.IsEnabled = lstChannel.SelectedItems.Count > 1;
        }

        private void SetParamsCheckBoxList(Dictionary<string, ArrayList> param, string type)
        {
        }

        private void tvGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            btnBreak.IsEnabled = tvGroup.SelectedItem != null;
        }
    }
}
