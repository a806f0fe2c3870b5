/*
 * Builds the About box text from two bound values: the assembly information, followed by a
 * licensing notice and the customer details when the license is registered. While either binding
 * is still unresolved it yields an empty string, and converting back is not supported.
 */
namespace GarsaLix.Wpf
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using GarsaLix.Licensing;

    public class AboutTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // WPF passes UnsetValue for a binding that has no value yet, so returning early avoids
            // casting it to the types below.
            if (values.Contains(DependencyProperty.UnsetValue))
            {
                return "";
            }

            // The MultiBinding must supply the assembly info first and the license second, or
            // these casts fail.
            AssemblyInfo info = (AssemblyInfo)values[0];
            License license = (License)values[1];

            string text = info.ToString();
            if (license.IsRegistered == true)
            {
                text = text + "Notice: All license keys are trackable.  This software is licensed to:" + Environment.NewLine + Environment.NewLine + license.CustomerInfo;
            }

            return text;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
