using System;
using System.Linq;
using GarsaLix.HoldemHand;
using GarsaLix.Linq;

namespace GarsaLix.Simulation
{
    public class TurnCardColorsSimulator : CardRatingSimulator
    {
        private readonly UInt64 mypocketmask;  // our hand
        private readonly UInt64 flopmask;   // flop mask
        private readonly UInt64 turnmask;   // turn mask
        private readonly UInt64 deadmask;

        private readonly Int32 numopp;  // number of opponents
        private readonly Int32 pocketfold;  // number of opponents that have already folded
        private readonly Int32 flopfold;  // number of opponents that have already folded
        private readonly Int32 turnfold;  // number of opponents that have already folded
        private readonly Int32 pocketopp; // number of opponents that matter
        private readonly Int32 flopopp;   // number of opponents that matter
        private readonly Int32 turnopp;   // number of opponents that matter

        private readonly Int32[] opp_pockGroup;     // up to 8 handgroup indices
        private readonly Int32[] opp_losses_sim_flop;    // head to head flop losses sim per index
        private readonly Int32[] opp_losses_sim_turn;    // head to head turn losses sim per index

        private readonly Boolean BBChecked;

        #region Constructors

        public TurnCardColorsSimulator(PokerCalculator calculator)
            : this(calculator, PokerSimulation.DefaultCardRatingSimulationCount)
        {
        }

        public TurnCardColorsSimulator(PokerCalculator calculator, Int32 numLoops)
            : this(calculator, numLoops, PokerSimulation.DefaultSimulationUpdateInterval)
        {
        }

        public TurnCardColorsSimulator(PokerCalculator calculator, Int32 numLoops, TimeSpan updateInterval)
            : base(StreetState.Turn, numLoops, updateInterval, calculator.Simulation)
        {
            DealtCardView dealtView = calculator.Dealt;

            mypocketmask = StateMask.GetPocketMask(dealtView.PocketCard1, dealtView.PocketCard2);  // our hand
            flopmask = StateMask.GetFlopMask(dealtView.CommunityCard1, dealtView.CommunityCard2, dealtView.CommunityCard3);   // flop mask
            turnmask = StateMask.GetTurnMask(flopmask, dealtView.TurnCard);   // turn mask
            // Dead cards are the board through the turn plus our pocket; opponents and rivers are
            // drawn only from the rest.
            deadmask = turnmask | mypocketmask;

            // 46 entries, one per possible river card once six cards are known.
            losses_c = new Int32[46];
            freeCards_c = deadmask.GetFreeCards();

            // One is subtracted here, so numopp is the count minus one; array sizes below add it
            // back.
            numopp = calculator.NumberOfOpponents - 1;  // number of opponents
            pocketfold = calculator.Folds[StreetState.Pocket];  // number of opponents that have already folded
            flopfold = calculator.Folds[StreetState.Flop];  // number of opponents that have already folded
            turnfold = calculator.Folds[StreetState.Turn];  // number of opponents that have already folded
            // Each street's remaining opponents are the previous street's minus that street's
            // folds, e.g. 5 opponents, 1 folded preflop and 2 on the flop leave pocketopp 4 and
            // flopopp 2.
            pocketopp = numopp - pocketfold; // number of opponents that matter
            flopopp = pocketopp - flopfold;   // number of opponents that matter
            turnopp = flopopp - turnfold;   // number of opponents that matter

            opp_pockGroup = new Int32[numopp + 1];     // up to 8 handgroup indices
            opp_losses_sim_flop = new Int32[Math.Max(0, pocketopp + 1)];    // head to head flop losses sim per index
            opp_losses_sim_turn = new Int32[Math.Max(0, flopopp + 1)];    // head to head turn losses sim per index

            losses_c = new Int32[46];
            freeCards_c = deadmask.GetFreeCards();

            // Passed to pocket-hand filling for the case where the big blind checked without
            // facing a fold option.
            BBChecked = calculator.BBNoOptionFold;
        }

        #endregion

        #region ICardRatingSimulator Members

        public override void Run()
        {
            if (!IsValidState)
            {
                return;
            }

            // Builds one entry per free river card: 52 cards minus 2 pocket, 3 flop and 1 turn
            // leaves 46, matching the size of losses_c and the index range used here.
            var simulates = Enumerable.Range(0, 46)
                .Select(index_c => new
                {
                    index_c,
                    rivermask_c = turnmask | freeCards_c[index_c],
                })
                .Select(c => new
                {
                    c.index_c,
                    c.rivermask_c,
                    deadmask_c = mypocketmask | c.rivermask_c,
                })
                .Select(c => new
                {
                    c.index_c,
                    c.rivermask_c,
                    c.deadmask_c,
                    myhandvalue_c = Hand.Evaluate(mypocketmask | c.rivermask_c, 7),
                })
                .Select(c => new
                {
                    c.index_c,
                    c.rivermask_c,
                    c.deadmask_c,
                    c.myhandvalue_c
                });
                
            // Materializes the query once so the hand evaluation for each river card runs only
            // once, not on every pass of the loop below.
            simulates = simulates.ToArray();

            ClearUpdate();

            // Each loop pass simulates every one of the 46 river cards once, so losses_c[i]
            // divided by totalSimulations gives the loss rate for river card i.
            for (Int32 loop_c = 0; loop_c < numloops_c; loop_c++)
            {
                totalSimulations++;
                foreach (var c in simulates)
                {
                    // Cancellation is checked per river card so a cancel request stops within one
                    // iteration; the final OnUpdate is skipped on that path.
                    if (this.Simulation.IsCancelling)
                    {
                        return;
                    }

                    DoColorIteration(
                        c.index_c,
                        c.rivermask_c,
                        c.deadmask_c,
                        c.myhandvalue_c,
                        BBChecked, 
                        flopopp, flopmask, 
                        turnopp, turnmask, 
                        losses_c, numopp);
                }

                if (IsUpdatePending && !this.Simulation.IsCancelling)
                {
                    OnUpdate();
                }
            }

            // Publishes the last partial results even if no update interval elapsed during the
            // loops.
            OnUpdate();
        
        }

        #endregion

        /// <summary>
        /// Rejects states where folds exceed seated opponents, which give negative counts (the
        /// constructor keeps its array sizes at zero or more for them).
        /// </summary>
        public bool IsValidState
        {
            get
            {
                return ((numopp >= 0) &&
                    (flopopp >= 0) &&
                    (turnopp <= flopopp) &&
                    (turnopp >= 0) &&
                    (numopp < Hand.PocketGroup_opp.Length));     // make sure handgroup matrix won't exceed bounds
            }
        }

        private static void DoColorIteration(
            Int32 index_c,
            UInt64 rivermask_c,
            UInt64 deadmask_c,
            UInt32 myhandvalue_c,
            Boolean BBChecked,
            Int32 flopopp,
            UInt64 flopmask,
            Int32 turnopp,
            UInt64 turnmask,
            Int32[] losses_c,
            Int32 numopp)
        {
            // A fresh mask array per iteration; numopp + 1 slots because numopp was already
            // reduced by one in the constructor.
            UInt64[] opp_mask = new UInt64[numopp + 1];

            // Order matters: pocket hands are dealt first against the dead cards, then narrowed by
            // flop and turn play, before the showdown tally.
            PokerSimulation.FillPocketHandsAndSort(opp_mask, deadmask_c, BBChecked);
            PokerSimulation.SimulateAndSortHandsOnFlop(flopopp, flopmask, opp_mask);
            PokerSimulation.SimulateAndSortHandsOnTurn(opp_mask, turnopp, turnmask);

            TallyResult(index_c, rivermask_c, myhandvalue_c, turnopp, losses_c, opp_mask);
        }

        private static void TallyResult(Int32 index_c, UInt64 rivermask_c, UInt32 myhandvalue_c, Int32 turnopp, Int32[] losses_c, UInt64[] opp_mask)
        {
            if (PokerSimulation.IsLoss(rivermask_c, myhandvalue_c, opp_mask, turnopp))
            {
                losses_c[index_c]++;
            }
        }
    }
}
