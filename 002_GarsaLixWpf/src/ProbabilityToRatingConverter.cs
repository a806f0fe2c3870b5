using System;
using System.Windows;
using System.Windows.Data;
using GarsaLix.Wpf.Linq;

namespace GarsaLix.Wpf {

    /// <summary>
    /// Converts a probability to a <see cref="Rating"/>.
    /// </summary>
    public class ProbabilityToRatingConverter : IMultiValueConverter {

        /// <summary>
        /// Converts a value (or values) to another type.
        /// </summary>
        /// <param name="values">Values.</param>
        /// <param name="targetType">Type to convert.</param>
        /// <param name="parameter">Parameter given.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Converted value.</returns>
        public virtual object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// Expects a Probability followed by two bounds; values[0] must already be a
			// Probability or the cast throws.
			Probability value = (Probability)values[0];
			Probability range1 = GetProbability(values[1], 100);
			Probability range2 = GetProbability(values[2], 100);
			return Convert(value, range1, range2);
		}

		/// <summary>
		/// An int is read as a count out of the given possibilities, so 40 becomes 40 out of 100.
		/// Any other type throws NotSupportedException.
		/// </summary>
		protected static Probability GetProbability(object value, int possibilities) {
			if (value is int) {
				return new Probability((int)value, possibilities);
			} else if (value is Probability) {
				return (Probability)value;
			} else {
				throw new NotSupportedException();
			}
		}

        /// <summary>
        /// Converts a probability to a rating, based on a range.
        /// </summary>
        /// <param name="value">Probability to convert.</param>
        /// <param name="range1">Lower probability.</param>
        /// <param name="range2">Upper probability.</param>
        /// <returns>Rating corresponding to the given probability.</returns>
        public Rating Convert(Probability value, Probability range1, Probability range2) {
            // Swapping allows the bounds to come in either order.
            if (range1 > range2) { MiscellaneousExtensions.Swap(ref range1, ref range2); }
            // Lower bound is inclusive for Medium and upper bound is inclusive for High. With
            // bounds 30 and 60, 30 gives Medium and 60 gives High.
            return value < range1
                ? Rating.Low
                : (value < range2)
                    ? Rating.Medium
                    : Rating.High;
        }

        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
          throw new NotSupportedException();
        }
    }
}
