namespace GarsaLix.Linq {
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;
	using GarsaLix.Collections;

	/// <summary>
	/// A live view of the source's items that pass the predicate, in the source's order. Every
	/// source change brings the view in line with the source, removing, inserting and moving items
	/// in place.
	/// </summary>
	internal class FilterCollection<T> : BlockingObservableCollection<T> {
		private readonly BlockingReadOnlyObservableCollection<T> _source;
		private readonly Func<T, bool> _predicate;

		public FilterCollection(BlockingReadOnlyObservableCollection<T> source, Func<T, bool> predicate) {
			_source = source;
			_predicate = predicate;
			using (source.GetLock()) {
				Refresh();
				source.CollectionChanged += Source_CollectionChanged;
			}
		}

		protected virtual IEnumerable<T> Select(IEnumerable<T> source) {
			return source.Where(_predicate);
		}

		void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			Refresh();
		}

		void Refresh() {
			T[] wanted;
			using (_source.GetLock())
				wanted = Select(_source).ToArray();
			using (GetLock()) {
				for (int i = Count - 1; i >= 0; i--)
					if (!wanted.Contains(this[i]))
						RemoveAt(i);
				for (int i = 0; i < wanted.Length; i++) {
					int at = IndexOf(wanted[i]);
					if (at < 0)
						Insert(i, wanted[i]);
					else if (at != i)
						Move(at, i);
				}
			}
		}
	}

	/// <summary>
	/// A live view of the source without duplicates; each item shows once, where it first occurs.
	/// </summary>
	internal class UniqueObservableCollection<T> : FilterCollection<T> {
		public UniqueObservableCollection(BlockingReadOnlyObservableCollection<T> source) : base(source, item => true) { }

		protected override IEnumerable<T> Select(IEnumerable<T> source) {
			return source.Distinct();
		}
	}
}
