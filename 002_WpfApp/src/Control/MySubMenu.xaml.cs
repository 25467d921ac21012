/*
 * A Popup whose content comes from its XAML markup. It carries two dependency properties,
 * ParentMenu of type IconComboBoxItem and RootButton of type MyComboBox, both null until they are
 * set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace WpfApp.Control
{
    /// <summary>
    /// MySubMenu.xaml 的交互逻辑
    /// </summary>
    public partial class MySubMenu : Popup
    {
        static MySubMenu()
        {
            // Keying the default style to this type lets a theme style written for MySubMenu apply
            // instead of the plain Popup style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MySubMenu), new FrameworkPropertyMetadata(typeof(MySubMenu)));
        }

        #region 依赖属性

        /// <summary>
        /// This is registered through ControlExtend with a null default; as a dependency property
        /// it can be set or bound from XAML.
        /// </summary>
        public static readonly DependencyProperty ParentMenuProperty = ControlExtend.RegisterProperty("ParentMenu", typeof(IconComboBoxItem), typeof(MySubMenu), null);
        public IconComboBoxItem ParentMenu
        {
            get { return (IconComboBoxItem)GetValue(ParentMenuProperty); }
            set { SetValue(ParentMenuProperty, value); }
        }

        /// <summary>
        /// This is registered the same way as ParentMenu, holding a MyComboBox and defaulting to
        /// null.
        /// </summary>
        public static readonly DependencyProperty RootButtonProperty = ControlExtend.RegisterProperty("RootButton", typeof(MyComboBox), typeof(MySubMenu), null);
        public MyComboBox RootButton
        {
            get { return (MyComboBox)GetValue(RootButtonProperty); }
            set { SetValue(RootButtonProperty, value); }
        }

        #endregion

        public MySubMenu()
        {
            // This loads the control's XAML markup, which has to happen before anything defined in
            // that markup is used.
            this.InitializeComponent();
        }



        private void MySubMenu_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Ici_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void ParentMenu_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void ParentMenu_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void pop_Closed(object sender, EventArgs e)
        {

        }

        private void sta_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void sta_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void sta_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void DropDownBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        public void SetMenuDropAlignment()
        {

        }
    }
}
