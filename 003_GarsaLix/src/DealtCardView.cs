/*
 * Keeps seven dealt-card slots (two pocket, three flop, turn, river) in a lockable observable
 * collection, exposed read-only, by index and as named properties. Every change to the collection
 * hides newly placed cards in the card bank and shows removed ones again. It then raises
 * PropertyChanged for the named property of each affected slot, followed by DealtCardsChanged.
 * Reads and writes take the collection's lock. putDealerCards maps card ids through the bank,
 * clears any of those cards already dealt, then fills the slots of the given street.
 */
namespace GarsaLix {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics.Contracts;
	using System.Linq;
	using System.Windows.Markup;
	using GarsaLix.Collections;

	using GarsaLix.Integration;
    
	public class DealtCardView : INotifyPropertyChanged {
		public event EventHandler DealtCardsChanged;
		public DeckCardCollection _CardBank;
		public DealtCardView() {
			this._CardBank = new DeckCardCollection();
			// Seven empty (default) slots; the size never changes, so Add and Remove only fill or
			// clear slots.
			this._dealt = new BlockingObservableCollection<Card>(Enumerable.Repeat(default(Card), 7));
			this._roDealt = new BlockingReadOnlyObservableCollection<Card>(this._dealt);
			this._dealt.CollectionChanged += Dealt_CollectionChanged;
		}
		public DeckCardCollection CardBank { get { return _CardBank; } }
		readonly BlockingObservableCollection<Card> _dealt;
		[ContractPublicPropertyName("Dealt")]
		readonly BlockingReadOnlyObservableCollection<Card> _roDealt;
		public BlockingReadOnlyObservableCollection<Card> Dealt { get { return _roDealt; } }
		[Index(0)]
		public Card PocketCard1 {
			get { using (_dealt.GetLock()) return _dealt[0]; }
			set { using (_dealt.GetLock()) _dealt[0] = value; }
		}
		[Index(1)]
		public Card PocketCard2 {
			get { using (_dealt.GetLock()) return _dealt[1]; }
			set { using (_dealt.GetLock()) _dealt[1] = value; }
		}
		[Index(2)]
		public Card CommunityCard1 {
			get { using (_dealt.GetLock()) return _dealt[2]; }
			set { using (_dealt.GetLock()) _dealt[2] = value; }
		}
		[Index(3)]
		public Card CommunityCard2 {
			get { using (_dealt.GetLock()) return _dealt[3]; }
			set { using (_dealt.GetLock()) _dealt[3] = value; }
		}
		[Index(4)]
		public Card CommunityCard3 {
			get { using (_dealt.GetLock()) return _dealt[4]; }
			set { using (_dealt.GetLock()) _dealt[4] = value; }
		}
		[Index(5)]
		public Card TurnCard {
			get { using (_dealt.GetLock()) return _dealt[5]; }
			set { using (_dealt.GetLock()) _dealt[5] = value; }
		}
		[Index(6)]
		public Card RiverCard {
			get { using (_dealt.GetLock()) return _dealt[6]; }
			set { using (_dealt.GetLock()) _dealt[6] = value; }
		}
		void Dealt_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			// Each card is matched to its bank entry with First, which throws if the bank holds no
			// entry for that card.
			if(e.NewItems != null)	//	I noticed these collection events were raised in the main thread...so we use none of the concurrency stuf here for now.
				foreach(DeckCard c in e.NewItems.Cast<Card>().Where(c => null != c).Select(c => this._CardBank.First(d => d.Card == c)))
					c.Visible = false;
			if(e.OldItems != null)
				foreach(DeckCard c in e.OldItems.Cast<Card>().Where(c => null != c).Select(c => this._CardBank.First(d => d.Card == c)))
					c.Visible = true;
			// A replace at slot 5 gives new and old ranges both {5}; Union keeps it once, so only
			// "TurnCard" is raised. A range's count follows the number of items changed.
			IEnumerable<Int32>	newIndices = (e.NewItems == null) ? Enumerable.Empty<Int32>() : Enumerable.Range(e.NewStartingIndex, e.NewItems.Count);
			IEnumerable<Int32> oldIndices = (e.OldItems == null) ? Enumerable.Empty<Int32>() : Enumerable.Range(e.OldStartingIndex, e.OldItems.Count);
			IEnumerable<String> affectedPropertyNames = newIndices.Union(oldIndices).Select(i => NamesByIndex[i]);
			foreach(String name in affectedPropertyNames)
				OnPropertyChanged(name);
			this.OnDealtCardsChanged();
		}
		void OnDealtCardsChanged() {
			EventHandler evt = DealtCardsChanged;
			if(evt != null)
				evt(this, EventArgs.Empty);	
		}
		
		protected void OnPropertyChanged(String propertyName) {
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(propertyName));
			// The event args come from a shared cache keyed by property name, not a new instance
			// per call.
			OnPropertyChanged(PropertyChangedHelper.Cache[propertyName]);
		}
		protected void OnPropertyChanged(PropertyChangedEventArgs e) {
			Contract.Requires<ArgumentNullException>(e!=null);
   			var evt = this.PropertyChanged;
			if (evt != null)
				evt(this, e);
		}
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Slot index to property name, built from the Index attributes on the public instance
		/// properties and sorted by Index. For example, NamesByIndex[5] is "TurnCard".
		/// </summary>
		static String[] NamesByIndex
			= typeof(DealtCardView).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
			.Where(p => Attribute.IsDefined(p, typeof(IndexAttribute)))
			.Select(p => new { p, index = (IndexAttribute)Attribute.GetCustomAttribute(p, typeof(IndexAttribute)) })
			.OrderBy(c => c.index.Index)
			.Select(c => c.p.Name)
			.ToArray()
			;
		public void Reset() {
			// Clears through the indexer, where null skips the duplicate check; each cleared slot
			// raises its own change.
			using (_dealt.GetLock())
				for (Int32 i = 0; i < _dealt.Count; i++)
					this[i] = null;
		}
		public Card this[Int32 index] {
			get { using (_dealt.GetLock()) return _dealt[index]; }
			set {
				using (_dealt.GetLock()) {
					if (value != null && _dealt.Contains(value))
						throw new ArgumentException("Duplicate item.");
					_dealt[index] = value;
				}
			}
		}
		public void Add(Card card) {
			using (_dealt.GetLock()) {
				// First throws if no slot is empty, so adding to a full view fails before the
				// duplicate check runs.
				Int32 slot = Enumerable.Range(0, _dealt.Count).First(i => this[i] == null);
				if (_dealt.Contains(card))
					throw new ArgumentException("Duplicate item.");
				_dealt[slot] = card;
			}
		}
		/// <summary>
		/// Returns true if no card is missing.
		/// </summary>
		public Boolean IsFull {
			// True only when all seven slots hold a card.
			get { using (this._dealt.GetLock()) return this._dealt.All(c => c != null); }
		}

		internal void ResetCardWinRates() {
			foreach(var dc in _CardBank)
				dc.WinRate = null;
		}

		public void Remove(Card card) {
			// Finds the first slot holding an equal card; First throws if the card is not dealt.
			// Clearing the slot makes the card visible again in the bank.
			Int32 tgt = Enumerable.Range(0, _roDealt.Count).First(i => this[i] == card);
			this[tgt] = null;
		}
		public void putDealerCards(String c, StreetState dealerstate) {
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(c));
			// Ids are separated by single spaces, e.g. two ids for the pocket street.
			String[] cards = c.Split(' ');
			this.putDealerCards(cards, dealerstate);
		}
		public void putDealerCards(String[] cardsIds, StreetState dealerstate) {
			Contract.Requires<ArgumentNullException>(cardsIds != null);
			// The card count must fit the street: 2 for pocket, 3 for flop, 1 for turn or river.
			Contract.Requires<ArgumentException>( 		(dealerstate == StreetState.Pocket && cardsIds.Length == 2)
													||	(dealerstate == StreetState.Flop && cardsIds.Length == 3)
													||	(dealerstate == StreetState.Turn && cardsIds.Length == 1)
													||	(dealerstate == StreetState.River && cardsIds.Length == 1)
													);
			Card[] cards = cardsIds.Select(id => this.CardBank[id].Card).ToArray();
			Card[] errantCards;
			using(this._dealt.GetLock()) {
				// The writes below go straight to the collection, past the indexer's duplicate
				// check. Removing the matching dealt cards first keeps a card from ending up in
				// two slots, e.g. a flop card that was earlier placed as a pocket card.
				errantCards = this.Dealt.Intersect(cards).ToArray();
				foreach(Card c in errantCards)	//	Clear any previously dealt cards that match our new ones.
					Remove(c);
				switch(dealerstate) {
				case StreetState.Pocket:
					this._dealt[0] = cards[0];
					this._dealt[1] = cards[1];
					break;
				case StreetState.Flop:
					this._dealt[2] = cards[0];
					this._dealt[3] = cards[1];
					this._dealt[4] = cards[2];
					break;
				case StreetState.Turn:
					this._dealt[5] = cards[0];
					break;
				case StreetState.River:
					this._dealt[6] = cards[0];
					break;
				}
			}
		}
	}
}
