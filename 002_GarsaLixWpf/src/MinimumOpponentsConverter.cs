using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using GarsaLix.Integration;

namespace GarsaLix.Wpf
{
	/// <summary>
	/// Passes down a count of the number of players to be used by the calculator,
	/// by counting the number of players at the table.
	/// </summary>
	public class MinimumOpponentsConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Members
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (null == values)
				throw new ArgumentNullException("values");

			// While any binding is unresolved, the target keeps its current value.
			if (values.Contains(DependencyProperty.UnsetValue))
				return Binding.DoNothing;

			// Every value must be a boxed Int32 or the cast throws; the extra 1 adds the hero to
			// the opponent count, e.g. 2 and 3 give 6.
			return values.Cast<Int32>().Sum() + 1;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
