/*
 * Formats six bound values into one line of HUD text, using a format provider built as a
 * PercentageFormatter for the current culture wrapped in a StringTruncationFormatter.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Windows;
using GarsaLix.Configuration;
using GarsaLix.Wpf.Configuration;

namespace GarsaLix.Wpf
{
	public class HudDisplayConverter : IMultiValueConverter
	{
		static System.IFormatProvider CreateFormatter()
		{
			var numberFormatter = new PercentageFormatter(System.Globalization.CultureInfo.CurrentCulture);
			var stringTruncator = new StringTruncationFormatter(numberFormatter);
			return stringTruncator;
		}

		System.IFormatProvider _formatter = HudDisplayConverter.CreateFormatter();

		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var hudData = new StringBuilder();

			// Values map by position: index 0 uses format "12", index 1 is a whole number, indexes
			// 2, 3 and 5 are percents, and index 4 has one decimal. Fewer than six values make
			// AppendFormat throw.
			hudData.AppendFormat(this._formatter, "{0:12}: ({1:N0}) {2:P0}/{3:P0}/{4:N1}/{5:P0}", values);

			return hudData.ToString();
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
