using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GarsaLix.HoldemHand
{
    /// <summary>
    /// Texas Hold'em hand evaluation over card masks. Card i is bit i of a ulong: bit
    /// suit * 13 + rank, suits clubs, diamonds, hearts, spades, ranks 0 (deuce) to 12 (ace), so each
    /// suit is a 13-bit block and the higher bits are the higher cards of a suit.
    /// </summary>
    /// <remarks>
    /// A hand value is the hand type in bits 20 to 23 and up to five ranks, one per 4-bit nibble
    /// from bit 16 down, in the order they decide ties (the ranks that make the type first, then the
    /// kickers). A stronger hand has the larger value; equal hands have equal values.
    /// </remarks>
    public static class Hand
    {
        public enum HandTypes
        {
            HIGH_CARD,
            PAIR,
            TWO_PAIR,
            THREE_OF_KIND,
            STRAIGHT,
            FLUSH,
            FULL_HOUSE,
            FOUR_OF_KIND,
            STRAIGHT_FLUSH,
        }

        private const string RankChars = "23456789TJQKA";
        private const string SuitChars = "cdhs";
        private const int TypeShift = 20;

        // Tables over the 8192 13-bit rank sets, filled once at start-up.
        private static readonly int[] TopRank = new int[8192];        // highest rank in the set, -1 if empty
        private static readonly uint[] TopFive = new uint[8192];      // up to five highest ranks, one per nibble from bit 16 down
        private static readonly int[] StraightTop = new int[8192];    // highest straight's top rank, -1 if none (A-2-3-4-5 tops at 3)
        private static readonly byte[] SetBits = new byte[8192];

        static Hand()
        {
            TopRank[0] = -1;
            for (int set = 1; set < 8192; set++)
            {
                TopRank[set] = HighestBit(set);
                SetBits[set] = (byte)(SetBits[set >> 1] + (set & 1));
            }
            for (int set = 0; set < 8192; set++)
            {
                uint packed = 0;
                int rest = set;
                for (int shift = 16; shift >= 0 && rest != 0; shift -= 4)
                {
                    int r = TopRank[rest];
                    packed |= (uint)r << shift;
                    rest &= ~(1 << r);
                }
                TopFive[set] = packed;

                StraightTop[set] = -1;
                for (int top = 12; top >= 4; top--)
                {
                    int run = 0x1F << (top - 4);
                    if ((set & run) == run)
                    {
                        StraightTop[set] = top;
                        break;
                    }
                }
                if (StraightTop[set] < 0 && (set & 0x100F) == 0x100F)
                    StraightTop[set] = 3;
            }
            PocketGroup_opp = PocketRanking.Build();
        }

        private static int HighestBit(int set)
        {
            int r = -1;
            while (set != 0)
            {
                set >>= 1;
                r++;
            }
            return r;
        }

        /// <summary>
        /// Ranks of the 169 starting hands, 1 the strongest, against 1 to 10 opponents:
        /// PocketGroup_opp[n][PocketIndex(...)] is the rank against n + 1 opponents.
        /// </summary>
        public static readonly int[][] PocketGroup_opp;

        /// <summary>
        /// Index 0 to 168 of a starting hand: row the higher rank and column the lower one for a
        /// suited hand, the other way round for an offsuit one, and pairs on the diagonal.
        /// </summary>
        internal static int PocketIndex(int card1, int card2)
        {
            int r1 = card1 % 13, r2 = card2 % 13;
            int hi = Math.Max(r1, r2), lo = Math.Min(r1, r2);
            bool suited = card1 / 13 == card2 / 13;
            return suited ? hi * 13 + lo : lo * 13 + hi;
        }

        /// <summary>
        /// Parses card text such as "As Kd", "as kd" or "AsKd" (any case, spaces optional) into a mask.
        /// </summary>
        public static ulong ParseHand(string hand)
        {
            if (hand == null) throw new ArgumentNullException("hand");
            ulong mask = 0;
            int i = 0;
            while (i < hand.Length)
            {
                if (char.IsWhiteSpace(hand[i]))
                {
                    i++;
                    continue;
                }
                int rank = RankChars.IndexOf(char.ToUpperInvariant(hand[i++]));
                int suit = i < hand.Length ? SuitChars.IndexOf(char.ToLowerInvariant(hand[i++])) : -1;
                if (rank < 0 || suit < 0)
                    throw new ArgumentException("Not a card list: " + hand, "hand");
                mask |= 1UL << (suit * 13 + rank);
            }
            return mask;
        }

        /// <summary>
        /// The cards of a mask as text, highest bit first, e.g. "As Kd".
        /// </summary>
        public static string MaskToString(ulong mask)
        {
            var builder = new StringBuilder();
            for (int card = 51; card >= 0; card--)
            {
                if ((mask & (1UL << card)) == 0)
                    continue;
                if (builder.Length > 0)
                    builder.Append(' ');
                builder.Append(RankChars[card % 13]).Append(SuitChars[card / 13]);
            }
            return builder.ToString();
        }

        public static int BitCount(ulong mask)
        {
            return SetBits[(int)(mask & 0x1FFF)] + SetBits[(int)((mask >> 13) & 0x1FFF)]
                + SetBits[(int)((mask >> 26) & 0x1FFF)] + SetBits[(int)((mask >> 39) & 0x1FFF)];
        }

        /// <summary>
        /// Value of the best five of the numberOfCards cards in the mask.
        /// </summary>
        public static uint Evaluate(ulong cards, int numberOfCards)
        {
            int c = (int)(cards & 0x1FFF);
            int d = (int)((cards >> 13) & 0x1FFF);
            int h = (int)((cards >> 26) & 0x1FFF);
            int s = (int)((cards >> 39) & 0x1FFF);
            int ranks = c | d | h | s;

            int flushSuit = SetBits[c] >= 5 ? c : SetBits[d] >= 5 ? d : SetBits[h] >= 5 ? h : SetBits[s] >= 5 ? s : 0;
            if (flushSuit != 0 && StraightTop[flushSuit] >= 0)
                return Make(HandTypes.STRAIGHT_FLUSH, (uint)StraightTop[flushSuit] << 16);

            int quads = c & d & h & s;
            int atLeastTwo = (c & d) | (c & h) | (c & s) | (d & h) | (d & s) | (h & s);
            int atLeastThree = (c & d & h) | (c & d & s) | (c & h & s) | (d & h & s);
            int trips = atLeastThree & ~quads;
            int pairs = atLeastTwo & ~atLeastThree;

            if (quads != 0)
            {
                int q = TopRank[quads];
                return Make(HandTypes.FOUR_OF_KIND, (uint)q << 16 | Kicker(ranks & ~(1 << q)) << 12);
            }
            if (trips != 0)
            {
                int t = TopRank[trips];
                int rest = (trips | pairs) & ~(1 << t);
                if (rest != 0)
                    return Make(HandTypes.FULL_HOUSE, (uint)t << 16 | (uint)TopRank[rest] << 12);
            }
            if (flushSuit != 0)
                return Make(HandTypes.FLUSH, TopFive[flushSuit]);
            if (StraightTop[ranks] >= 0)
                return Make(HandTypes.STRAIGHT, (uint)StraightTop[ranks] << 16);
            if (trips != 0)
            {
                int t = TopRank[trips];
                return Make(HandTypes.THREE_OF_KIND, (uint)t << 16 | TopFive[ranks & ~(1 << t)] >> 4 & 0xFF00);
            }
            if (SetBits[pairs] >= 2)
            {
                int p1 = TopRank[pairs];
                int p2 = TopRank[pairs & ~(1 << p1)];
                return Make(HandTypes.TWO_PAIR, (uint)p1 << 16 | (uint)p2 << 12 | Kicker(ranks & ~(1 << p1) & ~(1 << p2)) << 8);
            }
            if (pairs != 0)
            {
                int p = TopRank[pairs];
                return Make(HandTypes.PAIR, (uint)p << 16 | TopFive[ranks & ~(1 << p)] >> 4 & 0xFFF0);
            }
            return Make(HandTypes.HIGH_CARD, TopFive[ranks]);
        }

        private static uint Kicker(int set)
        {
            return set == 0 ? 0 : (uint)TopRank[set];
        }

        private static uint Make(HandTypes type, uint ranks)
        {
            return (uint)type << TypeShift | ranks;
        }

        public static HandTypes EvaluateType(ulong cards)
        {
            return (HandTypes)(Evaluate(cards, BitCount(cards)) >> TypeShift);
        }

        /// <summary>
        /// ncards random cards that are not in dead.
        /// </summary>
        public static ulong GetRandomHand(ulong dead, int ncards, Random random)
        {
            if (BitCount(dead) + ncards > 52) throw new ArgumentOutOfRangeException("ncards");
            ulong hand = 0;
            while (ncards > 0)
            {
                ulong card = 1UL << random.Next(52);
                if (((dead | hand) & card) == 0)
                {
                    hand |= card;
                    ncards--;
                }
            }
            return hand;
        }
    }
}
