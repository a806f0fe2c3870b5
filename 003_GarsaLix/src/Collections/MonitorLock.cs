/*
 * Holds a Monitor lock on the given object from construction until Dispose, so a using block
 * brackets a critical section. Dispose atomically swaps the release action for a no-op, so only
 * the first Dispose or finalizer call runs onDispose, exits the monitor, then runs afterDispose.
 */
namespace GarsaLix.Collections
{
    using System;
    using System.Threading;
    using System.Diagnostics;

    /// <summary>
    /// IDisposable implementation for Monitor lock. No MSFT delegate or usings hacks.
    /// </summary>
    [DebuggerStepThrough]
    public class MonitorLock : IDisposable
    {
        private static Action Nop = DoNothing;
        object sync;
        private Action _disposeAction;
        private readonly Action _onDispose;
        private readonly Action _afterDispose;

        public MonitorLock(object sync, Action onDispose) :
            this( sync, onDispose, DoNothing )
        {
        }

        public MonitorLock(object sync, Action onDispose, Action afterDispose)
        {
            this.sync = sync;
            _onDispose = onDispose;
            this._afterDispose = afterDispose;
            _disposeAction = Release;
            Monitor.Enter(sync);
        }

        private void Release()
        {
            // Runs while the lock is still held; afterDispose runs only after it is released.
            _onDispose();
            Monitor.Exit(sync);
            _afterDispose();
        }

        private static void DoNothing()
        {
        }

        public void Dispose()
        {
            // After this swap, any later Dispose call finds the no-op and does nothing.
            Action disposeActon = Interlocked.Exchange( ref _disposeAction, Nop );
            disposeActon();
            GC.SuppressFinalize(this);
        }

        ~MonitorLock()
        {
            Dispose();
        }
    }
}
