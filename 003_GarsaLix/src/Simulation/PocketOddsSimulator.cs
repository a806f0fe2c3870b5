using System.Linq;
using GarsaLix.HoldemHand;
using GarsaLix.Linq;

namespace GarsaLix.Simulation
{
    /// <summary>
    /// Calculates the user's equity and made-hand chances from the pocket: each pass deals a
    /// random flop and plays it out as the flop simulation does, with no flop folds.
    /// </summary>
    public class PocketOddsSimulator : OddsSimulator
    {
        public new ResultsTally Tally { get { return (ResultsTally)base.Tally; } }

        public readonly ulong mypocketmask;
        public readonly int pocketopp;
        private readonly int numopp;
        private readonly bool BBChecked;

        public PocketOddsSimulator(PokerCalculator calculator)
            : base(StreetState.Pocket, PokerSimulation.DefaultCommunitySimulationCount, PokerSimulation.DefaultSimulationUpdateInterval, new ResultsTally(), calculator.Simulation)
        {
            DealtCardView cards = calculator.Dealt;
            this.mypocketmask = StateMask.GetPocketMask(cards.PocketCard1, cards.PocketCard2);
            // As on the later streets, numopp is the last opponent's index and pocketopp the last
            // index still in after the pocket folds.
            this.numopp = calculator.NumberOfOpponents - 1;
            this.pocketopp = this.numopp - calculator.Folds[StreetState.Pocket];
            this.BBChecked = calculator.BBNoOptionFold;
        }
        protected override void OnRun()
        {
            var flopmask = Hand.GetRandomHand(this.mypocketmask, 3, RandomExtensions.Random);
            PokerSimulation.RunAndTestSingleFlopSimulation(this.numopp, this.mypocketmask | flopmask, this.BBChecked, this.pocketopp, flopmask, this.mypocketmask, this.pocketopp, this.Tally);
        }
        /// <summary>
        /// Returns null instead of throwing when the calculator is not in a state the pocket
        /// simulation accepts.
        /// </summary>
        public static PocketOddsSimulator TryCreateSimulator(PokerCalculator calculator)
        {
            if (IsValidState(calculator))
            {
                return new PocketOddsSimulator(calculator);
            }
            return null;
        }
        public static bool IsValidState(PokerCalculator calculator)
        {
            return calculator.CompletedState == StreetState.Pocket
                    && calculator.NumberOfOpponents > 0
                    && calculator.NumberOfOpponents <= 9
                    && calculator.Folds.Values.Sum() < calculator.NumberOfOpponents
                    && calculator.NumberOfOpponents < Hand.PocketGroup_opp.Length;
        }
    }
}
