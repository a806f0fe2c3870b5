namespace GarsaLix.Integration {
	/// <summary>
	/// Players of a table, kept in step with an index by player name.
	/// </summary>
	public class PokerPlayerCollection : Collections.KeyedObservableCollection<string, PokerPlayer> {
		protected override string GetKeyForItem(PokerPlayer item)
		{
			return item.Name;
		}
	}
}
