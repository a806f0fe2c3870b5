/*
 * End-to-end tests of hand-history import over the fixture's room and the shared database. Each
 * test opens tables through FullTiltFixture, starts a PlayerHistory over them, writes history
 * files into the user's folder, and waits for UserWon or polls the database. The Hand helper
 * builds one complete hand whose amounts, positions and actions the asserts trace. Ids and names
 * are made unique per run so earlier rows don't interfere.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using GarsaLix.DataTransfer;
using GarsaLix.Integration;
using GarsaLix.Integration.FullTilt;
using Xunit;

namespace GarsaLix.Tests.FullTilt
{
    // Hand-history import: PlayerHistory watches the user's folder, hands the last hand of a
    // written file to the open table of the same name, which stores it in HH.db3.
    public class HandHistoryImportTests
    {
        /// <summary>
        /// Limit type codes the import stores for play-money no-limit ring and tournament hands, as
        /// the asserts compare them.
        /// </summary>
        private const int PlayNoLimitRing = 6, PlayNoLimitTourney = 9;

        /// <summary>
        /// Seat 3 sits out; the hero is on the button and wins at showdown after bob folds the
        /// small blind. The trailing empty strings end the text with a blank line, so two
        /// concatenated hands stay separated.
        /// </summary>
        private static string Hand(long id, string table, string blinds, string hero, string bob, string carol)
        {
            return string.Join("\r\n",
                "Full Tilt Poker Game #" + id + ": " + table + " - " + blinds + " - No Limit Hold'em - 20:12:13 ET - 2010/01/02",
                "Seat 1: " + hero + " (5,000)",
                "Seat 2: " + bob + " (4,850)",
                "Seat 3: s" + id + " (2,000), is sitting out",
                "Seat 4: " + carol + " (5,200)",
                bob + " posts the small blind of 25",
                carol + " posts the big blind of 50",
                "The button is in seat #1",
                "*** HOLE CARDS ***",
                "Dealt to " + hero + " [Ah Kd]",
                hero + " raises to 150",
                bob + " folds",
                carol + " calls 100",
                "*** FLOP *** [2c 7d Js]",
                carol + " checks",
                hero + " bets 200",
                carol + " calls 200",
                "*** TURN *** [2c 7d Js] [9h]",
                carol + " checks",
                hero + " checks",
                "*** RIVER *** [2c 7d Js 9h] [Kc]",
                carol + " bets 300",
                hero + " calls 300",
                "*** SHOW DOWN ***",
                carol + " shows [Qs 3d] King Queen high",
                hero + " shows [Ah Kd] a pair of Kings",
                hero + " wins the pot (1,325) with a pair of Kings",
                "*** SUMMARY ***",
                "Total pot 1,325 | Rake 0",
                "Board: [2c 7d Js 9h Kc]",
                "Seat 1: " + hero + " (button) showed [Ah Kd] and won (1,325) with a pair of Kings",
                "Seat 2: " + bob + " (small blind) folded before the Flop",
                "Seat 4: " + carol + " (big blind) showed [Qs 3d] and lost with King Queen high",
                "", "");
        }

        /// <summary>
        /// A ManualResetEvent stays set, so a wait that starts after the event fired still returns.
        /// </summary>
        private static ManualResetEvent WhenUserWon(PokerTable table)
        {
            var won = new ManualResetEvent(false);
            table.UserWon += (s, e) => won.Set();
            return won;
        }

        private static PlayerHistory Watch(FullTiltFixture f, params PokerTable[] tables)
        {
            var list = new PokerTableCollection();
            foreach (PokerTable t in tables) list.Add(t);
            // The tables are passed read-only, and the watcher looks at the fixture's user folder.
            return new PlayerHistory(null, new ReadOnlyPokerTableCollection(list), f.Folder);
        }

        [Fact]
        public void NewHandInFile_StoresLastHandWithPlayersAndActions_UpdatesSessionStats_RaisesUserWon()
        {
            using (var f = new FullTiltFixture())
            {
                string bob = "b" + FullTiltFixture.NewId(), carol = "c" + FullTiltFixture.NewId();
                long first = FullTiltFixture.NewId(), last = FullTiltFixture.NewId();
                var table = f.CreateTable("Tilt Town - 25/50 - No Limit Hold'em - Logged In As " + f.User);
                var won = WhenUserWon(table);
                var history = Watch(f, table);
                // The file name writes the blinds as "25-50" where the title has "25/50"; the file
                // holds two hands, of which only the last is stored.
                File.WriteAllText(Path.Combine(f.Folder, "FT20100102 Tilt Town - 25-50 - No Limit Hold'em.txt"),
                    Hand(first, "Table Tilt Town", "25/50", f.User, bob, carol) + Hand(last, "Table Tilt Town", "25/50", f.User, bob, carol));
                Assert.True(won.WaitOne(TimeSpan.FromSeconds(30)));
                // Keeps the watcher reachable until the wait is over, since the local isn't
                // otherwise used after it is created.
                GC.KeepAlive(history);

                Assert.Null(FullTiltFixture.Provider.GetById<HandId, Hand>(new HandId(FullTiltNetwork.FTP_ID, first)));
                Hand hand = FullTiltFixture.Provider.GetById<HandId, Hand>(new HandId(FullTiltNetwork.FTP_ID, last));
                // The seat sitting out takes no part.
                Assert.Equal(3, hand.Numplayers);
                // The name of the seat sitting out has no player rows.
                Assert.Empty(FullTiltFixture.Provider.GetPlayerHands("s" + last, FullTiltNetwork.FTP_ID, PlayNoLimitRing));
                Assert.Equal(PlayNoLimitRing, hand.Limittype);
                Assert.Equal(50f, hand.Bb);
                // 25 small blind + 150 + 150 preflop + 400 on the flop + 600 on the river = 1325.
                Assert.Equal(1325f, hand.Totalpot);
                Assert.Equal("2c 7d Js 9h Kc", hand.Board);

                Player hero = FullTiltFixture.Provider.GetPlayerHands(f.User, FullTiltNetwork.FTP_ID, PlayNoLimitRing).Single(p => p.Id.Handid == last);
                Assert.Equal("Ah Kd", hero.Holecards);
                Assert.Equal(1325f, hero.Wonamt);
                Assert.Equal(3, hero.Position); // the button acts last
                Assert.Equal(150f, hero.Actions[0].Raise);
                Assert.Equal(200f, hero.Actions[1].Bet);
                Assert.Equal(1, hero.Actions[2].Ch);
                Assert.Equal(300f, hero.Actions[3].Callbet);
                Player c = FullTiltFixture.Provider.GetPlayerHands(carol, FullTiltNetwork.FTP_ID, PlayNoLimitRing).Single();
                // Carol's big blind is stored as a preflop Bet of 50 and her call as Callraise of
                // 100 on the same action.
                Assert.Equal(50f, c.Actions[0].Bet);
                Assert.Equal(100f, c.Actions[0].Callraise);
                Assert.Equal(1, c.WTSD);
                Player b = FullTiltFixture.Provider.GetPlayerHands(bob, FullTiltNetwork.FTP_ID, PlayNoLimitRing).Single();
                Assert.Equal(1, b.Position);
                Assert.Equal(3, b.Actions[0].Fold);

                // The seats' session profiles took the hand in.
                PlayerProfile profile = table.Profiles.Single(p => p.Name == carol);
                Assert.Equal(1, profile.HandCount);
                // Carol called preflop, giving VPIP 1; bob only posted and folded, giving 0.
                Assert.Equal(1f, profile.VPIP);
                Assert.Equal("Qs 3d", profile.LastHand);
                Assert.Equal(0f, table.Profiles.Single(p => p.Name == bob).VPIP);
            }
        }

        [Fact]
        public void TournamentSummary_StoresPlaceEntriesAndWinningsOnTheTournament()
        {
            using (var f = new FullTiltFixture())
            {
                long tourney = FullTiltFixture.NewId(), id = FullTiltFixture.NewId();
                // The tournament id in parentheses becomes the hand's Tourneyid, as asserted
                // below.
                string name = "10 Play Money Sit & Go (" + tourney + ")";
                var table = f.CreateTable(name + ", Table 1 - 25/50 - No Limit Hold'em - Logged In As " + f.User);
                var won = WhenUserWon(table);
                var history = Watch(f, table);
                File.WriteAllText(Path.Combine(f.Folder, "FT20100102 " + name + ", Table 1 - No Limit Hold'em.txt"),
                    Hand(id, name + ", Table 1", "25/50", f.User, "b" + id, "c" + id));
                Assert.True(won.WaitOne(TimeSpan.FromSeconds(30)));
                Hand hand = FullTiltFixture.Provider.GetById<HandId, Hand>(new HandId(FullTiltNetwork.FTP_ID, id));
                Assert.Equal(tourney, hand.Tourneyid);
                Assert.Equal(PlayNoLimitTourney, hand.Limittype);

                // A summary file with buy-in, starting chips, entry count and places, the user
                // second with 30.
                File.WriteAllText(Path.Combine(f.Folder, "FT20100102 " + name + ", No Limit Hold'em Summary.txt"), string.Join("\r\n",
                    "Full Tilt Poker Tournament Summary " + name + ", No Limit Hold'em",
                    "Buy-In: 10 Play Money",
                    "Buy-In Chips: 1500",
                    "9 Entries",
                    "1: c" + id + ", 50",
                    "2: " + f.User + ", 30",
                    "3: b" + id,
                    f.User + " finished in 2nd place"));
                // No event fires for a summary, so this polls the database for up to 300 tries at
                // 100 ms until Place is set.
                FullTiltFixture.WaitFor(() => FullTiltFixture.Provider.GetById<TourneyId, Tourney>(new TourneyId(FullTiltNetwork.FTP_ID, tourney)).Place != null);
                GC.KeepAlive(history);

                Tourney t = FullTiltFixture.Provider.GetById<TourneyId, Tourney>(new TourneyId(FullTiltNetwork.FTP_ID, tourney));
                Assert.Equal(10f, t.Tourneybuyin);
                Assert.Equal(1500, t.Chips);
                Assert.Equal(9, t.Tourneysize);
                Assert.Equal(2, t.Place);
                Assert.Equal(30f, t.Mywinnings);
                Assert.Equal(f.User, t.Myplayerid);
            }
        }

        [Fact]
        public void RealMoneyFile_IsSkippedWhileUnregistered()
        {
            using (var f = new FullTiltFixture())
            {
                long id = FullTiltFixture.NewId();
                // The dollar blinds make this a real-money table.
                var table = f.CreateTable("Tilt Town - $0.25/$0.50 - No Limit Hold'em - Logged In As " + f.User);
                var play = f.CreateTable("Play Town - 25/50 - No Limit Hold'em - Logged In As " + f.User);
                var won = WhenUserWon(play);
                var history = Watch(f, table, play);
                // The real-money file goes first; the play-money one after it is imported.
                File.WriteAllText(Path.Combine(f.Folder, "FT20100102 Tilt Town - $0.25-$0.50 - No Limit Hold'em.txt"),
                    Hand(id, "Table Tilt Town", "$0.25/$0.50", f.User, "b" + id, "c" + id));
                // Gives the watcher time to handle the real-money file before the play-money one
                // arrives.
                Thread.Sleep(1000);
                File.WriteAllText(Path.Combine(f.Folder, "FT20100102 Play Town - 25-50 - No Limit Hold'em.txt"),
                    Hand(id + 1, "Table Play Town", "25/50", f.User, "b" + id, "c" + id));
                Assert.True(won.WaitOne(TimeSpan.FromSeconds(30)));
                // Waits a little longer so a late write of the real-money hand would show before
                // the null check.
                Thread.Sleep(1000);
                GC.KeepAlive(history);

                Assert.Null(FullTiltFixture.Provider.GetById<HandId, Hand>(new HandId(FullTiltNetwork.FTP_ID, id)));
            }
        }
    }
}
