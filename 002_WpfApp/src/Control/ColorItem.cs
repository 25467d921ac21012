/*
 * ColorItem is a ListBoxItem subclass that declares nine dependency properties: two strings (Text
 * and Index), four brushes (three state backgrounds plus RectBrush) and three bool flags (IsLock,
 * IsShowIndex, IsShowColor). All of them are registered in the static constructor through
 * ControlExtend.RegisterProperty. The same constructor then points the default style key at
 * ColorItem, so the style for this type is looked up instead of the ListBoxItem one. Registration
 * only happens when bej4IUP7F(4264) returns false.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Control
{
	public class ColorItem : ListBoxItem
	{
		/// <summary>
		/// Registered as a string like Text, but its final registration argument is the result of
		/// ol99ukmDA(1256) rather than a literal such as Text's null.
		/// </summary>
		public static readonly DependencyProperty IndexProperty;

		/// <summary>
		/// Each DependencyProperty field here is assigned once, in the static constructor, from
		/// what RegisterProperty returns. It is left null when that constructor takes its early
		/// return.
		/// </summary>
		public static readonly DependencyProperty SelectedBackgroundProperty;

		public static readonly DependencyProperty MouseOverBackgroundProperty;

		public static readonly DependencyProperty MousePressBackgroundProperty;

		public static readonly DependencyProperty RectBrushProperty;

		public static readonly DependencyProperty TextProperty;

		public static readonly DependencyProperty IsLockProperty;

		public static readonly DependencyProperty IsShowIndexProperty;

		public static readonly DependencyProperty IsShowColorProperty;

		/// <summary>
		/// The call order is fixed: CcHZl53jD first, then the bej4IUP7F check, then JOehjfUzgW9hN,
		/// and only then the nine registrations and the style key override.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		static ColorItem()
		{
			btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.CcHZl53jD();
			// When this check is true the constructor returns before any RegisterProperty call.
			// Every property field then stays null and the default style key is not overridden.
			if (btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.bej4IUP7F(4264))
			{
				return;
			}
			cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.JOehjfUzgW9hN();
			// Property names come from ol99ukmDA with a numeric key, not from string literals.
			// Renaming a C# property here therefore does not change the name it is registered
			// under. IsLock gets false as its final argument, and the two show flags get true.
			IsLockProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80356), typeof(bool), typeof(ColorItem), false);
			IsShowIndexProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80372), typeof(bool), typeof(ColorItem), true);
			IsShowColorProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80398), typeof(bool), typeof(ColorItem), true);
			// Keys 60342, 80128, 80168 and 80210 are the same ones IconComboBoxItem passes for its
			// Text and three background brushes. Both classes register under the same resulting
			// names, each with its own owner type.
			TextProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(60342), typeof(string), typeof(ColorItem), null);
			IndexProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(6830), typeof(string), typeof(ColorItem), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1256));
			SelectedBackgroundProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80128), typeof(Brush), typeof(ColorItem), null);
			MouseOverBackgroundProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80168), typeof(Brush), typeof(ColorItem), null);
			MousePressBackgroundProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80210), typeof(Brush), typeof(ColorItem), null);
			RectBrushProperty = ControlExtend.RegisterProperty(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(80424), typeof(Brush), typeof(ColorItem), null);
			// Overriding DefaultStyleKey with typeof(ColorItem) makes WPF resolve this control's
			// default style by the ColorItem type, not by ListBoxItem.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorItem), new FrameworkPropertyMetadata(typeof(ColorItem)));
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public ColorItem()
		{
		}

		public bool IsLock
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool IsShowColor
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool IsShowIndex
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Text
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Brush SelectedBackground
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Brush MouseOverBackground
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Brush MousePressBackground
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Brush RectBrush
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Index
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void HandleRoutedEvent(object s, RoutedEventArgs e)
		{
		}
	}
}
