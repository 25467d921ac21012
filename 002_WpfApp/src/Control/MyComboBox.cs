using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// The drop-down list of the pages.
    /// </summary>
    public class MyComboBox : ComboBox
    {
        /// <summary>
        /// Same as SelectedIndex, under the name some pages use.
        /// </summary>
        public int SelectIndex
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }
    }
}
