using System;
using GarsaLix.HoldemHand;
using GarsaLix.Linq;

namespace GarsaLix.Simulation
{
    /// <summary>
    /// The simulation passes the odds and card rating simulators run, and the exact ranks shown
    /// beside them.
    /// </summary>
    /// <remarks>
    /// Opponents are counted by index: opp[0..lastIdx] are those still in. Opponents fold weakest
    /// first: after the deal the pockets are sorted by starting-hand rank, and on each later street
    /// those still in are sorted by the hand they make with the board, so the ones past the street's
    /// last index are the folders.
    /// </remarks>
    public static class PokerSimulation
    {
        public const int MinimumIterationsBetweenUpdates = 100;
        public const int MinimumStatisticsIterationsForUpdate = 100;
        public const int DefaultCommunitySimulationCount = 75000;
        public const int DefaultCardRatingSimulationCount = 400;
        public static readonly TimeSpan DefaultSimulationUpdateInterval = TimeSpan.FromMilliseconds(400);

        /// <summary>
        /// True when any opponent 0..lastIdx makes a strictly stronger hand with the five board
        /// cards; a tie is no loss.
        /// </summary>
        public static bool IsLoss(ulong board, uint myval, ulong[] opp, int lastIdx)
        {
            for (int i = 0; i <= lastIdx; i++)
            {
                if (Hand.Evaluate(opp[i] | board, 7) > myval)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Deals every opponent a pocket from the cards not in dead and sorts them strongest
        /// starting hand first. When the big blind checked without an option to fold, his pocket
        /// (the last dealt) stays in whatever it is: it goes first and the others are sorted after
        /// it. Returns dead plus the dealt pockets.
        /// </summary>
        public static ulong FillPocketHandsAndSort(ulong[] opp, ulong dead, bool bbChecked)
        {
            var random = RandomExtensions.Random;
            var ranks = Hand.PocketGroup_opp[Math.Min(opp.Length, Hand.PocketGroup_opp.Length) - 1];
            var keys = new int[opp.Length];
            for (int i = 0; i < opp.Length; i++)
            {
                int card1 = DealCard(ref dead, random);
                int card2 = DealCard(ref dead, random);
                opp[i] = (1UL << card1) | (1UL << card2);
                keys[i] = ranks[Hand.PocketIndex(card1, card2)];
            }
            int first = 0;
            if (bbChecked && opp.Length > 1)
            {
                Swap(opp, keys, 0, opp.Length - 1);
                first = 1;
            }
            // Insertion sort: at most ten entries.
            for (int i = first + 1; i < opp.Length; i++)
            {
                for (int j = i; j > first && keys[j] < keys[j - 1]; j--)
                    Swap(opp, keys, j, j - 1);
            }
            return dead;
        }

        private static int DealCard(ref ulong dead, Random random)
        {
            while (true)
            {
                int card = random.Next(52);
                if ((dead & (1UL << card)) == 0)
                {
                    dead |= 1UL << card;
                    return card;
                }
            }
        }

        private static void Swap<T>(ulong[] opp, T[] keys, int i, int j)
        {
            ulong o = opp[i]; opp[i] = opp[j]; opp[j] = o;
            T k = keys[i]; keys[i] = keys[j]; keys[j] = k;
        }

        /// <summary>
        /// Moves the lastIdx + 1 strongest hands on the flop to the front.
        /// </summary>
        public static void SimulateAndSortHandsOnFlop(int lastIdx, ulong flopmask, ulong[] opp)
        {
            KeepStrongest(opp, opp.Length, lastIdx + 1, flopmask, 5);
        }

        /// <summary>
        /// Moves the lastIdx + 1 strongest hands on the turn to the front.
        /// </summary>
        public static void SimulateAndSortHandsOnTurn(ulong[] opp, int lastIdx, ulong turnmask)
        {
            KeepStrongest(opp, opp.Length, lastIdx + 1, turnmask, 6);
        }

        /// <summary>
        /// Of opp[0..count), moves the keep strongest with the board to the front, strongest first;
        /// equal hands keep their order.
        /// </summary>
        private static void KeepStrongest(ulong[] opp, int count, int keep, ulong board, int numberOfCards)
        {
            var values = new uint[count];
            for (int i = 0; i < count; i++)
                values[i] = Hand.Evaluate(opp[i] | board, numberOfCards);
            for (int i = 0; i < keep && i < count; i++)
            {
                int best = i;
                for (int j = i + 1; j < count; j++)
                {
                    if (values[j] > values[best])
                        best = j;
                }
                for (int j = best; j > i; j--)
                    Swap(opp, values, j, j - 1);
            }
        }

        /// <summary>
        /// One pass from the flop: deals the opponents, folds them on the pocket and the flop, deals
        /// turn and river, and adds the showdown to the tally.
        /// </summary>
        public static void RunAndTestSingleFlopSimulation(int numopp, ulong deadmask, bool bbChecked, int pocketopp, ulong flopmask, ulong mypocketmask, int flopopp, ResultsTally tally)
        {
            var opp = new ulong[numopp + 1];
            var dead = FillPocketHandsAndSort(opp, deadmask, bbChecked);
            KeepStrongest(opp, pocketopp + 1, flopopp + 1, flopmask, 5);
            var board = flopmask | Hand.GetRandomHand(dead, 2, RandomExtensions.Random);
            tally.CountResults(flopopp, board, opp, mypocketmask);
        }

        /// <summary>
        /// One pass from the turn: as from the flop, with the turn folds and a random river.
        /// </summary>
        public static void RunAndTestSingleTurnSimulation(int numopp, ulong deadmask, bool bbChecked, int pocketopp, ulong flopmask, int flopopp, ulong turnmask, int turnopp, ResultsTally tally, ulong mypocketmask)
        {
            var opp = new ulong[numopp + 1];
            var dead = FillPocketHandsAndSort(opp, deadmask, bbChecked);
            KeepStrongest(opp, pocketopp + 1, flopopp + 1, flopmask, 5);
            KeepStrongest(opp, flopopp + 1, turnopp + 1, turnmask, 6);
            var board = turnmask | Hand.GetRandomHand(dead, 1, RandomExtensions.Random);
            tally.CountResults(turnopp, board, opp, mypocketmask);
        }

        /// <summary>
        /// One pass on the river: the board is complete, so only the opponents' pockets and folds
        /// are simulated.
        /// </summary>
        public static void RunAndTestRiverSimulation(int numopp, ulong deadmask, bool bbChecked, int pocketopp, ulong flopmask, ulong turnmask, ulong rivermask, uint myhandvalue, int turnopp, int flopopp, LossesTally tally)
        {
            var opp = new ulong[numopp + 1];
            FillPocketHandsAndSort(opp, deadmask, bbChecked);
            KeepStrongest(opp, pocketopp + 1, flopopp + 1, flopmask, 5);
            KeepStrongest(opp, flopopp + 1, turnopp + 1, turnmask, 6);
            tally.TallyLosses(rivermask, myhandvalue, opp, turnopp);
        }

        /// <summary>
        /// The pocket's place among the 169 starting hands, 1 the strongest, against opponents + 1
        /// opponents (opponents is the last opponent's index, as pocketopp).
        /// </summary>
        public static Rank GetPocketRank(int opponents, ulong pocket)
        {
            int card1 = -1, card2 = -1;
            for (int card = 0; card < 52; card++)
            {
                if ((pocket & (1UL << card)) != 0)
                {
                    if (card1 < 0) card1 = card; else card2 = card;
                }
            }
            if (card2 < 0) throw new ArgumentException("Not a pocket.", "pocket");
            var ranks = Hand.PocketGroup_opp[Math.Max(0, Math.Min(opponents, Hand.PocketGroup_opp.Length - 1))];
            return new Rank(ranks[Hand.PocketIndex(card1, card2)], 169);
        }

        public static Rank GetFlopHandsToBeat(ulong dead, ulong board)
        {
            return GetHandsToBeat(dead, board, 5);
        }

        public static Rank GetTurnHandsToBeat(ulong dead, ulong board)
        {
            return GetHandsToBeat(dead, board, 6);
        }

        public static Rank GetRiverHandsToBeat(ulong dead, ulong board)
        {
            return GetHandsToBeat(dead, board, 7);
        }

        /// <summary>
        /// Of all two-card hands from the cards not in dead (my pocket and the board), the number
        /// that make a stronger hand with the board than mine.
        /// </summary>
        private static Rank GetHandsToBeat(ulong dead, ulong board, int numberOfCards)
        {
            var mine = Hand.Evaluate(dead, numberOfCards);
            var free = dead.GetFreeCards();
            int beaten = 0, total = 0;
            for (int i = 0; i < free.Length; i++)
            {
                for (int j = i + 1; j < free.Length; j++)
                {
                    total++;
                    if (Hand.Evaluate(free[i] | free[j] | board, numberOfCards) > mine)
                        beaten++;
                }
            }
            return new Rank(beaten, total);
        }
    }
}
