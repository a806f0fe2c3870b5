/*
 * Wraps a keyed observable collection as a read-only view that adds lookups by key. Each lookup is
 * forwarded to the wrapped collection, while locking and change notification come from the base.
 */
using GarsaLix.Collections;
using System.Diagnostics.Contracts;
using System;
namespace GarsaLix.Integration {
	public class ReadOnlyKeyedObservableCollection<TKey, TItem> : BlockingReadOnlyObservableCollection<TItem> {
		public ReadOnlyKeyedObservableCollection(KeyedObservableCollection<TKey, TItem> list) : base(list) {
			Contract.Requires<ArgumentNullException>(list != null, "list");
			// Kept here with its keyed type because the key lookups below need it.
			_list = list;
		}

		public TItem this[TKey key] {
			get { return _list[key]; }
		}

		public bool ContainsKey(TKey key) {
			return _list.ContainsKey(key);
		}

		public bool TryGetValue(TKey key, out TItem item) {
			return _list.TryGetValue(key, out item);
		}        

		private KeyedObservableCollection<TKey, TItem> _list;
	}
}
