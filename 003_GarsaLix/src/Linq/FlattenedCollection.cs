/*
 * Keeps one observable list equal to the inner lists of an observable list of lists, joined in
 * order. Each inner list gets a CountTracker that records how many flat items it owns, so the flat
 * offset of any inner list is the sum of the counts of the trackers before it. Change events from
 * the outer list and from each inner list become deferred actions. These go into one queue, and
 * ProcessQueue replays them one at a time, but not while a GetLock lock is held or another action
 * is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections.Specialized;
using System.Diagnostics.Contracts;

namespace GarsaLix.Linq
{
	internal class FlattenedCollection<T> : GarsaLix.Collections.BlockingObservableCollection<T>
	{
		private GarsaLix.Collections.BlockingReadOnlyObservableCollection<GarsaLix.Collections.BlockingReadOnlyObservableCollection<T>> _source;
		/// <summary>
		/// One tracker per inner list, kept in the outer list's order; every flat position is
		/// derived from these counts.
		/// </summary>
		private List<CountTracker> _counts = new List<CountTracker>();
		
		public FlattenedCollection(GarsaLix.Collections.BlockingReadOnlyObservableCollection<GarsaLix.Collections.BlockingReadOnlyObservableCollection<T>> source)
		{
			Contract.Requires<ArgumentNullException>(source != null);
			_source = source;
			
			// GetLock raises _lockCount, so any change a tracker queues during setup waits instead
			// of running in the middle of the copy.
			using (source.GetLock())
			using (GetLock())
			{
				for (int i = 0; i < source.Count; i++)
				{
					Attach(i, source[i]);
				}
				
				source.CollectionChanged += MainListChanged;
			}
		}
		
		/// <summary>
		/// Takes the outer list's lock, then the lock of each current inner list, bundles them, and
		/// counts the holder in _lockCount. Disposing the returned hook decrements the count again.
		/// </summary>
		public override IDisposable GetLock()
		{
			var mainLock = _source.GetLock();
			var subLocks = _source.Select(s => s.GetLock()).ToArray();
			var locker = new FlattenedLocker(mainLock, subLocks);
			var hook = new GarsaLix.Collections.LockerHook(locker, () => Interlocked.Decrement(ref _lockCount));
			Interlocked.Increment(ref _lockCount);
			return hook;
		}
		
		public override bool IsLocked
		{ get { return Thread.VolatileRead(ref _lockCount) > 0; } }
		
		#region Change handlers
		
		private void Attach(int index, GarsaLix.Collections.BlockingReadOnlyObservableCollection<T> sublist)
		{
			using (sublist.GetLock())
			{
				var countInfo = new CountTracker
				{
					Sublist = sublist,
					Count = sublist.Count,
					Parent = this,
				};
				_counts.Insert(index, countInfo);
				
				// Flat start of this inner list: if the earlier trackers hold 2 and 3 items, its
				// items land at 5, 6 and so on.
				int j = _counts.Take(index).Sum(s => s.Count);
				
				foreach (var item in sublist)
				{
					InsertItem(j, item);
					j++;
				}
			}
		}
		
		private void Detach(int index, GarsaLix.Collections.BlockingReadOnlyObservableCollection<T> sublist)
		{
			using (sublist.GetLock())
			{
				var countInfo = _counts[index];
				
				int j = _counts.Take(index).Sum(s => s.Count);
				
				// Every removal happens at the same offset, because each one shifts the next item
				// down onto it.
				while ((countInfo.Count--) > 0)
					RemoveAt(j);
				
				// Clearing Parent turns any action this tracker has already queued into a no-op,
				// and clearing Sublist unsubscribes its handler.
				countInfo.Parent = null;
				countInfo.Sublist = null;
				
				_counts.RemoveAt(index);
			}
		}
		
		private void MainListChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			Action action;
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
				{
					var newItem = (GarsaLix.Collections.BlockingReadOnlyObservableCollection<T>)e.NewItems[0];
					// Only the first changed item is used. The event args are captured and read
					// only when the queued action runs.
					action = delegate() { Attach(e.NewStartingIndex, newItem); };
					break;
				}
				case NotifyCollectionChangedAction.Remove:
				{
					var oldItem = (GarsaLix.Collections.BlockingReadOnlyObservableCollection<T>)e.OldItems[0];
					action = delegate() { Detach(e.OldStartingIndex, oldItem); };
					break;
				}
				case NotifyCollectionChangedAction.Replace:
				{
					var oldItem = (GarsaLix.Collections.BlockingReadOnlyObservableCollection<T>)e.OldItems[0];
					var newItem = (GarsaLix.Collections.BlockingReadOnlyObservableCollection<T>)e.NewItems[0];
					// A replace is a detach at the old index followed by an attach at the new
					// index, which copies the new list's items afresh.
					action = delegate() { Detach(e.OldStartingIndex, oldItem); Attach(e.NewStartingIndex, newItem); };
					break;
				}
				case NotifyCollectionChangedAction.Move:
				{
					var oldItem = (GarsaLix.Collections.BlockingReadOnlyObservableCollection<T>)e.OldItems[0];
					var newItem = (GarsaLix.Collections.BlockingReadOnlyObservableCollection<T>)e.NewItems[0];
					action = delegate() { Detach(e.OldStartingIndex, oldItem); Attach(e.NewStartingIndex, newItem); };
					break;
				}
				case NotifyCollectionChangedAction.Reset:
				{
					// Disconnects every tracker before clearing the tracker list and the flat
					// items.
					Action action2 = delegate()
					{
						foreach (var countInfo in _counts)
						{
							countInfo.Parent = null;
							countInfo.Sublist = null;
						}
						_counts.Clear();
						base.Clear();
					};
					action = delegate() { action2(); };
					break;
				}
				default:
					throw new InvalidOperationException();
			}
			// The handler never applies a change directly; it queues the change so changes run in
			// arrival order.
			lock (_changeQueue)
				_changeQueue.Enqueue(action);
			ProcessQueue();
		}
		
		class CountTracker
		{
			private GarsaLix.Collections.BlockingReadOnlyObservableCollection<T> _Sublist;
			/// <summary>
			/// The setter moves the change subscription from the old inner list to the new one;
			/// assigning null only unsubscribes.
			/// </summary>
			public GarsaLix.Collections.BlockingReadOnlyObservableCollection<T> Sublist
			{
				get { return _Sublist; }
				set
				{
					if (_Sublist != null)
						_Sublist.CollectionChanged -= SubListChanged;
					
					_Sublist = value;
					
					if (value != null)
						value.CollectionChanged += SubListChanged;
				}
			}
			
			public int Count;
			public FlattenedCollection<T> Parent;
			
			private void SubListChanged(object sender, NotifyCollectionChangedEventArgs e)
			{
				var subOwner = sender as GarsaLix.Collections.BlockingReadOnlyObservableCollection<T>;
				
				Action action;
				switch (e.Action)
				{
					case NotifyCollectionChangedAction.Add:
					{
						var newItem = (T)e.NewItems[0];
						action = delegate()
						{
							if (Parent == null)
								return;
							
							// Offset = the counts of the trackers ahead of this one. With 2 and 3
							// before it and NewStartingIndex 1, the item goes to flat index 6.
							var prevInner = Parent._counts.TakeWhile(s => s != this);
							int prevItems = prevInner.Sum(s => s.Count);
							int index = prevItems + e.NewStartingIndex;
							// Count must track this list's share of flat items, or the offsets of
							// the later lists go wrong.
							Count++;
							Parent.Insert(index, newItem);
						};
						break;
					}
					case NotifyCollectionChangedAction.Remove:
					{
						var oldItem = (T)e.OldItems[0];
						action = delegate()
						{
							if (Parent == null)
								return;
							
							var prevInner = Parent._counts.TakeWhile(s => s != this);
							int prevItems = prevInner.Sum(s => s.Count);
							int index = prevItems + e.OldStartingIndex;
							Count--;
							Parent.RemoveAt(index);
						};
						break;
					}
					case NotifyCollectionChangedAction.Replace:
					{
						var newItem = (T)e.NewItems[0];
						action = delegate()
						{
							if (Parent == null)
								return;
							
							var prevInner = Parent._counts.TakeWhile(s => s != this);
							int prevItems = prevInner.Sum(s => s.Count);
							int index = prevItems + e.NewStartingIndex;
							Parent[index] = newItem;
						};
						break;
					}
					case NotifyCollectionChangedAction.Move:
					{
						action = delegate()
						{
							if (Parent == null)
								return;
							
							var prevInner = Parent._counts.TakeWhile(s => s != this);
							int prevItems = prevInner.Sum(s => s.Count);
							int newIndex = prevItems + e.NewStartingIndex;
							int oldIndex = prevItems + e.OldStartingIndex;
							Parent.Move(oldIndex, newIndex);
						};
						break;
					}
					case NotifyCollectionChangedAction.Reset:
					{
						action = delegate()
						{
							if (Parent == null)
								return;
							
							var prevInner = Parent._counts.TakeWhile(s => s != this);
							int prevItems = prevInner.Sum(s => s.Count);
							int index = prevItems;
							// Removes every item this list owned, all at its offset, leaving Count
							// at zero.
							while (Count > 0)
							{
								Parent.RemoveAt(index);
								Count--;
							}
						};
						break;
					}
					default:
						throw new InvalidOperationException();
				}
				// Uses the parent's queue, so inner-list and outer-list changes share one order.
				lock (Parent._changeQueue)
					Parent._changeQueue.Enqueue(action);
				Parent.ProcessQueue();
			}
		}
		
		BlockingQueue<Action> _changeQueue = new BlockingQueue<Action>();
		private int _lockCount;
		
		/// <summary>
		/// Each pass holds the _changeQueue lock and the _counts monitor while one action runs, so
		/// other threads that enqueue must wait until it ends. _lockCount is raised around the
		/// action. Because of that, a ProcessQueue call made from inside the action, or while a
		/// GetLock lock is out, returns without draining.
		/// </summary>
		private void ProcessQueue()
		{
			while (true)
			{
				lock (_changeQueue)
				{
					if (!Monitor.TryEnter(_counts))
						break;
					
					if (_lockCount > 0)
					{
						Monitor.Exit(_counts);
						break;
					}
					
					try
					{
						_lockCount++;
						// An empty queue ends the loop; the finally block still restores
						// _lockCount and releases the monitor.
						if (!_changeQueue.TryDequeue(out var nextAction))
							break;
						
						nextAction();
					}
					finally
					{
						_lockCount--;
						Monitor.Exit(_counts);
					}
				}
			}
		}
		#endregion
	}
}
