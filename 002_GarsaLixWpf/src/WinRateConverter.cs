using System;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using GarsaLix.Wpf.Linq;

namespace GarsaLix.Wpf
{
	/// <summary>
	/// This converter is capable of taking StreetState data and Chance information
	/// and returning a correctly colored brush for a given player.
	/// </summary>
	public class WinRateConverter : IMultiValueConverter
	{
		#region Public Methods

		/// <summary>
		/// Converts the given knowledge of the current state of a player's hand
		/// into the correct bag color.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="range1"></param>
		/// <param name="range2"></param>
		/// <param name="lowColor"></param>
		/// <param name="mediumColor"></param>
		/// <param name="highColor"></param>
		/// <param name="blankColor"></param>
		/// <returns></returns>
		public static Brush GetColorForRating(Probability? value, Probability range1, Probability range2, Brush lowColor, Brush mediumColor, Brush highColor, Brush blankColor)
		{
			// A null win chance is painted with the blank colour.
			if (value == null)
				return blankColor;

			// Both bounds are exclusive on the upper side: with range1 30% and range2 60%, 30% is
			// medium and 60% is high.
			if (value < range1)
				return lowColor;

			if (value < range2)
				return mediumColor;

			return highColor;
		}

		/// <summary>
		/// Calculates a brush color that represents the probability that
		/// the hand will win at a showdown.
		/// </summary>
		/// <param name="values">
		///		index 0: Win probability of hand as a double Probability (or NULL)
		///		index 1: StreetState
		///		index 2: FlopLowThreshold brush
		///		index 3: FlopHighThreshold brush
		///		index 4: HighColor brush
		///		index 5: Background brush
		///		index 6: FlopLowPercent integer
		///		index 7: FlopHighPercent integer
		///		index 8: TurnLowPercent integer
		///		index 9: TurnHighPercent integer
		///		index 10: RiverLowPercent integer
		///		index 11: RiverHighPercent integer
		///		index 12: Unused
		///		index 13: Unused
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (null == values)
				throw new ArgumentNullException("values");

			if (values.Length != 14)
				throw new ArgumentException("Expecting 14 values. (Actual count: " + values.Length + ")");

			if (values.Contains(DependencyProperty.UnsetValue))
				return Binding.DoNothing;

			Brush background = values[5].GetColor();

			// A missing win probability falls back to the background brush before the street is
			// read.
			if (null == values[0] as Probability?)
				return background;

			Probability winProbability = (Probability)values[0];
			StreetState streetState = (StreetState)values[1];

			// Relies on StreetState's numeric values; only Flop through River is coloured and
			// other streets get the background.
			if ((int)StreetState.Flop <= (int)streetState && (int)streetState <= (int)StreetState.River)
			{
				Brush lowColor = values[2].GetColor();
				Brush mediumColor = values[3].GetColor();
				Brush highColor = values[4].GetColor();

				// Each street takes two thresholds starting at index 6, counted from the Flop; for
				// the Turn that gives indexes 8 and 9.
				int offset = 6 + (((int)streetState - (int)StreetState.Flop) * 2);
				int range1 = (int)values[offset];
				int range2 = (int)values[offset + 1];

				// Thresholds entered in the wrong order are swapped so that low always stays below
				// high.
				if (range2 < range1)
				{
					var temp = range1;
					range1 = range2;
					range2 = temp;
				}

				// Whole percentages are turned into probabilities out of 100, so 45 becomes
				// 45/100.
				return GetColorForRating(winProbability,
					new Probability(range1, 100),
					new Probability(range2, 100),
					lowColor,
					mediumColor,
					highColor,
					background);
			}
			else
			{
				return background;
			}
		}

		/// <summary>
		/// This converter can not be used in reverse.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetTypes"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
