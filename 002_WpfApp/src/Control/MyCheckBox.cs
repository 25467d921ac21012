/*
 * Check box that takes its look from the default style for its own type and adds a HookColor
 * brush.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace WpfApp.Control
{
    public class MyCheckBox : CheckBox
    {
        static MyCheckBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MyCheckBox),
                new FrameworkPropertyMetadata(typeof(MyCheckBox)));
        }
        public MyCheckBox()
            : base()
        {
        }
        /// <summary>
        /// Registered through ControlExtend.RegisterProperty with a white default, so HookColor
        /// reads white until it is set.
        /// </summary>
        public static readonly DependencyProperty HookColorProperty = ControlExtend.RegisterProperty(
            "HookColor", typeof(Brush), typeof(MyCheckBox),
            Brushes.White);
        [Description("MyCheckBox框中钩的颜色")]
        public Brush HookColor
        {
            get
            {
                var v = (Brush)this.GetValue(HookColorProperty);
                return v;
            }
            set
            {
                this.SetValue(HookColorProperty, value);
            }
        }
    }
}
