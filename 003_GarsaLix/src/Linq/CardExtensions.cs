using System.Diagnostics.Contracts;

namespace GarsaLix.Linq {
    public static class CardExtensions {
    
        /// <summary>
        /// Returns every card not in deadmask, highest bit first; the array length is 52 minus the
        /// dead count, e.g. 2 dead cards give 50 entries.
        /// </summary>
        public static ulong[] GetFreeCards(this ulong deadmask) {
            var freecards = new ulong[52 - HoldemHand.Hand.BitCount(deadmask)];

            ulong j = 0x8000000000000ul; // start at most significant card (not 0x1 where useless low cards start)
            ulong c = 0;

            for (; j >= 0x1ul; j >>= 1) {
                // The bit is free when OR-ing it in changes the mask.
                if ((j | deadmask) != deadmask) { freecards [c++] = j; }
            }

            return freecards;
        }
    }
}
