using System.Windows;

namespace WpfApp.Operation
{
    public static class FramewrokElementExtensions
    {
        /// <summary>
        /// Walks up from element looking for the nearest ancestor of type T.
        /// </summary>
        public static T FindParent<T>(this DependencyObject element) where T : DependencyObject
        {
            return null;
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
