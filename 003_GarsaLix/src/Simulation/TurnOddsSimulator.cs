/*
 * Sets up a turn-street run of the odds simulation from a PokerCalculator's dealt cards and fold
 * counts. The constructor turns the cards into bit masks and works out opponent counts per street
 * once. OnRun then hands these values to PokerSimulation.RunAndTestSingleTurnSimulation, which
 * records into the ResultsTally. TryCreateSimulator checks IsValidState first and returns null
 * when the calculator's state does not fit.
 */
using System;
using System.Linq;
using GarsaLix.HoldemHand;

namespace GarsaLix.Simulation
{
    /// <summary>
    /// Class that calculates user's equity on the turn.
    /// </summary>
    public class TurnOddsSimulator : OddsSimulator
    {
        private const int updateoddsloop = 7500;
        private const int colorcardsloop = 400;

        public readonly ulong mypocketmask, flopmask, turnmask, deadmask;
        private readonly int numopp, pocketfold, flopfold, turnfold, pocketopp, flopopp, turnopp;
        private readonly bool BBChecked;

        /// <summary>
        /// Reads the base Tally as a ResultsTally, the type this class passes to the base
        /// constructor.
        /// </summary>
        public new ResultsTally Tally { get { return (ResultsTally)base.Tally; } }

        public TurnOddsSimulator(PokerCalculator calculator)
            : this(calculator, PokerSimulation.DefaultCommunitySimulationCount)
        { }
        public TurnOddsSimulator(PokerCalculator calculator, int numLoops)
            : this(calculator, numLoops, PokerSimulation.DefaultSimulationUpdateInterval)
        { }
        public TurnOddsSimulator(PokerCalculator calculator, int numLoops, TimeSpan updateInterval)
            : base(StreetState.Turn, numLoops, updateInterval, new ResultsTally(), calculator.Simulation)
        {
            DealtCardView dealt = calculator.Dealt;
            this.mypocketmask = StateMask.GetPocketMask(dealt.PocketCard1, dealt.PocketCard2);
            this.flopmask = StateMask.GetFlopMask(dealt.CommunityCard1, dealt.CommunityCard2, dealt.CommunityCard3);
            this.turnmask = StateMask.GetTurnMask(flopmask, dealt.TurnCard);
            // ORs turnmask with the pocket mask; the result goes to the run as its deadmask.
            this.deadmask = turnmask | mypocketmask;
            // Each street's fold count is then subtracted in order: with 4 opponents and folds of
            // 1, 1 and 0, numopp is 3, pocketopp is 2, flopopp is 1 and turnopp is 1. These
            // constructors do not check the counts, so negative values are only ruled out by going
            // through IsValidState.
            this.numopp = calculator.NumberOfOpponents - 1;
            this.pocketfold = calculator.Folds[StreetState.Pocket];
            this.flopfold = calculator.Folds[StreetState.Flop];
            this.turnfold = calculator.Folds[StreetState.Turn];
            this.pocketopp = numopp - pocketfold;
            this.flopopp = pocketopp - flopfold;
            this.turnopp = flopopp - turnfold;
            this.BBChecked = calculator.BBNoOptionFold;
        }

        protected override void OnRun()
        {
            PokerSimulation.RunAndTestSingleTurnSimulation(numopp, deadmask, BBChecked, pocketopp,
                        flopmask, flopopp, turnmask, turnopp, Tally, mypocketmask);
        }

        /// <summary>
        /// Returns null instead of throwing when the state is not valid, so callers must test the
        /// result.
        /// </summary>
        public static TurnOddsSimulator TryCreateSimulator(PokerCalculator calculator)
        {
            if(IsValidState(calculator))
            {
                return new TurnOddsSimulator(calculator);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// All five conditions must hold. The completed street must be the turn. NumberOfOpponents
        /// must lie from 1 to 9 and be below Hand.PocketGroup_opp.Length. The folds summed over
        /// every street must be fewer than NumberOfOpponents.
        /// </summary>
        public static bool IsValidState(PokerCalculator calculator)
        {
            return
                calculator.CompletedState == StreetState.Turn &&
                calculator.NumberOfOpponents > 0 &&
                calculator.NumberOfOpponents <= 9 &&
                calculator.Folds.Values.Sum() < calculator.NumberOfOpponents &&
                calculator.NumberOfOpponents < Hand.PocketGroup_opp.Length;
        }
    }
}
