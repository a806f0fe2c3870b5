/*
 * Runs a supplied callback when disposed, either explicitly or from the finalizer, and runs it at
 * most once.
 */
using System;
using System.Threading;

namespace GarsaLix.Collections
{

    public class CollectionViewDeferTracker : IDisposable
    {

        private Action _disposeAction;
        public CollectionViewDeferTracker(Action onDispose)
        {
            _disposeAction = onDispose;
        }

        static void DoNothing() { }
        private static Action Nop = new Action(DoNothing);
        
        #region IDisposable Members

        public void Dispose()
        {
            // Swapping in the no-op atomically means later or concurrent Dispose calls get Nop, so
            // the original action runs only once.
            Action action = Interlocked.Exchange(ref _disposeAction, Nop);
            action();
            GC.SuppressFinalize(this);
        }

        ~CollectionViewDeferTracker()
        {
            Dispose();
        }
        #endregion
    }

}
