using System;
using System.Linq;
using System.Text;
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
	public class CardWinRateConverter : WinRateConverter
	{
		#region Public Methods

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
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (null == values)
				throw new ArgumentNullException("values");

			if (values.Length != 14)
				throw new ArgumentException("Expecting 14 values. (Actual count: " + values.Length + ")");

			if (values.Contains(DependencyProperty.UnsetValue))
				return Binding.DoNothing;

			Brush background = values[5].GetColor();

			StreetState streetState = (StreetState)values[1];

			// Card colouring starts at the Turn; before that only the background is shown, even on
			// the Flop, which the base class would colour.
			if ((int)StreetState.Turn <= (int)streetState && (int)streetState <= (int)StreetState.River)
			{
				return base.Convert(values, targetType, parameter, culture);
			}
			else
			{
				return background;
			}
		}
		#endregion
	}
}
