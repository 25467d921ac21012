/*
 * Names the axes a scroll may follow: both, horizontal only, or vertical only.
 */
using System.Windows;

namespace WpfApp.Control
{
    public enum ScrollDirection
    {
        All,
        Horizontal,
        Vertical
    }
}
