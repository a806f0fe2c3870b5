/*
 * Picks a color for a Rank by comparing it with two threshold ranks taken from the bindings. A
 * rank below the lower threshold gets the greenhorns color, one below the higher threshold gets
 * the veterans color, and any other rank gets the pros color.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using GarsaLix.Wpf.Configuration;
using GarsaLix.Wpf.Linq;

namespace GarsaLix.Wpf {
    public class PocketRankColorConverter : IMultiValueConverter {
        #region IMultiValueConverter Members

        /*
         * 0 - ColorableRank
         * 1 - Rank1
         * 2 - Rank2
         * 3 - GreenhornsRankColor
         * 4 - VeteransRankColor
         * 5 - ProsRankColor
         * 6 - DefaultRankColor
         */

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            // Black is the fallback while any of the seven bindings is still unset.
            if (values.Contains(DependencyProperty.UnsetValue)) {
                return System.Windows.Media.Brushes.Black;
            }

            var defaultColor = BrushExtensions.GetColor(values[6]);

            // A null rank skips the threshold comparison and gets the default color.
            if (values[0] == null) {
                return defaultColor;
            }

            var currentRank = (Rank)values[0];

            // The thresholds reuse the current rank's Possibilities, so only their integer part
            // comes from the bindings.
            var rank1 = new Rank((int)values[1], currentRank.Possibilities);
            var rank2 = new Rank((int)values[2], currentRank.Possibilities);

            var greenhorns = BrushExtensions.GetColor(values[3]);
            var veterans = BrushExtensions.GetColor(values[4]);
            var pros = BrushExtensions.GetColor(values[5]);

            // Swapping lets the two thresholds arrive in either order; thresholds of 30 and 10 are
            // used as 10 and then 30.
            if (rank1 > rank2) {
                var tempRank = rank1;
                rank1 = rank2;
                rank2 = tempRank;
            }

            // The comparisons use strict <, so a rank that compares equal to the lower threshold
            // falls through to the veterans color.
            if (currentRank < rank1) {
                return greenhorns;
            }

            if (currentRank < rank2) {
                return veterans;
            }

            return pros;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }

        #endregion
    }
}
