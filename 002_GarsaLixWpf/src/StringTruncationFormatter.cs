using System;
using System.ComponentModel;
using System.Globalization;
using GarsaLix;

namespace GarsaLix.Wpf
{
    /// <summary>
    /// Formats strings truncated to the length given as the format.
    /// </summary>
    [ImmutableObject(true)]
    public class StringTruncationFormatter : IFormatProvider, ICustomFormatter {
        /// <summary>
        /// Used for every argument that is not a string.
        /// </summary>
        private IFormatProvider _fallback;

        /// <summary>
        /// Captures the culture current when the type first initialises; later culture changes are
        /// not reflected.
        /// </summary>
        private static StringTruncationFormatter _Formatter = new StringTruncationFormatter(CultureInfo.CurrentCulture);

        /// <summary>
        /// Gets the current Formatter.
        /// </summary>
        public static StringTruncationFormatter Formatter {
            get { return _Formatter; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringTruncationFormatter"/> class.
        /// </summary>
        /// <param name="fallback">The fallback.</param>
        public StringTruncationFormatter(IFormatProvider fallback) {
            _fallback = fallback;
        }

        #region IFormatProvider Members

        /// <summary>
        /// Returns an object that provides formatting services for the specified type.
        /// </summary>
        /// <param name="formatType">An object that specifies the type of format object to return.</param>
        /// <returns>
        /// An instance of the object specified by formatType, if the <see cref="T:System.IFormatProvider" /> implementation can supply that type of object; otherwise, null.
        /// </returns>
        public Object GetFormat(Type formatType) {
            // Returns itself for every requested type, so string.Format always routes to Format
            // below.
            return this;
        }

        #endregion

        #region ICustomFormatter Members

        /// <summary>
        /// Converts the value of a specified object to an equivalent string representation using specified format and culture-specific formatting information.
        /// </summary>
        /// <param name="format">A format string containing formatting specifications.</param>
        /// <param name="arg">An object to format.</param>
        /// <param name="formatProvider">An object that supplies format information about the current instance.</param>
        /// <returns>
        /// The string representation of the value of <paramref name="arg" />, formatted as specified by <paramref name="format" /> and <paramref name="formatProvider" />.
        /// </returns>
        public string Format(string format, object arg, IFormatProvider formatProvider) {
            // A string is truncated only when the format parses as a non-negative integer shorter
            // than the string; "Hold'em" with format "4" gives "Hold". A non-numeric, negative or
            // longer format returns the string unchanged.
            var str = arg as string;
            if (str != null) {
                int length;
                return int.TryParse(format,
                    NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign,
                    CultureInfo.InvariantCulture,
                    out length) && length >= 0 && length < str.Length ?
                        str.Substring(0, length) :
                        str;
            }
            // Other values are formatted with the fallback provider; a null format yields "{0:}",
            // which formats as default.
            return string.Format(_fallback, "{0:" + format + "}", arg);
        }

        #endregion
    }
}
