/*
 * List box item styled by the default style for its own type. It adds SelectedBackground and
 * SelectedForeground brushes, stored as dependency properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace WpfApp.Control
{
    public class MyListBoxItem : ListBoxItem
    {
        #region 绑定项

        /// <summary>
        /// Both brushes are registered through ControlExtend.RegisterProperty with a null default,
        /// so reading them gives null until they are set.
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundProperty = ControlExtend.RegisterProperty(
            "SelectedBackground", typeof(Brush), typeof(MyListBoxItem),
            null);
        public static readonly DependencyProperty SelectedForegroundProperty = ControlExtend.RegisterProperty(
            "SelectedForeground", typeof(Brush), typeof(MyListBoxItem),
            null);
        #endregion
        public MyListBoxItem()
        {
        }

        private void MyTreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// With this override, WPF looks for a style keyed by MyListBoxItem rather than using the
        /// ListBoxItem style.
        /// </summary>
        static MyListBoxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MyListBoxItem),
                new FrameworkPropertyMetadata(typeof(MyListBoxItem)));
        }

        public Brush SelectedBackground
        {
            get
            {
                return (Brush)GetValue(SelectedBackgroundProperty);
            }
            set
            {
                SetValue(SelectedBackgroundProperty, value);
            }
        }
        public Brush SelectedForeground
        {
            get
            {
                return (Brush)GetValue(SelectedForegroundProperty);
            }
            set
            {
                SetValue(SelectedForegroundProperty, value);
            }
        }
    }
}
