/*
 * Parses a string into a WPF Color, first as the name of a public static property of Colors, such
 * as Red, and then as a '#' hex value. GetColor throws FormatException when neither works.
 */
using System;
using System.Text;
using System.Windows.Media;

namespace GarsaLix.Wpf.Linq {
    public static class ColorExtensions {
        public static Color GetColor(this string color) {
            Color outColor;

            if (TryGetColor(color, out outColor)) {
                return outColor;
            }

            throw new FormatException();
        }

        public static bool TryGetColor(string s, out Color color) {
            return TryGetColorByName(s, out color) ||
                TryGetColorByValue(s, out color);
        }

        private static bool TryGetColorByValue(String colorValue, out Color color) {
            // The pattern is unanchored and case-sensitive, so only uppercase hex digits after the
            // first '#' match, taking up to eight of them.
            var match = System.Text.RegularExpressions.Regex.Match(colorValue, @"#(?<value>[A-F0-9]{1,8})");
            if (match.Success) {
                UInt32 value = Convert.ToUInt32(match.Groups["value"].Value, 16);
                // On little-endian machines bytes[3] is the top byte: #FF112233 gives A=FF, R=11,
                // G=22, B=33, while #112233 gets an alpha of 0.
                byte[] bytes = BitConverter.GetBytes(value);
                color = Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
                return true;
            }

            color = default(Color);
            return false;
        }

        private static bool TryGetColorByName(string colorName, out Color color) {
            var type = typeof(System.Windows.Media.Colors);
            // The property lookup is case-sensitive, so "red" misses here and falls through to the
            // hex parse.
            var propertyInfo = type.GetProperty(colorName, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            if (propertyInfo != null) {
                color = (Color)propertyInfo.GetValue(null, null);
                return true;
            }

            color = default(Color);
            return false;
        }
    }
}
