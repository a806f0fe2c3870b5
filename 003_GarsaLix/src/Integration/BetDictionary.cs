/*
 * Maps each street state from Pocket to River to a decimal amount, stored in the bets array at the
 * key's integer value. The key set never changes: Add, Remove and Clear throw
 * NotSupportedException, and only the indexer setter changes amounts. ContainsKey checks the
 * range, TryGetValue and the indexer read the array, and enumeration and CopyTo build pairs
 * through the indexer in key order.
 */
namespace GarsaLix.Integration {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics.Contracts;
	using System.Linq;
	using System.Collections.ObjectModel;
	using System.Runtime.CompilerServices;

	public sealed class BetDictionary : IDictionary<StreetState, decimal>
	{
		const StreetState MinState = StreetState.Pocket;
		const StreetState MaxState = StreetState.River;
		/// <summary>
		/// Every value from 0 up to (int)River cast to StreetState; serves as the key list and as
		/// the order of enumeration and CopyTo.
		/// </summary>
		static readonly StreetState[] _States = Enumerable.Range(0, (int)MaxState + 1).Cast<StreetState>().ToArray();

		static readonly ReadOnlyCollection<StreetState> _roStates = new ReadOnlyCollection<StreetState>(_States);
		decimal[] bets;
		ICollection<decimal> _RoBets;

		public BetDictionary()
		{
			// Every amount starts at zero; the array length is also what Count reports.
			this.bets = new[] { 0.0M, 0.0M, 0.0M, 0.0M };
			// Wraps the same array, so Values shows later writes made through the indexer.
			this._RoBets = new ReadOnlyCollection<decimal>(this.bets);
		}

		// NOTE no handler for duplicate key as Dictionary<TKey, TValue> defines

		void IDictionary<StreetState, decimal>.Add(StreetState key, decimal value)
		{
			throw new NotSupportedException();
		}

		bool IDictionary<StreetState, decimal>.Remove(StreetState key)
		{
			throw new NotSupportedException();
		}

		[Pure]
		public bool ContainsKey(StreetState key)
		{
			// A key counts only if it lies between Pocket and River inclusive; an out-of-range
			// value cast to StreetState is rejected here.
			return MinState <= key && key <= MaxState;
		}

		public ICollection<StreetState> Keys
		{
			get { return _roStates; }
		}

		public bool TryGetValue(StreetState key, out decimal value)
		{
			var b = ContainsKey(key);
			if (!b)
			{
				// A missing key yields zero together with a false result.
				value = 0.0m;
			}
			else
			{
				var i = (int)key;
				Contract.Assume(bets.GetLowerBound(0) <= i && i <= bets.GetUpperBound(0));
				value = bets[i];
			}
			return b;
		}

		public ICollection<decimal> Values
		{
			// this is a readonly accessor to bets
			get { return _RoBets; }
		}

		public decimal this[StreetState key]
		{
			get
			{
				decimal value;
				var exists = TryGetValue(key, out value);
				// Unlike TryGetValue, a missing key is an error here, not a zero.
				if (!exists)
					throw new KeyNotFoundException();

				return value;
			}
			set
			{
				var b = ContainsKey(key);
				if (!b)
					throw new KeyNotFoundException();

				var i = (int)key;

				// Writes straight into the shared array, so Values and any later enumeration see
				// the new amount.
				bets[(int)key] = value;
			}
		}

		public bool Contains(KeyValuePair<StreetState, decimal> item)
		{
			decimal value;
			var b = TryGetValue(item.Key, out value);
			// True only when the key is in range and its stored amount is equal: with Flop at 2.5,
			// (Flop, 2.5) gives true and (Flop, 3) gives false.
			return b && value == item.Value;
		}

		public void CopyTo(KeyValuePair<StreetState, decimal>[] array, int arrayIndex)
		{
			Contract.Requires<ArgumentNullException>(array != null, "array");
			Contract.Requires<ArgumentOutOfRangeException>(arrayIndex >= 0);
			Contract.Requires<ArgumentOutOfRangeException>(arrayIndex < array.Length);
			// There must be room for Count pairs from arrayIndex on: an array of 6 with index 2
			// holds the 4 pairs.
			Contract.Requires<ArgumentException>(array.Length >= arrayIndex + this.Count);

			var kvps = Array.ConvertAll(_States, GetKVP);
			kvps.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return bets.Length; }
		}

		public IEnumerator<KeyValuePair<StreetState, decimal>> GetEnumerator()
		{
			return AsKPEnumerable().GetEnumerator();
		}

		IEnumerable<KeyValuePair<StreetState, decimal>> AsKPEnumerable()
		{
			// Lazy: each pair reads the current amount when the enumerator reaches it.
			return _States.Select(GetKVP);
		}

		KeyValuePair<StreetState, decimal> GetKVP(StreetState streetState)
		{
			return ToKVP(streetState, this[streetState]);
		}

		static KeyValuePair<StreetState, decimal> ToKVP(StreetState streetState, decimal amount)
		{
			return new KeyValuePair<StreetState, decimal>(streetState, amount);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<KeyValuePair<StreetState, decimal>>)this).GetEnumerator();
		}

		void ICollection<KeyValuePair<StreetState, decimal>>.Add(KeyValuePair<StreetState, decimal> item)
		{
			throw new NotSupportedException();
		}

		void ICollection<KeyValuePair<StreetState, decimal>>.Clear()
		{
			throw new NotSupportedException();
		}

		bool ICollection<KeyValuePair<StreetState, decimal>>.Contains(KeyValuePair<StreetState, decimal> item)
		{
			decimal value;
			var b = TryGetValue(item.Key, out value);
			return b && value == item.Value;
		}

		void ICollection<KeyValuePair<StreetState, decimal>>.CopyTo(KeyValuePair<StreetState, decimal>[] array, int arrayIndex)
		{
			// as IDictionary.CopyTo
			CopyTo(array, arrayIndex);
		}

		bool ICollection<KeyValuePair<StreetState, decimal>>.IsReadOnly
		{
			// Reports false because amounts can be overwritten through the indexer, even though
			// adding and removing keys throws.
			get { return false; }
		}

		bool ICollection<KeyValuePair<StreetState, decimal>>.Remove(KeyValuePair<StreetState, decimal> item)
		{
			throw new NotSupportedException();
		}
	}
}
