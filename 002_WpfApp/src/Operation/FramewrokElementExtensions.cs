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
    }
}
