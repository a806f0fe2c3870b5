using System;
using System.Threading;

namespace GarsaLix.Simulation
{
    /// <summary>
    /// Runs and processes the simulation that determines the strengths of individual
    /// hole cards, given the current state of the board. Create an instance for a 
    /// PokerCalculator via FromCalculator, run it, then read the results via the 
    /// class's members.
    /// </summary>
    /// <remarks>
    /// Run() executes the simulation on the calling thread; BeginRun() executes it 
    /// asynchronously and returns a WaitHandle that is signalled on completion.
    /// </remarks>
    public abstract class CardRatingSimulator
    {
        public int numloops_c;
        public int[] losses_c;
        public ulong[] freeCards_c;
        public int totalSimulations;

        public event EventHandler Update;

        // These members are set in the constructor and exposed via their associated properties.
        private TimeSpan _updateInterval;
        private StreetState _state;
        private SimulationStateMachine _simulation;

        public CardRatingSimulator(
            StreetState state, int numLoops, TimeSpan updateInterval,
            SimulationStateMachine simulation
            )
        {
            
            numloops_c = numLoops;
            _state = state;
            _updateInterval = updateInterval;
            _simulation = simulation;
        }

        public SimulationStateMachine Simulation
        {
            get { return _simulation; }
        }
        #region Update Handling

        // update is when we are suppose to poll data to see who's going to win
        private DateTime updateTime;

        // minimum total for next update
        private int minimumTotalForNextUpdate;            // so many hands at least gotta be dealt before we update our betting decision

        /// <summary>
        /// Clears the update. Schedules the next update after the update interval,
        /// once at least MinimumStatisticsIterationsForUpdate iterations have run
        /// in total.
        /// </summary>
        protected void ClearUpdate()
        {
            // Used at the start of a run: the first update needs both the interval to pass and a
            // fixed minimum number of iterations in total.
            updateTime = DateTime.Now + _updateInterval;

            minimumTotalForNextUpdate = PokerSimulation.MinimumStatisticsIterationsForUpdate;
        }

        /// <summary>
        /// Resets the last update time, and schedules a new update for the future
        /// as specified by MinimumIterationsBetweenUpdates. Call ClearUpdate() to
        /// restart the iteration count from the beginning.
        /// </summary>
        protected void ResetUpdate()
        {
            updateTime = DateTime.Now + _updateInterval;

            // Later updates need a further fixed number of iterations beyond the current total,
            // besides the interval; for example, a total of 5000 with a step of 1000 waits for
            // 6000.
            minimumTotalForNextUpdate = totalSimulations + PokerSimulation.MinimumIterationsBetweenUpdates;
        }
        
        protected bool IsUpdatePending
        {
            // Both the time and the count must be reached; either one alone keeps the update
            // pending.
            get { return updateTime <= DateTime.Now && (totalSimulations >= minimumTotalForNextUpdate); }
        }

        protected void OnUpdate()
        {
            // Copying the delegate first keeps a handler removed on another thread from causing a
            // null call between the check and the call.
            EventHandler handler = Update;
            if (handler != null)
                handler(this, EventArgs.Empty);
            // Rescheduling happens after the handlers run, so time spent inside handlers counts
            // toward the next interval.
            ResetUpdate();
        }

        #endregion

        public StreetState State
        {
            get { return _state; }
        }

        /// <summary>
        /// Runs the simulation on the calling thread.
        /// </summary>
        public abstract void Run();

        /// <summary>
        /// Starts Run() asynchronously.
        /// </summary>
        /// <returns>A WaitHandle that is signalled when the simulation has finished.</returns>
        public WaitHandle BeginRun()
        {
            var el = new Action (Run);
            // Run executes on a thread-pool thread; EndInvoke is never called, so an exception
            // thrown by Run is not seen by the caller.
            var asyncResult = el.BeginInvoke(null, null);
            return asyncResult.AsyncWaitHandle;
        }

        public static CardRatingSimulator FromCalculator(PokerCalculator calculator)
        {
            // Only flop and turn have simulators; any other completed state returns null, so
            // callers must check for it.
            switch (calculator.CompletedState)
            {
                case StreetState.Flop:
                    return new FlopCardColorsSimulator(calculator);

                case StreetState.Turn:
                    return new TurnCardColorsSimulator(calculator);
            }
            return null;
        }
    }
}
