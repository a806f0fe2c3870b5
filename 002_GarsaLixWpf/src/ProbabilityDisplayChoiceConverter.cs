/*
 * Radio-button style converter. Convert is true when the string form of the value equals the
 * string parameter, and ConvertBack returns the parameter only when the button is being checked.
 */
using System;
using System.Windows;
using System.Windows.Data;
using GarsaLix.Configuration;

namespace GarsaLix.Wpf
{
    public class ProbabilityDisplayChoiceConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value compares as "", so it matches only an empty parameter.
            var displayChoice = value ?? "";
            // The cast throws InvalidCastException if the parameter is not a string.
            bool result = displayChoice.ToString() == (string)parameter;
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var isRadioButtonChecked = value as bool?;
            if (isRadioButtonChecked ?? false)
            {
                return parameter;
            }
            else
            {
                // Unchecking returns DoNothing, so the source keeps whatever value another button
                // set.
                return Binding.DoNothing;
            }
        }

        #endregion
    }
}
