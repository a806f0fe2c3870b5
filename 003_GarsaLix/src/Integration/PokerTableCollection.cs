/*
 * Keeps a name-to-table dictionary in step with the base collection's items so tables can be
 * looked up by Name. Each insert, removal, replacement and clear updates both the list and the
 * dictionary while holding a lock on the dictionary. A table whose Name is already present is
 * rejected with ArgumentException before the list is changed.
 */
namespace GarsaLix.Integration {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.Contracts;

	/// <see cref="GarsaLix.Collections.BlockingObservableCollection{T}"/>
	public class PokerTableCollection : Collections.BlockingObservableCollection<PokerTable> {
		// "Monitor" lock target
		Dictionary<string, PokerTable> _tablesByName;

		public PokerTable this[string tableName]
		{
			get {
				Contract.Requires<ArgumentNullException>(tableName != null, "tableName");
				// An unknown name throws KeyNotFoundException from the dictionary; use TryGetValue
				// to avoid that.
				var table = _tablesByName[tableName];
				return table;
			}
		}

		public bool ContainsKey(string tableName)
		{
			return _tablesByName.ContainsKey(tableName);
		}

		public bool TryGetValue(string tableName, out PokerTable player)
		{
			return _tablesByName.TryGetValue(tableName, out player);
		}

		public ICollection<string> TableNames
		{
			// The dictionary's live key view, not a copy, so it changes as tables are added or
			// removed.
			get { return _tablesByName.Keys; }
		}

		public PokerTableCollection()
		{
			_tablesByName = new Dictionary<string, PokerTable>();
		}

		protected override void InsertItem(int index, PokerTable item)
		{
			lock(_tablesByName) {
				// Attaching first means a duplicate name throws before the list changes.
				AttachItem(item);
				base.InsertItem(index, item);
			}
		}

		protected override void RemoveItem(int index)
		{
			Contract.Assume(0 <= index && index < Items.Count);

			PokerTable item;
			lock (_tablesByName) {
				item = base.Items[index];
				DetachItem(item);
				base.RemoveItem(index);
			}
		}

		void AttachItem(PokerTable item)
		{
			Contract.Requires<ArgumentNullException>(item != null, "item");

			if (_tablesByName.ContainsKey(item.Name))
				throw new ArgumentException("Duplicate Key");

			_tablesByName.Add(item.Name, item);
		}

		void DetachItem(PokerTable item)
		{
			Contract.Requires<ArgumentNullException>(item != null, "item");

			_tablesByName.Remove(item.Name);
		}

		protected override void SetItem(int index, PokerTable item)
		{
			Contract.Assume(0 <= index && index < Items.Count);

			PokerTable existingItem;
			lock (_tablesByName) {
				existingItem = base.Items[index];
				// The old table's name is removed before the new one is added, so replacing a
				// table with one of the same name is not taken as a duplicate.
				DetachItem(existingItem);
				AttachItem(item);
				base.SetItem(index, item);
			}
		}

		protected override void ClearItems()
		{
			lock (_tablesByName) {
				base.ClearItems();
				_tablesByName.Clear();
			}
		}
	}
}
