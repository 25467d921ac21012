/*
 * Lets the user link devices of one product into groups and choose what each group links.
 * ResetMode fills the product box with the model IDs of devices that have a Mess, and choosing one
 * calls ReLoaded, which rebuilds the device list, the group tree and the IN and OUT module check
 * boxes from LinkOpr. Selecting a group node, or a device under it, copies that group's modules,
 * main device, async flag and name into the editing controls. Edits in those controls are written
 * straight into the selected DevLinkGroup object. LinkOpr.Apply is called only from OK.
 */
namespace WpfApp.Form.SubForm
{
    using AppControl;
    using AppHelper;
    using DevOperate;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WpfApp.Control;
    using WpfApp.Form;
    using WpfApp.Operation;

    public partial class FrmNetLink : FrmWinBase
    {
        /// <summary>
        /// True while code fills the controls, so the change handlers that check it do not write
        /// those values back into the group.
        /// </summary>
        private bool _editing;
        /// <summary>
        /// Side ("IN" or "OUT"), then module name, then its check box.
        /// </summary>
        private Dictionary<string, Dictionary<string, CheckBox>> _paramsItemMap;
        /// <summary>
        /// Device GUID to its list item; its keys decide which groups are shown.
        /// </summary>
        private Dictionary<string, MyListBoxItem> _deviceItemMap;
        /// <summary>
        /// Device GUID to its tree node; the node's header gives the device name for the
        /// main-device box.
        /// </summary>
        private Dictionary<string, MyTreeViewItem> _deviceTreeItemMap;
        private LinkOpr _unionOpr;
        /// <summary>
        /// The node of a group just made by Link, so the name typed next goes to it; cleared once a
        /// name is taken.
        /// </summary>
        private MyTreeViewItem tviNewGrp;
        /// <summary>
        /// Set from the selected group: true when it links no IN modules (the OUT flag likewise);
        /// both feed the select-all box.
        /// </summary>
        private bool groupInIsnull;
        private bool groupOutIsnull;
        /// <summary>The product whose devices are shown (a group links devices of one product).</summary>
        private uint _proid;

        public FrmNetLink()
        {
            InitializeComponent();
            _unionOpr = new LinkOpr();
            _paramsItemMap = new Dictionary<string, Dictionary<string, CheckBox>>();
            _deviceItemMap = new Dictionary<string, MyListBoxItem>();
            _deviceTreeItemMap = new Dictionary<string, MyTreeViewItem>();
        }

        private void CreateDeviceList(DevRelatedInfo rel)
        {
            MyListBoxItem item = new MyListBoxItem { Content = rel.DeviceName + " (" + rel.Guid + ")", Tag = rel.Guid };
            _deviceItemMap[rel.Guid] = item;
            lstDevice.Items.Add(item);
        }

        /// <summary>One check box per module of the channel type (its parameter names as tool tip); type is the caption.</summary>
        private void SetParamsCheckBoxList(string channelType, Dictionary<string, System.Collections.ArrayList> dicParam, string type)
        {
            Dictionary<string, CheckBox> map = new Dictionary<string, CheckBox>();
            // Replaces any earlier map for the side; ReLoaded clears the maps and the panel before
            // filling them again.
            _paramsItemMap[channelType] = map;
            stpParams.Children.Add(new TextBlock { Text = type, FontWeight = FontWeights.Bold, Margin = new Thickness(2, 6, 2, 2) });
            foreach (KeyValuePair<string, ArrayList> p in dicParam)
            {
                // The Tag holds the side, so the handler knows which of the group's dictionaries
                // to change.
                CheckBox cbx = new CheckBox { Content = p.Key, Tag = channelType, ToolTip = string.Join(", ", p.Value.Cast<object>()), Margin = new Thickness(10, 2, 2, 2) };
                // Checked and Unchecked share one handler, which reads IsChecked to tell them
                // apart.
                cbx.Checked += cbxParams_Checked;
                cbx.Unchecked += cbxParams_Checked;
                map[p.Key] = cbx;
                stpParams.Children.Add(cbx);
            }
        }

        /// <summary>A group's node, with a node for each of its devices.</summary>
        private MyTreeViewItem CreateGroupNode(DevLinkGroup linkGroup)
        {
            MyTreeViewItem tvi = new MyTreeViewItem { Header = linkGroup.name, Tag = linkGroup, IsExpanded = true };
            foreach (string guid in linkGroup.devs)
                CreateDeviceNode(tvi, guid, guid == linkGroup.Guid);
            return tvi;
        }

        private void CreateDeviceNode(TreeViewItem tvi, string guid, bool ismain)
        {
            CSysMess.GuidAndDevRel.TryGetValue(guid, out DevRelatedInfo rel);
            // A GUID with no known device shows the GUID itself as its name.
            MyTreeViewItem node = new MyTreeViewItem { Header = (rel?.DeviceName ?? guid) + (ismain ? " *" : ""), Tag = guid };
            _deviceTreeItemMap[guid] = node;
            tvi.Items.Add(node);
        }

        /// <summary>The group node of a node: itself, or the group a device node is in.</summary>
        private TreeViewItem GetGroupItem(TreeViewItem item)
        {
            // A device node's Parent is its group node, so selecting a device still yields the
            // group; null in, null out.
            return item?.Tag is DevLinkGroup ? item : item?.Parent as TreeViewItem;
        }

        private DevLinkGroup SelectedGroup
        {
            get { return GetGroupItem(tvGroup.SelectedItem as TreeViewItem)?.Tag as DevLinkGroup; }
        }

        /// <summary>Shows the devices of the product, their groups and the product's modules; select: the group to select.</summary>
        private void ReLoaded(uint proid, DevLinkGroup select = null)
        {
            _editing = true;
            _proid = proid;
            lstDevice.Items.Clear();
            tvGroup.Items.Clear();
            stpParams.Children.Clear();
            _deviceItemMap.Clear();
            _deviceTreeItemMap.Clear();
            _paramsItemMap.Clear();
            foreach (DevRelatedInfo rel in LinkOpr.Devices(proid))
                CreateDeviceList(rel);
            SetParamsCheckBoxList("IN", LinkOpr.Modules(proid, "IN"), AppCommon.GetText("Input"));
            SetParamsCheckBoxList("OUT", LinkOpr.Modules(proid, "OUT"), AppCommon.GetText("Output"));
            // A group is shown only if all its devices belong to this product's list.
            foreach (DevLinkGroup group in _unionOpr.Groups.Where(g => g.devs.All(_deviceItemMap.ContainsKey)))
            {
                MyTreeViewItem tvi = CreateGroupNode(group);
                tvGroup.Items.Add(tvi);
                tvi.IsSelected = group == select;
            }
            _editing = false;
            // Called directly so Break, the group panel and the editing controls follow the
            // selection, or are disabled when nothing is selected.
            tvGroup_SelectedItemChanged(null, null);
        }

        private void SetNetLinkParams(Dictionary<string, System.Collections.ArrayList> linkParas, string chanType)
        {
            if (!_paramsItemMap.TryGetValue(chanType, out Dictionary<string, CheckBox> map)) return;
            foreach (KeyValuePair<string, CheckBox> p in map)
                p.Value.IsChecked = linkParas != null && linkParas.ContainsKey(p.Key);
        }

        private void SetNetLinkParams(DevLinkGroup group)
        {
            _editing = true;
            group.linkParas.TryGetValue("IN", out Dictionary<string, ArrayList> inParas);
            group.linkParas.TryGetValue("OUT", out Dictionary<string, ArrayList> outParas);
            groupInIsnull = inParas == null || inParas.Count == 0;
            groupOutIsnull = outParas == null || outParas.Count == 0;
            SetNetLinkParams(inParas, "IN");
            SetNetLinkParams(outParas, "OUT");
            // Ticked only when both sides link something and every module box is ticked.
            cbxSelectAllFunc.IsChecked = !groupInIsnull && !groupOutIsnull && _paramsItemMap.Values.SelectMany(m => m.Values).All(c => c.IsChecked == true);
            comMainDevice.Items.Clear();
            foreach (string guid in group.devs)
                comMainDevice.Items.Add(new ComboBoxItem { Content = _deviceTreeItemMap.TryGetValue(guid, out MyTreeViewItem n) ? ((string)n.Header).TrimEnd(' ', '*') : guid, Tag = guid });
            comMainDevice.SelectedValue = group.Guid;
            cbxAsyn.IsChecked = group.Asyn;
            tbxGrpName.Text = group.name;
            _editing = false;
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguage();
            ResetMode();
        }

        /// <summary>A module ticked or cleared: linked in the selected group or no longer.</summary>
        private void cbxParams_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cbx = sender as CheckBox;
            DevLinkGroup group = SelectedGroup;
            // Ignores boxes set while the controls are filled and ticks made with no group
            // selected.
            if (_editing || cbx == null || group == null) return;
            string side = (string)cbx.Tag, module = (string)cbx.Content;
            if (!group.linkParas.TryGetValue(side, out Dictionary<string, ArrayList> paras))
                group.linkParas[side] = paras = new Dictionary<string, ArrayList>();
            if (cbx.IsChecked == true)
                paras[module] = LinkOpr.Modules(_proid, side)[module];
            else
                paras.Remove(module);
        }

        private void cbxSelectAllFunc_Checked(object sender, RoutedEventArgs e)
        {
            if (_editing) return;
            // A snapshot of all boxes; each IsChecked change fires cbxParams_Checked, which writes
            // the module into or out of the selected group.
            foreach (CheckBox cbx in _paramsItemMap.Values.SelectMany(m => m.Values).ToList())
                cbx.IsChecked = cbxSelectAllFunc.IsChecked == true;
        }

        private void tvGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DevLinkGroup group = SelectedGroup;
            btnBreak.IsEnabled = group != null;
            // The group settings can only be edited while a group is selected.
            grdGroup.IsEnabled = group != null;
            if (group != null)
                SetNetLinkParams(group);
        }

        /// <summary>Links the selected devices into a new group (the first one main); its name is edited next.</summary>
        private void btnUnion_Click(object sender, RoutedEventArgs e)
        {
            List<string> guids = lstDevice.SelectedItems.Cast<MyListBoxItem>().Select(i => (string)i.Tag).ToList();
            // The first selected device becomes main; if UnionDevices returns null the form stays
            // as it was.
            DevLinkGroup group = _unionOpr.UnionDevices(guids.FirstOrDefault(), guids);
            if (group == null) return;
            ReLoaded(_proid, group);
            // Finds the new group's top-level node by reference, for the name that is entered
            // next.
            tviNewGrp = tvGroup.Items.Cast<MyTreeViewItem>().FirstOrDefault(t => t.Tag == group);
            tbxGrpName.Focus();
            tbxGrpName.SelectAll();
        }

        private void btnBreak_Click(object sender, RoutedEventArgs e)
        {
            DevLinkGroup group = SelectedGroup;
            if (group == null) return;
            _unionOpr.Break(group);
            // Reloads with no selection, which disables Break and the group panel.
            ReLoaded(_proid);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            _unionOpr.Apply();
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void comMainDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DevLinkGroup group = SelectedGroup;
            // Skips filling by code and re-choosing the present main device.
            if (_editing || group == null || !(comMainDevice.SelectedValue is string guid) || guid == group.Guid) return;
            LinkOpr.SetMain(group, guid);
            // Reloads so the " *" mark moves to the new main device and the group stays selected.
            ReLoaded(_proid, group);
        }

        /// <summary>A product chosen: its devices and groups.</summary>
        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Tag is the model ID stored by ResetMode.
            if ((comMode.SelectedItem as ComboBoxItem)?.Tag is uint proid)
                ReLoaded(proid);
        }

        /// <summary>The products of the devices here.</summary>
        private void ResetMode()
        {
            comMode.Items.Clear();
            // Distinct model IDs in ascending order, named from DevListDt or, if none matches, by
            // the number.
            foreach (uint proid in CSysMess.GuidAndDevRel.Values.Where(r => r.Mess != null).Select(r => r.ModelID).Distinct().OrderBy(p => p))
                comMode.Items.Add(new ComboBoxItem { Content = CSysMess.DevListDt.Find(d => d.proId == proid)?.devname ?? proid.ToString(), Tag = proid });
            // Selecting the first product raises comMode_SelectionChanged and so loads it.
            comMode.SelectedIndex = comMode.Items.Count > 0 ? 0 : -1;
        }

        public void SetLanguage()
        {
            Title = AppCommon.GetText("NetLink");
            btnUnion.Content = AppCommon.GetText("Link");
            btnBreak.Content = AppCommon.GetText("Unlink");
            btnOK.Content = AppCommon.GetText("OK");
            btnCancel.Content = AppCommon.GetText("Cancel");
        }

        private void cbxAsyn_Checked(object sender, RoutedEventArgs e)
        {
            DevLinkGroup group = SelectedGroup;
            if (!_editing && group != null)
                group.Asyn = cbxAsyn.IsChecked == true;
        }

        private void tbxGrpName_LostFocus(object sender, RoutedEventArgs e)
        {
            // A just-created group takes the name even if the tree selection has moved.
            TreeViewItem tvi = tviNewGrp ?? GetGroupItem(tvGroup.SelectedItem as TreeViewItem);
            // A blank name is ignored and the group keeps its old one.
            if (!(tvi?.Tag is DevLinkGroup group) || string.IsNullOrWhiteSpace(tbxGrpName.Text)) return;
            group.name = tbxGrpName.Text.Trim();
            tvi.Header = group.name;
            tviNewGrp = null;
        }

        private void tbxGrpName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                tbxGrpName_LostFocus(sender, e);
        }
    }
}
