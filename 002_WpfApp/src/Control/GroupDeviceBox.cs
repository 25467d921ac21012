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

namespace WpfApp.Control
{
    public class GroupDeviceBox : UserControl, IComponentConnector
    {
        private bool _isOpen;

        public List<string> GuidList;

        public Dictionary<string, DeviceItem> DeviceMap;

        private static Cursor _fistCursor;

        internal Path trangClose;

        internal Path trangOpen;

        internal TextBlock txtName;

        internal StackPanel ContentStackPanel;

        private bool _contentLoaded;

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
        }

        public bool IsOpen
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public string GroupText
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ResizeContent()
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void trang_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        public int Count
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void AddItem(DeviceItem ctrl)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void RemoveItem(DeviceItem ctrl)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void Clear()
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ContentStackPanel_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ContentStackPanel_OnDrop(object sender, DragEventArgs e)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ContentStackPanel_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
        }

        public static Cursor FistCursor
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void InitializeComponent()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
        }
    }
}
