/*
 * Holds a fold count for each of three streets in a locked dictionary. It raises PropertyChanged,
 * named after the street, only when a count really changes. The named properties and Reset all go
 * through the indexer setter.
 */
namespace GarsaLix {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	/// <summary>
	/// Fold counts per street (Pocket, Flop, Turn). Every change raises PropertyChanged with the
	/// street's property name, and the calculator restarts its simulations on it.
	/// </summary>
	public class FoldsDictionary : INotifyPropertyChanged {
		private readonly Dictionary<StreetState, int> _folds = new Dictionary<StreetState, int>() {
			{ StreetState.Pocket, 0 },
			{ StreetState.Flop, 0 },
			{ StreetState.Turn, 0 },
		};

		public int this[StreetState street] {
			get { lock (_folds) return _folds[street]; }
			set {
				bool changed;
				// The comparison happens under the lock, but the event fires after the lock is
				// released, so handlers never run while holding it. Assigning the current value
				// raises nothing.
				lock (_folds) {
					// Only the three seeded streets are accepted, so no other StreetState value
					// can add an entry.
					if (!_folds.ContainsKey(street))
						throw new ArgumentOutOfRangeException("street");
					changed = _folds[street] != value;
					_folds[street] = value;
				}
				if (changed)
					OnPropertyChanged(street + "Folds");
			}
		}

		public ICollection<StreetState> Keys { get { return _folds.Keys; } }

		public ICollection<int> Values {
			// The copy is made under the lock, so callers can enumerate it while counts keep
			// changing.
			get { lock (_folds) return new List<int>(_folds.Values); }
		}

		public int PocketFolds {
			get { return this[StreetState.Pocket]; }
			set { this[StreetState.Pocket] = value; }
		}

		public int FlopFolds {
			get { return this[StreetState.Flop]; }
			set { this[StreetState.Flop] = value; }
		}

		public int TurnFolds {
			get { return this[StreetState.Turn]; }
			set { this[StreetState.Turn] = value; }
		}

		/// <summary>
		/// Sets every count back to zero.
		/// </summary>
		public void Reset() {
			foreach (var street in new[] { StreetState.Pocket, StreetState.Flop, StreetState.Turn })
				this[street] = 0;
		}

		protected void OnPropertyChanged(string name) {
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
