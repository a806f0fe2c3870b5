/*
 * Stores a probability as two integer counts, chances out of possibilities, and compares values
 * exactly by cross-multiplying, or against double, float and decimal by converting itself first.
 * The format's first character picks a percent, fraction, odds or letter-code output. Parsing
 * accepts only 'chances/possibilities' text, and XML serialization writes that slash form and
 * reads it back through Parse. Zero possibilities is allowed and formats as '--'.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;
using System.Windows;

namespace GarsaLix
{
	[TypeConverter(typeof(ProbabilityConverter))]
	public struct Probability : IFormattable, IComparable<Probability>, IEquatable<Probability>, IXmlSerializable, IConvertible, IComparable<double>, IComparable<float>, IComparable<decimal>
	{
		/// <summary>
		/// The backing fields are not readonly because ReadXml overwrites them in place.
		/// </summary>
		public int Chances { get { return _chances; } } private int _chances;
		public int Possibilities { get { return _possibilities; } } private int _possibilities;
		/// <summary>
		/// The contracts require 0 &lt;= chances &lt;= possibilities; zero possibilities is allowed
		/// only with zero chances, giving 0/0, the same fields as default(Probability).
		/// </summary>
		[DebuggerStepThrough]
		public Probability(int chances, int possibilities)
		{
			Contract.Requires<ArgumentOutOfRangeException>(possibilities >= 0, "possibilities");
			Contract.Requires<ArgumentOutOfRangeException>(chances >= 0, "chances");
			Contract.Requires<ArgumentOutOfRangeException>(chances <= possibilities, "possibilities");

			_chances = chances;
			_possibilities = possibilities;
		}

		/// <summary>
		/// Converts itself to double first, so a zero-possibilities value compares as positive
		/// infinity, above every finite number.
		/// </summary>
		public int CompareTo(double other)
		{
			return ((double)this).CompareTo(other);
		}
		public static bool operator <(Probability left, double right) { return left.CompareTo(right) < 0; }
		public static bool operator <=(Probability left, double right) { return left.CompareTo(right) <= 0; }
		public static bool operator >(Probability left, double right) { return left.CompareTo(right) > 0; }
		public static bool operator >=(Probability left, double right) { return left.CompareTo(right) >= 0; }
		public static bool operator ==(Probability left, double right) { return left.CompareTo(right) == 0; }
		public static bool operator !=(Probability left, double right) { return left.CompareTo(right) != 0; }
		/// <summary>
		/// With the number on the left the sense is reversed: 0.3 &lt; p holds when
		/// p.CompareTo(0.3) &gt; 0, so 0.3 &lt; 1/2 is true.
		/// </summary>
		public static bool operator <(double left, Probability right) { return right.CompareTo(left) > 0; }
		public static bool operator <=(double left, Probability right) { return right.CompareTo(left) >= 0; }
		public static bool operator >(double left, Probability right) { return right.CompareTo(left) < 0; }
		public static bool operator >=(double left, Probability right) { return right.CompareTo(left) <= 0; }
		public static bool operator ==(double left, Probability right) { return right.CompareTo(left) == 0; }
		public static bool operator !=(double left, Probability right) { return right.CompareTo(left) != 0; }

		public int CompareTo(float other)
		{
			return ((float)this).CompareTo(other);
		}
		public static bool operator <(Probability left, float right) { return left.CompareTo(right) < 0; }
		public static bool operator <=(Probability left, float right) { return left.CompareTo(right) <= 0; }
		public static bool operator >(Probability left, float right) { return left.CompareTo(right) > 0; }
		public static bool operator >=(Probability left, float right) { return left.CompareTo(right) >= 0; }
		public static bool operator ==(Probability left, float right) { return left.CompareTo(right) == 0; }
		public static bool operator !=(Probability left, float right) { return left.CompareTo(right) != 0; }
		public static bool operator <(float left, Probability right) { return right.CompareTo(left) > 0; }
		public static bool operator <=(float left, Probability right) { return right.CompareTo(left) >= 0; }
		public static bool operator >(float left, Probability right) { return right.CompareTo(left) < 0; }
		public static bool operator >=(float left, Probability right) { return right.CompareTo(left) <= 0; }
		public static bool operator ==(float left, Probability right) { return right.CompareTo(left) == 0; }
		public static bool operator !=(float left, Probability right) { return right.CompareTo(left) != 0; }

		/// <summary>
		/// Goes through the decimal conversion, which has no zero guard, so a zero-possibilities
		/// value throws DivideByZeroException here.
		/// </summary>
		public int CompareTo(decimal other)
		{
			return ((decimal)this).CompareTo(other);
		}
		public static bool operator <(Probability left, decimal right) { return left.CompareTo(right) < 0; }
		public static bool operator <=(Probability left, decimal right) { return left.CompareTo(right) <= 0; }
		public static bool operator >(Probability left, decimal right) { return left.CompareTo(right) > 0; }
		public static bool operator >=(Probability left, decimal right) { return left.CompareTo(right) >= 0; }
		public static bool operator ==(Probability left, decimal right) { return left.CompareTo(right) == 0; }
		public static bool operator !=(Probability left, decimal right) { return left.CompareTo(right) != 0; }
		public static bool operator <(decimal left, Probability right) { return right.CompareTo(left) > 0; }
		public static bool operator <=(decimal left, Probability right) { return right.CompareTo(left) >= 0; }
		public static bool operator >(decimal left, Probability right) { return right.CompareTo(left) < 0; }
		public static bool operator >=(decimal left, Probability right) { return right.CompareTo(left) <= 0; }
		public static bool operator ==(decimal left, Probability right) { return right.CompareTo(left) == 0; }
		public static bool operator !=(decimal left, Probability right) { return right.CompareTo(left) != 0; }

		/// <summary>
		/// A zero-possibilities value prints '--' whatever the format; otherwise the format's first
		/// character picks the form, with null meaning 'F'.
		/// </summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (_possibilities == 0)
			{
				return "--";
			}            
            format = format ?? "F";
			// The whole format goes to double formatting of the ratio, so 'P1' on 1/4 formats 0.25
			// as a percentage with one decimal.
			if (format.StartsWith("p", StringComparison.OrdinalIgnoreCase) ||
				format.StartsWith("%", StringComparison.Ordinal))
			{
				return ((double)_chances / (double)_possibilities).ToString(format, formatProvider);
			}
			else if (format.StartsWith("f", StringComparison.OrdinalIgnoreCase))
			{
				// The rest of the format applies to both counts: 'F' on 3/8 gives '3/8', 'FN0' on
				// 1234/5678 gives '1,234/5,678' in the invariant culture.
				return string.Format(formatProvider, "{0:" + format.Substring(1) + "}/{1:" + format.Substring(1) + "}", _chances, _possibilities);
			}
			else if (format.StartsWith("O", StringComparison.Ordinal))
			{
				// Uppercase 'O' prints odds against as a number to one; no chances means unbounded
				// odds, shown as the same cap used below.
				if (_chances == 0)
				{
					return ">999:1";
				}
				// A certain outcome has no failures, so it prints zero to one.
				if (_chances == _possibilities)
				{
					return string.Format(formatProvider, "{0:" + format.Substring(1) + "}:{1}", 0, 1);
				}
				// Failures per success: 1/4 gives (4 - 1) / 1 = 3, printed '3:1'; 1/1000 gives 999
				// and still prints, while 1/1001 gives 1000 and hits the cap.
				double odds = (_possibilities - _chances) / (double)_chances;
				if (odds > 999)
				{
					return ">999:1";
				}
				return string.Format(formatProvider, "{0:" + format.Substring(1) + "}:{1}", odds, 1);
			}
			else if (format.StartsWith("o", StringComparison.Ordinal))
			{
				// Lowercase 'o' prints raw failure and success counts without reducing: 2/8 gives
				// '6:2' where 'O' gives '3:1'.
				return string.Format(formatProvider, "{0:" + format.Substring(1) + "}:{1:" + format.Substring(1) + "}", _possibilities - _chances, _chances);
			}
			else
			{
                // Any other format is a pattern: 'c' is chances, 't' possibilities, 'a' their
                // difference, a backslash makes the next character literal, and other characters
                // are copied. A pattern starting with p, P, %, f, F, O or o is taken by the
                // branches above instead.
                StringBuilder builder = new StringBuilder();
				// A code's number waits here until the next character, so an 'n' straight after it
				// can switch that number to 'N' formatting.
				decimal? pending = null;
				bool escaping = false;
				foreach (char c in format)
				{
					if (escaping)
					{
						builder.Append(c);
						escaping = false;
						continue;
					}
					switch (c)
					{
						case 'c':
						case 'C':
							pending = _chances;
							break;
						case 't':
						case 'T':
							pending = _possibilities;
							break;
						case 'A':
						case 'a':
							pending = _possibilities - _chances;
							break;
						case '\\':
							escaping = true;
							break;
						// After a code, 'n' formats the number with the culture's 'N' format, so
						// 1234 becomes '1,234.00' in the invariant culture; with nothing pending,
						// 'n' is ordinary text.
						case 'n':
						case 'N':
							if (pending != null)
							{
								builder.Append(pending.Value.ToString("N", formatProvider));
								pending = null;
							}
							else
							{
								builder.Append(c);
							}
							break;
						// Other characters first flush a pending number in plain form: 'c of t' on
						// 1234/5000 writes '1234' at the space, copies ' of ', then holds 't'.
						default:
							if (pending != null)
							{
								builder.Append(pending.Value.ToString(formatProvider));
								pending = null;
							}
							builder.Append(c);
							break;
					}
                }
                // A code at the very end is still pending here, which is how 'c of t' ends with
                // '5000'.
                if (pending != null)
                {
                    builder.Append(pending.Value.ToString(formatProvider));
                    pending = null;
                }
				return builder.ToString();
			}
		}

		/// <summary>
		/// Compares a/b with c/d as a*d against b*c in long, which cannot overflow for two int
		/// products: 1/3 against 2/6 compares 6 with 6, equal.
		/// </summary>
		public int CompareTo(Probability other)
		{
			return ((long)_chances * other._possibilities).CompareTo((long)_possibilities * other._chances);
		}
		public static bool operator <(Probability left, Probability right) { return left.CompareTo(right) < 0; }
		public static bool operator <=(Probability left, Probability right) { return left.CompareTo(right) <= 0; }
		public static bool operator >(Probability left, Probability right) { return left.CompareTo(right) > 0; }
		public static bool operator >=(Probability left, Probability right) { return left.CompareTo(right) >= 0; }
		public static bool operator ==(Probability left, Probability right) { return left.CompareTo(right) == 0; }
		public static bool operator !=(Probability left, Probability right) { return left.CompareTo(right) != 0; }

		/// <summary>
		/// Hashes the double ratio, which is identical for equal fractions such as 1/2 and 2/4,
		/// matching the value-based Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return ((double)this).GetHashCode();
		}
		public override string ToString()
		{
			return ToString(CultureInfo.CurrentCulture);
		}
		/// <summary>
		/// Equality is numeric through CompareTo, so 1/2 equals 2/4 although their fields differ.
		/// </summary>
		public override bool Equals(object obj) { return obj is Probability && Equals((Probability)obj); }
		public bool Equals(Probability other) { return CompareTo(other) == 0; }

		/// <summary>
		/// Zero possibilities, which implies zero chances, maps to positive infinity instead of the
		/// NaN that 0.0 / 0.0 would give.
		/// </summary>
		public static explicit operator double(Probability value)
		{
			if (value._possibilities == 0)
			{
				return double.PositiveInfinity;
			}
			return (double)value._chances / (double)value._possibilities;
		}
		public static explicit operator float(Probability value)
		{
			if (value._possibilities == 0)
			{
				return float.PositiveInfinity;
			}
			return (float)((double)value._chances / (double)value._possibilities);
		}
		public static explicit operator decimal(Probability value)
		{
			return (decimal)value._chances / (decimal)value._possibilities;
		}

		/// <summary>
		/// Reports Double as its type code; only the boolean, decimal, double, single and string
		/// conversions succeed, the others throw InvalidCastException.
		/// </summary>
		TypeCode IConvertible.GetTypeCode() { return TypeCode.Double; }
		/// <summary>
		/// True for any probability above zero; 0/n and 0/0 give false.
		/// </summary>
		bool IConvertible.ToBoolean(IFormatProvider provider) { return _chances > 0 && _possibilities > 0; }
		byte IConvertible.ToByte(IFormatProvider provider) { throw new InvalidCastException(); }
		char IConvertible.ToChar(IFormatProvider provider) { throw new InvalidCastException(); }
		DateTime IConvertible.ToDateTime(IFormatProvider provider) { throw new InvalidCastException(); }
		decimal IConvertible.ToDecimal(IFormatProvider provider) { return (decimal)this; }
		double IConvertible.ToDouble(IFormatProvider provider) { return (double)this; }
		short IConvertible.ToInt16(IFormatProvider provider) { throw new InvalidCastException(); }
		int IConvertible.ToInt32(IFormatProvider provider) { throw new InvalidCastException(); }
		long IConvertible.ToInt64(IFormatProvider provider) { throw new InvalidCastException(); }
		sbyte IConvertible.ToSByte(IFormatProvider provider) { throw new InvalidCastException(); }
		float IConvertible.ToSingle(IFormatProvider provider) { return (float)this; }
		public string ToString(IFormatProvider provider) { return ToString(null, provider); }
		object IConvertible.ToType(Type conversionType, IFormatProvider provider) { throw new InvalidCastException(); }
		ushort IConvertible.ToUInt16(IFormatProvider provider) { throw new InvalidCastException(); }
		uint IConvertible.ToUInt32(IFormatProvider provider) { throw new InvalidCastException(); }
		ulong IConvertible.ToUInt64(IFormatProvider provider) { throw new InvalidCastException(); }

		XmlSchema IXmlSerializable.GetSchema() { return null; }

		/// <summary>
		/// NumberStyles.Integer allows white space around each count and a leading sign, so ' 3 / 8
		/// ' parses and '-0/5' reads as 0/5.
		/// </summary>
		public static bool TryParse(string s, out Probability result)
		{
			return TryParse(s, NumberStyles.Integer, CultureInfo.CurrentCulture, out result);
		}
		public static bool TryParse(string s, NumberStyles style, IFormatProvider provider, out Probability result)
		{
            s = s ?? string.Empty;
            // At most two parts, so a further slash stays in the second part and fails its integer
            // parse: '1/2/3' is rejected.
            string[] parts = s.Split(new char[] { '/' }, 2);
			int chances;
			int possibilities;
            // Checking the range here keeps parse input away from the constructor's contracts;
            // '5/3' returns false with result set to 0/0.
            if (parts.Length != 2 ||
				!int.TryParse(parts[0], style, provider, out chances) ||
                !int.TryParse(parts[1], style, provider, out possibilities) ||
                !(0 <= chances && chances <= possibilities))
			{
				result = default(Probability);
				return false;
			}
			result = new Probability(chances, possibilities);
			return true;
        }

        private static readonly Regex parser = new Regex(@"^\s*(?<chances>\d+)\s*/\s*(?<possibilities>\d+)\s*$", RegexOptions.Compiled);

		public static Probability Parse(string s)
		{
			if (s == null) { throw new ArgumentNullException("s"); }
			Probability result;
			if (!TryParse(s, out result))
			{
				throw new FormatException();
			}
			return result;
		}

		/// <summary>
		/// Replaces this value's fields with the element text parsed through Parse, then calls Read
		/// to move the reader on past where ReadString stopped.
		/// </summary>
		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			if (reader == null) { throw new ArgumentNullException("reader"); }
			string value = reader.ReadString();
			Probability result = Probability.Parse(value);
			this._chances = result._chances;
			this._possibilities = result._possibilities;
			reader.Read();
		}

		/// <summary>
		/// Writes the 'F' slash form in the invariant culture, so both counts appear as plain
		/// digits.
		/// </summary>
		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			if (writer == null) { throw new ArgumentNullException("writer"); }
			writer.WriteString(this.ToString("F", CultureInfo.InvariantCulture));
		}
	}
}
