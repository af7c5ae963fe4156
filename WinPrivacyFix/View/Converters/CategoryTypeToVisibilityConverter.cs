/*
 * Decides whether an element shows from several bound flags: it is Visible only when the first
 * value is true and at least one later value is also true, else Collapsed. In the designer, when
 * the design-mode check throws, or with fewer than two values, it stays Visible. Conversion back
 * is not supported.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AlbeLix.Converter;

namespace WinPrivacyFix.View.Converters
{
	[ValueConversion(typeof(bool), typeof(Visibility))]
	public class CategoryTypeToVisibilityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			var visibleDefault = Visibility.Visible;
			if (Application.Current.MainWindow != null)
			{
				try
				{
					if (DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow))
					{
						return visibleDefault;
					}
					
				}
				catch
				{
					return visibleDefault;
				}
			}

			if (values == null || values.Length < 2)
			{
				return visibleDefault;
			}

			if (parameter != null)
			{
				MultiBoolToVisibilityOption option = (MultiBoolToVisibilityOption) parameter;
			}

			// A value that is not a bool yet, such as an unset one while sources load, counts as false.
			if (!(values[0] is true))
			{
				return Visibility.Collapsed;
			}
			// Example: [true, false, true] gives Visible, while [true, false, false] gives
			// Collapsed.
			return values.Skip(1).ToArray().Any(x => x is true) ? Visibility.Visible : Visibility.Collapsed;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
