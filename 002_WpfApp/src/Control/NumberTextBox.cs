using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfApp.Control
{
    /// <summary>
    /// TextBox for a number: typing admits only the start of a number; Enter or focus loss
    /// commits the text as a value in [MinValue, MaxValue] on the grid of Step, or restores the
    /// last committed value when the text is no number. The page's own KeyDown/LostFocus handlers
    /// run after the commit.
    /// </summary>
    public class NumberTextBox : TextBox
    {
        public static readonly DependencyProperty MinValueProperty = ControlExtend.RegisterProperty("MinValue", typeof(double), typeof(NumberTextBox), double.MinValue);
        public static readonly DependencyProperty MaxValueProperty = ControlExtend.RegisterProperty("MaxValue", typeof(double), typeof(NumberTextBox), double.MaxValue);
        public static readonly DependencyProperty StepProperty = ControlExtend.RegisterProperty("Step", typeof(double), typeof(NumberTextBox), 0d);
        public static readonly DependencyProperty FormatProperty = ControlExtend.RegisterProperty("Format", typeof(string), typeof(NumberTextBox), null);

        private double value;

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        // the same limits under the names other pages use
        public double Min { get { return MinValue; } set { MinValue = value; } }
        public double Max { get { return MaxValue; } set { MaxValue = value; } }
        public double step { get { return Step; } set { Step = value; } }

        /// <summary>
        /// Colour of the text.
        /// </summary>
        public Brush ForeColor
        {
            get { return Foreground; }
            set { Foreground = value; }
        }

        /// <summary>
        /// Format of the committed text; empty gives the decimals of Step.
        /// </summary>
        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        /// <summary>
        /// The last committed value; setting it shows it in the box.
        /// </summary>
        public double Value
        {
            get { return value; }
            set
            {
                this.value = ValueRange.Snap(value, MinValue, MaxValue, Step);
                Text = ValueRange.Format(this.value, Format, Step);
            }
        }

        /// <summary>
        /// Parses, limits and rounds the text and shows the result.
        /// </summary>
        public void Commit()
        {
            Value = ValueRange.Commit(Text, value, MinValue, MaxValue, Step);
        }

        /// <summary>
        /// Drops an edit: shows the last committed value again.
        /// </summary>
        public void ResetText()
        {
            Text = ValueRange.Format(value, Format, Step);
        }

        /// <summary>Lets the user type in the box or not (the compare dialog's title boxes).</summary>
        public void setEditable(bool editable)
        {
            IsReadOnly = !editable;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string text = Text.Remove(SelectionStart, SelectionLength);
            if (!ValueRange.IsNumberInput(text, SelectionStart, e.Text, MinValue < 0))
                e.Handled = true;
            base.OnPreviewTextInput(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                Commit();
            base.OnPreviewKeyDown(e);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // text a page wrote itself is the value an edit falls back to
            double v;
            if (ValueRange.TryParse(Text, out v))
                value = v;
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            Commit();
            base.OnLostFocus(e);
        }
    }
}
