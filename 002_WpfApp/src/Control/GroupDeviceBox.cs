/*
 * A collapsible device group that keeps its DeviceItems in three places: DeviceMap keyed by Guid,
 * GuidList in insertion order, and ContentStackPanel.Children. AddItem, RemoveItem and Clear
 * update all three together. Clicking a triangle flips IsOpen, which shows or collapses the panel
 * and swaps the open and closed triangles. A left-button drag starts a Move that carries the
 * DeviceItem, and a drop takes it out of the group above its current parent before adding it here.
 * Panel size changes copy the panel's width onto the items.
 */
using AppHelper;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Shapes;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>A group of the device list: its name, a triangle that opens and closes it, its DeviceItems (moved in by drag and drop).</summary>
    public partial class GroupDeviceBox : UserControl
    {
        /// <summary>
        /// Backing value for IsOpen. The constructor sets the property rather than this field, so
        /// the visuals match from the start.
        /// </summary>
        private bool _isOpen;

        /// <summary>
        /// Mirrors DeviceMap's keys in the order items were added. AddItem's ContainsKey check
        /// keeps duplicates out.
        /// </summary>
        public List<string> GuidList;

        /// <summary>
        /// Lookup from a DeviceItem's Guid to the control itself. Count and the duplicate and drop
        /// checks read it.
        /// </summary>
        public Dictionary<string, DeviceItem> DeviceMap;

        /// <summary>
        /// Cache for FistCursor, filled on the first read of that property.
        /// </summary>
        private static Cursor _fistCursor;






        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static GroupDeviceBox()
        {
            btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.CcHZl53jD();
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.JOehjfUzgW9hN();
            _fistCursor = null;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public GroupDeviceBox()
        {
            InitializeComponent();
            GuidList = new List<string>();
            DeviceMap = new Dictionary<string, DeviceItem>();
            // Must come after InitializeComponent, because the setter touches ContentStackPanel
            // and both triangle elements, which exist only once the markup is loaded.
            IsOpen = true;
        }

        public bool IsOpen
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return _isOpen;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                _isOpen = value;
                // Collapsed, not Hidden, so a closed group takes up no layout space.
                ContentStackPanel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                trangOpen.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                trangClose.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public string GroupText
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return txtName.Text;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                txtName.Text = value;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResizeContent();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ResizeContent()
        {
            // Only runs on a size change. An item added later keeps its own Width until the
            // panel's size changes again.
            foreach (DeviceItem item in DeviceMap.Values)
                item.Width = ContentStackPanel.ActualWidth;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void trang_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsOpen = !IsOpen;
        }

        public int Count
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return DeviceMap.Count;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void AddItem(DeviceItem ctrl)
        {
            // A second item with an already known Guid is ignored, so the first control registered
            // under that Guid stays.
            if (DeviceMap.ContainsKey(ctrl.Guid)) return;
            DeviceMap[ctrl.Guid] = ctrl;
            GuidList.Add(ctrl.Guid);
            ContentStackPanel.Children.Add(ctrl);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void RemoveItem(DeviceItem ctrl)
        {
            // Map and list entries are removed by Guid, the panel child by reference. For an item
            // not in this group, Dictionary.Remove and List.Remove just return false.
            DeviceMap.Remove(ctrl.Guid);
            GuidList.Remove(ctrl.Guid);
            ContentStackPanel.Children.Remove(ctrl);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void Clear()
        {
            DeviceMap.Clear();
            GuidList.Clear();
            ContentStackPanel.Children.Clear();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        /// <summary>Dragging an item with the left button moves it (to another group).</summary>
        private void ContentStackPanel_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // item is null when OriginalSource is not a DependencyObject or FindParent finds no
            // DeviceItem. In that case no drag starts.
            DeviceItem item = (e.OriginalSource as DependencyObject)?.FindParent<DeviceItem>();
            if (e.LeftButton == MouseButtonState.Pressed && item != null)
                DragDrop.DoDragDrop(item, item, DragDropEffects.Move);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ContentStackPanel_OnDrop(object sender, DragEventArgs e)
        {
            // A drop of anything other than a DeviceItem, or of one this group already holds (such
            // as a drop back onto its own group), changes nothing.
            if (!(e.Data.GetData(typeof(DeviceItem)) is DeviceItem item) || DeviceMap.ContainsKey(item.Guid)) return;
            (item.Parent as FrameworkElement)?.FindParent<GroupDeviceBox>()?.RemoveItem(item);
            AddItem(item);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ContentStackPanel_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // Turning off default cursors and marking the event handled keeps WPF from replacing
            // the SizeAll cursor during the drag.
            e.UseDefaultCursors = false;
            Mouse.SetCursor(FistCursor);
            e.Handled = true;
        }

        public static Cursor FistCursor
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // Creates the cached cursor on the first read, then returns the same instance.
                return _fistCursor ?? (_fistCursor = Cursors.SizeAll);
            }
        }
    }
}
