/*
 * Value type for a ratio of chances out of possibilities, used here for pocket ranks and
 * hands-to-beat counts. Comparison and equality go by the ratio's value through
 * cross-multiplication, so 1/2 equals 2/4. Text is always "chances/possibilities", which TryParse
 * and Parse read back and which the XML methods use as element content.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace GarsaLix {
    [TypeConverter(typeof(RankConverter))]
    public struct Rank : IFormattable, IComparable<Rank>, IEquatable<Rank>, IXmlSerializable {
        private int _chances;
        private int _possibilities;

        public int Chances {
            get { return _chances; }
        }

        public int Possibilities {
            get { return _possibilities; }
        }

        [DebuggerStepThrough]
        public Rank(int chances, int possibilities) {
            // Requires possibilities > 0 and 0 <= chances <= possibilities, so default(Rank), 0/0,
            // is the only zero-denominator value.
            if (possibilities <= 0) throw new ArgumentOutOfRangeException("possibilities");
            if (chances < 0 || chances > possibilities) throw new ArgumentOutOfRangeException("chances");
            _chances = chances;
            _possibilities = possibilities;
        }

        public string ToString(string format, IFormatProvider formatProvider) {
            IFormatProvider fp = formatProvider;
            // The format is applied to each number separately. "D" gives "3/10", while the default
            // "N0" can add group separators, such as "1,326/2,598" in cultures that use commas.
            string dfmt = "{0:" + format + "}/{1:" + format + "}";
            return String.Format(fp, dfmt, Chances, Possibilities);
        }

        public int CompareTo(Rank other) {
            // Cross-multiplies, and a numerically smaller ratio compares as greater. For 1/3
            // against 1/2 it compares 3*1 with 1*2 and returns a positive value, so 1/3 > 1/2.
            return (Possibilities * other.Chances).CompareTo(Chances * other.Possibilities);
        }

        #region CompareTo operators
        public static bool operator <(Rank left, Rank right) {
            return left.CompareTo(right) < 0;
        }
        public static bool operator <=(Rank left, Rank right) {
            return left.CompareTo(right) <= 0;
        }

        public static bool operator >(Rank left, Rank right) {
            return left.CompareTo(right) > 0;
        }
        public static bool operator >=(Rank left, Rank right) {
            return left.CompareTo(right) >= 0;
        }

        public static bool operator ==(Rank left, Rank right) {
            return left.CompareTo(right) == 0;
        }
        public static bool operator !=(Rank left, Rank right) {
            return left.CompareTo(right) != 0;
        }
        #endregion

        public override int GetHashCode() {
            // Mixes chances with possibilities rotated by 16 bits.
            return Chances ^ (Possibilities << 16 | Possibilities >> 16);
        }

        public override string ToString() {
            return ToString("N0", CultureInfo.CurrentCulture);
        }
        public override bool Equals(object obj) {
            return obj is Rank && Equals((Rank)obj);
        }
        public bool Equals(Rank other) {
            return CompareTo(other) == 0;
        }

        #region XML interface
        XmlSchema IXmlSerializable.GetSchema() {
            return null;
        }

        private static Regex parser = new Regex(@"^\s*(?<chances>\d+)\s*/\s*(?<possibilities>\d+)\s*$", RegexOptions.Compiled);

        public static bool TryParse(string s, out Rank result) {
            return TryParse(s, NumberStyles.Integer, CultureInfo.CurrentCulture, out result);
        }
        public static bool TryParse(string s, NumberStyles style, IFormatProvider provider, out Rank result) {
            // Splits at the first '/' and parses each side with the given style, so "3 / 10"
            // succeeds under NumberStyles.Integer, and null is treated as empty and yields false.
            // Numbers that parse but break the constructor's ranges, such as "5/3", throw
            // ArgumentOutOfRangeException instead of returning false.
            s = s ?? "";
            var parts = s.Split(new[] { '/' }, 2);
            if (parts.Length == 2) {
                int chances, possibilities;
                if (int.TryParse(parts[0], style, provider, out chances) && int.TryParse(parts[1], style, provider, out possibilities)) {
                    result = new Rank(chances, possibilities);
                    return true;
                }
            }
            result = default(Rank);
            return false;
        }
        public static Rank Parse(string s) {
            if (s == null) throw new ArgumentNullException("s");
            Rank r;
            if (!TryParse(s, out r)) throw new FormatException();
            return r;
        }

        void IXmlSerializable.ReadXml(XmlReader reader) {
            // Reads the text written by WriteXml, parses it with the current culture, overwrites
            // both fields of this struct, then advances the reader.
            if (reader == null) throw new ArgumentNullException("reader");
            var str = reader.ReadString();
            var r = Parse(str);

            this._chances = r._chances;
            this._possibilities = r._possibilities;

            reader.Read();
        }
        void IXmlSerializable.WriteXml(XmlWriter writer) {
            if (writer == null) throw new ArgumentNullException("writer");
            // Invariant culture and "D" keep group separators out of the text, so Parse can read
            // it back.
            writer.WriteString(ToString("D", CultureInfo.InvariantCulture));
        }
        #endregion
    }
}
