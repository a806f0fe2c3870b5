/*
 * Writes hand-history files in the client's text format into a PokerStarsSite folder and checks
 * what the shared provider then holds. A watching PlayerHistory picks up play-money files: it
 * stores only each file's last hand, raises the table's UserWon and fills the seats' profiles, and
 * it skips real-money files while unregistered. ParsePS, called directly, stores currencies, every
 * preflop raise level and tournament buy-ins.
 */
using System;
using System.Linq;
using System.Threading;
using GarsaLix.DataTransfer;
using GarsaLix.Integration;
using GarsaLix.Integration.PokerStars;
using Xunit;

namespace GarsaLix.Tests.PokerStars
{
    // Hand-history files in the client's format, written into the folder PlayerHistory watches.
    public class HandHistoryImportTests : IDisposable
    {
        /// <summary>
        /// The limit type under which hands from the play-money no-limit file are looked up;
        /// real-money hands are looked up under 0.
        /// </summary>
        const int PlayNoLimitRing = 6;
        readonly PokerStarsSite _site = new PokerStarsSite();
        /// <summary>
        /// Appended to every player name, so rows stored by other tests or runs in the shared
        /// provider are never found.
        /// </summary>
        readonly string _suffix = PokerStarsSite.NewId().ToString();

        public void Dispose()
        {
            _site.Dispose();
        }

        string Name(string name)
        {
            return name + _suffix;
        }

        // hero raises, bob calls to the river and loses the showdown; carl sits out. Amounts carry
        // the currency c, "" in play money.
        string[] Hand(long id, string c)
        {
            // Amounts traced: the user raises to 60 and the small blind calls 50 more. On the flop
            // a bet of 100 and a raise to 300 are called, and on the river 400 is bet and called.
            // The user collects 1,540.
            string hero = Name("hero"), bob = Name("bob"), carl = Name("carl"), dave = Name("dave");
            // The final empty string ends the hand and stands between the two hands when two are
            // written into one file.
            return new[] {
                "PokerStars Game #" + id + ": Hold'em No Limit (" + c + "10/" + c + "20" + (c == "" ? "" : " USD") + ") - 2009/10/11 20:46:26 ET",
                "Table 'Alpha' 6-max Seat #1 is the button",
                "Seat 1: " + hero + " (" + c + "2000 in chips)",
                "Seat 2: " + carl + " (" + c + "1500 in chips) is sitting out",
                "Seat 3: " + bob + " (" + c + "1880 in chips)",
                "Seat 4: " + dave + " (" + c + "900 in chips)",
                bob + ": posts small blind " + c + "10",
                dave + ": posts big blind " + c + "20",
                "*** HOLE CARDS ***",
                "Dealt to " + hero + " [Ah Kd]",
                hero + ": raises " + c + "40 to " + c + "60",
                bob + ": calls " + c + "50",
                dave + ": folds",
                "*** FLOP *** [2c 7d Js]",
                bob + ": checks",
                hero + ": bets " + c + "100",
                bob + ": raises " + c + "200 to " + c + "300",
                hero + ": calls " + c + "200",
                "*** TURN *** [2c 7d Js] [Qh]",
                bob + ": checks",
                hero + ": checks",
                "*** RIVER *** [2c 7d Js Qh] [As]",
                bob + ": bets " + c + "400",
                hero + ": calls " + c + "400",
                "*** SHOW DOWN ***",
                bob + ": shows [Jc Jd] (three of a kind, Jacks)",
                hero + ": shows [Ah Kd] (two pair, Aces and Kings)",
                hero + " collected " + c + "1,540 from pot",
                "*** SUMMARY ***",
                "Total pot " + c + "1,560 | Rake " + c + "20",
                "Board [2c 7d Js Qh As]",
                "Seat 1: " + hero + " (button) showed [Ah Kd] and won (" + c + "1,540) with two pair, Aces and Kings",
                "Seat 3: " + bob + " (small blind) showed [Jc Jd] and lost with three of a kind, Jacks",
                "Seat 4: " + dave + " (big blind) folded before Flop",
                "" };
        }

        static Player Stored(string name, long handId, int limitType)
        {
            // SingleOrDefault gives null while the hand is not yet stored, which the polling loop
            // waits on; two rows for one hand id would throw.
            return PokerStarsSite.Provider.GetPlayerHands(name, PokerStarsNetwork.PokerStarsId, limitType)
                .SingleOrDefault(p => p.Id.Handid == handId);
        }

        [Fact]
        public void TheLastHandOfAFileIsStoredWithItsPlayersAndActionsAndTheSeatsStatisticsMove()
        {
            var table = _site.OpenTable("Alpha - 10/20 Play Money - No Limit Hold'em - Logged In As " + Name("hero"));
            var won = new ManualResetEvent(false);
            table.UserWon += (s, e) => won.Set();
            // The instance is not kept; built with the room and folder, it watches that folder for
            // the file written next.
            new PlayerHistory(null, _site.Room, _site.Folder);

            long first = PokerStarsSite.NewId(), last = PokerStarsSite.NewId();
            _site.Write("HH20091011 Alpha - 10-20 - Play Money No Limit Hold'em.txt",
                Hand(first, "").Concat(Hand(last, "")).ToArray());

            Player hero = null;
            // Polls up to 200 times 100 ms, about 20 seconds, since the file is read on the
            // watcher's own time.
            for (int i = 0; i < 200 && hero == null; i++, Thread.Sleep(100))
                hero = Stored(Name("hero"), last, PlayNoLimitRing);
            Assert.NotNull(hero);
            // WaitOne(0) does not wait: the win must already have been raised once the user's row
            // is found.
            Assert.True(won.WaitOne(0));
            Assert.Equal("Ah Kd", hero.Holecards);
            Assert.Equal(1540f, hero.Wonamt);
            Assert.Equal(1, hero.WTSD);
            // One action row per street the user reached: pocket, flop, turn and river.
            Assert.Equal(4, hero.Actions.Count);
            Assert.Equal(60f, hero.Actions[0].Raise);
            Assert.Equal(100f, hero.Actions[1].Bet);
            // On the flop the user bet 100, then called 200 more to match the raise to 300.
            Assert.Equal(200f, hero.Actions[1].Callraise);
            Player bob = Stored(Name("bob"), last, PlayNoLimitRing);
            Assert.Equal(300f, bob.Actions[1].Raise);
            Assert.Equal(1, Stored(Name("dave"), last, PlayNoLimitRing).Actions[0].Fold);
            // The seat sitting out takes no part; only the file's last hand is stored.
            Assert.Null(Stored(Name("carl"), last, PlayNoLimitRing));
            Assert.Null(Stored(Name("hero"), first, PlayNoLimitRing));

            // Seats follow the client's 6-max layout, each with the player's session statistics.
            Assert.Equal(6, table.Seats.Count);
            // Seats are indexed by seat number minus one: seat 1 is [0], seat 3 is [2], and seat
            // 2, sitting out, leaves [1] without a profile.
            PlayerProfile profile = table.Seats[0].PlayerProfile;
            Assert.Equal(Name("hero"), profile.Name);
            Assert.Equal(1, profile.HandCount);
            Assert.Equal(1f, profile.VPIP);
            Assert.Equal(Name("bob"), table.Seats[2].PlayerProfile.Name);
            Assert.Null(table.Seats[1].PlayerProfile);
        }

        [Fact]
        public void ARealMoneyFileIsSkippedWhileUnregistered()
        {
            // No application, so no licence: the unregistered state.
            var table = _site.OpenTable("Beta - $10/$20 USD - No Limit Hold'em - Logged In As " + Name("hero"));
            var play = _site.OpenTable("Alpha - 10/20 Play Money - No Limit Hold'em - Logged In As " + Name("hero"));
            var wonAtBeta = new ManualResetEvent(false);
            var wonAtAlpha = new ManualResetEvent(false);
            table.UserWon += (s, e) => wonAtBeta.Set();
            play.UserWon += (s, e) => wonAtAlpha.Set();
            // The play-money win, awaited for up to 20 seconds, shows the watcher is working; Beta
            // then gets one more second and must still show no win.
            new PlayerHistory(null, _site.Room, _site.Folder);

            long real = PokerStarsSite.NewId(), played = PokerStarsSite.NewId();
            _site.Write("HH20091011 Beta - $10-$20 - USD No Limit Hold'em.txt", Hand(real, "$"));
            _site.Write("HH20091011 Alpha - 10-20 - Play Money No Limit Hold'em.txt", Hand(played, ""));

            Assert.True(wonAtAlpha.WaitOne(TimeSpan.FromSeconds(20)));
            Assert.False(wonAtBeta.WaitOne(TimeSpan.FromSeconds(1)));
            Assert.Empty(PokerStarsSite.Provider.GetPlayerHands(Name("hero"), PokerStarsNetwork.PokerStarsId, 0));
        }

        // Preflop here goes on to a 4-bet and its call, which are added up in Fb and Call4b.
        [Fact]
        public void ARealMoneyHandIsReadWithItsCurrencyAndEveryRaiseLevel()
        {
            var table = _site.OpenTable("Beta - $10/$20 USD - No Limit Hold'em - Logged In As " + Name("hero"));
            long id = PokerStarsSite.NewId();
            var lines = Hand(id, "$").ToList();
            // Finds the preflop call, the only "calls $50" line; the other calls are of $200 and
            // $400.
            int call = lines.IndexOf(Name("bob") + ": calls $50");
            lines.RemoveAt(call);
            // Traced: the caller 3-bets to 180, the user 4-bets to 480 and the caller calls 300
            // more. The user's Raise stays at the first 60 while Fb holds 480, and the caller's Tb
            // is 180 and Call4b is 300.
            lines.InsertRange(call, new[] { Name("bob") + ": raises $120 to $180", Name("hero") + ": raises $300 to $480", Name("bob") + ": calls $300" });
            string[] hand = lines.ToArray();
            string path = _site.Write("HH20091011 Beta - $10-$20 - USD No Limit Hold'em.txt", hand);

            // Called directly, without a watcher, so the rows are there once it returns.
            table.ParsePS(path, hand);

            Player hero = Stored(Name("hero"), id, 0);
            Assert.Equal(1540f, hero.Wonamt);
            // The seat line's starting 2000, not the stack left after the hand.
            Assert.Equal(2000f, hero.Stacksize);
            Assert.Equal(60f, hero.Actions[0].Raise);
            Assert.Equal(480f, hero.Actions[0].Fb);
            Player bob = Stored(Name("bob"), id, 0);
            Assert.Equal(180f, bob.Actions[0].Tb);
            Assert.Equal(300f, bob.Actions[0].Call4b);
            // The DataTransfer Hand type is spelled out because Hand inside this class names the
            // method.
            var stored = PokerStarsSite.Provider.GetById<HandId, GarsaLix.DataTransfer.Hand>(new HandId(PokerStarsNetwork.PokerStarsId, id));
            Assert.Equal(20f, stored.Bb);
            // Totalpot and Rake come from the summary line, and Bb from the 10/20 stakes in the
            // header.
            Assert.Equal(1560f, stored.Totalpot);
            Assert.Equal(20f, stored.Rake);
            Assert.Equal("2c 7d Js Qh As", stored.Board);
        }

        [Fact]
        public void ATournamentHandStoresItsTournament()
        {
            long tourney = PokerStarsSite.NewId(), id = PokerStarsSite.NewId();
            var table = _site.OpenTable("$1.10 NL Hold'em [9 max] - Blinds 10/20 - Tournament " + tourney + " Table 1 - Logged In As " + Name("hero"));
            string[] hand = Hand(id, "");
            // The header is swapped for a tournament one; its $1+$0.10 buy-in becomes Tourneybuyin
            // 1 and Tourneyfee 0.1.
            hand[0] = "PokerStars Game #" + id + ": Tournament #" + tourney + ", $1+$0.10 USD Hold'em No Limit - Level I (10/20) - 2009/10/11 20:46:26 ET";
            string path = _site.Write("HH20091011 T" + tourney + " No Limit Hold'em $1 + $0.10.txt", hand);

            table.ParsePS(path, hand);

            var stored = PokerStarsSite.Provider.GetById<TourneyId, Tourney>(new TourneyId(PokerStarsNetwork.PokerStarsId, tourney));
            Assert.NotNull(stored);
            Assert.Equal(1f, stored.Tourneybuyin);
            Assert.Equal(0.1f, stored.Tourneyfee);
            // The stored hand points back to its tournament by the tournament's id.
            Assert.Equal(tourney, PokerStarsSite.Provider.GetById<HandId, GarsaLix.DataTransfer.Hand>(new HandId(PokerStarsNetwork.PokerStarsId, id)).Tourneyid);
        }
    }
}
