/*
 * Maps a bool to Visible, or else to the Visibility passed as the converter parameter (Collapsed
 * if none); only Visible converts back to true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GarsaLix.Wpf
{
	public class BooleanToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Visibility defaultVisibility = (parameter as Visibility?) ?? Visibility.Collapsed;
			// A null or non-bool value counts as false, so it gets the fallback visibility.
			bool currentValue = (value as bool?) ?? false;
			return currentValue ? Visibility.Visible : defaultVisibility;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return (value is Visibility) &&
				((Visibility)value == Visibility.Visible);
		}
	}
}
