/*
 * Static parsers for Full Tilt hand-history text and file names. Each Try method runs one regular
 * expression over a single line or path and returns whether it matched. On success its out values
 * hold the parsed values; on failure they hold zero, null or empty text. Amounts allow an optional
 * dollar sign and thousands separators and are parsed with the shared en-US culture from
 * FullTiltPokerRoom. The Is methods only classify a line or file name without extracting values,
 * and the file-name helpers derive tourney and ring keys, buy-ins and the player folder.
 */
using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using StreetState = GarsaLix.StreetState;
using Tourney = GarsaLix.DataTransfer.Tourney;

namespace GarsaLix.Integration.FullTilt
{
	internal static class FullTiltHistory
	{
		/// <summary>
		/// Takes the first run of digits in parentheses anywhere in the path, so "Table
		/// (12345).txt" gives 12345; a digit run too long for a long makes Int64.Parse throw
		/// OverflowException.
		/// </summary>
		public static bool TryParseTourneyId(string filePath, out long tourneyId)
		{
			var match = Regex.Match(filePath, @"\((?<tourneyId>\d+)\)");
			if (match.Success)
			{
				tourneyId = Int64.Parse(match.Groups["tourneyId"].Value, FullTiltPokerRoom.Culture);
			}
			else
			{
				tourneyId = 0;
			}
			return match.Success;
		}

        /// <summary>
        /// Ring ids come from FullTiltDealer; NormalizeFilename tries this only after the tourney
        /// check fails.
        /// </summary>
        public static bool TryParseRingId(string filePath, out string ringId)
        {
            return FullTiltDealer.TryParseRingId(filePath, out ringId);
        }

		/// <summary>
		/// Builds one key per game. After a leading "FT&lt;digits&gt; " prefix is stripped, a
		/// tourney file gives "T:&lt;id&gt;", so "FT7 Sit (12345)" gives "T:12345"; otherwise a
		/// ring file gives "R:&lt;ringId&gt;", and anything else gives null. The tourney check runs
		/// first, so a name holding both a parenthesized number and a ring id is keyed as a
		/// tourney.
		/// </summary>
		[Pure]
		public static string NormalizeFilename(string filename)
		{
			// Remove prefix.
			filename = Regex.Replace(filename, @"^FT\d+ ", String.Empty);

			string normalized = null;
			string ringId;
			long tournyId;

			if (TryParseTourneyId(filename, out tournyId))
			{
				normalized = string.Format("T:{0}", tournyId);
			}
            else if (TryParseRingId(filename, out ringId))
            {
                normalized = string.Format("R:{0}", ringId);
            }
			return normalized;
		}

		/// <summary>
		/// Only the file-name part is passed on, so folder names in the path cannot affect the
		/// real-money test.
		/// </summary>
		public static bool IsRealMoneyTable(string filePath)
		{
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(filePath));

			var fileName = Path.GetFileName(filePath);
			var result = FullTiltDealer.IsRealMoney(fileName);

			return result;
		}

		/// <summary>
		/// Unlike IsRealMoneyTable this scans the whole path, so a parenthesized digit run in a
		/// folder name also counts as a tournament.
		/// </summary>
		public static bool IsTournamentTable(string filePath)
		{
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(filePath));

			var result = Regex.IsMatch(filePath, @"\((\d+)\)");
			return result;
		}

		/// <summary>
		/// The name is all text before "wins the pot" and may hold no colon, which keeps "Seat n:"
		/// lines from matching; on failure player is the empty string.
		/// </summary>
		public static bool TryParseWinner(string line, out string player)
		{
			var match = Regex.Match(line, @"^(?<player>[^:]+)\s+wins\s+the\s+pot\b");

			player = match.Groups["player"].Value;
			return match.Success;
		}

		/// <summary>
		/// Expects a time, then any text taken as the time zone, then a yyyy/MM/dd date; the greedy
		/// zone group backtracks until the date fits.
		/// </summary>
		static Regex FTPDate = new Regex(
			@"(?<time>(\d{1,2}):(\d{1,2}):(\d{1,2}))(?<timezone>.+)(?<date>(\d{4})/(\d{2})/(\d{2}))",
			RegexOptions.Compiled
		);

		/// <summary>
		/// Joins the date and time groups, dropping the zone, and parses them with the en-US
		/// culture, so the clock time is kept as written with no offset applied; text with no match
		/// leaves both groups empty and DateTime.Parse throws FormatException.
		/// </summary>
		public static DateTime ParseFTPDate(string s)
		{                        
			var match = FTPDate.Match(s);            
			var parse = DateTime.Parse(
				match.Groups["date"].Value + " " + match.Groups["time"].Value, FullTiltPokerRoom.Culture);			
			return parse;			
		}

		public static string ParseUserName(string fullFilePath)
		{
			// Expects the folder directly above the file to be the player name, e.g.
			// "...\\alice\\hand.txt" gives "alice"; a path with no separator throws.
			var raw = fullFilePath.Split('\\', '/');
			var value = raw[raw.Length - 2];
			
			return value;
		}

		/// <summary>
		/// Creates a Tourney keyed by the first parenthesized number and the site id, and returns
		/// true whenever that number exists, even if no buy-in is found. A "buy-in + fee" pair such
		/// as "$10 + $1" sets buy-in 10 and fee 1; failing that, "500 Play Money" sets buy-in 500
		/// and leaves the fee unset.
		/// </summary>
		public static bool TryCreateTourney(string fileName, int siteId, out Tourney tschema)
		{
			var match = Regex.Match(fileName, @"\((\d+)\)");
			if (match.Success)
			{
				tschema = new Tourney();
                tschema.Id.Tourneyid = Int64.Parse(match.Groups[1].Value, FullTiltPokerRoom.Culture);
				tschema.Id.Siteid    = siteId;

				if ((match = Regex.Match(fileName, @"(\$?[\d\.,]*\d)\s*\+\s*(\$?[\d\.,]*\d)")).Success)
				{
					tschema.Tourneybuyin = Single.Parse(match.Groups[1].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
					tschema.Tourneyfee   = Single.Parse(match.Groups[2].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
				}
				else if ((match = Regex.Match(fileName, @"(\d+) Play Money")).Success)
				{
					tschema.Tourneybuyin = Single.Parse(match.Groups[1].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
				}
				return true;
			}
			else
			{
				tschema = null;
				return false;
			}
		}

		/// <summary>
		/// The greedy name takes all text before the last " finished in ", and Groups[1].Success is
		/// true exactly when the whole match succeeds.
		/// </summary>
		public static bool TryParsePlayerFinished(string line, out string playerName)
		{
			var match = Regex.Match(line, @"^(.+) finished in ");
			playerName = match.Groups[1].Value;
			return match.Groups[1].Success;
		}

		public static bool TryParseBuyInChips(string line, out int chips)
		{
			var match = Regex.Match(line, "^Buy-In Chips: (?<chips>\\d+)");
			if (match.Success)
			{
				chips = Int32.Parse(match.Groups["chips"].Value, FullTiltPokerRoom.Culture);
			}
			else
			{
				chips = 0;
			}
			return match.Success;
		}

		public static bool TryParseTourneyEntries(string line, out int entries)
		{
			var match = Regex.Match(line, "^(?<entries>\\d+) Entries");
			if (match.Success)
			{
				entries = Int32.Parse(match.Groups["entries"].Value, FullTiltPokerRoom.Culture);
			}
			else
			{
				entries = 0;
			}
			return match.Success;
		}

		public static bool TryParsePlaceWinnings(string line, string playerName, out int tourneyPlace, out float? winnings)
		{
			// The name is escaped so its regex characters match literally: "3: Bob, $12.50" gives
			// place 3 and winnings 12.5, while "7: Bob" gives place 7 and null winnings. A null
			// name becomes empty, so then any place line matches.
			var match = Regex.Match(line, "^(?<place>\\d+): " + Regex.Escape(playerName ?? String.Empty) + "(?:, \\$?(?<winnings>[\\d\\.,]*\\d))?");
			if (match.Success)
			{
				tourneyPlace = Int32.Parse(match.Groups["place"].Value, FullTiltPokerRoom.Culture);
				if (match.Groups["winnings"].Success)
				{
					winnings = Single.Parse(match.Groups["winnings"].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
				}
				else
				{
					winnings = null;
				}
			}
			else
			{
				tourneyPlace = 0;
				winnings = null;
			}
			return match.Success;
		}

		public static bool IsSeat(string line)
		{
			return Regex.IsMatch(line, @"^Seat \d{1,2}: ");
		}

		public static bool TryParsePostAmount(string line, out string playerName, out float amount)
		{
			// Covers both "Bob posts the small blind of $0.25" and "Bob posts $1", giving 0.25 and
			// 1; the name stops at any colon, so seat lines are not read as posts.
			var match = Regex.Match(line, @"^([^:]+) posts (?:(?:the|a dead) (?:small|big) blind of )?(\$?[\d\.,]*\d)");
			playerName = match.Groups[1].Value;
			if (match.Success)
			{
				amount = Single.Parse(match.Groups[2].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
			}
			else
			{
				amount = 0;
			}
			return match.Success;
		}

		public static bool IsHoleCardsHeader(string line)
		{
			return line.StartsWith("*** HOLE CARDS", false, FullTiltPokerRoom.Culture);
		}

		public static bool TryParseButtonSeat(string line, out int seat)
		{
			var match = Regex.Match(line, @"^The button is in seat #(\d{1,2})");
			if (match.Success)
			{
				seat = Int32.Parse(match.Groups[1].Value, FullTiltPokerRoom.Culture);
			}
			else
			{
				seat = 0;
			}
			return match.Success;
		}

		public static bool IsSummaryHeader(string p)
		{
			return p.StartsWith("*** SUMMARY", false, FullTiltPokerRoom.Culture);
		}

		/// <summary>
		/// Finds FLOP, TURN or RIVER after "***" anywhere in the line and maps it to StreetState
		/// ignoring case, so the enum needs members of those names; other lines give Unknown.
		/// </summary>
		public static bool TryParseStreetState(string line, out StreetState state)
		{
			var match = Regex.Match(line, @"\*\*\*\s*(?<state>FLOP|TURN|RIVER)");
			if (match.Success)
			{
				state = (StreetState)Enum.Parse(typeof(StreetState), match.Groups["state"].Value, true);
			}
			else
			{
				state = StreetState.Unknown;
			}
			return match.Success;
		}

		/// <summary>
		/// Only the listed verbs match and the amount is optional: "Bob raises to $6" gives ("Bob",
		/// "raises to", 6) and "Bob folds" gives a null bet. On failure name and action are empty.
		/// </summary>
		public static bool TryParsePlayerAction(string line, out string playerName, out string action, out float? bet)
		{
			var match = Regex.Match(line, @"^([^:]+) (folds|checks|calls|bets|raises to)(?: (\$?[\d\.,]*\d))?");
			playerName = match.Groups[1].Value;
			action = match.Groups[2].Value;
			if (match.Groups[3].Success)
			{
				bet = Single.Parse(match.Groups[3].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
			}
			else
			{
				bet = null;
			}
			return match.Success;
		}

		/// <summary>
		/// Only a suffix test; the amount is not parsed here.
		/// </summary>
		public static bool IsAllIn(string line)
		{
			return line.EndsWith(" and is all in", false, FullTiltPokerRoom.Culture);
		}

		/// <summary>
		/// The cards must be exactly two two-character cards such as "Ah Kd"; the name may contain
		/// spaces or colons.
		/// </summary>
		public static bool TryParseDealtTo(string line, out string playerName, out string cards)
		{
			var match = Regex.Match(line, @"^Dealt to (.+) \[(.. ..)\]");
			playerName = match.Groups[1].Value;
			cards = match.Groups[2].Value;
			return match.Success;
		}

		/// <summary>
		/// Same two-card shape as TryParseDealtTo, but here the name may not contain a colon.
		/// </summary>
		public static bool TryParseShows(string line, out string playerName, out string cards)
		{
			var match = Regex.Match(line, @"^([^:]+) shows \[(.. ..)\]");
			playerName = match.Groups[1].Value;
			cards = match.Groups[2].Value;
			return match.Success;
		}

		/// <summary>
		/// The lazy name stops before an optional "(small blind)", "(big blind)" or "(button)" tag,
		/// so "Seat 3: Bob (button) showed [Ah Kd] and won ($12)" gives Bob, "Ah Kd" and 12;
		/// without "and won" the amount is null.
		/// </summary>
		public static bool TryParseHandResult(string line, out string playerName, out string cards, out float? winAmount)
		{
			var match = Regex.Match(line, @"^Seat \d{1,2}: (.+?) (?:\((?:small blind|big blind|button)\) )?(?:showed|mucked) \[(.. ..)\](?: and won \((\$?[\d\.,]*\d)\))?");
			playerName = match.Groups[1].Value;
			cards = match.Groups[2].Value;
			if (match.Groups[3].Success)
			{
				winAmount = Single.Parse(match.Groups[3].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
			}
			else
			{
				winAmount = null;
			}
			return match.Success;
		}

		/// <summary>
		/// Same seat-line shape as TryParseHandResult for "collected" lines, e.g. "Seat 5: Ann
		/// collected ($4.50)" gives Ann and 4.5.
		/// </summary>
		public static bool TryParseCollected(string line, out string playerName, out float winAmount)
		{
			var match = Regex.Match(line, @"^Seat \d{1,2}: (.+?) (?:\((?:small blind|big blind|button)\) )?collected \((\$?[\d\.,]*\d)\)");
			playerName = match.Groups[1].Value;
			if (match.Success)
			{
				winAmount = Single.Parse(match.Groups[2].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
			}
			else
			{
				winAmount = 0;
			}
			return match.Success;
		}

		/// <summary>
		/// The captured amounts carry no sign, so a successful parse gives non-negative values, as
		/// the contracts state. "Total pot $10.50 | Rake $0.50" gives 10.5 and 0.5; any text may
		/// sit between the pot and "| Rake".
		/// </summary>
		public static bool TryParseTotalPotRake(string line, out float totalPot, out float rake)
		{
			Contract.Ensures(!Contract.Result<bool>() || Contract.ValueAtReturn(out totalPot) >= 0);
			Contract.Ensures(!Contract.Result<bool>() || Contract.ValueAtReturn(out rake) >= 0);
            var match = Regex.Match(line, @"^Total pot (\$?[\d\.,]*\d) .*\| Rake (\$?[\d\.,]*\d)");
			if (match.Success)
			{
				totalPot = Single.Parse(match.Groups[1].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
				rake = Single.Parse(match.Groups[2].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
			}
			else
			{
				totalPot = 0;
				rake = 0;
			}
			return match.Success;
		}

		public static bool TryParseBoard(string line, out string board)
		{
			var match = Regex.Match(line, @"^Board: \[(.+)\]");
			board = match.Groups[1].Value;
			return match.Success;
		}

		public static bool TryParseGameId(string line, out long gameId)
		{
			var match = Regex.Match(line, @"Game #(\d+)");
			if (match.Success)
			{
				gameId = Int64.Parse(match.Groups[1].Value, FullTiltPokerRoom.Culture);
			}
			else
			{
				gameId = 0L;
			}
			return match.Success;
		}

		/// <summary>
		/// Takes the first "a/b" pair anywhere in the line, e.g. "$0.25/$0.50" gives 0.25 and 0.5.
		/// </summary>
		public static bool TryParseBlinds(string line, out float smallBlind, out float bigBlind)
		{
			var match = Regex.Match(line, @"(\$?[\d\.,]*\d)/(\$?[\d\.,]*\d)");
			if (match.Success)
			{
				smallBlind = Single.Parse(match.Groups[1].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
				bigBlind   = Single.Parse(match.Groups[2].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
			}
			else
			{
				smallBlind = 0;
				bigBlind = 0;
			}
			return match.Success;
		}

		/// <summary>
		/// The greedy name runs to the last " (" before an amount, so "Seat 2: Bob ($150)" gives
		/// seat 2, Bob and 150; the closing parenthesis is optional.
		/// </summary>
		public static bool TryParsePlayerInfo(string line, out int position, out string playerName, out float stackSize)
		{
			var match = Regex.Match(line, @"^Seat (\d{1,2}): (.+) \((\$?[\d\.,]*\d)\)?");
			playerName = match.Groups[2].Value;
			if (match.Success)
			{
				position = Int32.Parse(match.Groups[1].Value, FullTiltPokerRoom.Culture);
				stackSize = Single.Parse(match.Groups[3].Value, NumberStyles.Currency, FullTiltPokerRoom.Culture);
			}
			else
			{
				position = 0;
				stackSize = 0;
			}
			return match.Success;
		}

		/// <summary>
		/// Masks every bracketed pair of two-character cards as "[xx xx]"; brackets of other
		/// lengths, such as a three-card board, are left alone.
		/// </summary>
		public static string StripHoleCardInfo(string text)
		{
			string ret = Regex.Replace(text, @"\[.. ..\]", "[xx xx]");
			return ret;
		}

		/// <summary>
		/// RightToLeft finds the last "Full Tilt Poker Game #n:" header, and Singleline lets the
		/// lazy tail cross line breaks to the end, so the result is the final hand of a multi-hand
		/// text.
		/// </summary>
		public static bool TryParseLastGame(string line, out string lastGame)
		{
			var match = Regex.Match(line, @"Full Tilt Poker Game #\d+:.+?$", RegexOptions.Singleline | RegexOptions.RightToLeft);
			lastGame = match.Groups[0].Value;
			return match.Success;
		}

		public static bool IsHoldem(string line)
		{
			return line.Contains("Hold'em");
		}

		/// <summary>
		/// The suffix test is case-sensitive.
		/// </summary>
		public static bool IsSummaryFile(string filename)
		{
			return filename.EndsWith("Summary.txt");
		}

		public static bool IsGameLine(string line)
		{
			return line.Contains("Game #");
		}

		public static bool IsPartial(string line)
		{
			return line.EndsWith("(partial)", false, FullTiltPokerRoom.Culture);
		}

		/// <summary>
		/// "No Limit" and "Pot Limit" both contain "Limit", so they are tested before the
		/// fixed-limit case; text naming no limit defaults to NoLimit.
		/// </summary>
		public static BettingLimit GetBettingLimit(string limitText)
		{
			BettingLimit betLimit;
			if (limitText.Contains("No Limit"))
			{
				betLimit = BettingLimit.NoLimit;
			}
			else if (limitText.Contains("Pot Limit"))
			{
				betLimit = BettingLimit.PotLimit;
			}
			else if (limitText.Contains("Limit"))
			{
				betLimit = BettingLimit.FixedLimit;
			}
			else
			{
				betLimit = BettingLimit.NoLimit;
			}
			return betLimit;
		}
	}
}
