using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Windows.Data;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace GarsaLix.Collections {
	/// <summary>
	/// A read-only wrapper whose lock and views both go through the underlying blocking collection.
	/// </summary>
	public class BlockingReadOnlyObservableCollection<T> : ReadOnlyObservableCollection<T>, ICollectionViewFactory {
		public BlockingReadOnlyObservableCollection(BlockingObservableCollection<T> list) : base(list) {
			Contract.Requires<ArgumentNullException>(list != null, "list");
			_list = list;
		}

		/// <summary>
		/// Use this in your `using` statement to lock the collection
		/// </summary>
		public IDisposable GetLock() => _list.GetLock();

		/// <summary>
		/// The base class keeps this event protected; listeners subscribe here.
		/// </summary>
		public new event NotifyCollectionChangedEventHandler CollectionChanged {
			add { base.CollectionChanged += value; }
			remove { base.CollectionChanged -= value; }
		}

		/// <summary>
		/// WPF asks this factory for a view, so bound controls observe a dispatching wrapper rather
		/// than this collection directly.
		/// </summary>
		ICollectionView ICollectionViewFactory.CreateView() =>
			CollectionViewSource.GetDefaultView(DispatchingObservableCollection<T>.FromCollection(this));

		private BlockingObservableCollection<T> _list;
	}

	internal static class Tracker {
		public static List<ICollectionView> Views = new List<ICollectionView>();
	}
}
