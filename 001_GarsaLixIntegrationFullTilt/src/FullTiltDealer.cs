/*
 * Static text matchers for the poker client: some classify or pick apart window titles, and others
 * parse single dealer chat lines into players, actions, amounts and cards. Each Try method returns
 * whether its pattern matched and fills its out values either way, with empty or default values on
 * failure. NormalizeTableName combines two title parsers into a short key.
 */
namespace GarsaLix.Integration.FullTilt
{
    using System;
    using System.Diagnostics.Contracts;
    using System.Text.RegularExpressions;

    using GarsaLix;

    internal static class FullTiltDealer
    {
        public static bool IsLobbyTitle(string title)
        {
            if (string.IsNullOrEmpty(title) == true)
            {
                return false;
            }

            // Matches e.g. "Full Tilt Poker", "Full Tilt Poker.Net" or "full tilt poker - Logged
            // In As bob", in any casing.
            Regex regex3 =
                new Regex(
                    @"^Full\s+Tilt\s+Poker\s*(\.Net)?(?:\s*-\s*Logged\s*In\s*As\s*(.+))?$",
                    RegexOptions.IgnoreCase);

            return regex3.IsMatch(title);
        }

        public static bool IsTableTitle(string title)
        {
            return title != null && title.Contains("Hold'em") && title.Contains("Logged In As");
        }

        public static bool TryParsePlayerStandsUp(string line, out string playerName)
        {
            Regex dealerRegex = new Regex(@"^Dealer:\s+(?<playerName>.+)\s+stands\s+up");
            Match dealerMatch = dealerRegex.Match(line);
            playerName = dealerMatch.Groups["playerName"].Value;
            return dealerMatch.Success;
        }

        public static bool IsStartOfNewHand(string line)
        {
            // Matches a hand number line or a pot award such as "Dealer: bob wins the main pot
            // ..."; the space after "pot" is required.
            return Regex.IsMatch(line, @"^Dealer: (?:Hand #\d|.+ wins the (?:main|side) pot )");
        }

        public static bool TryParsePlayerAction(string line, out string playerName, out string actionType, out decimal? actionAmount)
        {
            // E.g. "Dealer: bob raises to $12.50" gives "bob", "raises to" and the amount text "
            // $12.50", parsed under the room's culture. Folds and checks must end the line, and
            // any other action must be followed by the line end or a comma.
            Regex playerActionRegex = new Regex(@"^Dealer: (?<playerName>.+) (?<actionType>folds$|checks$|(posts( (?:the|a dead) (?:small|big) blind of)?|calls|raises to|bets))(?<actionAmount> \$?\d+[\.,]?\d*)?(?:$|,)");
            var match = playerActionRegex.Match(line);
            playerName = match.Groups["playerName"].Value;
            actionType = match.Groups["actionType"].Value;

            if (match.Groups["actionAmount"].Success)
            {
                actionAmount = Decimal.Parse(match.Groups["actionAmount"].Value, System.Globalization.NumberStyles.Currency, FullTiltPokerRoom.Culture);
            }
            else
            {
                actionAmount = null;
            }

            return match.Success;
        }

        public static bool TryParsePocketCards(string line, out string cards)
        {
            // E.g. "Dealer: You have been dealt [Ah Kd]" gives "Ah Kd"; each card is exactly two
            // characters.
            Regex regex = new Regex(@"^Dealer: You have been dealt \[(.. ..)\]");
            Match m = regex.Match(line);
            cards = m.Groups[1].Value;
            return m.Success;
        }

        public static bool TryParseCommunityCards(string line, out StreetState state, out string cards)
        {
            Regex regex = new Regex(@"^Dealer: The (?<state>flop) is \[(?<cards>.. .. ..)\]|^Dealer: The (?<state>turn) is \[(?<cards>..)\]|^Dealer: The (?<state>river) is \[(?<cards>..)\]");
            var match = regex.Match(line);

            if (match.Success)
            {
                // The matched word selects the StreetState member by name, ignoring case, e.g.
                // "turn" maps to the member named Turn.
                state = (StreetState)Enum.Parse(typeof(StreetState), match.Groups["state"].Value, ignoreCase: true);
            }
            else
            {
                // Pocket only fills the out value when nothing matched; callers must check the
                // result.
                state = StreetState.Pocket;
            }

            // A flop yields three cards, e.g. "Qs 7h 2d", and a turn or river one.
            cards = match.Groups["cards"].Value;

            return match.Success;
        }

        public static bool IsPlayerAction(string line)
        {
            // Matches only lines that post the small blind or a dead small blind.
            Regex regex = new Regex(@"^Dealer: .+ posts (?:the|a dead) small blind of");
            return regex.IsMatch(line);
        }

        public static bool TryParseTourneyId(string windowTitle, out long tourneyId)
        {
            // Accepts "Tournament 12345" or "(12345)"; Int64.Parse throws OverflowException if the
            // digits exceed the range of long.
            Regex regex = new Regex(@"\b(Tournament\s+(?<tourneyId>\d+))\b|\((?<tourneyId>\d+)\)");
            var match = regex.Match(windowTitle);

            if (match.Success)
            {
                tourneyId = Int64.Parse(match.Groups["tourneyId"].Value);
            }
            else
            {
                tourneyId = 0L;
            }

            return match.Success;
        }

        public static bool IsTourney(string windowTitle)
        {
            // Only a parenthesised number counts here, so "Tournament 12345" without parentheses
            // fails this test.
            return Regex.IsMatch(windowTitle, @"\((\d+)\)");
        }

        public static bool IsRealMoney(string windowTitle)
        {
            string dollarEuroOrPound = "$€£";
            return windowTitle.IndexOfAny(dollarEuroOrPound.ToCharArray()) >= 0;
        }

        public static bool TryParseRingId(string filePath, out string ringId)
        {
            // Takes the text before the first hyphen, trimmed, e.g. "Ajax - 6 max" gives "Ajax";
            // an empty string or one starting with a hyphen does not match.
            var match = Regex.Match(filePath, @"^(?<ringId>[^\-]+)");
            ringId = match.Groups["ringId"].Value.Trim();
            return match.Success;
        }

        [Pure]
        public static string NormalizeTableName(string tableName)
        {
            string result = null;

            long tourneyId;
            string ringId;

            // The tourney test runs first, so "Ajax (98765)" becomes "T:98765"; null is returned
            // when neither parse succeeds.
            if (TryParseTourneyId(tableName, out tourneyId))
            {
                result = "T:" + tourneyId;
            }
            else if (TryParseRingId(tableName, out ringId))
            {
                result = "R:" + ringId;
            }

            return result;
        }

        public static bool TryParseLoggedInAs(string windowTitle, out string userName)
        {
            // Takes everything after the first "Logged In As ", e.g. "... - Logged In As bob"
            // gives "bob".
            var match = Regex.Match(windowTitle, @"Logged In As (.+)$", RegexOptions.IgnoreCase);
            userName = match.Groups[1].Value;
            return match.Success;
        }

        public static string StripHoleCardInfo(string text)
        {
            // Unlike TryParsePocketCards this is not anchored, so every dealt line in a multi-line
            // text is masked.
            return Regex.Replace(text, @"Dealer: You have been dealt \[.. ..\]", "Dealer: You have been dealt [xx xx]");
        }
    }
}
