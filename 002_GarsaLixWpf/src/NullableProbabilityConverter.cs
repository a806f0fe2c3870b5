/*
 * One-way converter for a Probability. Null passes through unchanged. Positive Chances are
 * formatted using the binding parameter as the format string. Zero or negative chances give an
 * empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GarsaLix.Wpf {
    public class NullableProbabilityConverter : IValueConverter {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null) { return value; }
            // A non-null value of any other type throws InvalidCastException.
            Probability p = (Probability)value;
            return p.Chances > 0 ? p.ToString(parameter as string, culture) : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }

        #endregion
    }
}
