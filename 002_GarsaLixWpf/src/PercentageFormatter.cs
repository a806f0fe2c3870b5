/*
 * Custom formatter that renders P-style formats of double and float as plain N numbers multiplied
 * by 100, with no percent sign; every other format or type goes to the fallback provider.
 */
using System;

namespace GarsaLix.Wpf
{
    internal class PercentageFormatter : IFormatProvider, ICustomFormatter
    {
        public PercentageFormatter(IFormatProvider fallback)
        {
            _fallback = fallback;
        }
        #region IFormatProvider Members

        public object GetFormat(Type formatType)
        {
            // Returns itself for every requested type, which also covers the ICustomFormatter
            // request made by String.Format.
            return this;
        }

        #endregion

        #region ICustomFormatter Members

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (format.StartsWith("P", StringComparison.OrdinalIgnoreCase))
            {
                if (arg is double)
                {
                    // Example: format "P1" with 0.256 becomes "{0:N1}" of 25.6, giving "25.6"; the
                    // prefix test is case-insensitive, so "p1" behaves the same way.
                    return String.Format(_fallback, "{0:N" + format.Substring(1) + "}", ((double)arg) * 100);
                }
                else if (arg is float)
                {
                    return String.Format(_fallback, "{0:N" + format.Substring(1) + "}", ((float)arg) * 100);
                }

            }
            return String.Format(_fallback, "{0:" + format + "}", arg);
        }
        #endregion
        private IFormatProvider _fallback;
    }
}
