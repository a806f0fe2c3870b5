using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using StreetState = GarsaLix.StreetState;

namespace GarsaLix.Integration.PokerStars
{
	/// <summary>
	/// Reads the client's hand-history files: file names ("HH20090506 Aaltje II - $0.01-$0.02 -
	/// USD No Limit Hold'em.txt", "HH20090509 T164186366 No Limit Hold'em $1 + $0.10.txt") and the
	/// lines of a hand, from "PokerStars Game #..." down to its summary.
	/// </summary>
	internal static class PokerStarsHistory
	{
		/// <summary>
		/// An amount with or without a currency symbol: "$0.02", "€1,000.50" or "1500".
		/// </summary>
		static readonly string Amount = "[" + PokerStarsDealer.CurrencySymbols + @"]?\d[\d,]*(?:\.\d+)?";

		/// <summary>
		/// The seat tags the summary puts after a name, e.g. "(button) (small blind) ".
		/// </summary>
		const string SeatTags = @"(?:\((?:button|small blind|big blind)\) )*";

		static float ParseAmount(string amount)
		{
			return (float)ParseCurrency.ToDecimal(amount, PokerStarsDealer.CurrencySymbols);
		}

		/// <summary>
		/// Real-money files carry their stakes or buy-in with a currency symbol; play-money ones
		/// carry plain numbers.
		/// </summary>
		public static bool IsRealMoney(string fileName)
		{
			return PokerStarsDealer.IsRealMoney(fileName);
		}

		public static bool IsTournament(string fileName)
		{
			long tourneyId;
			return TryParseTourneyId(fileName, out tourneyId);
		}

		/// <summary>
		/// Tournament files carry the id as "T&lt;id&gt; " right after the "HH&lt;date&gt; " prefix.
		/// </summary>
		public static bool TryParseTourneyId(string fileName, out long tourneyId)
		{
			var match = Regex.Match(fileName, @"^(?:HH\d+ )?T(?<tourneyId>\d+) ");
			if (match.Success)
			{
				tourneyId = Int64.Parse(match.Groups["tourneyId"].Value, PokerStarsRoom.Culture);
			}
			else
			{
				tourneyId = 0;
			}
			return match.Success;
		}

		/// <summary>
		/// Buy-in and fee come from a "buy-in + fee" pair, e.g. "$1 + $0.10" gives 1 and 0.1.
		/// </summary>
		public static bool TryParseTourneyInfo(string fileName, out float buyin, out float fee)
		{
			var match = Regex.Match(fileName, @"(?<buyin>" + Amount + @")\s*\+\s*(?<fee>" + Amount + ")");
			if (match.Success)
			{
				buyin = ParseAmount(match.Groups["buyin"].Value);
				fee = ParseAmount(match.Groups["fee"].Value);
			}
			else
			{
				buyin = 0;
				fee = 0;
			}
			return match.Success;
		}

		/// <summary>
		/// Gives the same key as PokerStarsDealer.NormalizeTableName gives for the table's window:
		/// "T:&lt;id&gt;" for a tournament, else "R:" and the table name, the text before the first
		/// '-'.
		/// </summary>
		public static string NormalizeFilename(string filename)
		{
			// Remove prefix.
			filename = Regex.Replace(filename, @"^HH\d+ ", String.Empty);

			long tourneyId;
			if (TryParseTourneyId(filename, out tourneyId))
			{
				return "T:" + tourneyId.ToString(PokerStarsRoom.Culture);
			}
			return "R:" + filename.Split('-')[0].Trim();
		}

		/// <summary>
		/// The client keeps each user's files in a folder named after the user, so the folder
		/// holding the file gives the name.
		/// </summary>
		public static string ParseUserName(string fullFilePath)
		{
			return Path.GetFileName(Path.GetDirectoryName(fullFilePath));
		}

		/// <summary>
		/// Right-to-left with Singleline returns the last game header and everything after it,
		/// i.e. the most recent hand in the text.
		/// </summary>
		public static bool TryParseLastGame(string text, out string lastGame)
		{
			var match = Regex.Match(text, @"PokerStars (?:Game|Hand) #\d+:.+?$", RegexOptions.Singleline | RegexOptions.RightToLeft);
			lastGame = match.Value;
			return match.Success;
		}

		public static bool IsHoldem(string line)
		{
			return line.Contains("Hold'em");
		}

		public static bool IsGameLine(string line)
		{
			return Regex.IsMatch(line, @"^PokerStars (?:Game|Hand) #\d+:");
		}

		public static bool TryParseGameId(string line, out long gameId)
		{
			var match = Regex.Match(line, @"^PokerStars (?:Game|Hand) #(\d+):");
			if (match.Success)
			{
				gameId = Int64.Parse(match.Groups[1].Value, PokerStarsRoom.Culture);
			}
			else
			{
				gameId = 0L;
			}
			return match.Success;
		}

		/// <summary>
		/// Takes the first parenthesised "a/b" pair, e.g. "($0.01/$0.02 USD)" or, in a tournament,
		/// "Level I (10/20)".
		/// </summary>
		public static bool TryParseSmallBigBlinds(string line, out float smallBlind, out float bigBlind)
		{
			var match = Regex.Match(line, @"\((?<sb>" + Amount + ")/(?<bb>" + Amount + ")");
			if (match.Success)
			{
				smallBlind = ParseAmount(match.Groups["sb"].Value);
				bigBlind = ParseAmount(match.Groups["bb"].Value);
			}
			else
			{
				smallBlind = 0;
				bigBlind = 0;
			}
			return match.Success;
		}

		/// <summary>
		/// The first "yyyy/mm/dd hh:mm:ss" of the game line; the time zone after it is not used.
		/// </summary>
		public static bool TryParseDateTime(string line, out DateTime time)
		{
			var match = Regex.Match(line, @"(?<date>\d{4}/\d{1,2}/\d{1,2})\s+(?<time>\d{1,2}:\d{2}:\d{2})");
			time = DateTime.MinValue;
			return match.Success && DateTime.TryParseExact(
				match.Groups["date"].Value + " " + match.Groups["time"].Value, "yyyy/M/d H:mm:ss",
				PokerStarsRoom.Culture, DateTimeStyles.None, out time);
		}

		public static bool TryParseButtonSeat(string line, out int seat)
		{
			var match = Regex.Match(line, @"^Table .* Seat #(\d{1,2}) is the button");
			if (match.Success)
			{
				seat = Int32.Parse(match.Groups[1].Value, PokerStarsRoom.Culture);
			}
			else
			{
				seat = 0;
			}
			return match.Success;
		}

		public static bool IsSeatLine(string line)
		{
			return Regex.IsMatch(line, @"^Seat \d{1,2}: ");
		}

		public static bool IsSittingOut(string line)
		{
			return line.Contains(") is sitting out");
		}

		/// <summary>
		/// "Seat 3: hero ($2.05 in chips)" gives hero, 3 and 2.05.
		/// </summary>
		public static bool TryParsePlayer(string line, out string playerName, out int seat, out float stack)
		{
			var match = Regex.Match(line, @"^Seat (?<seat>\d{1,2}): (?<player>.+) \((?<stack>" + Amount + ") in chips");
			playerName = match.Groups["player"].Value;
			if (match.Success)
			{
				seat = Int32.Parse(match.Groups["seat"].Value, PokerStarsRoom.Culture);
				stack = ParseAmount(match.Groups["stack"].Value);
			}
			else
			{
				seat = 0;
				stack = 0;
			}
			return match.Success;
		}

		/// <summary>
		/// Blind and ante posts, e.g. "hero: posts big blind $0.02" gives hero and 0.02.
		/// </summary>
		public static bool TryParseBlinds(string line, out string playerName, out float amount)
		{
			var match = Regex.Match(line, @"^(?<player>.+): posts (?:small blind|big blind|small & big blinds|the ante) (?<amount>" + Amount + ")");
			playerName = match.Groups["player"].Value;
			amount = match.Success ? ParseAmount(match.Groups["amount"].Value) : 0;
			return match.Success;
		}

		public static bool IsSummaryHeader(string line)
		{
			return line.StartsWith("*** SUMMARY ***", false, PokerStarsRoom.Culture);
		}

		/// <summary>
		/// Only the flop, turn and river headers start a street; "*** HOLE CARDS ***" and "***
		/// SHOW DOWN ***" do not.
		/// </summary>
		public static bool TryParseStreetState(string line, out StreetState state)
		{
			var match = Regex.Match(line, @"^\*\*\* (?<state>FLOP|TURN|RIVER) \*\*\*");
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
		/// "name: action [amount]". A raise gives the total it raises to, e.g. "hero: raises $0.04
		/// to $0.06" gives 0.06; folds and checks give no amount.
		/// </summary>
		public static bool TryParsePlayerAction(string line, out string playerName, out string action, out float? amount)
		{
			var match = Regex.Match(line, @"^(?<player>.+): (?<action>folds|checks|calls|bets|raises)(?: (?<amount>" + Amount + "))?(?: to (?<to>" + Amount + "))?");
			playerName = match.Groups["player"].Value;
			action = match.Groups["action"].Value;
			if (match.Groups["to"].Success)
			{
				amount = ParseAmount(match.Groups["to"].Value);
			}
			else if (match.Groups["amount"].Success)
			{
				amount = ParseAmount(match.Groups["amount"].Value);
			}
			else
			{
				amount = null;
			}
			return match.Success;
		}

		public static bool IsAllIn(string line)
		{
			return line.Contains(" and is all-in");
		}

		public static bool TryParseDealtTo(string line, out string playerName, out string cards)
		{
			var match = Regex.Match(line, @"^Dealt to (?<player>.+) \[(?<cards>.. ..)\]");
			playerName = match.Groups["player"].Value;
			cards = match.Groups["cards"].Value;
			return match.Success;
		}

		/// <summary>
		/// "hero collected $0.63 from pot", also from a main or side pot.
		/// </summary>
		public static bool TryParseCollected(string line, out string playerName, out float amount)
		{
			var match = Regex.Match(line, @"^(?<player>.+) collected (?<amount>" + Amount + ") from ");
			playerName = match.Groups["player"].Value;
			amount = match.Success ? ParseAmount(match.Groups["amount"].Value) : 0;
			return match.Success;
		}

		public static bool TryParseShows(string line, out string playerName, out string cards)
		{
			var match = Regex.Match(line, @"^(?<player>.+): shows \[(?<cards>.. ..)\]");
			playerName = match.Groups["player"].Value;
			cards = match.Groups["cards"].Value;
			return match.Success;
		}

		/// <summary>
		/// A summary line of a hand that went to showdown, e.g. "Seat 3: hero (button) showed [Ah
		/// Kd] and lost with high card Ace" or "Seat 5: bob mucked [2c 3d]".
		/// </summary>
		public static bool TryParsePlayerResult(string line, out string playerName, out string cards)
		{
			var match = Regex.Match(line, @"^Seat \d{1,2}: (?<player>.+?) " + SeatTags + @"(?:showed|mucked) \[(?<cards>.. ..)\]");
			playerName = match.Groups["player"].Value;
			cards = match.Groups["cards"].Value;
			return match.Success;
		}

		/// <summary>
		/// "Seat 1: bob showed [Jc Jd] and won ($0.63) with three of a kind, Jacks" gives bob.
		/// </summary>
		public static bool TryParseWinner(string line, out string player)
		{
			var match = Regex.Match(line, @"^Seat \d{1,2}: (?<player>.+?) " + SeatTags + @"(?:showed|mucked) \[.. ..\] and won \(");
			player = match.Groups["player"].Value;
			return match.Success;
		}

		/// <summary>
		/// Side pots between the two are skipped, e.g. "Total pot $10.50 Main pot $8. Side pot
		/// $2.50. | Rake $0.50" gives 10.5 and 0.5.
		/// </summary>
		public static bool TryParseTotalPotRake(string line, out float totalPot, out float rake)
		{
			var match = Regex.Match(line, @"^Total pot (?<pot>" + Amount + @").*? \| Rake (?<rake>" + Amount + ")");
			if (match.Success)
			{
				totalPot = ParseAmount(match.Groups["pot"].Value);
				rake = ParseAmount(match.Groups["rake"].Value);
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
			var match = Regex.Match(line, @"^Board \[(?<board>[^\]]+)\]");
			board = match.Groups["board"].Value;
			return match.Success;
		}

		public static string StripHoleCardInfo(string line)
		{
			// Masks every two-card bracket as "[xx xx]".
			return Regex.Replace(line, @"\[.. ..\]", "[xx xx]");
		}
	}
}
