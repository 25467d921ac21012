/*
 * IconComboBoxItem is a ComboBoxItem with seven dependency properties: Text, three state
 * background brushes, an Icon object with its IconBrush, and ShowArrow visibility. Each is exposed
 * through a GetValue/SetValue wrapper, and a Click event is raised when the left mouse button is
 * released over the item. The static constructor registers the properties and redirects the
 * default style key to this type, but only when bej4IUP7F(4256) returns false. ParentMenu links an
 * item to another IconComboBoxItem and can be set only inside the assembly. SubMenu is a public
 * list field.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfApp.Control
{
    public class IconComboBoxItem : ComboBoxItem
    {
        public static readonly DependencyProperty SelectedBackgroundProperty;

        public static readonly DependencyProperty MouseOverBackgroundProperty;

        public static readonly DependencyProperty MousePressBackgroundProperty;

        public static readonly DependencyProperty IconProperty;

        public static readonly DependencyProperty IconBrushProperty;

        public static readonly DependencyProperty ShowArrowProperty;

        public static readonly DependencyProperty TextProperty;

        /// <summary>
        /// Backing field for ParentMenu. The attribute hides it from the debugger's variable views.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IconComboBoxItem _parentMenu;

        /// <summary>
        /// Click handlers live in this plain delegate rather than a registered routed event. Click
        /// is therefore raised only on this item and does not bubble.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RoutedEventHandler _click;

        /// <summary>
        /// Not created by the constructor, so it is null until some caller assigns a list.
        /// </summary>
        public List<MySubMenu> SubMenu;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static IconComboBoxItem()
        {
            btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.CcHZl53jD();
            // True here means an early return: no property field is assigned, each stays null, and
            // the style key is not overridden.
            if (btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.bej4IUP7F(4256))
            {
                return;
            }
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.JOehjfUzgW9hN();
            // These keys are shared with ColorItem. WPF allows the same property name on different
            // owner types, so the two registrations do not collide.
            TextProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(60342), typeof(string), typeof(IconComboBoxItem), null);
            SelectedBackgroundProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80128), typeof(Brush), typeof(IconComboBoxItem), null);
            MouseOverBackgroundProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80168), typeof(Brush), typeof(IconComboBoxItem), null);
            MousePressBackgroundProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80210), typeof(Brush), typeof(IconComboBoxItem), null);
            IconBrushProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80254), typeof(Brush), typeof(IconComboBoxItem), null);
            // Registered as object, so Icon accepts any value; rendering it is left to the control
            // template.
            IconProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80276), typeof(object), typeof(IconComboBoxItem), null);
            // ShowArrow gets Visibility.Collapsed as its final argument, the only non-null,
            // non-string value in this list.
            ShowArrowProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80288), typeof(Visibility), typeof(IconComboBoxItem), Visibility.Collapsed);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IconComboBoxItem), new FrameworkPropertyMetadata(typeof(IconComboBoxItem)));
        }

        public string Text
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return (string)GetValue(TextProperty);
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(TextProperty, value);
            }
        }

        public Brush SelectedBackground
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return (Brush)GetValue(SelectedBackgroundProperty);
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(SelectedBackgroundProperty, value);
            }
        }

        public Brush MouseOverBackground
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return (Brush)GetValue(MouseOverBackgroundProperty);
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(MouseOverBackgroundProperty, value);
            }
        }

        public Brush MousePressBackground
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return (Brush)GetValue(MousePressBackgroundProperty);
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(MousePressBackgroundProperty, value);
            }
        }

        public Brush IconBrush
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return (Brush)GetValue(IconBrushProperty);
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(IconBrushProperty, value);
            }
        }

        public object Icon
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return GetValue(IconProperty);
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(IconProperty, value);
            }
        }

        public Visibility ShowArrow
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // The unboxing cast relies on the stored value being a Visibility, which the
                // registered property type enforces when values are set.
                return (Visibility)GetValue(ShowArrowProperty);
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ShowArrowProperty, value);
            }
        }

        public IconComboBoxItem ParentMenu
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return _parentMenu;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal set
            {
                // Only assembly code can attach an item to a parent, which keeps outside callers
                // from rewiring the hierarchy.
                _parentMenu = value;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public IconComboBoxItem()
        {
        }

        /// <summary>
        /// The Category attribute groups the event under Behavior in designer property grids.
        /// </summary>
        [Category("Behavior")]
        public event RoutedEventHandler Click
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add
            {
                _click += value;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove
            {
                _click -= value;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // The base ComboBoxItem handling runs first, so any selection change it makes is
            // already done when Click handlers run. Handlers receive the mouse event args as
            // RoutedEventArgs, with this item as sender.
            base.OnMouseLeftButtonUp(e);
            _click?.Invoke(this, e);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetOpenMenu(MySubMenu mySubMenu)
        {
        }
    }
}
