/*
 * Estimates, by random deals, how each possible turn card affects the player's chance of losing,
 * given their pocket cards and the flop. For each of the 47 unseen cards, one iteration deals
 * opponent hands, plays them through the flop and a turn that includes that card, adds a random
 * river for the player, and counts a loss at that card's index in losses_c. Run repeats this pass
 * over all 47 cards numloops_c times, counting passes in totalSimulations, returns early when the
 * simulation is cancelling, and reports progress through OnUpdate.
 */
namespace GarsaLix.Simulation {
	using System;
	using System.Diagnostics.Contracts;
	using System.Linq;

	using GarsaLix.HoldemHand;
	using GarsaLix.Linq;

	/// <remarks>
	/// Must be thread-friendly!
	/// </remarks>
	class FlopCardColorsSimulator : CardRatingSimulator {
		const int commLoops = 75000;    // iterations in each loop
		const int updateoddsloop = 7500;    // updates after each loop
		const int colorcardsloop = 400;    // number of cards to color

		readonly ulong flopmask;
		readonly ulong mypocketmask;
		readonly ulong deadmask;

		readonly int numopp;          	// opponents
		readonly int pocketfold;      	// folders on pocket street
		readonly int flopfold;        	// folders on flop street

		readonly int pocketopp;        	// opponent remaining on flop
		readonly int flopopp;         	// opponent remaining on turn
		bool BBChecked;

		public FlopCardColorsSimulator(PokerCalculator calculator) : this(calculator, PokerSimulation.DefaultCardRatingSimulationCount)
		{
		}

		public FlopCardColorsSimulator(PokerCalculator calculator, int numLoops)
			: this(calculator, numLoops, PokerSimulation.DefaultSimulationUpdateInterval)
		{
		}

		public FlopCardColorsSimulator(PokerCalculator calculator, int numLoops, TimeSpan updateInterval)
			: base(StreetState.Flop, numLoops, updateInterval, calculator.Simulation)
		{
			var dealt = calculator.Dealt;
			this.flopmask = StateMask.GetFlopMask(dealt.CommunityCard1, dealt.CommunityCard2, dealt.CommunityCard3);

			this.mypocketmask = StateMask.GetPocketMask(dealt.PocketCard1, dealt.PocketCard2);
			this.deadmask = mypocketmask | flopmask;

			// Example: 4 opponents with 1 pocket fold and 1 flop fold give numopp 3, pocketopp 2
			// and flopopp 1.
			this.numopp = calculator.NumberOfOpponents - 1;
			this.pocketfold = calculator.Folds[StreetState.Pocket];
			this.flopfold = calculator.Folds[StreetState.Flop];

			this.pocketopp = numopp - pocketfold;
			this.flopopp = pocketopp - flopfold;

			this.BBChecked = calculator.BBNoOptionFold;

			// 47 is 52 cards less 2 pocket and 3 flop cards: one loss counter per free card,
			// indexed the same way as freeCards_c.
			this.losses_c = new int[47];
			this.freeCards_c = deadmask.GetFreeCards();
		}

		public override void Run()
		{
			if (!IsValidState)
				return;

			// For each free card index, the turn mask is the flop plus that card and the dead mask
			// is the pocket plus that turn mask.
			var pairs = Enumerable.Range(0, 47).Select(index_c => new { index_c, turnmask_c = flopmask | freeCards_c[index_c] })
				.Select(c => new { c, deadmask_c = mypocketmask | c.turnmask_c })
				.Select(c => new { c.c.index_c, c.c.turnmask_c, c.deadmask_c });
			// hard cache
			pairs = pairs.ToArray();

			ClearUpdate();

			for (var index = 0; index < numloops_c; index++) {
				foreach (var pair in pairs) {
					if (this.Simulation.IsCancelling)
						return;
					DoColorIteration(losses_c, pair.index_c, pair.turnmask_c, pair.deadmask_c, BBChecked, flopopp, flopmask, mypocketmask, numopp);
				}

				++totalSimulations;

				if (IsUpdatePending && !this.Simulation.IsCancelling)
					OnUpdate();
			}
			// Publishes the final counts after all passes; a cancelled run returns earlier and
			// skips this call.
			OnUpdate();
		}

		public bool IsValidState
		{
			get {
				// Run does nothing unless the counters exist and 0 ≤ flopopp ≤ numopp <
				// PocketGroup_opp.Length; for example, folds that outnumber opponents make flopopp
				// negative.
				return this.losses_c != null
					&& 0 <= numopp && 0 <= flopopp
					&& flopopp <= numopp && numopp < Hand.PocketGroup_opp.Length;
			}
		}

		static void DoColorIteration(int[] losses_c, int index_c, ulong turnmask_c, ulong deadmask_c,
			bool BBChecked, int flopopp, ulong flopmask, ulong mypocketmask, int numopp)
		{
			// A fresh array for each iteration, so iterations share no opponent hands.
			var oppMask = new ulong[numopp + 1];  // +1 for simulation

			var dead_c = PokerSimulation.FillPocketHandsAndSort(oppMask, deadmask_c, BBChecked);

			PokerSimulation.SimulateAndSortHandsOnFlop(flopopp, flopmask, oppMask);
			PokerSimulation.SimulateAndSortHandsOnTurn(oppMask, flopopp, turnmask_c);

			TallyResult(losses_c, index_c, turnmask_c, flopopp, mypocketmask, oppMask, dead_c);
		}

		static void TallyResult(int[] losses_c, int index_c, ulong turnmask_c, int flopopp, ulong mypocketmask, ulong[] opp_mask, ulong dead_c)
		{
			// One random card outside dead_c, added to the flop and turn, completes five board
			// cards; with the two pocket cards, seven are scored.
			var myhand = Hand.GetRandomHand(dead_c, 1, RandomExtensions.Random) | turnmask_c;
			var score = Hand.Evaluate(mypocketmask | myhand, 7);
			if (PokerSimulation.IsLoss(myhand, score, opp_mask, flopopp))
				++losses_c[index_c];
		}
	}
}
