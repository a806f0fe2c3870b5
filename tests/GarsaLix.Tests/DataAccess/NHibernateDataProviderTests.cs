/*
 * Exercises NHibernateDataProvider against the shared database. It covers saving hand aggregates,
 * querying one player's hands by site and limit, building ProfilingStatistics from stored and
 * session hands, and reading, updating and deleting single rows. NewHand and AddPlayer build a
 * HandAggregate with players keyed by name and one StreetAction per street. PlayedHand gives a
 * fixed two-player hand whose counts the statistics test traces. Hand ids and player names come
 * from NewId, so rows left by earlier runs don't match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarsaLix.DataAccessLayer;
using GarsaLix.DataTransfer;
using GarsaLix.Tests.Calculator;
using Xunit;

namespace GarsaLix.Tests.DataAccess
{
    // All tests share the program's per-user HH.db3, so each one uses its own hand ids and names.
    public class NHibernateDataProviderTests
    {
        /// <summary>
        /// Site id on every row; the query test checks Site + 1 returns nothing.
        /// </summary>
        private const int Site = 1;
        private const int NoLimit = 0;
        /// <summary>
        /// Shared by all tests of the class and locked in NewId, since Random is not safe for
        /// concurrent use.
        /// </summary>
        private static readonly Random Rng = new Random();
        /// <summary>
        /// Created once for the class by the static initializer.
        /// </summary>
        private static readonly NHibernateDataProvider Provider = CalculatorTestEnvironment.CreateProvider();


        private static long NewId()
        {
            // Next() is at most int.MaxValue, so the product is computed as long: Next() = 5 gives
            // ids 5000 to 5999.
            lock (Rng) return Rng.Next() * 1000L + Rng.Next(1000);
        }

        private static StreetAction Street(long handId, string name, int street, int numActions)
        {
            // Streets run 0 preflop, 1 flop, 2 turn, 3 river, as PlayedHand uses them.
            return new StreetAction(new ActionId(Site, handId, name, street)) { Numactions = numActions };
        }

        private static Player AddPlayer(HandAggregate agg, string name, float won, int wtsd, params StreetAction[] actions)
        {
            Player p = new Player(new PlayerId(Site, agg.Hand.Id.Handid, name)) { Holecards = "AsKd", Wonamt = won, WTSD = wtsd };
            foreach (StreetAction a in actions) p.Actions.Add(a);
            // Keyed by player name, so adding the same name twice replaces the first player.
            agg.PlayersHand[name] = p;
            return p;
        }

        private static HandAggregate NewHand(int limitType)
        {
            long handId = NewId();
            HandAggregate agg = new HandAggregate();
            // The board "AhKhQh2c3d" is read back in the save test.
            agg.Hand = new Hand(new HandId(Site, handId), limitType, 1700000000, null, 2f, 1f, 2, 10f, 0.5f, "AhKhQh2c3d");
            return agg;
        }

        // hero raises preflop, bets the flop and turn, calls the river and wins at showdown;
        // villain calls preflop and folds the flop.
        private static HandAggregate PlayedHand(string hero, string villain, int limitType)
        {
            HandAggregate agg = NewHand(limitType);
            long id = agg.Hand.Id.Handid;
            StreetAction pocket = Street(id, hero, 0, 1); pocket.Raise = 6f;
            StreetAction flop = Street(id, hero, 1, 1); flop.Bet = 8f;
            StreetAction turn = Street(id, hero, 2, 1); turn.Bet = 16f;
            StreetAction river = Street(id, hero, 3, 1); river.Callbet = 30f;
            AddPlayer(agg, hero, 100f, 1, pocket, flop, turn, river);
            StreetAction vPocket = Street(id, villain, 0, 1); vPocket.Callraise = 6f;
            StreetAction vFlop = Street(id, villain, 1, 1); vFlop.Fold = 1;
            AddPlayer(agg, villain, 0f, 0, vPocket, vFlop);
            return agg;
        }

        [Fact]
        public void SaveHandAggregate_StoresHandPlayersActionsAndTourneyOnce()
        {
            string hero = "h" + NewId(), villain = "v" + NewId();
            HandAggregate agg = PlayedHand(hero, villain, NoLimit);
            agg.Tourney = new Tourney(new TourneyId(Site, NewId())) { Tourneybuyin = 10f };
            // The hand points to its tournament through Tourneyid.
            agg.Hand.Tourneyid = agg.Tourney.Id.Tourneyid;
            Provider.SaveHandAggregate(agg);

            // A second hand of the same tournament stores its hand but not the tournament again.
            HandAggregate next = PlayedHand(hero, villain, NoLimit);
            // Same TourneyId with a different buy-in; the assert of 10 below shows the first
            // stored row is kept.
            next.Tourney = new Tourney(agg.Tourney.Id) { Tourneybuyin = 99f };
            Provider.SaveHandAggregate(next);

            // A hand with one player is dropped.
            HandAggregate lone = NewHand(NoLimit);
            AddPlayer(lone, hero, 0f, 0, Street(lone.Hand.Id.Handid, hero, 0, 1));
            Provider.SaveHandAggregate(lone);

            Assert.Equal("AhKhQh2c3d", Provider.GetById<HandId, Hand>(agg.Hand.Id).Board);
            Assert.NotNull(Provider.GetById<HandId, Hand>(next.Hand.Id));
            Assert.Null(Provider.GetById<HandId, Hand>(lone.Hand.Id));
            Assert.Equal(10f, Provider.GetById<TourneyId, Tourney>(agg.Tourney.Id).Tourneybuyin);
            Player stored = Provider.GetById<PlayerId, Player>(new PlayerId(Site, agg.Hand.Id.Handid, villain));
            // The villain has preflop and flop actions; index 1 is the flop fold.
            Assert.Equal(2, stored.Actions.Count);
            Assert.Equal(1, stored.Actions[1].Fold);
        }

        [Fact]
        public void GetPlayerHands_ReturnsOnlyThatPlayersHandsOfSiteAndLimitWithActions()
        {
            string hero = "h" + NewId(), villain = "v" + NewId();
            Provider.SaveHandAggregate(PlayedHand(hero, villain, NoLimit));
            Provider.SaveHandAggregate(PlayedHand(hero, villain, NoLimit));
            // Limit type 1 differs from NoLimit, so this hand is left out of the query below.
            Provider.SaveHandAggregate(PlayedHand(hero, villain, 1));

            IList<Player> hands = Provider.GetPlayerHands(hero, Site, NoLimit);

            Assert.Equal(2, hands.Count);
            Assert.All(hands, p => Assert.Equal(hero, p.Id.Playerid));
            // The actions are read after the provider's session has closed.
            Assert.All(hands, p => Assert.Equal(6f, p.Actions[0].Raise));
            // One action for each of the four streets the hero played.
            Assert.All(hands, p => Assert.Equal(4, p.Actions.Count));
            Assert.Empty(Provider.GetPlayerHands(hero, Site + 1, NoLimit));
        }

        [Fact]
        public void ProfilingStatistics_FromStoredHandsAndSessionHand()
        {
            string hero = "h" + NewId(), villain = "v" + NewId();
            Provider.SaveHandAggregate(PlayedHand(hero, villain, NoLimit));
            // Roles swap, so in the second hand the hero calls preflop and folds the flop.
            Provider.SaveHandAggregate(PlayedHand(villain, hero, NoLimit));

            // The session-only setting outlives new profiles, and leaves their stored hands out.
            ProfilingStatistics.SetCurrent = true;
            ProfilingStatistics stats = new ProfilingStatistics(Provider.GetPlayerHands(hero, Site, NoLimit));
            bool kept = ProfilingStatistics.SetCurrent;
            int sessionHands = stats.HandCount;
            ProfilingStatistics.SetCurrent = false; // stored and session hands together
            Assert.True(kept);
            Assert.Equal(0, sessionHands);

            // Hand 1: raise, bet, bet, call, won at showdown. Hand 2: call preflop, fold the flop.
            Assert.Equal(2, stats.HandCount);
            // The expected values match these counts: 2 of 2 hands entered voluntarily (VPIP 1), 1
            // of 2 raised preflop (PFR 0.5), 2 postflop bets against 1 call (AF 2), and 2
            // aggressive out of 4 postflop actions (AFq 0.5). One of 2 hands reached showdown and
            // it was won (WSD 0.5, WSDW 1), and 1 of 2 hands was won overall (Win 0.5).
            Assert.Equal(1f, stats.GetVPIP());
            Assert.Equal(0.5f, stats.GetPFR());
            Assert.Equal(2f, stats.GetAF());
            Assert.Equal(0.5f, stats.GetAFq());
            Assert.Equal(0.5f, stats.GetWSD());
            Assert.Equal(1f, stats.GetWSDW());
            Assert.Equal(0.5f, stats.GetWin());

            // A session hand where the hero only folds preflop.
            HandAggregate folded = NewHand(NoLimit);
            StreetAction fold = Street(folded.Hand.Id.Handid, hero, 0, 1);
            fold.Fold = 1;
            // The session hand is added on top of the two stored ones.
            stats.AddCurrentPlayerHand(AddPlayer(folded, hero, 0f, 0, fold));

            Assert.Equal(3, stats.HandCount);
            // Three hands with two voluntary entries gives VPIP 2/3; one win in three gives Win
            // 1/3.
            Assert.Equal(2f / 3, stats.GetVPIP());
            Assert.Equal(1f / 3, stats.GetWin());
        }

        [Fact]
        public void GetByIdUpdateDelete_ReadChangeAndRemoveARow()
        {
            string hero = "h" + NewId();
            HandAggregate agg = PlayedHand(hero, "v" + NewId(), NoLimit);
            Provider.SaveHandAggregate(agg);
            PlayerId id = new PlayerId(Site, agg.Hand.Id.Handid, hero);

            Player player = Provider.GetById<PlayerId, Player>(id);
            player.Wonamt = 42f;
            // Update writes the changed amount, and a fresh GetById reads it back.
            Provider.Update(player);
            Assert.Equal(42f, Provider.GetById<PlayerId, Player>(id).Wonamt);

            Provider.Delete(player);
            Assert.Null(Provider.GetById<PlayerId, Player>(id));
            // Deleting the player also leaves no preflop action row for it.
            Assert.Null(Provider.GetById<ActionId, StreetAction>(new ActionId(Site, agg.Hand.Id.Handid, hero, 0)));
        }
    }
}
