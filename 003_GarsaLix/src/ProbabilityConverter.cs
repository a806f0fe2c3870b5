/*
 * Turns Probability values into text and back for TypeConverter callers. Only string sources and
 * string targets are handled here, and every other case goes to the base converter. The culture
 * may be null, in which case the current culture is used.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GarsaLix
{
	/// <summary>
	/// Converts between Probability and its "chances/total" text, through Probability's own
	/// TryParse and ToString.
	/// </summary>
	public class ProbabilityConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			Probability result;
			// Surrounding whitespace is trimmed before parsing. If Probability.TryParse rejects
			// the text, a FormatException is thrown; no null or default value is returned.
			if (!Probability.TryParse(text.Trim(), NumberStyles.Integer, culture ?? CultureInfo.CurrentCulture, out result))
				throw new FormatException();
			return result;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is Probability)
				return ((Probability)value).ToString(culture ?? CultureInfo.CurrentCulture);
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
