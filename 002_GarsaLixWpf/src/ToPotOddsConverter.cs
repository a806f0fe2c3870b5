/*
 * Multi-binding converter taking pot, bet and display choice in that order. It expresses the bet
 * as a share of the pot after calling and formats that share as a percentage or as odds. When
 * inputs are missing or zero, it shows a placeholder label instead.
 */
using System;
using System.Linq;

using System.Windows.Data;
using GarsaLix.Configuration;
using System.Windows;
using System.Globalization;

namespace GarsaLix.Wpf {
    /// <summary>
    /// Takes a pot and a call and returns the pot odds.
    /// </summary>
    class ToPotOddsConverter : IMultiValueConverter {
        #region Methods
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
        if (values == null) { throw new ArgumentNullException("value"); }
            // Fewer or more than three values throw.
            if (values.Length != 3) { throw new ArgumentException("values must have 3 items"); }

            // Get display options
            ProbabilityDisplayChoice d = values[2] as ProbabilityDisplayChoice? ?? ProbabilityDisplayChoice.Percentage;

            // Parse values
            if ( ( values.All(v => ( v != null && v != DependencyProperty.UnsetValue) ) )) {
                // The unboxing casts require decimals; any other boxed type throws
                // InvalidCastException.
                decimal pot = (decimal)values[0];
                decimal bet = (decimal)values[1];

                // Handle missing values
                if (pot != 0 && bet != 0)
                {
                    // Scaling by 100 keeps cents in integer chances: pot 10.00 and bet 2.50 give
                    // Probability(250, 1250), one in five. Totals above about 21.4 million
                    // overflow the int conversion and throw.
                    var potOdds = new Probability((int)(bet * 100), (int)((bet + pot) * 100));
                    switch (d) {
                        case ProbabilityDisplayChoice.Percentage:
                            return potOdds.ToString("P1", culture);
                        case ProbabilityDisplayChoice.Odds:
                            return potOdds.ToString("ON1", culture);
                        // Any other display choice yields an empty string.
                        default:
                            return "";
                    }
                }
            }

            // We've been given bad arguments
            switch (d) {
                case ProbabilityDisplayChoice.Percentage:
                    return "PotProb";
                case ProbabilityDisplayChoice.Odds:
                    return "PotOdds";
                default:
                    return "";
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
        #endregion
    }
}
