/*
 * Multi-binding converter that formats a Probability as text. The format comes from a display
 * choice or an explicit format string, and the converter parameter is returned when the
 * probability is null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using GarsaLix.Configuration;

namespace GarsaLix.Wpf
{
    public class EquityProbabilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            if (values.Length != 2)
            {
                throw new ArgumentException("Must have 2 values.");
            }
            // While any binding is still unresolved, DoNothing leaves the target's current value
            // in place.
            if (values.Contains(DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }
            var prob = values[0] as Probability?;
            // A non-choice value in slot 1 falls back to Percentage. Percentage gives "P1" and any
            // other choice gives "ON1". If slot 1 holds a string instead, that string is the
            // format; for example "P2" yields format "P2".
            var displayType = values[1] as ProbabilityDisplayChoice? ?? ProbabilityDisplayChoice.Percentage;
            var defaultFormat = displayType == ProbabilityDisplayChoice.Percentage ? "P1" : "ON1";
            var format = values[1] as string ?? defaultFormat;
            // A null probability is allowed, but any other non-Probability value is rejected.
            if (!prob.HasValue && values[0] != null)
            {
                throw new ArgumentException("value must be of type Probability?");
            }
            if (format == null && values[1] != null)
            {
                throw new ArgumentException("format must be of type string");
            }
            if (prob.HasValue)
            {
                return prob.Value.ToString(format, culture);
            }
            // With no probability to format, the converter parameter is returned as it stands.
            return parameter;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
