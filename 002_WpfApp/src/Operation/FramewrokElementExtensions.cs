using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Operation
{
    public static class FramewrokElementExtensions
    {
        /// <summary>
        /// Walks up from element looking for the nearest ancestor of type T.
        /// </summary>
        public static T FindParent<T>(this DependencyObject element) where T : DependencyObject
        {
            for (var e = element; e != null; e = e is Visual ? VisualTreeHelper.GetParent(e) : LogicalTreeHelper.GetParent(e))
                if (e is T t)
                    return t;
            return null;
        }

        /// <summary>
        /// The named part of the control's template (null before the template is applied).
        /// </summary>
        public static T GetChildObject<T>(this System.Windows.Controls.Control control, string name) where T : class
        {
            return control.Template?.FindName(name, control) as T;
        }

        /// <summary>
        /// The named element inside a part of the window (FindName in its name scope).
        /// </summary>
        public static T GetChildByName<T>(this FrameworkElement element, string name) where T : class
        {
            return element.FindName(name) as T;
        }

        /// <summary>
        /// Scrolls so that point (in the viewer's content) is at the top left.
        /// </summary>
        public static void LineScrollTo(this ScrollViewer viewer, Point point)
        {
            viewer.ScrollToHorizontalOffset(viewer.HorizontalOffset + point.X);
            viewer.ScrollToVerticalOffset(viewer.VerticalOffset + point.Y);
        }

        /// <summary>
        /// Brings a page's content into view in the window's scroll viewer.
        /// </summary>
        public static void MovetoFirFrmPoint(this object content)
        {
            (content as FrameworkElement)?.BringIntoView();
        }

        /// <summary>
        /// The position of point of element in target's coordinates.
        /// </summary>
        public static Point TranslatePointTo(this UIElement element, UIElement target, Point point)
        {
            return element.TranslatePoint(point, target);
        }

        /// <summary>
        /// Takes the element out of the layout.
        /// </summary>
        public static void Hide(this UIElement element)
        {
            element.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows a message box with the caption over the element's window.
        /// </summary>
        public static void MyMessageShow(this FrameworkElement element, string caption, string text)
        {
            MessageBox.Show(Window.GetWindow(element), text, caption);
        }
    }
}
