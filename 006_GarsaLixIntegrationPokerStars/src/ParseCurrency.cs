using System;
using System.Globalization;
using System.Linq;

namespace GarsaLix.Integration.PokerStars{
	/// <summary>
	/// Reads the client's money amounts, e.g. "$1,000.50" gives 1000.50.
	/// </summary>
	static class ParseCurrency{
		/// <summary>
		/// Drops every character of symbols, then parses with invariant rules, so ',' groups
		/// thousands and '.' is the decimal point.
		/// </summary>
		public static decimal ToDecimal( string amount, string symbols ){
			string digits = new string( amount.Where( c => symbols.IndexOf( c ) < 0 ).ToArray() );
			return( Decimal.Parse( digits, NumberStyles.Number, CultureInfo.InvariantCulture ) );
		}
	}
}
