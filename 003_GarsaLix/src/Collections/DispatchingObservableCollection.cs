/*
 * Keeps a read-only copy of a lockable source collection in step with it, applying every change on
 * the thread that built the copy. A factory copies the source and subscribes to its
 * CollectionChanged event while still holding the source's lock. Each event is queued to the
 * captured dispatcher with BeginInvoke. OnSourceChanged then replays it against the private copy,
 * and the read-only base raises its own change events on that thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.Contracts;
using System.Windows.Threading;

namespace GarsaLix.Collections
{
	/// <summary>
	/// An ObservableCollection that uses a Dispatcher to make all changes on the
	/// thread that created it.
	/// </summary>
	public class DispatchingObservableCollection<T> : ReadOnlyObservableCollection<T>
	{
		#region Fields

		private ObservableCollection<T> _list;
		private Dispatcher _dispatcher;

		#endregion

		#region .ctors

		private DispatchingObservableCollection(ObservableCollection<T> list, INotifyCollectionChanged incc, Dispatcher dispatcher)
			: base(list)
		{
			_list = list;
			_dispatcher = dispatcher;

			incc.CollectionChanged += this.Source_CollectionChanged;
		}

		#endregion

		#region Factories

		public static DispatchingObservableCollection<T> FromCollection(BlockingReadOnlyObservableCollection<T> source)
		{
			using (source.GetLock())
			{
				var list = new ObservableCollection<T>(source);
				// Dispatcher.FromThread returns null for a thread without a dispatcher, so the
				// factories must run on a thread that already has one, such as a UI thread.
				var thisThread = Dispatcher.FromThread(System.Threading.Thread.CurrentThread);
				var roc = new DispatchingObservableCollection<T>(list, source, thisThread);

				return roc;
			}

		}

		public static DispatchingObservableCollection<T> FromCollection(BlockingObservableCollection<T> source)
		{
			using (source.GetLock())
			{
				var list = new ObservableCollection<T>(source);
				var thisThread = Dispatcher.FromThread(System.Threading.Thread.CurrentThread);
				var roc = new DispatchingObservableCollection<T>(list, source, thisThread);

				return roc;
			}

		}
		#endregion

		#region Sourcing Methods

		private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The event args are captured as they are, and BeginInvoke returns at once, so the
			// source thread never waits for the dispatcher thread.
			Action action = () => this.OnSourceChanged(e);
			_dispatcher.BeginInvoke(action);
		}

		private void OnSourceChanged(NotifyCollectionChangedEventArgs e)
		{
			Contract.Requires<ArgumentNullException>(e.Action != NotifyCollectionChangedAction.Add || e.NewItems != null);

			// The copy is a plain ObservableCollection, so it must only be changed on the
			// dispatcher thread.
			if (System.Threading.Thread.CurrentThread != _dispatcher.Thread)
			{
				throw new InvalidOperationException();
			}

			switch (e.Action)
			{
				// Indexes from the source apply directly: the copy started identical and changes
				// replay in order, so an Add at index 3 in the source inserts at index 3 here.
				case NotifyCollectionChangedAction.Add:
					//We're assuming that we don't need to lock around reading NewItems...
					//probably a safe assumption
					T item = (T)e.NewItems[0];
					_list.Insert(e.NewStartingIndex, item);
					break;
				case NotifyCollectionChangedAction.Move:
					_list.Move(e.OldStartingIndex, e.NewStartingIndex);
					break;
				case NotifyCollectionChangedAction.Remove:
					_list.RemoveAt(e.OldStartingIndex);
					break;
				case NotifyCollectionChangedAction.Replace:
					T itemToAdd = (T)e.NewItems[0];
					_list[e.OldStartingIndex] = itemToAdd;
					break;
				case NotifyCollectionChangedAction.Reset:
					_list.Clear();
					break;
			}
		}
		#endregion

	}
}
