namespace GarsaLix {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// The 52 deck cards, in the order of Card.Cards. The card-id lookup ignores case, so "as" and
	/// "As" find the same card.
	/// </summary>
	public class DeckCardCollection : IEnumerable<DeckCard> {
		private readonly DeckCard[] _cards;
		private readonly Dictionary<string, DeckCard> _cardsById;

		public DeckCardCollection() {
			_cards = Card.Cards.Select(c => new DeckCard(c)).ToArray();
			_cardsById = _cards.ToDictionary(d => d.Card.Id, StringComparer.OrdinalIgnoreCase);
		}

		public DeckCard this[string id] {
			get { return _cardsById[id]; }
		}

		public IEnumerator<DeckCard> GetEnumerator() {
			return ((IEnumerable<DeckCard>)_cards).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
