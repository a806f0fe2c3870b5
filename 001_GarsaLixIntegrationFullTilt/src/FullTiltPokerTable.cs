/*
 * Connects one Full Tilt table window to the calculator and to the statistics store through two
 * separate paths. A timer polls the window's dealer chat through a backlogged reader.
 * ParseDealerMessage then turns each chat line into pot, to-call, fold-count and opponent values
 * on Calculator while the PlayerList lock is held. Separately, ParseFTP takes the lines of a
 * hand-history file and builds a HandAggregate with its players and per-street actions. It
 * renumbers positions from the button and passes the aggregate to UpdateStats, or it updates a
 * stored tournament from a summary file. The timer object is also the lock that orders enabling,
 * polling and disposal of the reader, and the private constructor is reached only through
 * TryCreate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;

using GarsaLix.DataTransfer;
using GarsaLix.Linq;
using GarsaLix.Notices;

namespace GarsaLix.Integration.FullTilt
{
    /// <summary>
    /// Poker table of the Full Tilt client; reads its dealer chat into the calculator and parses
    /// its hand histories.
    /// </summary>
    public class FullTiltPokerTable : PokerTable
    {
        #region Fields

        /// <summary>
        /// The window reader wrapped in BacklogAutoRead; every read, initialize and dispose goes
        /// through this wrapper, and its ToString is masked and attached to chat errors.
        /// </summary>
        private AutoRead ar;
        /// <summary>
        /// Drives AutoRead and is also the lock object that IsParseEnabled, AutoRead and Dispose
        /// share.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Makes the reader's disposal run once, however often Dispose is called.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// False until a new-hand line or a player action has been seen; chat lines before that are
        /// ignored.
        /// </summary>
        private bool firsthand;
        /// <summary>
        /// The street the chat says is being played; it picks which Bets entry an action updates
        /// and which fold counter grows.
        /// </summary>
        private StreetState myStateAutoRead = StreetState.Pocket;
        /// <summary>
        /// Amount posted by bbplayer, compared on the flop with that player's preflop total to tell
        /// whether the big blind only posted.
        /// </summary>
        private decimal bigblindamt;
        /// <summary>
        /// The player who posted the big blind in the current hand; cleared on a new hand or when
        /// that player folds.
        /// </summary>
        private string bbplayer = String.Empty;

        #endregion Fields

        /// <summary>
        /// Builds a table over one client window; callers go through TryCreate, which first parses
        /// the user name and the tourney and money flags from the window title.
        /// </summary>
        private FullTiltPokerTable(FullTiltPokerRoom room, AutoRead ar, bool isRealMoney, bool isTournament,
            string userName, string tableName)
            : base(room, isRealMoney, isTournament, tableName, FullTiltDealer.NormalizeTableName(tableName), userName)
        {
            // The table keeps and disposes the wrapper, while the window handle is read from the
            // reader that was passed in.
            this.ar = new BacklogAutoRead(ar);
            this.Handle = ar.Handle;

            // Polls the chat every 200 ms.
            _timer = new Timer(
                String.Format(CultureInfo.InvariantCulture, "Full Tilt reader timer for {0}", tableName));
            // TimeSpan ticks are 100 ns, so 200 × TicksPerMillisecond (10,000) gives 2,000,000
            // ticks.
            _timer.Interval = new TimeSpan(200 * TimeSpan.TicksPerMillisecond);
            // Each tick calls AutoRead, which checks IsEnabled again under the lock.
            _timer.Elapsed += (s, e) => this.AutoRead();

            // Real-money tables require a license, and only play-money tables start with parsing
            // available.
            IsLicenseRequired = isRealMoney;
            IsParseAvailable = !isRealMoney;
        }

        public override bool IsParseEnabled
        {
            // Parsing counts as enabled exactly while the timer runs.
            get { return _timer.IsEnabled; }
            set
            {
                // Under the same lock as a poll, and the reader is initialized before the first tick.
                lock (_timer)
                {
                    if (value)
                    {
                        // Initialize runs on every enable, also when parsing is already enabled;
                        // disabling leaves the reader as it is.
                        ar.Initialize();
                    }

                    _timer.IsEnabled = value;
                }
            }
        }

        #region Hand history

        /// <summary>
        /// Stores the hand of a hand-history file (a game line and the lines after it) and updates
        /// the statistics of its players; a tournament summary updates its stored tournament.
        /// </summary>
        public void ParseFTP(string fullPath, string[] lines)
        {
            Contract.Requires<ArgumentNullException>(lines != null, "lines");

            // Only the file name drives tourney and summary detection; the full path goes to the
            // real-money, user-name and seat-location lookups.
            string fileName = System.IO.Path.GetFileName(fullPath);

            try
            {
                Tourney tourney;
                // The result is ignored; a null tourney marks a ring game from here on, where
                // sitting-out seats are skipped and no tourney id is set.
                FullTiltHistory.TryCreateTourney(fileName, FullTiltNetwork.FTP_ID, out tourney);

                // Summary files never produce a hand, and without a tourney they are dropped.
                if (FullTiltHistory.IsSummaryFile(fileName))
                {
                    if (tourney != null)
                    {
                        ParseSummary(tourney, FullTiltHistory.ParseUserName(fullPath), lines);
                    }
                    return;
                }

                // A partial hand was joined midway, so its actions are incomplete.
                int i = Array.FindIndex(lines, FullTiltHistory.IsGameLine);
                // i is the index of the first game line, and every line after it is read as part
                // of that hand.
                if (i < 0 || FullTiltHistory.IsPartial(lines[i]))
                {
                    return;
                }

                // The play-money flag is the negation of the path's real-money test.
                HandAggregate handAggregate = ParseHandAggregate(lines[i], tourney,
                    !FullTiltHistory.IsRealMoneyTable(fullPath));
                Hand hand = handAggregate.Hand;
                // Profiles of the seated players, keyed by Player; its count becomes Numplayers
                // and its keys are renumbered into positions.
                var players = new Dictionary<Player, PlayerProfile>();

                // The button seat number; it stays 0 if no button line appears.
                int button = 0;
                bool summary = false;
                bool userWon = false;
                // The street of the actions being read; StreetState lines advance it.
                StreetState street = StreetState.Pocket;
                // Preflop the big blind is the bet to beat and counts as the first raise.
                float currentbet = hand.Bb;
                int raises = 1;

                // Starts on the line after the game line; the summary header switches the loop to
                // reading only pot, board and results.
                for (i++; i < lines.Length; i++)
                {
                    string line = lines[i];
                    string playerName, cards, action;
                    float amount, rake;
                    float? bet;
                    int seat;
                    StreetState newstreet;

                    // After the summary header only these four line kinds are matched, and any
                    // other line is ignored.
                    if (summary)
                    {
                        if (FullTiltHistory.TryParseTotalPotRake(line, out amount, out rake))
                        {
                            hand.Totalpot = amount;
                            hand.Rake = rake;
                        }
                        else if (FullTiltHistory.TryParseBoard(line, out cards))
                        {
                            hand.Board = cards;
                        }
                        else if (FullTiltHistory.TryParseHandResult(line, out playerName, out cards, out bet))
                        {
                            // A showdown result sets the hole cards and WTSD to 1, and adds its
                            // optional amount to Wonamt.
                            handAggregate.PlayersHand[playerName].Holecards = cards;
                            handAggregate.PlayersHand[playerName].WTSD = 1;
                            handAggregate.PlayersHand[playerName].Wonamt += bet ?? 0;
                        }
                        else if (FullTiltHistory.TryParseCollected(line, out playerName, out amount))
                        {
                            // Collected amounts add to what was already credited, so a player
                            // winning several pots gets their sum.
                            handAggregate.PlayersHand[playerName].Wonamt += amount;
                        }
                    }
                    else if (FullTiltHistory.IsSummaryHeader(line))
                    {
                        summary = true;
                    }
                    else if (FullTiltHistory.TryParsePlayerInfo(line, out seat, out playerName, out amount))
                    {
                        // As at PokerStars, a ring-game seat sitting out takes no part in the hand.
                        if (tourney == null && line.Contains("is sitting out"))
                        {
                            continue;
                        }

                        Player player = CreatePlayer(hand, playerName, seat, amount);
                        // A repeated player name makes Add throw, and the whole file is then
                        // reported through processError instead of stored.
                        handAggregate.PlayersHand.Add(playerName, player);
                        players.Add(player, GetOrCreatePlayerProfile(handAggregate, player));
                    }
                    else if (FullTiltHistory.TryParsePostAmount(line, out playerName, out amount))
                    {
                        // Blinds are the bet of the player's street-0 action.
                        handAggregate.PlayersHand[playerName].Actions[0].Bet = amount;
                    }
                    else if (FullTiltHistory.TryParseButtonSeat(line, out seat))
                    {
                        button = seat;
                    }
                    else if (FullTiltHistory.TryParseStreetState(line, out newstreet))
                    {
                        // A new street starts without a bet, so its first wager is a bet.
                        street = newstreet;
                        currentbet = 0;
                        raises = 0;
                    }
                    else if (FullTiltHistory.TryParsePlayerAction(line, out playerName, out action, out bet))
                    {
                        Player player = handAggregate.PlayersHand[playerName];
                        // Pads the list up to the current street, each id numbered by its index,
                        // so Actions[(int)street] exists even when the player did nothing on
                        // earlier streets.
                        while (player.Actions.Count <= (int)street)
                        {
                            player.Actions.Add(new StreetAction(new ActionId(FullTiltNetwork.FTP_ID,
                                hand.Id.Handid, playerName, player.Actions.Count)));
                        }

                        if (FullTiltHistory.IsAllIn(line))
                        {
                            // The street plus one, so 0 still means not all in.
                            player.Isallin = (int)street + 1;
                        }

                        // currentbet and raises are shared by all players on the street, so each
                        // action sees the level left by the one before it.
                        ParseAction(player.Actions[(int)street], action, bet, street, hand.Bb,
                            ref currentbet, ref raises);
                    }
                    else if (FullTiltHistory.TryParseDealtTo(line, out playerName, out cards) ||
                             FullTiltHistory.TryParseShows(line, out playerName, out cards))
                    {
                        // Shown cards overwrite dealt cards, and summary results later overwrite
                        // both.
                        handAggregate.PlayersHand[playerName].Holecards = cards;
                    }
                    else if (FullTiltHistory.TryParseWinner(line, out playerName) && playerName == UserName)
                    {
                        // Only a winner line naming the user sets the flag; other winners are
                        // ignored.
                        userWon = true;
                    }
                }

                // A hand is complete only with its summary; the client may still be writing it.
                if (!summary)
                {
                    return;
                }

                hand.Numplayers = players.Count;
                this.SetSeatLocations(FTPHudManager.GetSeatLocations(fullPath), false);
                // Seat n goes to the n-th seat location.
                UpdateSeats(players, 1);

                // Positions count from the first seat after the button, which comes last.
                int position = 1;
                // false sorts before true, so seats after the button come first; with button 3 and
                // seats 1–6, seats 4,5,6,1,2,3 get positions 1–6 and the button is last. Until
                // here Position held the seat number from CreatePlayer.
                foreach (Player player in players.Keys.OrderBy(p => p.Position <= button).ThenBy(p => p.Position).ToArray())
                {
                    player.Position = position++;
                }

                // Stats are updated only for hands with a summary, and only after positions are
                // renumbered.
                this.UpdateStats(handAggregate);

                if (userWon)
                {
                    OnUserWon();
                }
            }
            catch (Exception e)
            {
                // Any failure while parsing drops the hand and is reported instead of thrown, so
                // the queued work item ends normally.
                this.processError(e, fileName, lines);
            }
        }

        /// <summary>
        /// Reads the id, blinds, date and limit type from the game line alone; ParseFTP fills in
        /// the players and actions.
        /// </summary>
        private static HandAggregate ParseHandAggregate(string gameLine, Tourney tourney, bool isplay)
        {
            var handAggregate = new HandAggregate();
            Hand hand = handAggregate.Hand;
            handAggregate.Tourney = tourney;

            long handid;
            float sb, bb;
            // The TryParse results are ignored here.
            FullTiltHistory.TryParseGameId(gameLine, out handid);
            FullTiltHistory.TryParseBlinds(gameLine, out sb, out bb);

            hand.Id.Siteid = FullTiltNetwork.FTP_ID;
            hand.Id.Handid = handid;
            hand.Sb = sb;
            hand.Bb = bb;
            hand.Date = FullTiltHistory.ParseFTPDate(gameLine).ToUnixDateTime();
            hand.Limittype = GetLimitType(FullTiltHistory.GetBettingLimit(gameLine), isplay, tourney == null);

            if (tourney != null)
            {
                hand.Tourneyid = tourney.Id.Tourneyid;
                tourney.Startdate = hand.Date;
            }

            return handAggregate;
        }

        private static Player CreatePlayer(Hand hand, string playerName, int seat, float stack)
        {
            Player player = new Player();
            player.Id.Siteid = hand.Id.Siteid;
            player.Id.Handid = hand.Id.Handid;
            player.Id.Playerid = playerName;
            // Position holds the seat number until ParseFTP renumbers positions from the button.
            player.Position = seat;
            player.Stacksize = stack;

            // The street-0 action, which also holds the blinds.
            player.Actions.Add(new StreetAction(new ActionId(FullTiltNetwork.FTP_ID, hand.Id.Handid, playerName, 0)));
            return player;
        }

        /// <summary>
        /// Records one action on the player's action for the street. Raises are counted by level:
        /// a bet is 1, a raise 2, a 3-bet 3; calls and folds are recorded against the level faced.
        /// </summary>
        private static void ParseAction(StreetAction streetAction, string action, float? amount, StreetState street,
            float bigBlind, ref float currentbet, ref int raises)
        {
            // An action string matching no case leaves the action, currentbet and raises
            // unchanged.
            switch (action)
            {
                case "folds":
                    // A big blind folding before acting is counted with the bet after.
                    if (street == StreetState.Pocket && streetAction.Numactions == 0 && streetAction.Bet == bigBlind)
                    {
                        streetAction.Fold = 1;
                    }
                    else
                    {
                        // Preflop with only the big blind posted, raises is 1, so a fold is level
                        // 2; after one raise (raises 2) it is 3; levels stop at 5.
                        streetAction.Fold = Math.Min(raises + 1, 5);
                    }
                    // Foldamt is the bet the player faced.
                    streetAction.Foldamt = currentbet;
                    streetAction.Numactions++;
                    break;

                case "checks":
                    streetAction.Ch = 1;
                    streetAction.Numactions = 1;
                    break;

                case "calls":
                    // Preflop raises starts at 1, so calling the big blind goes to Callbet; with
                    // raises 0 only the action count grows.
                    if (raises == 1)
                    {
                        streetAction.Callbet = amount.Value;
                    }
                    else if (raises == 2)
                    {
                        streetAction.Callraise = amount.Value;
                    }
                    else if (raises == 3)
                    {
                        streetAction.Call3b = amount.Value;
                    }
                    else if (raises > 3)
                    {
                        // Calls at level 4 and above add up in Call4b.
                        streetAction.Call4b = (streetAction.Call4b ?? 0) + amount.Value;
                    }
                    streetAction.Numactions++;
                    break;

                case "bets":
                    streetAction.Bet = amount.Value;
                    currentbet = amount.Value;
                    // A bet resets the level to 1, so the next raise is recorded as Raise.
                    raises = 1;
                    streetAction.Numactions++;
                    break;

                case "raises to":
                    // Preflop trace: raises starts at 1, so the first raise goes to Raise and
                    // raises becomes 2, a re-raise goes to Tb and raises becomes 3, and any
                    // further raise adds into Fb.
                    if (raises <= 1)
                    {
                        streetAction.Raise = amount.Value;
                    }
                    else if (raises == 2)
                    {
                        streetAction.Tb = amount.Value;
                    }
                    else
                    {
                        streetAction.Fb = (streetAction.Fb ?? 0) + amount.Value;
                    }
                    currentbet = amount.Value;
                    raises++;
                    streetAction.Numactions++;
                    break;
            }
        }

        /// <summary>
        /// Sets the buy-in chips, entries, and the user's place and winnings of a tournament summary
        /// on the tournament stored with its hands.
        /// </summary>
        private void ParseSummary(Tourney tourney, string userName, string[] lines)
        {
            // The tourney parsed from the file name only supplies the id; values are written on
            // the stored record, and a summary read before its tournament is stored is dropped.
            Tourney stored = Provider.GetById<TourneyId, Tourney>(tourney.Id);
            if (stored == null)
            {
                return;
            }

            foreach (string line in lines)
            {
                int value;
                float? winnings;

                // Each line is matched against the patterns in order, and the first match wins.
                if (FullTiltHistory.TryParseBuyInChips(line, out value))
                {
                    stored.Chips = value;
                }
                else if (FullTiltHistory.TryParseTourneyEntries(line, out value))
                {
                    stored.Tourneysize = value;
                }
                else if (FullTiltHistory.TryParsePlaceWinnings(line, userName, out value, out winnings))
                {
                    // Only the place line for userName, taken from the file's path, sets the
                    // place, the winnings and the user's id.
                    stored.Place = value;
                    stored.Mywinnings = winnings;
                    stored.Myplayerid = userName;
                }
            }

            // The record is written back even when no line matched.
            Provider.Update(stored);
        }

        private void processError(Exception e, string fileName, string[] lines)
        {
            e.Data["fileName"] = fileName;
            // Hole cards are masked before the history goes into the report.
            e.Data["handHistory"] = FullTiltHistory.StripHoleCardInfo(String.Join(Environment.NewLine, lines));
            ReportError(e);
        }

        private void ReportError(Exception e)
        {
            // With no notice manager the error is dropped.
            NoticeManager m = Room.Network.NoticeManager;
            if (m != null)
            {
                m.AddErrorReport(e);
            }
        }

        #endregion Hand history

        #region Dealer chat

        private void AutoRead()
        {
            try
            {
                string msg;

                // The lock keeps a tick apart from a change of IsParseEnabled or from Dispose, so
                // the reader isn't read while it is being initialized or disposed.
                lock (_timer)
                {
                    // Parsing may have been turned off after this tick was queued.
                    if (!_timer.IsEnabled)
                    {
                        return;
                    }

                    // Only the read is locked; parsing runs after the lock is released, so it
                    // doesn't hold up enabling or disposing.
                    msg = ar.GetDealerMessage();
                }

                if (msg == "err")
                {
                    // The window is gone.
                    IsParseAvailable = false;
                    // Setting IsParseEnabled stops the timer under the lock.
                    IsParseEnabled = false;
                }
                else if (!String.IsNullOrEmpty(msg))
                {
                    // PlayerList stays locked across all lines of the message, so other users of
                    // the lock see it only between messages.
                    using (PlayerList.GetLock())
                    {
                        // A message may hold several chat lines; they are split on CRLF or LF,
                        // blank lines are dropped, and the rest are parsed in order.
                        foreach (string line in msg.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            ParseDealerMessage(line);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Reported with the reader's backlog, its dealt cards masked; the timer keeps running.
                e.Data["Backlog"] = FullTiltDealer.StripHoleCardInfo(ar.ToString());
                ReportError(e);
            }
        }

        private void ParseDealerMessage(string msg)
        {
            string playerName, action, cards;
            decimal? amount;
            StreetState state;

            // A new hand resets the calculator, the player list, the street and the big-blind
            // tracking, and the line carries nothing else.
            if (FullTiltDealer.IsStartOfNewHand(msg))
            {
                firsthand = true;
                Calculator.Reset();
                PlayerList.Clear();
                myStateAutoRead = StreetState.Pocket;
                bbplayer = String.Empty;
                return;
            }

            // Lines before the first hand belong to an unknown hand; a small-blind post opens one.
            firsthand |= FullTiltDealer.IsPlayerAction(msg);
            if (!firsthand)
            {
                return;
            }

            if (FullTiltDealer.TryParsePlayerAction(msg, out playerName, out action, out amount))
            {
                PokerPlayer player;
                // Players are added to the list the first time they act.
                if (!PlayerList.TryGetValue(playerName, out player))
                {
                    player = new PokerPlayer(playerName, 0);
                    PlayerList.Add(player);
                }

                if (action == "folds")
                {
                    // Only opponents' folds are counted.
                    if (playerName != UserName)
                    {
                        // Folds are counted against the street the chat is on; a fold on any other
                        // street matches none of these counters.
                        if (myStateAutoRead == StreetState.Pocket)
                        {
                            Calculator.Folds.PocketFolds++;
                        }
                        else if (myStateAutoRead == StreetState.Flop)
                        {
                            Calculator.Folds.FlopFolds++;
                        }
                        else if (myStateAutoRead == StreetState.Turn)
                        {
                            Calculator.Folds.TurnFolds++;
                        }

                        // A big blind who folds did act, so the no-option flag is cleared and
                        // bbplayer is forgotten.
                        if (playerName == bbplayer)
                        {
                            Calculator.BBNoOptionFold = false;
                            bbplayer = String.Empty;
                        }
                    }
                }
                else
                {
                    // A raise gives the player's new total for the street; bets, calls and blinds add.
                    decimal bet = amount ?? 0;
                    // A player who posts a big blind of 2 (Bets 2) and then "raises to" 6 has Bets
                    // 6; calling 4 instead gives 2 + 4 = 6.
                    player.Bets[myStateAutoRead] = action == "raises to" ? bet : player.Bets[myStateAutoRead] + bet;

                    // Big-blind posts are the actions whose text contains "big blind".
                    if (action.Contains("big blind"))
                    {
                        bbplayer = playerName;
                        bigblindamt = bet;
                    }

                    // The pot sums every listed player's bets over all streets, so a player
                    // removed by standing up drops out of it.
                    Calculator.PotSize = PlayerList.Sum(p => p.Bets.Values.Sum());
                    decimal myBet = PlayerList.ContainsKey(UserName) ? PlayerList[UserName].Bets[myStateAutoRead] : 0;
                    // With a highest bet of 6 this street and 2 from the user, ToCall is 4; a user
                    // not in the list counts as 0.
                    Calculator.ToCall = PlayerList.Max(p => p.Bets[myStateAutoRead]) - myBet;
                }
            }
            else if (FullTiltDealer.TryParsePocketCards(msg, out cards))
            {
                // Pocket cards mark the preflop street.
                myStateAutoRead = StreetState.Pocket;
                putDealerCards(cards, myStateAutoRead);
            }
            else if (FullTiltDealer.TryParseCommunityCards(msg, out state, out cards))
            {
                // Nothing is to call at the start of a street.
                Calculator.ToCall = null;
                myStateAutoRead = state;

                if (state == StreetState.Flop)
                {
                    // A big blind who only posted had no option to fold.
                    if (bbplayer != UserName && PlayerList.ContainsKey(bbplayer) &&
                        PlayerList[bbplayer].Bets[StreetState.Pocket] == bigblindamt)
                    {
                        // With a big blind of 2 and everyone limping, the big blind's preflop
                        // total is still 2 on the flop, so the flag is set; had that player raised
                        // to 6 it would not be.
                        Calculator.BBNoOptionFold = true;
                    }

                    // Opponents are everyone listed when the flop comes, minus the user when the
                    // user is listed.
                    Calculator.NumberOfOpponents = PlayerList.Count - (PlayerList.ContainsKey(UserName) ? 1 : 0);
                }

                putDealerCards(cards, state);
            }
            else if (FullTiltDealer.TryParsePlayerStandsUp(msg, out playerName))
            {
                PokerPlayer player;
                if (PlayerList.TryGetValue(playerName, out player))
                {
                    // A stand-up removes the player, so later pot and to-call sums no longer
                    // include that player's bets.
                    PlayerList.Remove(player);
                }
            }
        }

        #endregion Dealer chat

        #region Static Methods

        internal static bool TryCreate(FullTiltPokerRoom room, IntPtr windowHandle, out FullTiltPokerTable table)
        {
            Contract.Requires<ArgumentException>(windowHandle != IntPtr.Zero);

            // On success the new table takes this reader.
            AutoRead reader = new ClipboardAutoRead(windowHandle);

            // No table owns the reader when creation fails.
            bool success = TryCreate(room, reader, out table);
            if (!success)
            {
                ((IDisposable)reader).Dispose();
            }

            return success;
        }

        internal static bool TryCreate(FullTiltPokerRoom room, AutoRead source, out FullTiltPokerTable table)
        {
            Contract.Requires<ArgumentNullException>(source != null, "source");

            // The title yields the logged-in user, the real-money and tourney flags, and the table
            // name.
            string title = source.GetTitle();
            string userName;
            // "err" is the reader's failure marker.
            if (title == "err" || !FullTiltDealer.TryParseLoggedInAs(title, out userName))
            {
                table = null;
                return false;
            }

            // The full title becomes the table name, and the base class also gets its normalized
            // form.
            table = new FullTiltPokerTable(room, source, FullTiltDealer.IsRealMoney(title),
                FullTiltDealer.IsTourney(title), userName, title);
            return true;
        }

        #endregion Static Methods

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!_disposed)
            {
                _disposed = true;

                // Under the timer lock, so no poll reads from the reader meanwhile.
                var disposable = ar as IDisposable;
                // With disposing false only the flag is set and the reader is left alone.
                if (disposing && disposable != null)
                {
                    lock (_timer)
                    {
                        // Monitor locks are reentrant, so IsParseEnabled taking _timer again here
                        // doesn't block.
                        IsParseAvailable = false;
                        IsParseEnabled = false;
                        disposable.Dispose();
                    }
                }
            }
        }
    }
}
