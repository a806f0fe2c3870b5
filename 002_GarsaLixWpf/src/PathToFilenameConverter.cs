/*
 * One-way converter that reduces a path string to its file name, optionally dropping the
 * extension.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace GarsaLix.Wpf {
    public class PathToFilenameConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            string s = (string)value;
            // Only a boxed bool false drops the extension. A XAML ConverterParameter="False"
            // arrives as a string, so it keeps the extension, as does no parameter; for example,
            // "C:\x\hand.txt" becomes "hand.txt" rather than "hand".
            bool includeExtension = parameter as bool? ?? true;
            return includeExtension ? Path.GetFileName(s) : Path.GetFileNameWithoutExtension(s);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
