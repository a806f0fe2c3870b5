using System;

namespace GarsaLix.HoldemHand
{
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

        public static readonly int[][] PocketGroup_opp = new int[10][];

        public static ulong ParseHand(string hand) { throw new NotImplementedException(); }
        public static string MaskToString(ulong mask) { throw new NotImplementedException(); }
        public static int BitCount(ulong mask) { throw new NotImplementedException(); }
        public static uint Evaluate(ulong cards, int numberOfCards) { throw new NotImplementedException(); }
        public static HandTypes EvaluateType(ulong cards) { throw new NotImplementedException(); }
        public static ulong GetRandomHand(ulong dead, int ncards, Random random) { throw new NotImplementedException(); }
    }
}
