/*
 * Multi-binding converter that subtracts every value after the first, and one more, from the first
 * value; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace GarsaLix.Wpf {
    public class MaximumOpponentsConverter : IMultiValueConverter {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if (values == null) {
                throw new ArgumentNullException("values");
            }

            // first index contains the maximum value, the rest should all be subtracted
            // from that.
            if (values.Contains(DependencyProperty.UnsetValue)) {
                // While any binding is still unset, DoNothing leaves the target's current value in
                // place.
                return Binding.DoNothing;
            }

            var allValues = values.Cast<int>();
            // For example, the values 10, 2 and 3 give 10 - 5 - 1 = 4. Every value must be a boxed
            // int, or Cast throws.
            var result = allValues.First() - allValues.Skip(1).Sum() - 1;
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }

        #endregion
    }
}
