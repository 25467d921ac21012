/*
 * Utils is a static helper class for this namespace. Its static constructor calls CcHZl53jD before
 * any member is used.
 */
using System.Data.SqlTypes;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.CompilerServices;
using System.Windows;

namespace WpfApp.Control
{
	internal static class Utils
	{
		static Utils()
		{
			btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.CcHZl53jD();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static T FindVisualParent<T>(DependencyObject obj) where T : class
		{
			return null;
		}
	}
}
