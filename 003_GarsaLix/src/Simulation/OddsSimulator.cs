/*
 * Runs an odds simulation on a background or calling thread by repeatedly calling the subclass's
 * OnRun until the shared LossesTally reaches the requested total, stopping early if the owning
 * SimulationStateMachine reports cancellation. While it runs, it raises Update at most once per
 * update interval, and only after enough new iterations have been tallied. FromCalculator picks
 * the street-specific subclass that matches the calculator's completed state.
 */
using System;
using System.Threading;
using GarsaLix.HoldemHand;

namespace GarsaLix.Simulation
{
    public abstract class OddsSimulator
    {
        public event EventHandler Update;

        public OddsSimulator(StreetState state, int numLoops, TimeSpan updateInterval, LossesTally tally, SimulationStateMachine simulation)
        {
            _state = state;
            _numLoops = numLoops;
            _updateInterval = updateInterval;
            _tally = tally;
            _simulation = simulation;
        }

        private TimeSpan _updateInterval;
        private int _numLoops;
        private StreetState _state;
        private LossesTally _tally;
        private SimulationStateMachine _simulation;

        public SimulationStateMachine Simulation { get { return _simulation; } }

        /// <summary>
        /// Runs Run through the delegate's asynchronous invoke and returns a handle that becomes
        /// signalled when Run finishes, so Update handlers fire on that worker thread.
        /// </summary>
        public WaitHandle BeginRun()
        {
            Action runner = new Action(Run);
            var asyncResult = runner.BeginInvoke(null, null);

            return asyncResult.AsyncWaitHandle;
        }

        protected abstract void OnRun();

        public void Run()
        {
            // The first update needs an absolute minimum total, not a minimum relative to the
            // starting total.
            ClearUpdate();

            // The loop ends only once OnRun's work brings Tally.Total up to numLoops, or on
            // cancellation.
            while (_tally.Total < _numLoops)  
            {
                // A cancelled run returns here, so it skips the final Update below.
                if (Simulation.IsCancelling)
                    return;

                this.OnRun();

                if (IsUpdatePending)
                    OnUpdate();
            }

            // After a completed run, the final Update always fires, even if one was raised on the
            // last pass.
            OnUpdate();
        }

        private DateTime updateTime;
        private int minimumTotalForNextUpdate;

        /// <summary>
        /// After each update, the next one needs both the full interval again and
        /// MinimumIterationsBetweenUpdates more iterations beyond the current total.
        /// </summary>
        private void ResetUpdate()
        {
            updateTime = DateTime.Now + _updateInterval;
            minimumTotalForNextUpdate = _tally.Total + PokerSimulation.MinimumIterationsBetweenUpdates;
        }

        private void ClearUpdate()
        {
            updateTime = DateTime.Now + _updateInterval;
            minimumTotalForNextUpdate = PokerSimulation.MinimumStatisticsIterationsForUpdate;
        }

        private bool IsUpdatePending
        {
            get
            {
                // Both conditions must hold; if the interval has passed but too few iterations
                // have been tallied, the update waits.
                return (updateTime <= DateTime.Now)
                    && _tally.Total >= minimumTotalForNextUpdate;  
            }
        }

        private void OnUpdate()
        {
            // Copying the event to a local means a handler that unsubscribes between the null
            // check and the call can't cause a null call.
            var handler = Update;
            if (handler != null)
                handler(this, EventArgs.Empty);

            ResetUpdate();
        }

        public LossesTally Tally { get { return _tally; } }

        public StreetState State { get { return _state; } }

        /// <summary>
        /// Any other state returns null, and the chosen subclass's TryCreateSimulator may also
        /// return null.
        /// </summary>
        public static OddsSimulator FromCalculator(PokerCalculator calculator)
        {
            switch (calculator.CompletedState)
            {
                case StreetState.Pocket:
                    return PocketOddsSimulator.TryCreateSimulator(calculator);

                case StreetState.Flop:
                    return FlopOddsSimulator.TryCreateSimulator(calculator);

                case StreetState.Turn:
                    return TurnOddsSimulator.TryCreateSimulator(calculator);

                case StreetState.River:
                    return RiverOddsSimulator.TryCreateSimulator(calculator);
            }
            return null;
        }
    }
}
