/*
 * Holds the inputs of one poker odds calculation (dealt cards, folds, opponent count, big-blind
 * option) and reruns the background simulation whenever one of them changes. Card changes flow
 * through Dealt_CollectionChanged into InputState and State. InputState, folds, opponent count and
 * BBNoOptionFold each lead to OnParametersChanged, which rebuilds the odds and card-rating
 * simulators from the current state and restarts the state machine. The machine is given
 * BackGrndUpdateOdds_DoWork, which sets PocketRank or HandsToBeat, starts both simulators and
 * waits for them. Their Update events feed Statistics and per-card win rates, filtered by the
 * license.
 */
namespace GarsaLix {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using GarsaLix.HoldemHand;
    using GarsaLix.Simulation;


    /// <summary>
    /// Represents a complete state for the simulator, not including current hand results.
    /// </summary>
    /// <remarks>
    /// Events:
    ///   PropertyChanged is fired when a top-level property changes.  Including
    ///     State, InputState
    /// </remarks>
    public class PokerCalculator : INotifyPropertyChanged {
        private StreetState _inputState;
        private StreetState _state = StreetState.PrePocket;
        private string _name;
        private FoldsDictionary _folds;
        private DealtCardView _dealtCards;
        private readonly Licensing.LicenseManager _manager;
        private readonly object sync = new object();

        [Category("Rank")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Rank? _HandsToBeat;
        [Category("Rank")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Rank? _PocketRank;
        private int numopp_mt;
        private decimal? _potSize;
        private decimal? _toCall;
        private bool _bbNoOptionFold;

        private readonly SimulationStateMachine simulation;
        private OddsSimulator _simulator;
        private CardRatingSimulator _cardRatingSimulator;

        public StreetState State {
            get { return _state; }
            private set {
                if (_state != value) {
                    _state = value;
                    OnPropertyChanged("State");
                }
            }
        }

        public StreetState CompletedState {
            // The StreetState whose numeric value is one less than InputState.
            get { return (StreetState)InputState - 1; }
        }

        public StreetState InputState {
            get {
                return _inputState;
            }
            private set {
                if (_inputState != value) {
                    _inputState = value;
                    // Simulators are rebuilt before listeners hear of the new InputState.
                    OnParametersChanged();
                    OnPropertyChanged("InputState");
                }
            }
        }

        /// <summary>
        /// Sets InputState to match the number of cards dealt.
        /// </summary>
        public void Dealt_CollectionChanged(object sender, EventArgs e) {
            // n counts the leading run of filled slots. rest_null is true only if no card sits
            // after the first empty slot.
            int n = _dealtCards.Dealt.TakeWhile(c => c != null).Count();
            bool rest_null = _dealtCards.Dealt.Skip(n).All(c => c == null);

            StreetState ntos;
            // InputState is the street of the first mapping key above n, or PostRiver past the
            // last key. With 5 cards the next key is 6, so InputState is Turn while State becomes
            // Flop. With 3 cards InputState is Flop, but 3 has no mapping, so State is Mixed. With
            // 7 cards InputState is PostRiver.
            InputState = StateMapping.SkipWhile(kp => kp.Key <= n).Select(kp => kp.Value).Concat(new[] { StreetState.PostRiver }).First();
            State = StateMapping.TryGetValue(n, out ntos) && rest_null
                  ? ntos
                  : StreetState.Mixed;
        }

        /// <summary>
        /// Total card counts at the end of each street: two pocket cards, then three flop cards,
        /// one turn card and one river card. Entries are listed in ascending key order, which the
        /// SkipWhile lookup above relies on.
        /// </summary>
        private static Dictionary<int, StreetState> StateMapping = new Dictionary<int, StreetState>() {
            { 0, StreetState.PrePocket },
            { 2, StreetState.Pocket },
            { 5, StreetState.Flop },
            { 6, StreetState.Turn },
            { 7, StreetState.River},
        };

        /// <summary>
        /// Optional place to store a display string identifying the state of
        /// the calculator.  This is not used internally.
        /// </summary>
        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        public FoldsDictionary Folds {
            get { return _folds; }
        }

        public DealtCardView Dealt {
            get { return _dealtCards; }
        }

        public Licensing.LicenseManager LicenseManager {
            get { return _manager; }
        }

        public static string AppDataPath {
            get {
                // Per-user local application data folder with a GarsaLix subfolder, ending in a
                // separator.
                return System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "GarsaLix\\GarsaLix Calculator\\");
            }
        }

        public PokerCalculator() : this(null) { }
        public PokerCalculator(Licensing.LicenseManager licenseManager) {
            // A null manager falls back to Licensing.LicenseManager.DefaultManager.
            licenseManager = licenseManager ?? Licensing.LicenseManager.DefaultManager;

            // The state machine and all collections must exist before the NumberOfOpponents
            // assignment below. That assignment runs OnParametersChanged, which builds simulators
            // from this instance and restarts the machine.
            this.simulation = new SimulationStateMachine(this.BackGrndUpdateOdds_DoWork);

            _manager = licenseManager;
            _folds = new FoldsDictionary();
            _statistics = new SimulationResults();
            _dealtCards = new DealtCardView();

            Folds.PropertyChanged += new PropertyChangedEventHandler(Folds_Changed);
            Dealt.DealtCardsChanged += Dealt_CollectionChanged;
            // Stored as 7, which differs from the initial 0, so this assignment always triggers
            // the first simulator build.
            NumberOfOpponents = 8;
        }

        void Folds_Changed(object sender, PropertyChangedEventArgs e) {
            OnParametersChanged();
        }


        /// <summary>
        /// Stored minus one in numopp_mt, and the getter adds it back: setting 8 stores 7 and reads
        /// back 8. Only this setter takes the sync lock.
        /// </summary>
        public int NumberOfOpponents {
            get {
                return this.numopp_mt + 1;
            }
            set {
                value--; //opponents = human + computer
                lock (this.sync) {
                    if (this.numopp_mt != value) {
                        this.numopp_mt = value;
                        this.OnParametersChanged();
                        this.OnPropertyChanged("NumberOfOpponents");
                    }
                }
            }
        }

        /// <summary>
        /// Clears both ranks, since they belong to the old inputs. It then swaps in fresh
        /// simulators, with the property setters moving the Update subscriptions, and restarts the
        /// background work, which recomputes the ranks.
        /// </summary>
        private void OnParametersChanged() {
            this.PocketRank = null;
            this.HandsToBeat = null;

            this.OddsSimulator = OddsSimulator.FromCalculator(this);
            this.CardRatingSimulator = CardRatingSimulator.FromCalculator(this);
            this.simulation.Restart();
        }

        public bool BBNoOptionFold {
            get { return _bbNoOptionFold; }
            set {
                if (_bbNoOptionFold != value) {
                    _bbNoOptionFold = value;
                    OnParametersChanged();
                    OnPropertyChanged("BBNoOptionFold");
                }
            }
        }
        /// <summary>
        /// Pot size and call amount only raise notifications; they do not rebuild simulators or
        /// restart the simulation.
        /// </summary>
        public decimal? PotSize {
            get { return _potSize; }
            set {
                if (_potSize != value) {
                    _potSize = value;
                    OnPropertyChanged("PotSize");
                }
            }
        }
        public decimal? ToCall {
            get { return _toCall; }
            set {
                if (_toCall != value) {
                    _toCall = value;
                    OnPropertyChanged("ToCall");
                }
            }
        }

        #region Notify Property

        protected void OnPropertyChanged(string name) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Notify Property

        /// <summary>
        /// Resets only the current hand.
        /// </summary>
        public void Reset() {
            // Clears the hand inputs. Resetting BBNoOptionFold from true runs OnParametersChanged
            // and restarts the simulation, so Abort follows it. The pocket rank is cleared through
            // its field, which raises no PocketRank notification, while HandsToBeat goes through
            // its setter.
            _dealtCards.Reset();
            _folds.Reset();
            BBNoOptionFold = false;
            simulation.Abort();
            _PocketRank = null;
            HandsToBeat = null;
            _dealtCards.ResetCardWinRates();

            Statistics.ResetHandProbabilities();
            PotSize = null;
            ToCall = null;
        }

        public SimulationResults Statistics {
            get {
                return _statistics;
            }
        }
        private SimulationResults _statistics;

        public Rank? HandsToBeat {
            get { return _HandsToBeat; }
            private set {
                // Notifies only when nullness changes or when both have values that differ under
                // Rank's ratio equality. Replacing 1/2 with 2/4 counts as no change and keeps the
                // stored 1/2.
                if (_HandsToBeat.HasValue != value.HasValue || (_HandsToBeat.HasValue && _HandsToBeat.GetValueOrDefault() != value.GetValueOrDefault())) {
                    _HandsToBeat = value;
                    OnPropertyChanged("HandsToBeat");
                }
            }
        }
        public Rank? PocketRank {
            get { return _PocketRank; }
            private set {
                if (_PocketRank.HasValue != value.HasValue || (_PocketRank.HasValue && _PocketRank.GetValueOrDefault() != value.GetValueOrDefault())) {
                    _PocketRank = value;
                    OnPropertyChanged("PocketRank");
                }
            }
        }

        /// <summary>
        /// Detaching from the previous simulator stops its Update events from reaching Statistics
        /// once it has been replaced.
        /// </summary>
        private OddsSimulator OddsSimulator {
            get { return _simulator; }
            set {
                var prev = _simulator;
                if (prev != null)
                    prev.Update -= Simulation_Update;
                _simulator = value;
                if (value != null)
                    value.Update += Simulation_Update;
            }
        }

        private CardRatingSimulator CardRatingSimulator {
            get { return _cardRatingSimulator; }
            set {
                var prev = _cardRatingSimulator;
                if (prev != null)
                    prev.Update -= CardSimulation_Update;
                _cardRatingSimulator = value;
                if (value != null)
                    value.Update += CardSimulation_Update;
            }
        }

        internal SimulationStateMachine Simulation { get { return this.simulation; } }

        /// <summary>
        /// The license restriction is checked against the calculator's State, not the simulator's.
        /// A ResultsTally goes through the typed setOddsDisplay overload unless turn hand-type
        /// probabilities are withheld, in which case it is passed as the plain Tally.
        /// </summary>
        private void Simulation_Update(object sender, EventArgs e) {
            var hovering = sender as OddsSimulator;

            var tally = hovering.Tally as ResultsTally;
            var restrictTurnHands = State == StreetState.Turn && !LicenseManager.License.ShowTurnHandTypeProbabilities;
            if (tally != null && !restrictTurnHands) {
                Statistics.setOddsDisplay(tally, hovering.State);
            }
            else {
                Statistics.setOddsDisplay(hovering.Tally, hovering.State);
            }
        }
        /// <summary>
        /// Reads the current CardRatingSimulator rather than the sender. Each free card's win rate
        /// is the share of simulations it did not lose: with 1000 simulations and 250 losses,
        /// WinRate becomes 750/1000. Cards are looked up in CardBank by the string from
        /// Hand.MaskToString.
        /// </summary>
        private void CardSimulation_Update(object sender, EventArgs e) {
            var sim = CardRatingSimulator;
            if (sim != null) {
                var restrictTurnCards = sim.State == StreetState.Turn
                    && !LicenseManager.License.ShowTurnCardRatings;
                if (!restrictTurnCards) {
                    var next = sim.freeCards_c;
                    for (int i = next.Length - 1; i >= 0; i--) {
                        Dealt.CardBank[Hand.MaskToString(next[i])].WinRate
                            = new Probability(sim.totalSimulations - sim.losses_c[i], sim.totalSimulations);
                    }

                }
            }
        }

        /// <summary>
        /// Each simulator is read once, so the rest of the run works on the same pair even if the
        /// properties are replaced meanwhile.
        /// </summary>
        private void BackGrndUpdateOdds_DoWork() {
            var simC = this.OddsSimulator;
            var simCr = this.CardRatingSimulator;
            WaitHandle simPocketHandle = null;
            WaitHandle simOddsHandle = null;

            if (simC != null) {
                // Each street casts to its matching simulator subclass, and any other state throws
                // NotSupportedException. The pocket case clears hand probabilities and sets only
                // PocketRank; later streets set only HandsToBeat.
                switch (simC.State) {
                    case StreetState.Pocket:
                        {
                            this.Statistics.ResetHandProbabilities();
                            var o = (PocketOddsSimulator)simC;
                            var rk = PokerSimulation.GetPocketRank(o.pocketopp, o.mypocketmask);
                            this.PocketRank = rk;
                            this.HandsToBeat = null;
                        }
                        break;
                    case StreetState.Flop:
                        {
                            var o = (FlopOddsSimulator)simC;
                            var rk = PokerSimulation.GetFlopHandsToBeat(o.deadmask, o.flopmask);
                            this.PocketRank = null;
                            this.HandsToBeat = rk;
                        }
                        break;
                    case StreetState.Turn:
                        {
                            var o = (TurnOddsSimulator)simC;
                            var rk = PokerSimulation.GetTurnHandsToBeat(o.deadmask, o.turnmask);
                            this.PocketRank = null;
                            this.HandsToBeat = rk;
                        }
                        break;
                    case StreetState.River:
                        {
                            var o = (RiverOddsSimulator)simC;
                            var rk = PokerSimulation.GetRiverHandsToBeat(o.deadmask, o.rivermask);
                            this.PocketRank = null;
                            this.HandsToBeat = rk;
                        }
                        break;
                    default:
                        throw new NotSupportedException();
                }

                // BeginRun yields the handle waited on below.
                simOddsHandle = simC.BeginRun();
            }

            if (simCr != null) {
                var restrictTurnCards = simCr.State == StreetState.Turn
                    && !LicenseManager.License.ShowTurnCardRatings;
                // When turn ratings are withheld, previous win rates are cleared. The simulator
                // still runs, but CardSimulation_Update then writes nothing.
                if (restrictTurnCards) {
                    this.Dealt.ResetCardWinRates();
                }
                simPocketHandle = simCr.BeginRun();
            }

            // WaitAll rejects null entries and empty arrays, so unused handles are dropped and the
            // wait is skipped when none remain. Otherwise the method returns only after every
            // started run's handle is signalled.
            var waits = new WaitHandle[] { simOddsHandle, simPocketHandle };
            var validWaits = waits.Where(w => w != null).ToArray();
            if (validWaits.Length > 0)
                WaitHandle.WaitAll(validWaits);
        }
    }
}
