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
        const int PlayNoLimitRing = 6;
        readonly PokerStarsSite _site = new PokerStarsSite();
        readonly string _suffix = PokerStarsSite.NewId().ToString();

        public void Dispose()
        {
            _site.Dispose();
        }

        string Name(string name)
        {
            return name + _suffix;
        }

        // hero raises, bob calls to the river and loses the showdown; carl sits out.
        string[] Hand(long id, string stakes, string sb, string bb)
        {
            string hero = Name("hero"), bob = Name("bob"), carl = Name("carl"), dave = Name("dave");
            return new[] {
                "PokerStars Game #" + id + ": Hold'em No Limit (" + stakes + ") - 2009/10/11 20:46:26 ET",
                "Table 'Alpha' 6-max Seat #1 is the button",
                "Seat 1: " + hero + " (2000 in chips)",
                "Seat 2: " + carl + " (1500 in chips) is sitting out",
                "Seat 3: " + bob + " (1880 in chips)",
                "Seat 4: " + dave + " (900 in chips)",
                bob + ": posts small blind " + sb,
                dave + ": posts big blind " + bb,
                "*** HOLE CARDS ***",
                "Dealt to " + hero + " [Ah Kd]",
                hero + ": raises 40 to 60",
                bob + ": calls 50",
                dave + ": folds",
                "*** FLOP *** [2c 7d Js]",
                bob + ": checks",
                hero + ": bets 100",
                bob + ": raises 200 to 300",
                hero + ": calls 200",
                "*** TURN *** [2c 7d Js] [Qh]",
                bob + ": checks",
                hero + ": checks",
                "*** RIVER *** [2c 7d Js Qh] [As]",
                bob + ": bets 400",
                hero + ": calls 400",
                "*** SHOW DOWN ***",
                bob + ": shows [Jc Jd] (three of a kind, Jacks)",
                hero + ": shows [Ah Kd] (two pair, Aces and Kings)",
                hero + " collected 1540 from pot",
                "*** SUMMARY ***",
                "Total pot 1540 | Rake 0",
                "Board [2c 7d Js Qh As]",
                "Seat 1: " + hero + " (button) showed [Ah Kd] and won (1540) with two pair, Aces and Kings",
                "Seat 3: " + bob + " (small blind) showed [Jc Jd] and lost with three of a kind, Jacks",
                "Seat 4: " + dave + " (big blind) folded before Flop",
                "" };
        }

        static Player Stored(string name, long handId, int limitType)
        {
            return PokerStarsSite.Provider.GetPlayerHands(name, PokerStarsNetwork.PokerStarsId, limitType)
                .SingleOrDefault(p => p.Id.Handid == handId);
        }

        [Fact]
        public void TheLastHandOfAFileIsStoredWithItsPlayersAndActionsAndTheSeatsStatisticsMove()
        {
            var table = _site.OpenTable("Alpha - 10/20 Play Money - No Limit Hold'em - Logged In As " + Name("hero"));
            var won = new ManualResetEvent(false);
            table.UserWon += (s, e) => won.Set();
            new PlayerHistory(null, _site.Room, _site.Folder);

            long first = PokerStarsSite.NewId(), last = PokerStarsSite.NewId();
            _site.Write("HH20091011 Alpha - 10-20 - Play Money No Limit Hold'em.txt",
                Hand(first, "10/20", "10", "20").Concat(Hand(last, "10/20", "10", "20")).ToArray());

            Player hero = null;
            for (int i = 0; i < 200 && hero == null; i++, Thread.Sleep(100))
                hero = Stored(Name("hero"), last, PlayNoLimitRing);
            Assert.NotNull(hero);
            Assert.True(won.WaitOne(0));
            Assert.Equal("Ah Kd", hero.Holecards);
            Assert.Equal(1540f, hero.Wonamt);
            Assert.Equal(1, hero.WTSD);
            Assert.Equal(4, hero.Actions.Count);
            Assert.Equal(60f, hero.Actions[0].Raise);
            Assert.Equal(100f, hero.Actions[1].Bet);
            Assert.Equal(200f, hero.Actions[1].Callraise);
            Player bob = Stored(Name("bob"), last, PlayNoLimitRing);
            Assert.Equal(300f, bob.Actions[1].Raise);
            Assert.Equal(1, Stored(Name("dave"), last, PlayNoLimitRing).Actions[0].Fold);
            // The seat sitting out takes no part; only the file's last hand is stored.
            Assert.Null(Stored(Name("carl"), last, PlayNoLimitRing));
            Assert.Null(Stored(Name("hero"), first, PlayNoLimitRing));

            // Seats follow the client's 6-max layout, each with the player's session statistics.
            Assert.Equal(6, table.Seats.Count);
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
            var table = _site.OpenTable("Beta - $0.10/$0.20 USD - No Limit Hold'em - Logged In As " + Name("hero"));
            var play = _site.OpenTable("Alpha - 10/20 Play Money - No Limit Hold'em - Logged In As " + Name("hero"));
            var wonAtBeta = new ManualResetEvent(false);
            var wonAtAlpha = new ManualResetEvent(false);
            table.UserWon += (s, e) => wonAtBeta.Set();
            play.UserWon += (s, e) => wonAtAlpha.Set();
            new PlayerHistory(null, _site.Room, _site.Folder);

            long real = PokerStarsSite.NewId(), played = PokerStarsSite.NewId();
            _site.Write("HH20091011 Beta - $0.10-$0.20 - USD No Limit Hold'em.txt", Hand(real, "$0.10/$0.20 USD", "$0.10", "$0.20"));
            _site.Write("HH20091011 Alpha - 10-20 - Play Money No Limit Hold'em.txt", Hand(played, "10/20", "10", "20"));

            Assert.True(wonAtAlpha.WaitOne(TimeSpan.FromSeconds(20)));
            Assert.False(wonAtBeta.WaitOne(TimeSpan.FromSeconds(1)));
            Assert.Empty(PokerStarsSite.Provider.GetPlayerHands(Name("hero"), PokerStarsNetwork.PokerStarsId, 0));
        }

        [Fact]
        public void ATournamentHandStoresItsTournament()
        {
            long tourney = PokerStarsSite.NewId(), id = PokerStarsSite.NewId();
            var table = _site.OpenTable("$1.10 NL Hold'em [9 max] - Blinds 10/20 - Tournament " + tourney + " Table 1 - Logged In As " + Name("hero"));
            string[] hand = Hand(id, "10/20", "10", "20");
            hand[0] = "PokerStars Game #" + id + ": Tournament #" + tourney + ", $1+$0.10 USD Hold'em No Limit - Level I (10/20) - 2009/10/11 20:46:26 ET";
            string path = _site.Write("HH20091011 T" + tourney + " No Limit Hold'em $1 + $0.10.txt", hand);

            table.ParsePS(path, hand);

            var stored = PokerStarsSite.Provider.GetById<TourneyId, Tourney>(new TourneyId(PokerStarsNetwork.PokerStarsId, tourney));
            Assert.NotNull(stored);
            Assert.Equal(1f, stored.Tourneybuyin);
            Assert.Equal(0.1f, stored.Tourneyfee);
            Assert.Equal(tourney, PokerStarsSite.Provider.GetById<HandId, GarsaLix.DataTransfer.Hand>(new HandId(PokerStarsNetwork.PokerStarsId, id)).Tourneyid);
        }
    }
}
