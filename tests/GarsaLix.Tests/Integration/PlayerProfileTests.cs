/*
 * Saves hands for a freshly named player, then asks a TestTable for that player's profile. It
 * checks that the profile counts only stored hands, is cached both by the table and by the
 * PokerNetworkManager under its PlayerStatsId, is kept apart per limit type, and is empty for the
 * user logged in at the table.
 */
using System;
using System.IO;
using GarsaLix.DataAccessLayer;
using GarsaLix.DataTransfer;
using GarsaLix.Tests.Calculator;
using Xunit;

namespace GarsaLix.Tests.Integration
{
    // Uses the program's per-user HH.db3, with names of its own.
    public class PlayerProfileTests
    {
        const int Site = 1;
        const int NoLimit = 0;
        static readonly Random Rng = new Random();

        static long NewId()
        {
            // Random is not thread-safe, hence the lock. The 1000L makes the product a long, so a
            // Next() near int.MaxValue gives about 2.1e12 instead of overflowing int, and
            // Next(1000) fills the last three digits.
            lock (Rng) return Rng.Next() * 1000L + Rng.Next(1000);
        }


        // name raises preflop and folds the flop; a second player calls and wins.
        static HandAggregate Hand(string name, int limitType, out Player player)
        {
            long handId = NewId();
            var agg = new HandAggregate();
            agg.Hand = new Hand(new HandId(Site, handId), limitType, 1700000000, null, 2f, 1f, 2, 10f, 0.5f, "AhKhQh2c3d");
            player = AddPlayer(agg, name, 6f, 0f);
            // The other player gets a fresh random name, so it never adds hands to the profiled
            // one.
            AddPlayer(agg, "o" + NewId(), 0f, 10f);
            return agg;
        }

        static Player AddPlayer(HandAggregate agg, string name, float raise, float won)
        {
            var p = new Player(new PlayerId(Site, agg.Hand.Id.Handid, name)) { Holecards = "AsKd", Wonamt = won };
            // With raise 6 the player raises 6 and folds the flop; with raise 0 the 6 goes into
            // Callraise and the flop has no fold.
            var pocket = new StreetAction(new ActionId(Site, agg.Hand.Id.Handid, name, 0)) { Numactions = 1, Raise = raise, Callraise = 6f - raise };
            var flop = new StreetAction(new ActionId(Site, agg.Hand.Id.Handid, name, 1)) { Numactions = 1, Fold = raise > 0 ? 1 : 0 };
            p.Actions.Add(pocket);
            p.Actions.Add(flop);
            // Keyed by name, so adding the same name twice would replace the first player.
            agg.PlayersHand[name] = p;
            return p;
        }

        [Fact]
        public void AProfileIsBuiltFromStoredHandsOncePerPlayerSiteAndLimit()
        {
            var provider = CalculatorTestEnvironment.CreateProvider();
            string name = "p" + NewId();
            Player player;
            // Two stored hands; the third, current hand is never saved, so the profile counts 2.
            provider.SaveHandAggregate(Hand(name, NoLimit, out player));
            provider.SaveHandAggregate(Hand(name, NoLimit, out player));
            HandAggregate current = Hand(name, NoLimit, out player);

            using (var site = new TestPokerSite(provider))
            {
                var table = site.OpenTable("Alpha", "me" + NewId());
                var profile = table.Profile(current, player);

                Assert.Equal(name, profile.Name);
                Assert.Equal(2, profile.HandCount);
                // Both stored hands have a preflop raise, so PFR is 1.
                Assert.Equal(1f, profile.PFR);
                Assert.Same(profile, table.Profile(current, player));
                Assert.Same(profile, site.Manager.Profiles[profile.PlayerStatsId]);

                // Another limit is another profile, with none of those hands.
                Player fixedLimitPlayer;
                var fixedLimit = table.Profile(Hand(name, 2, out fixedLimitPlayer), fixedLimitPlayer);
                Assert.NotSame(profile, fixedLimit);
                Assert.Equal(0, fixedLimit.HandCount);
                Assert.Equal(2, site.Manager.Profiles.Count);
            }
        }

        [Fact]
        public void ThePlayerLoggedInAtATableGetsNoStoredHands()
        {
            var provider = CalculatorTestEnvironment.CreateProvider();
            string name = "p" + NewId();
            Player player;
            provider.SaveHandAggregate(Hand(name, NoLimit, out player));

            using (var site = new TestPokerSite(provider))
            {
                var table = site.OpenTable("Alpha", name);
                // The profiled name is the table's own user here.
                Assert.Equal(0, table.Profile(Hand(name, NoLimit, out player), player).HandCount);
            }
        }
    }
}
