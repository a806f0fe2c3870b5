namespace GarsaLix.Collections {
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Threading;

	/// <summary>
	/// An ObservableCollection with a re-entrant lock. Writers and readers take GetLock() in a
	/// `using` statement; the lock does not wrap the collection's own members.
	/// </summary>
	public class BlockingObservableCollection<T> : ObservableCollection<T> {
		private readonly object sync = new object();
		private int _lockCount;

		public BlockingObservableCollection() { }
		public BlockingObservableCollection(IEnumerable<T> collection) : base(collection) { }

		/// <summary>
		/// Use this in your `using` statement to lock the collection. A thread that holds the lock
		/// may take it again.
		/// </summary>
		public virtual IDisposable GetLock() {
			var @lock = new MonitorLock(sync, () => Interlocked.Decrement(ref _lockCount));
			Interlocked.Increment(ref _lockCount);
			return @lock;
		}

		public virtual bool IsLocked {
			get { return Thread.VolatileRead(ref _lockCount) > 0; }
		}
	}
}
