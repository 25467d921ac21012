using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// An entry of the main window's language, theme and help popups. Name is the entry's key
    /// (a language name, a theme key, a file), not an element name.
    /// </summary>
    public class Item : MenuItem
    {
        public new string Name { get; set; }
        public bool ChildsMode { get; set; }
        public string GroupName { get; set; }
        public string SignImage1 { get; set; }
    }
}
