using System;
using System.Globalization;
using System.Windows.Data;
using GarsaLix.Configuration;

namespace GarsaLix.Wpf {
    /// <summary>
    /// Chooses group box header text from a ProbabilityDisplayChoice: Percentage gives
    /// "Probability" and any other choice gives "Odds". A null value, or one that is not that enum,
    /// is treated as Percentage.
    /// </summary>
    public class ProbabilityGroupBoxTextConverter : IValueConverter {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            ProbabilityDisplayChoice? choice = value as ProbabilityDisplayChoice?;
            return (choice ?? ProbabilityDisplayChoice.Percentage) == ProbabilityDisplayChoice.Percentage
                ? "Probability"
                : "Odds";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }

        #endregion
    }
}
