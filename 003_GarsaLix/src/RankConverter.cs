/*
 * Turns Rank values into text and back for TypeConverter callers. Only string sources and string
 * targets are handled here, and every other case goes to the base converter. A null culture means
 * the current culture in both directions, so text written by ConvertTo can be read back under the
 * same culture.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GarsaLix {
    /// <summary>
    /// Converts between Rank and its "chances/possibilities" text, through Rank's own TryParse and
    /// ToString. Group separators, as the default N0 format shows them, are accepted.
    /// </summary>
    public class RankConverter : TypeConverter {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            var text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            Rank result;
            // Unlike ProbabilityConverter, the text is not trimmed here. If Rank.TryParse rejects
            // the text, a FormatException is thrown.
            if (!Rank.TryParse(text, NumberStyles.Integer | NumberStyles.AllowThousands, culture ?? CultureInfo.CurrentCulture, out result))
                throw new FormatException();
            return result;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (destinationType == typeof(string) && value is Rank)
                return ((Rank)value).ToString("N0", culture ?? CultureInfo.CurrentCulture);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
