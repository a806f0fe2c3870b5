namespace GarsaLix.Integration {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.Contracts;

	/// <summary>
	/// Players of a table, kept in step with an index by player name.
	/// </summary>
	public class PokerPlayerCollection : Collections.BlockingObservableCollection<PokerPlayer> {
		Dictionary<string, PokerPlayer> _playersByName;

		/// <summary>
		/// Throws KeyNotFoundException for an unknown name.
		/// </summary>
		public PokerPlayer this[string playerName]
		{
			get {
				Contract.Requires<ArgumentNullException>(playerName != null, "playerName");
				return _playersByName[playerName];
			}
		}

		public bool ContainsKey(string playerName)
		{
			return _playersByName.ContainsKey(playerName);
		}

		public bool TryGetValue(string playerName, out PokerPlayer player)
		{
			return _playersByName.TryGetValue(playerName, out player);
		}

		public PokerPlayerCollection()
		{
			_playersByName = new Dictionary<string, PokerPlayer>();
		}

		protected override void InsertItem(int index, PokerPlayer item)
		{
			lock (_playersByName) {
				AttachItem(item);
				base.InsertItem(index, item);
			}
		}

		protected override void RemoveItem(int index)
		{
			lock (_playersByName) {
				DetachItem(base.Items[index]);
				base.RemoveItem(index);
			}
		}

		void AttachItem(PokerPlayer item)
		{
			Contract.Requires<ArgumentNullException>(item != null, "item");

			if (_playersByName.ContainsKey(item.Name))
				throw new ArgumentException("Duplicate Key");

			_playersByName.Add(item.Name, item);
		}

		void DetachItem(PokerPlayer item)
		{
			_playersByName.Remove(item.Name);
		}

		protected override void SetItem(int index, PokerPlayer item)
		{
			lock (_playersByName) {
				DetachItem(base.Items[index]);
				AttachItem(item);
				base.SetItem(index, item);
			}
		}

		protected override void ClearItems()
		{
			lock (_playersByName) {
				base.ClearItems();
				_playersByName.Clear();
			}
		}
	}
}
