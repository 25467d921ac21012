using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>
    /// Helpers the controls share: dependency-property registration and position look-ups.
    /// </summary>
    public static class ControlExtend
    {
        /// <summary>The channel control the user worked in last (AGCControl.InChannel / OutChannel read it).</summary>
        public static UserControl CurCtr;

        /// <summary>
        /// Registers a dependency property of owner with the given default value.
        /// </summary>
        public static DependencyProperty RegisterProperty(string name, System.Type type, System.Type owner, object defaultValue)
        {
            return DependencyProperty.Register(name, type, owner, new FrameworkPropertyMetadata(defaultValue));
        }

        /// <summary>
        /// Horizontal offset of element inside the content of the ScrollViewer that holds it.
        /// </summary>
        public static double GetHorizontalOffset(FrameworkElement element)
        {
            return OffsetInScrollContent(element).X;
        }

        /// <summary>
        /// Vertical offset of element inside the content of the ScrollViewer that holds it.
        /// </summary>
        public static double GetVerticalOffset(FrameworkElement element)
        {
            return OffsetInScrollContent(element).Y;
        }

        private static Point OffsetInScrollContent(FrameworkElement element)
        {
            ScrollViewer sv = VisualTreeHelper.GetParent(element).FindParent<ScrollViewer>();
            Visual content = sv == null ? null : sv.Content as Visual;
            if (content == null || !content.IsAncestorOf(element))
                return new Point();
            return element.TransformToAncestor(content).Transform(new Point());
        }

        /// <summary>
        /// The item container (ContentPresenter or ListBoxItem...) that an items control made for
        /// element, or element itself when it stands in no items control.
        /// </summary>
        public static FrameworkElement GetContainer(FrameworkElement element)
        {
            DependencyObject d = element;
            while (d != null)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(d);
                if (parent is Panel && ItemsControl.GetItemsOwner(parent) != null)
                    return d as FrameworkElement ?? element;
                d = parent;
            }
            return element;
        }

        /// <summary>
        /// Key filter of the numeric boxes: true (handled, so dropped) for a key that can't be part
        /// of a number. Digits, the decimal point, minus, editing and navigation keys pass.
        /// </summary>
        public static bool PreviewText(TextBox box, Key key)
        {
            if ((key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9))
                return Keyboard.Modifiers == ModifierKeys.Shift;
            switch (key)
            {
                case Key.OemPeriod:
                case Key.Decimal:
                    return box.Text.Contains(".");
                case Key.OemMinus:
                case Key.Subtract:
                    return box.CaretIndex != 0 || box.Text.Contains("-");
                case Key.Back:
                case Key.Delete:
                case Key.Left:
                case Key.Right:
                case Key.Home:
                case Key.End:
                case Key.Tab:
                case Key.Enter:
                    return false;
            }
            return true;
        }
    }
}
