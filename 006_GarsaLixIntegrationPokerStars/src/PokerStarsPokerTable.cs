/*
 * Turns PokerStars data into per-table statistics along two paths. ParsePS walks a saved hand
 * history line by line: the game header, the button line, the seat lines, blind posts, actions
 * street by street, then the summary. It builds a HandAggregate for each hand and passes it to
 * UpdateStats. For live play, TryCreate reads the window title to get the logged-in user and the
 * table type, and the constructor wraps the reader and sets up a 200 ms timer that feeds dealer
 * messages to the companion parser. IsParseEnabled switches that timer on and off, and the timer
 * also serves as the lock for every read of the reader.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using System.Security.Permissions;
using System.Text;

using GarsaLix.Collections;
using GarsaLix.DataTransfer;
using GarsaLix.Linq;
using GarsaLix.Notices;

namespace GarsaLix.Integration.PokerStars
{
    /// <summary>
    /// Poker table of the PokerStars client; parses hand histories and dealer messages.
    /// </summary>
    public partial class PokerStarsPokerTable : PokerTable
    {
        #region Fields

        /// <summary>
        /// Path of the hand history log; the dealer parser reads the user's hole cards from it by
        /// hand number.
        /// </summary>
        private string logfilePS;

        /// <summary>
        /// Number of the hand in progress, taken from the last hand-id dealer line and used for
        /// that hole-card lookup.
        /// </summary>
        private long handnumberPS = 0;
        /// <summary>
        /// Always the BacklogAutoRead wrapper built in the constructor; Initialize and
        /// GetDealerMessage are called on it only under the lock on _timer.
        /// </summary>
        private AutoRead ar;
        /// <summary>
        /// Set by the first hand-id line and never cleared afterwards; until then the dealer parser
        /// ignores every other message.
        /// </summary>
        private bool firsthand;

        /// <summary>
        /// Street the live parser thinks is being played; it indexes each player's Bets.
        /// </summary>
        private StreetState myStateAutoRead = StreetState.Pocket;
        /// <summary>
        /// Together with bbplayer, this records the big blind amount and its poster, which decide
        /// BBNoOptionFold when the flop arrives.
        /// </summary>
        private decimal bigblindamt = 0;
        /// <summary>
        /// Fires AutoRead every 200 ms and is also the lock object used by IsParseEnabled, AutoRead
        /// and Dispose.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Guards Dispose so the reader is released at most once.
        /// </summary>
        private bool _disposed = false;
        string bbplayer = String.Empty;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Private: tables are built only through TryCreate, after a user name has been found in
        /// the window title.
        /// </summary>
        private PokerStarsPokerTable(PokerStarsRoom room, AutoRead ar, bool isRealMoney, bool isTournament,
            string logFile, string userName, string tableName)
            : base(room, isRealMoney, isTournament, tableName, PokerStarsDealer.NormalizeTableName(tableName), userName)
        {
            // The wrapper is what gets read, reset and disposed; Handle is taken from the
            // unwrapped reader.
            this.ar = new BacklogAutoRead(ar);

            this.Name = tableName;
            this.Handle = ar.Handle;
            _timer = new Timer(
                String.Format(CultureInfo.InvariantCulture, "PokerStars reader timer for {0}", this.Name));
            // 200 ms expressed in ticks: 200 × 10,000 = 2,000,000.
            _timer.Interval = new TimeSpan(200 * TimeSpan.TicksPerMillisecond);
            _timer.Elapsed += (s, e) => this.AutoRead();
            // Real-money tables need a license and start with parsing unavailable; play-money
            // tables can be parsed without one.
            IsLicenseRequired = isRealMoney;
            IsParseAvailable = !isRealMoney;
            UserName = userName;
            this.logfilePS = logFile;
        }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets a value indicating whether parsing is enabled.
        /// </summary>
        /// <value>
        /// 	<pre>True</pre> if parsing is enabled; otherwise, <pre>false</pre>.
        /// </value>
        public override bool IsParseEnabled
        {
            get
            {
                return _timer.IsEnabled;
            }
            set
            {
                lock (_timer)
                {
                    if (value)
                    {
                        // The reader is reset before the timer is enabled, under the same lock
                        // that AutoRead takes, so the first tick sees a reader that has already
                        // been initialized.
                        ar.Initialize();
                    }

                    _timer.IsEnabled = value;
                }
            }
        }

        #endregion Properties

        #region Methods

        // Public Methods (1)

        /// <summary>
        /// Parses a hand history file and updates the statistics.
        /// </summary>
        /// <param name="fullPath">The full path of the hand history file.</param>
        /// <param name="handHistory">The hand history.</param>
        /// <exception cref="System.ArgumentNullException"><pre>handHistory</pre> is <pre>null</pre>.</exception>
        public void ParsePS(string fullPath, string[] handHistory)
        {
            Contract.Requires<ArgumentNullException>(handHistory != null, "handHistory");

            // The tournament id, buy-in and real-money flag all come from the file name, not from
            // the contents.
            string fileName = System.IO.Path.GetFileName(fullPath);

            // Template hand that is cloned for each game in the file, so the site and tournament
            // ids set here carry into every hand.
            Hand hand = new Hand();
            hand.Id.Siteid = PokerStarsNetwork.PokerStarsId;

            // One try block spans the whole file, so any exception stops parsing of the remaining
            // hands. A hand reaches UpdateStats only after its summary has been read.
            try
            {
                Tourney tourney = ParseTourneyInfo(fileName, PokerStarsNetwork.PokerStarsId);
                if (tourney != null)
                {
                    hand.Tourneyid = tourney.Id.Tourneyid;
                }

                // Any file without a tournament id counts as a ring game; this flag reaches
                // GetLimitType as its isring argument.
                bool isrealmoney = (tourney == null);
                bool isplay = !PokerStarsHistory.IsRealMoney(fileName);
                // The body advances i as it consumes lines; the loop's own i++ then steps past the
                // blank line that ends each summary.
                for (int i = 0; i < handHistory.Length; i++)
                {
                    if (PokerStarsHistory.IsGameLine(handHistory[i]))
                    {
                        HandAggregate handAggregate = ParseHandAggregate(hand, tourney, isrealmoney, isplay,
                            handHistory[i]);

                        // The line after the game header gives the button seat; the result of the
                        // parse is not checked.
                        i++;
                        Int32 buttonseatNorm;
                        PokerStarsHistory.TryParseButtonSeat(handHistory[i], out buttonseatNorm);

                        i++;
                        Int32 totalseatcount = 0; /* total seat count */
                        // Counts the kept players whose seat number is above the button's.
                        Int32 seatcountMtButton = 0;
                        // The button's place among the kept players, counted from 1, rather than
                        // its seat number.
                        Int32 buttonseat = 0;

                        // ensure no old players
                        handAggregate.PlayersHand.Clear();

                        Dictionary<Player, PlayerProfile> players = new Dictionary<Player, PlayerProfile>();
                        // In ring games, sitting-out players are neither counted nor added; in
                        // tournaments every seat line is kept.
                        while (PokerStarsHistory.IsSeatLine(handHistory[i]))
                        {
                            // if pay money or tournament
                            if ((handAggregate.Tourney != null) || !PokerStarsHistory.IsSittingOut(handHistory[i]))
                            {
                                totalseatcount++;
                                var player = ParsePlayer(handAggregate, handHistory[i]);

                                Int32 position = player.Position;
                                if (position > buttonseatNorm)
                                {
                                    seatcountMtButton++;
                                }
                                else if (position == buttonseatNorm)
                                {
                                    buttonseat = totalseatcount;
                                }
                                handAggregate.PlayersHand.Add(player.Id.Playerid, player);

                                var profile = GetOrCreatePlayerProfile(handAggregate, player);
                                players.Add(player, profile);
                            }
                            i++;
                        }

                        handAggregate.Hand.Numplayers = totalseatcount;
                        // Seat locations and seats are set while Position still holds the raw seat
                        // number; normalization comes afterwards.
                        this.SetSeatLocations(PSHudManager.GetSeatLocations(fullPath), false);
                        
                        int handPosition = 1;
                        UpdateSeats(players, handPosition);
                        NormalizePlayerPositions(handAggregate.PlayersHand.Values, totalseatcount, seatcountMtButton,
                            buttonseat);

                        string playerName;
                        string holecards;
                        float collectAmount;
                        float totalPot;
                        float rake;
                        string board;

                        // parse blinds
                        float bb;
                        // Each posting line writes the posted amount into the poster's preflop
                        // placeholder Bet; a second post by the same player overwrites the first.
                        while (PokerStarsHistory.TryParseBlinds(handHistory[i], out playerName, out bb))
                        {
                            handAggregate.PlayersHand[playerName].Actions[0].Bet = bb;
                            i++;
                        }

                        // Preflop, the big blind counts as the first bet, so raises starts at 1
                        // and the first raise is stored in Raise, just as after a postflop bet.
                        float currentbet = handAggregate.Hand.Bb;
                        int raises = 1;

                        // for each betting round
                        StreetState street = StreetState.Pocket;
                        // Runs until the summary header. If the header never comes, indexing past
                        // the array throws IndexOutOfRangeException and the hand is dropped.
                        for (; !PokerStarsHistory.IsSummaryHeader(handHistory[i]); i++)
                        {
                            StreetState newstreet;
                            float? amt;
                            string action;

                            // A new street resets the bet level and the raise count to zero, so a
                            // first bet then sets raises to 1.
                            if (PokerStarsHistory.TryParseStreetState(handHistory[i], out newstreet))
                            {
                                currentbet = 0;
                                raises = 0;
                                street = newstreet;
                            }
                            else if (PokerStarsHistory.TryParsePlayerAction(handHistory[i], out playerName,
                                out action, out amt))
                            {
                                // Only one entry is appended, so it lands at index (int)street
                                // only if the player has an entry for every earlier street.
                                // Otherwise the lookup below throws and the line is skipped.
                                if (street != StreetState.Pocket &&
                                    handAggregate.PlayersHand[playerName].Actions.Count <= (int)street)
                                {
                                    // create the action for this street
                                    handAggregate.PlayersHand[playerName].Actions.Add(
                                        new StreetAction(new ActionId(PokerStarsNetwork.PokerStarsId,
                                            handAggregate.Hand.Id.Handid, playerName, (int)street)));
                                }

                                StreetAction streetAction;
                                try
                                {
                                    streetAction = handAggregate.PlayersHand[playerName].Actions[(int)street];
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    // all-in players don't re-act
                                    continue;
                                }

                                if (PokerStarsHistory.IsAllIn(handHistory[i]))
                                {
                                    // Records the street of the all-in as (int)street + 1; a later
                                    // all-in line overwrites it.
                                    handAggregate.PlayersHand[playerName].Isallin = (int)street + 1;
                                }

                                switch (action)
                                {
                                    case "folds":
                                        // NOTE: Due to a PokerStars bug, big blinds can stack fold on the
                                        // preflop betting round. Setting Fold = Street (definition) + 1
                                        // makes BB stack folds be counted with the bet after. BB
                                        // check/fold on the preflop will still count as
                                        // street (definition) + 2.
                                        if (street == StreetState.Pocket && streetAction.Numactions == 0 &&
                                            streetAction.Bet == handAggregate.Hand.Bb)
                                        {
                                            streetAction.Fold = 1;
                                        }
                                        else
                                        {
                                            // Outside the big blind case, Fold is raises + 1
                                            // capped at 5. Facing a bet (raises 1) gives 2, facing
                                            // a raise gives 3, facing a three-bet gives 4, and
                                            // anything higher gives 5.
                                            if (raises >= 4)
                                            {
                                                streetAction.Fold = 5;
                                            }
                                            else
                                            {
                                                streetAction.Fold = raises + 1;
                                            }
                                        }

                                        // Foldamt is the bet level the player faced, that is, the
                                        // last bet or raise-to amount.
                                        streetAction.Foldamt = currentbet;
                                        streetAction.Numactions++;
                                        continue;
                                    case "checks":
                                        streetAction.Ch = 1;
                                        // Set to 1 rather than incremented.
                                        streetAction.Numactions = 1;
                                        continue;

                                    case "calls":
                                        ParseCallAmount(amt.Value, raises, streetAction);
                                        streetAction.Numactions++;
                                        continue;

                                    case "bets":
                                        float bet = amt.Value;
                                        streetAction.Bet = bet;
                                        currentbet = bet;
                                        // A bet restarts the raise count at 1, so the next raise
                                        // on this street is stored as Raise.
                                        raises = 1;
                                        streetAction.Numactions++;
                                        continue;

                                    case "raises":
                                        float raise = amt.Value;
                                        // A raise is stored by raise count: 1 goes to Raise, 2 to
                                        // Tb, and 3 or more is added into Fb. With raises at 0, no
                                        // amount is stored, but the counters still advance.
                                        if (raises == 1)
                                        {
                                            streetAction.Raise = raise;
                                        }
                                        else
                                        {
                                            if (raises == 2)
                                            {
                                                streetAction.Tb = raise;
                                            }
                                            else if (raises > 2)
                                            {
                                                streetAction.Fb = (streetAction.Fb ?? 0) + raise;
                                            }
                                        }

                                        currentbet = raise;
                                        raises++;
                                        streetAction.Numactions++;
                                        continue;
                                }
                            }
                            else if (street == StreetState.Pocket &&
                                     PokerStarsHistory.TryParseDealtTo(handHistory[i], out playerName, out holecards))
                            {
                                // Accepted only before the flop; later dealt-to lines fall through
                                // to the remaining checks.
                                handAggregate.PlayersHand[playerName].Holecards = holecards;
                            }
                            else if (PokerStarsHistory.TryParseCollected(handHistory[i], out playerName,
                                out collectAmount))
                            {
                                // Added rather than set, so a player who collects from several
                                // pots gets the total.
                                handAggregate.PlayersHand[playerName].Wonamt += collectAmount;
                            }
                            else if (PokerStarsHistory.TryParseShows(handHistory[i], out playerName, out holecards))
                            {
                                handAggregate.PlayersHand[playerName].Holecards = holecards;
                            }
                        }

                        i++;   // i is at summary section

                        // parse showdown/muck results
                        for (; (i < handHistory.Length) && !String.IsNullOrEmpty(handHistory[i]); i++)
                        {
                            // Every summary result line counts as going to showdown, and its cards
                            // overwrite any cards shown earlier.
                            if (PokerStarsHistory.TryParsePlayerResult(handHistory[i], out playerName, out holecards))
                            {
                                handAggregate.PlayersHand[playerName].Holecards = holecards;
                                handAggregate.PlayersHand[playerName].WTSD = 1;

                                string winner;

                                // OnUserWon fires once for each result line that names the user as
                                // the winner.
                                if (PokerStarsHistory.TryParseWinner(handHistory[i], out winner) && winner == UserName)
                                {
                                    OnUserWon();
                                }
                            }
                            else if(PokerStarsHistory.TryParseTotalPotRake(handHistory[i], out totalPot, out rake))
                            {
                                handAggregate.Hand.Totalpot = totalPot;
                                handAggregate.Hand.Rake = rake;
                            }
                            else if (PokerStarsHistory.TryParseBoard(handHistory[i], out board))
                            {
                                handAggregate.Hand.Board = board;
                            }
                        }

                        // Reached only after the summary loop, so each complete hand is saved
                        // exactly once.
                        this.UpdateStats(handAggregate);
                    }
                }
            }
            catch (IndexOutOfRangeException)
            {
                // the history ended unexpectedly; stop parsing
            }
            catch (Exception e)
            {
                this.processError(e, fileName, handHistory);
            }
        }

        /// <summary>
        /// Stores a call under the bet level it answered, chosen by raise count: 1 goes to Callbet,
        /// 2 to Callraise, 3 to Call3b, and above 3 is added into Call4b. A count of 0 stores
        /// nothing.
        /// </summary>
        private static void ParseCallAmount(float callamt, int countRaise, StreetAction streetAction)
        {
            Contract.Requires<ArgumentNullException>(streetAction != null, "streetAction");

            if (countRaise == 1)
            {
                streetAction.Callbet = callamt;
            }
            else if (countRaise == 2)
            {
                streetAction.Callraise = callamt;
            }
            else if (countRaise == 3)
            {
                streetAction.Call3b = callamt;
            }
            else if (countRaise > 3)
            {
                streetAction.Call4b = (streetAction.Call4b ?? 0) + callamt;
            }
        }

        /// <summary>
        /// Builds the per-hand aggregate from the game header line: limit type, hand id, blinds and
        /// date. None of the parse results are checked.
        /// </summary>
        private static HandAggregate ParseHandAggregate(Hand hschemaFilenameInfo, Tourney tschema, bool isring,
            bool isplay, string historyLine)
        {
            HandAggregate handAggregate = new HandAggregate();

            // Cloned so that hands from one file do not share a Hand object.
            handAggregate.Hand = (Hand)hschemaFilenameInfo.Clone();
            handAggregate.Tourney = tschema;

            // get limit type
            handAggregate.Hand.Limittype = GetLimitType(historyLine, isplay, isring);

            // get game specific id
            long handid;
            PokerStarsHistory.TryParseGameId(historyLine, out handid);
            handAggregate.Hand.Id.Handid = handid;

            // get sb/bb values
            float sb, bb;
            PokerStarsHistory.TryParseSmallBigBlinds(historyLine, out sb, out bb);
            handAggregate.Hand.Sb = sb;
            handAggregate.Hand.Bb = bb;

            // get date info
            DateTime time;
            PokerStarsHistory.TryParseDateTime(historyLine, out time);
            handAggregate.Hand.Date = time.ToUnixDateTime();

            // set tourney start date
            if (tschema != null)
            {
                // Every hand in the file shares one Tourney instance, so its Startdate ends up as
                // the date of the hand parsed last.
                handAggregate.Tourney.Startdate = handAggregate.Hand.Date;
            }

            return handAggregate;
        }

        /// <summary>
        /// Builds a player from a seat line, with the raw seat number as Position. It also adds the
        /// preflop placeholder action at index 0, which blind and preflop lines write into.
        /// </summary>
        private static Player ParsePlayer(HandAggregate handAgg, string line)
        {
            String playerName;
            int seat;
            float stack;

            PokerStarsHistory.TryParsePlayer(line, 
                out playerName, out seat, out stack);

            // set player specific data
            Player playerHhschema = new Player();
            playerHhschema.Id.Siteid = handAgg.Hand.Id.Siteid;
            playerHhschema.Id.Playerid = playerName;
            playerHhschema.Position = seat;
            playerHhschema.Stacksize = stack;
            playerHhschema.Id.Handid = handAgg.Hand.Id.Handid;

            // create a placeholder action for start street
            playerHhschema.Actions.Add(new StreetAction(
                new ActionId(PokerStarsNetwork.PokerStarsId, handAgg.Hand.Id.Handid, playerName, (int)0)));

            return playerHhschema;
        }

        /// <summary>
        /// Returns null when the file name has no tournament id, which ParsePS treats as a ring
        /// game. Buy-in and fee are filled in only if they parse.
        /// </summary>
        private static Tourney ParseTourneyInfo(string fileName, int siteId)
        {
            long tourneyId;

            Tourney output = null;

            if (PokerStarsHistory.TryParseTourneyId(fileName, out tourneyId))
            {
                output = new Tourney();
                output.Id.Tourneyid = tourneyId;
                output.Id.Siteid = siteId;

                // for tournaments
                float buyin, fee;
                if (PokerStarsHistory.TryParseTourneyInfo(fileName, out buyin, out fee))
                {
                    output.Tourneybuyin = buyin;
                    output.Tourneyfee = fee;
                }
            }

            return output;
        }

        /// <summary>
        /// Renumbers positions so that counting starts after the button. With six players in seats
        /// 1–6 and 4 passed as the last argument (seatcountMtButton 2), seat 5 becomes 5 − (6 − 2)
        /// = 1, seat 6 becomes 2, seat 1 becomes 1 + 2 = 3, and so on up to seat 4, which becomes
        /// 6. The button therefore gets the highest number.
        /// </summary>
        private static void NormalizePlayerPositions(IEnumerable<Player> players, Int32 totalseatcount,
            Int32 seatcountMtButton, Int32 buttonseatNorm)
        {
            //NOTE: must do positions adjustments here since we need button position

            foreach (Player player in players)
            {
                if (player.Position > buttonseatNorm)
                {
                    player.Position -= (totalseatcount - seatcountMtButton);
                }
                else
                {
                    player.Position += seatcountMtButton;
                }
            }
        }

        #endregion Methods

        #region Static Methods

        /// <summary>
        /// Gets the type of the betting limit.
        /// </summary>
        /// <param name="limitText">The limit text.</param>
        /// <returns>BettingLimit.</returns>
        internal static BettingLimit GetBettingLimit(string limitText)
        {
            // Checked in this order; text that matches none of the three defaults to NoLimit.
            if (limitText.Contains("No Limit"))
            {
                return BettingLimit.NoLimit;
            }

            if (limitText.Contains("Pot Limit"))
            {
                return BettingLimit.PotLimit;
            }

            if (limitText.Contains("Hold'em Limit"))
            {
                return BettingLimit.FixedLimit;
            }

            return BettingLimit.NoLimit;
        }

        /// <summary>
        /// Gets the typecode for PokerTracker.
        /// </summary>
        /// <param name="limitText">The limit text.</param>
        /// <param name="isplay">if set to <c>true</c> [isplay].</param>
        /// <param name="isring">if set to <c>true</c> [isring].</param>
        /// <returns>System.Int32.</returns>
        internal static Int32 GetLimitType(string limitText, bool isplay, bool isring)
        {
            // Maps the header text to a BettingLimit and passes it, with both flags, to the other
            // GetLimitType overload.
            return GetLimitType(GetBettingLimit(limitText), isplay, isring);
        }

        #endregion Static Methods

        #region Methods

        /// <summary>
        /// Attaches the file name and the whole history to the exception's Data, skipping null
        /// lines and passing Dealt to lines through StripHoleCardInfo. It then files the report
        /// with the network's NoticeManager when there is one.
        /// </summary>
        private void processError(Exception e, string fileName, string[] handHistory)
        {
            Contract.Requires<ArgumentNullException>(e != null, "e");

            StringBuilder sb = new StringBuilder();

            e.Data.Add("fileName", fileName);

            foreach (string handHistoryLine in handHistory)
            {
                if (handHistoryLine != null)
                {
                    if (handHistoryLine.StartsWith("Dealt to", false, PokerStarsRoom.Culture))
                    {
                        sb.AppendLine(PokerStarsHistory.StripHoleCardInfo(handHistoryLine));
                    }
                    else
                    {
                        sb.AppendLine(handHistoryLine);
                    }
                }
            }

            // Stored as the StringBuilder object itself, not as a string.
            e.Data.Add("handHistory", sb);

            NoticeManager m = Room.Network.NoticeManager;
            if (m != null)
            {
                m.AddErrorReport(e);
            }
        }

        #endregion Methods
        #region Static Methods

        /// <summary>
        /// Builds a table for a client window that is read through a clipboard reader. If creation
        /// fails, the reader is disposed here because no table took ownership of it.
        /// </summary>
        internal static bool TryCreate(PokerStarsRoom room, IntPtr windowHandle, string logFile,
            out PokerStarsPokerTable table)
        {
            Contract.Requires<ArgumentException>(windowHandle != IntPtr.Zero);
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(logFile));

            AutoRead reader = new ClipboardAutoRead(windowHandle);

            bool success = TryCreate(room, reader, logFile, true, out table);
            if (!success)
            {
                var disposable = reader as IDisposable;
                if (disposable != null) 
                    disposable.Dispose();
            }

            return success;
        }

        static bool TryCreate(PokerStarsRoom room, AutoRead source, string logFile, bool enableHud,
            out PokerStarsPokerTable table)
        {
            Contract.Requires<ArgumentNullException>(source != null, "source");
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(logFile));

            // A title of "err" means the read failed; a title without a logged-in user name also
            // fails creation.
            string title = source.GetTitle();
            if (title == "err")
            {
                table = null;
                return false;
            }
            string userName;
            if (!PokerStarsDealer.TryParseLoggedInAs(title, out userName))
            {
                table = null;
                return false;
            }

            // The tournament and real-money flags are also read from the title.
            bool isTourney = PokerStarsDealer.IsTourney(title);
            bool isRealMoney = PokerStarsDealer.IsRealMoney(title);

            // The window title doubles as the table name.
            table = new PokerStarsPokerTable(room, source, isRealMoney, isTourney, logFile, userName, title);
            return true;
        }
        #endregion
    }
}
