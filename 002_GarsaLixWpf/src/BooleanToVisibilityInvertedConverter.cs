/*
 * Maps a bound boolean to Visibility the inverted way: true hides the element, while false, null
 * or a non-boolean value shows it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GarsaLix.Wpf {
    public class BooleanToVisibilityInvertedConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // A Visibility passed as the converter parameter, for example Collapsed, replaces
            // Hidden as the result for true.
            var resultWhenFalse = parameter as Visibility? ?? Visibility.Hidden;
            var convertedValue = value as bool? ?? false;

            return convertedValue ? resultWhenFalse : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }
}
