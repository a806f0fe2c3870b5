/*
 * Builds card bitmasks for each street by formatting Card objects, using the invariant culture,
 * into a space-separated string that Hand.ParseHand turns into a mask. Turn and river masks build
 * on the street before: each ORs one parsed card into the earlier mask, so a nonzero flop mask
 * must exist before the turn, and a turn mask before the river.
 */
namespace GarsaLix {
	using System;
	using System.Diagnostics.Contracts;
	using System.Globalization;

	using GarsaLix.HoldemHand;

	public static class StateMask {
		public static ulong GetPocketMask(Card pocketCard1, Card pocketCard2) {
			Contract.Requires<ArgumentNullException>(pocketCard1 != null, "pocketCard1");
			Contract.Requires<ArgumentNullException>(pocketCard2 != null, "pocketCard2");

			// Depends on each Card's string form being text that ParseHand accepts; the invariant
			// culture keeps that text the same on every locale.
			var mask = Hand.ParseHand(string.Format(CultureInfo.InvariantCulture, "{0} {1}", pocketCard1, pocketCard2));
			return mask;
		}
		public static ulong GetFlopMask(Card communityCard1, Card communityCard2, Card communityCard3) {
			Contract.Requires<ArgumentNullException>(communityCard1 != null, "communityCard1");
			Contract.Requires<ArgumentNullException>(communityCard2 != null, "communityCard2");
			Contract.Requires<ArgumentNullException>(communityCard3 != null, "communityCard3");

			var mask = Hand.ParseHand(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}",
				communityCard1, communityCard2, communityCard3));
			return mask;
		}
		public static ulong GetTurnMask(ulong flopMask, Card turnCard) {
			Contract.Requires<ArgumentNullException>(turnCard != null, "turnCard");
			// A zero flop mask is rejected, so a turn mask cannot be built without a flop.
			Contract.Requires<ArgumentException>(flopMask != 0uL);

			var mask = flopMask | Hand.ParseHand(string.Format(CultureInfo.InvariantCulture, "{0}", turnCard));
			return mask;
		}
		public static ulong GetRiverMask(ulong turnMask, Card riverCard) {
			Contract.Requires<ArgumentNullException>(riverCard != null, "riverCard");
			Contract.Requires<ArgumentException>(turnMask != 0uL);

			// The result holds all five board cards: the flop, turn and river bits.
			var mask = turnMask | Hand.ParseHand(string.Format(CultureInfo.InvariantCulture, "{0}", riverCard));
			return mask;
		}
	}
}
