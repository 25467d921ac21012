using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// Tree item of the link dialogs.
    /// </summary>
    public class MyTreeViewItem : TreeViewItem
    {
    }
}
