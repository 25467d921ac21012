using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Control
{
    /// <summary>
    /// The wiring check's line of an amplifier (FrmDeviceSetting): a line in the colour of Mark, the check's status
    /// (0 not checked: grey, 1 line good: green, DevOperate.Mark.STATUS_OVERLOAD and above: red).
    /// </summary>
    public class SmallSingleLine : Border
    {
        private int mark;

        public SmallSingleLine()
        {
            Height = 4;
            Margin = new Thickness(4);
            Mark = 0;
        }

        public int Mark
        {
            get { return mark; }
            set
            {
                mark = value;
                Background = value >= DevOperate.Mark.STATUS_OVERLOAD ? Brushes.Red : value > 0 ? Brushes.LimeGreen : Brushes.Gray;
            }
        }
    }
}
