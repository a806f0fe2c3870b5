/*
 * Drives PokerCalculator end to end. Cards go in through Dealt, and settings such as
 * NumberOfOpponents, Folds.PocketFolds and BBNoOptionFold are changed. After each change, the test
 * waits on CalculatorTestEnvironment.WaitForSimulation before it reads State, InputState,
 * PocketRank, HandsToBeat, Statistics or the card bank's WinRate values. The class sits in the
 * "Calculator" collection, so it never runs alongside the other tests that share the licence
 * manager and settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using GarsaLix.Licensing;
using Xunit;

namespace GarsaLix.Tests.Calculator
{
    [Collection("Calculator")]
    public class PokerCalculatorTests
    {
        public PokerCalculatorTests()
        {
            // Touching the environment sets XDG_DATA_HOME to the fresh temporary folder before any
            // calculator reads its settings or licence.
            CalculatorTestEnvironment.Ensure();
        }

        private static PokerCalculator DealRiver(int opponents, string pocket, string flop, string turn, string river)
        {
            var calc = new PokerCalculator();
            calc.NumberOfOpponents = opponents;
            calc.Dealt.putDealerCards(pocket, StreetState.Pocket);
            calc.Dealt.putDealerCards(flop, StreetState.Flop);
            calc.Dealt.putDealerCards(turn, StreetState.Turn);
            // A run publishes its ranks when it starts, so the turn's run is let finish first.
            CalculatorTestEnvironment.WaitForSimulation(calc);
            calc.Dealt.putDealerCards(river, StreetState.River);
            CalculatorTestEnvironment.WaitForSimulation(calc);
            return calc;
        }

        /// <summary>
        /// Waits first because a setting changed just before may have queued a run whose results
        /// are not in yet.
        /// </summary>
        private static double Equity(PokerCalculator calc)
        {
            CalculatorTestEnvironment.WaitForSimulation(calc);
            return (double)calc.Statistics.Equity.Value;
        }

        [Fact]
        public void DealingPocketAndFlop_FollowsStatesAndSetsRankOddsAndCardRatings()
        {
            var calc = new PokerCalculator();
            calc.NumberOfOpponents = 3;
            calc.Dealt.Add(calc.Dealt.CardBank["as"].Card);
            calc.Dealt.Add(calc.Dealt.CardBank["ad"].Card);
            // State is the street the dealt cards make up, and InputState is the street expected
            // next.
            Assert.Equal(StreetState.Pocket, calc.State);
            Assert.Equal(StreetState.Flop, calc.InputState);
            CalculatorTestEnvironment.WaitForSimulation(calc);

            Assert.Equal(1, calc.PocketRank.Value.Chances);
            Assert.Equal(169, calc.PocketRank.Value.Possibilities);
            Assert.Null(calc.HandsToBeat);
            var stats = calc.Statistics;
            Assert.InRange((double)stats.Equity.Value, 0.5, 0.8);
            var madeHands = new[] { stats.TwoPair, stats.Trips, stats.Straight, stats.Flush, stats.FullHouse, stats.Quads, stats.StraightFlush }
                .Sum(p => (double)p.Value);
            Assert.InRange(madeHands, 0.5, 1.0);

            calc.Dealt.putDealerCards("Ah Kd 2c", StreetState.Flop);
            Assert.Equal(StreetState.Flop, calc.State);
            Assert.Equal(StreetState.Turn, calc.InputState);
            CalculatorTestEnvironment.WaitForSimulation(calc);

            // After the flop, the pocket rank is dropped and hands to beat appear: 52 less 5 known
            // cards leaves 47, and 47·46/2 = 1081 opponent pocket pairs.
            Assert.Null(calc.PocketRank);
            Assert.Equal(1081, calc.HandsToBeat.Value.Possibilities);
            Assert.InRange((double)calc.Statistics.Equity.Value, 0.85, 1.0);
            var rated = calc.Dealt.CardBank.Where(d => d.WinRate.HasValue).ToArray();
            // There is one win rate for each of the 47 unseen cards.
            Assert.Equal(47, rated.Length);
            Assert.All(rated, d => Assert.True(d.Visible));
            Assert.All(rated, d => Assert.InRange((double)d.WinRate.Value, 0.5, 1.0));
        }

        [Fact]
        public void OnTheRiver_QuadsAlwaysWinAndAWeakHandUsuallyLoses()
        {
            // A-A with Ah and Ac on the board is quad aces. The board has no three cards of one
            // suit, so none of the 45·44/2 = 990 pocket pairs beats it.
            var quads = DealRiver(8, "As Ad", "Ah Kd 2c", "Ac", "7h");
            Assert.Equal(StreetState.River, quads.State);
            Assert.Equal(StreetState.PostRiver, quads.InputState);
            Assert.Equal(1.0, Equity(quads));
            Assert.Equal(0, quads.HandsToBeat.Value.Chances);
            Assert.Equal(990, quads.HandsToBeat.Value.Possibilities);

            // 7-2 makes only ace-high here, and more than half of the 990 pairs must beat it.
            var weak = DealRiver(8, "7c 2d", "As Ks Qs", "9h", "4d");
            Assert.InRange(Equity(weak), 0.0, 0.2);
            Assert.True(weak.HandsToBeat.Value.Chances > 500);
        }

        [Fact]
        public void OpponentsFoldsAndBigBlindOption_RestartWithChangedResults()
        {
            var calc = DealRiver(8, "Qh Jh", "As 8s 7c", "2d", "3h");
            var eightOpponents = Equity(calc);

            calc.NumberOfOpponents = 1;
            var oneOpponent = Equity(calc);
            Assert.True(oneOpponent > eightOpponents + 0.2, oneOpponent + " vs " + eightOpponents);

            calc.NumberOfOpponents = 8;
            // Going back to eight opponents must land within 0.02 of the first figure.
            Assert.InRange(Equity(calc), eightOpponents - 0.02, eightOpponents + 0.02);
            // Seven folds out of eight leave one opponent, so equity must land between the
            // eight-opponent and one-opponent figures.
            calc.Folds.PocketFolds = 7;
            var strongestLeft = Equity(calc);
            Assert.True(strongestLeft > eightOpponents + 0.1, strongestLeft + " vs " + eightOpponents);
            Assert.True(strongestLeft < oneOpponent - 0.05, strongestLeft + " vs " + oneOpponent);

            // The big blind who checked stays in with any hand, weaker than the best of eight.
            calc.BBNoOptionFold = true;
            var bigBlindLeft = Equity(calc);
            Assert.True(bigBlindLeft > strongestLeft + 0.05, bigBlindLeft + " vs " + strongestLeft);
        }

        [Fact]
        public void Reset_ClearsCardsFoldsAndResults_AndNoRunRefillsThem()
        {
            var calc = new PokerCalculator();
            calc.Folds.PocketFolds = 1;
            calc.Dealt.putDealerCards("Ah Kh", StreetState.Pocket);
            calc.Dealt.putDealerCards("Qh Jh 2c", StreetState.Flop);
            // These are fixed sleeps rather than WaitForSimulation. Any run left after Reset gets
            // time to write, and the asserts below would catch what it wrote.
            Thread.Sleep(600);

            calc.Reset();
            Thread.Sleep(600);

            Assert.All(calc.Dealt.Dealt, c => Assert.Null(c));
            Assert.Equal(StreetState.PrePocket, calc.State);
            Assert.Equal(0, calc.Folds.Values.Sum());
            Assert.Null(calc.Statistics.Equity);
            Assert.Null(calc.Statistics.TwoPair);
            Assert.Null(calc.PocketRank);
            Assert.Null(calc.HandsToBeat);
            Assert.All(calc.Dealt.CardBank, d => Assert.Null(d.WinRate));
            Assert.All(calc.Dealt.CardBank, d => Assert.True(d.Visible));
        }

        [Fact]
        public void Unregistered_WithholdsTurnHandTypesAndTurnCardRatings()
        {
            // This test relies on the fresh data folder holding no licence key.
            Assert.False(File.Exists(Path.Combine(PokerCalculator.AppDataPath, "LicenseKey.xml")));
            Assert.False(LicenseManager.DefaultManager.License.IsRegistered);

            var calc = new PokerCalculator();
            calc.NumberOfOpponents = 2;
            calc.Dealt.putDealerCards("Ah Kh", StreetState.Pocket);
            calc.Dealt.putDealerCards("Qh Jh 2c", StreetState.Flop);
            CalculatorTestEnvironment.WaitForSimulation(calc);
            Assert.NotNull(calc.Statistics.Flush);
            Assert.Contains(calc.Dealt.CardBank, d => d.WinRate.HasValue);

            calc.Dealt.putDealerCards("3d", StreetState.Turn);
            CalculatorTestEnvironment.WaitForSimulation(calc);
            Assert.Equal(StreetState.Turn, calc.State);
            Assert.NotNull(calc.Statistics.Equity);
            // On the turn, equity and hands to beat remain (46·45/2 = 1035 pairs), but flush and
            // straight-flush odds and every card win rate are withheld.
            Assert.Equal(1035, calc.HandsToBeat.Value.Possibilities);
            Assert.Null(calc.Statistics.Flush);
            Assert.Null(calc.Statistics.StraightFlush);
            Assert.All(calc.Dealt.CardBank, d => Assert.Null(d.WinRate));
        }

        [Fact]
        public void MoreFoldsThanOpponents_DealingTheTurnDoesNotThrow()
        {
            var calc = new PokerCalculator();
            calc.NumberOfOpponents = 2;
            // Three pocket folds exceed the two opponents.
            calc.Folds.PocketFolds = 3;
            calc.Dealt.putDealerCards("Ah Kh", StreetState.Pocket);
            calc.Dealt.putDealerCards("Qh Jh 2c", StreetState.Flop);
            calc.Dealt.putDealerCards("3d", StreetState.Turn);
            CalculatorTestEnvironment.WaitForSimulation(calc);
            Assert.Equal(StreetState.Turn, calc.State);
            // With more folds than opponents, the calculator is expected to give no equity at all.
            Assert.Null(calc.Statistics.Equity);
        }
    }
}
