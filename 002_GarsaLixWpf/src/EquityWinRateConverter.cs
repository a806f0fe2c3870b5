/*
 * Converter that checks for exactly fourteen bound values, caps the street state in slot 1 at
 * River and then defers to WinRateConverter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using GarsaLix.Wpf.Linq;


namespace GarsaLix.Wpf
{
    public class EquityWinRateConverter : WinRateConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            if (values.Length != 14)
            {
                throw new ArgumentException(String.Format("Expecting 14 values. (Actual count: {0})", values.Length));
            }
            // Returns DoNothing until every binding has resolved, before any cast can fail.
            if (values.Contains(DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }
            values[5].GetColor();
            // The unboxing cast throws InvalidCastException if slot 1 is not a StreetState.
            var inputState = (StreetState) values[1];
            // Any street above River is replaced in the array itself, so the base converter sees
            // River.
            if (inputState > StreetState.River)
            {
                values[1] = StreetState.River;
            }
            var all = base.Convert(values, targetType, parameter, culture);
            return all;
        }
    }
}
