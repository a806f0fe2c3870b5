/*
 * Keeps a key-to-item dictionary in step with the observable list. Every list change goes through
 * an override that updates the dictionary under a lock on that dictionary, and the keyed lookups
 * read it under the same lock. Subclasses say how a key is taken from an item.
 */
namespace GarsaLix.Collections {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.Contracts;

	/// <summary>
	/// A blocking collection with a key index kept beside the list; a duplicate key throws before
	/// the list changes.
	/// </summary>
	public abstract class KeyedObservableCollection<TKey, TItem> : BlockingObservableCollection<TItem> {
		readonly Dictionary<TKey, TItem> _itemsByKey = new Dictionary<TKey, TItem>();

		protected abstract TKey GetKeyForItem(TItem item);

		public TItem this[TKey key] {
			get {
				Contract.Requires<ArgumentNullException>(key != null, "key");
				lock (_itemsByKey) return _itemsByKey[key];
			}
		}

		public bool ContainsKey(TKey key) {
			lock (_itemsByKey) return _itemsByKey.ContainsKey(key);
		}

		public bool TryGetValue(TKey key, out TItem item) {
			lock (_itemsByKey) return _itemsByKey.TryGetValue(key, out item);
		}

		protected override void InsertItem(int index, TItem item) {
			lock (_itemsByKey) {
				// A duplicate or null key makes Dictionary.Add throw here, before the list changes
				// and before any collection-changed event is raised.
				_itemsByKey.Add(GetKeyForItem(item), item);
				base.InsertItem(index, item);
			}
		}

		protected override void RemoveItem(int index) {
			lock (_itemsByKey) {
				_itemsByKey.Remove(GetKeyForItem(Items[index]));
				base.RemoveItem(index);
			}
		}

		protected override void SetItem(int index, TItem item) {
			lock (_itemsByKey) {
				// The old key is removed first, so an item can be replaced by another with the
				// same key.
				_itemsByKey.Remove(GetKeyForItem(Items[index]));
				_itemsByKey.Add(GetKeyForItem(item), item);
				base.SetItem(index, item);
			}
		}

		protected override void ClearItems() {
			lock (_itemsByKey) {
				base.ClearItems();
				_itemsByKey.Clear();
			}
		}
	}
}
