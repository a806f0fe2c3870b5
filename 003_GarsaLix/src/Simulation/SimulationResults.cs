/*
 * Holds the latest equity and made-hand odds from a simulation as nullable Probability values, and
 * announces each change through INotifyPropertyChanged so bound views can refresh. The LossesTally
 * overload of setOddsDisplay fills only Equity and clears the hand odds. The ResultsTally overload
 * fills Equity plus all seven hand categories against the same total. ResetHandProbabilities sets
 * all eight back to null, and because every setter is private these three methods are the only way
 * the values change from outside.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using GarsaLix.DataAccessLayer;

namespace GarsaLix.Simulation
{
    public class SimulationResults : INotifyPropertyChanged
    {
        #region Member properties
        /// <summary>
        /// The backing fields are hidden from the debugger so its view lists the public properties
        /// instead of showing each value twice.
        /// </summary>
        [Category("Probability")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Probability? _equity;

        [Category("Probability")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Probability? _twoPair;

        [Category("Probability")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Probability? _trips;

        [Category("Probability")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Probability? _straight;

        [Category("Probability")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Probability? _flush;

        [Category("Probability")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Probability? _fullHouse;

        [Category("Probability")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Probability? _quads;

        [Category("Probability")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Probability? _straightFlush;

        /// <summary>
        /// Every property uses the same setter: it stores the value and raises PropertyChanged only
        /// when the new value differs, so assigning an equal value causes no refresh. The string
        /// passed must match the property name exactly, or listeners matching on that name will
        /// miss the change.
        /// </summary>
        [Category("Probability")]
        public Probability? Equity
        {
            get { return _equity; }
            private set
            {
                if (_equity != value)
                {
                    _equity = value;
                    OnPropertyChanged("Equity");
                }
            }
        }

        [Category("Probability")]
        [DisplayName("Two Pair")]
        public Probability? TwoPair
        {
            get { return _twoPair; }
            private set
            {
                if (_twoPair != value)
                {
                    _twoPair = value;
                    OnPropertyChanged("TwoPair");
                }
            }
        }

        [Category("Probability")]
        public Probability? Trips
        {
            get { return _trips; }
            private set
            {
                if (_trips != value)
                {
                    _trips = value;
                    OnPropertyChanged("Trips");
                }
            }
        }

        [Category("Probability")]
        public Probability? Straight
        {
            get { return _straight; }
            private set
            {
                if (_straight != value)
                {
                    _straight = value;
                    OnPropertyChanged("Straight");
                }
            }
        }

        [Category("Probability")]
        public Probability? Flush
        {
            get { return _flush; }
            private set
            {
                if (_flush != value)
                {
                    _flush = value;
                    OnPropertyChanged("Flush");
                }
            }
        }

        [Category("Probability")]
        [DisplayName("Full House")]
        public Probability? FullHouse
        {
            get { return _fullHouse; }
            private set
            {
                if (_fullHouse != value)
                {
                    _fullHouse = value;
                    OnPropertyChanged("FullHouse");
                }
            }
        }

        [Category("Probability")]
        public Probability? Quads
        {
            get { return _quads; }
            private set
            {
                if (_quads != value)
                {
                    _quads = value;
                    OnPropertyChanged("Quads");
                }
            }
        }

        [Category("Probability")]
        [DisplayName("Straight Flush")]
        public Probability? StraightFlush
        {
            get { return _straightFlush; }
            private set
            {
                if (_straightFlush != value)
                {
                    _straightFlush = value;
                    OnPropertyChanged("StraightFlush");
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Every outcome not counted as a loss counts as a win. For example, Total 1000 with Losses
        /// 350 gives 650 wins and an Equity of Probability(650, 1000).
        /// </summary>
        private void SetEquity(LossesTally tally, StreetState mystate)
        {
            int totals = tally.Total;
            int wins = totals - tally.Losses;

            Equity = new Probability(wins, totals);
        }

        /// <summary>
        /// Used when only win/loss counts are available. The hand-category values are cleared so
        /// odds from an earlier ResultsTally run do not stay on display next to the new equity.
        /// </summary>
        internal void setOddsDisplay(LossesTally tally, StreetState mystate)
        {
            SetEquity(tally, mystate);

            //  Reset these values to null
            TwoPair = null;
            Trips = null;
            Straight = null;
            Flush = null;
            FullHouse = null;
            Quads = null;
            StraightFlush = null;
        }

        /// <summary>
        /// The ResultsTally is handed to SetEquity as a LossesTally, so its Total and Losses drive
        /// Equity while its per-category counts drive the other seven values.
        /// </summary>
        internal void setOddsDisplay(ResultsTally tally, StreetState mystate)
        {
            SetEquity(tally, mystate);

            // Every category is divided by the same Total, so Total 1000 with Flush 30 gives a
            // Flush of Probability(30, 1000).
            int totals = tally.Total;
            TwoPair = new Probability(tally.TwoPair, totals);
            Trips = new Probability(tally.Trips, totals);
            Straight = new Probability(tally.Straight, totals);
            Flush = new Probability(tally.Flush, totals);
            FullHouse = new Probability(tally.FullHouse, totals);
            Quads = new Probability(tally.Quads, totals);
            StraightFlush = new Probability(tally.StraightFlush, totals);
        }
        #endregion

        #region INotifyPropertyChanged
        /// <summary>
        /// Each setter calls this after updating its field, so handlers that read the property see
        /// the new value.
        /// </summary>
        protected void OnPropertyChanged(String name)
        {
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Unlike the LossesTally overload of setOddsDisplay, this also clears Equity, leaving
        /// every result empty.
        /// </summary>
        public void ResetHandProbabilities()
        {
            Equity = null;
            TwoPair = null;
            Trips = null;
            Straight = null;
            Flush = null;
            FullHouse = null;
            Quads = null;
            StraightFlush = null;
        }
    }
}
