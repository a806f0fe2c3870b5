using System;
using System.Diagnostics;
using System.Threading;

namespace GarsaLix.Simulation
{
    /// <summary>
    /// Runs one piece of work at a time on a background thread. Restart cancels a run in progress
    /// and runs the work again without waiting; Abort cancels and waits until no run is left.
    /// The work polls IsCancelling and returns when it is set.
    /// </summary>
    public class SimulationStateMachine
    {
        private readonly Action _work;
        private readonly object sync = new object();
        private bool _pending;
        private bool _running;
        private volatile bool _cancelling;

        public SimulationStateMachine(Action work)
        {
            _work = work;
        }

        public bool IsCancelling
        {
            get { return _cancelling; }
        }

        /// <summary>
        /// Cancels the run in progress, if any, and queues a new one. Never blocks.
        /// </summary>
        public void Restart()
        {
            lock (sync)
            {
                _pending = true;
                if (_running)
                {
                    _cancelling = true;
                    return;
                }
                _running = true;
            }
            var thread = new Thread(RunLoop);
            thread.IsBackground = true;
            thread.Name = "Simulation";
            thread.Start();
        }

        /// <summary>
        /// Cancels the run in progress and any queued one, and returns once no run is left.
        /// </summary>
        public void Abort()
        {
            lock (sync)
            {
                _pending = false;
                if (_running)
                    _cancelling = true;
                while (_running)
                    Monitor.Wait(sync);
            }
        }

        private void RunLoop()
        {
            while (true)
            {
                lock (sync)
                {
                    if (!_pending)
                    {
                        _running = false;
                        _cancelling = false;
                        Monitor.PulseAll(sync);
                        return;
                    }
                    _pending = false;
                    _cancelling = false;
                }
                try
                {
                    _work();
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Simulation failed: {0}", ex);
                }
            }
        }
    }
}
