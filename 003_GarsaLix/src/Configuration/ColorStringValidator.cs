/*
 * Checks configuration strings as colors. A value passes if it is a "#" followed by six to eight
 * hex digits, the exact name of a System.Drawing KnownColor member, or the exact name of a public
 * static property of System.Windows.Media.Color. Validate throws ArgumentException when none of
 * the three checks passes.
 */
namespace GarsaLix.Configuration
{
	using System;
	using System.Configuration;
	using System.Drawing;
	using System.Linq;
	using System.Reflection;
	using System.Windows.Media;
	using System.Text.RegularExpressions;

	public class ColorStringValidator : ConfigurationValidatorBase
	{
		/// <summary>Ctor. redundant.  empty</summary>
		/// <remarks>FxCop wants this explicitly defined.</remarks>
		public ColorStringValidator()
			: base()
		{
		}

		/// <summary>
		/// Anchored at both ends: "#FFAA00" and "#80FFAA00" match, but "FFAA00", "#FFF" and
		/// "#FFAA00 " do not; seven digits also match.
		/// </summary>
		static Regex _hexStringRegex = new Regex(@"^\#[0-9a-fA-F]{6,8}$", RegexOptions.Compiled);

		public override bool CanValidate(Type type)
		{
			return type == typeof(string);
		}

		public override void Validate(object value)
		{
			var colorText = value as string;
			// A non-string or null value becomes null here; every check returns false for null, so
			// Validate throws.
			if (!IsValidColor(colorText)) throw new ArgumentException();
		}

		public static bool IsValidColor(string text)
		{
			return IsValidHexColor(text)
				|| IsKnownSystemDrawingColor(text)
				|| IsKnownSystemWindowsMediaColor(text);
		}

		public static bool IsValidHexColor(string text)
		{
			return text != null && _hexStringRegex.IsMatch(text);
		}

		public static bool IsKnownSystemDrawingColor(string text)
		{
			// The name comparison is exact and case-sensitive, so "Red" passes this check while
			// "red" does not.
			return text != null && Enum.GetNames(typeof(KnownColor)).Contains(text);
		}

		public static bool IsKnownSystemWindowsMediaColor(string text)
		{
			return text != null && typeof(System.Windows.Media.Color)
				.GetProperties(BindingFlags.Static | BindingFlags.Public)
				.Any(p => p.Name == text);
		}
	}
}
