using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// The channel labels beside a route matrix (SmallWorkMode's msvMixInMatrix / msvMixOutMatrix):
    /// one line of labels for each list in ItemOfLine.
    /// </summary>
    public class LineLabels : ItemsControl
    {
        private List<List<string>> itemOfLine;

        public List<List<string>> ItemOfLine
        {
            get { return itemOfLine; }
            set
            {
                itemOfLine = value;
                ItemsSource = value == null ? null : value.Select(l => string.Join("  ", l)).ToList();
            }
        }
    }
}
