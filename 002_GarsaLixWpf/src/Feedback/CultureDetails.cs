using System;
using System.Globalization;

namespace GarsaLix.Wpf.Feedback {
    /// <summary>
    /// Serializable simple details about a culture for feedback purposes.
    /// </summary>
    public class CultureDetails {
        public string EnglishName { get; set; }

        public string TwoLetterISOLanguageName { get; set; }

        /// <summary>
        /// Returns a <see cref="CultureDetails"/> object that represents the specified <see cref="CultureInfo"/>.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <returns>A <see cref="CultureDetails"/> object that represents the specified <see cref="CultureInfo"/></returns>
        public static CultureDetails FromCultureInfo(CultureInfo info) {
            var details = new CultureDetails();

            details.EnglishName = info.EnglishName;
            details.TwoLetterISOLanguageName = info.TwoLetterISOLanguageName;

            return details;
        }

        /// <summary>
        /// Output looks like "en; English".
        /// </summary>
        public override string ToString() {
            return String.Format("{0}; {1}", TwoLetterISOLanguageName, EnglishName);
        }
    }
}
