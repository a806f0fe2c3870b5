/*
 * Keeps a collection of wrapped items in step with a source collection: each source item is passed
 * through the wrapper, and removed or replaced items are handed to the detach callback. Source
 * change events are not applied at once but turned into actions on a queue, which ProcessQueue
 * drains only while no caller holds this collection's lock. GetLock hands ProcessQueue to each
 * lock it returns, so deferred changes catch up when locks are let go.
 */
namespace GarsaLix.Linq
{
    using System;
    using System.Threading;
    using System.Collections.Specialized;
    using GarsaLix.Collections;
    internal class WrappingCollection<T, R> : BlockingObservableCollection<R>
    {
        private Func<T, R> _wrapper;
        private Action<R> _detach;
        private BlockingReadOnlyObservableCollection<T> _source;
        private BlockingQueue<Action> _changeQueue = new BlockingQueue<Action>();
        private Object sync = new Object();
        /// <summary>
        /// Counts locks taken through GetLock and not yet released, plus one while ProcessQueue
        /// runs an action; IsLocked and ProcessQueue read it.
        /// </summary>
        private int _lockCount;
        public override IDisposable GetLock()
        {
            MonitorLock @lock = new MonitorLock(sync,
                () => Interlocked.Decrement(ref this._lockCount),
                this.ProcessQueue);
            Interlocked.Increment(ref this._lockCount);
            return @lock;
        }
        public override Boolean IsLocked
        {
            get { return Thread.VolatileRead(ref this._lockCount) > 0; }
        }
        private R Wrap(T item)
        {
            return this._wrapper(item);
        }
        private static void DoNothing(R value)
        {
        }
        public WrappingCollection(BlockingReadOnlyObservableCollection<T> list, Func<T, R> wrapper, Action<R> detach)
        {
            if (detach == null)
                this._detach = DoNothing;
            else
                this._detach = detach;
            this._wrapper = wrapper;
            this._source = list;
            // Both locks are held while the existing items are copied and the handler is attached.
            using (list.GetLock())
            using (this.GetLock())
            {
                foreach (T item in this._source)
                    base.Add(Wrap(item));
                ((INotifyCollectionChanged)list).CollectionChanged += Source_CollectionChanged;
            }
        }
        private void Source_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            Action action;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Index and item are captured now, at event time, because the action may run
                    // later; only the first entry of NewItems is used.
                    Int32 index = e.NewStartingIndex;
                    T newItem = (T)e.NewItems[0];
                    action = () =>
                    {
                        R wrapped = Wrap(newItem);
                        Insert(index, wrapped);
                    };
                    break;
                case NotifyCollectionChangedAction.Move:
                    Int32 oldIndex = e.OldStartingIndex;
                    Int32 newIndex = e.NewStartingIndex;
                    T movedItem = (T)e.NewItems[0];
                    action = () =>
                    {
                        Move(oldIndex, newIndex);
                    };
                    break;
                case NotifyCollectionChangedAction.Remove:
                    Int32 index2 = e.OldStartingIndex;
                    action = () =>
                    {
                        // The item is read before removal so that detach receives the one being
                        // removed.
                        R item = this[index2];
                        this._detach(item);
                        RemoveAt(index2);
                    };
                    break;
                case NotifyCollectionChangedAction.Replace:
                    Int32 index3 = e.NewStartingIndex;
                    T replacedItem = (T)e.NewItems[0];
                    action = () =>
                    {
                        R item = this[index3];
                        this._detach(item);
                        R wrapped = Wrap(replacedItem);
                        this[index3] = wrapped;
                    };
                    break;
                case NotifyCollectionChangedAction.Reset:
                    action = () =>
                    {
                        foreach (R item in this)
                            this._detach(item);
                        base.Clear();
                    };
                    break;
                default:
                    throw new ArgumentException();
            }
            this._changeQueue.Enqueue(action);
            ProcessQueue();
        }
        private void ProcessQueue()
        {
            while (true)
            {
                lock (this._changeQueue)
                {
                    // Another thread holds the lock; the ProcessQueue call handed to its lock
                    // drains the queue later.
                    if (!Monitor.TryEnter(this.sync))
                        // blocked
                        return;
                    Action action;
                    // Monitor is reentrant, so TryEnter succeeds when this thread already holds a
                    // lock from GetLock; the count exposes that case, and the queue waits for the
                    // release.
                    if (this._lockCount > 0)
                    {
                        // blocked
                        Monitor.Exit(this.sync);
                        return;
                    }
                    try
                    {
                        // Raising the count while the action runs makes IsLocked true and defers
                        // any change that arrives from inside the action.
                        this._lockCount++; // hold lock
                        // Each pass of the loop runs one action, and the return on an empty queue
                        // still runs the finally block. With two queued actions, the third pass
                        // finds none and returns.
                        if (!this._changeQueue.TryDequeue(out action))
                            // done
                            return;
                        else
                            action();
                    }
                    finally
                    {
                        // let it release
                        this._lockCount--;
                        Monitor.Exit(this.sync);
                    }
                }
            }
        }
    }
}
