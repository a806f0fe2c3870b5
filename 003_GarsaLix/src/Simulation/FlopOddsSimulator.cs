/*
 * Runs flop odds simulations for the calculator's current hand. The constructor turns the dealt
 * pocket and community cards into bitmasks and works out how many opponents remain after pocket
 * and flop folds. Each OnRun passes those values, with the tally, to
 * PokerSimulation.RunAndTestSingleFlopSimulation. TryCreateSimulator builds a simulator only when
 * IsValidState accepts the calculator, and otherwise returns null.
 */
namespace GarsaLix.Simulation
{
    using System;
    using System.Linq;
    using System.Diagnostics.Contracts;
    using GarsaLix.HoldemHand;
    using HoldemHand;
    public class FlopOddsSimulator : OddsSimulator
    {
        public new ResultsTally Tally
        {
            // The base tally is the ResultsTally created in the constructor, so this cast holds.
            get { return (ResultsTally)base.Tally; }
        }
        public readonly ulong flopmask;
        public readonly ulong mypocketmask;
        public readonly ulong deadmask;
        private readonly int numopp;
        private readonly int pocketfold;
        private readonly int flopfold;
        private readonly int pocketopp;
        private readonly int flopopp;
        private bool BBChecked;
        public DeckCardCollection _CardBank;
        public FlopOddsSimulator(PokerCalculator calculator)
            : this(calculator, PokerSimulation.DefaultCommunitySimulationCount)
        {
        }
        public FlopOddsSimulator(PokerCalculator calculator, int numLoops)
            : this(calculator, numLoops, PokerSimulation.DefaultSimulationUpdateInterval)
        {
        }
        public FlopOddsSimulator(PokerCalculator calculator, int numLoops, TimeSpan updateInterval)
            : base(StreetState.Flop, numLoops, updateInterval, new ResultsTally(), calculator.Simulation)
        {
            DealtCardView cards = calculator.Dealt;
            this.flopmask = StateMask.GetFlopMask(cards.CommunityCard1, cards.CommunityCard2, cards.CommunityCard3);
            this.mypocketmask = StateMask.GetPocketMask(cards.PocketCard1, cards.PocketCard2);
            // Pocket and flop cards together form the dead-card mask.
            this.deadmask = this.mypocketmask | this.flopmask;
            // Opponent counts step down by street: with NumberOfOpponents 5, one pocket fold and
            // two flop folds, numopp is 4, pocketopp 3 and flopopp 1.
            this.numopp = calculator.NumberOfOpponents - 1;
            this.pocketfold = calculator.Folds[StreetState.Pocket];
            this.flopfold = calculator.Folds[StreetState.Flop];
            this.pocketopp = this.numopp - this.pocketfold;
            this.flopopp = this.pocketopp - this.flopfold;
            this.BBChecked = calculator.BBNoOptionFold;
        }
        protected override void OnRun()
        {
            PokerSimulation.RunAndTestSingleFlopSimulation(this.numopp, this.deadmask, this.BBChecked, this.pocketopp, this.flopmask, this.mypocketmask, this.flopopp, this.Tally);
        }
        public static FlopOddsSimulator TryCreateSimulator(PokerCalculator calculator)
        {
            if (IsValidState(calculator))
            {
                return new FlopOddsSimulator(calculator);
            }
            return null;
        }
        /// <summary>
        /// Requires a completed flop, between one and nine opponents, fewer total folds than
        /// opponents, and an opponent count below the length of Hand.PocketGroup_opp; for example,
        /// three opponents with three folds fails.
        /// </summary>
        public static bool IsValidState(PokerCalculator calculator)
        {
            return calculator.CompletedState == StreetState.Flop
                    && calculator.NumberOfOpponents > 0
                    && calculator.NumberOfOpponents <= 9
                    && calculator.Folds.Values.Sum() < calculator.NumberOfOpponents
                    && calculator.NumberOfOpponents < Hand.PocketGroup_opp.Length;
        }
    }
}
