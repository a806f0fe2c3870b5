/*
 * Static helpers that recognize lines of the client's dealer chat and parts of window titles with
 * regular expressions. Each TryParse method fills its out values from the match groups even on
 * failure, where they become empty strings, and returns whether the line matched. TryParseState
 * tries the flop, turn and river patterns in that order and reports the first street found.
 * NormalizeTableName gives tournament and ring tables keys with distinct prefixes, so they can be
 * compared with names derived from files.
 */
using System;
using System.Text.RegularExpressions;
namespace GarsaLix.Integration.PokerStars{
	using System.Diagnostics.Contracts;

	public static class PokerStarsDealer{

		public static bool IsTourney( string windowTitle ){
			return( windowTitle.Contains( "Tournament " ) );
		}

		public static readonly string CurrencySymbols = "$€£";

		/// <summary>
		/// Any of $, € or £ in the title marks real money, so a title without a currency sign
		/// counts as play money.
		/// </summary>
		public static bool IsRealMoney( string windowTitle ){
			bool r = windowTitle.IndexOfAny( CurrencySymbols.ToCharArray() ) >= 0;
			return( r );
		}

		public static bool TryParseLoggedInAs( String windowTitle, out String userName ){
			// Takes everything after "Logged In As" to the end of the title, ignoring case and
			// spacing, e.g. "... - Logged In As Alpha" gives "Alpha".
			Match m = Regex.Match( windowTitle, @"Logged\s+In\s+As\s+(.+)$", RegexOptions.IgnoreCase );
			userName = m.Groups[1].Value;
			bool r = m.Success;
			return( r );
		}

		public static bool TryParseHandId( string line, out long handId ){
			bool r;
			// Only a line made entirely of digits counts; digits beyond the range of long make
			// long.Parse throw OverflowException instead of returning false.
			if ( Regex.IsMatch( line, @"^\d+$" ) ){
				handId = long.Parse( line, PokerStarsRoom.Culture );
				r = true;
			}
			else{
				handId = 0;
				r = false;
			}
			return( r );
		}

		public static bool TryParsePlayerAction( string line, out string playerName, out string playerAction, out string size, out decimal? moneyamt ){
			// playerAction captures everything after the name, including any amount. A timed-out
			// message is reported as "folds", and moneyamt stays null when the amount group did
			// not match, as for a fold.
			Match m = Regex.Match( line, @"^Dealer: (?<playerName>.+) (?<playerAction>folds$|has\s+timed\s+out\s+-\s+hand\s+is\s+folded$|(posts\s+(?:((?<size>small|big|small\s+&\s+big)\s+blinds?)|the\s+ante)|calls|raises [" + CurrencySymbols + @"]?\d+[\.,]?\d* to|bets|) (?<moneyamt>[" + CurrencySymbols + @"$€]?\d+[\.,]?\d*)($| and.+))" );
			var g_playerName = m.Groups["playerName"];
			var g_playerAction = m.Groups["playerAction"];
			var g_size = m.Groups["size"];
			var g_moneyamt = m.Groups["moneyamt"];
			playerName = g_playerName.Value;
			playerAction = g_playerAction.Value;
			size = g_size.Value;
			if ( playerAction.Contains( "timed" ) ){
				playerAction = "folds";
			}
			if ( g_moneyamt.Success ){
				moneyamt = ParseCurrency.ToDecimal( g_moneyamt.Value, CurrencySymbols );
			} else{
				moneyamt = null;
			}
			bool r = m.Success;
			return( r );
		}

		public static bool TryParseFlop( string line, out string cards ){
			Match m = Regex.Match( line, @"^Dealer: Dealing Flop: \[(?<cards>.. .. ..)\]" );
			var g_cards = m.Groups["cards"];
			cards = g_cards.Value;
			bool r = m.Success;
			return( r );
		}

		public static bool TryParseTurn( string line, out string cards ){
			Match m = Regex.Match( line, @"^Dealer: Dealing Turn: \[(?<cards>..)\]" );
			var g_cards = m.Groups["cards"];
			cards = g_cards.Value;
			bool r = m.Success;
			return( r );
		}

		public static bool TryParseRiver( string line, out string cards ){
			Match m = Regex.Match( line, @"^Dealer: Dealing River: \[(?<cards>..)\]" );
			var g_cards = m.Groups["cards"];
			cards = g_cards.Value;
			bool r = m.Success;
			return( r );
		}

		public static bool TryParseState( string line, out GarsaLix.StreetState state, out string cards ){
			bool r;
			if ( TryParseFlop( line, out cards ) ){
				state = GarsaLix.StreetState.Flop;
				r = true;
			} else if ( TryParseTurn( line, out cards ) ){
				state = GarsaLix.StreetState.Turn;
				r = true;
			} else if ( TryParseRiver( line, out cards ) ){
				state = GarsaLix.StreetState.River;
				r = true;
			} else{
				// On no match, cards holds the empty string left by the river pattern, the last
				// one tried.
				state = GarsaLix.StreetState.Unknown;
				r = false;
			}
			return( r );
		}

		public static bool IsDealingHoleCards( string line ){
			return( String.Equals( line, @"Dealer: Dealing Hole Cards", StringComparison.Ordinal ) );
		}

		[Pure]
		public static string NormalizeTableName( string tableName ){
			// Tournament titles reduce to "T:" plus the id, e.g. "Tournament 456 Table 2" gives
			// "T:456". Other titles get '/' turned into '-', the "Logged In As" tail removed and
			// only the text before the first '-' kept, e.g. "Alpha / Beta - Logged In As Gamma"
			// gives "R:Alpha".
			Match m = Regex.Match( tableName, @"\b(Tournament\s+(?<tourneyId>\d+))\b" );
			var g_tourneyId = m.Groups["tourneyId"];
			string r;
			if ( m.Success ){
				r = "T:" + g_tourneyId.Value;
			} else{
				r = tableName.Replace( "/", "-" );
				r = Regex.Replace( r, @"\s*-\s*Logged\s+In\s+As\s+(.+)$", "", RegexOptions.IgnoreCase );
				r = r.Split( '-' )[0].Trim();
				r = "R:" + r;
			}
			return( r );
		}

		/// <summary>
		/// Strips the "::: " marker and turns the numeric ranks 10 to 14 into T, J, Q, K and A,
		/// e.g. "14h" becomes "Ah".
		/// </summary>
		public static string NormalizeCardName( string name ){
			name = name.Replace( "::: ", String.Empty );
			name = name.Replace( "10", "T" );
			name = name.Replace( "11", "J" );
			name = name.Replace( "12", "Q" );
			name = name.Replace( "13", "K" );
			name = name.Replace( "14", "A" );
			return( name );
		}
	}
}
