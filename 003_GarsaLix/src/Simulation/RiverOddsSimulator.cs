/*
 * Sets up the river-stage odds simulator from a calculator's dealt cards and fold counts. It
 * precomputes bitmasks of the known cards, the player's seven-card hand value and how many
 * opponents remain after each street. Every OnRun call from the base loop passes these fixed
 * values and the shared Tally to PokerSimulation.RunAndTestRiverSimulation. TryCreateSimulator
 * checks IsValidState first, so callers get null instead of a simulator for a calculator that
 * doesn't qualify.
 */
using System;
using System.Linq;
using GarsaLix.HoldemHand;

namespace GarsaLix.Simulation
{
    /// <summary>
    /// Calculate odds on current state
    /// </summary>
    internal class RiverOddsSimulator : OddsSimulator
    {
        private const int updateoddsloop = 15000;
        // masks of known cards known at the current state
        private readonly ulong mypocketmask;
        private readonly ulong flopmask;
        private readonly ulong turnmask;
        public readonly ulong rivermask;
        public readonly ulong deadmask;
        // related to numbers of opponents with different layers of folding at the beginning
        private readonly int numopp;
        private readonly int pocketfold;
        private readonly int flopfold;
        private readonly int turnfold;
        private readonly int pocketopp;
        private readonly int flopopp;
        private readonly int turnopp;
        // if big blind checked the original hand before deal flop/did not fold without option
        private readonly bool BBChecked;
        // the hand value at current state
        private readonly uint myhandvalue;

        public RiverOddsSimulator(PokerCalculator calculator)
            : this(calculator, PokerSimulation.DefaultCommunitySimulationCount)
        {
        }

        public RiverOddsSimulator(PokerCalculator calculator, int numLoops)
            : this(calculator, numLoops, PokerSimulation.DefaultSimulationUpdateInterval)
        {
        }

        /// <summary>
        /// Each simulator gets its own new LossesTally, so counting starts at zero. The shorter
        /// constructors supply the default loop count and update interval.
        /// </summary>
        public RiverOddsSimulator(PokerCalculator calculator, int numLoops, TimeSpan updateInterval)
            : base(StreetState.River, numLoops, updateInterval, new LossesTally(), calculator.Simulation)
        {
            var dealt = calculator.Dealt;

            // create card masks
            mypocketmask = StateMask.GetPocketMask(dealt.PocketCard1, dealt.PocketCard2);
            flopmask = StateMask.GetFlopMask(dealt.CommunityCard1, dealt.CommunityCard2, dealt.CommunityCard3);
            turnmask = StateMask.GetTurnMask(flopmask, dealt.TurnCard);
            rivermask = StateMask.GetRiverMask(turnmask, dealt.RiverCard);
            // Each street mask builds on the one before, so rivermask holds all five community
            // cards and deadmask adds the two pocket cards. That gives the seven known cards
            // evaluated below.
            deadmask = mypocketmask | rivermask;

            // evaluate my hand
            myhandvalue = Hand.Evaluate(deadmask, 7);

            // initialize numbers of opponents for current state
            numopp = calculator.NumberOfOpponents - 1;
            pocketfold = calculator.Folds[StreetState.Pocket];
            flopfold = calculator.Folds[StreetState.Flop];
            turnfold = calculator.Folds[StreetState.Turn];
            // Each street's count subtracts that street's folds from the previous count; for
            // example, 5 opponents with folds of 1, 1 and 0 give numopp 4, pocketopp 3, flopopp 2
            // and turnopp 2.
            pocketopp = numopp - pocketfold;
            flopopp = pocketopp - flopfold;
            turnopp = flopopp - turnfold;

            BBChecked = calculator.BBNoOptionFold;
        }

        protected override void OnRun()
        {
            // All inputs are fixed at construction, so each pass varies only through the
            // simulation itself and adds its results to Tally.
            PokerSimulation.RunAndTestRiverSimulation(numopp, deadmask, BBChecked, pocketopp, flopmask, turnmask, rivermask, myhandvalue, turnopp, flopopp, Tally);
        }

        public static RiverOddsSimulator TryCreateSimulator(PokerCalculator calculator)
        {
            if (IsValidState(calculator))
                return new RiverOddsSimulator(calculator);

            return null;
        }

        public static bool IsValidState(PokerCalculator calculator)
        {
            // A valid state needs the river to be completed, at least one opponent, total folds
            // across all streets below the opponent count, and fewer opponents than
            // Hand.PocketGroup_opp has entries.
            return calculator.CompletedState == StreetState.River
                && calculator.NumberOfOpponents > 0
                && calculator.Folds.Values.Sum() < calculator.NumberOfOpponents
                && calculator.NumberOfOpponents < Hand.PocketGroup_opp.Length;
        }
    }
}
